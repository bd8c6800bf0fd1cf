/*
 * Tests the static piece-type tables that TrackBuilder fills when a scene loads. Each test
 * rebuilds from scratch through BuildTrack, which resets the saved set and two singletons, adds
 * the components to a new GameObject and calls SceneHost.Load. The assertions then read the static
 * TrackBuilder.PieceTypes and the builder's lookups. The file tests write data files under
 * Application.dataPath and remove them in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.LorleNex;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TrackBuilderTests
{
    /// <summary>
    /// Expected only when tunnel transitions are enabled; with them off, the tunnel lookup returns
    /// null.
    /// </summary>
    static readonly TrackPiece.PieceType[] Tunnel = { TrackPiece.PieceType.kTPTransitionTunnelEntrance, TrackPiece.PieceType.kTPTransitionTunnelExit, TrackPiece.PieceType.kTPTransitionTunnelMiddle, TrackPiece.PieceType.kTPTransitionTunnelMiddle2 };
    static readonly TrackPiece.PieceType[] Balloon = { TrackPiece.PieceType.kTPBalloonEntrance, TrackPiece.PieceType.kTPBalloonExit, TrackPiece.PieceType.kTPBalloonStraight, TrackPiece.PieceType.kTPBalloonStraightShort };

    // Builds the scene as the example does, with the profile's saved set and HLSetting's scenes.
    static TrackBuilder BuildTrack(int savedEnvSet, bool transitions, bool withSetManager, params HLSetting.Environment[] scenes)
    {
        PlayerPrefs.SetInt("savedEnvSet", savedEnvSet);
        // Clears singletons left by an earlier build so this build does not pick them up.
        HLSetting.Instacne = null;
        EnvironmentSetManager.SharedInstance = null;
        GameObject scene = new GameObject();
        scene.AddComponent<GameProfile>();
        HLSetting setting = scene.AddComponent<HLSetting>();
        setting.scenes.AddRange(scenes);
        setting.env_tunneltransition_enable = transitions;
        if (withSetManager)
            scene.AddComponent<EnvironmentSetManager>();
        // TrackBuilder is added last, after the settings and the optional set manager it depends
        // on.
        TrackBuilder builder = scene.AddComponent<TrackBuilder>();
        SceneHost.Load();
        return builder;
    }

    static void AssertPieces(int environmentSet, IEnumerable<TrackPiece.PieceType> others)
    {
        // Both sides are sorted, so only the set of keys matters. The two flat straights are
        // expected in every table.
        Assert.Equal(new[] { TrackPiece.PieceType.kTPStraightFlat, TrackPiece.PieceType.kTPStraightFlatIntro }.Concat(others).OrderBy(t => t), TrackBuilder.PieceTypes.Keys.OrderBy(t => t));
        // Only kTPStraightFlat is checked as a sample of which environment set was loaded.
        Assert.Equal(environmentSet, TrackBuilder.PieceTypes[TrackPiece.PieceType.kTPStraightFlat].EnvironmentSet);
    }

    [Fact]
    public void OneSetLoadsTheSavedSetsPiecesAndTheBalloonPieces()
    {
        // With no set manager and no scenes, the loaded set is the saved set, 3.
        BuildTrack(3, false, false);
        AssertPieces(3, Balloon);

        // The saved value is still 3, but with a set manager and the DarkForestId scene the table
        // reports set 2.
        BuildTrack(3, false, true, HLSetting.Environment.DarkForestId);
        AssertPieces(2, Balloon);
    }

    [Fact]
    public void SeveralScenesKeepOneTableEachAndChooseTheCurrentOne()
    {
        // One slot per listed scene. The None scene's slot stays null, and the current table is
        // saved set 1.
        TrackBuilder builder = BuildTrack(1, true, true, HLSetting.Environment.WhimsyWoodsId, HLSetting.Environment.None, HLSetting.Environment.EmeraldCityId);
        Assert.Equal(3, builder.allPieceTypes.Length);
        Assert.Null(builder.allPieceTypes[1]);
        AssertPieces(1, Tunnel.Concat(Balloon));

        // Afterwards PieceTypes reports set 4, the set EmeraldCityId's table holds in the next
        // test.
        builder.ChooseCurrentPieces(4);
        AssertPieces(4, Tunnel.Concat(Balloon));
        // Called only to show that it runs without throwing after the switch.
        builder.FixupForTransitionExit();
    }

    [Fact]
    public void LookupsFindTheTypesEachTableHolds()
    {
        TrackBuilder builder = BuildTrack(1, true, true, HLSetting.Environment.WhimsyWoodsId, HLSetting.Environment.EmeraldCityId);
        Assert.Equal(TrackPiece.PieceType.kTPBalloonExit, builder.GetTypesFromTrackType(TrackPiece.PieceType.kTPBalloonExit).TrackType);
        // kTPMineStraight is in no table.
        Assert.Null(builder.GetTypesFromTrackType(TrackPiece.PieceType.kTPMineStraight));
        Assert.Equal(TrackPiece.PieceType.kTPTransitionTunnelExit, builder.GetTypesFromTunnel(TrackPiece.PieceType.kTPTransitionTunnelExit).TrackType);
        Assert.Null(builder.GetTypesFromTunnel(TrackPiece.PieceType.kTPBalloonExit));
        Assert.Equal(TrackPiece.PieceType.kTPBalloonExit, builder.GetTypesFromBalloon(TrackPiece.PieceType.kTPBalloonExit).TrackType);
        Assert.Null(builder.GetTypesFromBalloon(TrackPiece.PieceType.kTPTransitionTunnelExit));

        // Each scene's own table; only slot 0 falls back to the balloon, then the tunnel pieces.
        Assert.Equal(4, builder.GetTypesFromTrackTypeAndIndex(TrackPiece.PieceType.kTPStraightFlat, 1).EnvironmentSet);
        // Slot 0 returns the same instance as the balloon lookup, not a copy.
        Assert.Same(builder.GetTypesFromBalloon(TrackPiece.PieceType.kTPBalloonExit), builder.GetTypesFromTrackTypeAndIndex(TrackPiece.PieceType.kTPBalloonExit, 0));
        Assert.Same(builder.GetTypesFromTunnel(TrackPiece.PieceType.kTPTransitionTunnelExit), builder.GetTypesFromTrackTypeAndIndex(TrackPiece.PieceType.kTPTransitionTunnelExit, 0));
        // Slot 1 has no fallback, so the balloon piece is not found there.
        Assert.Null(builder.GetTypesFromTrackTypeAndIndex(TrackPiece.PieceType.kTPBalloonExit, 1));
        Assert.Null(builder.GetTypesFromTrackTypeAndIndex(TrackPiece.PieceType.kTPMineStraight, 0));

        // With one set there are no scene tables, and the index is not used.
        builder = BuildTrack(2, false, false);
        // Index 5 is beyond any scene slot, yet the result is still the single table of set 2.
        Assert.Equal(2, builder.GetTypesFromTrackTypeAndIndex(TrackPiece.PieceType.kTPStraightFlat, 5).EnvironmentSet);
        Assert.Null(builder.GetTypesFromTunnel(TrackPiece.PieceType.kTPTransitionTunnelExit));
    }

    [Fact]
    public void DeletePieceTypesRemovesOnlyTheKeysGiven()
    {
        TrackBuilder builder = BuildTrack(1, false, false);
        List<TrackPiece.PieceType> keys = builder.GetPieceTypesKeys();
        // Only the four balloon keys are removed, leaving the two flat straights.
        builder.DeletePieceTypes(keys.Where(k => Balloon.Contains(k)).ToList());
        AssertPieces(1, new TrackPiece.PieceType[0]);
    }

    [Fact]
    public void SavedSetLoadsBackEqualFieldByField()
    {
        BuildTrack(1, true, true, HLSetting.Environment.WhimsyWoodsId);
        // SaveFile("test") writes test.txt into this folder.
        string file = Application.dataPath + "/Resources/OZGameData/EnvironmentTrackPieceSet/test.txt";
        try
        {
            Assert.True(TrackBuilder.SaveFile("test"));
            Assert.True(File.Exists(file));
            Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition> loaded = null;
            // The dictionary starts null and is filled through the ref parameter.
            Assert.True(TrackBuilder.LoadFile("test", ref loaded, true));
            Assert.Equal(TrackBuilder.PieceTypes.Keys.OrderBy(t => t), loaded.Keys.OrderBy(t => t));
            foreach (TrackPieceTypeDefinition saved in TrackBuilder.PieceTypes.Values)
            {
                // Every public field is compared by reflection, so fields added later are checked
                // without changing the test.
                foreach (var field in typeof(TrackPieceTypeDefinition).GetFields())
                    Assert.Equal(field.GetValue(saved), field.GetValue(loaded[saved.TrackType]));
            }
        }
        finally
        {
            // Deleted even if an assertion fails, so the file does not remain for later runs.
            File.Delete(file);
        }
    }

    [Fact]
    public void DataFilesThatAreMissingOrNotJsonLoadNothing()
    {
        Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition> pieces = null;
        // "ww" is a data file in this folder. Loading it first gives pieces entries that the next
        // load must clear.
        Assert.True(TrackBuilder.LoadFile("ww", ref pieces, true));
        Assert.False(TrackBuilder.LoadFile("missing", ref pieces, true));
        // A failed load leaves the dictionary empty rather than keeping the entries from "ww".
        Assert.Empty(pieces);

        string file = Application.dataPath + "/Resources/OZGameData/EnvironmentTrackPieceSet/broken.txt";
        // Text that is not JSON must make LoadFile return false.
        File.WriteAllText(file, "not json");
        try
        {
            Assert.False(TrackBuilder.LoadFile("broken", ref pieces, true));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void SegmentsAreReadFromTheirDataFile()
    {
        // Fills the static SegmentDictionary before it is read; "ww_intro" holds an intro followed
        // by two flat straights.
        TrackSegment.PopulateSegmentDictionary();
        Assert.Equal(new[] { TrackPiece.PieceType.kTPStraightFlatIntro, TrackPiece.PieceType.kTPStraightFlat, TrackPiece.PieceType.kTPStraightFlat }, TrackSegment.SegmentDictionary["ww_intro"].Pieces);
    }
}
