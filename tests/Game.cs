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
}
