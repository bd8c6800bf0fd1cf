using Assets.Scripts.LorleNex;
using UnityEngine;

/// <summary>
/// Keeps the environment set the player is running in; the run starts in HLSetting's current scene.
/// </summary>
public class EnvironmentSetManager : MonoBehaviour
{
    public static EnvironmentSetManager SharedInstance;

    public class EnvironmentSet
    {
        public int SetId;
    }

    public EnvironmentSet CurrentEnvironmentSet = new EnvironmentSet();

    void Awake()
    {
        SharedInstance = this;
        CurrentEnvironmentSet.SetId = (int)HLSetting.Instacne.currentScene;
    }
}
