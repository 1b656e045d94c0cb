/*
 * Boots the game to the login room, then checks that a new player's profile is written to a prefs
 * file in encrypted form and loaded again by a later run. The stored values are read straight from
 * the file, then decrypted to find the saved currency. Malformed and tampered inputs must decrypt
 * to an empty string.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StartTests
{
  [Fact]
  public void BootReachesTheLoginRoomWithTheManagersUp()
  {
    Game.Start();
    Assert.True(SplashObject.mOBBDownloaded);
    Assert.Equal("fe_login", Application.loadedLevelName);
    Assert.NotNull(LevelManager.GetFEObject().GetComponent<LoginObject>());
    Assert.NotNull(GameObject.Find("UIManager").GetComponent<UIManager>());
    Assert.NotNull(GameManager.Instance);
  }

  [Fact]
  public void ANewNameMakesAProfileStoredEncryptedThatTheNextRunLoadsAgain()
  {
    string prefs = Path.GetTempFileName();
    Game.LogIn("Alice", prefs);
    Assert.StartsWith("fe_main_menu_cave", Application.loadedLevelName);
    Assert.Equal("Alice", ProfileManager.GetCurrentProfile().mName);
    Assert.Equal(100, ProfileManager.GetCurrency());
    Assert.Equal(10, ProfileManager.GetCrystals());
    // 100 starting currency + 5 gives 105, the value looked for in the file.
    ProfileManager.AddCurrency(5);
    ProfileManager.SaveCurrentProfile();
    // SecurityPlayerPrefs: neither the name nor a value is stored in plain text
    string[] stored = File.ReadAllLines(prefs).Select(l => l.Substring(l.IndexOf('\t') + 2)).ToArray();
    // Each stored value is taken from after the tab plus one more character on its line.
    Assert.DoesNotContain("Alice", File.ReadAllText(prefs));
    Assert.DoesNotContain("105", stored);
    Assert.Contains("105", stored.Select(SecurityPlayerPrefs.Decrypt));
    EngineLoop.Quit();

    Game.LogIn("Alice", prefs);
    Assert.Equal("Alice", ProfileManager.GetCurrentProfile().mName);
    Assert.Equal(105, ProfileManager.GetCurrency());

    // Changes only the first character of the first stored value to a different digit.
    string tampered = (stored[0][0] == '0' ? "1" : "0") + stored[0].Substring(1);
    foreach (string garbage in new[] { "", "garbage", "0123456789ABCDEF", new string('A', 96), tampered })
    {
      Assert.Equal("", SecurityPlayerPrefs.Decrypt(garbage));          // no "qqdbg": ResolveQQKey says Invalid
    }
  }
}
