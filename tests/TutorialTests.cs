/*
 * Drives the game through a test host with scripted click, swipe and timed run commands and checks
 * two tutorial flows. One flow buys Snowball in the ice chamber and plays its spell tutorial. The
 * other walks a new player through the tooltip chain from Welcome to WelcomeEnd, then logs in
 * again to see that the chain is not offered twice. The helpers read the shown tip back as an
 * index, build swipes that end on a creature, and wait for a creature to spawn. The "game"
 * collection keeps these tests from running in parallel with each other.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

[Collection("game")]
public class TutorialTests
{
  /// <summary>
  /// Scans mToolTipList for the entry whose value is the current tooltip; Count is returned as a
  /// no-match result when the current tooltip is not in the list.
  /// </summary>
  static ToolTipManager.eToolTipIndex Current()
  {
    foreach (var tip in ToolTipManager.mToolTipList)
      if (tip.Value == ToolTipManager.mCurrentToolTip) return tip.Key;
    return ToolTipManager.eToolTipIndex.Count;
  }

  /// <summary>A swipe ending on the creature, starting 0.3 of the screen away in (dx, dy).</summary>
  static string SwipeAt(SceneObject creature, float dx, float dy)
  {
    Vector3 p = GameManager.Instance.GetActiveCamera().WorldToScreenPoint(creature.TargetPosition);
    // Turns pixels into screen fractions; e.g. a creature at (480, 270) on a 960x540 screen gives
    // (0.5, 0.5), so SwipeAt(c, 0.3, 0) yields "swipe 0.8 0.5 0.5 0.5", a leftward stroke onto the
    // creature.
    float x = p.x / Screen.width, y = p.y / Screen.height;
    // The invariant culture writes the numbers with a dot whatever the machine's culture.
    return string.Format(CultureInfo.InvariantCulture, "swipe {0} {1} {2} {3}", x + dx, y + dy, x, y);
  }

  /// <summary>Runs until the level has a creature (spawns wait on the frame-rate check).</summary>
  static GameObjectCreature WaitForCreature(GameHost host)
  {
    // Advances at most 30 one-second steps; the cast and index below assume a creature appeared by
    // then.
    for (int i = 0; i < 30 && GameManager.Instance.mTargetList.Count == 0; i++) host.Run(1.0f);
    return (GameObjectCreature)GameManager.Instance.mTargetList[0];
  }

  [Fact]
  public void TheSnowballTutorialShowsTheGestureCastsItAndExitsToTheChamber()
  {
    GameHost host = Game.LogIn("Learner");
    host.Do("click ButtonToolTipClicked");   // Welcome -> welcome_level
    host.Do("click ButtonTutorialExit");     // skip the walkthrough
    // buy Snowball in the ice chamber (its tips closed first)
    host.Do("click ButtonLoadSpellForge");
    while (ChamberObject.ModalDialogActive()) host.Do("click ButtonToolTipClicked");
    host.Do("click ButtonSpellForgeSelectElement 1");
    while (ChamberObject.ModalDialogActive()) host.Do("click ButtonToolTipClicked");
    host.Do("click ButtonChamberSelectSpell 0");
    host.Do("click ButtonChamberSelectedSpellOnPress");
    host.Do("click ButtonChamberPurchaseEtherium");
    while (ChamberObject.ModalDialogActive()) host.Do("click ButtonToolTipClicked");
    // The purchase is expected to spend all the new profile's currency, so a later reward would
    // show up as a nonzero balance.
    Assert.Equal(0, ProfileManager.GetCurrency());

    // The one-second run lets the tutorial level load before its name is checked.
    host.Do("click ButtonChamberSpellTutorial", 1.0f);
    Assert.Equal("tutorial_init", Application.loadedLevelName);
    Assert.True(TutorialManager.TutorialEnabled());
    GameObjectCreature spider = WaitForCreature(host);
    // Health is recorded so each cast's damage shows as a drop.
    float health = spider.Health;

    host.Do("click ButtonTutorialShowMe", 7.0f);        // the demo's gesture, then its snowball
    Assert.True(spider.Health < health);
    Assert.NotEmpty(DebugDraw.mDebugFloatingTextList);  // the damage number
    health = spider.Health;
    host.Do(SwipeAt(spider, 0.3f, 0), 3.0f);            // the player's own snowball
    Assert.True(spider.Health < health);

    host.Do("click ButtonTutorialExit", 3.0f);
    Assert.Equal("fe_chamber", Application.loadedLevelName);
    Assert.False(TutorialManager.TutorialEnabled());
    Assert.Equal(0, ProfileManager.GetCurrency());        // no completion reported: no reward
    Assert.Equal(0, ProfileManager.GetCurrentProfile().GetLastMission(GameManager.eCreatureType.Spider));
    while (ChamberObject.ModalDialogActive()) host.Do("click ButtonToolTipClicked");   // the chamber's tip: none left open
  }

  [Fact]
  public void ANewPlayersWalkthroughRunsFromWelcomeToWelcomeEndAndIsNotShownAgain()
  {
    // A fresh prefs file makes a player with no tips recorded; passing it again at the second
    // login carries the saved progress over.
    string prefs = System.IO.Path.GetTempFileName();
    GameHost host = Game.LogIn("Walker", prefs);
    Assert.Equal(ToolTipManager.eToolTipIndex.Welcome, Current());
    host.Do("click ButtonToolTipClicked");
    Assert.Equal("welcome_level", Application.loadedLevelName);
    Assert.Equal(ToolTipManager.eToolTipIndex.Realm, Current());
    // Four clicks step through the tips between Realm and CameraPan.
    for (int i = 0; i < 4; i++) host.Do("click ButtonToolTipClicked");
    Assert.Equal(ToolTipManager.eToolTipIndex.CameraPan, Current());
    host.Do("click ButtonToolTipClicked");           // the pan tip waits for the camera...
    Assert.Equal(ToolTipManager.eToolTipIndex.CameraPan, Current());
    host.Run(90.0f);                                 // ...or its timeout
    Assert.Equal(ToolTipManager.eToolTipIndex.CameraZoom, Current());
    host.Do("swipe 0.125 0.222 0.125 0.35 4", 5.0f); // zoom in, then out, in the camera rectangle
    host.Do("swipe 0.125 0.222 0.125 0.09 6", 7.0f);
    Assert.Equal(ToolTipManager.eToolTipIndex.CastSnowball0, Current());

    host.Do("click ButtonToolTipClicked");
    Assert.Equal(ToolTipManager.eToolTipIndex.CastSnowball1, Current());
    SceneObject spider = ToolTipManager.mToolTipCreature;
    host.Do("click ButtonTutorialShowMe", 7.0f);
    Assert.Equal(ToolTipManager.eToolTipIndex.CastSnowball2, Current());
    host.Do(SwipeAt(spider, 0.3f, 0), 3.0f);
    // The first player-cast snowball brings up a "Good!" tip instead of advancing, so a second
    // cast is needed to reach CastLightningArc.
    Assert.Equal("Good!", ToolTipManager.mCurrentToolTip.mTitle);
    host.Do(SwipeAt(spider, 0.3f, 0), 3.0f);
    Assert.Equal(ToolTipManager.eToolTipIndex.CastLightningArc, Current());
    host.Do(SwipeAt(spider, 0, 0.3f), 3.0f);         // down
    Assert.Equal(ToolTipManager.eToolTipIndex.CastTorch, Current());
    host.Do(SwipeAt(spider, 0, -0.3f), 3.0f);        // up
    Assert.Equal(ToolTipManager.eToolTipIndex.CastAllThree, Current());
    host.Do(SwipeAt(spider, 0.3f, 0), 3.0f);
    host.Do(SwipeAt(spider, 0, 0.3f), 3.0f);
    host.Do(SwipeAt(spider, 0, -0.3f), 3.0f);
    Assert.Equal(ToolTipManager.eToolTipIndex.CooldownIce, Current());
    for (int i = 0; i < 4; i++) host.Do("click ButtonToolTipClicked");
    Assert.Equal(ToolTipManager.eToolTipIndex.WelcomeEnd, Current());
    host.Do("click ButtonToolTipClicked");

    Assert.Equal("fe_main_menu_cave", Application.loadedLevelName);
    Assert.False(ToolTipManager.IsToolTipActive());
    // Walks every enum value from Realm to WelcomeEnd in order, so each tip in that range must be
    // recorded in the profile.
    for (var tip = ToolTipManager.eToolTipIndex.Realm; tip <= ToolTipManager.eToolTipIndex.WelcomeEnd; tip++)
      Assert.True(ProfileManager.GetToolTipsIndex((int)tip), tip + " not recorded");
    // Saving and quitting first means the second login reads the recorded tips from the prefs
    // file.
    ProfileManager.SaveCurrentProfile();
    EngineLoop.Quit();

    Game.LogIn("Walker", prefs);
    // Welcome staying inactive after the new login shows the walkthrough is not started again.
    Assert.False(ToolTipManager.IsToolTipActive(ToolTipManager.eToolTipIndex.Welcome));
  }
}
