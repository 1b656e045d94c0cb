using System.IO;
using UnityEngine;

/// <summary>A new run of the game from its start (SplashObject), with its own prefs file.</summary>
public static class Game
{
  public static GameHost Start(string prefs = null)
  {
    if (prefs == null)
    {
      prefs = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N") + ".txt");
    }
    System.Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
    Debug.mEcho = false;
    // a new run of the program: the profile is read again from the prefs file
    ProfileManager.mInitialized = false;
    ToolTipManager.mToolTipList = null;
    ToolTipManager.mCurrentToolTip = null;
    GameManager.mAnnouncementQueue.Clear();
    ConquestRoomObject.mCreatureDictionary.Clear();   // the creature profiles come with the conquest room's script
    MainMenuObject.mNextCampaignCreature = MainMenuObject.mNextChallengeCreature = MainMenuObject.mNextSurvivalCreature = null;
    typeof(ProfileManager).GetField("mCurrentProfile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    GameHost host = new GameHost();
    host.Run(1.0f);
    return host;
  }

  /// <summary>Types a name in the login field and presses enter, as a player would.</summary>
  public static GameHost LogIn(string name, string prefs = null)
  {
    GameHost host = Start(prefs);
    host.Do("set LoginGroup/LoginContent/Message0/InputField/Text " + name, 0.1f);
    host.Do("click TextFieldNewPlayerName", 1.0f);
    return host;
  }

  /// <summary>A new player who leaves the welcome walkthrough at once: back in the realm menu, no tip showing.</summary>
  public static GameHost NewPlayer(string name, string prefs = null)
  {
    GameHost host = LogIn(name, prefs);
    host.Do("click ButtonToolTipClicked", 1.0f);  // the Welcome tip leads to welcome_level
    host.Do("click ButtonTutorialExit", 1.0f);    // leaving the walkthrough returns to the realm
    return host;
  }

  /// <summary>Closes the tips a room opens with (they hold its buttons until read).</summary>
  public static void CloseTips(GameHost host)
  {
    for (int i = 0; i < 8 && ToolTipManager.mCurrentToolTip != null; i++) host.Do("click ButtonToolTipClicked");
  }
}
