/*
 * Casts spells by simulated gestures in the play level and checks focus cost, cooldowns, elemental
 * damage, upgrade effects and crystal-paid consumables. Play logs in, unlocks the given spells and
 * loads campaign_init with no mission, so only the test's own creatures exist. Spider and InFront
 * place creatures on the ground ahead of the camera. SwipeAt turns a target's world position into
 * a normalized swipe that ends on it. Count, Focus and FailSounds read game state before and after
 * each gesture.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Casting by gesture, hits and damage, consumables.</summary>
[Collection("game")]
public class SpellTests
{
  const ProjectileManager.eProjectileType Snowball = ProjectileManager.eProjectileType.Snowball;

  /// <summary>A logged-in player with these spells unlocked (as the chamber does), in the play level.</summary>
  static GameHost Play(params ProjectileManager.eProjectileType[] spells)
  {
    GameHost host = Game.LogIn("Caster");
    foreach (ProjectileManager.eProjectileType spell in spells)
    {
      ProfileManager.UnlockSpellProfile(ProjectileManager.mProjectileTable[spell], 0, 0);
    }
    MainMenuObject.mCurrentCampaignProfile = null;                  // no mission: only the test's own creatures
    LevelManager.LoadLevel("campaign_init");
    // Lets the freshly loaded level run for half a second before a test acts on it.
    host.Run(0.5f);
    return host;
  }

  /// <summary>A point on the ground the given distance in front of the camera.</summary>
  static Vector3 InFront(float distance)
  {
    Transform cam = GameManager.Instance.GetActiveCamera().transform;
    Vector3 forward = cam.forward;
    // Flattening forward keeps the distance horizontal. If the camera looks straight down, the
    // normalized vector is zero and the point falls under the camera.
    forward.y = 0;
    Vector3 pos = cam.position + forward.normalized * distance;
    pos.y = 0;
    return pos;
  }

  static GameObjectCreature Spider(GameManager.eElementType element, float distance)
  {
    GameObjectCreature spider = (GameObjectCreature)GameManager.Instance.CreateCreature(GameManager.eCreatureType.Spider, element, InFront(distance), Quaternion.identity, 1.0f, 0.0f);
    spider.CancelFade();
    return spider;
  }

  /// <summary>Swipes leftward across the screen, ending on the target (where the cast aims).</summary>
  static void SwipeAt(GameHost host, SceneObject target)
  {
    // Screen pixels are divided by the screen size to give the 0–1 fractions the swipe command
    // takes. A centred target gives "swipe 0.75 0.5 0.5 0.5", lasting 0.4 s. InvariantCulture
    // keeps the decimal point a '.' in any locale.
    Vector3 p = GameManager.Instance.GetActiveCamera().WorldToScreenPoint(target.TargetPosition);
    float x = p.x / Screen.width, y = p.y / Screen.height;
    host.Do(string.Format(CultureInfo.InvariantCulture, "swipe {0} {1} {2} {1}", x + 0.25f, y, x), 0.4f);
  }

  /// <summary>
  /// Matches the exact runtime type name, so subclasses are not counted.
  /// </summary>
  static int Count(string type) { return GameManager.Instance.mSceneObjectList.Count(o => o.GetType().Name == type); }
  static float Focus { get { return GameManager.Instance.mPlayerFocus; } }
  static int FailSounds { get { return AudioManager.mActiveAudioList.Values.Count(r => r.mAudioID == AudioManager.eAudioID.HUD_Spell_Fail); } }

  [Fact]
  public void ASwipedSnowballSpendsFocusHitsTheCreatureAndItsKillIsCounted()
  {
    GameHost host = Play(Snowball);
    Vector3 pos = InFront(8.0f);
    SpawnWaveManager.AddSpawnPointSet("SpellTest");
    SpawnWaveManager.AddSpawnPoint("SpellTest", pos.x, pos.y, pos.z);
    SpawnWaveManager.AddSpawnWave("SpellTest", "Spider", "Fire", "SpellTest", 0, 0, 1, "");
    SpawnWaveManager.SetSpawnWaveDetails("SpellTest", 1, 1, 0, 0.2f, false, false);
    SpawnWaveManager.ActivateSpawnWave("SpellTest", false);
    SpawnWaveManager.FindSpawnWave("SpellTest").Spawn(true);       // the wave's own spawn, without its timer
    host.Run(0.1f);
    // Single also asserts the wave put exactly one target in play.
    GameObjectCreature spider = (GameObjectCreature)GameManager.Instance.mTargetList.Single();

    SwipeAt(host, spider);
    Assert.Equal(1, Count("GameObjectSnowball"));
    Assert.False(GameManager.Instance.CanPlayerFire(GameManager.eElementType.Ice));
    // 0.66 × 3/13 × 100 ≈ 15.23, leaving about 84.77. The upper bound allows up to 0.4 s of regain
    // during the swipe.
    Assert.InRange(Focus, 100 - 15.3f, 100 - 15.2f + 5 * 0.4f);   // 0.66 * 3/13 of the focus, then 5% a second back

    for (int i = 0; i < 20 && !spider.IsDead; i++) host.Run(0.1f);
    Assert.True(spider.IsDead);
    Assert.Equal(1, SpawnWaveManager.mTotalKillCount);
    // 20 × 0.2 = 4.0, compared to three decimals.
    Assert.Equal(20 * 0.2f, LevelManager.CalculateKillRewards(), 3);
    Assert.Equal(100, Focus, 1);                                   // the kill refunds 15% * 1.4 of the focus
  }

  [Fact]
  public void DamageFollowsTheElementTableWithinTheRandomRange()
  {
    GameHost host = Play(Snowball);
    float level_damage = 100 * 0.5f / 7 * 2 / 1.4f;                // level 1 spell: about 10.2
    // Fire scales by 1.4, so about 14.3 is expected, and the 0.87–1.12 spread accepts 12.4 to
    // 16.0.
    foreach (var (element, scale) in new[] { (GameManager.eElementType.Fire, 1.4f), (GameManager.eElementType.Lightning, 0.8f), (GameManager.eElementType.Ice, 0.2f) })
    {
      // A fresh spider per element starts at 100 health, which the damage is measured from.
      GameObjectCreature spider = Spider(element, 6.0f);
      host.Run(0.1f);
      SceneObject ball = ProjectileManager.CreateInstance(ProjectileManager.FindProjectileType("left"), spider.TargetPosition, spider.TargetPosition, spider, 1.0f, true);
      GameManager.Instance.OnProjectileHitTarget(ball, spider);
      Assert.InRange(100 - spider.Health, level_damage * scale * 0.87f, level_damage * scale * 1.12f);
      GameManager.Instance.OnProjectileHitTarget(ball, spider);     // a projectile damages once
      Assert.InRange(100 - spider.Health, level_damage * scale * 0.87f, level_damage * scale * 1.12f);
    }
  }

  [Fact]
  public void UpgradedSnowballSlowsAndBurnsTheCreature()
  {
    GameHost host = Play(Snowball);
    ProjectileManager.ProjectileStats stats = ProjectileManager.mProjectileTable[Snowball];
    ProfileManager.GetSpellUpgradeProfile(stats, ProjectileManager.eSpellUpgradeType.MoveSpeed).mUpgradeLevel = 2;
    ProfileManager.GetSpellUpgradeProfile(stats, ProjectileManager.eSpellUpgradeType.DoT).mUpgradeLevel = 4;
    GameObjectCreature spider = Spider(GameManager.eElementType.Fire, 6.0f);
    host.Run(0.1f);
    SwipeAt(host, spider);
    // Waits up to 1 s for the snowball's first hit before reading the slow.
    for (int i = 0; i < 20 && spider.Health == 100; i++) host.Run(0.05f);
    float hit_health = spider.Health;
    float speed = 1.0f;
    Assert.True(BuffManager.GetBuffValueByType(spider, BuffManager.eBuffType.MoveSpeed, ref speed));
    Assert.Equal(1.0f - 0.1f * 2 * 1.4f, speed, 3);                 // Glaciate -0.1 a level, times the element scale
    host.Run(3.5f);
    float burn = (100 - hit_health) * 0.05f * 4 / 3 * 1.4f;           // Frostburn: 3 ticks of damage * 0.2 / 3, element scaled
    // Example: a 14-point hit gives a burn of 14 × 0.05 × 4/3 × 1.4 ≈ 1.31, so three ticks are
    // about 3.92, within ±1%.
    Assert.InRange(hit_health - spider.Health, 3 * burn * 0.99f, 3 * burn * 1.01f);
  }

  [Fact]
  public void ACastIsRefusedWhileItsCooldownRunsOrFocusIsShort()
  {
    GameHost host = Play(Snowball);
    int fail_sounds = FailSounds;
    // A right-to-left swipe across the middle of the screen. The count and the fail-sound tally
    // are taken as baselines.
    host.Do("swipe 0.7 0.5 0.3 0.5", 0.4f);
    Assert.Equal(1, Count("GameObjectSnowball"));
    Assert.Equal(fail_sounds, FailSounds);
    float focus = Focus;
    host.Do("swipe 0.7 0.5 0.3 0.5", 0.4f);                          // within the 1 s cooldown
    Assert.Equal(1, Count("GameObjectSnowball"));
    Assert.True(Focus > focus);                                      // nothing spent, only regained
    Assert.Equal(fail_sounds + 1, FailSounds);                        // the refusal plays the fail sound
    host.Run(0.5f);
    GameManager.Instance.mPlayerFocus = 10.0f;                       // below the cost of 15.2
    host.Do("swipe 0.7 0.5 0.3 0.5", 0.4f);
    // Still one snowball: the cast was refused for lack of focus.
    Assert.Equal(1, Count("GameObjectSnowball"));
    // At 5 per second, focus reaches about 10 + 5 × 1.4 = 17 by the next swipe, above the 15.2
    // cost.
    host.Run(1.0f);
    host.Do("swipe 0.7 0.5 0.3 0.5", 0.4f);                          // cooled down, focus back
    Assert.Equal(2, Count("GameObjectSnowball"));
  }

  [Fact]
  public void EachConsumableCostsACrystal()
  {
    GameHost host = Play(ProjectileManager.eProjectileType.Haste, ProjectileManager.eProjectileType.Projection, ProjectileManager.eProjectileType.LastStand);
    // A new profile starts with 10 crystals, and each consumable below removes one.
    Assert.Equal(10, ProfileManager.GetCrystals());
    host.Do("tap 0.5 0.5", 0.1f);
    host.Do("swipe 0.5 0.5 0.3 0.5", 1.0f);                          // double tap, left: Haste
    Assert.Equal(9, ProfileManager.GetCrystals());
    // Haste halves the target time scale.
    Assert.Equal(0.5f, GameManager.GetTargetTimeScale());
    host.Do("tap 0.5 0.5", 0.1f);
    host.Do("swipe 0.5 0.5 0.5 0.3", 3.0f);                          // double tap, down: Projection, its decoy after 1 s at half speed
    Assert.Equal(8, ProfileManager.GetCrystals());
    Assert.Equal(1, Count("GameConsumableDecoy"));
    // Emptying focus first makes the Last Stand refill visible.
    GameManager.Instance.mPlayerFocus = 0.0f;
    host.Do("tap 0.5 0.5", 0.1f);
    host.Do("swipe 0.5 0.5 0.5 0.7", 1.0f);                          // double tap, up: Last Stand refills focus
    Assert.Equal(7, ProfileManager.GetCrystals());
    Assert.Equal(100, Focus, 0);
  }

  [Fact]
  public void AConsumableIsRefusedWithNoCrystals()
  {
    GameHost host = Play(ProjectileManager.eProjectileType.Haste);
    // Adding minus the current count leaves exactly zero crystals.
    ProfileManager.AddCrystals(-ProfileManager.GetCrystals(), ProfileManager.PlayerProfile.eTransactionType.None);
    host.Do("tap 0.5 0.5", 0.1f);
    host.Do("swipe 0.5 0.5 0.3 0.5", 1.0f);
    Assert.Equal(0, Count("GameConsumableHaste"));
    // Nothing was cast, so the time scale stays at 1.
    Assert.Equal(1.0f, GameManager.GetTargetTimeScale());
  }
}
