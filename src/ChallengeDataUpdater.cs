/*
 * Asks the ObjectivesManager from Services to complete challenges, then to save weekly challenges,
 * in that order.
 */
using UnityEngine;

public class ChallengeDataUpdater : MonoBehaviour
{
    public void SetChallengeData()
    {
        SetChallengeDataWithFilter(ObjectiveFilterType.None);
    }

    void SetChallengeDataWithFilter(ObjectiveFilterType filter)
    {
        ObjectivesManager omInstance = Services.Get<ObjectivesManager>();
        omInstance.CompleteChallenges();
        omInstance.SaveWeeklyChallenges();
    }
}
