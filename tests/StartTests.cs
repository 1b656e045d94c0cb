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
  public void ANewNameMakesAProfileThatTheNextRunLoadsAgain()
  {
    string prefs = System.IO.Path.GetTempFileName();
    Game.LogIn("Alice", prefs);
    Assert.StartsWith("fe_main_menu_cave", Application.loadedLevelName);
    Assert.Equal("Alice", ProfileManager.GetCurrentProfile().mName);
    Assert.Equal(100, ProfileManager.GetCurrency());
    Assert.Equal(10, ProfileManager.GetCrystals());
    ProfileManager.AddCurrency(5);
    ProfileManager.SaveCurrentProfile();
    EngineLoop.Quit();

    Game.LogIn("Alice", prefs);
    Assert.Equal("Alice", ProfileManager.GetCurrentProfile().mName);
    Assert.Equal(105, ProfileManager.GetCurrency());
  }
}
