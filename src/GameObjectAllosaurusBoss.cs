/*
 * Defines a larger boss variant of the Allosaurus that keeps its parent's animations and audio
 * lists but reports its own creature type, has no element, plays louder, and turns off jump
 * attacks, decoy attacks, steering and knockback. A static script-callable method sets up three
 * Deinonychus spawn waves, one per element, and this class's audio loader loads Deinonychus audio
 * alongside the Allosaurus set.
 */
using UnityEngine;

public class GameObjectAllosaurusBoss : GameObjectAllosaurus
{
	public GameObjectAllosaurusBoss(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
		: base(owner, element_type, scale, attack_percent)
	{
		// This runs after the base constructor, so whatever element_type the caller passes is
		// replaced with None.
		mElementType = GameManager.eElementType.None;
	}

	// - PUBLIC - 
	public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.AllosaurusBoss; } }
	
	public override void GetAudioVolumeRange(out float min, out float max) { min = 0.35f; max = 0.75f; }
	
	/// <summary>
	/// A static method hides the parent's rather than overriding it, so callers must name
	/// GameObjectAllosaurusBoss to get both loads. The audio is registered under the Allosaurus and
	/// Deinonychus types, not AllosaurusBoss.
	/// </summary>
	public static void LoadCreatureAudio()
	{
		GameObjectAllosaurus.LoadCreatureAudio();
		GameObjectDeinonychus.LoadCreatureAudio();
	}
	
	public override float kNormalizedScale { get { return 0.75f; } }
	public override bool kAllowAttackDecoy { get { return false; } }
	public override bool kAllowJumpAttack { get { return false; } }
	public override bool kDisableRunPast { get { return true; } }
	public override bool kAllowSteering { get { return false; } }
	public override bool kDisableKnockback { get { return true; } }
	
	public override Vector3 ApplyMoveDirAdjust(Vector3 dir)
	{
		return -dir;
	}
	
	[ScriptFunction("CreateAllosaurusMinionWave")]
	public static void CreateAllosaurusMinionWave()
	{
		string creature = "Deinonychus";
	
		// Sets the approach time for Deinonychus in the campaign mission with the same
		// CampaignSpawns set that the waves below use.
		CampaignManager.SetCreatureApproachTime(CampaignManager.eMissionType.Campaign, GameManager.eCreatureType.Deinonychus, 10.0f, 15.0f, "CampaignSpawns");
		
 		// Each wave is added, given the same details, then activated through one string key, so
 		// the three calls of a group must use matching names.
 		SpawnWaveManager.AddSpawnWave("spawn_wave_ice", creature, "Ice", "CampaignSpawns", 2, 0, 100, string.Empty);
 		SpawnWaveManager.SetSpawnWaveDetails("spawn_wave_ice", 0.35f, 0.5f, 1.0f, 0.3f, false, true);
		SpawnWaveManager.ActivateSpawnWave("spawn_wave_ice", false);

	 	SpawnWaveManager.AddSpawnWave("spawn_wave_lightning", creature, "Lightning", "CampaignSpawns", 2, 0, 100, string.Empty);
	 	SpawnWaveManager.SetSpawnWaveDetails("spawn_wave_lightning", 0.35f, 0.5f, 1.0f, 0.3f, false, true);
		SpawnWaveManager.ActivateSpawnWave("spawn_wave_lightning", false);

	 	SpawnWaveManager.AddSpawnWave("spawn_wave_fire", creature, "Fire", "CampaignSpawns", 2, 0, 100, string.Empty);
	 	SpawnWaveManager.SetSpawnWaveDetails("spawn_wave_fire", 0.35f, 0.5f, 1.0f, 0.3f, false, true);
		SpawnWaveManager.ActivateSpawnWave("spawn_wave_fire", false);
	}
}
