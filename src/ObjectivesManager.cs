using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weekly challenges, kept in PlayerPrefs as a JSON list of objects.
/// </summary>
public class ObjectivesManager
{
    public List<object> WeeklyChallenges;

    public ObjectivesManager()
    {
        WeeklyChallenges = PlayerPrefs.GetString("WeeklyChallenges", "").listFromJson() ?? new List<object>();
    }

    public void CompleteChallenges()
    {
        foreach (Dictionary<string, object> challenge in WeeklyChallenges)
            challenge["completed"] = true;
    }

    public void SaveWeeklyChallenges()
    {
        PlayerPrefs.SetString("WeeklyChallenges", MiniJSON.Json.Serialize(WeeklyChallenges));
        PlayerPrefs.Save();
    }
}
