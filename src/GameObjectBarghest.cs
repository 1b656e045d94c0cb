/*
 * Gives the Barghest a three-state behaviour on top of GameObjectCreature, driven by damage and by
 * FixedUpdate. Any hit while approaching switches it to Attack and triples its walk speed, and a
 * fire hit while attacking sends it toward a random child of Spawns/SpawnSets/BarghestSpawns in
 * Retreat. FixedUpdate ends the retreat once the creature has spent two seconds near that point,
 * restoring the starting walk speed. OnDamage scales incoming damage by state before passing it to
 * the base.
 */
using System.Collections.Generic;

using UnityEngine;

public class GameObjectBarghest : GameObjectCreature
{
	/// <summary>
	/// This is multiplied by 1.25 for hits in the Attack state, so at 1.0 an attacking Barghest
	/// takes 1.25× damage.
	/// </summary>
	public const float kDamageScalar = 1.0f;

	/// <summary>
	/// Only Approach, Attack and Retreat are assigned in this class, and the constructor starts in
	/// Approach.
	/// </summary>
	enum eBarghestState
	{
		None	= 0,
		Approach,
		Attack,
		Retreat,
		Count,
	}

	public GameObjectBarghest(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
		: base(owner, element_type, scale, attack_percent)
	{ 
		// The base constructor has already set mWalkSpeed by this point. The value is stored so
		// that leaving Retreat can restore it, and it replaces the 1.0 field initializer.
		mState = eBarghestState.Approach;
		mInitialWalkSpeed = mWalkSpeed;
	}

	// - PUBLIC - 
	public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.Beast_Idle1, AudioManager.eAudioID.Beast_Idle2, AudioManager.eAudioID.Beast_Idle3, AudioManager.eAudioID.Beast_Idle4 };
	public static AudioManager.eAudioID[] mAudioTauntList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.Beast_Taunt1, AudioManager.eAudioID.Beast_Taunt2, AudioManager.eAudioID.Beast_Taunt3, AudioManager.eAudioID.Beast_Taunt4 };
	/// <summary>
	/// This list has only two attack IDs, so LoadCreatureAudio registers 4 + 4 + 2 + 4 + 4 = 18
	/// IDs.
	/// </summary>
	public static AudioManager.eAudioID[] mAudioAttackList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.Beast_Attack1, AudioManager.eAudioID.Beast_Attack4 };
	public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.Beast_GetHit1, AudioManager.eAudioID.Beast_GetHit2, AudioManager.eAudioID.Beast_GetHit3, AudioManager.eAudioID.Beast_GetHit4 };
	public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[]{ AudioManager.eAudioID.Beast_Die1, AudioManager.eAudioID.Beast_Die2, AudioManager.eAudioID.Beast_Die3, AudioManager.eAudioID.Beast_Die4 };
	
	public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Barghest; } }
	
	public override string GetAnimIdle { get { return "idleBreathe"; } }
	public override string GetAnimWalk { get { return "walk"; } }
	public override string GetAnimRun { get { return "run"; } }
	public override string GetAnimJump { get { return "jumpBite"; } }
	public override string GetAnimTaunt { get { return string.Empty; } }
	public override string GetAnimHit { get { return "getHit"; } }
	public override string GetAnimAttack { get { return "standBite"; } }
	public override string GetAnimDeath { get { return "death"; } }
	
	public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("idleBreathe"); } }
	public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("walk"); } }
	public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("run"); } }
	public override bool IsPlayingAnimJump { get { return mOwner.GetComponent<Animation>().IsPlaying("jumpBite"); } }
	public override bool IsPlayingAnimTaunt { get { return false; } }
	public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("getHit"); } }
	public override bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("standBite"); } }
	public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("death"); } }
	
	public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
	public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
	public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }
	
	public static void LoadCreatureAudio()
	{
		if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Barghest))
		{
			List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
			audio_list.AddRange(mAudioIdleList);
			audio_list.AddRange(mAudioTauntList);
			audio_list.AddRange(mAudioAttackList);
			audio_list.AddRange(mAudioHitList);
			audio_list.AddRange(mAudioDeathList);
			
			AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Barghest, audio_list);
		}
	}
	
	public override float kNormalizedScale { get { return 0.72f; } }
	public override Vector3 kNormalizedHitBox { get { return new Vector3(0.75f, 0.75f, 1.25f); } }
	public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 1.0f; } }
	public override float kRunSpeedThreshold { get { return 1.5f; } }
	public override bool kAllowJumpAttack { get { return false; } }
	public override bool kDisableRunPast { get { return true; } }
	public override float kMaxTilt { get { return 0.0f; } }
	public override float kMaxGroundNormalTilt { get { return 0.0f; } }
	
	private Vector3 FindRetreatPosition()
	{
		// This falls back to the creature's own position when the Spawns object, the child path or
		// its children are missing. FixedUpdate then finds the creature already within range and
		// leaves Retreat once the timer runs out.
		GameObject spawns_obj = GameObject.Find("Spawns");
		Transform retreat_parent = (spawns_obj != null) ? spawns_obj.transform.FindChild("SpawnSets/BarghestSpawns") : null;

		if (retreat_parent == null || retreat_parent.childCount == 0)
			return mOwner.transform.position;

		// The int overload excludes the maximum, so the index runs from 0 to childCount-1 and is
		// always valid.
		int retreat_index = Random.Range(0, retreat_parent.childCount);
		Transform retreat_transform = retreat_parent.GetChild(retreat_index);

		return retreat_transform.transform.position;
	}
	
	public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
	{
		// The state changes before the scaling below, so the scaling uses the new state: the first
		// hit, taken in Approach, is already multiplied by 1.25.
		if (mState == eBarghestState.Approach)
		{
			mState = eBarghestState.Attack;
			mWalkSpeed = 3.0f * mInitialWalkSpeed;
		}
		else if (mState == eBarghestState.Attack && damage_type == GameManager.eElementType.Fire)
		{
			// Only a fire hit while attacking starts a retreat; fire during Retreat neither
			// restarts the timer nor picks a new point.
			mState = eBarghestState.Retreat;
			mRetreatPosition = FindRetreatPosition();
			SetManualDestination(mRetreatPosition);
			// These two seconds count down only while the creature is near the retreat point, as
			// FixedUpdate checks.
			mRetreatTimer = 2.0f;
		}
		
		// Example with 10 damage: in Approach the state becomes Attack and the damage becomes
		// 12.5; a fire hit of 10 in Attack switches to Retreat and deals 2.5; any other hit in
		// Retreat is also quartered.
		if (mState == eBarghestState.Attack)
			damage *= kDamageScalar * 1.25f;
		else if (mState == eBarghestState.Retreat)
			damage *= 0.25f;
		
		// The base applies the scaled damage and returns what it removed.
		damage = base.OnDamage(damage_type, damage, no_sound, no_anim);
		
		return damage;
	}
	
	public override void FixedUpdate()
	{
		if (mState == eBarghestState.Retreat)
		{
			// Comparing squared distances avoids a square root. The radius is three hit-box
			// depths, so with an mHitBox.z of 1.25 the creature must be within 3.75 units (3.75² ≈
			// 14.06).
			if ((mOwner.transform.position - mRetreatPosition).sqrMagnitude < mHitBox.z * mHitBox.z * 9.0f)
			{
				// Time spent outside the radius does not count, so the retreat lasts at least two
				// seconds of time spent near the point.
				mRetreatTimer -= Time.deltaTime;
				if (mRetreatTimer <= 0.0f)
				{
					// Clearing the manual destination and restoring the stored walk speed return
					// the creature to a normal approach, and the next hit starts the cycle again.
					ClearManualDestination();
					mState = eBarghestState.Approach;
					mWalkSpeed = mInitialWalkSpeed;
				}
			}
		}
		
		// The base update runs on every step whatever the state, after this class may have changed
		// the state and speed.
		base.FixedUpdate();
	}
	
	private eBarghestState mState;
	private Vector3 mRetreatPosition;
	private float mRetreatTimer;
	private float mInitialWalkSpeed = 1.0f;
}
