/*
 * Defines a wolf creature as a set of per-type overrides: clip names, clip checks, audio IDs and
 * movement and taunt tuning read by the base creature class. Its constructor gives fire and ice
 * wolves different materials, each loaded once and shared by later wolves through static fields.
 * Its public static audio arrays are both what the kAudio properties return and what
 * LoadCreatureAudio registers.
 */
using UnityEngine;
using System.Collections.Generic;


/////////////////////////////////////////////////////////////////////////
//////////////////////////////////////////////////////////////////////////
// Class: GameObjectWolf
//
public class GameObjectWolf : GameObjectCreature
{
    // Constructor / Destructor
    public GameObjectWolf(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
        // Wolves of any other element keep the material their prefab came with.
        if (element_type == GameManager.eElementType.Fire)
        {
            // Loaded on the first fire wolf only; every later fire wolf gets the same cached
            // Material.
            if (mBlackMaterialCache == null)
                mBlackMaterialCache = (Material)Resources.Load("Materials/STANDARD_WOLF_B", typeof(Material));

            // Only the first SkinnedMeshRenderer found under the wolf gets the material.
            mOwner.GetComponentInChildren<SkinnedMeshRenderer>().material = mBlackMaterialCache;
        }
        else if (element_type == GameManager.eElementType.Ice)
        {
            // Same lazy, one-time load as the fire branch, kept in its own cache.
            if (mWhiteMaterialCache == null)
                mWhiteMaterialCache = (Material)Resources.Load("Materials/STANDARD_WOLF_C", typeof(Material));

            mOwner.GetComponentInChildren<SkinnedMeshRenderer>().material = mWhiteMaterialCache;
        }
    }

    /// <summary>
    /// These arrays are public and static. The kAudio properties hand them out, and
    /// LoadCreatureAudio joins all five into one registration list.
    /// </summary>
    public static AudioManager.eAudioID[]   mAudioIdleList = { AudioManager.eAudioID.Wolf_Idle1,  AudioManager.eAudioID.Wolf_Idle2  };
    public static AudioManager.eAudioID[]   mAudioTauntList = { AudioManager.eAudioID.Wolf_Taunt };
    public static AudioManager.eAudioID[]   mAudioAttackList = { AudioManager.eAudioID.Wolf_Attack1, AudioManager.eAudioID.Wolf_Attack2, AudioManager.eAudioID.Wolf_Attack3 };
    public static AudioManager.eAudioID[]   mAudioHitList = { AudioManager.eAudioID.Wolf_GetHit1, AudioManager.eAudioID.Wolf_GetHit2 };
    public static AudioManager.eAudioID[]   mAudioDeathList = { AudioManager.eAudioID.Wolf_Die1, AudioManager.eAudioID.Wolf_Die2 };

    /// <summary>
    /// Static caches, null until the first wolf of that element is built.
    /// </summary>
    private static Material                 mBlackMaterialCache = null;
    private static Material                 mWhiteMaterialCache = null;

    // Accessors / Modifiers
    public override GameManager.eCreatureType   CreatureType     { get { return GameManager.eCreatureType.Wolf;   } }

    //
    // Animation
    //
    public override string  GetAnimIdle         { get { return "idleNormal";                } }
    public override string  GetAnimWalk         { get { return "walk";                      } }
    public override string  GetAnimRun          { get { return "run";                       } }
    /// <summary>
    /// The jump clip is runBite, so IsPlayingAnimJump checks that clip too.
    /// </summary>
    public override string  GetAnimJump         { get { return "runBite";                   } }
    public override string  GetAnimTaunt        { get { return "howl";                      } }
    public override string  GetAnimHit          { get { return "getHit";                    } }
    public override string  GetAnimAttack       { get { return "standBite";                 } } // changed 'runBite'->'standBite'
    public override string  GetAnimDeath        { get { return "death";                     } }

    public override bool    IsPlayingAnimIdle   { get { return mOwner.GetComponent<Animation>().IsPlaying("idleNormal");    } }
    public override bool    IsPlayingAnimWalk   { get { return mOwner.GetComponent<Animation>().IsPlaying("walk");           } }
    public override bool    IsPlayingAnimRun    { get { return mOwner.GetComponent<Animation>().IsPlaying("run");            } }
    public override bool    IsPlayingAnimJump   { get { return mOwner.GetComponent<Animation>().IsPlaying("runBite");        } }
    public override bool    IsPlayingAnimTaunt  { get { return mOwner.GetComponent<Animation>().IsPlaying("howl");           } }
    public override bool    IsPlayingAnimHit    { get { return mOwner.GetComponent<Animation>().IsPlaying("getHit");         } }
    /// <summary>
    /// Checks standBite to match what GetAnimAttack returns.
    /// </summary>
    public override bool    IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("standBite");      } }
    public override bool    IsPlayingAnimDeath  { get { return mOwner.GetComponent<Animation>().IsPlaying("death");          } }

    // Audio
    public override void    GetAudioVolumeRange(out float min, out float max)   { min = 0.1F; max = 0.45F; }

    public override AudioManager.eAudioID[] kAudioIdleList       { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList      { get { return mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList     { get { return mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList        { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList      { get { return mAudioDeathList; } }

    public static void LoadCreatureAudio()
    {
        // Registers the Wolf audio once; later calls do nothing while that type is marked as
        // loaded.
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Wolf))
        {
            List<AudioManager.eAudioID>             audio_id_list = new List<AudioManager.eAudioID>();

            audio_id_list.AddRange(mAudioIdleList);
            audio_id_list.AddRange(mAudioTauntList);
            audio_id_list.AddRange(mAudioAttackList);
            audio_id_list.AddRange(mAudioHitList);
            audio_id_list.AddRange(mAudioDeathList);

            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Wolf, audio_id_list);
        }
    }

    // Behavior
    public override float    kNormalizedScale   { get { return 0.6F;    } }
    public override Vector3  kNormalizedHitBox  { get { return new Vector3(0.5F, 0.6F, 1.2F); } }
    /// <summary>
    /// 0.6 * 0.95 gives a default animation speed of 0.57.
    /// </summary>
    public override float    kAnimationDefaultSpeed { get { return kNormalizedScale * 0.95F; } }
    public override float    kRunSpeedThreshold { get { return 2.5F;  } }
    /// <summary>
    /// Unlike the werewolf, the wolf turns the jump attack off.
    /// </summary>
    public override bool     kAllowJumpAttack   { get { return false; } }
    public override float    kTauntAfterDamage  { get { return 0.0F; } }
    /// <summary>
    /// A 45-second taunt period and a 0 after-damage taunt value, both read by the base class.
    /// </summary>
    public override float    kTauntPeriod       { get { return 45.0F; } }
    public override float    DamageEffectDelay  { get { return 0.01F; } }

    public override float    kMaxTilt           { get { return 0.0F; } }
    public override float    kMaxGroundNormalTilt { get { return 0.0F; } }
};
