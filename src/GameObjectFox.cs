/*
 * Sets up a fox as a ground creature. Its clip names, volume range, hit box and speed constants
 * are fixed, and the GameObjectCreature base reads them through overrides. The attack, hit and
 * death sound getters each pick a random ID directly with a switch instead of reading the static
 * lists. The lists are still what LoadCreatureAudio registers under the Fox type. The default
 * animation speed depends on whether the run clip is playing at the moment of the read.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectFox : GameObjectCreature
{
	public static AudioManager.eAudioID[] mAudioAttackList =
	{
		AudioManager.eAudioID.Fox_Attack1,
		AudioManager.eAudioID.Fox_Attack2,
		AudioManager.eAudioID.Fox_Attack3
	};
	
	public static AudioManager.eAudioID[] mAudioHitList =
	{
		AudioManager.eAudioID.Fox_GetHit1,
		AudioManager.eAudioID.Fox_GetHit2,
		AudioManager.eAudioID.Fox_GetHit3,
		AudioManager.eAudioID.Fox_GetHit4
	};

	/// <summary>
	/// Death reuses the four hit sounds, so LoadCreatureAudio adds each of those IDs twice.
	/// </summary>
	public static AudioManager.eAudioID[] mAudioDeathList =
	{
		AudioManager.eAudioID.Fox_GetHit1,
		AudioManager.eAudioID.Fox_GetHit2,
		AudioManager.eAudioID.Fox_GetHit3,
		AudioManager.eAudioID.Fox_GetHit4
	};
	
	public GameObjectFox( GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent )
		: base( owner, element_type, scale, attack_percent )
	{
		// The element passed to the base constructor is replaced with None right after.
		mElementType = GameManager.eElementType.None;		
	}

	public override GameManager.eCreatureType CreatureType	{ get { return GameManager.eCreatureType.Fox; } }
	
	public override string GetAnimIdle 			{ get { return "idle1"; } }
	public override string GetAnimWalk 			{ get { return "walk"; } }
	public override string GetAnimRun 			{ get { return "run"; } }
	/// <summary>
	/// Jump and taunt have no clip, and their IsPlaying properties are hard-wired to false to
	/// match.
	/// </summary>
	public override string GetAnimJump 			{ get { return string.Empty; } }
	public override string GetAnimTaunt 		{ get { return string.Empty; } }
	public override string GetAnimHit 			{ get { return "getHit"; } }
	public override string GetAnimAttack 		{ get { return "bite"; } }
	public override string GetAnimDeath 		{ get { return "death"; } }
	
	public override bool IsPlayingAnimIdle 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("idle1"); } }
	public override bool IsPlayingAnimWalk 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("walk"); } }
	public override bool IsPlayingAnimRun 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("run"); } }
	public override bool IsPlayingAnimJump 		{ get { return false; } }
	public override bool IsPlayingAnimTaunt 	{ get { return false; } }
	public override bool IsPlayingAnimHit 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("getHit"); } }
	public override bool IsPlayingAnimAttack 	{ get { return mOwner.GetComponent<Animation>().IsPlaying("bite"); } }
	public override bool IsPlayingAnimDeath 	{ get { return mOwner.GetComponent<Animation>().IsPlaying("death"); } }
	
	public override void GetAudioVolumeRange( out float min, out float max )
	{
		min = 0.10f;
		max = 0.45f;
	}
	
	public override AudioManager.eAudioID[] kAudioAttackList{ get { return mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList	{ get { return mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList	{ get { return mAudioDeathList; } }

	public static void LoadCreatureAudio()
	{
		if ( AudioManager.IsCreatureLoaded( GameManager.eCreatureType.Fox ) == false )
		{
			List<AudioManager.eAudioID> ids_to_load = new List<AudioManager.eAudioID>();
			ids_to_load.AddRange( mAudioAttackList );
			ids_to_load.AddRange( mAudioHitList );
			ids_to_load.AddRange( mAudioDeathList );
			
			AudioManager.LoadCreatureAudio( GameManager.eCreatureType.Fox, ids_to_load );
		}
	}
	
	/// <summary>
	/// Integer Random.Range(0, 3) yields 0, 1 or 2, giving each attack sound a one-in-three chance,
	/// with default covering 2. Editing mAudioAttackList does not change these picks.
	/// </summary>
	public override AudioManager.eAudioID GetAudioAttack
	{
		get
		{
			switch ( Random.Range( 0, 3 ) )
			{
				case 0	:	return AudioManager.eAudioID.Fox_Attack1;
				case 1	:	return AudioManager.eAudioID.Fox_Attack2;
				default	:	return AudioManager.eAudioID.Fox_Attack3;
			}
		}
	}

	/// <summary>
	/// Random.Range(0, 4) yields 0 to 3, so each of the four hit sounds has a one-in-four chance.
	/// </summary>
	public override AudioManager.eAudioID GetAudioHit
	{
		get
		{
			switch ( Random.Range( 0, 4 ) )
			{
				case 0	:	return AudioManager.eAudioID.Fox_GetHit1;
				case 1	:	return AudioManager.eAudioID.Fox_GetHit2;
				case 2	:	return AudioManager.eAudioID.Fox_GetHit3;
				default	:	return AudioManager.eAudioID.Fox_GetHit4;
			}
		}
	}

	/// <summary>
	/// Same four IDs and odds as GetAudioHit, so the death sound cannot be told apart from a hit
	/// sound.
	/// </summary>
	public override AudioManager.eAudioID GetAudioDeath
	{
		get
		{
			switch ( Random.Range( 0, 4 ) )
			{
				case 0	:	return AudioManager.eAudioID.Fox_GetHit1;
				case 1	:	return AudioManager.eAudioID.Fox_GetHit2;
				case 2	:	return AudioManager.eAudioID.Fox_GetHit3;
				default	:	return AudioManager.eAudioID.Fox_GetHit4;
			}
		}
	}

	public override float		kNormalizedScale				{ get { return 1.0f; 	} }
	public override Vector3		kNormalizedHitBox				{ get { return new Vector3(0.15f, 0.2f, 0.4f); 		} }
	
	/// <summary>
	/// With scale 1.0, this gives 1.5 while the run clip is playing and 0.2 otherwise. Any speed
	/// divided by it therefore drops 7.5 times once running starts.
	/// </summary>
	public override float		kAnimationDefaultSpeed			{ get { return ( IsPlayingAnimRun ? kNormalizedScale * 1.5f : kNormalizedScale * 0.2f ); 		} }

	/// <summary>
	/// The fox switches to running at a lower speed than the other creatures here, which use 2.5.
	/// </summary>
	public override float		kRunSpeedThreshold				{ get { return 1.0f; 		} }
	
	public override bool		kAllowJumpAttack				{ get { return false; 	} }

	public override float		kMaxTilt						{ get { return 0.0f; 		} }

	public override float		kMaxGroundNormalTilt			{ get { return 0.0f; 		} }
}
