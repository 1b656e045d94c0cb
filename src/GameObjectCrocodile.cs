/*
 * Defines the crocodile creature by filling in the fixed data that the GameObjectCreature base
 * class reads through overrides: animation clip names, checks for whether each clip is playing,
 * sound id lists, a volume range and size and movement constants. The sound ids live in static
 * arrays shared by every crocodile, and the kAudio properties hand out those same arrays.
 * LoadCreatureAudio is static, so it can run before any crocodile exists, and it passes every
 * listed id to AudioManager in one batch.
 */
using UnityEngine;

public class GameObjectCrocodile : GameObjectCreature {
    public GameObjectCrocodile(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
        // Runs after the base constructor, so whatever element type the base stored from
        // element_type is overwritten with None for every crocodile.
        mElementType = GameManager.eElementType.None;
    }

    /// <summary>
    /// Static and shared: the kAudio properties below return this array itself, so editing an
    /// element through them changes it for every crocodile.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Lizard_Idle1,
        AudioManager.eAudioID.Lizard_Idle2,
        AudioManager.eAudioID.Lizard_Idle3,
        AudioManager.eAudioID.Lizard_Idle4,
    };
    /// <summary>
    /// Taunt sounds are listed and loaded even though the taunt clip name below is empty.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioTauntList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Lizard_Taunt1,
        AudioManager.eAudioID.Lizard_Taunt2,
        AudioManager.eAudioID.Lizard_Taunt3,
        AudioManager.eAudioID.Lizard_Taunt4,
    };
    public static AudioManager.eAudioID[] mAudioAttackList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Lizard_Attack1,
        AudioManager.eAudioID.Lizard_Attack2,
        AudioManager.eAudioID.Lizard_Attack3,
        AudioManager.eAudioID.Lizard_Attack4,
    };
    public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Lizard_GetHit1,
        AudioManager.eAudioID.Lizard_GetHit2,
        AudioManager.eAudioID.Lizard_GetHit3,
        AudioManager.eAudioID.Lizard_GetHit4,
    };
    public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Lizard_Die1,
        AudioManager.eAudioID.Lizard_Die2,
        AudioManager.eAudioID.Lizard_Die3,
        AudioManager.eAudioID.Lizard_Die4,
    };

    #region properties
    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Crocodile; } }
    public override string GetAnimIdle { get { return "idleStand"; } }
    public override string GetAnimWalk { get { return "walk"; } }
    public override string GetAnimRun { get { return "run"; } }
    /// <summary>
    /// An empty name marks a clip the crocodile lacks; the matching IsPlayingAnimJump and
    /// IsPlayingAnimTaunt return a constant false instead of querying the Animation.
    /// </summary>
    public override string GetAnimJump { get { return string.Empty; } }
    public override string GetAnimTaunt { get { return string.Empty; } }
    public override string GetAnimHit { get { return "getHit"; } }
    public override string GetAnimAttack { get { return "biteLow"; } }
    public override string GetAnimDeath { get { return "death"; } }

    /// <summary>
    /// Each check repeats its clip name as a literal instead of using the GetAnim property, so
    /// renaming a clip means changing both places; GetComponent is also looked up again on every
    /// read.
    /// </summary>
    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("idleStand"); } }
    public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("walk"); } }
    public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("run"); } }
    public override bool IsPlayingAnimJump { get { return false; } }
    public override bool IsPlayingAnimTaunt { get { return false; } }
    public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("getHit"); } }
    public override bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("biteLow"); } }
    public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("death"); } }
    #endregion

    #region sound
    /// <summary>
    /// The crocodile's sound volume range is 0.1 to 0.35.
    /// </summary>
    public override void GetAudioVolumeRange(out float min, out float max)
    {
        min = 0.1f;
        max = 0.35f;
    }

    #region audio list
    public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

    /// <summary>
    /// Builds one list in the order idle, taunt, attack, hit, death, which is 4 ids from each of
    /// five arrays, 20 in total, and skips the work when AudioManager already reports the crocodile
    /// loaded.
    /// </summary>
    public static void LoadCreatureAudio()
    {
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Crocodile))
        {
            var audio = new System.Collections.Generic.List<AudioManager.eAudioID>();
            audio.AddRange(mAudioIdleList);
            audio.AddRange(mAudioTauntList);
            audio.AddRange(mAudioAttackList);
            audio.AddRange(mAudioHitList);
            audio.AddRange(mAudioDeathList);
            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Crocodile, audio);
        }
    }
    #endregion
    #endregion

    #region constants
    public override float kNormalizedScale { get { return 0.6f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.7f, 0.6f, 2f); } }
    /// <summary>
    /// Derived from the scale: 0.6 × 1.2 gives a default animation speed of 0.72.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 1.2f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return false; } }
    /// <summary>
    /// Both tilt limits are zero for the crocodile.
    /// </summary>
    public override float kMaxTilt { get { return 0f; } }
    public override float kMaxGroundNormalTilt { get { return 0f; } }
    #endregion
}
