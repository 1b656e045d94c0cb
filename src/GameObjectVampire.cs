/*
 * Defines the Vampire creature as a GameObjectCreature subclass. Every member overrides an
 * inherited one, supplying clip names for each animation role, checks on whether those clips play
 * on the owner's Animation component, the sound ID lists and fixed size, hit box, speed and tilt
 * values. The static sound lists also serve GameObjectVampireBat, which returns these same arrays.
 * LoadCreatureAudio is static, so it can register the sounds before any vampire exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectVampire : GameObjectCreature
{
    /// <summary>
    /// Each of the five static lists holds four IDs, and every vampire shares them.
    /// GameObjectVampireBat returns and loads these same arrays, so changing one changes both
    /// creatures' sounds.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Goblin_Idle1,
                                                                                  AudioManager.eAudioID.Goblin_Idle2,
                                                                                  AudioManager.eAudioID.Goblin_Idle3,
                                                                                  AudioManager.eAudioID.Goblin_Idle4 };
    public static AudioManager.eAudioID[] mAudioTauntList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Goblin_Taunt1,
                                                                                    AudioManager.eAudioID.Goblin_Taunt2,
                                                                                    AudioManager.eAudioID.Goblin_Taunt3,
                                                                                    AudioManager.eAudioID.Goblin_Taunt4 };
    public static AudioManager.eAudioID[] mAudioAttackList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Goblin_Attack1,
                                                                                    AudioManager.eAudioID.Goblin_Attack2,
                                                                                    AudioManager.eAudioID.Goblin_Attack3,
                                                                                    AudioManager.eAudioID.Goblin_Attack4 };
    public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Goblin_GetHit1,
                                                                                 AudioManager.eAudioID.Goblin_GetHit2,
                                                                                 AudioManager.eAudioID.Goblin_GetHit3,
                                                                                 AudioManager.eAudioID.Goblin_GetHit4 };
    public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Goblin_Die1,
                                                                                   AudioManager.eAudioID.Goblin_Die2,
                                                                                   AudioManager.eAudioID.Goblin_Die3,
                                                                                   AudioManager.eAudioID.Goblin_Die4 };

    /// <summary>
    /// The element_type argument reaches the base constructor first, and the body then overwrites
    /// it.
    /// </summary>
    public GameObjectVampire(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent) :
        base(owner, element_type, scale, attack_percent)
    {
        // The element is always None after construction, whatever element_type was passed.
        mElementType = GameManager.eElementType.None;
    }

    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Vampire; } }

    public override string GetAnimIdle { get { return "idle"; } }
    public override string GetAnimWalk { get { return "walk"; } }
    public override string GetAnimRun { get { return "run"; } }
    public override string GetAnimJump { get { return "jumpAttack"; } }
    public override string GetAnimTaunt { get { return "roar"; } }
    public override string GetAnimHit { get { return "getHitLight"; } }
    /// <summary>
    /// Each read rolls a new random number, so two reads in a row can name different clips.
    /// </summary>
    public override string GetAnimAttack
    {
        get
        {
            // The integer overload excludes its upper bound, so r runs from 0 to 99. Values 0 to
            // 32 give attack1 (33%), 33 to 65 give attack2 (33%) and 66 to 99 give attack3 (34%).
            // For example, r = 50 selects attack2.
            int r = Random.Range(0, 100);
            if (r < 33)
                return "attack1";
            if (r < 66)
                return "attack2";
            return "attack3";
        }
    }
    public override string GetAnimDeath { get { return "death"; } }

    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("idle"); } }
    public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("walk"); } }
    public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("run"); } }
    public override bool IsPlayingAnimJump { get { return mOwner.GetComponent<Animation>().IsPlaying("jumpAttack"); } }
    public override bool IsPlayingAnimTaunt { get { return mOwner.GetComponent<Animation>().IsPlaying("roar"); } }
    public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("getHitLight"); } }
    /// <summary>
    /// GetAnimAttack picks one of three clips at random, so this checks all three.
    /// </summary>
    public override bool IsPlayingAnimAttack
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("attack1") ||
                 mOwner.GetComponent<Animation>().IsPlaying("attack2") ||
                 mOwner.GetComponent<Animation>().IsPlaying("attack3");
        }
    }
    public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("death"); } }

    public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

    /// <summary>
    /// Loading happens only when AudioManager reports the Vampire type as not yet loaded, so
    /// repeated calls register nothing new.
    /// </summary>
    public static void LoadCreatureAudio()
    {
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Vampire))
        {
            // The five lists are joined in the order idle, taunt, attack, hit, death, giving 20
            // IDs.
            List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
            audio_list.AddRange(mAudioIdleList);
            audio_list.AddRange(mAudioTauntList);
            audio_list.AddRange(mAudioAttackList);
            audio_list.AddRange(mAudioHitList);
            audio_list.AddRange(mAudioDeathList);
            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Vampire, audio_list);
        }
    }

    public override float kNormalizedScale { get { return 0.4f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.5f, 0.65f, 0.85f); } }
    /// <summary>
    /// The value depends on which clip is playing right now, so it changes when the run clip starts
    /// or stops.
    /// </summary>
    public override float kAnimationDefaultSpeed
    {
        get
        {
            // With a scale of 0.4 this gives 0.6 while running and 0.48 otherwise.
            return IsPlayingAnimRun ? kNormalizedScale * 1.5f : kNormalizedScale * 1.2f;
        }
    }
    public override float kRunSpeedThreshold { get { return 3.0f; } }
    public override bool kAllowJumpAttack { get { return true; } }
    public override float kJumpAttackInitTime { get { return 0.4f; } }
    public override float DamageEffectDelay { get { return 0.25f; } }
    /// <summary>
    /// Both tilt limits are zero, so no tilt is allowed from either source.
    /// </summary>
    public override float kMaxTilt { get { return 0.0f; } }
    public override float kMaxGroundNormalTilt { get { return 0.0f; } }
}
