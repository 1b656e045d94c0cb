/*
 * Defines an elementless owl on top of the bird base class. It supplies the clip names, flap
 * sound, audio lists, scale and hit box that the base reads. The constructor clears the element,
 * turns off the fade-in play effect, and fixes the attack clip speed at 1 when that clip exists.
 * LoadCreatureAudio registers the owl's sounds once per creature type.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectHornedOwl : GameObjectBird
{
    #region Constructor
    public GameObjectHornedOwl(
        GameObject owner,
        GameManager.eElementType element_type,
        float scale,
        float attack_percent)
        : base(owner,
               element_type,
               scale,
               attack_percent)
    {
        // Hornedowl has no element.
        mElementType = GameManager.eElementType.None;

        // Override default effect setting.
        mFadeInPlayEffect = false;

        // Attack animation speed is set explicitly here.
        if(mOwner.GetComponent<Animation>()[GetAnimAttack] != null)
        {
            // Indexing the Animation component by clip name returns null for a missing clip, which
            // is why the speed is only set when "catchPrey" exists.
            mOwner.GetComponent<Animation>()[GetAnimAttack].speed = 1.0f;

        }
    }
    #endregion


    #region Audio
    /// <summary>
    /// Idle uses five Eagle IDs, while hit and death share Owl1. No taunt or attack lists are
    /// supplied here.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Eagle1, AudioManager.eAudioID.Eagle2, AudioManager.eAudioID.Eagle3, AudioManager.eAudioID.Eagle4, AudioManager.eAudioID.Eagle5 };
    public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Owl1 };
    public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Owl1 };
    #endregion


    #region GameObject
    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.HornedOwl; } }

    /// <summary>
    /// Idle and walk both return "flyNormal", but IsPlayingAnimIdle checks "glideNormal", the soar
    /// clip.
    /// </summary>
    public override string GetAnimIdle { get { return "flyNormal"; } }
    public override string GetAnimWalk { get { return "flyNormal"; } }
    public override string GetAnimRun { get { return string.Empty; } }  // Owl only flies
    public override string GetAnimJump { get { return string.Empty; } }
    public override string GetAnimTaunt { get { return string.Empty; } }
    /// <summary>
    /// Hit and attack share "catchPrey", so IsPlayingAnimHit and IsPlayingAnimAttack are always
    /// true or false together.
    /// </summary>
    public override string GetAnimHit { get { return "catchPrey"; } }
    public override string GetAnimAttack { get { return "catchPrey"; } }
    /// <summary>
    /// "hitTheFloor" also serves as the fall-hit-ground clip, so IsPlayingAnimDeath and
    /// IsPlayingAnimFallHitGround report the same clip.
    /// </summary>
    public override string GetAnimDeath { get { return "hitTheFloor"; } }

    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("glideNormal"); } }
    public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("flyNormal"); } }
    public override bool IsPlayingAnimRun { get { return false; } }
    public override bool IsPlayingAnimJump { get { return false; } }
    public override bool IsPlayingAnimTaunt { get { return false; } }
    public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("catchPrey"); } }
    public override  bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("catchPrey"); } }
    public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("hitTheFloor"); } }

    public override string GetAnimFly { get { return "flyNormal"; } }
    public override string GetAnimDeathFall { get { return "inAirDeathGoToFall"; } }
    public override string GetAnimFalling { get { return "falling"; } }
    public override string GetAnimFallHitGround { get { return "hitTheFloor"; } }
    public override string GetAnimSoar { get { return "glideNormal"; } }

    public override bool IsPlayingAnimDeathFall { get { return mOwner.GetComponent<Animation>().IsPlaying("inAirDeathGoToFall"); } }
    public override bool IsPlayingAnimFalling { get { return mOwner.GetComponent<Animation>().IsPlaying("falling"); } }
    public override bool IsPlayingAnimFallHitGround { get { return mOwner.GetComponent<Animation>().IsPlaying("hitTheFloor"); } }
    public override bool IsPlayingAnimSoar { get { return mOwner.GetComponent<Animation>().IsPlaying(GetAnimSoar); } }

    public override void GetAudioVolumeRange(out float min, out float max)
    {
        min = 0.05f;
        max = 0.5f;
    }

    public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

    public static void LoadCreatureAudio()
    {
        // If audio is already loaded, skip procedure.
        if (AudioManager.IsCreatureLoaded(GameManager.eCreatureType.HornedOwl))
            return;

        // Combine creature audio IDs into a single list.
        List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
        // The list holds 5 + 1 + 1 IDs plus the flap, 8 entries in total, with Owl1 appearing
        // twice.
        audio_list.AddRange(mAudioIdleList);
        audio_list.AddRange(mAudioHitList);
        audio_list.AddRange(mAudioDeathList);
        audio_list.Add(AudioManager.eAudioID.Bird_Flap);

        // Load creature audio.
        AudioManager.LoadCreatureAudio(GameManager.eCreatureType.HornedOwl, audio_list);
    }

    /// <summary>
    /// The flap is a single fixed ID, played quietly between volume 0 and 0.08.
    /// </summary>
    public override AudioManager.eAudioID GetAudioFlap(out float min_vol, out float max_vol)
    {
        min_vol = 0.0f;
        max_vol = 0.08f;

        return AudioManager.eAudioID.Bird_Flap;
    }

    public override float kNormalizedScale { get { return 1.5f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.5f, 0.35f, 0.35f); } }
    /// <summary>
    /// This works out to a default animation speed of 1.5 × 1.0 = 1.5.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 1.0f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }   // Birds never run
    public override bool kAllowJumpAttack { get { return false; } }     // Birds never jump attack

    public override float kMaxTilt { get { return 0.0f; } }                     // Birds never tilt
    public override float kMaxGroundNormalTilt { get { return 0.0f; } }         // Birds never tilt
    #endregion
}
