/*
 * Describes the mantis creature to GameObjectCreature as fixed answers: legacy Animation clip
 * names and play checks, sound lists, size, speed and tilt limits. It has no sounds of its own:
 * its idle, taunt, attack, hit and death lists are GameObjectSpider's static arrays, and
 * LoadCreatureAudio registers those same twenty ids under the Mantis type. Movement follows the
 * ground through ApplyMoveDirAdjust, which turns the move direction against the inherited
 * mGroundNormal.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectMantis : GameObjectCreature
{
    public GameObjectMantis(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
    }

    // Properties

    public override GameManager.eCreatureType CreatureType
    {
        get { return GameManager.eCreatureType.Mantis; }
    }
    public override string GetAnimIdle
    {
        get { return "mantis_idle"; }
    }
    public override string GetAnimWalk
    {
        get { return "mantis_walk"; }
    }
    public override string GetAnimRun
    {
        // Run reuses the walk clip, so IsPlayingAnimRun and IsPlayingAnimWalk always give the same
        // answer.
        get { return "mantis_walk"; }
    }
    public override string GetAnimJump
    {
        // Jump and taunt have no clip name, and their IsPlayingAnim checks are fixed at false to
        // match.
        get { return string.Empty; }
    }
    public override string GetAnimTaunt
    {
        get { return string.Empty; }
    }
    public override string GetAnimHit
    {
        get { return "mantis_gothit"; }
    }
    public override string GetAnimAttack
    {
        get { return "mantis_attack"; }
    }
    public override string GetAnimDeath
    {
        get { return "mantis_death"; }
    }

    public override bool IsPlayingAnimIdle
    {
        // Each check fetches the Animation component from mOwner on every read and tests the same
        // literal clip name as the matching GetAnim property, so renaming a clip means changing
        // both places.
        get { return mOwner.GetComponent<Animation>().IsPlaying("mantis_idle"); }
    }
    public override bool IsPlayingAnimWalk
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("mantis_walk"); }
    }
    public override bool IsPlayingAnimRun
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("mantis_walk"); }
    }
    public override bool IsPlayingAnimJump
    {
        get { return false; }
    }
    public override bool IsPlayingAnimTaunt
    {
        get { return false; }
    }
    public override bool IsPlayingAnimHit
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("mantis_gothit"); }
    }
    public override bool IsPlayingAnimAttack
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("mantis_attack"); }
    }
    public override bool IsPlayingAnimDeath
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("mantis_death"); }
    }

    public override AudioManager.eAudioID[] kAudioIdleList
    {
		// These return the spider's array objects themselves, so any edit to GameObjectSpider's
		// lists also changes what the mantis plays.
		get { return GameObjectSpider.mAudioIdleList; }
    }
    public override AudioManager.eAudioID[] kAudioTauntList
    {
		get { return GameObjectSpider.mAudioTauntList; }
    }
    public override AudioManager.eAudioID[] kAudioAttackList
    {
		get { return GameObjectSpider.mAudioAttackList; }
    }
    public override AudioManager.eAudioID[] kAudioHitList
    {
		get { return GameObjectSpider.mAudioHitList; }
    }
    public override AudioManager.eAudioID[] kAudioDeathList
    {
		get { return GameObjectSpider.mAudioDeathList; }
    }
    
    public static void LoadCreatureAudio()
    {
        // The guard makes calls after the first registration do nothing; otherwise the five spider
        // lists of four ids each (20 ids in all) are gathered in order and handed over in one
        // call.
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Mantis))
        {
            List<AudioManager.eAudioID> id_list = new List<AudioManager.eAudioID>();
            id_list.AddRange(GameObjectSpider.mAudioIdleList);
            id_list.AddRange(GameObjectSpider.mAudioTauntList);
            id_list.AddRange(GameObjectSpider.mAudioAttackList);
            id_list.AddRange(GameObjectSpider.mAudioHitList);
            id_list.AddRange(GameObjectSpider.mAudioDeathList);

            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Mantis, id_list);
        }
    }

    // Overrides

    public override float kNormalizedScale { get { return 0.5f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.5f, 0.75f, 1.25f); } }
    /// <summary>
    /// Works out to 0.5 * 0.7 = 0.35.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.7f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return false; } }
    public override float DamageEffectDelay { get { return 0.35f; } }
    public override bool kAllowPathfinding { get { return true; } }
    public override float kMaxTilt { get { return 60f; } }
    public override float kMaxGroundNormalTilt { get { return 0.5f; } }
    /// <summary>
    /// The cross product with the negated ground normal is perpendicular to both inputs, so it lies
    /// in the ground plane: move_dir (0,0,1) on flat ground with normal (0,1,0) gives
    /// Cross((0,0,1),(0,-1,0)) = (1,0,0).
    /// </summary>
    public override Vector3 ApplyMoveDirAdjust(Vector3 move_dir)
    {
        // If either vector is zero the cross product would be zero, so move_dir is returned
        // unchanged instead.
        if (move_dir != Vector3.zero && mGroundNormal != Vector3.zero)
            return Vector3.Cross(move_dir, -mGroundNormal);
        else
            return move_dir;
    }
}
