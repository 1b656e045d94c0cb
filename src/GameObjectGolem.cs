/*
 * Runs a golem that swaps between two scene objects: the dormant pile passed in as owner and an
 * active body instantiated from an element-specific prefab, with mOwner always pointing at the
 * visible one. FixedUpdate drives a state machine from Dormant through Assembling to Active, then
 * through Disassembling to Dead. OnDamage only accepts damage while Active, and never lets health
 * drop below 1. Reaching 1 sets mStartDisassemble, which FixedUpdate acts on once a suitable
 * animation is playing. On death a primary golem spawns three smaller children, and the last child
 * to die reports the primary's kill to the wave manager and grants the reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectGolem : GameObjectCreature
{
    #region Constructor
    public GameObjectGolem(
        GameObject owner,
        GameManager.eElementType element_type,
        float scale,
        float attack_percent)
        : base(owner,
               element_type,
               scale,
               attack_percent)
    {
        // The object handed to the constructor is the floor form; keeping it lets FixedUpdate swap
        // mOwner back to it when the golem falls apart.
        mDormantOwner = mOwner;

        Object mecha_prefab = null;
        // Only Ice, Lightning and Fire map to a prefab. Any other element leaves mecha_prefab
        // null, so mActiveOwner stays null and the Dormant timer check never moves on to
        // Assembling.
        switch(element_type)
        {
          case GameManager.eElementType.Ice:
              mecha_prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.Golem_Ice, true);
              break;        
                            
          case GameManager.eElementType.Lightning:
              mecha_prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.Golem_Lightning, true);
              break;        
                            
          case GameManager.eElementType.Fire:
              mecha_prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.Golem_Fire, true);
              break;
        }
               
        if(mecha_prefab != null)
        {
            // The active body copies the dormant form's scale, position and rotation and starts
            // hidden, so the later swap shows it exactly where the pile lay.
            mActiveOwner = GameObject.Instantiate(mecha_prefab) as GameObject;
            mActiveOwner.transform.localScale = mDormantOwner.transform.localScale;
            mActiveOwner.transform.position = mDormantOwner.transform.position;
            mActiveOwner.transform.rotation = mDormantOwner.transform.rotation;
            mActiveOwner.SetActive(false);
        }

        // Random.Range with float bounds gives a wake-up delay between 2 and 6 seconds, so golems
        // spawned together start assembling at different times.
        mStateTimer = Random.Range(2.0f, 6.0f);
        mState = eGolemState.Dormant;
        PlayAnimation("idleOnFloor");

        // Every golem starts as a primary with no parent. The Dead state overwrites these fields
        // on each child it creates.
        mIsPrimary = true;
        // This flag is cleared on the first tick spent in Dead, so the spawn or report logic there
        // runs once per golem.
        mNotifySpawnWave = true;
        mParent = null;
        mChildList = new List<GameObjectGolem>();
    }
    #endregion


    #region Audio
    /// <summary>
    /// These five static arrays are shared by all golems; the kAudio properties return them and
    /// LoadCreatureAudio merges them.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioIdleList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Orc_Idle1, AudioManager.eAudioID.Orc_Idle2, AudioManager.eAudioID.Orc_Idle3, AudioManager.eAudioID.Orc_Idle4 };
    public static AudioManager.eAudioID[] mAudioTauntList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Orc_Taunt1, AudioManager.eAudioID.Orc_Taunt2, AudioManager.eAudioID.Orc_Taunt3, AudioManager.eAudioID.Orc_Taunt4 };
    public static AudioManager.eAudioID[] mAudioAttackList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Orc_Attack1, AudioManager.eAudioID.Orc_Attack2, AudioManager.eAudioID.Orc_Attack3, AudioManager.eAudioID.Orc_Attack4 };
    public static AudioManager.eAudioID[] mAudioHitList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Orc_GetHit1, AudioManager.eAudioID.Orc_GetHit2, AudioManager.eAudioID.Orc_GetHit3, AudioManager.eAudioID.Orc_GetHit4 };
    public static AudioManager.eAudioID[] mAudioDeathList = new AudioManager.eAudioID[] { AudioManager.eAudioID.Orc_Die1, AudioManager.eAudioID.Orc_Die2, AudioManager.eAudioID.Orc_Die3, AudioManager.eAudioID.Orc_Die4 };
    #endregion


    #region GameObject
    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Golem; } }

    /// <summary>
    /// The floor form only has the "idleOnFloor" clip. While not Active, walk, run, taunt, hit and
    /// attack all return string.Empty.
    /// </summary>
    public override string GetAnimIdle { get { return mState == eGolemState.Active ? "idle" : "idleOnFloor"; } }
    public override string GetAnimWalk { get { return mState == eGolemState.Active ? "walkNormal" : string.Empty; } }
    public override string GetAnimRun  { get { return mState == eGolemState.Active ? "walkNormal" : string.Empty; } }  // Golem only walks
    public override string GetAnimJump { get { return string.Empty; } }
    public override string GetAnimTaunt { get { return mState == eGolemState.Active ? "roar" : string.Empty; } }
    public override string GetAnimHit { get { return mState == eGolemState.Active ? "getHitLight" : string.Empty; } }
    public override string GetAnimAttack
    {
      get
      {
          if(mState == eGolemState.Active)
          {
              // Random.Range(int, int) excludes its upper bound, so rnd runs from 0 to 99 and each
              // attack gets 25 values. For example, rnd 60 is not below 50 but is below 75, giving
              // "attack3". The pick is made again on every read.
              int rnd = Random.Range(0, 100);
              return rnd < 25 ? "attack1" : (rnd < 50 ? "attack2" : (rnd < 75 ? "attack3" : "attack4"));
          }
          return string.Empty;
      }
    }
    public override string GetAnimDeath { get { return "getHiHeavy"; } }

    /// <summary>
    /// Because this goes through GetAnimIdle, it checks "idle" or "idleOnFloor" depending on state,
    /// on whichever object mOwner currently is.
    /// </summary>
    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying(GetAnimIdle); } }
    public override bool IsPlayingAnimWalk { get { return mState == eGolemState.Active ? mOwner.GetComponent<Animation>().IsPlaying("walkNormal") : false; } }
    public override bool IsPlayingAnimRun  { get { return mState == eGolemState.Active ? mOwner.GetComponent<Animation>().IsPlaying("walkNormal") : false; } }
    public override bool IsPlayingAnimJump { get { return false; } }
    public override bool IsPlayingAnimTaunt{ get { return mState == eGolemState.Active ? mOwner.GetComponent<Animation>().IsPlaying("roar") : false; } }
    public override bool IsPlayingAnimHit  { get { return mState == eGolemState.Active ? mOwner.GetComponent<Animation>().IsPlaying("getHitLight") : false; } }
    public override bool IsPlayingAnimDeath{ get { return mState == eGolemState.Active ? mOwner.GetComponent<Animation>().IsPlaying("getHiHeavy") : false; } }
    public override bool IsPlayingAnimAttack
    {
      get
      {
          if(mState == eGolemState.Active)
          {
              // This returns true if any of the four clips plays, whereas GetAnimAttack names only
              // one of them per read.
              return mOwner.GetComponent<Animation>().IsPlaying("attack1") ||
                     mOwner.GetComponent<Animation>().IsPlaying("attack2") ||
                     mOwner.GetComponent<Animation>().IsPlaying("attack3") ||
                     mOwner.GetComponent<Animation>().IsPlaying("attack4");
          }

          return false;
      }
    }

    public override void GetAudioVolumeRange(out float min, out float max)
    {
        min = 0.2f;
        max = 0.85f;
    }

    public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

    /// <summary>
    /// Merges the five lists in order, 4 IDs each for 20 in total, and registers them under the
    /// Golem type.
    /// </summary>
    public static void LoadCreatureAudio()
    {
        // If audio is already loaded, skip procedure.
        if(AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Golem))
            return;

        // Combine creature audio IDs into a single list.
        List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
        audio_list.AddRange(mAudioIdleList);
        audio_list.AddRange(mAudioTauntList);
        audio_list.AddRange(mAudioAttackList);
        audio_list.AddRange(mAudioHitList);
        audio_list.AddRange(mAudioDeathList);

        // Load creature audio.
        AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Golem, audio_list);
    }

    public override float kNormalizedScale { get { return 0.35f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(1.7f, 2.3f, 1.7f); } }
    public override bool kDisableSpawnEffects { get { return true; } }
    /// <summary>
    /// With the normalized scale of 0.35, this gives 0.35 × 3.0 = 1.05.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 3.0f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return false; } }
    public override float kTauntAfterDamage { get { return 0.0f; } }

    public override bool kDisableRunPast { get { return true; } }

    public override float DamageEffectDelay { get { return 0.3f; } }

    public override float kMaxTilt { get { return 0.0f; } }
    public override float kMaxGroundNormalTilt { get { return 0.0f; } }
    #endregion

    public static float kDamageSpeedIncrease = 1.5f;
    /// <summary>
    /// OnDamage multiplies incoming damage by this, so a hit of 8 becomes 10.
    /// </summary>
    public static float kDamageScalar = 1.25f;
    public static float kHideDuration = 18.0f;

    /// <summary>
    /// Counts down in seconds of Time.deltaTime while Dormant. It is set only in the constructor.
    /// </summary>
    private float mStateTimer;
    private eGolemState mState;
    /// <summary>
    /// Once the golem has been swapped, mOwner equals one of these two objects. Destroy destroys
    /// whichever of the two mOwner does not point to, then calls the base.
    /// </summary>
    private GameObject mDormantOwner;
    private GameObject mActiveOwner;

    /// <summary>
    /// OnDamage sets this when health is pinned at 1. It is cleared on the swap to the dormant form
    /// and on every entry to Active.
    /// </summary>
    private bool mStartDisassemble;

    /// <summary>
    /// FixedUpdate moves Dormant to Assembling to Active to Disassembling. From there it goes to
    /// Dead when health is 1, or back to Dormant otherwise.
    /// </summary>
    private enum eGolemState
    {
        None,
        Dormant,
        Assembling,
        Active,
        Disassemble,
        Disassembling,
        Dead,
        Count
    }

    /// <summary>
    /// Saved when assembling or disassembling starts, then written back every tick so the gather or
    /// fall clip plays in place.
    /// </summary>
    private Vector3 mTransitionPosition;

    private bool mIsPrimary;
    private bool mNotifySpawnWave;
    /// <summary>
    /// A child holds the primary here. Only the primary's mChildList is filled, and each child
    /// reads its siblings through mParent.mChildList.
    /// </summary>
    protected GameObjectGolem mParent;
    protected List<GameObjectGolem> mChildList;

    public bool IsActive() { return mState == eGolemState.Active; }

    public override void Destroy()
    {
        // Destroy owner objects. Use reference to check if dormant state owner was deleted.
        if(mOwner == mActiveOwner)
        {
            Object.Destroy(mDormantOwner);
        }
        else
        {
            Object.Destroy(mActiveOwner);
        }

        // Call base implementation.
        base.Destroy();
    }

    // Golems only align to surface normal when active.
    protected override void SetRotationUsingGroundNormal(Vector3 dir, float max_angle = 360.0f)
    {
        // Outside Active the rotation is left untouched, so the floor pile keeps its orientation.
        if(mState != eGolemState.Active)
        {
            return;
        }

        base.SetRotationUsingGroundNormal(dir, max_angle);
    }

    private Vector3 FindNavMeshOffsetPos(Vector3 source_pos, float offset)
    {
        // Make sure this point is allowed by the nav mesh.
        NavMeshHit hit;
        // SamplePosition searches a radius of twice the offset for the nearest nav-mesh point. If
        // none is found, the input position is returned unchanged.
        if (NavMesh.SamplePosition(source_pos, out hit, offset * 2.0f, NavMesh.AllAreas))
        {
            source_pos = hit.position;
        }

        return source_pos;
    }

    #region FixedUpdate
    public override void FixedUpdate()
    {
        // Transition to active state to act like a normal Death Golem.
        if(mBriefingRoomState != BriefingRoomObject.eCreatureState.None && mState != eGolemState.Active)
        {
            mActiveOwner.transform.position = mOwner.transform.position;
            mActiveOwner.transform.rotation = mOwner.transform.rotation;
            mActiveOwner.SetActive(true);
            mDormantOwner.SetActive(false);
            mOwner = mActiveOwner;

            mStartDisassemble = false;

            InitializePhysicalScale(mCreatureScale);

            mState = eGolemState.Active;
            PlayAnimation(GetAnimIdle);
        }

        // Only show health when active.
        if (mState != eGolemState.Active)
        {
            UIManager.HUDSetWorldHealthAlpha(mWorldHealthBar, 0.0f, 0.0f);
        }

        switch(mState)
        {
            case eGolemState.Dormant:
            {
                // Once the timer reaches zero and an active body exists, the golem starts
                // assembling while still in its floor form.
                mStateTimer -= Time.deltaTime;

                if (mActiveOwner != null && mStateTimer <= 0.0f)
                {
                    mState = eGolemState.Assembling;
                    mTransitionPosition = mOwner.transform.position;

                    // Wake up
                    PlayAnimation("gatherIntoGolem");
                }
            }
            break;

            case eGolemState.Assembling:
            {
                // Holds the floor form at the saved spot while "gatherIntoGolem" plays.
                mOwner.transform.position = mTransitionPosition;

                // When the gather clip ends, the active body takes the dormant form's place and
                // becomes mOwner.
                if (!mOwner.GetComponent<Animation>().IsPlaying("gatherIntoGolem"))
                {
                    mActiveOwner.transform.position = mOwner.transform.position;
                    mActiveOwner.transform.rotation = mOwner.transform.rotation;
                    mActiveOwner.SetActive(true);
                    mDormantOwner.SetActive(false);
                    mOwner = mActiveOwner;

                    mStartDisassemble = false;

                    mState = eGolemState.Active;
                    PlayAnimation(GetAnimIdle);
                    mTauntTimer = 0;
                }
            }
            break;

            case eGolemState.Active:
            {
                // Only the Active state runs the base creature update; every other state is
                // handled entirely here.
                base.FixedUpdate();

                // Check if at health threshold and start disassembling lying on floor.
                if(mStartDisassemble)
                {
                    // wait for idle, walk or attack before disassembling
                    if (mOwner.GetComponent<Animation>().IsPlaying(GetAnimIdle) ||
                        mOwner.GetComponent<Animation>().IsPlaying(GetAnimWalk) ||
                        mOwner.GetComponent<Animation>().IsPlaying(GetAnimAttack))
                    {
                        mStartDisassemble = false;

                        // This is the reverse of the assembling swap: the floor form takes the
                        // active body's transform and becomes mOwner before "fallIntoPieces"
                        // starts.
                        mTransitionPosition = mOwner.transform.position;
                        mDormantOwner.transform.position = mOwner.transform.position;
                        mDormantOwner.transform.rotation = mOwner.transform.rotation;
                        mActiveOwner.SetActive(false);
                        mDormantOwner.SetActive(true);
                        mOwner = mDormantOwner;

                        PlayAnimation("fallIntoPieces");
                        mState = eGolemState.Disassembling;
                    }
                }
            }
            break;

            case eGolemState.Disassembling:
            {
                mOwner.transform.position = mTransitionPosition;

                // OnDamage pins health at 1 before disassembly is flagged, which leads to the Dead
                // branch here.
                if (!mOwner.GetComponent<Animation>().IsPlaying("fallIntoPieces"))
                {
                    // This won't occur because he's always set to 1 health.
                    if (mHealth > 1)
                    {
                        mState = eGolemState.Dormant;
                    }
                    else
                    {
                        mState = eGolemState.Dead;
                    }
                }
            }
            break;

            case eGolemState.Dead:
            {
                if (!mNotifySpawnWave)
                {
                    break;
                }

                mNotifySpawnWave = false;

                // Only a primary spawns children. A child in Dead instead checks whether all its
                // siblings are finished.
                if (mIsPrimary)
                {
                    Camera cam = GameManager.Instance.GetActiveCamera();

                    // Exactly three children are created per primary.
                    for (int i = 0; i < 3; ++i)
                    {
                        // Sample in a random direction.
                        Vector3 sample_source = mOwner.transform.position
                            + cam.transform.forward * Random.Range(mHitBox.z, mHitBox.z * 3.0f)
                            + cam.transform.right * Random.Range(mHitBox.z, mHitBox.z * 3.0f) * (Random.Range(0, 1.0f) < 0.5f ? -1 : 1);

                        // The nav-mesh search radius here is mHitBox.z × 6, twice the offset
                        // passed in.
                        sample_source = FindNavMeshOffsetPos(sample_source, mHitBox.z * 3.0f);

                        // Determine which angle the golem should face.
                        Vector3 avatar_dir = MainGameCamera.AvatarGetPosition() - mOwner.transform.position;
                        // The angle is measured from the z axis toward x in the XZ plane, then used as a
                        // rotation about up.
                        float angle = Mathf.Atan2(avatar_dir.x, avatar_dir.z) * Mathf.Rad2Deg;

                        // Create new creature.
                        GameObjectGolem golem_creature = GameManager.Instance.CreateCreature(
                                GameManager.eCreatureType.Golem,
                                mElementType,
                                sample_source,
                                Quaternion.AngleAxis(angle, Vector3.up),
                                mCreatureScale * 0.75f,
                                1.0f) as GameObjectGolem;

                        golem_creature.CampaignScale = 1.35f;
                        // These assignments overwrite the constructor's defaults, making the new
                        // golem a non-primary child of this one.
                        golem_creature.mParent = this;
                        golem_creature.mIsPrimary = false;

                        mChildList.Add(golem_creature);
                    }
                }
                else
                {
                    // Check if children are dead.
                    bool children_alive = false;
                    // The wave is told the parent was killed only when every sibling is Dead and
                    // has run this check, so of children dying on one tick only the last reports.
                    foreach (GameObjectGolem child in mParent.mChildList)
                    {
                        if (child.mState != eGolemState.Dead || child.mNotifySpawnWave)
                        {
                            children_alive = true;
                            break;
                        }
                    }
                    
                    // The report names the parent golem, while the reward uses this child's
                    // campaign scale and element.
                    if (!children_alive)
                    {
                        // Report death to wave manager.
                        SpawnWaveManager.NotifyOnKilled(mParent, false);

                        // Handle kill logic.
                        LevelManager.NotifyKillReward(mCampaignScale, GameManager.eElementType.None, mElementType, CreatureType);
                    }
                }
            }
            break;
        }

    }
    #endregion


    #region Methods
    /// <summary>
    /// Returns the damage actually applied.
    /// </summary>
    public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
    {
        // Ignore damage if the Golem is in any state other than the active one.
        if(mState != eGolemState.Active)
        {
            // Hits are ignored while dormant, assembling or falling apart, which also means health
            // cannot drop during those states.
            return 0.0f;
        }

        // Adjust the damage.
        damage *= kDamageScalar;

        // Check if damage will cause the the Golem to disassemble.
        if (damage > mHealth - 1)
        {
            // Never allow the health to go below 1.
            damage = mHealth - 1;
            // Health is never reduced below 1. For example, with health 10 and a raw hit of 8, the
            // scaled 10 exceeds 9, so the method returns 9 and leaves health at 1 without calling
            // the base. At health 1, any later positive hit clamps to 0 and repeats the animation
            // check.
            mHealth = 1;

            // If a taunt or other unlisted clip is playing, the flag stays unset until a later hit
            // finds one of these clips.
            if (IsPlayingAnimIdle || IsPlayingAnimWalk || IsPlayingAnimHit || IsPlayingAnimAttack)
            {
                // trigger end of idle, walking, hit or attack, then disassemble
                mStartDisassemble = true;
            }
        }
        else
        {
            // Non-lethal hits go through the base handling with the already scaled damage. For
            // example, at health 20, a raw hit of 8 passes 10.
            damage = base.OnDamage(damage_type, damage, no_sound, no_anim);
        }

        return damage;
    }
    #endregion
}
