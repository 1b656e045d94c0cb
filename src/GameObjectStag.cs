/*
 * Defines a creature animated through the legacy Animation component, whose IsPlaying queries
 * check clip names directly; it has no jump or taunt. The constructor clears the element after the
 * base constructor runs, so every stag is stored with no element whatever was requested. The
 * attack animation and the attack, hit and death sounds are each picked at random from two
 * variants. Its audio IDs are registered once per creature type through LoadCreatureAudio.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class GameObjectStag : GameObjectCreature
{
	public GameObjectStag( GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent ) :
		base( owner, element_type, scale, attack_percent )
	{
		// This runs after the base constructor, so anything the base did with element_type has
		// already happened; only the stored field is reset to None.
		mElementType = GameManager.eElementType.None;
	}
	
	public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Stag; } }
	public override string GetAnimIdle      { get { return "idle1"; } }
	public override string GetAnimWalk      { get { return "walk"; } }
	public override string GetAnimRun       { get { return "run"; } }
	/// <summary>
	/// Jump and taunt are not used: both names are empty and their IsPlaying queries return false.
	/// </summary>
	public override string GetAnimJump      { get { return String.Empty; } }
	public override string GetAnimTaunt     { get { return String.Empty; } }
	public override string GetAnimHit       { get { return "getHit"; } }
	/// <summary>
	/// t is 0..99, so 0..49 gives hornAttack1 and 50..99 gives hornAttack2, an even split.
	/// </summary>
	public override string GetAnimAttack    { get { int t = UnityEngine.Random.Range(0,100); 
												   if (t < 50) return "hornAttack1";
												   else return "hornAttack2";  } }
	public override string GetAnimDeath     { get { return "death"; } }

	/// <summary>
	/// Each query fetches the Animation component again and checks a clip by name, so these names
	/// must match the GetAnim values exactly.
	/// </summary>
	public override bool IsPlayingAnimIdle   { get { return (mOwner.GetComponent<Animation>()).IsPlaying("idle1"); } }
	public override bool IsPlayingAnimWalk   { get { return (mOwner.GetComponent<Animation>()).IsPlaying("walk"); } }
	public override bool IsPlayingAnimRun    { get { return (mOwner.GetComponent<Animation>()).IsPlaying("run"); } }
	public override bool IsPlayingAnimJump   { get { return false; } }
	public override bool IsPlayingAnimTaunt  { get { return false; } }
	public override bool IsPlayingAnimHit    { get { return (mOwner.GetComponent<Animation>()).IsPlaying("getHit"); } }
	public override bool IsPlayingAnimAttack { get { return (mOwner.GetComponent<Animation>()).IsPlaying("hornAttack1") ||
                                                            (mOwner.GetComponent<Animation>()).IsPlaying("hornAttack2"); } }
	public override bool IsPlayingAnimDeath  { get { return (mOwner.GetComponent<Animation>()).IsPlaying("death"); } }
	
	public override void GetAudioVolumeRange(out float min, out float max) { min = 0.1f; max = 0.35f; }
	/// <summary>
	/// Idle and taunt audio lists are not overridden here, so those come from the base class.
	/// </summary>
	public override AudioManager.eAudioID[] kAudioAttackList  { get { return mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList     { get { return mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList   { get { return mAudioDeathList; } }
	public static AudioManager.eAudioID[] mAudioAttackList = { AudioManager.eAudioID.Stag_Attack1, AudioManager.eAudioID.Stag_Attack2 };
	public static AudioManager.eAudioID[] mAudioHitList    = { AudioManager.eAudioID.Stag_GetHit1, AudioManager.eAudioID.Stag_GetHit2 };
	/// <summary>
	/// Death reuses the two hit IDs, so the list built by LoadCreatureAudio holds six entries, with
	/// each hit ID appearing twice.
	/// </summary>
	public static AudioManager.eAudioID[] mAudioDeathList  = { AudioManager.eAudioID.Stag_GetHit1, AudioManager.eAudioID.Stag_GetHit2 };
	public static void                    LoadCreatureAudio() 
	{ 
		// Skipped once the Stag type is registered, so calling this for every spawn loads the
		// clips only once.
		if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Stag))
		{
			List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
			audio_list.AddRange( mAudioAttackList );
			audio_list.AddRange( mAudioHitList );
			audio_list.AddRange( mAudioDeathList );

			AudioManager.LoadCreatureAudio( GameManager.eCreatureType.Stag, audio_list );
		}
	}
	/// <summary>
	/// Random.Range(0,2) with int arguments returns 0 or 1, giving each ID an even chance. Death
	/// draws from the same two IDs as hit.
	/// </summary>
	public override AudioManager.eAudioID GetAudioAttack { get { int t = UnityEngine.Random.Range(0,2); return ( t == 0 ) ? AudioManager.eAudioID.Stag_Attack1 : AudioManager.eAudioID.Stag_Attack2; } }
	public override AudioManager.eAudioID GetAudioHit    { get { int t = UnityEngine.Random.Range(0,2); return ( t == 0 ) ? AudioManager.eAudioID.Stag_GetHit1 : AudioManager.eAudioID.Stag_GetHit2; } }
	public override AudioManager.eAudioID GetAudioDeath  { get { int t = UnityEngine.Random.Range(0,2); return ( t == 0 ) ? AudioManager.eAudioID.Stag_GetHit1 : AudioManager.eAudioID.Stag_GetHit2; } }
	
	public override float   kNormalizedScale       { get { return 0.65f; } }
	public override Vector3 kNormalizedHitBox      { get { return new Vector3(0.4f, 0.7f, 1f); } }
	/// <summary>
	/// Evaluates to 0.65 * 0.8 = 0.52.
	/// </summary>
	public override float   kAnimationDefaultSpeed { get { return kNormalizedScale * 0.8f; } }
	public override float   kRunSpeedThreshold     { get { return 2.5f; } }
	public override float   kMaxTilt               { get { return 0.0f; } }
	public override float   kMaxGroundNormalTilt   { get { return 0.0f; } }
	public override bool    kAllowJumpAttack       { get { return false; } }
}
