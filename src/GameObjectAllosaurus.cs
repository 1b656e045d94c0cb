/*
 * Describes the Allosaurus creature to the shared GameObjectCreature base by overriding
 * properties: animation clip names with matching IsPlaying checks on the owner's Animation
 * component, per-event audio ID lists, a volume range, scale, hit box and movement flags. The five
 * static audio arrays feed both the instance getters and the static LoadCreatureAudio, which
 * registers them under the Allosaurus type. GameObjectAllosaurusBoss derives from this class and
 * keeps its animation and audio members.
 */
using System.Collections.Generic;

using UnityEngine;

public class GameObjectAllosaurus : GameObjectCreature
{
	public GameObjectAllosaurus(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
		: base(owner, element_type, scale, attack_percent)
	{}

	// - PUBLIC - 
	public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.WaterGiant_Idle1, AudioManager.eAudioID.WaterGiant_Idle2, AudioManager.eAudioID.WaterGiant_Idle3, AudioManager.eAudioID.WaterGiant_Idle4 };
	/// <summary>
	/// Each static list holds four IDs. The k*List getters below return these same array objects,
	/// so editing an element at runtime changes it for every Allosaurus, for the boss subclass and
	/// for what LoadCreatureAudio gathers.
	/// </summary>
	public static AudioManager.eAudioID[] mAudioTauntList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.Dragon_Taunt1, AudioManager.eAudioID.Dragon_Taunt2, AudioManager.eAudioID.Dragon_Taunt3, AudioManager.eAudioID.Dragon_Taunt4 };
	public static AudioManager.eAudioID[] mAudioAttackList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.WaterGiant_Attack1, AudioManager.eAudioID.WaterGiant_Attack2, AudioManager.eAudioID.WaterGiant_Attack3, AudioManager.eAudioID.WaterGiant_Attack4 };
	public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.WaterGiant_GetHit1, AudioManager.eAudioID.WaterGiant_GetHit2, AudioManager.eAudioID.WaterGiant_GetHit3, AudioManager.eAudioID.WaterGiant_GetHit4 };
	public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.WaterGiant_Die1, AudioManager.eAudioID.WaterGiant_Die2, AudioManager.eAudioID.WaterGiant_Die3, AudioManager.eAudioID.WaterGiant_Die4 };
	
	/// <summary>
	/// This is the Allosaurus type that LoadCreatureAudio checks and registers under; the boss
	/// subclass overrides it with its own type.
	/// </summary>
	public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Allosaurus; } }
	
	public override string GetAnimIdle { get { return "Allosaurus_Idle"; } }
	public override string GetAnimWalk { get { return "Allosaurus_Walk"; } }
	public override string GetAnimRun { get { return "Allosaurus_Run"; } }
	public override string GetAnimJump { get { return "Allosaurus_Jump"; } }
	public override string GetAnimTaunt { get { return "Allosaurus_IdleBellow"; } }
	/// <summary>
	/// Random.Range with int arguments returns 0 to 99, so 0–49 (50 of 100 values) picks Hit01 and
	/// the rest Hit02, an even split. Each read rolls again, so a caller that needs one clip name
	/// should read this once.
	/// </summary>
	public override string GetAnimHit { get { return (Random.Range(0,100) < 50) ? "Allosaurus_Hit01" : "Allosaurus_Hit02"; } }
	public override string GetAnimAttack { get { return (Random.Range(0,100) < 0) ? "Allosaurus_Attack01" : "Allosaurus_Attack02"; } }
	public override string GetAnimDeath { get { return "Allosaurus_Die"; } }
	
	/// <summary>
	/// Each check looks up the Animation component on the owner on every call and uses the same
	/// clip names as the GetAnim getters above, so renaming a clip means changing both places.
	/// </summary>
	public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Idle"); } }
	public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Walk"); } }
	public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Run"); } }
	public override bool IsPlayingAnimJump { get { return mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Jump"); } }
	public override bool IsPlayingAnimTaunt { get { return mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_IdleBellow"); } }
	/// <summary>
	/// Both hit clips are tested because GetAnimHit may have started either one; the attack check
	/// below tests its two clips the same way.
	/// </summary>
	public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Hit01") || mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Hit02"); } }
	public override bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Attack01") || mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Attack02"); } }
	public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("Allosaurus_Die"); } }
	
	/// <summary>
	/// The bounds for this creature are 0.05 to 0.5, passed back through the out parameters; the
	/// boss overrides them with louder values.
	/// </summary>
	public override void GetAudioVolumeRange(out float min, out float max) { min = 0.05f; max = 0.5f; }
	
	public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
	public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
	public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }
	
	public static void LoadCreatureAudio()
	{
		// The IsCreatureLoaded guard lets this be called more than once, as the boss loader does;
		// a list is built only when the guard reports false.
		if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Allosaurus))
		{
			// The combined list is idle, taunt, attack, hit, then death, four IDs each, so 20 IDs
			// go to AudioManager in one call.
			List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
			audio_list.AddRange(mAudioIdleList);
			audio_list.AddRange(mAudioTauntList);
			audio_list.AddRange(mAudioAttackList);
			audio_list.AddRange(mAudioHitList);
			audio_list.AddRange(mAudioDeathList);
			
			AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Allosaurus, audio_list);
		}
	}
	
	public override float kNormalizedScale { get { return 0.6f; } }
	public override Vector3 kNormalizedHitBox { get { return new Vector3(0.5f, 1.25f, 1.0f); } }
	/// <summary>
	/// Derived from the scale: 0.6 × 0.85 = 0.51.
	/// </summary>
	public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.85f; } }
	public override float kRunSpeedThreshold { get { return 2.5f; } }
	public override float kDestroyTimeout { get { return 4.0f; } }
	public override float kMaxTilt { get { return 0.0f; } }
	public override float kMaxGroundNormalTilt { get { return 0.0f; } }
	public override bool kAllowJumpAttack { get { return true; } }
	public override bool kAllowSteering { get { return true; } }
	public override float DamageEffectDelay { get { return 0.01f; } }
	
	public override Vector3 ApplyMoveDirAdjust(Vector3 dir)
	{
		// Negates the direction, so (0, 0, 1) becomes (0, 0, -1); the boss overrides this with the
		// same body.
		return -dir;
	}
}
