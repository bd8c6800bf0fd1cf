/*
 * Tests the weekly challenge save path, the JSON helper extensions and the music check. Services
 * caches one instance per type for the whole run, so ResetServices empties its private dictionary
 * by reflection before a test needs a manager built from freshly written PlayerPrefs; Completed
 * pulls each challenge's completed value for comparison.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ChallengesJsonAndMusicTests
{
    // Services makes each instance once per run; a test that needs a new manager starts anew.
    static void ResetServices()
    {
        typeof(Services).GetField("instances", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Dictionary<Type, object>());
    }

    static List<object> Completed(List<object> challenges)
    {
        return challenges.ConvertAll(c => ((Dictionary<string, object>)c)["completed"]);
    }

    [Fact]
    public void WeeklyChallengesAreCompletedAndSaved()
    {
        // One done and one open challenge; after SetChallengeData both read true in the cached
        // manager and in a new one loaded from PlayerPrefs, so the change was saved.
        PlayerPrefs.SetString("WeeklyChallenges", "[{\"id\":\"a\",\"completed\":true},{\"id\":\"b\",\"completed\":false}]");
        ResetServices();
        new GameObject().AddComponent<ChallengeDataUpdater>().SetChallengeData();
        Assert.Equal(new List<object> { true, true }, Completed(Services.Get<ObjectivesManager>().WeeklyChallenges));
        Assert.Equal(new List<object> { true, true }, Completed(new ObjectivesManager().WeeklyChallenges));

        // An empty saved value still ends up saved as an empty JSON list.
        PlayerPrefs.SetString("WeeklyChallenges", "");
        ResetServices();
        new GameObject().AddComponent<ChallengeDataUpdater>().SetChallengeData();
        Assert.Equal("[]", PlayerPrefs.GetString("WeeklyChallenges", ""));
    }

    [Fact]
    public void JsonHelpersWriteAndReadBack()
    {
        // Numbers are given as long and double because that is what reading gives back; an int 5
        // would not equal the 5L read back.
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "name", "oz" }, { "count", 5L }, { "odds", 0.5 }, { "on", true },
            { "list", new List<object> { 1L, "a" } }, { "nested", new Dictionary<string, object> { { "k", "v" } } }
        };
        Assert.Equal(data, data.toJson().dictionaryFromJson());
        Assert.Equal(new List<object> { 1L, "a" }, "[1,\"a\"]".listFromJson());

        // Input of the wrong shape, or not JSON at all, gives null rather than throwing.
        Assert.Null("[1]".dictionaryFromJson());
        Assert.Null("{}".listFromJson());
        Assert.Null("not json".dictionaryFromJson());
        Assert.Null("not json".listFromJson());
    }

    [Fact]
    public void IpodMusicIsNotPlayingOffIos()
    {
        Assert.False(IpodMusic.IsIpodMusicPlaying());
    }
}
