/*
 * Drives the login screen and the profile script commands through GameHost, then reads the stored
 * profile back. Enter types into one login field and clicks its button, and Dialog takes the text
 * after " dialog=" in GameHost's state line. Reload loads another name first and then the wanted
 * one through LoadPlayerProfile, so the asserts see the wanted profile as loaded again.
 */
using UnityEngine;
using Xunit;

// The log-in checks, the profile script commands and the adjustment keys, through the start.
// Each test uses its own player names: ProfileManager keeps its current profile from run to run in one process.
[Collection("game")]
public class LoginTests
{
  static void Enter(GameHost host, string field, string text, string click)
  {
    host.Do("set LoginGroup/LoginContent/" + field + "/InputField/Text " + text, 0.1f);
    host.Do("click " + click);
  }
  static void EnterName(GameHost host, string name) { Enter(host, "Message0", name, "TextFieldNewPlayerName"); }
  /// <summary>
  /// 8 is the length of " dialog=", so the rest of the line is the dialog text; an empty result
  /// means no dialog is showing.
  /// </summary>
  static string Dialog() { string line = GameHost.StateLine(); return line.Substring(line.IndexOf(" dialog=") + 8); }
  static ProfileManager.PlayerProfile Profile() { return ProfileManager.GetCurrentProfile(); }
  static void Reload(string other, string name)
  {
    // Both loads must report success, or the values asserted afterwards could belong to the wrong
    // profile.
    Assert.True(ScriptInterface.ExecCommand("LoadPlayerProfile(" + other + ", false)"));
    Assert.True(ScriptInterface.ExecCommand("LoadPlayerProfile(" + name + ", false)"));
  }

  [Fact]
  public void AKnownNameLoadsItsSavedValuesAndANewPlayerGetsTheDetectedGraphicsLevel()
  {
    GameHost host = Game.LogIn("Ada");
    // A new player's graphics setting is the detected one, High here.
    Assert.Equal((int)OptionsMenuObject.ePerformanceLevel.High, ProfileManager.PlayerProfile.GetGraphicsSetting());
    Assert.Equal(1024, Screen.width);
    ProfileManager.AddCurrency(400);
    // Low is stored for Ada before switching to another player.
    OptionsMenuObject.NotifySetGraphicsLevel((int)OptionsMenuObject.ePerformanceLevel.Low, false);
    host.Do("click OptionsNewLogin");
    EnterName(host, "Bea");
    // Bea is new, so she has the starting 100 etherium.
    Assert.Equal(100, ProfileManager.GetCurrency());
    host.Do("click OptionsNewLogin");
    EnterName(host, "Ada");
    Assert.StartsWith("fe_main_menu_cave", Application.loadedLevelName);
    Assert.Equal("Ada", Profile().mName);
    // Ada's 100 plus the 400 added earlier comes back as 500 after logging in again.
    Assert.Equal(500, ProfileManager.GetCurrency());
    // a saved graphics level is kept, not detected again
    Assert.Equal((int)OptionsMenuObject.ePerformanceLevel.Low, ProfileManager.PlayerProfile.GetGraphicsSetting());
  }

  [Fact]
  public void AnEmptyNameDoesNothingAndANameNotBeginningWithALetterIsRefused()
  {
    GameHost host = Game.Start();
    ProfileManager.PlayerProfile before = Profile();
    EnterName(host, "");
    Assert.Equal("fe_login", Application.loadedLevelName);
    // An empty name leaves the login screen up and raises no dialog.
    Assert.Equal("", Dialog());
    EnterName(host, "1abc");
    Assert.Equal("fe_login", Application.loadedLevelName);
    Assert.Equal("Profile Name: All profile names must begin with a letter - please re-enter.", Dialog());
    // A refused name keeps the same profile object current and stores nothing under that name; -1
    // is the fallback returned when the key is absent.
    Assert.Same(before, Profile());
    Assert.Equal(-1, SecurityPlayerPrefs.GetInt("1abc | PlayerCrystals", -1));
  }

  [Fact]
  public void TheProfileScriptCommandsLoadSaveAndPopulateTheSpells()
  {
    Game.LogIn("Cleo");
    Assert.Null(ProjectileManager.FindProjectileType("left"));
    // The flag is set straight on the profile, then saved and reloaded, to check that it survives
    // storage.
    ProfileManager.GetSpellProfile(ProjectileManager.GetSpellStats(ProjectileManager.eProjectileType.Snowball)).mSpellUnlocked = 1;
    Assert.True(ScriptInterface.ExecCommand("SaveCurrentProfile()"));
    Reload("Dora", "Cleo");
    Assert.Equal("Cleo", Profile().mName);
    // Populating registers the reloaded unlock, so the left gesture now casts Snowball.
    Assert.True(ScriptInterface.ExecCommand("PopulateProjectilesFromProfile()"));
    Assert.Equal(ProjectileManager.eProjectileType.Snowball, ProjectileManager.FindProjectileType("left").mProjectileType);
  }

  [Fact]
  public void ResetGivesTheDefaultsUnderTheSameName()
  {
    Game.LogIn("Edna");
    ProfileManager.AddCurrency(400);
    ProfileManager.AddPlayerXP(50);
    // ResetProfile keeps the name and brings back the starting 100 etherium, 10 crystals and 0 XP.
    Assert.True(ScriptInterface.ExecCommand("ResetProfile(Edna)"));
    Reload("Fay", "Edna");
    Assert.Equal("Edna", Profile().mName);
    Assert.Equal(100, ProfileManager.GetCurrency());
    Assert.Equal(10, ProfileManager.GetCrystals());
    Assert.Equal(0.0f, Profile().mPlayerXP);
  }

  [Fact]
  public void CurrenciesNeverGoBelowZeroAndTheUnlockedRealmOnlyRises()
  {
    Game.LogIn("Gwen");
    // Taking 150 from 100 etherium and 15 from 10 crystals must stop at 0, and setting realm 1
    // after realm 2 must leave 2.
    ProfileManager.AddCurrency(-150);
    ProfileManager.AddCrystals(-15, ProfileManager.PlayerProfile.eTransactionType.Use);
    Profile().SetRealmlUnlocked(2);
    Profile().SetRealmlUnlocked(1);
    Reload("Hope", "Gwen");
    Assert.Equal(0, ProfileManager.GetCurrency());
    Assert.Equal(0, ProfileManager.GetCrystals());
    Assert.Equal(2, ProfileManager.PlayerProfile.GetRealmUnlocked());
  }

  [Fact]
  public void TheIntegrityChecksShowAndAMadeUpAdjustmentKeyIsRefused()
  {
    GameHost host = Game.LogIn("Iris");
    host.Do("click OptionsNewLogin");
    EnterName(host, "qqdbg0");
    // Entering this name shows an integrity-check dialog and still reaches the cave menu.
    Assert.StartsWith("Integrity Check: ", Dialog());
    Assert.EndsWith(" C 10 U 0 Cq 0 P 0 E 0 U 0 A 0 D 0", Dialog());
    Assert.StartsWith("fe_main_menu_cave", Application.loadedLevelName);
    host.Do("click OptionsNewLogin");
    EnterName(host, "qqdbgz");
    // This name opens the adjustment-key field, and a made-up key is answered as invalid and
    // changes no crystals.
    Assert.True(GameObject.Find("LoginGroup").transform.Find("LoginContent/AdjustmentKey").gameObject.activeSelf);
    Enter(host, "AdjustmentKey", "0123456789ABCDEF", "TextFieldAdjustmentKey");
    Assert.Equal("Adjustment Key: Invalid", Dialog());
    Assert.Equal(10, ProfileManager.GetCrystals());
    Assert.Equal(0, Profile().mStatsCrystalsAdjusted);
    host.Do("click OptionsNewLogin");
    EnterName(host, "qqdbgw");
    // This name reports the crystal balance as verified.
    Assert.Equal("Balance Verified: The internal validation confirms your crystal balance is correct.", Dialog());
  }
}
