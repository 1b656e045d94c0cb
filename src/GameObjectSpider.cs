/*
 * Describes the spider creature and owns the five four-entry bug sound arrays that
 * GameObjectMantis and GameObjectScorpion also return and load. Hit, attack and death each have
 * two legacy Animation clips, one picked at random each time the name is read, and the IsPlaying
 * checks accept either one. Three static flags, shared by every spider and set from script through
 * GameSpiderSetAttributes, turn off jump attacks, ground tilt and pathfinding. The override
 * properties read these flags on each access, so a change reaches existing spiders at their next
 * query.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameObjectSpider : GameObjectCreature
{
    public GameObjectSpider(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
    }
    
    /// <summary>
    /// Mantis and Scorpion read these public arrays directly, so editing an entry changes their
    /// sounds and registrations too.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioIdleList = 
    {
        AudioManager.eAudioID.Bug_Idle1, AudioManager.eAudioID.Bug_Idle2, AudioManager.eAudioID.Bug_Idle3, AudioManager.eAudioID.Bug_Idle4
    };
    public static AudioManager.eAudioID[] mAudioTauntList = 
    {
        AudioManager.eAudioID.Bug_Taunt1, AudioManager.eAudioID.Bug_Taunt2, AudioManager.eAudioID.Bug_Taunt3, AudioManager.eAudioID.Bug_Taunt4
    };
    public static AudioManager.eAudioID[] mAudioAttackList = 
    {
        AudioManager.eAudioID.Bug_Attack1, AudioManager.eAudioID.Bug_Attack2, AudioManager.eAudioID.Bug_Attack3, AudioManager.eAudioID.Bug_Attack4
    };
    public static AudioManager.eAudioID[] mAudioHitList = 
    {
        AudioManager.eAudioID.Bug_GetHit1, AudioManager.eAudioID.Bug_GetHit2, AudioManager.eAudioID.Bug_GetHit3, AudioManager.eAudioID.Bug_GetHit4
    };
    public static AudioManager.eAudioID[] mAudioDeathList = 
    {
        AudioManager.eAudioID.Bug_Die1, AudioManager.eAudioID.Bug_Die2, AudioManager.eAudioID.Bug_Die3, AudioManager.eAudioID.Bug_Die4
    };


    // Flags

    static bool mDisableJumpAttack = false;
    /// <summary>
    /// All flags start false, so by default spiders jump-attack, tilt to the ground and pathfind.
    /// </summary>
    static bool mDisableTilt = false;
    static bool mDisablePathfinding = false;

    // Properties

    public override GameManager.eCreatureType CreatureType
    {
        get { return GameManager.eCreatureType.Spider; }
    }
    public override string GetAnimIdle
    {
        get { return "idle"; }
    }
    public override string GetAnimWalk
    {
        get { return "walk"; }
    }
    public override string GetAnimRun
    {
        get { return "run"; }
    }
    public override string GetAnimJump
    {
        get { return "jump"; }
    }
    public override string GetAnimTaunt
    {
        get { return "taunt"; }
    }
    public override string GetAnimHit
    {
        // Random.Range with ints excludes the upper bound and returns 0 to 99; 50 of those fall
        // below 50, so each clip is chosen half the time. Every read rolls again, so two reads can
        // return different clips.
        get { return UnityEngine.Random.Range(0, 100) < 50 ? "hit1" : "hit2"; }
    }
    public override string GetAnimAttack
    {
        get { return UnityEngine.Random.Range(0, 100) < 50 ? "attack1" : "attack2"; }
    }
    public override string GetAnimDeath
    {
        get { return UnityEngine.Random.Range(0, 100) < 50 ? "death1" : "death2"; }
    }

    public override bool IsPlayingAnimIdle
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("idle"); }
    }
    public override bool IsPlayingAnimWalk
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("walk"); }
    }
    public override bool IsPlayingAnimRun
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("run"); }
    }
    public override bool IsPlayingAnimJump
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("jump"); }
    }
    public override bool IsPlayingAnimTaunt
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("taunt"); }
    }
    public override bool IsPlayingAnimHit
    {
        // A random pick cannot be predicted, so both hit clips are tested; attack and death below
        // do the same.
        get { return mOwner.GetComponent<Animation>().IsPlaying("hit1") || mOwner.GetComponent<Animation>().IsPlaying("hit2"); }
    }
    public override bool IsPlayingAnimAttack
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("attack1") || mOwner.GetComponent<Animation>().IsPlaying("attack2"); }
    }
    public override bool IsPlayingAnimDeath
    {
        get { return mOwner.GetComponent<Animation>().IsPlaying("death1") || mOwner.GetComponent<Animation>().IsPlaying("death2"); }
    }

    public override AudioManager.eAudioID[] kAudioIdleList
    {
        get { return mAudioIdleList; }
    }
    public override AudioManager.eAudioID[] kAudioTauntList
    {
        get { return mAudioTauntList; }
    }
    public override AudioManager.eAudioID[] kAudioAttackList
    {
        get { return mAudioAttackList; }
    }
    public override AudioManager.eAudioID[] kAudioHitList
    {
        get { return mAudioHitList; }
    }
    public override AudioManager.eAudioID[] kAudioDeathList
    {
        get { return mAudioDeathList; }
    }
    
    /// <summary>
    /// Registers twenty ids under the Spider type (five lists of four), and skips the work once
    /// AudioManager reports it loaded.
    /// </summary>
    public static void LoadCreatureAudio()
    {
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Spider))
        {
            List<AudioManager.eAudioID> id_list = new List<AudioManager.eAudioID>();
            id_list.AddRange(mAudioIdleList);
            id_list.AddRange(mAudioTauntList);
            id_list.AddRange(mAudioAttackList);
            id_list.AddRange(mAudioHitList);
            id_list.AddRange(mAudioDeathList);

            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Spider, id_list);
        }
    }

    // Overrides

    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.6f, 0.3f, 0.6f); } }
    /// <summary>
    /// Spider does not override kNormalizedScale, so this is the inherited scale times 0.45.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.45f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return !mDisableJumpAttack; } }
    public override bool kAllowPathfinding { get { return !mDisablePathfinding; } }
    public override float kMaxTilt { get { return 60f; } }
    /// <summary>
    /// Disabling tilt zeroes only the ground-normal tilt; kMaxTilt stays at 60.
    /// </summary>
    public override float kMaxGroundNormalTilt { get { return mDisableTilt ? 0f : 0.5f; } }

    // Script functions

    [ScriptFunction("GameSpiderSetAttributes")]
    public static void GameSpiderSetAttributes(bool disable_pathing, bool disable_tilt, bool disable_jump)
    {
        // Parameters come in pathing, tilt, jump order but are assigned by meaning, so (true,
        // false, false) disables only pathfinding. Because the fields are static, the call affects
        // every spider at once.
        mDisableJumpAttack = disable_jump;
        mDisableTilt = disable_tilt;
        mDisablePathfinding = disable_pathing;
    }
}
