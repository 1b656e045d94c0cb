using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The project's own BezierPathManager, through the game's code (SecurityPlayerPrefs: StartTests).</summary>
[Collection("game")]
public class OwnClassesTests
{
  /// <summary>Whether the flight came within a frame's step of the curve's point at t.</summary>
  static bool Passes(List<Vector3> flight, string curve, float t)
  {
    BezierPathManager.GetCurve(curve).GetPositionDirection(t, out Vector3 point, out Vector3 direction);
    return flight.Any(p => (p - point).magnitude < 0.25f);
  }

  [Fact]
  public void TheWokenDragonFliesItsNamedPathsFromItsSleepingSpotToItsLandingSpot()
  {
    GameHost host = Game.NewPlayer("Drake");
    MainMenuObject.mCurrentCampaignProfile = null;                    // no mission: only the test's dragon
    LevelManager.LoadLevel("campaign_init");
    GameManager.LoadPriorityCreature(GameManager.eCreatureType.Dragon, GameManager.eElementType.None, true);
    Vector3 spawn = SpawnWaveManager.FindSpawnPointSet("DragonSpawns")[0];
    GameObjectDragon dragon = (GameObjectDragon)GameManager.Instance.CreateCreature(GameManager.eCreatureType.Dragon, GameManager.eElementType.None, spawn, Quaternion.identity, 1.0f, 0.0f);
    dragon.CancelFade();                                              // the Dragon mission spawns it at level start, unfaded
    List<Vector3> flight = new List<Vector3>();
    for (int i = 0; i < 600; i++)                                     // 5 s asleep, wake, taunt, fly, land
    {
      host.Run(1.0f / 30);
      flight.Add(dragon.mOwner.transform.position);
    }
    // it wakes up towards a random side: it takes off the other way round the circle and lands there
    bool left = flight.Last().x < 0;
    string take_off = left ? "DragonCenterFlyRight" : "DragonCenterFlyLeft", landing = left ? "DragonPathLeft" : "DragonPathRight";
    foreach (float t in new[] { 0.0f, 0.2f, 0.4f, 0.6f, 0.8f })       // then it blends onto the circle
    {
      Assert.True(Passes(flight, take_off, t), take_off + " " + t);
    }
    for (float t = 0.25f; t <= 0.5f; t += 0.05f)                      // a quarter of the circle to its far point
    {
      Assert.True(Passes(flight, "CircleDragon0", left ? t : 1 - t), "CircleDragon0 " + t);
    }
    foreach (float t in new[] { 0.2f, 0.4f, 0.6f })                   // then it blends onto the ground
    {
      Assert.True(Passes(flight, landing, t), landing + " " + t);
    }
    Vector3 end = BezierPathManager.GetCurve(landing).mControlPoints[3];
    Assert.True((flight.Last() - end).magnitude < 0.2f, flight.Last() + " " + end);
    Assert.Equal(flight.Last(), flight[flight.Count - 30]);          // landed: it stays there
  }
}
