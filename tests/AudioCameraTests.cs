using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("game")]
public class AudioCameraTests
{
  /// <summary>A new player's Welcome tip clicked: the walkthrough's play level, welcome_level.</summary>
  static GameHost WelcomeLevel(string name)
  {
    GameHost host = Game.LogIn(name);
    host.Do("click ButtonToolTipClicked");
    Assert.Equal("welcome_level", Application.loadedLevelName);
    return host;
  }

  static bool IsMenuTrack(AudioManager.eAudioID id)
  {
    return id == AudioManager.eAudioID.Music_Menu1 || id == AudioManager.eAudioID.Music_Menu2;
  }

  [Fact]
  public void GameplayMusicReplacesMenuMusicAndTheChargeSoundPlaysAtTheEffectsVolumeAndFadesOut()
  {
    // (a placeholder track lasts 1 s and the next one starts on the next fixed step, so the
    // current track is checked by its kind, not by whether it is playing at this very frame)
    GameHost host = Game.LogIn("Listener");
    AudioManager.AudioRequest music = AudioManager.mMusicAudioRequest;
    Assert.True(IsMenuTrack(music.mAudioID));
    Assert.Equal(AudioManager.MusicVolume, music.mAudioSource.volume);

    host.Do("click ButtonToolTipClicked", 0.1f);   // welcome_level: PlayGameplayMusic()
    music = AudioManager.mMusicAudioRequest;
    Assert.False(IsMenuTrack(music.mAudioID));
    Assert.DoesNotContain(AudioManager.mActiveAudioList.Values, r => IsMenuTrack(r.mAudioID) && AudioManager.IsPlaying(r.mRequestID));

    host.Do("swipe 0.8 0.6 0.5 0.6 1.5", 0.8f);    // an ice charge, still held
    AudioManager.AudioRequest charge = AudioManager.mActiveAudioList.Values.Single(r => r.mAudioID == AudioManager.eAudioID.HUD_Charge_Ice);
    Assert.True(charge.mAudioSource.loop && AudioManager.IsPlaying(charge.mRequestID));
    Assert.Equal(ProfileManager.PlayerProfile.GetEffectsVolume() * AudioManager.kSoundFXVolumeScalar, charge.mAudioSource.volume);
    host.Run(1.0f);                                 // released: the charge stops with a fade
    Assert.True(charge.mIsFading);
    Assert.InRange(charge.mAudioSource.volume, 0.001f, charge.mVolume * 0.9f);
    host.Run(1.0f);
    Assert.False(AudioManager.mActiveAudioList.ContainsKey(charge.mRequestID));
  }

  [Fact]
  public void DraggingInTheCameraRectanglePansAndZoomsWithinTheFieldOfViewLimits()
  {
    GameHost host = WelcomeLevel("Looker");
    Camera cam = GameManager.Instance.GetActiveCamera();
    float t;
    Assert.Equal(60.0f, MainGameCamera.GetCurrentCameraFOV(out t));
    Vector3 forward = cam.transform.forward;
    // the rectangle is bottom left (0.05..0.2 across, 0.09..0.36 up) for this profile
    host.Do("swipe 0.5 0.5 0.5 0.8 3", 3.5f);      // outside it: no camera change
    Assert.Equal(60.0f, MainGameCamera.GetCurrentCameraFOV(out t));

    host.Do("swipe 0.125 0.222 0.125 0.35 8", 9.0f);   // drag up: zoom in, down to 30
    Assert.Equal(30.0f, MainGameCamera.GetCurrentCameraFOV(out t));
    Assert.Equal(30.0f, cam.fieldOfView);
    host.Do("swipe 0.125 0.222 0.125 0.09 12", 13.0f); // drag down: zoom out, up to 75
    Assert.Equal(75.0f, MainGameCamera.GetCurrentCameraFOV(out t));
    Assert.Equal(0.5f, t);
    host.Do("swipe 0.125 0.222 0.05 0.222 4", 5.0f);   // drag left: pan
    MainGameCamera.GetCurrentCameraFOV(out t);
    Assert.True(t < 0.3f);
    Assert.NotEqual(forward, cam.transform.forward);
  }

  static int Requests(string list)
  {
    return ((System.Collections.ICollection)typeof(DebugDraw).GetField(list, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count;
  }

  [Fact]
  public void DebugDrawKeepsRequestsUntilTheyExpireAndAssertShowsItsMessage()
  {
    GameHost host = WelcomeLevel("Drawer");
    int texts = Requests("mDebugTextList");
    DebugDraw.ScreenText(10, 10, "screen", Color.white, 1.0f);
    DebugDraw.WorldLine(Vector3.zero, Vector3.one, Color.red, 1.0f);
    DebugDraw.ScreenRect(10, 10, 20, 20, Color.red, 1.0f);
    DebugDraw.FloatingText(new Vector3(-20, -3, 1), "42", Color.white, 2.0f);
    host.Run(0.5f);
    Assert.Equal(texts + 2, Requests("mDebugTextList"));    // the screen text and the floating number's label
    Assert.Equal(1, Requests("mDebugLineList"));
    Assert.Equal(1, Requests("mDebugRectList"));
    Assert.Single(DebugDraw.mDebugFloatingTextList);
    host.Run(1.0f);
    Assert.Equal(0, Requests("mDebugLineList") + Requests("mDebugRectList"));
    Assert.Single(DebugDraw.mDebugFloatingTextList);
    host.Run(1.0f);
    Assert.Empty(DebugDraw.mDebugFloatingTextList);
    Assert.Equal(texts, Requests("mDebugTextList"));

    ScriptInterface.ExecScript("no_such_level");
    Assert.Equal("Error - ExecScript(): File not found no_such_level", DebugDraw.mAssertMsg);
    host.Do("tap 0.5 0.45");                         // the message's button closes it
    Assert.Null(DebugDraw.mAssertMsg);
  }
}
