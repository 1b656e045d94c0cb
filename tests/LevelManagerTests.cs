/*
 * Checks LevelManager's mapping from XP to level and that level's XP bounds, for element XP and
 * for player XP. It also checks that ElementMasteryToXP inverts the mastery read back through the
 * profile, and that base health rises with each level from 1 to 10.
 */
using UnityEngine;
using Xunit;

/// <summary>LevelManager's progression rules.</summary>
[Collection("game")]
public class LevelManagerTests
{
  [Fact]
  public void XPGivesTheLevelAndItsBoundsMasteryMapsBackToXPAndHealthRisesWithLevel()
  {
    Game.NewPlayer("Lev");
    float min = -1, max = -1;
    // Each row gives XP, whether it is player XP, the level, and its bounds; player bounds are
    // twice the element ones at levels 2 and 10.
    foreach (var (xp, player, level, from, to) in new[] { (0f, false, 1, 0f, 5f), (4.9f, false, 1, 0f, 5f), (5f, false, 2, 5f, 15f),
      (40f, false, 4, 30f, 50f), (10f, true, 2, 10f, 30f), (1e6f, false, 10, 225f, 0f), (1e6f, true, 10, 450f, 0f) })
    {
      Assert.Equal(level, LevelManager.GetXPLevel(xp, ref min, ref max, player));
      Assert.Equal((from, to), (min, max));                          // max 0 at the top level
    }
    // ElementMasteryToXP is the inverse of the mastery the game reads from the profile: 4.5 is halfway
    ProfileManager.AddElementXP(GameManager.eElementType.Fire, LevelManager.ElementMasteryToXP(4.5f));
    // Mastery 4.5 maps to 40 XP, halfway between level 4's bounds of 30 and 50.
    Assert.Equal(40f, ProfileManager.GetElementProfile(GameManager.eElementType.Fire).mElementXP, 3);
    Assert.Equal(4.5f, CampaignManager.GetMasteryLevel(GameManager.eElementType.Fire), 3);
    // Element XP leaves the player level unchanged.
    Assert.Equal(1, LevelManager.PlayerLevel);
    for (int level = 1; level < 10; level++)
    {
      Assert.True(LevelManager.GetLevelBaseHealth(level + 1) > LevelManager.GetLevelBaseHealth(level));
    }
  }
}
