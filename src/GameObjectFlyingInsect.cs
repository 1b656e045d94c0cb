/*
 * Controls a hovering insect that flies toward the avatar, bobbing up and down on a sine curve as
 * it approaches. The constructor lifts it off the ground, stores its starting horizontal distance
 * to the avatar and picks a wave period. On each UpdateOrientToGround call, the base orientation
 * runs first. The current distance is then compared with the starting one to get a 0-to-1 progress
 * value, which sets the height offset added on top. Walk animation speed uses a jittered fixed
 * rate instead of the movement speed. Apart from idle, its sound lists are borrowed from
 * GameObjectSpider and loaded under this creature type.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectFlyingInsect : GameObjectCreature
{	
	public static AudioManager.eAudioID[] mAudioIdleList =
	{
		AudioManager.eAudioID.Bee_Idle
	};
	
	/// <summary>
	/// Horizontal distance to the avatar at spawn, reduced by the keep-off margin for
	/// non-attackers. It is the denominator of the progress ratio in UpdateOrientToGround.
	/// </summary>
	protected float					mInitialFlightDistance;
	
	/// <summary>
	/// Number of half sine cycles over the whole approach. The constructor replaces the 1.0
	/// default.
	/// </summary>
	protected float					mFlightPeriod = 1.0f;
	
	
	public GameObjectFlyingInsect( GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent )
		: base( owner, element_type, scale, attack_percent )
	{
		mElementType = GameManager.eElementType.None;
		
		if ( mOwner.GetComponent<Animation>()[GetAnimAttack] != null )
		{
			mOwner.GetComponent<Animation>()[GetAnimAttack].speed = 1.0f;
		}
		
		// The same formula appears in UpdateOrientToGround, so this initial lift of 1.5 bug scales
		// matches the baseline height used later.
		float bug_scale = MainGameCamera.AvatarGetScale() * 0.35f;

		// Offset so we're never clipping into the ground initially.
		mOwner.transform.position += Vector3.up * bug_scale * 1.5f;
		
		// Zeroing y measures ground-plane distance only, so the lift just applied does not
		// lengthen it.
		Vector3 position_difference = MainGameCamera.AvatarGetPosition() - mOwner.transform.position;
		position_difference.y = 0;
		mInitialFlightDistance = position_difference.magnitude;

		// The same subtraction is repeated in UpdateOrientToGround. This keeps progress at 0 here
		// and at 1 when the insect reaches the stopping point short of the avatar.
		if ( mWillAttack == false )
		{
			// Dont fly right into the avatar if this creaturey won't attack.
			mInitialFlightDistance -= mHitBox.z * 6.0f;
		}
		
		// Integer Random.Range excludes its upper bound and returns 2 or 3, so the period is 4 or
		// 6.
		mFlightPeriod = Random.Range( 2, 4 ) * 2.0f;
	}

	public override GameManager.eCreatureType CreatureType	{ get { return GameManager.eCreatureType.Wasp; } }
	
	public override string GetAnimIdle 			{ get { return "hover"; } }
	public override string GetAnimWalk 			{ get { return "fly"; } }
	public override string GetAnimRun 			{ get { return "fly"; } }
	public override string GetAnimJump 			{ get { return "fly"; } }
	public override string GetAnimTaunt 		{ get { return string.Empty; } }
	public override string GetAnimHit 			{ get { return "attack"; } }
	public override string GetAnimAttack 		{ get { return "attack"; } }
	/// <summary>
	/// A coin flip on every read: Random.Range(0, 100) returns 0 to 99, and values below 50 pick
	/// death1. Two reads can differ, so IsPlayingAnimDeath checks both clips.
	/// </summary>
	public override string GetAnimDeath
	{
		get
		{
			if ( Random.Range( 0, 100 ) < 50 )
			{
				return "death1";
			}
			else
			{
				return "death2";
			}
		}
	}
	
	public override bool IsPlayingAnimIdle 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("hover"); } }
	public override bool IsPlayingAnimWalk 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("fly"); } }
	public override bool IsPlayingAnimRun 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("fly"); } }
	public override bool IsPlayingAnimJump 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("fly"); } }
	public override bool IsPlayingAnimTaunt 	{ get { return false; } }
	public override bool IsPlayingAnimHit 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("attack"); } }
	public override bool IsPlayingAnimAttack 	{ get { return mOwner.GetComponent<Animation>().IsPlaying("attack"); } }
	public override bool IsPlayingAnimDeath 	{ get { return mOwner.GetComponent<Animation>().IsPlaying("death1") || mOwner.GetComponent<Animation>().IsPlaying("death2"); } }
	
	public override void GetAudioVolumeRange( out float min, out float max )
	{
		min = 0.05f;
		max = 0.35f;
	}
	
	public override AudioManager.eAudioID[] kAudioIdleList	{ get { return mAudioIdleList; } }
	/// <summary>
	/// Taunt, attack, hit and death sounds reuse GameObjectSpider's static lists. LoadCreatureAudio
	/// therefore loads those same lists under this creature type.
	/// </summary>
	public override AudioManager.eAudioID[] kAudioTauntList	{ get { return GameObjectSpider.mAudioTauntList; } }
	public override AudioManager.eAudioID[] kAudioAttackList{ get { return GameObjectSpider.mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList	{ get { return GameObjectSpider.mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList	{ get { return GameObjectSpider.mAudioDeathList; } }

	public static void LoadCreatureAudio()
	{
		if ( AudioManager.IsCreatureLoaded( GameManager.eCreatureType.Wasp ) == false )
		{
			List<AudioManager.eAudioID> ids_to_load = new List<AudioManager.eAudioID>();
			ids_to_load.AddRange( mAudioIdleList );
			ids_to_load.AddRange( GameObjectSpider.mAudioTauntList );
			ids_to_load.AddRange( GameObjectSpider.mAudioAttackList );
			ids_to_load.AddRange( GameObjectSpider.mAudioHitList );
			ids_to_load.AddRange( GameObjectSpider.mAudioDeathList );
			
			AudioManager.LoadCreatureAudio( GameManager.eCreatureType.Wasp, ids_to_load );
		}
	}
	
	public override float		kNormalizedScale				{ get { return 1.5f; 	} }
	public override Vector3		kNormalizedHitBox				{ get { return new Vector3(0.25f, 0.35f, 0.45f); 		} }
	
	public override float		kAnimationDefaultSpeed			{ get { return kNormalizedScale * 1.0f; 		} }
	/// <summary>
	/// Because 1.7 is above zero, SetWalkAnimationSpeed always takes its fixed-speed branch for
	/// this class.
	/// </summary>
	public override float		kAnimationFixedSpeed			{ get { return 1.7f; 		} }

	public override float		kRunSpeedThreshold				{ get { return 2.5f; 		} }
	
	public override bool		kAllowJumpAttack				{ get { return false; 	} }

	public override float		kMaxTilt						{ get { return 0.0f; 		} }

	public override float		kMaxGroundNormalTilt			{ get { return 0.0f; 		} }
	
	public override bool		kAlwaysOrientToGround			{ get { return true; 		} }

	// Uses a fixed walk speed when one is set.
	protected override void SetWalkAnimationSpeed( float adjusted_speed )
	{
		if ( kAnimationFixedSpeed > 0.0f )
		{
			// The incoming speed is replaced with 90% to 110% of the fixed speed. With 1.7 that
			// gives a value between 1.53 and 1.87.
			adjusted_speed = (kAnimationFixedSpeed * 0.9f) + (Random.Range(0.0f, 0.2f) * kAnimationFixedSpeed);
		}
		
		// Dividing by creature scale times avatar scale makes larger insects cycle their wings
		// more slowly for the same ground speed.
		float scaled_speed = (adjusted_speed / (mCreatureScale * MainGameCamera.AvatarGetScale()));
		
		// kAnimationDefaultSpeed is 1.5 here. For example, 1.7 at a combined scale of 1 gives
		// about 1.13.
		float walk_animation_speed = scaled_speed / kAnimationDefaultSpeed;

		// The clip state is only written when the value changes. With random jitter, most calls
		// will change it.
		if ( walk_animation_speed != mWalkAnimationSpeed )
		{
			mWalkAnimationSpeed = walk_animation_speed;
			
			if ( mOwner.GetComponent<Animation>()[GetAnimWalk] != null )
			{
				// Multiplying by the target time scale keeps the wing rate matched to slowed or
				// sped-up game time.
				mOwner.GetComponent<Animation>()[GetAnimWalk].speed = walk_animation_speed * GameManager.GetTargetTimeScale();
			}
		}
	}
	
	protected override void UpdateOrientToGround( bool snap_to_ground = false )
	{
		// Base orientation and placement run first, and the flight height below is added on top of
		// the position they leave.
		base.UpdateOrientToGround( snap_to_ground );
		
		if ( snap_to_ground == true )
		{
			// On snap calls, dead insects and types that do not always orient get no extra height.
			// kAlwaysOrientToGround is true here, so only IsDead decides.
			if ( IsDead == true || kAlwaysOrientToGround == false )
			{
				return;
			}
		}
		
		Vector3 position_difference = MainGameCamera.AvatarGetPosition() - mOwner.transform.position;
		
		position_difference.y = 0;
		
		float distance_to_avatar = position_difference.magnitude;
		
		if ( mWillAttack == false )
		{
			// Dont fly right into the avatar if this creaturey won't attack.
			distance_to_avatar -= mHitBox.z * 6.0f;
		}
		
		// Progress runs from 0 at spawn to 1 at the stopping point. For example, a start of 10 and
		// a current 5 give 0.5; with period 4, sin(0.5 × π × 4) = sin(2π) = 0, so the insect is at
		// its baseline height.
		float distance_scale = 1.0f - (distance_to_avatar / mInitialFlightDistance);
		
		// Flight height is only applied outside the briefing-room states.
		if ( mBriefingRoomState == BriefingRoomObject.eCreatureState.None )
		{
			float bug_scale = MainGameCamera.AvatarGetScale() * 0.35f;

			float bug_height = bug_scale * Mathf.Sin( distance_scale * Mathf.PI * mFlightPeriod );

			// A baseline of 1.5 bug scales plus a wave of ±1 bug scale, so the offset ranges from
			// 0.5 to 2.5 bug scales.
			mFlyingHeightOffset = bug_scale * 1.5f + bug_height;
			
			mOwner.transform.position += Vector3.up * mFlyingHeightOffset;
		}
	}
}
