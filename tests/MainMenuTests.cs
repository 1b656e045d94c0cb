/*
 * Plays the realm menus through GameHost. It covers the tips and buttons of a new player, each
 * realm's mission creatures, the realm read from a menu script's name, the first campaign mission,
 * a full briefing, play and results loop, and world portals tapped at screen positions. Find
 * splits a path into a root object found by name and a child path under that root.
 * NewPlayerWithSnowball buys Snowball so that a campaign can be briefed, closing the tips each
 * room opens with before using its buttons.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The realm main menus, choosing a mission, the briefing and results rooms, and the portals.
[Collection("game")]
public class MainMenuTests
{
  /// <summary>A new player who buys the first spell (Snowball, 100 etherium) in the ice chamber, back in the cave menu.</summary>
  static GameHost NewPlayerWithSnowball(string name)
  {
    GameHost host = Game.NewPlayer(name);
    host.Do("click ButtonLoadSpellForge");
    // Tips are closed after each room, since they hold its buttons until read.
    Game.CloseTips(host);
    host.Do("click ButtonSpellForgeSelectElement 1");
    Game.CloseTips(host);
    host.Do("click ButtonChamberSelectSpell 0");
    host.Do("click ButtonChamberSelectedSpellOnPress");
    host.Do("click ButtonChamberPurchaseEtherium");
    Game.CloseTips(host);
    // Running for a second lets the cave menu load before the host is returned.
    host.Do("click ButtonLoadMainMenu", 1.0f);
    return host;
  }

  /// <summary>
  /// The part before the first slash names a root found with GameObject.Find, and the rest is
  /// looked up as a child path under it.
  /// </summary>
  static Transform Find(string path) { return GameObject.Find(path.Split('/')[0]).transform.Find(path.Substring(path.IndexOf('/') + 1)); }
  static string TextAt(string path) { return Find(path).GetComponent<Text>().text; }

  [Fact]
  public void EveryRealmMenuWorksOutItsMissionsAndRecordsTheFirstVisit()
  {
    GameHost host = Game.LogIn("Mira");
    Assert.Equal("fe_main_menu_cave", Application.loadedLevelName);
    // Right after login the Welcome tip is showing and the campaign button stays hidden until the
    // walkthrough is left.
    Assert.True(ToolTipManager.IsToolTipActive(ToolTipManager.eToolTipIndex.Welcome));
    Assert.False(Find("MainMenuGroup/MainMenuContent/ButtonCampaign").gameObject.activeSelf);
    host.Do("click ButtonToolTipClicked", 1.0f);
    host.Do("click ButtonTutorialExit", 1.0f);
    Assert.True(Find("MainMenuGroup/MainMenuContent/ButtonCampaign").gameObject.activeSelf);
    Assert.False(ProfileManager.GetRealmHasVisited(LevelManager.eRealm.Village));

    // Each realm menu is loaded in turn from Cave up to Count, and each load must set the current
    // realm and pick a next campaign creature.
    for (LevelManager.eRealm realm = LevelManager.eRealm.Cave; realm < LevelManager.eRealm.Count; realm++)
    {
      LevelManager.LoadLevel(LevelManager.GetRealmScript(realm));
      host.Run(0.2f);
      Assert.Equal(realm, ProfileManager.PlayerProfile.GetCurrentRealm());
      Assert.NotNull(MainMenuObject.mNextCampaignCreature[realm]);
      // Loading any realm but Cave records its visit and places a portal; the Cave reports
      // neither.
      Assert.Equal(realm != LevelManager.eRealm.Cave, ProfileManager.GetRealmHasVisited(realm));
      Assert.Equal(realm != LevelManager.eRealm.Cave, MainMenuObject.mWorldPortal != null);
      // The Village's first visit opens a New Realm! tip, which is closed before the loop moves
      // on.
      if (realm == LevelManager.eRealm.Village)
      {
        Assert.Equal("New Realm!", ToolTipManager.mCurrentToolTip.mTitle);
        Game.CloseTips(host);
      }
    }
  }

  [Fact]
  public void TheRealmIsTakenFromTheMenuScriptName()
  {
    GameHost host = Game.NewPlayer("Rhea");
    // The match ignores case, and a script that is not a realm menu gives None.
    Assert.Equal(LevelManager.eRealm.Snow, LevelManager.GetRealmFromScript("FE_Main_Menu_Snow"));
    Assert.Equal(LevelManager.eRealm.None, LevelManager.GetRealmFromScript("fe_briefing"));
    LevelManager.LoadLevel("fe_main_menu_plains");
    // The results room is loaded from the Plains menu, so its return button must lead back to
    // Plains, not to the cave.
    LevelManager.LoadLevel("fe_results");
    Assert.Equal(LevelManager.eRealm.Plains, MainMenuObject.mCurrentRealm);
    host.Do("click ButtonLoadMainMenu");
    Assert.Equal("fe_main_menu_plains", Application.loadedLevelName);
  }

  [Fact]
  public void ANewPlayersCampaignTrainsTheFirstSpellAndNoChallengeOrSurvivalIsOffered()
  {
    Game.NewPlayer("Nia");
    // A new player's Cave has no challenge or survival creature, so both buttons are hidden.
    Assert.Null(MainMenuObject.mNextChallengeCreature[LevelManager.eRealm.Cave]);
    Assert.Null(MainMenuObject.mNextSurvivalCreature[LevelManager.eRealm.Cave]);
    Assert.False(Find("MainMenuGroup/MainMenuContent/ButtonChallenge").gameObject.activeSelf);
    Assert.False(Find("MainMenuGroup/MainMenuContent/ButtonSurvival").gameObject.activeSelf);

    // Unlocking Snowball directly gives the player an Ice spell for the first campaign mission to
    // train.
    ProfileManager.UnlockSpellProfile(ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.Snowball], 100, 0);
    CampaignManager.MissionCreatureType creature = null;
    CampaignManager.CampaignProfile campaign = CampaignManager.GetNextCampaignLevel(true, ref creature);
    Assert.Equal(GameManager.eCreatureType.Spider, campaign.mCreatureType);
    Assert.Equal(new[] { GameManager.eElementType.Ice }, campaign.mElementTypes);
    Assert.Equal(2, campaign.mKillLimit);
    Assert.Equal(0.4f, campaign.mCampaignScale, 3);
    // still training an element: no challenge yet
    Assert.Null(CampaignManager.GetNextChallengeLevel(ref creature));
  }

  [Fact]
  public void CampaignBriefsATrainingMissionWhoseBeginPlaysItAndTheResultsReturnToTheRealm()
  {
    GameHost host = NewPlayerWithSnowball("Oda");
    // Buying Snowball took all 100 starting etherium, so the mission reward alone is later counted
    // as 16.
    Assert.Equal(0, ProfileManager.GetCurrency());
    host.Do("click ButtomMainMenuCampaign");
    Assert.Equal("fe_briefing", Application.loadedLevelName);
    Assert.Equal(CampaignManager.eMissionType.Campaign, MainMenuObject.mCurrentCampaignProfile.mMissionType);
    // The briefing records which play level Begin loads and which creature its model shows.
    Assert.Equal("campaign_init", BriefingRoomObject.mPlayLevel);
    Assert.Equal(GameManager.eCreatureType.Spider, BriefingRoomObject.mCreatureType);
    Assert.Equal("   Campaign", TextAt("MissionBriefGroup/MissionContent/Title/Title Type"));
    Assert.StartsWith("Destroy 2 Spider using Ice spells.", TextAt("MissionBriefGroup/MissionContent/Panel/ScrollView/Details/Description/Description"));
    Assert.Equal("16 Etherium", TextAt("MissionBriefGroup/MissionContent/Panel/ScrollView/Details/Reward/Amount"));
    Assert.IsAssignableFrom<GameObjectSpider>(BriefingRoomObject.mBriefingRoomCreature);

    host.Do("click ButtonBriefingRoomBegin");
    Assert.Equal("campaign_init", Application.loadedLevelName);
    SpawnWaveManager.ForceLevelComplete();  // what the play level does at its kill limit
    // The run must reach the results room within 3 seconds of the forced completion.
    host.Run(3.0f);
    Assert.Equal("fe_results", Application.loadedLevelName);
    Assert.Equal("    Completed", TextAt("MissionBriefGroup/MissionContent/Title/Results"));
    Assert.Equal("16 Etherium", TextAt("MissionBriefGroup/MissionContent/Panel/ScrollView/Details/Reward/Amount"));
    // The reward is already paid when the results show: 0 plus 16.
    Assert.Equal(16, ProfileManager.GetCurrency());

    host.Do("click ButtonLoadMainMenu");
    Assert.Equal("fe_main_menu_cave", Application.loadedLevelName);
    // Back in the menu, an announcement lists the reward until its close button hides it.
    Assert.Equal("Mission Reward", TextAt("AnnouncementGroup/Announcement/Message0/ItemTitle"));
    host.Do("click ButtonAnnouncementClose");
    Assert.False(Find("AnnouncementGroup/Announcement").gameObject.activeSelf);
    Game.CloseTips(host);  // the Conquests tip of a player back from a first mission
  }

  [Fact]
  public void AnUnlockedRealmsPortalLeadsToItsMenuAndALockedOneBackToTheCave()
  {
    GameHost host = Game.NewPlayer("Pell");
    Assert.Null(MainMenuObject.mWorldPortal);
    // After the realm-unlock script command, the next menu load announces a new portal and places
    // it.
    Assert.True(ScriptInterface.ExecCommand("OnRealmUnlockSuccess()"));
    host.Do("click ButtonLoadMainMenu");
    Assert.Equal("New Portal!", TextAt("AnnouncementGroup/Announcement/Message0/ItemTitle"));
    host.Do("click ButtonAnnouncementClose");
    Assert.NotNull(MainMenuObject.mWorldPortal);

    TapPortal(host);
    Assert.Equal("fe_main_menu_village", Application.loadedLevelName);
    Assert.Equal(LevelManager.eRealm.Village, MainMenuObject.mCurrentRealm);
    Game.CloseTips(host);  // New Realm!
    TapPortal(host);  // the Coastline is still locked
    Assert.Equal("fe_main_menu_cave", Application.loadedLevelName);
  }

  /// <summary>Taps the middle of the portal's button (2.5 portal units above its base).</summary>
  static void TapPortal(GameHost host)
  {
    Camera cam = GameManager.Instance.GetActiveCamera();
    // The offset above the portal's base is scaled by the avatar scale before the point is
    // projected to the screen.
    Vector3 p = cam.WorldToScreenPoint(MainMenuObject.mWorldPortalPosition + Vector3.up * 2.5f * MainGameCamera.mAvatarScale * 0.2f);
    // The tap command takes screen fractions, written with the invariant culture so the decimal
    // separator is always a dot.
    host.Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x / Screen.width, p.y / Screen.height), 1.0f);
  }
}
