using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.LorleNex;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TrackBuilderTests
{
    static readonly TrackPiece.PieceType[] Balloon = { TrackPiece.PieceType.kTPBalloonEntrance, TrackPiece.PieceType.kTPBalloonExit, TrackPiece.PieceType.kTPBalloonStraight, TrackPiece.PieceType.kTPBalloonStraightShort };

    // Builds the scene as the example does, with the profile's saved set and HLSetting's scenes.
    static TrackBuilder BuildTrack(int savedEnvSet, bool transitions, bool withSetManager, params HLSetting.Environment[] scenes)
    {
        PlayerPrefs.SetInt("savedEnvSet", savedEnvSet);
        HLSetting.Instacne = null;
        EnvironmentSetManager.SharedInstance = null;
        GameObject scene = new GameObject();
        scene.AddComponent<GameProfile>();
        HLSetting setting = scene.AddComponent<HLSetting>();
        setting.scenes.AddRange(scenes);
        setting.env_tunneltransition_enable = transitions;
        if (withSetManager)
            scene.AddComponent<EnvironmentSetManager>();
        TrackBuilder builder = scene.AddComponent<TrackBuilder>();
        SceneHost.Load();
        return builder;
    }

    static void AssertPieces(int environmentSet, IEnumerable<TrackPiece.PieceType> others)
    {
        Assert.Equal(new[] { TrackPiece.PieceType.kTPStraightFlat, TrackPiece.PieceType.kTPStraightFlatIntro }.Concat(others).OrderBy(t => t), TrackBuilder.PieceTypes.Keys.OrderBy(t => t));
        Assert.Equal(environmentSet, TrackBuilder.PieceTypes[TrackPiece.PieceType.kTPStraightFlat].EnvironmentSet);
    }

    [Fact]
    public void OneSetLoadsTheSavedSetsPiecesAndTheBalloonPieces()
    {
        BuildTrack(3, false, false);
        AssertPieces(3, Balloon);

        BuildTrack(3, false, true, HLSetting.Environment.DarkForestId);
        AssertPieces(2, Balloon);
    }
}
