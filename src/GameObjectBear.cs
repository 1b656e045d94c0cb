/*
 * The bear switches between a four-legged stance and a two-legged stance. On four legs the base
 * creature logic drives it and incoming damage is halved. On two legs it stays in place, attacks
 * or roars on its own timer, and takes 25% extra damage. OnDamage starts the stand-up when ice
 * damage lands after the four-leg cooldown has run out. FixedUpdate waits for any hit, taunt or
 * attack clip to end, plays the transition clip, then swaps the state and reshapes the hit box.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GameObjectBear : GameObjectCreature
{
	// sounds constants
	public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Bear_Idle1, AudioManager.eAudioID.Bear_Idle2, AudioManager.eAudioID.Bear_Idle3, };
	public static AudioManager.eAudioID[] mAudioTauntList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Bear_Taunt1, AudioManager.eAudioID.Bear_Taunt2 };
	public static AudioManager.eAudioID[] mAudioAttackList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Bear_Attack1, AudioManager.eAudioID.Bear_Attack2, AudioManager.eAudioID.Bear_Attack3 };
	public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Bear_GetHit1, AudioManager.eAudioID.Bear_GetHit2 };
	public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Bear_Die1 };

	public enum eBearState
	{
		None = 0,
		FourLegs,
		FourLegsToTwo,
		TwoLegs,
		TwoLegsToFour,
		Count
	}
	
	/// <summary>
	/// Current stance; the animation getters below read it to pick clip names, and the two
	/// transition values mark a stance change still in progress.
	/// </summary>
	private eBearState mBearState;
	/// <summary>
	/// In FourLegs, counts down the cooldown before an ice hit can make the bear stand again (4
	/// seconds after dropping). In TwoLegs, counts down the time left upright; OnDamage sets it to
	/// zero to force an early drop.
	/// </summary>
	private float mStateTimer;
	/// <summary>
	/// Cleared when a transition state is entered and set once its clip has started, so the
	/// transition completes only after that clip stops playing.
	/// </summary>
	private bool mPlayedTransitionAnim;
	/// <summary>
	/// Health recorded when the bear finishes standing up; OnDamage measures damage taken upright
	/// against it.
	/// </summary>
	private float mTwoLegsStartHealth = 0f;

	public GameObjectBear(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent) : base(owner, element_type, scale, attack_percent)
	{
		// The bear ignores the requested element type and always has no element.
		mElementType = GameManager.eElementType.None;
		mBearState = eBearState.FourLegs;
	}
	
	public override GameManager.eCreatureType CreatureType { get {return GameManager.eCreatureType.Bear;} }
	
	// Animation
	public override string GetAnimIdle { get { return mBearState == eBearState.TwoLegs ? "idle2Legs" : "idle4Legs"; } }
	public override string GetAnimWalk { get { return mBearState == eBearState.TwoLegs ? "idle2Legs" : "walk"; } }
	public override string GetAnimRun { get { return mBearState == eBearState.TwoLegs ? string.Empty : "run"; } }
	public override string GetAnimJump { get { return string.Empty; } }
	public override string GetAnimTaunt { get { return mBearState == eBearState.TwoLegs ? "2LegsRoar" : "4LegsRoar"; } }
	/// <summary>
	/// The transition states keep the hit clip of the stance they start from, because the bear has
	/// not yet changed posture.
	/// </summary>
	public override string GetAnimHit { get { return (mBearState == eBearState.TwoLegs || mBearState == eBearState.TwoLegsToFour) ? "2LegsGetHit" : "4LegsGetHit"; } }
	public override string GetAnimAttack
	{
		get
		{
			// rnd is 0–99. Upright, 0–49 gives the left claw and 50–99 the right claw. On four
			// legs, 0–32 gives the left claw, 33–65 the right claw and 66–99 the bite; for
			// example, 70 gives the bite.
			int rnd = UnityEngine.Random.Range(0, 100);
			if (mBearState == eBearState.TwoLegs)
				return rnd < 50 ? "2LegsClawsAttackL" : "2LegsClawsAttackR";
			else
				return rnd < 33 ? "4LegsClawsAttackL" : rnd < 66 ? "4LegsClawsAttackR" : "4LegsBiteAttack";
		}
	}
	public override string GetAnimDeath { get { return mBearState == eBearState.TwoLegs ? "2LegsDeath" : "4LegsDeath"; } }
	
	public override bool IsPlayingAnimIdle
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("idle2Legs") || mOwner.GetComponent<Animation>().IsPlaying("idle4Legs");
		} 
	}
	
	public override bool IsPlayingAnimWalk
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("walk");
		} 
	}
	
	public override bool IsPlayingAnimRun
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("run");
		} 
	}
	
	public override bool IsPlayingAnimJump
	{
		get
		{
			return false;
		} 
	}
	
	public override bool IsPlayingAnimTaunt
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("2LegsRoar") || mOwner.GetComponent<Animation>().IsPlaying("4LegsRoar");
		} 
	}
	
	public override bool IsPlayingAnimHit
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("2LegsGetHit") || mOwner.GetComponent<Animation>().IsPlaying("4LegsGetHit");
		} 
	}
	
	public override bool IsPlayingAnimAttack
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("2LegsClawsAttackL") || mOwner.GetComponent<Animation>().IsPlaying("2LegsClawsAttackR")
				|| mOwner.GetComponent<Animation>().IsPlaying("4LegsClawsAttackL") || mOwner.GetComponent<Animation>().IsPlaying("4LegsClawsAttackR") || mOwner.GetComponent<Animation>().IsPlaying("4LegsBiteAttack");
	} 
	}
	
	public override bool IsPlayingAnimDeath
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("2LegsDeath") || mOwner.GetComponent<Animation>().IsPlaying("4LegsDeath");
		}
	}
	
	public override void GetAudioVolumeRange(out float min, out float max) 
	{ 
		min = 0.1f;
		max = 0.65f;
	}
	
	public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
	public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
	public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

	/// <summary>
	/// Collects all five sound lists into one request, so the bear's sounds are loaded together.
	/// The IsCreatureLoaded check makes repeated calls do nothing.
	/// </summary>
	public static void LoadCreatureAudio()
	{
		if(AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Bear) == false)
		{
			List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
			audio_list.AddRange(mAudioIdleList);
			audio_list.AddRange(mAudioTauntList);
			audio_list.AddRange(mAudioAttackList);
			audio_list.AddRange(mAudioHitList);
			audio_list.AddRange(mAudioDeathList);

			AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Bear, audio_list);
		}
	}

	public string GetAnimTwoLegsToFour { get { return "2LegsTo4Legs"; } }
	public string GetAnimFourLegsToTwo { get { return "4LegsTo2Legs"; } }
	
	public bool IsPlayingAnimTwoLegsToFour
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("2LegsTo4Legs");
		} 
	}
	
	public bool IsPlayingAnimFourLegsToTwo
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("4LegsTo2Legs");
		} 
	}
	
	public override float kNormalizedScale { get { return 0.7f; } }
	public override Vector3 kNormalizedHitBox { get { return new Vector3(0.5f, 0.65f, 1.3f); } } 
	/// <summary>
	/// 0.7 × 0.9 gives a default animation speed of 0.63.
	/// </summary>
	public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.9f; } }
	public override float kRunSpeedThreshold { get { return 2.5f; } }
	public override bool kAllowJumpAttack { get { return false; } }
	public override float kMaxTilt { get { return 0f; } }
	public override float kMaxGroundNormalTilt { get { return 0f; } }
	
	public override void FixedUpdate()
	{
		// In the briefing room or once dead, the stance state machine is skipped and the base
		// logic handles everything, including death.
		if (mBriefingRoomState != BriefingRoomObject.eCreatureState.None || IsDead)
		{
			base.FixedUpdate();
		}
		else
		{
			switch (mBearState)
			{
			case eBearState.TwoLegs:
			{
				mStateTimer -= Time.deltaTime;
				mTauntTimer -= Time.deltaTime;
				// One timer gates both actions. Once the bear has arrived it attacks and waits 1–3
				// s; otherwise it roars and waits 2–5 s. Neither fires while a hit, roar or attack
				// clip is still playing.
				if (mTauntTimer <= 0 && !IsPlayingAnimHit && !IsPlayingAnimTaunt && !IsPlayingAnimAttack)
				{
					// attack
					if (mArrived)
					{
						PlayAnimation(GetAnimAttack);
						AudioManager.PlayEffect(GetAudioAttack, CalculateVolume(-1f, -1f), false, true);
						mTauntTimer = UnityEngine.Random.Range(1f, 3f);
					}
					// taunt
					else
					{
						PlayAnimation(GetAnimTaunt);
						AudioManager.PlayEffect(GetAudioTaunt, CalculateVolume(-1f, -1f), false, true);
						mTauntTimer = UnityEngine.Random.Range(2f, 5f);
					}
				}
				
				// transition to four legs
				if (mStateTimer <= 0)
				{
					mPlayedTransitionAnim = false;
					mBearState = eBearState.TwoLegsToFour;
				}
				
				// idle
				if (!IsPlayingAnimHit && !IsPlayingAnimTaunt && !IsPlayingAnimAttack)
				{
					PlayAnimation(GetAnimIdle);
				}
				// This branch never calls base.FixedUpdate, so the health bar must be refreshed
				// here.
				UpdateHealthBar();
			}
			break;
			case eBearState.TwoLegsToFour:
			{
				if (!mPlayedTransitionAnim)
				{
					// Waiting here keeps the transition clip from cutting off a hit, roar or
					// attack that is still playing.
					if (!IsPlayingAnimHit && !IsPlayingAnimTaunt && !IsPlayingAnimAttack)
					{
						mPlayedTransitionAnim = true;
						PlayAnimation(GetAnimTwoLegsToFour);
					}
				}
				else if (!IsPlayingAnimTwoLegsToFour)
				{
					// Dropping back starts the 4-second ice cooldown. It also undoes the upright
					// hit box: a height of 0.65 raised to 0.975 on standing returns to 0.65, and a
					// depth of 1.3 halved to 0.65 returns to 1.3.
					mBearState = eBearState.FourLegs;
					mStateTimer = 4;
					mHitBox.y /= 1.5f;
					mHitBox.z *= 2f;
				}
			}
			break;
			case eBearState.FourLegs:
			{
				mStateTimer -= Time.deltaTime;
				// Four-legged behaviour is entirely the base creature's; only the cooldown is
				// ticked here.
				base.FixedUpdate();
			}
			break;
			case eBearState.FourLegsToTwo:
			{
				if (!mPlayedTransitionAnim)
				{
					if (!IsPlayingAnimHit && !IsPlayingAnimTaunt && !IsPlayingAnimAttack)
					{
						mPlayedTransitionAnim = true;
						PlayAnimation(GetAnimFourLegsToTwo);
					}
				}
				else if (!IsPlayingAnimFourLegsToTwo)
				{
					mBearState = eBearState.TwoLegs;
					// The bear stays upright for 3–6 s and acts first after 0.5–1.5 s. The hit box
					// becomes taller and shallower.
					mStateTimer = UnityEngine.Random.Range(3f, 6f);
					mTauntTimer = UnityEngine.Random.Range(0.5f, 1.5f);
					mTwoLegsStartHealth = Health;
					mHitBox.y *= 1.5f;
					mHitBox.z *= 0.5f;
				}
			}
			break;
			}
		}
	}
	
	public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
	{
		// reduce damage if in 4 legs state
		if (mBearState == eBearState.FourLegs)
			damage *= 0.5f;
		// bonus damage in 2 legs state
		else if (mBearState == eBearState.TwoLegs)
			damage *= 1.25f;
			
		damage = base.OnDamage(damage_type, damage, no_sound, false);
		if (IsDead) return damage;

		// transition from four to two leg state
		if (mBearState == eBearState.FourLegs && mStateTimer <= 0 && damage > 0 && damage_type == GameManager.eElementType.Ice)
		{
			mBearState = eBearState.FourLegsToTwo;
			mPlayedTransitionAnim = false;
		}
		
		// transition from two to four leg state
		float baseHealth = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;
		float healthThreshold = mTwoLegsStartHealth - baseHealth * 0.2f;
		if (mBearState == eBearState.TwoLegs && Health <= healthThreshold)
			mStateTimer = 0;
		
		return damage;
		
	}

}
