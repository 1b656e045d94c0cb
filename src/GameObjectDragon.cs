/*
 * Drives a boss creature built on the bird behavior as a state machine run from FixedUpdate. It
 * sleeps, wakes, takes off along a Bezier path built from its current position, merges onto the
 * CircleDragon0 loop, leaves the loop at a zone-dependent point to land, then throws five
 * fireballs at the avatar. After that volley it either takes off again from the center or, from a
 * side zone, fights through the base ground behavior until OnDamage sees a fifth of max health
 * lost, which starts a side-to-center take-off and two bat spawns. Damage only lands while
 * grounded and grows with the count of fireballs the player destroyed, a static counter shared
 * with NotifyDragonProjectileDestroyed. UpdateDragonProjectiles runs every tick to hit the player
 * with fireballs that come close and to drop finished ones from the game lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectDragon : GameObjectBird
{
    /// <summary>
    /// Seconds between fireballs while grounded, and also the wait before the first fireball after
    /// a normal landing.
    /// </summary>
    public const float kFireballDelay = 4.25f;
    /// <summary>
    /// Grounded walk speed multiplier applied on landing: with the initial speed of 6 this gives
    /// 2.7, and take-off restores the full speed.
    /// </summary>
    private const float kWalkSpeedScalar = 0.45f;
    /// <summary>
    /// When true, the wake-up zone is always Right, the first fireball fires at once, a single
    /// taunt plays after landing, and fireballs aim 3 units short instead of 0.9.
    /// </summary>
    public bool kDebugVideoCapture = false;
    /// <summary>
    /// One-shot flag for that capture-mode taunt, cleared once it plays.
    /// </summary>
    public bool mDebugVideoPlayTaunt = true;

    /// <summary>
    /// Boss phase driven by FixedUpdate and OnDamage, kept alongside the base class mState, which
    /// is set to OnGround or InFlight to match.
    /// </summary>
    private enum eDragonState
    {
        None = 0,
        WakeUp,
        OnGround,
        TakeOff,
        InFlight,
        Land,
        ToGround,
        Attack,
        Dead,
    }
    private eDragonState mDragonState = eDragonState.None;

    /// <summary>
    /// Where the dragon lands next: Left and Right are side landing spots reached from the loop,
    /// and Center is used after a mid-fight take-off.
    /// </summary>
    private enum eDragonZone
    {
        Center = 0,
        Left,
        Right,
    }
    private eDragonZone mDragonZone = eDragonZone.Center;

    /// <summary>
    /// Walk speed captured in the constructor; take-off restores mWalkSpeed to it and landing
    /// scales it by kWalkSpeedScalar.
    /// </summary>
    private float mInitialWalkSpeed = 0f;
    /// <summary>
    /// Selects ground or air animation names and gates whether OnDamage applies any damage.
    /// </summary>
    private bool mIsOnGround = false;
    /// <summary>
    /// Fireballs left in the current grounded volley; set to 5 on landing.
    /// </summary>
    private int mFireballCount = 0;
    private float mFireballTimer = 0f;
    /// <summary>
    /// Element of the previous fireball, used to pick the next one so the types rotate.
    /// </summary>
    private GameManager.eElementType mLastFireballType = GameManager.eElementType.Fire;
    /// <summary>
    /// Static, so every dragon instance shares it; counts fireballs destroyed since the last
    /// landing and raises the damage the dragon takes in OnDamage.
    /// </summary>
    public static int mFireballDestroyedCount = 0;
    /// <summary>
    /// Countdown for the initial sleep, 5 s from the constructor; OnDamage zeroes it to wake the
    /// dragon early.
    /// </summary>
    private float mStateTimer = 0f;
    /// <summary>
    /// True only until the first WakeUp to TakeOff transition, so the take-off taunt plays once per
    /// dragon.
    /// </summary>
    private bool mTakeOffPlayTaunt = true;
    /// <summary>
    /// Requests the take-off animation on the first tick after the taunt ends.
    /// </summary>
    private bool mTakeOffPlayAnim = false;
    /// <summary>
    /// Direction around CircleDragon0: true when taking off toward the Right zone, which flies the
    /// loop with mFlightDirection -1 and picks DragonCenterLeftLand for a center landing.
    /// </summary>
    private bool mCenterPathClockwise = false;
    /// <summary>
    /// Fireballs this dragon launched and still tracks; UpdateDragonProjectiles prunes the list.
    /// </summary>
    private List<SceneObject> mDragonProjectiles = null;

    /// <summary>
    /// Health recorded on entering Attack; OnDamage triggers a take-off once health falls 20% of
    /// max below it.
    /// </summary>
    private float mTakeOffHealthThreshold = 0f;
    /// <summary>
    /// Bats still to spawn during take-off flight, one per 1.5 s.
    /// </summary>
    private int mSpawnBatCount = 0;
    private float mSpawnBatTimer = 0f;

    /// <summary>
    /// Sound pools returned by the audio list overrides and preloaded in LoadCreatureAudio.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioIdleList =
        new AudioManager.eAudioID[] { AudioManager.eAudioID.Dragon_Idle1, AudioManager.eAudioID.Dragon_Idle2, AudioManager.eAudioID.Dragon_Idle3, AudioManager.eAudioID.Dragon_Idle4 };
    public static AudioManager.eAudioID[] mAudioTauntList =
        new AudioManager.eAudioID[] { AudioManager.eAudioID.Dragon_Taunt1, AudioManager.eAudioID.Dragon_Taunt2, AudioManager.eAudioID.Dragon_Taunt3, AudioManager.eAudioID.Dragon_Taunt4 };
    public static AudioManager.eAudioID[] mAudioAttackList =
        new AudioManager.eAudioID[] { AudioManager.eAudioID.Dragon_Attack1, AudioManager.eAudioID.Dragon_Attack2, AudioManager.eAudioID.Dragon_Attack3, AudioManager.eAudioID.Dragon_Attack4 };
    public static AudioManager.eAudioID[] mAudioHitList =
        new AudioManager.eAudioID[] { AudioManager.eAudioID.Dragon_GetHit1, AudioManager.eAudioID.Dragon_GetHit2, AudioManager.eAudioID.Dragon_GetHit3, AudioManager.eAudioID.Dragon_GetHit4 };
    public static AudioManager.eAudioID[] mAudioDeathList =
        new AudioManager.eAudioID[] { AudioManager.eAudioID.Dragon_Die1, AudioManager.eAudioID.Dragon_Die2, AudioManager.eAudioID.Dragon_Die3, AudioManager.eAudioID.Dragon_Die4 };

    /// <summary>
    /// Starts asleep, facing the avatar, when GameLevelIsActive returns true; otherwise it starts
    /// directly in OnGround with no fireballs queued and zone Center, so the first OnGround tick
    /// that passes the animation checks sends it into a take-off.
    /// </summary>
    public GameObjectDragon(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
        // Clears the element passed to the base constructor.
        mElementType = GameManager.eElementType.None;

        // mIsOnGround is still false here, so GetAnimAttack resolves to the in-flight fireball
        // animation.
        if(mOwner.GetComponent<Animation>()[GetAnimAttack] != null)
			mOwner.GetComponent<Animation>()[GetAnimAttack].speed = 1f;

        mDragonProjectiles = new List<SceneObject>();
        
        bool is_active = false;
        if (GameManager.Instance.GameLevelIsActive(out is_active))
        {
            mDragonState = eDragonState.None;
            mOwner.transform.rotation = Quaternion.LookRotation((MainGameCamera.AvatarGetPosition() - mOwner.transform.position).normalized);
            PlayAnimation("4legDead_Asleep_Idle");
        }
        else
        {
            mDragonState = eDragonState.OnGround;
        }

        // Path durations below are curve length divided by this speed.
        mWalkSpeed = 6f;
        mInitialWalkSpeed = mWalkSpeed;
        mIsOnGround = true;
        mState = eBirdState.OnGround;
        // Sleep time before the dragon wakes on its own.
        mStateTimer = 5f;
        mDragonZone = eDragonZone.Center;
        mTakeOffPlayTaunt = true;
        mAudioFlapRequestTime = 1f;

        SetCreatureWalkSpeed(GameManager.eCreatureType.VampireBat, 0.5f, 1.03f, 0.75f);
    }

    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Dragon; } }
    public override bool HasGroundAttacks { get { return true; } }

    /// <summary>
    /// Each animation name has a ground and an air variant chosen by mIsOnGround; run and jump have
    /// no air variant and return empty.
    /// </summary>
    public override string GetAnimIdle { get { return mIsOnGround ? "4legIdle" : "flyNormal"; } }
    public override string GetAnimWalk { get { return mIsOnGround ? "4legWalk" : "flyNormal"; } }
    public override string GetAnimRun { get { return mIsOnGround ? "4LegRun" : string.Empty; } }
    public override string GetAnimJump { get { return string.Empty; } }
    public override string GetAnimTaunt { get { return mIsOnGround ? "4legConcentratedFlameThrowerAttack" : "InAirAttackPosFlameThrower"; } }
    public override string GetAnimHit { get { return mIsOnGround ? "4legGotInjuredFront" : "inAirNormalFrontImpact"; } }
    public override string GetAnimAttack { get { return mIsOnGround ? "4legThrowFireball" : "flyNormalThrowFireball"; } }
    public override string GetAnimDeath { get { return mIsOnGround ? "4legDeath_GoAsleep" : "4legDeath_GoAsleep"; } }

    /// <summary>
    /// These checks test both variants regardless of mIsOnGround, so an animation started on the
    /// ground still counts after take-off.
    /// </summary>
    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("4legIdle") || mOwner.GetComponent<Animation>().IsPlaying("flyNormal"); } }
    public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("4legWalk") || mOwner.GetComponent<Animation>().IsPlaying("flyNormal"); } }
    public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("4LegRun"); } }
    public override bool IsPlayingAnimJump { get { return false; } }
    public override bool IsPlayingAnimTaunt { get { return mOwner.GetComponent<Animation>().IsPlaying("4legConcentratedFlameThrowerAttack") || mOwner.GetComponent<Animation>().IsPlaying("InAirAttackPosFlameThrower"); } }
    public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("4legGotInjuredFront") || mOwner.GetComponent<Animation>().IsPlaying("inAirNormalFrontImpact"); } }
    public override bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("4legThrowFireball") || mOwner.GetComponent<Animation>().IsPlaying("flyNormalThrowFireball"); } }
    public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("4legDeath_GoAsleep"); } }
    
    public override string GetAnimFly { get { return "flyNormal"; } }
    public override string GetAnimDeathFall { get { return "swoopPosToFall"; } }
    public override string GetAnimFalling { get { return "fall"; } }
    public override string GetAnimFallHitGround { get { return "death_hitTheGround"; } }
    public override string GetAnimSoar { get { return "glideNormal"; } }
    public override string GetAnimTakeOff { get { return "goInAirNormal"; } }

    public override bool IsPlayingAnimDeathFall { get { return mOwner.GetComponent<Animation>().IsPlaying("swoopPosToFall"); } }
    public override bool IsPlayingAnimFalling { get { return mOwner.GetComponent<Animation>().IsPlaying("fall"); } }
    public override bool IsPlayingAnimFallHitGround { get { return mOwner.GetComponent<Animation>().IsPlaying("death_hitTheGround"); } }
    public override bool IsPlayingAnimSoar { get { return mOwner.GetComponent<Animation>().IsPlaying("glideNormal"); } }
    public override bool IsPlayingAnimTakeOff { get { return mOwner.GetComponent<Animation>().IsPlaying("goInAirNormal"); } }


    public override AudioManager.eAudioID[] kAudioIdleList { get { return GameObjectDragon.mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList { get { return GameObjectDragon.mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList { get { return GameObjectDragon.mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return GameObjectDragon.mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return GameObjectDragon.mAudioDeathList; } }

    public static void LoadCreatureAudio()
    {
        // Dragon sounds load once per creature type; the bat sounds are requested regardless
        // because the dragon spawns bats mid-fight.
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Dragon))
        {
            List<AudioManager.eAudioID> load_list = new List<AudioManager.eAudioID>();
            load_list.AddRange(GameObjectDragon.mAudioIdleList);
            load_list.AddRange(GameObjectDragon.mAudioTauntList);
            load_list.AddRange(GameObjectDragon.mAudioAttackList);
            load_list.AddRange(GameObjectDragon.mAudioHitList);
            load_list.AddRange(GameObjectDragon.mAudioDeathList);
            load_list.Add(AudioManager.eAudioID.Dragon_Flap);

            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Dragon, load_list);
        }

        GameObjectVampireBat.LoadCreatureAudio();
    }

    public override AudioManager.eAudioID GetAudioFlap(out float min_vol, out float max_vol)
    {
        min_vol = 0.75f;  max_vol = 1f;
        return AudioManager.eAudioID.Dragon_Flap;
    }

    // Phyiscs
    public override float kNormalizedScale { get { return 0.15f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(2.5f, 2.5f, 6f); } }
    public override float kAnimationDefaultSpeed { get { return 1f; } }

    // Behavior
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    /// <summary>
    /// Behavior switches read by the base class: no jump attack, decoy, steering, knockback or
    /// tilt, and the dragon is kept when its path ends.
    /// </summary>
    public override bool kAllowJumpAttack { get { return false; } }
    public override bool kAllowAttackDecoy { get { return false; } }
    public override float kTauntAfterDamage { get { return 0f; } }
    public override bool kDisableRunPast { get { return true; } }
    public override bool kAllowSteering { get { return false; } }
    public override bool kDisableKnockback { get { return true; } }
    public override float kMaxTilt { get { return 0f; } }
    public override float kMaxGroundNormalTilt { get { return 0f; } }
    public override bool DeleteOnPathEnd { get { return false; } }


    /// <summary>
    /// Runs one tick of the boss state machine; each branch decides whether base.FixedUpdate runs,
    /// and the flight branches read mFlightPathElapsed after that call to track progress along
    /// mFlightPath.
    /// </summary>
    public override void FixedUpdate()
    {
        // In the briefing room or once dead, the base class alone drives the creature.
        if (mBriefingRoomState != BriefingRoomObject.eCreatureState.None || IsDead)
        {
            base.FixedUpdate();
            return;
        }

        // Projectile checks run every tick in every phase, so fireballs already in flight can
        // still hit after the dragon takes off.
        UpdateAudioIdle();
        UpdateDragonProjectiles();

        // Animate dragon
        if (mDragonState == eDragonState.None)
        {
            // Wait until we can initialize to hopefully know where Mia is
            if (mStateTimer > 0f && !mOwner.GetComponent<Animation>().IsPlaying("4legDead_Asleep_Idle"))
            {
                // Restarts the sleeping loop and idle sound whenever they stop while the timer
                // still runs.
                PlayAnimation("4legDead_Asleep_Idle");
                mAudioIdleRequestID = AudioManager.PlayEffect(GetAudioIdle);
            }
            mStateTimer -= Time.deltaTime;

            // On waking, the side to land on is chosen 50/50 between Left and Right, and the
            // take-off path is built now while the wake-up animation plays.
            if (mStateTimer <= 0f)
            {
                PlayAnimation("4leg_Revive_WakeUp");
                AudioManager.PlayEffect(GetAudioAttack);

                mDragonState = eDragonState.WakeUp;

                mTakeOffPlayTaunt = true;

                if (kDebugVideoCapture)
                {
                    mDragonZone = eDragonZone.Right;
                }
                else
                {
                    if (Random.Range(0, 100) < 50)
                    {
                        mDragonZone = eDragonZone.Left;
                    }
                    else
                    {
                        mDragonZone = eDragonZone.Right;
                    }
                }

                // Take off immediately
                InitializeCenterTakeOff();
            }
        }
        else if (mDragonState == eDragonState.WakeUp)
        {
            // Waits for both the wake-up and hit animations to finish; a mid-fight return to
            // WakeUp has no wake-up animation playing, so it passes through once any hit animation
            // ends.
            if (!mOwner.GetComponent<Animation>().IsPlaying("4leg_Revive_WakeUp")
                && !IsPlayingAnimHit)
            {
                mDragonState = eDragonState.TakeOff;

                if (mTakeOffPlayTaunt)
                {
                    PlayAnimation(GetAnimTaunt);
                    AudioManager.PlayEffect(GetAudioTaunt);
                }
                mTakeOffPlayAnim = true;
                mTakeOffPlayTaunt = false;
            }
        }
        else if (mDragonState == eDragonState.TakeOff)
        {
            // Horizontal direction to the avatar, used to face it before flying and as the start
            // of the facing blend.
            Vector3 desired_forward = MainGameCamera.AvatarGetPosition() - mOwner.transform.position;
            desired_forward.y = 0f;
            desired_forward.Normalize();

            // Snaps to face the avatar only before any path progress, which covers the taunt.
            if (mFlightPathElapsed == 0)
            {
                mOwner.transform.rotation = Quaternion.LookRotation(desired_forward);
            }

            // UpdateBuffs runs here every tick, including while the taunt holds off
            // base.FixedUpdate.
            UpdateBuffs();

            // Flight starts only after the taunt ends; with no taunt it starts on the same tick.
            if (!IsPlayingAnimTaunt)
            {
                mState = eBirdState.InFlight;

                if (mTakeOffPlayAnim)
                {
                    mTakeOffPlayAnim = false;
                    PlayAnimation(GetAnimTakeOff);
                }
                mIsOnGround = false;
                // Restores full flight speed, undoing the grounded kWalkSpeedScalar.
                mWalkSpeed = mInitialWalkSpeed;

                base.FixedUpdate();

                // Handle spawning bats (tricky because parent class moving)
                if (mSpawnBatCount > 0)
                {
                    // The bat timer only counts down during this flying part of TakeOff, so bats
                    // not spawned by the end of one take-off wait for the next one.
                    mSpawnBatTimer -= Time.deltaTime;
                    if (mSpawnBatTimer <= 0f)
                    {
                        SpawnVampireBat();

                        mSpawnBatCount--;
                        mSpawnBatTimer = 1.5f;
                    }
                }

                // Progress along the take-off path as a fraction of its duration.
                float lerp_t = mFlightPathElapsed / mFlightPathDuration;

                if (lerp_t < 0.15f)
                {
                    // At first do a smooth transition towards flying
                    float lerp_t_scalar = Mathf.Min(1f, (lerp_t / 0.15f));
                    // Squared ease: at lerp_t 0.075 the scalar is 0.5 squared, which is 0.25, so
                    // facing is 75% toward the avatar and 25% along the current forward.
                    lerp_t_scalar *= lerp_t_scalar;

                    Vector3 lerp_forward = (1f - lerp_t_scalar) * desired_forward + lerp_t_scalar * mOwner.transform.forward;
                    mOwner.transform.rotation = Quaternion.LookRotation(lerp_forward);
                }
                else if (lerp_t >= 0.85f)
                {
                    // At the end smoothly merge in with circle path
                    BezierPathManager.BezierPath curve = BezierPathManager.GetCurve("CircleDragon0");
                    // Closest parameter on the loop to the current position, recomputed every tick
                    // as the dragon moves.
                    float path_t = curve.GetClosestTPosition(mOwner.transform.position);

                    Vector3 position, direction ;
                    curve.GetPositionDirection(path_t, out position, out direction);

                    // Clockwise travel runs the loop backward, so its tangent is flipped.
                    if (mCenterPathClockwise)
                    {
                        direction *= -1f;
                    }

                    // The same squared ease applies over the last 15%: at lerp_t 0.925 the scalar
                    // is 0.25, pulling position and facing a quarter of the way onto the loop that
                    // tick, and fully onto it at lerp_t 1.
                    float lerp_t_scalar = Mathf.Min(1f, (lerp_t - 0.85f) / 0.15f);
                    lerp_t_scalar *= lerp_t_scalar;

                    Vector3 lerp_position = (1f - lerp_t_scalar) * mOwner.transform.position + lerp_t_scalar * position;
                    Vector3 lerp_forward = (1f - lerp_t_scalar) * mOwner.transform.forward + lerp_t_scalar * direction;
                    mOwner.transform.position = lerp_position;
                    mOwner.transform.rotation = Quaternion.LookRotation(lerp_forward);
                    NotifyUpdatePosition(mOwner.transform.position);

                    // Hands over to the loop at the matching point: duration is the loop length
                    // over speed and elapsed is path_t times that, so a path_t of 0.4 on a 20 s
                    // loop starts at 8 s.
                    if (lerp_t >= 1f)
                    {
                        mFlightPath = BezierPathManager.GetCurve("CircleDragon0");
                        mFlightPathDuration = mFlightPath.mLength / mWalkSpeed;
                        mFlightPathElapsed = path_t * mFlightPathDuration;
                        mFlightDirection = mCenterPathClockwise ? -1f : 1f;
                        mDragonState = eDragonState.InFlight;
                    }
                }
            }
        }
        else if (mDragonState == eDragonState.InFlight)
        {
            base.FixedUpdate();

            // Position on the loop as a fraction; each zone leaves the loop at its own threshold,
            // and if the entry point already lies past that threshold, landing starts on the next
            // tick.
            float lerp_t = mFlightPathElapsed / mFlightPathDuration;

            // See if I've reached the landing zone
            if (mDragonZone == eDragonZone.Left)
            {
                // Left is always flown counterclockwise, so elapsed rises and the dragon lands
                // once it passes halfway.
                if (lerp_t > 0.5f)
                {
                    InitializeLanding();
                }
            }
            else if (mDragonZone == eDragonZone.Right)
            {
                // Note: this is flying backwards
                if (lerp_t < 0.5f)
                {
                    InitializeLanding();
                }
            }
            else // (mDragonZone == eDragonZone.Center)
            {
                // For a center landing the threshold depends on travel direction: clockwise leaves
                // below 0.75, counterclockwise above 0.25.
                if (mCenterPathClockwise && lerp_t < 0.75f)
                {
                    InitializeLanding();
                }
                else if (!mCenterPathClockwise && lerp_t > 0.25f)
                {
                    InitializeLanding();
                }
            }
        }
        else if (mDragonState == eDragonState.Land)
        {
            base.FixedUpdate();

            float lerp_t = mFlightPathElapsed / mFlightPathDuration;

            // Landing spot is the final control point of the landing path, dropped to the ground.
            Vector3 position = mFlightPath.mControlPoints[3];
            GameManager.GetGroundPosition(ref position);
			
            Vector3 desired_forward = MainGameCamera.AvatarGetPosition() - mOwner.transform.position;
            desired_forward.y = 0f;
            desired_forward.Normalize();

            if (lerp_t > 0.7f)
            {
                // Linear blend over the last 30%: at lerp_t 0.85 the factor is 0.5, halfway from
                // the current position to the landing spot and from the path forward to facing the
                // avatar.
                float adjust_lerp_t = (lerp_t - 0.7f) / 0.3f;

                Vector3 lerp_position = (1f - adjust_lerp_t) * mOwner.transform.position + adjust_lerp_t * position;
                Vector3 lerp_forward = (1f - adjust_lerp_t) * mOwner.transform.forward + adjust_lerp_t * desired_forward;
                mOwner.transform.position = lerp_position;
                mOwner.transform.rotation = Quaternion.LookRotation(lerp_forward);
                NotifyUpdatePosition(mOwner.transform.position);
            }

            // Landing completes at 99% of the path and resets the volley: 5 fireballs, the first
            // after kFireballDelay (at once in capture mode), and a cleared destroyed count for
            // the damage bonus.
            if (lerp_t >= 0.99f)
            {
                mState = eBirdState.OnGround;
                mDragonState = eDragonState.OnGround;
                mIsOnGround = true;
                mWalkSpeed = mInitialWalkSpeed * kWalkSpeedScalar;

                UpdateOrientToGround(true);

                mTauntTimer = 0f;
                mFireballCount = 5;
                if (kDebugVideoCapture)
                {
                    mFireballTimer = 0;
                }
                else
                {
                    mFireballTimer = GameObjectDragon.kFireballDelay;
                }
                mFireballDestroyedCount = 0;

                PlayAnimation("glidePosToLanding");
            }
        }
        else if (mDragonState == eDragonState.OnGround)
        {
            Vector3 desired_forward = MainGameCamera.AvatarGetPosition() - mOwner.transform.position;
            desired_forward.y = 0f;
            desired_forward.Normalize();

            // Grounded, the dragon always faces the avatar horizontally; base.FixedUpdate is not
            // run here while fireballs remain.
            mOwner.transform.rotation = Quaternion.LookRotation(desired_forward);

            UpdateBuffs();

            // Always taunt at start so we have opportunity to tell player where fireballs will be going
            if (kDebugVideoCapture)
            {
                if (!mOwner.GetComponent<Animation>().IsPlaying("glidePosToLanding")
                    && mDebugVideoPlayTaunt)
                {
                    mDebugVideoPlayTaunt = false;

                    PlayAnimation(GetAnimTaunt);
                    AudioManager.PlayEffect(GetAudioTaunt);
                }
            }

            float cur_anim_time = -1f;
            bool is_taunting = IsPlayingAnim(GetAnimTaunt, ref cur_anim_time);

            // The volley pauses during attack or hit animations and during the first second of a
            // taunt.
            if (!IsPlayingAnimAttack
                && !IsPlayingAnimHit
                && (!is_taunting || cur_anim_time > 1f)) // Let taunt complete fully by accumulating damage
            {
                // Waits out the throw and landing animations before counting down.
                if (mOwner.GetComponent<Animation>().IsPlaying("4legThrowFireball")
                    || mOwner.GetComponent<Animation>().IsPlaying("glidePosToLanding"))
                {
                    // Finishing animation, do nothing
                }
                else if(mFireballCount > 0)
                {
                    NotifyUpdatePosition(mOwner.transform.position);

                    // The fireball timer only runs while no blocking animation plays.
                    mFireballTimer -= Time.deltaTime;
                    if (mFireballTimer <= 0)
                    {
                        mFireballCount--;
                        mFireballTimer = GameObjectDragon.kFireballDelay;

                        PlayAnimation("4legThrowFireball");
                        AudioManager.PlayEffect(GetAudioAttack);

                        // Launch point ahead of and above the dragon, scaled by its hit box: 1.25
                        // times its depth forward and 1.5 times its height up.
                        Vector3 from = mOwner.transform.position;
                        from += mOwner.transform.forward * mHitBox.z * 1.25f;
                        from += Vector3.up * mHitBox.y * 1.5f;
                        
                        // Target is the avatar position at spell height, later pulled back
                        // horizontally toward the launch point so the fireball stops short.
                        Vector3 to = MainGameCamera.AvatarGetPosition();
                        Vector3 to_spell = MainGameCamera.AvatarGetSpellPosition();
                        to.y = to_spell.y;
                        
                        Vector3 direction = (to - from);
                        direction.y = 0f;
                        direction.Normalize();

                        // HACK - Shorten to make smaller
                        if (kDebugVideoCapture)
                        {
                            to -= direction * 3f;
                        }
                        else
                        {
                            to -= direction * 0.9f;
                        }

                        GameManager.eElementType type;
                        int rand = Random.Range(0, 100);
                        // mFireballCount was just decremented from 5, so 4 marks the first throw
                        // of a volley.
                        if (mFireballCount == 4)
                        {
                            type = GameManager.eElementType.Fire; // Always start with fire
                        }
                        else if (rand < 50)
                        {
                            // Picks the next type by index: this branch steps one ahead of the
                            // last type and the other branch two ahead, for underlying values 1 to
                            // 3; from 1 this gives 2 or 3, and from 3 it gives 1 or 2, so a type
                            // never follows itself.
                            type = (GameManager.eElementType)(1 + ((int)mLastFireballType % 3)); // 33% each
                        }
                        else
                        {
                            type = (GameManager.eElementType)(1 + (((int)mLastFireballType + 1) % 3)); // Advanced cycle
                        }
                        mLastFireballType = type;

                        // The projectile joins the scene and the target list, and this dragon
                        // tracks it for proximity hits.
                        SceneObject projectile = ProjectileManager.CreateDragonProjectile(type, from, to, 0.4f);
                        if (projectile != null)
                        {
                            GameManager.Instance.AddNewSceneObject(projectile);
                            GameManager.Instance.mTargetList.Add(projectile);

                            // Slow down speed
                            EffectSettings settings = projectile.mOwner.GetComponent<EffectSettings>();
                            if (settings)
                            {
                                // Halves the effect's travel speed when an EffectSettings
                                // component is present.
                                settings.MoveSpeed *= 0.5f;
                            }

                            mDragonProjectiles.Add(projectile);
                        }
                    }
                    else if (!IsPlayingAnimIdle)
                    {
                        // Between throws, the dragon falls back to the idle animation.
                        PlayAnimation(GetAnimIdle);
                    }
                }
                else
                {
                    // Should never be able to attack but if we are just update
                    base.FixedUpdate();
                    // Take off somewhere
                    if (mDragonZone == eDragonZone.Center)
                    {
                        // After a center-zone volley the dragon takes off again toward a random
                        // side; WakeUp passes straight to TakeOff and, with mTakeOffPlayTaunt
                        // already false, no taunt plays.
                        mDragonState = eDragonState.WakeUp;

                        // Go back to side
                        if (UnityEngine.Random.Range(0, 100) < 50)
                        {
                            mDragonZone = eDragonZone.Left;
                        }
                        else
                        {
                            mDragonZone = eDragonZone.Right;
                        }

                        InitializeCenterTakeOff();
                    }
                    else
                    {
                        // From a side zone it switches to ground combat, and the current health
                        // becomes the reference for the 20% take-off check in OnDamage.
                        mTakeOffHealthThreshold = Health;
                        mDragonState = eDragonState.Attack;
                    }

                }
            }
        }
        else if (mDragonState == eDragonState.Attack)
        {
            // Ground combat is entirely the base class behavior until OnDamage starts a take-off.
            base.FixedUpdate();
        }
    }

    /// <summary>
    /// Called for each destroyed dragon fireball; raises the shared damage bonus and rewards the
    /// player 15% of the level base focus.
    /// </summary>
    public static void NotifyDragonProjectileDestroyed()
    {
        mFireballDestroyedCount++;

        float focus_reward = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel) * 0.15f;
        GameManager.Instance.NotifyPlayerReward(focus_reward);
    }

    // Virtuals
    public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
    {
        // Damage first wakes a sleeping dragon by zeroing its timer; airborne hits are ignored and
        // return 0, and grounded hits are scaled by 0.5 plus 0.05 per destroyed fireball.
        if (mDragonState == eDragonState.None)
        {
            // Wakes up early
            mStateTimer = 0f;
        }

        // Can only hurt dragon when on ground (like Ground Troll)
        if (!mIsOnGround)
            return 0f;

        // Scale damage for sections taken offscreen
        damage *= 0.5f + (mFireballDestroyedCount * 0.05f);

        // Example: 6 destroyed fireballs scale damage by 0.8, and 10 restore full damage.
        damage = base.OnDamage(damage_type, damage, no_sound, no_sound);

        // Handle death caused specifically by projectiles
        if (IsDead)
        {
            // A killing hit skips the take-off check.
            return damage;
        }

        // Handle sequencing
        float max_health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, mIsHero: true) * CampaignScale;
        float take_off_threshold = mTakeOffHealthThreshold - (max_health * 0.2f);
        // Only the Attack phase can trigger this; InitializeTakeOff runs before the zone is reset
        // to Center, so it still picks its curve and loop direction from the old side zone.
        if (mDragonState == eDragonState.Attack && Health <= take_off_threshold)
        {
            InitializeTakeOff();

            mDragonState = eDragonState.WakeUp;
            mDragonZone = eDragonZone.Center;

            // Two bats, the first after 1.5 s of take-off flight.
            mSpawnBatCount = 2;
            mSpawnBatTimer = 1.5f;
        }

        return damage;
    }

    /// <summary>
    /// Spawns one bat at a point from the VampireBatSpawns set that lies at least 5 units
    /// horizontally from every living target, falling back to any point in the set if none qualify.
    /// </summary>
    private void SpawnVampireBat()
    {
        List<SceneObject> alive_objects = GameManager.Instance.mTargetList;
        List<Vector3> bat_spawns = SpawnWaveManager.FindSpawnPointSet("VampireBatSpawns");

        // Only spawn where no player populations are
        List<Vector3> candidates = new List<Vector3>();
        foreach (Vector3 pos_2d in bat_spawns)
        {
            bool found = false;
            foreach (SceneObject obj in alive_objects)
            {
                if (obj.IsDead)
                    continue;

                Vector3 dir = pos_2d - obj.mOwner.transform.position;
                dir.y = 0f;

                // A squared distance of 25 means a 5-unit radius, with height ignored.
                if (dir.sqrMagnitude < 25f)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                candidates.Add(pos_2d);
            }
        }

        // Just in case we're in the unlikely event that it is not possible to spawn anywhere, just pick anywhere
        Vector3 pos = (candidates.Count > 0) ? candidates[Random.Range(0, candidates.Count)] : bat_spawns[Random.Range(0, bat_spawns.Count)];

        // Move creation from air to ground
        SceneObject new_bat = ProjectileManager.CreateBlackMeteorSpawn(GameManager.eCreatureType.VampireBat, GameManager.eElementType.None, pos, 6f, 1f, 100f, mCampaignScale, null);

        // Spawn into game
        GameManager.Instance.AddNewSceneObject(new_bat);
    }

    /// <summary>
    /// Builds the landing path from the current position plus the last three control points of the
    /// zone's landing curve, so the path starts exactly where the dragon leaves the loop.
    /// </summary>
    private void InitializeLanding()
    {
        // Center picks its curve by loop direction, and a side zone picks its curve by side.
        BezierPathManager.BezierPath curve =
            (mDragonZone == eDragonZone.Center && mCenterPathClockwise) ? BezierPathManager.GetCurve("DragonCenterLeftLand") :
            (mDragonZone == eDragonZone.Center && !mCenterPathClockwise) ? BezierPathManager.GetCurve("DragonCenterRightLand") :
            (mDragonZone == eDragonZone.Left) ? BezierPathManager.GetCurve("DragonPathLeft") :
            BezierPathManager.GetCurve("DragonPathRight");

        List<Vector3> control_points = new List<Vector3>();
        control_points.Add(mOwner.transform.position);
        control_points.Add(curve.mControlPoints[1]);
        control_points.Add(curve.mControlPoints[2]);
        control_points.Add(curve.mControlPoints[3]);

        mFlightPath = new BezierPathManager.BezierPath(control_points, should_close: false);
        // Duration is length over current speed, and mFlightDirection 1 runs the new path forward
        // from 0.
        mFlightPathDuration = mFlightPath.mLength / mWalkSpeed;
        mFlightPathElapsed = 0f;
        mState = eBirdState.InFlight;
        mFlightDirection = 1f;

        mDragonState = eDragonState.Land;
    }

    /// <summary>
    /// Builds the path from the current position toward the loop, used at the first wake-up and
    /// after a center volley; heading Left uses DragonCenterFlyRight, otherwise
    /// DragonCenterFlyLeft.
    /// </summary>
    private void InitializeCenterTakeOff()
    {
        BezierPathManager.BezierPath curve =
            (mDragonZone == eDragonZone.Left) ? BezierPathManager.GetCurve("DragonCenterFlyRight") :
            BezierPathManager.GetCurve("DragonCenterFlyLeft");

        // A Right target flies the loop clockwise.
        mCenterPathClockwise = (mDragonZone == eDragonZone.Right);

        List<Vector3> control_points = new List<Vector3>();
        control_points.Add(mOwner.transform.position);
        control_points.Add(curve.mControlPoints[1]);
        control_points.Add(curve.mControlPoints[2]);
        control_points.Add(curve.mControlPoints[3]);

        mFlightPath = new BezierPathManager.BezierPath(control_points, should_close: false);
        mFlightPathDuration = mFlightPath.mLength / mWalkSpeed;
        mFlightPathElapsed = 0f;
        mFlightDirection = 1f;
    }

    /// <summary>
    /// Side-to-center take-off used by OnDamage; it reads the zone while it is still Left or Right.
    /// </summary>
    private void InitializeTakeOff()
    {
        BezierPathManager.BezierPath curve =
            (mDragonZone == eDragonZone.Left) ? BezierPathManager.GetCurve("DragonLeftToCenter") :
            BezierPathManager.GetCurve("DragonRightToCenter");

        mCenterPathClockwise = (mDragonZone == eDragonZone.Right);

        List<Vector3> control_points = new List<Vector3>();
        control_points.Add(mOwner.transform.position);
        control_points.Add(curve.mControlPoints[1]);
        control_points.Add(curve.mControlPoints[2]);
        control_points.Add(curve.mControlPoints[3]);

        mFlightPath = new BezierPathManager.BezierPath(control_points, should_close: false);
        mFlightPathDuration = mFlightPath.mLength / mWalkSpeed;
        mFlightPathElapsed = 0f;
        mFlightDirection = 1f;

        mTakeOffPlayAnim = true;
    }

    /// <summary>
    /// Prunes finished fireballs and lands a hit on the player when one comes close; removals are
    /// collected first because the tracked list can't change while it is being enumerated.
    /// </summary>
    private void UpdateDragonProjectiles()
    {
        // Check if any are close to the player so they can be pushed back
        List<SceneObject> marked_for_delete = new List<SceneObject>();

        foreach (SceneObject obj in mDragonProjectiles)
        {
            GameObjectDragonProjectile proj = (GameObjectDragonProjectile) obj;

            // Cleanup projectile from projectile shards
            if(GameManager.Instance.mDeleteObjectList.Contains(obj) || !GameManager.Instance.mProjectileList.Contains(obj) || !proj.mIsTarget)
            {
                // A projectile leaves tracking when it is queued for deletion, gone from the
                // projectile list, or no longer marked as a target.
                marked_for_delete.Add(obj);
                continue;
            }

            // In case player moves while projectile is in flight
            Vector3 to = MainGameCamera.AvatarGetPosition();
            // The aim point follows the avatar every tick, at spell height.
            Vector3 to_spell = MainGameCamera.AvatarGetSpellPosition();
            to.y = to_spell.y;

            Vector3 direction = (to - obj.mLastUpdatePosition);
            direction.y = 0f;
            direction.Normalize();

            // Mia will be moving towards them sometimes too, adjust
            to -= direction * 0.05f;

            // Coming within 3.5 units (12.25 squared) of the nudged aim point counts as a hit.
            if ((to - obj.mLastUpdatePosition).sqrMagnitude < (3.5f * 3.5f))
            {
                marked_for_delete.Add(obj);

                // Damage is 30% of the non-hero base health for the level, and the projectile is
                // marked for removal so it hits only once.
                float dragon_fireball_damage = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, mIsHero: false) * 0.3f;
                GameManager.Instance.NotifyPlayerDamage(new GameManager.CDamageEvent(obj, 0.01f, dragon_fireball_damage));

                // Expire at end of animation too since Mia always gets hit
                GameObjectDefaultProjectile def_proj = ((GameObjectDefaultProjectile)obj);
                // Caps remaining lifetime at 2.5 s; shorter lifetimes are kept.
                def_proj.mLifetime = Mathf.Min(2.5f, def_proj.mLifetime);
            }
        }

        // Removes each marked projectile from this dragon's list and, where present, from the
        // global projectile and target lists.
        while (marked_for_delete.Count > 0)
        {
            SceneObject obj = marked_for_delete[0];

            mDragonProjectiles.Remove(marked_for_delete[0]);
            marked_for_delete.RemoveAt(0);

            if (GameManager.Instance.mProjectileList.Contains(obj))
            {
                GameManager.Instance.mProjectileList.Remove(obj);
            }

            if (GameManager.Instance.mTargetList.Contains(obj))
            {
                GameManager.Instance.mTargetList.Remove(obj);
            }
        }
    }

    [ScriptFunction("InitializeDragonCampaign")]
    public static void InitializeDragonCampaign()
    {
        // Registers DragonFireBall with FireStorm and the argument 3 through AddProjectileByLevel.
        ProjectileManager.AddProjectileByLevel("DragonFireBall", "FireStorm", 3);
    }

    [ScriptFunction("OnDragonCampaignSuccess")]
    public static void OnDragonCampaignSuccess()
    {
        // First time completion
        ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
        // Announces the achievement using the current profile name.
        GameManager.AddAnnouncement(GameManager.eAnnounceType.Achievement, string.Format("{0}, Elemental Master!", profile.mName), "You have defeated the guardian of the Obsidian Lair!");

        // Unlock the boss realm
        int new_realm_unlock = ProfileManager.PlayerProfile.GetRealmUnlocked() + 1;
        // Unlocks one realm past the currently unlocked one, so each call advances it again.
        profile.SetRealmlUnlocked(new_realm_unlock);
    }
}
