/*
 * Defines an elementless lion that shows its lioness body. It maps fixed clip names, sounds,
 * scale, hit box, run and jump-attack settings that the creature base reads. The constructor
 * clears the element and toggles two named child objects of the owner. LoadCreatureAudio registers
 * the lion's sounds once per creature type.
 */
using UnityEngine;

using System.Collections.Generic;

public class GameObjectLion : GameObjectCreature
{
    #region Constructor
    public GameObjectLion(
        GameObject owner,
        GameManager.eElementType element_type,
        float scale,
        float attack_percent)
        : base(owner,
               element_type,
               scale,
               attack_percent)
    {
        // The lion has no element.
        mElementType = GameManager.eElementType.None;

        // Hide the lion body and show the lioness body.
        mOwner.transform.FindChild("LION").gameObject.SetActive(false);
        
        // FindChild looks only among the owner's direct children by name, so the two bodies must
        // sit right under the root.
        mOwner.transform.FindChild("LIONESS").gameObject.SetActive(true);
    }
    #endregion


    #region Audio
    /// <summary>
    /// Idle has two IDs and every other list has one, so LoadCreatureAudio registers 6 IDs.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Lion_Idle1, AudioManager.eAudioID.Lion_Idle2 };
    public static AudioManager.eAudioID[] mAudioTauntList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Lion_Taunt1 };
    public static AudioManager.eAudioID[] mAudioAttackList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Lion_Attack1 };
    public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Lion_GetHit1 };
    public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Lion_Die1 };
    #endregion


    #region GameObject
    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Lion; } }

    public override string GetAnimIdle { get { return "idle"; } }
    public override string GetAnimWalk { get { return "walk"; } }
    public override string GetAnimRun { get { return "run"; } }
    /// <summary>
    /// The jump clip is an attack and is paired with kAllowJumpAttack being true.
    /// </summary>
    public override string GetAnimJump { get { return "jumpAttack"; } }
    public override string GetAnimTaunt { get { return "roar"; } }
    public override string GetAnimHit { get { return "getHit"; } }
    /// <summary>
    /// GetAnimAttack only names "bite", but IsPlayingAnimAttack also counts "clawsAttackCombo" as
    /// attacking.
    /// </summary>
    public override string GetAnimAttack { get { return "bite"; } }
    public override string GetAnimDeath { get { return "death"; } }

    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("idle"); } }
    public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("walk"); } }
    public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("run"); } }
    public override bool IsPlayingAnimJump { get { return mOwner.GetComponent<Animation>().IsPlaying("jumpAttack"); } }
    public override bool IsPlayingAnimTaunt { get { return mOwner.GetComponent<Animation>().IsPlaying("roar"); } }
    public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("getHit"); } }
    public override bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("bite") || mOwner.GetComponent<Animation>().IsPlaying("clawsAttackCombo"); } }
    public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("death"); } }
    
    public override void GetAudioVolumeRange(out float min, out float max)
    {
        min = 0.1f;
        max = 0.95f;
    }

    public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

    public static void LoadCreatureAudio()
    {
        // If audio is already loaded, skip procedure.
        if (AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Lion))
            return;

        // Combine creature audio IDs into a single list.
        List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
        audio_list.AddRange(mAudioIdleList);
        audio_list.AddRange(mAudioTauntList);
        audio_list.AddRange(mAudioAttackList);
        audio_list.AddRange(mAudioHitList);
        audio_list.AddRange(mAudioDeathList);

        // Load creature audio.
        AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Lion, audio_list);
    }

    public override float kNormalizedScale { get { return 0.7f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.35f, 0.6f, 0.9f); } }
    /// <summary>
    /// The default speed depends on the clip playing right now: while "run" plays it is 0.7 × 1.5 =
    /// 1.05, otherwise 0.7 × 0.75 = 0.525.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return IsPlayingAnimRun ? kNormalizedScale * 1.5f : kNormalizedScale * 0.75f; } }
    public override float kRunSpeedThreshold { get { return 3.0f; } }
    public override bool kAllowJumpAttack { get { return true; } }

    /// <summary>
    /// A lion jump attack uses an init time of 0.25.
    /// </summary>
    public override float kJumpAttackInitTime { get { return 0.25f; } }

    public override float kTauntAfterDamage { get { return 0.0f; } }       // Lion can't be interrupted
    public override float kTauntPeriod { get { return 45.0f; } } // Lions roar throughout

    public override float kMaxTilt { get { return 0.0f; } }                    // Lions never tilt because they're so fast
    public override float kMaxGroundNormalTilt { get { return 0.0f; } }        // Lions never tilt because they're so fast
    #endregion
}
