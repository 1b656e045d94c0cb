/*
 * Defines the Deinonychus creature by overriding the GameObjectCreature data the base reads: clip
 * names, playing checks, sound ids, a volume range and constants. Unlike the crocodile and crow,
 * it keeps the element type passed to its constructor. Its hit, attack and death clips are chosen
 * at random each time the name property is read, and the matching IsPlaying checks accept any clip
 * in the set. It also reverses the movement direction through ApplyMoveDirAdjust and sets a damage
 * effect delay.
 */
using UnityEngine;

public class GameObjectDeinonychus : GameObjectCreature {
    /// <summary>
    /// Leaves the element type as the base constructor set it from element_type.
    /// </summary>
    public GameObjectDeinonychus(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
    }

    public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Lizard_Idle1,
        AudioManager.eAudioID.Lizard_Idle2,
        AudioManager.eAudioID.Lizard_Idle3,
        AudioManager.eAudioID.Lizard_Idle4,
    };
    /// <summary>
    /// Taunt sounds come from the Fungoid ids even though the taunt clip name is empty.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioTauntList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Fungoid_Taunt1,
        AudioManager.eAudioID.Fungoid_Taunt2,
        AudioManager.eAudioID.Fungoid_Taunt3,
        AudioManager.eAudioID.Fungoid_Taunt4,
    };
    /// <summary>
    /// Attack and hit sounds reuse other creatures' ids, Lizard_GetHit for attacks and
    /// AncientBird_Die for hits, as listed here.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioAttackList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Lizard_GetHit1,
        AudioManager.eAudioID.Lizard_GetHit2,
        AudioManager.eAudioID.Lizard_GetHit3,
        AudioManager.eAudioID.Lizard_GetHit4,
    };
    public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.AncientBird_Die1,
        AudioManager.eAudioID.AncientBird_Die2,
        AudioManager.eAudioID.AncientBird_Die3,
        AudioManager.eAudioID.AncientBird_Die4,
    };
    public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Lizard_Die1,
        AudioManager.eAudioID.Lizard_Die2,
        AudioManager.eAudioID.Lizard_Die3,
        AudioManager.eAudioID.Lizard_Die4,
    };

    #region properties
    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Deinonychus; } }

    public override string GetAnimIdle { get { return "Idle01"; } }
    public override string GetAnimWalk { get { return "Walk"; } }
    public override string GetAnimRun { get { return "Run"; } }
    public override string GetAnimJump { get { return string.Empty; } }
    public override string GetAnimTaunt { get { return string.Empty; } }
    /// <summary>
    /// Every read draws a new random number, so a caller that reads the name twice may get two
    /// different clips; read it once and keep the result when the same clip must be played and then
    /// checked.
    /// </summary>
    public override string GetAnimHit
    {
        get
        {
            // Random.Range with int arguments returns 0 to 99, so 0–32 (33 values) gives Hit01,
            // 33–65 (33 values) gives Hit02 and 66–99 (34 values) gives Hit03.
            int rand = Random.Range(0, 100);
            if (rand < 33)
            {
                return "Hit01";
            }
            else if (rand < 66)
            {
                return "Hit02";
            }
            else
            {
                return "Hit03";
            }
        }
    }
    public override string GetAnimAttack
    {
        get
        {
            // 0–49 picks Attack01 and 50–99 picks Attack03, an even split.
            int rand = Random.Range(0, 100);
            if (rand < 50)
            {
                return "Attack01";
            }
            else
            {
                return "Attack03";
            }
        }
    }
    public override string GetAnimDeath
    {
        get
        {
            // An even split between Die01 (0–49) and Die02 (50–99).
            int rand = Random.Range(0, 100);
            if (rand < 50)
            {
                return "Die01";
            }
            else
            {
                return "Die02";
            }
        }
    }

    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("Idle01"); } }
    public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("Walk"); } }
    public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("Run"); } }
    public override bool IsPlayingAnimJump { get { return false; } }
    public override bool IsPlayingAnimTaunt { get { return false; } }
    /// <summary>
    /// Checks all three hit clips, since the name property may have picked any of them; a new hit
    /// clip must be added both here and in GetAnimHit.
    /// </summary>
    public override bool IsPlayingAnimHit 
    { 
        get 
        { 
            return mOwner.GetComponent<Animation>().IsPlaying("Hit01") ||
                    mOwner.GetComponent<Animation>().IsPlaying("Hit02") ||
                    mOwner.GetComponent<Animation>().IsPlaying("Hit03");
        }
    }
    public override bool IsPlayingAnimAttack 
    { 
        get 
        { 
            // Covers both attack clips that GetAnimAttack can return.
            return mOwner.GetComponent<Animation>().IsPlaying("Attack01") ||
                    mOwner.GetComponent<Animation>().IsPlaying("Attack03");
        }
    }
    public override bool IsPlayingAnimDeath 
    { 
        get 
        { 
            return mOwner.GetComponent<Animation>().IsPlaying("Die01") ||
                    mOwner.GetComponent<Animation>().IsPlaying("Die02");
        } 
    }
    #endregion

    #region sound
    /// <summary>
    /// The volume range is 0.1 to 0.45.
    /// </summary>
    public override void GetAudioVolumeRange(out float min, out float max)
    {
        min = 0.1f;
        max = 0.45f;
    }

    #region audio list
    public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

    /// <summary>
    /// Loads 4 ids from each of the five lists, 20 in total, in the order idle, taunt, attack, hit,
    /// death, and only when AudioManager does not already report the Deinonychus loaded.
    /// </summary>
    public static void LoadCreatureAudio()
    {
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Deinonychus))
        {
            var audio = new System.Collections.Generic.List<AudioManager.eAudioID>();
            audio.AddRange(mAudioIdleList);
            audio.AddRange(mAudioTauntList);
            audio.AddRange(mAudioAttackList);
            audio.AddRange(mAudioHitList);
            audio.AddRange(mAudioDeathList);
            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Deinonychus, audio);
        }
    }
    #endregion
    #endregion

    #region constants
    public override float kNormalizedScale { get { return 0.7f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.4f, 0.7f, 0.7f); } }
    /// <summary>
    /// 0.7 × 1 gives a default animation speed of 0.7, equal to the scale.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 1f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return false; } }
    /// <summary>
    /// Sets the damage effect delay to 0.25 for this creature.
    /// </summary>
    public override float DamageEffectDelay { get { return 0.25f; } }
    public override float kMaxTilt { get { return 0f; } }
    public override float kMaxGroundNormalTilt { get { return 0f; } }
    #endregion

    /// <summary>
    /// Negates every component, so a direction of (0, 0, 1) comes back as (0, 0, -1) and the
    /// creature moves opposite to the requested direction.
    /// </summary>
    public override Vector3 ApplyMoveDirAdjust(Vector3 dir)
    {
        return -dir;
    }
}
