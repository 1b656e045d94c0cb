/*
 * Drives the options and credits rooms through a GameHost with text commands such as "click",
 * "set" and "swipe", then checks Unity scene state, quality and screen settings, audio volumes and
 * the saved player profile. OpenOptions makes a new player and enters the options room. Shown
 * finds objects under the options content. The first test passes the same temporary prefs file to
 * two runs separated by EngineLoop.Quit, so the second run shows only what the first one saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class OptionsTests
{
  /// <summary>
  /// Path prefix for every GameObject.Find under the options content. Shown and the "set" commands
  /// both prepend it.
  /// </summary>
  const string kOptions = "OptionsMenuGroup/OptionsContent/";

  static GameHost OpenOptions(string prefs = null)
  {
    GameHost host = Game.NewPlayer("Alice", prefs);
    host.Do("click ButtonLoadOptions");
    return host;
  }

  /// <summary>
  /// GameObject.Find returns only active objects, so this is false both for a missing object and
  /// for an inactive one.
  /// </summary>
  static bool Shown(string path) { return GameObject.Find(kOptions + path) != null; }

  [Fact]
  public void TheOptionsAreAppliedSavedAndReadBackByTheNextRun()
  {
    // GetTempFileName creates an empty file. Its path is reused in the second run so the profile
    // round-trips through it.
    string prefs = System.IO.Path.GetTempFileName();
    GameHost host = OpenOptions(prefs);
    Assert.Equal("fe_options", Application.loadedLevelName);

    // Graphics option 3 gives quality level 0, the average fixed step and a 614-pixel-wide screen.
    // After the reload it is marked Low.
    host.Do("click OptionsSetGraphicsLevel 3");
    Assert.Equal(0, QualitySettings.GetQualityLevel());
    Assert.Equal(OptionsMenuObject.kFixedDeltaTimeAvg, OptionsMenuObject.mCurrentFixedDeltaTime);
    Assert.Equal(614, Screen.width);
    // "set" writes the slider's value. The following click runs the slider's handler that applies
    // it.
    host.Do("set " + kOptions + "MusicVolumeGroup 0.25");
    host.Do("click OptionsSliderMusicVolume");
    // For example 0.25 × kMusicVolumeScalar, which is the slider value scaled rather than used as
    // is.
    Assert.Equal(0.25f * AudioManager.kMusicVolumeScalar, AudioManager.mMusicAudioRequest.mAudioSource.volume);
    host.Do("set " + kOptions + "EffectsVolumeGroup 0.5");
    host.Do("click OptionsSliderEffectsVolume");
    // Each entry is "group button". The group's toggle is set false and then its button is
    // clicked.
    foreach (string toggle in new[] { "VibrateToggleGroup OptionsButtonVibrateOn", "CameraToggleGroup OptionsButtonCameraRight", "HelpTipsGroup OptionsButtonToolTipsEnabled" })
    {
      host.Do("set " + kOptions + toggle.Split(' ')[0] + " false");
      host.Do("click " + toggle.Split(' ')[1]);
    }
    // The reset button is visible before the reset and hidden after it, once mToolTipsIndex is
    // back to 0.
    Assert.True(Shown("HelpTipsGroup/ButtonHelpTipsReset"));
    host.Do("click OptionsButtonToolTipsReset");
    Assert.Equal(0, ProfileManager.GetCurrentProfile().mToolTipsIndex);
    Assert.False(Shown("HelpTipsGroup/ButtonHelpTipsReset"));
    EngineLoop.Quit();

    host = OpenOptions(prefs);
    Assert.Equal(3, ProfileManager.PlayerProfile.GetGraphicsSetting());
    Assert.True(Shown("GraphicsLevel/Low/Checkmark") && !Shown("GraphicsLevel/High/Checkmark"));
    Assert.Equal(0.25f, GameObject.Find(kOptions + "MusicVolumeGroup").GetComponent<Slider>().value);
    // The label shows the slider as a whole percent, so 0.25 reads "25".
    Assert.Equal("25", GameObject.Find(kOptions + "MusicVolumeGroup/Level").GetComponent<Text>().text);
    Assert.Equal(0.5f, ProfileManager.PlayerProfile.GetEffectsVolume());
    Assert.False(ProfileManager.PlayerProfile.GetVibrateEnabled() || ProfileManager.PlayerProfile.GetCameraLeftEnabled() || ProfileManager.PlayerProfile.GetToolTipsEnabled());

    host.Do("click OptionsNewLogin");
    Assert.Equal("fe_login", Application.loadedLevelName);
    Assert.NotNull(LevelManager.GetFEObject().GetComponent<LoginObject>());
  }

  [Fact]
  public void TheDefaultGraphicsLevelIsMarkedHighAsTheRoomShowsItOnReturn()
  {
    GameHost host = OpenOptions();
    host.Do("click OptionsSetGraphicsLevel 3");
    host.Do("click OptionsSetGraphicsLevel 0");
    Assert.Equal(3, QualitySettings.GetQualityLevel());
    Assert.True(Shown("GraphicsLevel/High/Checkmark") && !Shown("GraphicsLevel/Med/Checkmark"));
    host.Do("click ButtonLoadOptions");
    Assert.True(Shown("GraphicsLevel/High/Checkmark") && !Shown("GraphicsLevel/Med/Checkmark"));
  }

  [Fact]
  public void TheCreditsScrollAfterAPauseStopAtTheirEndAndADragRestartsThePause()
  {
    GameHost host = OpenOptions();
    Transform details = GameObject.Find(kOptions + "CreditsPanel/ScrollView/Details").transform;
    host.Run(3.0f);
    Assert.Equal(0.0f, details.position.y);
    host.Run(2.0f);
    Assert.True(details.position.y > 0.0f);
    host.Run(20.0f);
    // the end: the content's top offset (half of its 2000 height above its centre) reaches 2000 - 620
    Assert.Equal(2000.0f - 620.0f - 1000.0f, details.position.y);

    // Moving the content stands in for a drag. The 3-second pause restarts, so the content holds
    // at 100 before it scrolls again.
    details.position = new Vector3(0, 100, 0);
    host.Run(3.0f);
    Assert.Equal(100.0f, details.position.y);
    host.Run(2.0f);
    Assert.True(details.position.y > 100.0f);
  }

  [Fact]
  public void TheCreditsRoomStartsTheAvatarsDanceAfterItsCountdown()
  {
    GameHost host = OpenOptions();
    host.Do("click ButtonLoadCredits");
    Assert.Equal("fe_credits", Application.loadedLevelName);
    Assert.NotNull(LevelManager.GetFEObject().GetComponent<CreditsRoomObject>());
    // The dance has not started after 4 s but has by 5.5 s, which brackets the countdown.
    host.Run(4.0f);
    Assert.NotEqual(MainGameCamera.eAvatarAnim.Macarena, MainGameCamera.AvatarGetActualAnim());
    host.Run(1.5f);
    Assert.Equal(MainGameCamera.eAvatarAnim.Macarena, MainGameCamera.AvatarGetActualAnim());
  }
}
