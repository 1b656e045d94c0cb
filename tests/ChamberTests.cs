/*
 * Drives the spellforge through GameHost clicks for fresh players and then checks the profile:
 * unlocking a spell, refused purchases, the unlock needs of each spell, and upgrade levels with
 * their prices and effect. Each test starts with NewPlayer, which goes through Game.NewPlayer and
 * turns tips off, and OpenChamber then clicks into the spellforge and into one element's chamber.
 * The helpers read chamber UI under SpellChamberGroup/SpellChamberContent, read spell profiles
 * through ProjectileManager.GetSpellStats, and find what a gesture casts by registering the
 * profile's spells again through script commands. The asserts depend on the starting profile of
 * 100 etherium and 10 crystals.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The spellforge and the spell chambers: unlocking and upgrading spells.</summary>
[Collection("game")]
public class ChamberTests
{
  [Fact]
  public void UnlockingASpellSpendsItsCostAndItsGesturesCastIt()
  {
    // Element 1 opens the ice chamber, where Snowball is the selected spell on entry.
    GameHost host = OpenChamber("Ida", 1);
    Assert.Equal("fe_chamber", Application.loadedLevelName);
    Assert.Equal("Snowball", Text("Panel/SelectedSpell/Title"));
    // No spell is unlocked yet, so nothing is registered for the left gesture and the lookup
    // returns null.
    Assert.Null(CastInPlay("left"));

    // Pressing the selected spell opens the purchase dialog with its price, and cancelling it must
    // leave the spell locked.
    host.Do("click ButtonChamberSelectedSpellOnPress");
    Assert.Equal("100", Text("PurchaseGroup/Purchase/Amount"));
    host.Do("click ButtonChamberPurchaseCancel");
    Assert.Equal(0, Spell(ProjectileManager.eProjectileType.Snowball).mSpellUnlocked);
    host.Do("click ButtonChamberSelectedSpellOnPress");
    // Confirming the second time spends the whole starting 100 etherium, which is why the currency
    // then reads 0.
    host.Do("click ButtonChamberPurchaseEtherium");

    Assert.Equal(0, ProfileManager.GetCurrency());
    Assert.Equal(1, Spell(ProjectileManager.eProjectileType.Snowball).mSpellUnlocked);
    // A completed purchase closes the purchase dialog.
    Assert.False(Chamber("PurchaseGroup/Purchase").gameObject.activeSelf);
    // CastInPlay rebuilds the gesture table from the profile, so the newly unlocked Snowball now
    // answers the left gesture.
    Assert.Equal(ProjectileManager.eProjectileType.Snowball, CastInPlay("left").mProjectileType);
  }

  [Fact]
  public void UnmetRequirementsRefuseThePurchaseAndLeaveTheProfileAsItWas()
  {
    GameHost host = OpenChamber("Rex", 1);

    // Ice Lance needs Ice mastery 3: its requirements, not its purchase, are offered
    host.Do("click ButtonChamberSelectSpell 1");
    // A spell with unmet requirements shows the requirements button in place of the purchase
    // button.
    Assert.True(Chamber("Panel/SelectedSpell/ButtonRequirements").gameObject.activeSelf);
    Assert.False(Chamber("Panel/SelectedSpell/ButtonPurchase").gameObject.activeSelf);
    host.Do("click ButtonChamberSpellPurchase");
    Assert.Equal("3", Text("RequirementsGroup/Requirements/MasteryLevel"));
    Assert.Equal("300", Text("RequirementsGroup/Requirements/Amount"));
    Assert.False(Chamber("PurchaseGroup/Purchase").gameObject.activeSelf);
    // Clicking the etherium confirm while only the requirements are shown must not unlock Ice
    // Lance.
    host.Do("click ButtonChamberPurchaseEtherium");
    host.Do("click ButtonChamberRequirementsClose");
    Assert.Equal(0, Spell(ProjectileManager.eProjectileType.IceLance).mSpellUnlocked);

    // Snowball with 50 of its 100 etherium
    ProfileManager.AddCurrency(-50);
    // With half of Snowball's price held, the press opens the requirements dialog, not a purchase.
    host.Do("click ButtonChamberSelectSpell 0");
    host.Do("click ButtonChamberSelectedSpellOnPress");
    Assert.True(Chamber("RequirementsGroup/Requirements").gameObject.activeSelf);
    // The amount turns red when the player holds less etherium than the price.
    Assert.Equal(Color.red, Chamber("RequirementsGroup/Requirements/Amount").GetComponent<Text>().color);
    // Confirming anyway must leave 50 etherium, the 10 crystals and a locked spell.
    host.Do("click ButtonChamberPurchaseEtherium");

    Assert.Equal(50, ProfileManager.GetCurrency());
    Assert.Equal(10, ProfileManager.GetCrystals());
    Assert.Equal(0, Spell(ProjectileManager.eProjectileType.Snowball).mSpellUnlocked);
  }

  [Fact]
  public void UnlockCostsAndRequirementsFollowLevelsMasteryAndElement()
  {
    // A requirement that is met comes back as its negated level, so after the XP below, Ice
    // Lance's mastery 3 reads -3 and Lightning Arc's player level 3 reads -3.
    GameHost host = NewPlayer("Ned");
    // spell: player level needed (> 0 unmet), mastery needed (> 0 unmet), etherium, crystals
    AssertUnlock(ProjectileManager.eProjectileType.Snowball, -1, -1, 100, 0);
    // In these rows the etherium price is 100 times the required level: 3 gives 300, 9 gives 900,
    // 4 gives 400.
    AssertUnlock(ProjectileManager.eProjectileType.IceLance, -1, 3, 300, 0);
    AssertUnlock(ProjectileManager.eProjectileType.FrostSurge, -1, 9, 900, 0);
    AssertUnlock(ProjectileManager.eProjectileType.LightningArc, 3, -1, 300, 0);
    AssertUnlock(ProjectileManager.eProjectileType.FireBall, 4, -1, 400, 0);
    // The crystal-chamber spells cost crystals and no etherium.
    AssertUnlock(ProjectileManager.eProjectileType.Haste, 3, -1, 0, 10);
    AssertUnlock(ProjectileManager.eProjectileType.Projection, 5, -1, 0, 20);
    AssertUnlock(ProjectileManager.eProjectileType.LastStand, 6, -1, 0, 30);

    // 15 Ice XP reaches mastery 3 and 30 player XP reaches player level 3, which turns those two
    // requirements negative.
    ProfileManager.AddElementXP(GameManager.eElementType.Ice, 15.0f);
    ProfileManager.AddPlayerXP(30.0f);
    AssertUnlock(ProjectileManager.eProjectileType.IceLance, -1, -3, 300, 0);
    AssertUnlock(ProjectileManager.eProjectileType.LightningArc, -3, -1, 300, 0);

    // the crystal chamber's spells cost crystals
    host = OpenChamber(host, 5);
    Assert.Equal("Haste", Text("Panel/SelectedSpell/Title"));
    host.Do("click ButtonChamberSelectedSpellOnPress");
    // The etherium confirm button also completes a crystal purchase: the 10 crystals go and the
    // 100 etherium stay.
    host.Do("click ButtonChamberPurchaseEtherium");
    Assert.Equal(1, Spell(ProjectileManager.eProjectileType.Haste).mSpellUnlocked);
    Assert.Equal(0, ProfileManager.GetCrystals());
    Assert.Equal(100, ProfileManager.GetCurrency());
  }

  [Fact]
  public void UpgradesNeedMasteryAndPlayerLevelsChangeTheSpellInPlayCostMoreEachLevelAndStopAtFive()
  {
    // Vic buys Snowball and then holds enough etherium that only requirements or crystals can stop
    // an upgrade.
    GameHost host = OpenChamber("Vic", 1);
    ProfileManager.AddCurrency(10000);
    host.Do("click ButtonChamberSelectedSpellOnPress");
    host.Do("click ButtonChamberPurchaseEtherium");

    // Ice mastery 1: Bone Chill (mastery 2) is locked
    host.Do("click ButtonChamberUpgradeOnPress 0");
    // A new player has Ice mastery 1, so the first upgrade in slot 0 opens its requirements, which
    // ask for mastery 2.
    Assert.Equal("2", Text("RequirementsGroup/Requirements/MasteryLevel"));
    host.Do("click ButtonChamberRequirementsClose");
    // 5 Ice XP lifts mastery to 2, and that opens slot 0's first level for purchase.
    ProfileManager.AddElementXP(GameManager.eElementType.Ice, 5.0f);
    Assert.Equal("Bone Chill", Text("Panel/TempScrollView/Details/Upgrade1/Title"));
    // With no upgrade level bought, the cast upgrade adds nothing to critical chance.
    Assert.Equal(0.0f, CastUpgrade(ProjectileManager.eSpellUpgradeType.CriticalChance));
    host.Do("click ButtonChamberUpgradeOnPress 0");
    Assert.Equal("Amplify Spell", Text("PurchaseGroup/Purchase/Title"));
    Assert.Equal("150", Text("PurchaseGroup/Purchase/Amount"));
    // Level 1 must take exactly 150 etherium and no crystals.
    Buy(host, 150, 0);
    Assert.True(Chamber("Panel/TempScrollView/Details/Upgrade1/PowerGroup/Level1").gameObject.activeSelf);
    // Each level adds 0.05 to critical chance, so one level gives 0.05 and five give 0.25.
    Assert.Equal(0.05f, CastUpgrade(ProjectileManager.eSpellUpgradeType.CriticalChance), 3);
    // level 2 needs player level 2
    host.Do("click ButtonChamberUpgradeOnPress 0");
    // Level 2 asks for player level 2, which a new player lacks, so the upgrade stays at level 1.
    Assert.Equal("2", Text("RequirementsGroup/Requirements/PlayerLevel"));
    host.Do("click ButtonChamberRequirementsClose");
    Assert.Equal(1, UpgradeLevel(ProjectileManager.eSpellUpgradeType.CriticalChance));

    // 100 player XP passes player level 2; levels 2 and 3 then cost 300 and 450, 150 more each
    // level.
    ProfileManager.AddPlayerXP(100.0f);
    Buy(host, 300, 0);
    Buy(host, 450, 0);
    // levels 4 and 5 also cost crystals: none, none bought
    ProfileManager.AddCrystals(-10, ProfileManager.PlayerProfile.eTransactionType.Use);
    // With every crystal spent, level 4 is refused and Buy sees neither currency move.
    Buy(host, 0, 0);
    Assert.Equal(3, UpgradeLevel(ProjectileManager.eSpellUpgradeType.CriticalChance));
    // With the 10 crystals restored, level 4 costs 600 etherium plus 1 crystal and level 5 costs
    // 750 plus 2.
    ProfileManager.AddCrystals(10, ProfileManager.PlayerProfile.eTransactionType.Purchase);
    Buy(host, 600, 1);
    Buy(host, 750, 2);
    Assert.Equal(5, UpgradeLevel(ProjectileManager.eSpellUpgradeType.CriticalChance));
    // A further press at level 5 buys nothing and the level stays at 5.
    Buy(host, 0, 0);
    Assert.Equal(5, UpgradeLevel(ProjectileManager.eSpellUpgradeType.CriticalChance));
    Assert.Equal(0.25f, CastUpgrade(ProjectileManager.eSpellUpgradeType.CriticalChance), 3);
  }

  /// <summary>A new player who leaves the welcome walkthrough and turns help tips off (as in Options): the main menu.</summary>
  internal static GameHost NewPlayer(string name)
  {
    // Tips are turned off because a room's tips hold its buttons until they are read.
    GameHost host = Game.NewPlayer(name);
    ProfileManager.PlayerProfile.SetToolTipsEnabled(false);
    return host;
  }

  static GameHost OpenChamber(string name, int element) { return OpenChamber(NewPlayer(name), element); }

  /// <summary>Spellforge, then the chamber of the element (1 Ice, 2 Lightning, 3 Fire, 5 crystal).</summary>
  static GameHost OpenChamber(GameHost host, int element)
  {
    host.Do("click ButtonLoadSpellForge");
    host.Do("click ButtonSpellForgeSelectElement " + element);
    return host;
  }

  /// <summary>Presses the first upgrade and confirms; the etherium and crystals it took must be these.</summary>
  static void Buy(GameHost host, int etherium, int crystals)
  {
    // Both balances are read before the clicks, so the asserts compare how much each one dropped;
    // a refused purchase must leave both unchanged.
    int e = ProfileManager.GetCurrency(), c = ProfileManager.GetCrystals();
    host.Do("click ButtonChamberUpgradeOnPress 0");
    host.Do("click ButtonChamberPurchaseEtherium");
    // The close click covers a press that opened the requirements dialog in place of a purchase.
    host.Do("click ButtonChamberRequirementsClose");
    Assert.Equal(etherium, e - ProfileManager.GetCurrency());
    Assert.Equal(crystals, c - ProfileManager.GetCrystals());
  }

  static void AssertUnlock(ProjectileManager.eProjectileType type, int player_level, int mastery, int etherium, int crystals)
  {
    int p = 0, m = 0, e = 0, c = 0;
    // The test requires HasAcquiredSpell to report false for a spell not yet unlocked and to fill
    // the four refs with its needs.
    Assert.False(ProfileManager.HasAcquiredSpell(ProjectileManager.GetSpellStats(type), ref p, ref m, ref e, ref c));
    // Comparing all four values as one array makes a failure show every value at once.
    Assert.Equal(new[] { player_level, mastery, etherium, crystals }, new[] { p, m, e, c });
  }

  /// <summary>
  /// Every chamber path is relative to SpellChamberContent under the SpellChamberGroup object.
  /// </summary>
  static Transform Chamber(string path) { return GameObject.Find("SpellChamberGroup").transform.Find("SpellChamberContent/" + path); }
  static string Text(string path) { return Chamber(path).GetComponent<Text>().text; }
  static ProfileManager.SpellProfile Spell(ProjectileManager.eProjectileType type) { return ProfileManager.GetSpellProfile(ProjectileManager.GetSpellStats(type)); }

  static int UpgradeLevel(ProjectileManager.eSpellUpgradeType upgrade)
  {
    bool max = false;
    // Only Snowball's level is read, and the max flag that comes back is ignored.
    return ProfileManager.GetCurrentSpellUpgradeLevel(ProjectileManager.GetSpellStats(ProjectileManager.eProjectileType.Snowball), upgrade, ref max);
  }

  static float CastUpgrade(ProjectileManager.eSpellUpgradeType upgrade)
  {
    // Starting from 0 means the result is the upgrade's contribution alone.
    float value = 0.0f;
    ProjectileManager.ApplySpellCastUpgrades(ProjectileManager.eProjectileType.Snowball, upgrade, ref value);
    return value;
  }

  /// <summary>What a gesture casts in a play level, whose script registers the profile's spells.</summary>
  static tProjectileData CastInPlay(string gesture)
  {
    // Clearing first keeps gestures from an earlier registration out, and then the profile's
    // unlocked spells are registered as a play level's script does.
    ScriptInterface.ExecCommand("ClearProjectiles()");
    ScriptInterface.ExecCommand("PopulateProjectilesFromProfile()");
    return ProjectileManager.FindProjectileType(gesture);
  }
}
