/*
 * Defines a creature animated through a Mecanim Animator, where animation requests and playback
 * checks match state tags on layer 0. While a transition is running, they look at the state being
 * faded to. The constructor applies a tinted material for Ice, Lightning and Fire, loading each
 * from Resources into a static cache shared by all instances. The GetAnim accessors pick random
 * variants, and each IsPlayingAnim query accepts any variant of its group. SetWalkAnimationSpeed
 * stores a walk rate that PlayAnimation applies whenever walk is started, and the audio IDs are
 * registered once per creature type through LoadCreatureAudio.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class GameObjectSpinosaurus : GameObjectCreature
{
	public GameObjectSpinosaurus( GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent ) :
		base( owner, element_type, scale, attack_percent )
	{
		// Any other element leaves the renderer's existing material untouched.
		if( element_type == GameManager.eElementType.Ice )
		{
			// The load runs only while the cache is null, so after a successful load every later
			// Ice spinosaurus reuses the same Material object instead of loading it again.
			if (mBlueMaterialCache == null)
			{
				mBlueMaterialCache = (Material)Resources.Load("Materials/SpinosaurusBlue", typeof(Material));
			}
			( mOwner.GetComponentInChildren<SkinnedMeshRenderer>() ).material = mBlueMaterialCache;
		}
		else if( element_type == GameManager.eElementType.Lightning )
		{
			if (mGreenMaterialCache == null)
			{
				mGreenMaterialCache = (Material)Resources.Load("Materials/SpinosaurusGreen", typeof(Material));
			}
			( mOwner.GetComponentInChildren<SkinnedMeshRenderer>() ).material = mGreenMaterialCache;
		}
		else if( element_type == GameManager.eElementType.Fire )
		{
			if (mRedMaterialCache == null)
			{
				mRedMaterialCache = (Material)Resources.Load("Materials/SpinosaurusRed", typeof(Material));
			}
			( mOwner.GetComponentInChildren<SkinnedMeshRenderer>() ).material = mRedMaterialCache;
		}
	}
	
	public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Spinosaurus; } }
	public override string GetAnimIdle      { get { return "idle"; } }
	public override string GetAnimWalk      { get { return "walk"; } }
	public override string GetAnimRun       { get { return "run"; } }
	/// <summary>
	/// Empty means there is no jump: PlayAnimation rejects the empty name, and IsPlayingAnimJump is
	/// hard-wired false to match.
	/// </summary>
	public override string GetAnimJump      { get { return String.Empty; } }
	/// <summary>
	/// Random.Range with int arguments excludes 100, so t is 0..99. Values 0..32 give roar1 (33%),
	/// 33..65 give roar2 (33%) and 66..99 give threatning (34%).
	/// </summary>
	public override string GetAnimTaunt     { get { int t = UnityEngine.Random.Range(0, 100); 
												   if (t < 33) return "roar1";
												   if (t < 66) return "roar2";
												                return "threatning"; } }
	/// <summary>
	/// Values 0..49 and 50..99 split the two hit reactions evenly.
	/// </summary>
	public override string GetAnimHit       { get { int t = UnityEngine.Random.Range(0,100); 
												   if (t < 50) return "hitChest";
												   else        return "hitHead"; } }
	/// <summary>
	/// Same 33/33/34 split as the taunt, over attackLow1, attackLow2 and headPush.
	/// </summary>
	public override string GetAnimAttack    { get { int t = UnityEngine.Random.Range(0,100); 
												   if (t < 33) return "attackLow1";
												   if (t < 66) return "attackLow2";
												                return "headPush"; } }
	public override string GetAnimDeath     { get { int t = UnityEngine.Random.Range(0,100); 
												   if (t < 50) return "die1";
												   else        return "die2"; } }
	
	
	/// <summary>
	/// IsPlayingAnim requires the ref argument, but its normalized time is discarded here; the -1
	/// is only an initial value.
	/// </summary>
	public override bool IsPlayingAnimIdle   { get { float unused = -1;  return IsPlayingAnim("idle", ref unused); } }
	public override bool IsPlayingAnimWalk   { get { float unused = -1;  return IsPlayingAnim("walk", ref unused); } }
	public override bool IsPlayingAnimRun    { get { float unused = -1;  return IsPlayingAnim("run", ref unused); } }
	public override bool IsPlayingAnimJump   { get { return false; } }
	/// <summary>
	/// True if the current or incoming state carries any tag GetAnimTaunt can return, so these
	/// names must stay in step with that accessor.
	/// </summary>
	public override bool IsPlayingAnimTaunt  { get { float unused = -1;  return (IsPlayingAnim("roar1", ref unused) || 
	                                                                             IsPlayingAnim("roar2", ref unused) || 
																	             IsPlayingAnim("threatning", ref unused)); } }
	public override bool IsPlayingAnimHit    { get { float unused = -1;  return (IsPlayingAnim("hitChest", ref unused) ||
	                                                                             IsPlayingAnim("hitHead", ref unused)); } }
	public override bool IsPlayingAnimAttack { get { float unused = -1;  return (IsPlayingAnim("attackLow1", ref unused) ||
	                                                                             IsPlayingAnim("attackLow2", ref unused) || 
	                                                                             IsPlayingAnim("headPush", ref unused)); } }
	public override bool IsPlayingAnimDeath  { get { float unused = -1;  return (IsPlayingAnim("die1", ref unused) ||
	                                                                             IsPlayingAnim("die2", ref unused)); } }	
	public override void GetAudioVolumeRange(out float min, out float max) { min = 0.05f; max = 0.65f; }
	public override AudioManager.eAudioID[] kAudioIdleList   { get { return mAudioIdleList; } }
	public override AudioManager.eAudioID[] kAudioTauntList  { get { return mAudioTauntList; } }
	public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList    { get { return mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList  { get { return mAudioDeathList; } }
	public static AudioManager.eAudioID[] mAudioIdleList   = { AudioManager.eAudioID.WaterGiant_Idle1,   AudioManager.eAudioID.WaterGiant_Idle2,   AudioManager.eAudioID.WaterGiant_Idle3,   AudioManager.eAudioID.WaterGiant_Idle4 };
	public static AudioManager.eAudioID[] mAudioTauntList  = { AudioManager.eAudioID.Dragon_Taunt1,      AudioManager.eAudioID.Dragon_Taunt2,      AudioManager.eAudioID.Dragon_Taunt3,      AudioManager.eAudioID.Dragon_Taunt4 };
	public static AudioManager.eAudioID[] mAudioAttackList = { AudioManager.eAudioID.WaterGiant_Attack1, AudioManager.eAudioID.WaterGiant_Attack2, AudioManager.eAudioID.WaterGiant_Attack3, AudioManager.eAudioID.WaterGiant_Attack4 };
	public static AudioManager.eAudioID[] mAudioHitList    = { AudioManager.eAudioID.WaterGiant_GetHit1, AudioManager.eAudioID.WaterGiant_GetHit2, AudioManager.eAudioID.WaterGiant_GetHit3, AudioManager.eAudioID.WaterGiant_GetHit4 };
	public static AudioManager.eAudioID[] mAudioDeathList  = { AudioManager.eAudioID.WaterGiant_Die1,   AudioManager.eAudioID.WaterGiant_Die2,   AudioManager.eAudioID.WaterGiant_Die3,   AudioManager.eAudioID.WaterGiant_Die4 };
	/// <summary>
	/// Does nothing once the Spinosaurus type is registered. Otherwise it concatenates the five
	/// arrays, idle through death, into one 20-entry list and hands it over under the Spinosaurus
	/// key.
	/// </summary>
	public static void                LoadCreatureAudio() 
	{ 
		if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Spinosaurus))
		{
			List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
			audio_list.AddRange( mAudioIdleList );
			audio_list.AddRange( mAudioTauntList );
			audio_list.AddRange( mAudioAttackList );
			audio_list.AddRange( mAudioHitList );
			audio_list.AddRange( mAudioDeathList );

			AudioManager.LoadCreatureAudio( GameManager.eCreatureType.Spinosaurus, audio_list );
		}
	}
	/// <summary>
	/// These caches are static and are never cleared in this class, so a loaded material stays in
	/// use for every later spawn.
	/// </summary>
	private static  Material  mBlueMaterialCache  = null;
	private static  Material  mGreenMaterialCache = null;
	private static  Material  mRedMaterialCache   = null;
	
	public override float                kNormalizedScale            { get { return 0.22f; } }
	public override Vector3              kNormalizedHitBox           { get { return new Vector3(1.5f, 2.5f, 2.5f); } }
	/// <summary>
	/// Evaluates to 0.22 * 1.85 = 0.407. SetWalkAnimationSpeed divides by this, so changing
	/// kNormalizedScale also changes walk playback rates.
	/// </summary>
	public override float                kAnimationDefaultSpeed      { get { return kNormalizedScale * 1.85f; } }
	public override float                kRunSpeedThreshold          { get { return 2.5f; } }
	public override float                kMaxTilt                    { get { return 0.0f; } }
	public override float                kMaxGroundNormalTilt        { get { return 0.0f; } }
	public override bool                 kAllowJumpAttack            { get { return true; } }

	public override bool  PlayAnimation(string anim_name)
	{
		// An empty name, such as the one from GetAnimJump, returns false without touching the
		// Animator.
		if (anim_name == String.Empty)
		{
			return false;
		}
		Animator anim = mOwner.GetComponent<Animator>();
		
		
		if (anim == null)
		{
			return false;
		}
		
		AnimatorStateInfo state_info;
		// During a transition the next state is the one being faded to. Checking it avoids
		// starting a second cross-fade to a state already on its way in.
		if (anim.IsInTransition(0))
		{
			state_info = anim.GetNextAnimatorStateInfo(0);
		}
		else
		{
			state_info = anim.GetCurrentAnimatorStateInfo(0);
		}
		
		// States are matched by tag, not by name, so each Animator state must be tagged with the
		// exact string passed here. A state that already carries the tag keeps running instead of
		// restarting.
		if (!state_info.IsTag(anim_name))
		{
			// Cross-fades on layer 0 over a normalized transition of 0.1, starting the target at
			// normalized time 0.
			anim.CrossFade( anim_name, 0.1f, 0, 0f );
		}
		
		// Only walk follows movement speed: the stored mWalkAnimationSpeed is multiplied by the
		// target time scale. Every other animation plays at the time scale alone.
		if (anim_name == GetAnimWalk)
		{
			anim.speed = mWalkAnimationSpeed * GameManager.GetTargetTimeScale();
		}
		else
		{
			anim.speed = GameManager.GetTargetTimeScale();
		}
		return true;
	}

	/// <summary>
	/// Uses the same next-versus-current choice as PlayAnimation, so a state still being faded into
	/// already counts as playing.
	/// </summary>
	public override bool IsPlayingAnim( string anim_name, ref float normalized_time )
	{
		Animator anim = mOwner.GetComponent<Animator>();
		if (anim == null)
		{
			return false;
		}
		
		AnimatorStateInfo state_info;
		if (anim.IsInTransition(0))
		{
			state_info = anim.GetNextAnimatorStateInfo(0);
		}
		else
		{
			state_info = anim.GetCurrentAnimatorStateInfo(0);
		}
		if (state_info.IsTag(anim_name))
		{
			normalized_time = state_info.normalizedTime;
			// Looping states report normalized time past 1, so whole loops are subtracted. For
			// example, 2.3 becomes 1.3 then 0.3, while exactly 2.0 stops at 1.0 because the loop
			// only runs above 1. normalized_time is written only on a match.
			while (normalized_time > 1.0f)
			{
				normalized_time -= 1.0f;
			}
			return true;
		}
		return false;
	}
	
	protected override void SetWalkAnimationSpeed( float adjusted_speed )
	{
		// Removes the creature's scale and the avatar's scale from the movement speed, then
		// expresses it as a multiple of kAnimationDefaultSpeed. With both scales at 1 and
		// adjusted_speed 0.814, unscaled_speed is 0.814 and base_speed is 0.814 / 0.407 = 2.
		float unscaled_speed = (adjusted_speed / (mCreatureScale * MainGameCamera.AvatarGetScale()));
		float base_speed = unscaled_speed / kAnimationDefaultSpeed;
		
		// The Animator is touched only when the rate changes. The new value is stored even if no
		// Animator is found, so a later PlayAnimation of walk still uses it.
		if (base_speed != mWalkAnimationSpeed)
		{
			mWalkAnimationSpeed = base_speed;
			
			Animator anim = mOwner.GetComponent<Animator>();
			if (anim == null)
			{
				return;
			}
			
			// If walk or a taunt is playing, the new rate applies at once; for any other animation
			// it waits until walk is next played.
			if (IsPlayingAnimWalk)
			{
				anim.speed = (mWalkAnimationSpeed * GameManager.GetTargetTimeScale());
			}
			else if (IsPlayingAnimTaunt)
			{
				anim.speed =(mWalkAnimationSpeed * GameManager.GetTargetTimeScale());
			}
		}
	}
}
