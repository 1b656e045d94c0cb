/*
 * Defines the crow, a GameObjectBird, by supplying clip names, playing checks, sound ids and
 * constants, including the extra flying, falling and gliding clips that the bird base asks for. It
 * has no run, jump, taunt or attack clip; those names are empty and most of their checks return
 * false. Idle, hit and death share the same three crow calls, and LoadCreatureAudio loads them
 * together with the wing flap sound that GetAudioFlap returns. The constructor also switches off
 * the fade-in flag and resets the attack clip speed.
 */
using UnityEngine;

public class GameObjectCrow : GameObjectBird {
    public GameObjectCrow(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
        // Overrides the element type the base stored from element_type, so crows carry no element.
        mElementType = GameManager.eElementType.None;
        mFadeInPlayEffect = false;
        // GetAnimAttack is empty for the crow, so this lookup can come back null; the check skips
        // setting the speed when there is no such state.
        if (mOwner.GetComponent<Animation>()[GetAnimAttack] != null)
        {
            mOwner.GetComponent<Animation>()[GetAnimAttack].speed = 1f;
        }
    }

    public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Crow1,
        AudioManager.eAudioID.Crow2,
        AudioManager.eAudioID.Crow3,
    };
    /// <summary>
    /// Same three ids as the idle list, so hit and death calls sound the same as idle calls.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Crow1,
        AudioManager.eAudioID.Crow2,
        AudioManager.eAudioID.Crow3,
    };
    public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[]
    {
        AudioManager.eAudioID.Crow1,
        AudioManager.eAudioID.Crow2,
        AudioManager.eAudioID.Crow3,
    };

    #region properties
    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Crow; } }
    /// <summary>
    /// Idle and walk both use the fly clip, so IsPlayingAnimIdle and IsPlayingAnimWalk are true at
    /// the same moments.
    /// </summary>
    public override string GetAnimIdle { get { return "fly"; } }
    public override string GetAnimWalk { get { return "fly"; } }
    public override string GetAnimRun { get { return string.Empty; } }
    public override string GetAnimJump { get { return string.Empty; } }
    public override string GetAnimTaunt { get { return string.Empty; } }
    public override string GetAnimHit { get { return "goToFly"; } }
    public override string GetAnimAttack { get { return string.Empty; } }
    /// <summary>
    /// The death clip is the same clip as GetAnimFallHitGround, so IsPlayingAnimDeath and
    /// IsPlayingAnimFallHitGround report the same state.
    /// </summary>
    public override string GetAnimDeath { get { return "inAirDeathHitTheFloor"; } }

    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("fly"); } }
    public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("fly"); } }
    public override bool IsPlayingAnimRun { get { return false; } }
    public override bool IsPlayingAnimJump { get { return false; } }
    public override bool IsPlayingAnimTaunt { get { return false; } }
    public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("goToFly"); } }
    /// <summary>
    /// Unlike the other clips without a name, this one queries the Animation with the empty name
    /// rather than returning a constant false.
    /// </summary>
    public override bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying(string.Empty); } }
    public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("inAirDeathHitTheFloor"); } }

    public override string GetAnimFly { get { return "fly"; } }
    public override string GetAnimDeathFall { get { return "inAirDeathGoToFall"; } }
    public override string GetAnimFalling { get { return "fall"; } }
    public override string GetAnimFallHitGround { get { return "inAirDeathHitTheFloor"; } }
    public override string GetAnimSoar { get { return "glide"; } }

    public override bool IsPlayingAnimDeathFall { get { return mOwner.GetComponent<Animation>().IsPlaying("inAirDeathGoToFall"); } }
    public override bool IsPlayingAnimFalling { get { return mOwner.GetComponent<Animation>().IsPlaying("fall"); } }
    public override bool IsPlayingAnimFallHitGround { get { return mOwner.GetComponent<Animation>().IsPlaying("inAirDeathHitTheFloor"); } }
    /// <summary>
    /// This is the only check that reads its clip name from the matching GetAnim property, so it
    /// follows any change to GetAnimSoar.
    /// </summary>
    public override bool IsPlayingAnimSoar { get { return mOwner.GetComponent<Animation>().IsPlaying(GetAnimSoar); } }

    #endregion

    #region sound
    /// <summary>
    /// The crow's call volume range is 0.05 to 0.5.
    /// </summary>
    public override void GetAudioVolumeRange(out float min, out float max)
    {
        min = 0.05f;
        max = 0.5f;
    }

    #region audio list
    public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

    /// <summary>
    /// The list holds 3 + 3 + 3 ids plus the flap, 10 entries with the three crow calls appearing
    /// three times each; the flap is added here so the sound returned by GetAudioFlap is loaded
    /// with the crow.
    /// </summary>
    public static void LoadCreatureAudio()
    {
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Crow))
        {
            var audio = new System.Collections.Generic.List<AudioManager.eAudioID>();
            audio.AddRange(mAudioIdleList);
            audio.AddRange(mAudioHitList);
            audio.AddRange(mAudioDeathList);
            audio.Add(AudioManager.eAudioID.Bird_Flap);
            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Crow, audio);
        }
    }
    #endregion

    /// <summary>
    /// Returns the flap sound with a much quieter range, 0 to 0.06, than the crow's calls.
    /// </summary>
    public override AudioManager.eAudioID GetAudioFlap(out float min_vol, out float max_vol)
    {
        min_vol = 0f;
        max_vol = 0.06f;
        return AudioManager.eAudioID.Bird_Flap;
    }
    #endregion

    #region constants
    public override float kNormalizedScale { get { return 2f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.24f, 0.15f, 0.15f); } }
    /// <summary>
    /// 2 × 0.5 gives a default animation speed of 1.0.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.5f; } }
    /// <summary>
    /// A fixed value of 2.5, not derived from the scale as kAnimationDefaultSpeed is.
    /// </summary>
    public override float kAnimationFixedSpeed { get { return 2.5f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return false; } }
    public override float kMaxTilt { get { return 0f; } }
    public override float kMaxGroundNormalTilt { get { return 0f; } }
    #endregion
}
