/*
 * Describes the scorpion creature through GameObjectCreature overrides: legacy Animation clip
 * names and play checks, sound lists, and size, speed and tilt constants. Apart from its numbers
 * and clip names it matches the mantis. Its sound lists are GameObjectSpider's static arrays,
 * LoadCreatureAudio registers those twenty ids under the Scorpion type, and ApplyMoveDirAdjust
 * turns movement against mGroundNormal.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectScorpion : GameObjectCreature
{
    public GameObjectScorpion(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
    }


    // Properties

    public override GameManager.eCreatureType CreatureType
    {
        get { return GameManager.eCreatureType.Scorpion; }
    }
    public override string GetAnimIdle
    {
        get { return "scorpion_idle"; }
    }
    public override string GetAnimWalk
    {
        get { return "scorpion_walk"; }
    }
    public override string GetAnimRun
    {
        // Run and walk share "scorpion_walk", so their play checks cannot be told apart.
        get { return "scorpion_walk"; }
    }
    public override string GetAnimJump
    {
        get { return string.Empty; }
    }
    public override string GetAnimTaunt
    {
        get { return string.Empty; }
    }
    public override string GetAnimHit
    {
        get { return "scorpion_gothit"; }
    }
    public override string GetAnimAttack
    {
        // The attack uses the tail clip, and IsPlayingAnimAttack tests the same literal name.
        get { return "scorpion_attack_tail"; }
    }
    public override string GetAnimDeath
    {
        get { return "scorpion_death"; }
    }

    public override bool IsPlayingAnimIdle
    {
        // Every check looks up the Animation component again and repeats the clip literal from the
        // matching GetAnim property, so the two must be kept in step.
        get { return mOwner.GetComponent<Animation>().IsPlaying("scorpion_idle"); }
    }
    public override bool IsPlayingAnimWalk
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("scorpion_walk"); }
    }
    public override bool IsPlayingAnimRun
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("scorpion_walk"); }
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
        get { return mOwner.GetComponent<Animation>().IsPlaying("scorpion_gothit"); }
    }
    public override bool IsPlayingAnimAttack
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("scorpion_attack_tail"); }
    }
    public override bool IsPlayingAnimDeath
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("scorpion_death"); }
    }

    public override AudioManager.eAudioID[] kAudioIdleList
    {
        // These return GameObjectSpider's arrays by reference, so the scorpion's sounds follow any
        // change made there.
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
        // Does nothing once the Scorpion type is reported loaded; otherwise it gathers the 20
        // spider ids (five lists of four) and registers them in one call.
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Scorpion))
        {
            List<AudioManager.eAudioID> id_list = new List<AudioManager.eAudioID>();
            id_list.AddRange(GameObjectSpider.mAudioIdleList);
            id_list.AddRange(GameObjectSpider.mAudioTauntList);
            id_list.AddRange(GameObjectSpider.mAudioAttackList);
            id_list.AddRange(GameObjectSpider.mAudioHitList);
            id_list.AddRange(GameObjectSpider.mAudioDeathList);

            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Scorpion, id_list);
        }
    }

    // Overrides

    public override float kNormalizedScale { get { return 0.45f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.4f, 0.5f, 1.2f); } }
    /// <summary>
    /// Works out to 0.45 * 0.4 = 0.18.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.4f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return false; } }
    public override float DamageEffectDelay { get { return 0.25f; } }
    public override bool kAllowPathfinding { get { return true; } }
    public override float kMaxTilt { get { return 60f; } }
    public override float kMaxGroundNormalTilt { get { return 0.5f; } }
    /// <summary>
    /// The result is perpendicular to both the move direction and the negated normal, so it lies in
    /// the ground plane: move_dir (1,0,0) with normal (0,1,0) gives Cross((1,0,0),(0,-1,0)) =
    /// (0,0,-1).
    /// </summary>
    public override Vector3 ApplyMoveDirAdjust(Vector3 move_dir)
    {
        // A zero move direction or a zero ground normal skips the cross product, which would
        // otherwise give a zero vector, and returns move_dir as is.
        if (move_dir != Vector3.zero && mGroundNormal != Vector3.zero)
            return Vector3.Cross(move_dir, -mGroundNormal);
        else
            return move_dir;
    }
}
