/*
 * Sets up an eagle as a bird creature. Its animation clip names, sound ID lists, volume ranges and
 * size, speed and tilt constants are all fixed values, and the GameObjectBird base reads them
 * through overridden properties. Several animation roles share one clip: idle, walk and fly all
 * use flyNormal, and death and fall-hit-ground both use hitTheGround. The static LoadCreatureAudio
 * collects the idle, hit and death IDs plus the flap sound, and registers them under the Eagle
 * creature type, but only if that type is not already loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectEagle : GameObjectBird
{
	/// <summary>
	/// The idle and hit lists hold the same five IDs, so the list built in LoadCreatureAudio
	/// contains each of them twice.
	/// </summary>
	public static AudioManager.eAudioID[] mAudioIdleList =
	{
		AudioManager.eAudioID.Eagle1,
		AudioManager.eAudioID.Eagle2,
		AudioManager.eAudioID.Eagle3,
		AudioManager.eAudioID.Eagle4,
		AudioManager.eAudioID.Eagle5
	};
	
	public static AudioManager.eAudioID[] mAudioHitList =
	{
		AudioManager.eAudioID.Eagle1,
		AudioManager.eAudioID.Eagle2,
		AudioManager.eAudioID.Eagle3,
		AudioManager.eAudioID.Eagle4,
		AudioManager.eAudioID.Eagle5
	};
	
	/// <summary>
	/// Only one death sound, so every eagle death plays the same ID.
	/// </summary>
	public static AudioManager.eAudioID[] mAudioDeathList =
	{
		AudioManager.eAudioID.Eagle_Die1
	};
	
	public GameObjectEagle( GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent )
		: base( owner, element_type, scale, attack_percent )
	{
		// The constructor argument still reaches the base class, but it is then replaced with
		// None, so an eagle never carries an element.
		mElementType = GameManager.eElementType.None;
		
		mFadeInPlayEffect = false;
		
		// The clip speed is only changed when the Animation component has a clip under the attack
		// name; the indexer yields null for an unknown name.
		if ( mOwner.GetComponent<Animation>()[GetAnimAttack] != null )
		{
			mOwner.GetComponent<Animation>()[GetAnimAttack].speed = 1.0f;
		}
	}

	public override GameManager.eCreatureType CreatureType	{ get { return GameManager.eCreatureType.Eagle; } }
	
	/// <summary>
	/// Idle and walk both name flyNormal, so IsPlayingAnimIdle and IsPlayingAnimWalk are true at
	/// the same moments.
	/// </summary>
	public override string GetAnimIdle 			{ get { return "flyNormal"; 		} }
	public override string GetAnimWalk 			{ get { return "flyNormal"; 		} }
	public override string GetAnimRun 			{ get { return string.Empty;	} }
	public override string GetAnimJump 			{ get { return string.Empty; 		} }
	public override string GetAnimTaunt 		{ get { return string.Empty; 		} }
	public override string GetAnimHit 			{ get { return "goToFlyBranch"; 		} }
	public override string GetAnimAttack 		{ get { return string.Empty; 		} }
	public override string GetAnimDeath 		{ get { return "hitTheGround"; } }

	public override bool IsPlayingAnimIdle 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("flyNormal"); 		} }
	public override bool IsPlayingAnimWalk 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("flyNormal"); 		} }
	public override bool IsPlayingAnimRun 		{ get { return false; 	} }
	public override bool IsPlayingAnimJump 		{ get { return false; 		} }
	public override bool IsPlayingAnimTaunt 	{ get { return false; 		} }
	public override bool IsPlayingAnimHit 		{ get { return mOwner.GetComponent<Animation>().IsPlaying("goToFlyBranch"); 		} }
	public override bool IsPlayingAnimAttack 	{ get { return false; 		} }
	public override bool IsPlayingAnimDeath 	{ get { return mOwner.GetComponent<Animation>().IsPlaying("hitTheGround"); } }
	
	public override string GetAnimFly 			{ get { return "flyNormal"; } }
	public override string GetAnimDeathFall 	{ get { return "deathGoToFallNormal"; } }
	public override string GetAnimFalling 		{ get { return "falling"; } }
	public override string GetAnimFallHitGround { get { return "hitTheGround"; } }	
	public override string GetAnimSoar 			{ get { return "glideNormal"; } }
	
	public override bool IsPlayingAnimDeathFall { get { return mOwner.GetComponent<Animation>().IsPlaying("deathGoToFallNormal"); } }
	public override bool IsPlayingAnimFalling 	{ get { return mOwner.GetComponent<Animation>().IsPlaying("falling"); 			} }
	public override bool IsPlayingAnimFallHitGround { get { return mOwner.GetComponent<Animation>().IsPlaying("hitTheGround"); } }	
	/// <summary>
	/// This reads the name through GetAnimSoar instead of repeating the literal, so renaming the
	/// glide clip there keeps both properties in step.
	/// </summary>
	public override bool IsPlayingAnimSoar 		{ get { return mOwner.GetComponent<Animation>().IsPlaying( GetAnimSoar );		} }

	public override void GetAudioVolumeRange( out float min, out float max )
	{
		min = 0.05f;
		max = 0.5f;
	}

	public override AudioManager.eAudioID[] kAudioIdleList	{ get { return mAudioIdleList; } }
	public override AudioManager.eAudioID[] kAudioHitList	{ get { return mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList	{ get { return mAudioDeathList; } }

	public static void LoadCreatureAudio()
	{
		if ( AudioManager.IsCreatureLoaded( GameManager.eCreatureType.Eagle ) == false )
		{
			List<AudioManager.eAudioID> ids_to_load = new List<AudioManager.eAudioID>();
			ids_to_load.AddRange( mAudioIdleList );
			ids_to_load.AddRange( mAudioHitList );
			ids_to_load.AddRange( mAudioDeathList );
			ids_to_load.Add( AudioManager.eAudioID.Bird_Flap );
			
			AudioManager.LoadCreatureAudio( GameManager.eCreatureType.Eagle, ids_to_load );
		}
	}
	
	/// <summary>
	/// The flap uses its own quieter range of 0 to 0.1, against 0.05 to 0.5 for the eagle's other
	/// sounds.
	/// </summary>
	public override AudioManager.eAudioID GetAudioFlap( out float min_vol, out float max_vol )
	{
		min_vol = 0.0f;
		max_vol = 0.1f;
		return AudioManager.eAudioID.Bird_Flap;
	}
	
	public override float			kNormalizedScale				{ get { return 1.25f; } }
	public override Vector3			kNormalizedHitBox				{ get { return new Vector3(0.45f, 0.37f, 0.45f); } }
	
	/// <summary>
	/// 1.25 times 0.8 gives a default animation speed of 1.0.
	/// </summary>
	public override float			kAnimationDefaultSpeed			{ get { return kNormalizedScale * 0.8f; } }
	
	public override float			kRunSpeedThreshold				{ get { return 2.5f; 	} }

	public override bool			kAllowJumpAttack				{ get { return false; } }

	/// <summary>
	/// Both tilt limits are zero, so the body is never tilted by movement or by the ground normal.
	/// </summary>
	public override float			kMaxTilt						{ get { return 0.0f; 	} }

	public override float			kMaxGroundNormalTilt			{ get { return 0.0f; 	} }
}
