// Plays the engine's part for one scene: adds the scene's components, sets their inspector
// fields, lets them Awake and Start, runs a few seconds of frames and prints the track pieces.
using System;
using Assets.Scripts.LorleNex;
using UnityEngine;

GameObject scene = new GameObject();
scene.AddComponent<GameProfile>();
HLSetting setting = scene.AddComponent<HLSetting>();
setting.scenes.Add(HLSetting.Environment.WhimsyWoodsId);
setting.scenes.Add(HLSetting.Environment.DarkForestId);
setting.scenes.Add(HLSetting.Environment.YellowBrickRoadId);
setting.scenes.Add(HLSetting.Environment.EmeraldCityId);
setting.env_tunneltransition_enable = true;
scene.AddComponent<EnvironmentSetManager>();
scene.AddComponent<UIManagerOz>();
scene.AddComponent<InitSDK>();
scene.AddComponent<ADHelper>();
scene.AddComponent<TrackBuilder>();

SceneHost.Load();
for (int frame = 0; frame < 180; frame++)
    SceneHost.Step(1 / 60f);

Console.WriteLine("Current environment set id: " + TrackBuilder.SharedInstance.CurrentEnvironmentSetId);
Console.WriteLine("Track piece types:");
foreach (TrackPiece.PieceType type in TrackBuilder.PieceTypes.Keys)
    Console.WriteLine("  " + type);
