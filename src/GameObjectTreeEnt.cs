/*
 * Defines a creature that alternates between hiding in place and walking out to fight, driven by a
 * per-instance state machine in FixedUpdate. While hidden it skips the base update and its world
 * health bar alpha is set to zero each step. It wakes after a long timeout or once it has been off
 * camera briefly, then speeds up its walk until it has been in view long enough to hide again. A
 * static list of live instances, filled by the constructor and emptied by Destroy, keeps the last
 * remaining one from hiding. Damage is ignored unless it is awake, and is otherwise scaled down
 * before the base handles it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class GameObjectTreeEnt : GameObjectCreature
{
	public static float kDamageSpeedIncrease = 1.50f;
	/// <summary>
	/// Multiplier applied to incoming damage in OnDamage; for example, 40 becomes 30 before the
	/// base class sees it.
	/// </summary>
	public static float kDamageScalar        = 0.75f;
	
	/// <summary>
	/// Seconds in Hidden after which the ent wakes whatever the camera shows.
	/// </summary>
	public static float  kMaxHideDuration    = 15.0f;
	/// <summary>
	/// Minimum seconds in Awake before it may hide; kBeginHidingTime is the on-camera streak, in
	/// seconds, that is also required.
	/// </summary>
	public static float  kMinAwakeTime       = 4.0f;
	public static float  kBeginHidingTime    = 6.0f;
	/// <summary>
	/// Per-second gain in walk speed as a fraction of the starting speed. At 0.15 the speed doubles
	/// from mInitialWalkSpeed in about 1 / 0.15 ≈ 6.7 seconds awake.
	/// </summary>
	public static float  kWalkAcceleration   = 0.15f;
	
	private enum eTreeEntState
	{
		None,
		Hidden,
		Awaken,
		Awake,
		Hide,
		Dead,
		Count
	}
	/// <summary>
	/// Starts at None, so the first FixedUpdate outside the briefing room plays the hide pose and
	/// enters Hidden.
	/// </summary>
	private eTreeEntState mState;
	/// <summary>
	/// Seconds spent in the current state. It is reset on entry to Hidden or Awake, but not on
	/// entry to Hide.
	/// </summary>
	public  float         mStateTimer;
	public  float         mHideHealthPercent;
	public  float         mLastFireDamagePct;	
	public float  mInitialWalkSpeed;
	public bool   mIsFading;
	public bool   mIsOnCamera;
	/// <summary>
	/// Length in seconds of the current streak, either on or off camera; reset whenever visibility
	/// flips.
	/// </summary>
	public float  mOnCameraTime;
	/// <summary>
	/// Static so it counts ents across all instances; FixedUpdate reads only its size, to tell
	/// whether this is the last one.
	/// </summary>
	static private List<GameObjectTreeEnt> mActiveEntList = new List<GameObjectTreeEnt>();
	public GameObjectTreeEnt( GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent ) :
		base( owner, element_type, scale, attack_percent )
	{
		mElementType    = GameManager.eElementType.None;
		mState          = eTreeEntState.None;
		mStateTimer     = 0.0f;
		mIsOnCamera     = false;
		mOnCameraTime   = 0.0f;
		// Captured after the base constructor so that each wake can restore this speed before the
		// walk ramp starts again.
		mInitialWalkSpeed = mWalkSpeed;
		
		mActiveEntList.Add(this);
	}
	
	public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.TreeEnt; } }
	public override string GetAnimIdle      { get { return "idle"; } }
	public override string GetAnimWalk      { get { return "walk"; } }
	public override string GetAnimRun       { get { return "walk"; } }
	public override string GetAnimJump      { get { return "jump"; } }
	public override string GetAnimTaunt     { get { return "roar"; } }
	public override string GetAnimHit       { get { int t = UnityEngine.Random.Range(0,100); 
												   if (t < 50) return "getHitLight";
												   else return "getHitHeavy";  } }
	public override string GetAnimAttack    { get { int t = UnityEngine.Random.Range(0,100); 
												   if (t < 33) return "attack1";
												   if (t < 66) return "attack2";
												                return "attack3";  } }
	public override string GetAnimDeath     { get { return "death"; } }

	public override bool IsPlayingAnimIdle   { get { return (mOwner.GetComponent<Animation>()).IsPlaying("idle"); } }
	public override bool IsPlayingAnimWalk   { get { return (mOwner.GetComponent<Animation>()).IsPlaying("walk"); } }
	public override bool IsPlayingAnimRun    { get { return (mOwner.GetComponent<Animation>()).IsPlaying("walk"); } }
	public override bool IsPlayingAnimJump   { get { return (mOwner.GetComponent<Animation>()).IsPlaying("jump"); } }
	public override bool IsPlayingAnimTaunt  { get { return (mOwner.GetComponent<Animation>()).IsPlaying("roar"); } }
	public override bool IsPlayingAnimHit    { get { return (mOwner.GetComponent<Animation>()).IsPlaying("getHitLight") ||
                                                            (mOwner.GetComponent<Animation>()).IsPlaying("getHitHeavy"); } }
	public override bool IsPlayingAnimAttack { get { return (mOwner.GetComponent<Animation>()).IsPlaying("attack1") ||
                                                            (mOwner.GetComponent<Animation>()).IsPlaying("attack2") ||
	                                                        (mOwner.GetComponent<Animation>()).IsPlaying("attack3"); } }
	public override bool IsPlayingAnimDeath  { get { return (mOwner.GetComponent<Animation>()).IsPlaying("death"); } }
	
	public override void GetAudioVolumeRange(out float min, out float max) { min = 0.0f; max = 0.1f; }
	public override AudioManager.eAudioID[] kAudioIdleList   { get { return GameObjectFungoid.mAudioIdleList; } }
	public override AudioManager.eAudioID[] kAudioTauntList  { get { return GameObjectFungoid.mAudioTauntList; } }
	public override AudioManager.eAudioID[] kAudioAttackList { get { return GameObjectFungoid.mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList    { get { return GameObjectFungoid.mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList  { get { return GameObjectFungoid.mAudioDeathList; } }
	public static void                      LoadCreatureAudio() 
	{ 
		if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.TreeEnt))
		{
			List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
			audio_list.AddRange( GameObjectFungoid.mAudioIdleList );
			audio_list.AddRange( GameObjectFungoid.mAudioTauntList );
			audio_list.AddRange( GameObjectFungoid.mAudioAttackList );
			audio_list.AddRange( GameObjectFungoid.mAudioHitList );
			audio_list.AddRange( GameObjectFungoid.mAudioDeathList );

			AudioManager.LoadCreatureAudio( GameManager.eCreatureType.TreeEnt, audio_list );
		}
	}
	
	public override float   kNormalizedScale       { get { return 0.15f; } }
	public override Vector3 kNormalizedHitBox      { get { return new Vector3(1.5f, 3f, 2.5f); } }
	public override float   kAnimationDefaultSpeed { get { return kNormalizedScale * 2.2f; } }
	public override float   kRunSpeedThreshold     { get { return 2.5f; } }
	public override bool    kAllowJumpAttack       { get { return false; } }
	public override float   kTauntAfterDamage      { get { return 0.0f; } }
	public override bool    kDisableRunPast        { get { return true; } }
	public override float   DamageEffectDelay      { get { return 0.35f; } }	
	public override float   kMaxTilt               { get { return 0.0f; } }
	public override float   kMaxGroundNormalTilt   { get { return 0.0f; } }



	/// <summary>
	/// Removes the ent from the shared list before base teardown, so the last-ent check stops
	/// counting it.
	/// </summary>
	public override void Destroy()
	{
		if(mActiveEntList.Contains(this) )
		{
			mActiveEntList.Remove(this);
		}
		
		base.Destroy ();
	}
	
	public void UpdateIsOnCamera()
	{
		// On a flip the streak restarts, so just after a change mOnCameraTime equals one step's
		// delta time.
		bool is_on_camera = IsOnCamera();	
		if( mIsOnCamera != is_on_camera )
		{
			mOnCameraTime = 0.0f;
		}
		
		mIsOnCamera = is_on_camera;
		mOnCameraTime += Time.deltaTime;
	}
	/// <summary>
	/// In the briefing room (any state but None), the hide cycle is skipped and only base behaviour runs.
	/// </summary>
	public override void FixedUpdate()
	{
		if (mBriefingRoomState != BriefingRoomObject.eCreatureState.None)
		{
			base.FixedUpdate();
			return;
		}
		
		UpdateIsOnCamera();
		switch( mState ) 
		{ 
			// Hidden is always entered through the hideIdle1 pose, both on the first update and
			// when returning from Hide.
			case eTreeEntState.None: 	
			{
				PlayAnimation( "hideIdle1" );
				mState      = eTreeEntState.Hidden;
				mStateTimer = 0.0f;
				break;
			}
			case eTreeEntState.Hidden: 	
			{		
				mStateTimer += Time.deltaTime;
				
				UIManager.HUDSetWorldHealthAlpha( mWorldHealthBar, 0.0f, 0.0f );
				// && binds tighter than ||, so this wakes after more than 15 seconds hidden. It
				// also wakes after at least 3 seconds if the ent is off camera and has been off
				// for over 0.25 seconds.
				if ((mStateTimer > kMaxHideDuration) || 
					(mStateTimer >= 3.0f) && 
											   (mIsOnCamera == false) && 
											   (mOnCameraTime > 0.25f))
				{
					mState         = eTreeEntState.Awake;
					mStateTimer    = 0.0f;
					
					mWalkSpeed     = mInitialWalkSpeed; 
				}
				break;
			}
				
			case eTreeEntState.Awake: 
			{				
				// Only Awake and Hide run the base update; Hidden skips it, so a hidden ent does
				// nothing beyond its timers.
				base.FixedUpdate();
				mStateTimer += Time.deltaTime;
				
				// Adds one increment per step until the speed reaches double the initial value.
				// The check runs before the add, so the last step can overshoot the cap slightly.
				if (mWalkSpeed < 2.0f * mInitialWalkSpeed)
				{
					mWalkSpeed += kWalkAcceleration * mInitialWalkSpeed * Time.deltaTime;
				}
				
				// A count of 1 or less means no other ent is active, and that ent never hides.
				bool is_last_ent = (GameObjectTreeEnt.mActiveEntList.Count <= 1);
				// Hiding needs more than 4 seconds awake and more than 6 seconds continuously on
				// camera.
				if (!is_last_ent && (mStateTimer > kMinAwakeTime) && 
									   (mIsOnCamera == true) && 
									   (mOnCameraTime > kBeginHidingTime))
				{
					mState = eTreeEntState.Hide;
				}
				break;
			}
				
			case eTreeEntState.Hide:  
			{
				base.FixedUpdate();
				
				// The switch to the hide pose waits until the base update is playing idle or walk,
				// so any other animation, such as an attack, keeps running until then.
				if (IsPlayingAnimIdle || IsPlayingAnimWalk)
				{
					PlayAnimation( "hideIdle1" );
					mState = eTreeEntState.Hidden;
					mStateTimer = 0.0f;
				}
				break;
			}
		}			
	}
	
	public override float OnDamage( GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false )
	{
		// In Hidden, Hide and the initial None state this returns 0 without calling the base, so
		// none of the base damage handling runs.
		if (mState != eTreeEntState.Awake)
		{			
			return 0.0f;
		}
		
		// scale down damage hp
		damage *= kDamageScalar;
		
		damage = base.OnDamage( damage_type, damage, no_sound, no_anim );
		
		return damage;
	}
}
