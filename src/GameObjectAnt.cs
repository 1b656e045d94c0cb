/*
 * Describes the ant creature to GameObjectCreature: clip names with their IsPlaying checks,
 * movement limits and a hit box. It has no audio lists of its own; its getters and its
 * LoadCreatureAudio both use GameObjectSpider's static arrays, which the loader registers under
 * the Ant type. It allows pathfinding and a nonzero tilt, and it turns each move direction using
 * the base class's ground normal.
 */
using System.Collections.Generic;

using UnityEngine;

public class GameObjectAnt : GameObjectCreature
{
	public GameObjectAnt(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
		: base(owner, element_type, scale, attack_percent)
	{}

	// - PUBLIC - 
	public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Ant; } }
	
	public override string GetAnimIdle { get { return "fireant_idle"; } }
	public override string GetAnimWalk { get { return "fireant_walk"; } }
	/// <summary>
	/// Running reuses the walk clip, so IsPlayingAnimRun and IsPlayingAnimWalk always report the
	/// same result.
	/// </summary>
	public override string GetAnimRun { get { return "fireant_walk"; } }
	/// <summary>
	/// There are no jump or taunt clips: these return empty strings, and the matching IsPlaying
	/// checks return false without touching the Animation component.
	/// </summary>
	public override string GetAnimJump { get { return string.Empty; } }
	public override string GetAnimTaunt { get { return string.Empty; } }
	public override string GetAnimHit { get { return "fireant_gothit"; } }
	public override string GetAnimAttack { get { return "fireant_attack"; } }
	public override string GetAnimDeath { get { return "fireant_death"; } }
	
	public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("fireant_idle"); } }
	public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("fireant_walk"); } }
	public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("fireant_walk"); } }
	public override bool IsPlayingAnimJump { get { return false; } }
	public override bool IsPlayingAnimTaunt { get { return false; } }
	public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("fireant_gothit"); } }
	public override bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("fireant_attack"); } }
	public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("fireant_death"); } }
	
	/// <summary>
	/// The spider arrays are returned directly, so ants and spiders share the same array objects.
	/// </summary>
	public override AudioManager.eAudioID[] kAudioIdleList { get { return GameObjectSpider.mAudioIdleList; } }
	public override AudioManager.eAudioID[] kAudioTauntList { get { return GameObjectSpider.mAudioTauntList; } }
	public override AudioManager.eAudioID[] kAudioAttackList { get { return GameObjectSpider.mAudioAttackList; } }
	public override AudioManager.eAudioID[] kAudioHitList { get { return GameObjectSpider.mAudioHitList; } }
	public override AudioManager.eAudioID[] kAudioDeathList { get { return GameObjectSpider.mAudioDeathList; } }
	
	public static void LoadCreatureAudio()
	{
		// The guard is keyed on the Ant type, so the spider IDs are gathered and passed again
		// under the Ant key even if the spider set was loaded before.
		if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Ant))
		{
			List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
			audio_list.AddRange(GameObjectSpider.mAudioIdleList);
			audio_list.AddRange(GameObjectSpider.mAudioTauntList);
			audio_list.AddRange(GameObjectSpider.mAudioAttackList);
			audio_list.AddRange(GameObjectSpider.mAudioHitList);
			audio_list.AddRange(GameObjectSpider.mAudioDeathList);
			
			AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Ant, audio_list);
		}
	}
	
	public override float kNormalizedScale { get { return 1.0f; } }
	public override Vector3 kNormalizedHitBox { get { return new Vector3(0.3f, 0.25f, 0.75f); } }
	/// <summary>
	/// With a normalized scale of 1.0, this gives 0.92.
	/// </summary>
	public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.92f; } }
	public override float kRunSpeedThreshold { get { return 2.5f; } }
	public override bool kAllowJumpAttack { get { return false; } }
	public override bool kAllowPathfinding { get { return true; } }
	public override float kMaxTilt { get { return 60.0f; } }
	public override float kMaxGroundNormalTilt { get { return 0.5f; } }
	
	public override Vector3 ApplyMoveDirAdjust(Vector3 move_dir)
	{
		// When either vector is zero, the input is returned unchanged, because a cross product
		// with a zero vector would be zero.
		if (move_dir != Vector3.zero && mGroundNormal != Vector3.zero)
			return Vector3.Cross(move_dir, -mGroundNormal);
		return move_dir;
	}
}
