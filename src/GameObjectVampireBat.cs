/*
 * Drives the vampire bat, a bird subclass with its own state machine layered over the inherited
 * bird state. It cycles from hiding on four legs, to attacking on two legs, to taking off, flying
 * a Bezier path and landing, and then back to four legs. FixedUpdate advances that cycle each
 * physics step and sets the inherited bird state to match. The one shared field mStateTimer means
 * something different in each phase. OnDamage can cut the phases short, and the landing setup
 * reads the path, duration and speed that take-off setup writes, so the two must run in that
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectVampireBat : GameObjectBird
{
    private enum eVampireBatState
    {
        None = 0,
        TwoLegs,                // walking on the ground with 2 legs
        FourLegs,               // walking on the ground with 4 legs
        TakeOff,                // taking off into air
        Flying,                 // flying in air along curve path
        Landing,                // landing on ground
        Count,
    }

    /// <summary>
    /// This state is kept apart from the inherited mState. FixedUpdate sets mState to OnGround or
    /// InFlight to match it.
    /// </summary>
    private eVampireBatState mBatState;
    /// <summary>
    /// Counts down 30 seconds in FourLegs and TwoLegs, counts down the blend time in TakeOff and
    /// Landing, and counts up in Flying. OnDamage sets it to zero to end a ground phase early.
    /// </summary>
    public float mStateTimer;

    private float mFlightBlendTime;             // blends on take off
    /// <summary>
    /// InitializeTakeOff sets this to zero, so during take-off only the heading is blended.
    /// </summary>
    private Vector3 mFlightPosOffset;
    private Vector3 mFlightDirOffset;

    /// <summary>
    /// Captured after the base constructor has set mWalkSpeed. Every speed change in the state
    /// machine is a multiple of this value.
    /// </summary>
    private float mInitialWalkSpeed;
    /// <summary>
    /// A value of -1 means no health has been recorded yet. TwoLegs records the current health on
    /// its first step, and the 20% take-off threshold in OnDamage is measured from it.
    /// </summary>
    private float mTakeOffStartHealth;
    /// <summary>
    /// Splits take-off into two steps: the first free step plays the take-off clip, and later steps
    /// blend into flight.
    /// </summary>
    private bool mTakeOffPlayedAnim;

    /// <summary>
    /// InitializeLanding sets this and the three fields below it from the flight path that
    /// InitializeTakeOff builds.
    /// </summary>
    private float mLandingBlendTime;            // blends on landing
    private float mLandingStartTime;            // when in the path to start the landing blend
    private Vector3 mLandingPosition;
    private Vector3 mLandingDirection;

    public GameObjectVampireBat(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent) :
        base(owner, element_type, scale, attack_percent)
    {
        mElementType = GameManager.eElementType.None;
        bool level_active;
        // The bat starts hiding on four legs when GameLevelIsActive returns true, and on two legs
        // otherwise. Both starts get a 30-second timer.
        if (GameManager.Instance.GameLevelIsActive(out level_active))
        {
            mBatState = eVampireBatState.FourLegs;
        }
        else
        {
            mBatState = eVampireBatState.TwoLegs;
        }
        mStateTimer = 30.0f;

        mTakeOffStartHealth = -1.0f;
        mInitialWalkSpeed = mWalkSpeed;
    }

    public static float kDamageSpeedIncrease = 1.5f;
    public static float kDamageScalar = 0.75f;
    public static float kMaxHideDuration = 15.0f;
    public static float kMinAwakeTime = 4.0f;
    public static float kBeginHidingTime = 6.0f;
    public static float kWalkAcceleration = 0.15f;

    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.VampireBat; } }

    public override bool HasGroundAttacks { get { return true; } }

    public override string GetAnimFly { get { return "fly"; } }
    public override string GetAnimDeathFall { get { return "inAirGoToFall"; } }
    public override string GetAnimFalling { get { return "falling"; } }
    public override string GetAnimFallHitGround { get { return "deathHitTheFloor"; } }
    public override string GetAnimSoar { get { return "glide"; } }

    public override bool IsPlayingAnimDeathFall { get { return mOwner.GetComponent<Animation>().IsPlaying(GetAnimDeathFall); } }
    public override bool IsPlayingAnimFalling { get { return mOwner.GetComponent<Animation>().IsPlaying(GetAnimFalling); } }
    public override bool IsPlayingAnimFallHitGround { get { return mOwner.GetComponent<Animation>().IsPlaying(GetAnimFallHitGround); } }
    public override bool IsPlayingAnimSoar { get { return mOwner.GetComponent<Animation>().IsPlaying(GetAnimSoar); } }

    /// <summary>
    /// Every state other than the two ground states returns "fly", so the take-off blend and flight
    /// play the fly clip.
    /// </summary>
    public override string GetAnimIdle
    {
        get
        {
            if (mBatState == eVampireBatState.TwoLegs)
                return "2legsIdle";
            else if (mBatState == eVampireBatState.FourLegs)
                return "4legsIdle";
            else // flying
                return "fly";
        }
    }
    public override string GetAnimWalk
    {
        get
        {
            if (mBatState == eVampireBatState.TwoLegs)
                return "2legsWalk";
            else if (mBatState == eVampireBatState.FourLegs)
                return "4legsWalk";
            else // flying
                return "fly";
        }
    }
    public override string GetAnimRun
    {
        get
        {
            if (mBatState == eVampireBatState.TwoLegs)
                return "2legsWalk";
            else if (mBatState == eVampireBatState.FourLegs)
                return "4legsWalk";
            else // flying
                return "fly";
        }
    }
    /// <summary>
    /// Every state other than TwoLegs gets the four-legs clip, including the airborne states.
    /// </summary>
    public override string GetAnimJump
    {
        get
        {
            if (mBatState == eVampireBatState.TwoLegs)
                return "2legsJump";
            else // Four Legs
                return "4legsJumpBiteAttack";
        }
    }
    public override string GetAnimTaunt
    {
        get
        {
            if (mBatState == eVampireBatState.TwoLegs)
                return "2legsRoar";
            else // Four Legs
                return "4legsRoar";
        }
    }
    public override string GetAnimHit
    {
        get
        {
            if (mBatState == eVampireBatState.TwoLegs)
                return "2legsGetHit";
            else if (mBatState == eVampireBatState.FourLegs)
                return "4legsGetHit";
            else
                return "inAirGetHit";
        }
    }
    /// <summary>
    /// The airborne states return an empty string, not a clip name.
    /// </summary>
    public override string GetAnimAttack
    {
        get
        {
            if (mBatState == eVampireBatState.TwoLegs)
                return "2legsWings2HitComboAttack";
            else if (mBatState == eVampireBatState.FourLegs)
                return "4legsWingsAttack2HitCombo";
            else
                return string.Empty;
        }
    }
    public override string GetAnimDeath
    {
        get
        {
            if (mBatState == eVampireBatState.TwoLegs)
                return "2legsDeath";
            else if (mBatState == eVampireBatState.FourLegs)
                return "4legsDeath";
            else
                return "deathHitTheFloor";
        }
    }

    /// <summary>
    /// This includes "fly", as do the walk and run checks, so all three report true while the bat
    /// is airborne.
    /// </summary>
    public override bool IsPlayingAnimIdle
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("2legsIdle") ||
                mOwner.GetComponent<Animation>().IsPlaying("4legsIdle") ||
                mOwner.GetComponent<Animation>().IsPlaying("fly");
        }
    }
    public override bool IsPlayingAnimWalk
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("2legsWalk") ||
                mOwner.GetComponent<Animation>().IsPlaying("4legsWalk") ||
                mOwner.GetComponent<Animation>().IsPlaying("fly");
        }
    }
    public override bool IsPlayingAnimRun
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("2legsWalk") ||
                mOwner.GetComponent<Animation>().IsPlaying("4legsWalk") ||
                mOwner.GetComponent<Animation>().IsPlaying("fly");
        }
    }
    public override bool IsPlayingAnimJump
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("2legsJump") ||
                mOwner.GetComponent<Animation>().IsPlaying("4legsJumpBiteAttack");
        }
    }
    public override bool IsPlayingAnimTaunt
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("2legsRoar") ||
                mOwner.GetComponent<Animation>().IsPlaying("4legsRoar");
        }
    }
    public override bool IsPlayingAnimHit
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("2legsGetHit") ||
                mOwner.GetComponent<Animation>().IsPlaying("4legsGetHit") ||
                mOwner.GetComponent<Animation>().IsPlaying("inAirGetHit");
        }
    }
    public override bool IsPlayingAnimAttack
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("2legsWings2HitComboAttack") ||
                mOwner.GetComponent<Animation>().IsPlaying("4legsWingsAttack2HitCombo");
        }
    }
    public override bool IsPlayingAnimDeath
    {
        get
        {
            return mOwner.GetComponent<Animation>().IsPlaying("2legsDeath") ||
                mOwner.GetComponent<Animation>().IsPlaying("4legsDeath") ||
                mOwner.GetComponent<Animation>().IsPlaying("deathHitTheFloor");
        }
    }

#region Audio

    public override AudioManager.eAudioID[] kAudioIdleList { get { return GameObjectVampire.mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList { get { return GameObjectVampire.mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList { get { return GameObjectVampire.mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return GameObjectVampire.mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return GameObjectVampire.mAudioDeathList; } } 

    /// <summary>
    /// Registers the 20 vampire IDs plus Monster_Flap (21 in total) under the VampireBat type. This
    /// check and the one in GameObjectVampire use different creature types, so each type loads its
    /// own list.
    /// </summary>
    public static void LoadCreatureAudio()
    {
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.VampireBat))
        {
            List<AudioManager.eAudioID> audio_list = new List<AudioManager.eAudioID>();
            audio_list.AddRange(GameObjectVampire.mAudioIdleList);
            audio_list.AddRange(GameObjectVampire.mAudioTauntList);
            audio_list.AddRange(GameObjectVampire.mAudioAttackList);
            audio_list.AddRange(GameObjectVampire.mAudioHitList);
            audio_list.AddRange(GameObjectVampire.mAudioDeathList);
            audio_list.Add(AudioManager.eAudioID.Monster_Flap);
            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.VampireBat, audio_list);
        }
    }

    /// <summary>
    /// The flap volume is given as a range from 0.25 to 0.45.
    /// </summary>
    public override AudioManager.eAudioID GetAudioFlap(out float min_vol, out float max_vol)
    {
        min_vol = 0.25f;
        max_vol = 0.45f;
        return AudioManager.eAudioID.Monster_Flap;
    }

#endregion

    public override float kNormalizedScale { get { return 0.3f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(1.25f, 0.95f, 1.65f); } }
    /// <summary>
    /// 0.3 × 0.95 = 0.285, whatever the state.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.95f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return false; } }
    public override float kTauntAfterDamage { get { return 0.0f; } }
    public override bool kDisableRunPast { get { return true; } }
    /// <summary>
    /// Knockback is off in TakeOff, Flying and Landing, and on only in the two ground states.
    /// </summary>
    public override bool kDisableKnockback
    {
        get { return mBatState != eVampireBatState.TwoLegs && mBatState != eVampireBatState.FourLegs; }
    }
    public override float kMaxTilt { get { return 0.0f; } }
    public override float kMaxGroundNormalTilt { get { return 0.0f; } }
    public override bool DeleteOnPathEnd { get { return false; } }

    /// <summary>
    /// Each step first runs or skips the inherited update, depending on the phase, and then
    /// advances the bat's own state.
    /// </summary>
    public override void FixedUpdate()
    {
        // In the briefing room, or once the bat is dead or has no health left, only the inherited
        // update runs and the bat's state stays frozen.
        if (mBriefingRoomState != BriefingRoomObject.eCreatureState.None || 
            mState == eBirdState.Dead ||
            Health <= 0.0f)
        {
            base.FixedUpdate();
            return;
        }

        switch (mBatState)
        {
            // The inherited update runs before the timer here. When the timer runs out, or
            // OnDamage has zeroed it, the bat switches to TwoLegs with double walk speed and a
            // fresh 30 seconds.
            case eVampireBatState.FourLegs:
                {
                    mState = eBirdState.OnGround;
                    base.FixedUpdate();

                    mStateTimer -= Time.deltaTime;

                    if (mStateTimer <= 0.0f)
                    {
                        mBatState = eVampireBatState.TwoLegs;
                        mWalkSpeed       = mInitialWalkSpeed * 2.0f;  // give it a boost to attack player
                        mStateTimer      = 30.0f;

                        // Records the health at the moment the bat switches, as the baseline for
                        // the take-off threshold in OnDamage.
                        mTakeOffStartHealth = Health;
                    }
                }
                break;

            case eVampireBatState.TwoLegs:
                {
                    mState = eBirdState.OnGround;
                    mStateTimer -= Time.deltaTime;

                    if (mTakeOffStartHealth < 0.0f)
                        mTakeOffStartHealth = Health;

                    // The speed rises by 10% of the initial speed per second while it is below
                    // three times the initial speed. Starting from double speed, it reaches triple
                    // after about 10 seconds, and it can overshoot by one step's increment.
                    if (mWalkSpeed < mInitialWalkSpeed * 3.0f)
                    {
                        mWalkSpeed += mInitialWalkSpeed * 0.1f * Time.deltaTime;
                    }

                    if (mStateTimer <= 0.0f)
                    {
                        // initialize take off
                        if (!InitializeTakeOff())
                        {
                            // If there is no path or no spawn set, the timer stays at or below
                            // zero. The next FourLegs step then switches straight back to TwoLegs
                            // with the speed reset to double, 30 new seconds and a new health
                            // baseline.
                            mBatState = eVampireBatState.FourLegs;
                        }
                        else
                        {
                            // Must follow InitializeTakeOff, because it reads the new mFlightPath,
                            // mFlightPathDuration and the tripled mWalkSpeed.
                            InitializeLanding();
                            mTakeOffPlayedAnim = false;
                            mBatState = eVampireBatState.TakeOff;
                        }
                    }
                    // Unlike FourLegs, this runs the inherited update after the state change, so a
                    // switch to TakeOff already applies to this step's inherited update.
                    base.FixedUpdate();
                }
                break;

            case eVampireBatState.TakeOff:
                {
                    base.FixedUpdate();

                    // Take-off waits until any attack, hit or taunt clip has finished. The
                    // "2legsGoInAir" clip is not among the clips checked, so the blend branch can
                    // begin on the next free step.
                    if (!IsPlayingAnimAttack && !IsPlayingAnimHit && !IsPlayingAnimTaunt)
                    {
                        if (!mTakeOffPlayedAnim)
                        {
                            mTakeOffPlayedAnim = true;
                            PlayAnimation("2legsGoInAir");
                        }
                        else
                        {
                            mState = eBirdState.InFlight;
                            PlayAnimation(GetAnimIdle);

                            // Clamped at zero, so the exact comparison below can succeed.
                            mStateTimer = Mathf.Max(0.0f, mStateTimer - Time.deltaTime);        // blend

                            // The ratio falls from 1 toward 0. With a 2-second blend, 0.5 seconds
                            // in gives 0.75, so 75% of the heading offset is added to the current
                            // forward vector on that step.
                            float ratio = mStateTimer / mFlightBlendTime;
                            Vector3 newpos = mOwner.transform.position + mFlightPosOffset * ratio;
                            Vector3 newdir = mOwner.transform.forward + mFlightDirOffset * ratio;

                            mOwner.transform.position = newpos;
                            mOwner.transform.rotation = Quaternion.LookRotation(newdir);
                        }
                    }

                    // The timer reaches zero only through the blend branch, so the bat stays in
                    // TakeOff while other clips are playing.
                    if (mStateTimer == 0.0f)
                    {
                        mBatState = eVampireBatState.Flying;
                        mStateTimer = 0.0f;
                    }
                }
                break;


            // The timer counts up here, but the switch to landing depends on mFlightPathElapsed.
            case eVampireBatState.Flying:
                {
                    base.FixedUpdate();
                    mStateTimer += Time.deltaTime;

                    // The landing start time is 85% of the path duration, set in
                    // InitializeLanding. When it is reached, soaring is reset and the timer is
                    // loaded with the landing blend time.
                    if (mFlightPathElapsed >= mLandingStartTime)
                    {
                        mStateTimer      = mLandingBlendTime;
                        mBatState        = eVampireBatState.Landing;

                        mIsSoaring       = false;
                        mSoarTimer       = Random.Range(4.0f, 6.0f);
                        // land
                    }
                }
                break;

            case eVampireBatState.Landing:
                {
                    base.FixedUpdate();
                    mStateTimer = Mathf.Max(0.0f, mStateTimer - Time.deltaTime);

                    // blend
                    float ratio       = (1.0f - mStateTimer / mLandingBlendTime);
                    Vector3 newpos    = mOwner.transform.position * (1.0f - ratio) + mLandingPosition * ratio;
                    Vector3 newdir    = mOwner.transform.forward * (1.0f - ratio) + mLandingDirection * ratio;

                    mOwner.transform.position = newpos;
                    mOwner.transform.rotation = Quaternion.LookRotation(newdir);

                    // Landing ends when the blend finishes or the path ends, whichever comes
                    // first. The bat then goes back to hiding with a 30-second timer and its
                    // initial walk speed.
                    if (mStateTimer == 0.0f || mFlightPathElapsed >= mFlightPathDuration)
                    {
                        mState       = eBirdState.OnGround;
                        mBatState    = eVampireBatState.FourLegs;
                        mStateTimer  = 30.0f;
                        mWalkSpeed   = mInitialWalkSpeed;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Builds a four-point flight path: the current position, the middle two control points of the
    /// "VampireBatPath" curve, and an end point taken from the "VampireBatSpawns" set. It expects
    /// that curve to have at least three control points and the spawn set to have at least one
    /// point. It returns false only when either lookup comes back null.
    /// </summary>
    private bool InitializeTakeOff()
    {
        BezierPathManager.BezierPath path = BezierPathManager.GetCurve("VampireBatPath");
        List<Vector3> spawn_points = SpawnWaveManager.FindSpawnPointSet("VampireBatSpawns");

        if (path == null || spawn_points == null)
            return false;

        List<Vector3> path_control = path.mControlPoints;
        Vector3 current_pos = mOwner.transform.position;

        List<Vector3> control_points = new List<Vector3>();
        control_points.Add(current_pos);

        bool active_near_by = true;
        Vector3 end_point = path_control[0];
        int tries = 0;
        // Makes at most nine random picks (tries runs from 1 to 9). A pick is rejected when any
        // living target other than this bat is within 10 units, since the squared distance must be
        // under 100. If all nine picks are rejected, the last one is kept, and the initial
        // path_control[0] is always replaced.
        while (active_near_by && ++tries < 10)
        {
            end_point = spawn_points[Random.Range(0, spawn_points.Count)];
            active_near_by = false;
            foreach (SceneObject so in GameManager.Instance.mTargetList)
            {
                if (so.IsDead || so == this)
                    continue;

                if ((so.mOwner.transform.position - end_point).sqrMagnitude < 100.0f)
                {
                    active_near_by = true;
                    break;
                }
            }
        }

        // Whichever middle control point lies nearer the end point goes second, just before the
        // end point.
        if ((path_control[1] - end_point).sqrMagnitude > (path_control[2] - end_point).sqrMagnitude)
        {
            control_points.Add(path_control[1]);
            control_points.Add(path_control[2]);
        }
        else
        {
            control_points.Add(path_control[2]);
            control_points.Add(path_control[1]);
        }
        control_points.Add(end_point);
        mFlightPath = new BezierPathManager.BezierPath(control_points, false);

        // The flight runs at triple the initial walk speed. For example, a path 30 units long at a
        // speed of 6 takes 5 seconds.
        mWalkSpeed = mInitialWalkSpeed * 3.0f;
        mFlightPathDuration = mFlightPath.mLength / mWalkSpeed;
        mFlightPathElapsed = 0.0f;
        mIsSoaring = false;
        mSoarTimer = Random.Range(4.0f, 6.0f);
        mFlightDirection = 1.0f;

        Vector3 pos_dest;       // where this vampire bat will be after entering the flying state
        Vector3 dir_dest;
        mFlightPath.GetPositionDirection(0.0f, out pos_dest, out dir_dest);

        mFlightPosOffset = Vector3.zero;
        // Only the heading offset is set: the direction at the start of the path minus the current
        // forward vector, blended out over 2 seconds by the TakeOff state.
        mFlightDirOffset = dir_dest - mOwner.transform.forward;
        mFlightBlendTime = 2.0f;

        // Loads the timer so the TakeOff state counts the blend down from 2 seconds.
        mStateTimer = mFlightBlendTime;

        return true;
    }

    /// <summary>
    /// Always returns true. The landing target is the path's last control point, the chosen end
    /// point, facing opposite the camera's forward direction.
    /// </summary>
    private bool InitializeLanding()
    {
        Vector3 pos_dest;
        Vector3 dir_dest;
        mFlightPath.GetPositionDirection(0.85f, out pos_dest, out dir_dest);
        Vector3 player_dir = GameManager.Instance.GetActiveCamera().transform.forward;

        mLandingPosition = mFlightPath.mControlPoints[3];
        mLandingDirection = -player_dir; 

        // Landing starts at 85% of the path duration and blends over 20% of it. For a 5-second
        // flight, landing starts at 4.25 seconds and blends over 1 second.
        mLandingStartTime = mFlightPathDuration * 0.85f;
        mLandingBlendTime = 0.2f * mFlightPath.mLength / mWalkSpeed; 

        return true;
    }

#region Combat

    // returns damage AFTER reduction by health modifiers
    public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
    {
        // can only take 1 damage while on four legs
        if (mBatState == eVampireBatState.FourLegs)
            damage = 1.0f;

        // no_anim is always passed as false, so every hit takes the animation path whatever the
        // caller asked for. The returned value is whatever the base method gives back after its
        // own reduction.
        damage = base.OnDamage(damage_type, damage, no_sound, false);  // force animation

        if (IsDead)
            return damage;

        // lightning wakes a hiding VampireBat with 1 hit
        if (mBatState == eVampireBatState.FourLegs && 
            damage > 0.0f && damage_type == GameManager.eElementType.Lightning)
            mStateTimer = 0.0f;

        // The threshold is the health at the start of TwoLegs minus 20% of the scaled level base
        // health. With a base of 100, a scale of 1 and a starting health of 100, take-off is
        // triggered once health falls to 80 or below.
        float level_health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;       // get health without BONUS
        float start_threshold = mTakeOffStartHealth - level_health * 0.2f;
        if (mBatState == eVampireBatState.TwoLegs && Health <= start_threshold)
            mStateTimer = 0.0f;

        return damage;
    }

#endregion
}
