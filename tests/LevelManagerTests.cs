using UnityEngine;
using Xunit;

/// <summary>LevelManager's progression rules and its rooms (issue 5).</summary>
[Collection("game")]
public class LevelManagerTests
{
  [Fact]
  public void XPGivesTheLevelAndItsBoundsMasteryMapsBackToXPAndHealthRisesWithLevel()
  {
    Game.NewPlayer("Lev");
    float min = -1, max = -1;
    foreach (var (xp, player, level, from, to) in new[] { (0f, false, 1, 0f, 5f), (4.9f, false, 1, 0f, 5f), (5f, false, 2, 5f, 15f),
      (40f, false, 4, 30f, 50f), (10f, true, 2, 10f, 30f), (1e6f, false, 10, 225f, 0f), (1e6f, true, 10, 450f, 0f) })
    {
      Assert.Equal(level, LevelManager.GetXPLevel(xp, ref min, ref max, player));
      Assert.Equal((from, to), (min, max));                          // max 0 at the top level
    }
    // ElementMasteryToXP is the inverse of the mastery the game reads from the profile: 4.5 is halfway
    ProfileManager.AddElementXP(GameManager.eElementType.Fire, LevelManager.ElementMasteryToXP(4.5f));
    Assert.Equal(40f, ProfileManager.GetElementProfile(GameManager.eElementType.Fire).mElementXP, 3);
    Assert.Equal(4.5f, CampaignManager.GetMasteryLevel(GameManager.eElementType.Fire), 3);
    Assert.Equal(1, LevelManager.PlayerLevel);
    for (int level = 1; level < 10; level++)
    {
      Assert.True(LevelManager.GetLevelBaseHealth(level + 1) > LevelManager.GetLevelBaseHealth(level));
    }
  }

  [Fact]
  public void LoadLevelOpensTheRoomOfEachNameAndAPlayLevelHasNone()
  {
    GameHost host = Game.NewPlayer("Rooms");
    foreach (var (level, room) in new (string, System.Type)[] { ("fe_spellforge", typeof(ImperiumObject)), ("fe_chamber", typeof(ChamberObject)),
      ("fe_conquest", typeof(ConquestRoomObject)), ("fe_options", typeof(OptionsMenuObject)), ("fe_crystal_store", typeof(CrystalStoreObject)),
      ("fe_credits", typeof(CreditsRoomObject)), ("fe_main_menu_cave", typeof(MainMenuObject)), ("fe_briefing", typeof(BriefingRoomObject)),
      ("fe_results", typeof(BriefingRoomObject)), ("campaign_init", null), ("fe_login", typeof(LoginObject)) })
    {
      LevelManager.LoadLevel(level);
      host.Run(0.2f);
      Assert.Equal(level, Application.loadedLevelName);
      if (room == null)
      {
        Assert.Null(LevelManager.GetFEObject());
      }
      else
      {
        Assert.NotNull(LevelManager.GetFEObject().GetComponent(room));
      }
    }
  }
}
