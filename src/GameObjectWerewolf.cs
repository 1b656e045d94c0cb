/*
 * Drives a werewolf creature that, while a fire pit exists, runs its own Attack, Patrol and Wait
 * state machine on top of the base creature update, and a FirePitObject whose fuel timer sets both
 * its flame size and what the werewolves do. All werewolves share a static list of active
 * instances, used to spread their waiting spots apart, and a static fire pit reference.
 * InitializeFirePit must run before the state machine takes effect. Until then, and after
 * ShutdownFirePit, FixedUpdate hands straight back to the base class. The pit burns down each
 * tick, and fire projectiles that land within one unit of it add fuel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/////////////////////////////////////////////////////////////////////////
//////////////////////////////////////////////////////////////////////////
// Class: GameObjectWerewolf
//
public class GameObjectWerewolf : GameObjectCreature
{
    // Constructor / Destructor
    public GameObjectWerewolf(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
        mElementType = GameManager.eElementType.None; // werewolves are neutral (they're not weak to ice)
        // Every werewolf begins in Attack, which hands movement to the base update until the fire
        // pit check in FixedUpdate moves it to Wait.
        mWerewolfState = eWerewolfState.Attack; // start out attacking/patrolling

        // Kept so later state changes can set the speed to exactly this value or twice it, without
        // the doubling piling up.
        mInitialWalkSpeed = mWalkSpeed; // record initial walk speed

        mWaitPosition = Vector3.zero;
        mForceRetreat = false;

        // The list is static, so spacing checks in FixedUpdate see every live werewolf, this one
        // included.
        mActiveWerewolves.Add(this); // add to active werewolf list
    }
    public override void Destroy()
    {
        // Taking it out here stops destroyed werewolves from blocking spawn points in other
        // werewolves' patrol searches.
        mActiveWerewolves.Remove(this); // remove from active werewolf list

        base.Destroy();
    }

    // Public Constants
    public const float              kDamageScalar = 1.0F;

    // Private Vars
    private eWerewolfState          mWerewolfState;
    /// <summary>
    /// Countdown used only in Wait. It is set to 7 to 9 seconds on arrival at a patrol spot, and to
    /// 0 when Wait is entered from Attack, so a new patrol spot is sought on the next tick.
    /// </summary>
    private float                   mStateTimer;
    private float                   mInitialWalkSpeed;
    /// <summary>
    /// Set when fire damage lands during Attack. It keeps the werewolf in Wait or Patrol even with
    /// the pit out, until it reaches its patrol spot, where it is cleared.
    /// </summary>
    private bool                    mForceRetreat;
    /// <summary>
    /// Patrol target. Vector3.zero means no target, and other werewolves check it so they don't
    /// pick the same spawn.
    /// </summary>
    private Vector3                 mWaitPosition = Vector3.zero;

    // Static Class Vars
    private static List<GameObjectWerewolf>     mActiveWerewolves = new List<GameObjectWerewolf>();
    /// <summary>
    /// Shared by all werewolves. Null means no pit, and FixedUpdate then only runs the base update.
    /// </summary>
    private static FirePitObject                mFirePitObject = null;

    // Accessors / Modifiers
    public override GameManager.eCreatureType   CreatureType     { get { return GameManager.eCreatureType.Werewolf;   } }

    //
    // Animation
    //
    public override string  GetAnimIdle         { get { return "idle";                   } }
    public override string  GetAnimWalk         { get { return "walk";                   } }
    public override string  GetAnimRun          { get { return "run";                    } }
    public override string  GetAnimJump         { get { return "jump";                   } }
    public override string  GetAnimTaunt        { get { return "roar";                   } }
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so r runs from 0 to 99 and each hit clip is
    /// picked half the time.
    /// </summary>
    public override string  GetAnimHit          { get { int r = UnityEngine.Random.Range(0, 100);
                                                        if (r < 50) return "getHitLight"; else return "getHitMedium";
                                                        } }
    public override string  GetAnimAttack       {
        get
        {
            // With r from 0 to 99: 0-32 gives the left claw (33%), 33-65 the right claw (33%), and
            // 66-99 the double claw (34%).
            int r = UnityEngine.Random.Range(0, 100);
            if (r < 33) return "clawsAttackL";
            if (r < 66) return "clawsAttackR";
            else return "doubleClawsAttack";
        }
    }
    public override string  GetAnimDeath        { get { return "death";                  } }

    public override bool    IsPlayingAnimIdle   { get { return mOwner.GetComponent<Animation>().IsPlaying("idle");            } }
    public override bool    IsPlayingAnimWalk   { get { return mOwner.GetComponent<Animation>().IsPlaying("walk");            } }
    public override bool    IsPlayingAnimRun    { get { return mOwner.GetComponent<Animation>().IsPlaying("run");             } }
    public override bool    IsPlayingAnimJump   { get { return mOwner.GetComponent<Animation>().IsPlaying("jump");            } }
    public override bool    IsPlayingAnimTaunt  { get { return mOwner.GetComponent<Animation>().IsPlaying("roar");            } }
    /// <summary>
    /// A hit counts as playing if either of the two hit clips is running, to match the random pick
    /// in GetAnimHit.
    /// </summary>
    public override bool    IsPlayingAnimHit    { get { return mOwner.GetComponent<Animation>().IsPlaying("getHitLight") ||
                                                                   mOwner.GetComponent<Animation>().IsPlaying("getHitMedium");
																							 } }
    /// <summary>
    /// Covers all three clips GetAnimAttack can return, so the state machine's "not attacking"
    /// checks hold whichever one was picked.
    /// </summary>
    public override bool    IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("clawsAttackL") ||
                                                                   mOwner.GetComponent<Animation>().IsPlaying("clawsAttackR") ||
                                                                   mOwner.GetComponent<Animation>().IsPlaying("doubleClawsAttack");
                                                        } }
																							 
    public override bool    IsPlayingAnimDeath  { get { return mOwner.GetComponent<Animation>().IsPlaying("death");           } }

    // Audio
    public override void GetAudioVolumeRange(out float min, out float max) { min = 0.1F; max = 0.7F; }

    /// <summary>
    /// These lists reuse GameObjectBarghest's arrays, so werewolves play that creature's sounds.
    /// </summary>
    public override AudioManager.eAudioID[] kAudioIdleList       { get { return GameObjectBarghest.mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList      { get { return GameObjectBarghest.mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList     { get { return GameObjectBarghest.mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList        { get { return GameObjectBarghest.mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList      { get { return GameObjectBarghest.mAudioDeathList; } }

    public static void LoadCreatureAudio()
    {
        // Guard so the shared Barghest IDs are registered under the Werewolf type only once.
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Werewolf))
        {
            List<AudioManager.eAudioID>             audio_id_list = new List<AudioManager.eAudioID>();

            audio_id_list.AddRange(GameObjectBarghest.mAudioIdleList);
            audio_id_list.AddRange(GameObjectBarghest.mAudioTauntList);
            audio_id_list.AddRange(GameObjectBarghest.mAudioAttackList);
            audio_id_list.AddRange(GameObjectBarghest.mAudioHitList);
            audio_id_list.AddRange(GameObjectBarghest.mAudioDeathList);

            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Werewolf, audio_id_list);
        }
    }

    // Behavior
    public override float    kNormalizedScale         { get { return 0.6F;    } }
    public override Vector3  kNormalizedHitBox        { get { return new Vector3(0.75F, 1.15F, 1.0F); } }
    /// <summary>
    /// 0.6 * 3.0 gives a default animation speed of 1.8.
    /// </summary>
    public override float    kAnimationDefaultSpeed   { get { return kNormalizedScale * 3.0F; } }
    public override float    kRunSpeedThreshold       { get { return 100000000.0F; } }
    public override bool     kAllowJumpAttack         { get { return true;  } }
    public override bool     kDisableRunPast          { get { return true; } }

    public override float    kMaxTilt                 { get { return 0.0F; } }
    public override float    kMaxGroundNormalTilt     { get { return 0.0F; } }

    // Event Handlers
    public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
    {
        // The returned value, not the incoming one, decides the state changes below, so damage the
        // base class reduced to zero triggers none of them.
        damage = base.OnDamage(damage_type, damage, no_sound, no_sound);

        // Positive damage while waiting zeroes the timer, so the werewolf heads for a patrol spot
        // as soon as no taunt, hit or attack clip is playing.
        if ((mWerewolfState == eWerewolfState.Wait) && (damage > 0.0F))
        {
            // if we were waiting, give up waiting and attack
            mStateTimer = 0.0F;
        }
        // Fire damage during Attack sends it to Wait with a zero timer and a forced retreat, so it
        // patrols away even if the pit is out.
        if ((mWerewolfState == eWerewolfState.Attack) && (damage > 0.0F) && (damage_type == GameManager.eElementType.Fire)) // made optional for fire pit
        {
            // if we were attacking and we got hit by a fireball, get the eff out of here
            mWerewolfState = eWerewolfState.Wait;
            mStateTimer = 0.0F;
            mForceRetreat = true;

            // This count includes the werewolf being hit.
            int num_active_werewolves = mActiveWerewolves.Count;

            bool firepit_is_on = (mFirePitObject != null) && (mFirePitObject.GetFireScale() > 0.05F);

            // A lone werewolf with the pit out retreats without the jump-attack flag; with company
            // or a lit pit the flag is set.
            if ((num_active_werewolves > 1) || firepit_is_on) // made optional for fire pit
                mWillJumpAttack = true;
        }

        return (damage);
    }
    /// <summary>
    /// Attack and Patrol run the base update after their checks, while Wait and any other state
    /// return before it, so the base update is skipped while waiting.
    /// </summary>
    public override void FixedUpdate()
    {
        // if in briefing room or dead, or in extreme corner case (saved game flag makes no werewolf spawn)
        if ((mBriefingRoomState != BriefingRoomObject.eCreatureState.None) || IsDead || (mFirePitObject == null))
        {
            base.FixedUpdate();
            return;
        }

        // update state machine
        bool firepit_is_on = (mFirePitObject != null) && (mFirePitObject.GetFireScale() > 0.05F);

        switch (mWerewolfState)
        {
            // Example: the werewolf is 10 from the pit and the avatar is 9 from the werewolf, so 9
            // > 10 - 2 and it switches to Wait. If the avatar is 7 away, it keeps attacking.
            case eWerewolfState.Attack:
                {
                    // if avatar's in the way of the firepit, just way off until the avatar moves away
                    float           werewolf_dist_to_firepit = (mFirePitObject.mOwner.transform.position - mOwner.transform.position).magnitude;
                    float           avatar_dist_to_werewolf = (MainGameCamera.AvatarGetPosition() - mOwner.transform.position).magnitude;

                    if ((avatar_dist_to_werewolf > (werewolf_dist_to_firepit - 2.0F)) && firepit_is_on)
                    {
                        mWerewolfState = eWerewolfState.Wait;
                        mStateTimer = 0.0F;
                        // Wait is entered with a zero timer and no target, so the first Wait tick
                        // starts the patrol search.
                        mWaitPosition = Vector3.zero;
                    }
                }
                break;

            case eWerewolfState.Patrol:
                // With the pit out and no forced retreat, the werewolf drops its patrol target and
                // goes back to Attack at double speed.
                if (!firepit_is_on && !mForceRetreat)
                {
                    ClearManualDestination();
                    mWalkSpeed = (mInitialWalkSpeed * 2.0F);  // back to attacking
                    mWerewolfState = eWerewolfState.Attack;
                    mWaitPosition = Vector3.zero;
                    break;
                }

                // On arrival it waits 7 to 9 seconds at normal speed. Its target is cleared, so
                // its own position now does the spacing job, and the forced retreat ends here.
                if (mArrived)
                {
                    ClearManualDestination();
                    mWerewolfState = eWerewolfState.Wait;
                    mStateTimer = UnityEngine.Random.Range(7.0F, 9.0F);
                    mWalkSpeed = mInitialWalkSpeed;
                    mWaitPosition = Vector3.zero;
                    mForceRetreat = false;
                }
                break;

            case eWerewolfState.Wait:
                {
                    // Same exit as in Patrol: the pit is out and no forced retreat is pending.
                    if (!firepit_is_on && !mForceRetreat)
                    {
                        ClearManualDestination();
                        mWalkSpeed = (mInitialWalkSpeed * 2.0F);  // back to attacking
                        mWerewolfState = eWerewolfState.Attack;
                        mWaitPosition = Vector3.zero;
                        break;
                    }

                    mStateTimer -= Time.deltaTime;

                    if (mStateTimer <= 0.0F)
                    {
                        // While a taunt, hit or attack clip is playing the timer stays at or below
                        // zero, so the search is retried each tick until the clip ends.
                        if (!IsPlayingAnimTaunt && !IsPlayingAnimHit && !IsPlayingAnimAttack)
                        {
                            // find a place to patrol and go there

                            // get nearest spawnpoint
                            GameObject spawns_root = GameObject.Find("Spawns");
                            // If the Spawns hierarchy or its WerewolfSpawns child is missing or
                            // empty, the werewolf stays in Wait and retries each tick.
                            Transform werewolf_spawns = (spawns_root != null) ? spawns_root.transform.FindChild("SpawnSets/WerewolfSpawns") : null;

                            if ((werewolf_spawns != null) && (werewolf_spawns.childCount > 0))
                            {
                                Transform nearest_spawn = null;
                                // Starting value compared against squared distances, so the first
                                // spawn always becomes the nearest.
                                float     nearest_spawn_dist = 100000000.0F;

                                List<Transform> potential_spawns = new List<Transform>();

                                foreach (Transform werewolf_spawn in werewolf_spawns)
                                {
                                    // ignore if spawn is too close to existing werewolves
                                    bool                    is_too_close_to_existing_werewolf = false;
                                    float                   dist_sq;

                                    // The loop includes this werewolf, so a spawn within 3 units
                                    // of it is never a candidate, though it can still be the
                                    // nearest-spawn fallback.
                                    foreach (GameObjectWerewolf werewolf in mActiveWerewolves)
                                    {
                                        dist_sq = (werewolf_spawn.transform.position - werewolf.mOwner.transform.position).sqrMagnitude;

                                        if (dist_sq < (3.0F * 3.0F))
                                        {
                                            is_too_close_to_existing_werewolf = true;
                                            break;
                                        }
                                        else if (werewolf.mWaitPosition != Vector3.zero)
                                        {
                                            dist_sq = (werewolf_spawn.transform.position - werewolf.mWaitPosition).sqrMagnitude;

                                            if (dist_sq < (3.0F * 3.0F))
                                            {
                                                is_too_close_to_existing_werewolf = true;
                                                break;
                                            }
                                        }
                                    }

                                    // distance to this spawn
                                    dist_sq = (werewolf_spawn.transform.position - mOwner.transform.position).sqrMagnitude;

                                    // track nearest spawn
                                    if (dist_sq < nearest_spawn_dist)
                                    {
                                        nearest_spawn_dist = dist_sq;
                                        nearest_spawn = werewolf_spawn;
                                    }

                                    // record candidate if OK
                                    if (!is_too_close_to_existing_werewolf && (dist_sq < (20.0F * 20.0F)))
                                        potential_spawns.Add(werewolf_spawn);
                                }

                                // select a good one
                                if (potential_spawns.Count > 0)
                                    mWaitPosition = potential_spawns[UnityEngine.Random.Range(0, potential_spawns.Count)].position;
                                else
                                    mWaitPosition = nearest_spawn.position;

                                // The target is stored before leaving, so later searches by other
                                // werewolves avoid it while this one is on its way.
                                mWerewolfState = eWerewolfState.Patrol;
                                SetManualDestination(mWaitPosition);
                                mWalkSpeed = (mInitialWalkSpeed * 2.0F);
                            }
                        }
                    }
                    else
                    {
                        // The taunt countdown runs only while the wait timer is still positive.
                        mTauntTimer -= Time.deltaTime;

                        if (mTauntTimer <= 0.0F)
                        {
                            if (!IsPlayingAnimTaunt && !IsPlayingAnimHit && !IsPlayingAnimAttack)
                            {
                                // 60% of the time it plays the taunt clip, otherwise one of the
                                // three random attack clips.
                                int r = UnityEngine.Random.Range(0, 100);

                                if (r < 60)
                                    PlayAnimation(GetAnimTaunt);
                                else
                                    PlayAnimation(GetAnimAttack);
                            }
                            // Reset to 3 to 5 seconds even if the clip was blocked by one already
                            // playing.
                            mTauntTimer = UnityEngine.Random.Range(3.0F, 5.0F);
                        }
                        else
                        {
                            // Between taunts the idle clip fills any gap left when no action clip
                            // is playing.
                            if (!IsPlayingAnimTaunt && !IsPlayingAnimHit && !IsPlayingAnimAttack) PlayAnimation(GetAnimIdle);
                        }


                        // always look at avatar
                        Vector3 look_direction = (MainGameCamera.AvatarGetPosition() - mOwner.transform.position).normalized;
                        mOwner.transform.rotation = Quaternion.LookRotation(look_direction);
                    }
                }
                return;

            default:
                // None and Count do nothing and also skip the base update.
                return;
        }

        base.FixedUpdate();
    }

    // Call this from script to initialize fire pit
    [ScriptFunction("InitializeFirePit")]
    public static void InitializeFirePit()
    {
        // Needs a FirePit object with a FireCamp child. Without either, no pit is made and the
        // werewolves keep their base behaviour.
        GameObject firepit_root = GameObject.Find("FirePit");
        Transform firecamp_object = (firepit_root != null) ? firepit_root.transform.FindChild("FireCamp") : null;

        if (firecamp_object == null)
            return;

        // The camp object is turned on here and off again in ShutdownFirePit.
        firecamp_object.gameObject.SetActive(true); // for light bloom

        UnityEngine.Object prefab_firepit = Resources.Load("Prefabs/Fire/Fire2Mobile");

        GameObject firepit_object = UnityEngine.Object.Instantiate(prefab_firepit) as GameObject;

        // create game object
        if (firepit_object != null)
        {
            // The pit effect is placed from the FirePit root's position and registered with the
            // GameManager, which then runs its FixedUpdate.
            mFirePitObject = new FirePitObject(firepit_object, firepit_root.transform.position);
            GameManager.Instance.AddNewSceneObject(mFirePitObject);
        }
    }

    // Call this from script to destroy fire pit
    [ScriptFunction("ShutdownFirePit")]
    public static void ShutdownFirePit()
    {
        // Turning the camp off does not depend on a pit object existing.
        GameObject firepit_root = GameObject.Find("FirePit");
        Transform firecamp_object = (firepit_root != null) ? firepit_root.transform.FindChild("FireCamp") : null;

        if (firecamp_object != null)
        {
            firecamp_object.gameObject.SetActive(false); // for light bloom
        }

        if (mFirePitObject != null)
        {
            // mFirePitObject is cleared here, so the werewolves fall back to the base behaviour.
            GameManager.Instance.DestroyObject(mFirePitObject);
            mFirePitObject = null;
        }
    }

    // State enums
    private enum eWerewolfState
    {
        /// <summary>
        /// None and Count are never assigned by this class and land in FixedUpdate's default
        /// branch.
        /// </summary>
        None = 0,
        Attack,
        Patrol,
        Wait,
        Count
    };
};





//////////////////////////////////////////////////////////////////////////
// Class: FirePitObject
//
class FirePitObject : SceneObject
{
    // Constructor / Destructor
    public FirePitObject(GameObject effect_object, Vector3 position) : base(effect_object, GameManager.eElementType.None)
    {
        // The flames sit 0.3 units below the FirePit root and are scaled up three times.
        mOwner.transform.position = position - (Vector3.up * 0.3F);
        mOwner.transform.localScale = new Vector3(3.0F, 3.0F, 3.0F);
        // Starting at 15 against the 10-second full-size limit keeps the pit at full size for
        // about 5 seconds, then it shrinks in a straight line.
        mFirePitTimer = 15.0F; // hard-coded 15 second timer, just enough so the bulk of the wolves will spawn

        SetFireScale(kMaxFirePitScale);

        // Holds fire projectiles that have already added fuel, so none is counted twice.
        mProjectileList = new List<SceneObject>();
    }

    // Private Constants
    private const float kFireDuration = 10.0F; // time till it dies out by itself
    private const float kMaxFirePitScale = 2.25F;
    private const float kFirePitDistance = 1.0F;

    // Private Variables
    private float                   mFirePitTimer; // how long till it goes out
    private List<SceneObject>       mProjectileList; // list of projectiles currently effecting us
    
    // Methods
    public float GetFireScale()
    {
        // At 10 seconds of fuel or more it is 2.25; at 4 seconds it is 2.25 * 0.4 = 0.9; at 0 it
        // is 0.
        float   actual_scale = ((mFirePitTimer >= kFireDuration) ? kMaxFirePitScale : (kMaxFirePitScale * (mFirePitTimer / kFireDuration)));

        return (actual_scale);
    }
    /// <summary>
    /// The core takes the full scale and the smoke and distortion half of it. The Particles child
    /// only switches between 0 and 0.1.
    /// </summary>
    public void SetFireScale(float scale)
    {
        // can be called during level transition to destroyed object

        if (mOwner == null)
            return;

        // adjust particle effects
        if (scale == 0.0F)
        {
            Transform           particles_object = mOwner.transform.FindChild("Particles");
            ParticleSystem      particles = (particles_object != null) ? particles_object.GetComponent<ParticleSystem>() : null;

            particles.startSize = 0.0F;
        }
        else
        {
            Transform           particles_object = mOwner.transform.FindChild("Particles");
            ParticleSystem      particles = (particles_object != null) ? particles_object.GetComponent<ParticleSystem>() : null;

            particles.startSize = 0.1F;
        }


        // Each child is looked up by name every call, and a missing child or particle system is
        // skipped.
        Transform           core_object = mOwner.transform.FindChild("Core");
        ParticleSystem      core = (core_object != null) ? core_object.GetComponent<ParticleSystem>() : null;

        if (core != null)
            core.startSize = scale;


        Transform back_object = mOwner.transform.FindChild("SmokeBack");
        ParticleSystem back = (back_object != null) ? back_object.GetComponent<ParticleSystem>() : null;

        if (back != null)
            back.startSize = (scale * 0.5F);

        Transform         front_object = mOwner.transform.FindChild("SmokeFront");
        ParticleSystem    front = (front_object != null) ? front_object.GetComponent<ParticleSystem>() : null;

        if (front != null)
            front.startSize = (scale * 0.5F);


        Transform         distortion_object = mOwner.transform.FindChild("Distortion");
        ParticleSystem    distortion = (distortion_object != null) ? distortion_object.GetComponent<ParticleSystem>() : null;

        if (distortion != null)
            distortion.startSize = (scale * 0.5F);
    }
    /// <summary>
    /// Runs each tick: prunes stale projectiles, takes fuel from at most one new fire projectile,
    /// burns down, then updates the flames.
    /// </summary>
    public override void FixedUpdate()
    {
        //
        // purge objects
        //
        List<SceneObject> delete_list = new List<SceneObject>();
        foreach (SceneObject scene_object in mProjectileList)
        {
            // Projectiles queued for deletion or gone from the manager's list are dropped, so the
            // list doesn't keep them after they are gone.
            if (GameManager.Instance.mDeleteObjectList.Contains(scene_object) || !GameManager.Instance.mProjectileList.Contains(scene_object))
                delete_list.Add(scene_object);
        }
        // Removal happens after the scan because changing a list while a foreach runs over it
        // throws.
        while (delete_list.Count > 0)
        {
            mProjectileList.Remove(delete_list[0]);
            delete_list.RemoveAt(0);
        }


        // check nearby projectiles
        Vector3 dpos;
        float dist_sq;
        Vector3 mypos = mOwner.transform.position;
        bool isfar;

        foreach (SceneObject projectile in GameManager.Instance.mProjectileList)
        {
            // Only fire projectiles not yet counted are considered.
            if (projectile.mElementType != GameManager.eElementType.Fire)
                continue;

            if (mProjectileList.Contains(projectile))
                continue;

            // halt if close and not already a fz
            dpos = projectile.mLastUpdatePosition - mypos;
            dist_sq = dpos.sqrMagnitude;
            // kFirePitDistance is 1, so a projectile counts once its last position is less than 1
            // unit from the pit.
            isfar = dist_sq >= (kFirePitDistance * kFirePitDistance);
            if (!isfar)
            {
                mProjectileList.Add(projectile);

                // increase our fuel!!!!
                ProjectileManager.eProjectileType               projectile_type = ((GameObjectDefaultProjectile)projectile).mSpellType;
                float                                           fuel_adjust = 0.0F;

                // FireBall adds 8, FireBolt 16, FireStorm 24 and FireMeteor 32 seconds. Any other
                // fire type is still recorded but adds nothing.
                if (projectile_type == ProjectileManager.eProjectileType.FireBall)
                    fuel_adjust = 8.0F;
                else if (projectile_type == ProjectileManager.eProjectileType.FireBolt)
                    fuel_adjust = 16.0F;
                else if (projectile_type == ProjectileManager.eProjectileType.FireStorm)
                    fuel_adjust = 24.0F;
                else if (projectile_type == ProjectileManager.eProjectileType.FireMeteor)
                    fuel_adjust = 32.0F;

                mFirePitTimer += fuel_adjust;
                // Only one new projectile is taken per tick, and any others are picked up on later
                // ticks.
                break;
            }
        }


        // Example: a FireBall at 4 seconds gives 12, so the pit is back to full size for about 2
        // seconds. The timer can't go below 0.
        mFirePitTimer = Mathf.Max(0.0F, (mFirePitTimer - Time.deltaTime));
        SetFireScale(GetFireScale());

        base.FixedUpdate();
    }
};
