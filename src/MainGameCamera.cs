/*
    COMPONENT: MainGameCamera

    ENCAPSULATED ELEMENTS
    --------------------

    -- Camera --
    MainGameCamera

    -- Character --
    Avatar

    ACCESS METHODS
    --------------

    void                    SetManualUpdate(bool enabled)
    static void             ResetCenter(bool is_game_camera)
    static void             SetCameraFollowCurve(string follow_curve, string aim_curve, float duration)
    static void             SetCameraFollowCurvePercent(float percent)
    static float            GetCameraFOVPercent()
    void                    UpdateCameraTransform(float t, float fov)
    static float            GetCurrentCameraFOV(out float camera_t)
    static Vector3          GetCenterPosDir(out Vector3 cam_dir)
    static void             MenuCameraPosition(float x, float y, float z)
    static void             GameCameraPosition(float x, float y, float z)
    static void             MenuCameraDirection(float x, float y, float z)
    static void             GameCameraDirection(float x, float y, float z)
    static void             MenuCameraParameters(float dist, float angle_deg, float speed, float forward_pitch, float back_pitch)
    static void             GameCameraParameters(float dist, float angle_deg, float speed, float forward_pitch, float back_pitch)

    static AnimatorStateInfo    AvatarGetAnimStateInfo(out float normalized_time)
    static GameObject           GetAvatar()
    static float                AvatarGetScale()
    static Vector3              AvatarGetPosition()
    static Vector3              AvatarGetSpellPosition()
    static void                 AvatarSetPosition(Vector3 position)
    static void                 SetAvatarPosition(float x, float y, float z)
    static void                 MenuAvatarPositionScale(float x, float y, float z, float scale)
    static void                 CreditsAvatarPositionScale(float x, float y, float z, float scale)
    static void                 MenuResetAvatar(bool credits_menu)
    static void                 AvatarSetPositionOffset(Vector3 position_offset)
    static void                 AvatarSetScale(float scale)
    static void                 AvatarSetVisible(bool visible)
    static bool                 AvatarIsVisible()
    static void                 AvatarCreate(float scale, float trans_percent)
    static void                 SetAvatarAtCamera(bool enabled)
    static Quaternion           AvatarCalculateFacing(Vector3 desired_dir)
    static void                 AvatarInitializeTransition(float delta_angle, bool turn_left)
    static bool                 AvatarUpdateTransition()
    static void                 AvatarSetFireDirection(Vector3 fire_direction)
    static void                 AvatarSetTarget(Transform target)
    static bool                 AvatarIsInTransition()
    static Vector3              AvatarUpdatePositionAtCamera(bool snap_to_position = false)
    static void                 CancelFireRequestAnim()
    static void                 BeginFireRequestAnim()
    static void                 CompleteFireRequestAnim(ProjectileManager.ProjectileStats spell_stats)
    static void                 AvatarRequestIdle(bool idle_ready, bool snap)
    static bool                 AvatarRequestAnim(eAvatarAnim avatar_anim, bool snap = false, float normalized_time = 0.0f)
    static void                 AvatarResetExclusives()
    static void                 AvatarValidateExclusives()
    static eAvatarAnim          AvatarGetActualAnim()

    static void                 SetAvatarScaleTrans(float scale, float trans_percent)
    static void                 SetAvatarVisible(bool visible)

    ToggleDebugCamera()
    ToggleDebugCameraMovement()
    DebugCameraAdjustHeight(float amount)

    ToggleHUD()
*/

using UnityEngine;
using System.Collections.Generic;

public class MainGameCamera : MonoBehaviour
{
    /// <summary>
    /// Cross-fade length used by every Animator.CrossFade call here. kAvatarModelScale multiplies
    /// the logical avatar scale into the transform's localScale, so AvatarCreate turns a scale of 2
    /// into a localScale of 0.2.
    /// </summary>
    public const float  kAvatarCrossFadeTime = 0.1f;
    public const float  kAvatarModelScale = 0.1f;

    /// <summary>
    /// Vertical input keeps the stored FOV between 30 and 75 in FixedUpdate. The lens itself never
    /// goes above the 60 default. Values above 60 only add downward pitch; values below 60 narrow
    /// the lens and add forward pitch.
    /// </summary>
    private const float kMainCameraMinFOV = 30f;
    private const float kMainCameraMaxFOV = 75f;
    private const float kMainCameraDefaultFOV = 60f;

    /// <summary>
    /// Through ToString, each name is both the Animator state tag checked with IsTag and the string
    /// hashed for the matching Animator bool parameter, so renaming a value needs the same rename
    /// in the animator controller. Count gets no entry in the animation table.
    /// </summary>
    public enum eAvatarAnim
    {
        None = 0,
        IdleRest,
        IdleReady,
        TurnLeft90,
        TurnRight90,
        Looking,
        Rally,
        Macarena,
        HipHop,
        SnakeHipHop,
        SpellPowerUp,
        Victory,
        Defeat,
        SpellCharge,
        SpellCast_0,
        SpellCast_1,
        SpellCast_2,
        SpellCast_3,
        SpellCast_Up,
        Death,

        Count
    };

    /// <summary>
    /// Describes one camera rig. The camera parameter t in [0,1] sweeps between the Min and Max
    /// positions and directions. Equal pairs give a fixed camera; SetDistAngle spreads them into a
    /// short arc.
    /// </summary>
    public class CameraSettings
    {
        public Vector3  mMinPos = new Vector3();
        public Vector3  mMaxPos = new Vector3();
        public Vector3  mMinDir = new Vector3();
        public Vector3  mMaxDir = new Vector3();
        /// <summary>
        /// mMoveSpeed scales how fast input moves t and the FOV in FixedUpdate. The two pitch
        /// values are the largest blend toward straight down, reached when the FOV sits at its
        /// minimum (forward) or maximum (back).
        /// </summary>
        public float    mMoveSpeed = 1f;
        public float    mForwardPitch = 0.15f;
        public float    mBackPitch = 0.25f;

        public void SetPosition(Vector3 position)
        {
            mMinPos = position; mMaxPos = position;
        }
        public void SetDirection(Vector3 direction)
        {
            // Both ends get the same unit vector. A zero input stays zero after Normalize, and
            // UpdateCameraTransform then skips its rotation.
            mMinDir = direction; mMinDir.Normalize(); mMaxDir = mMinDir;
        }
        /// <summary>
        /// Rebuilds both pairs around their current midpoints. Positions move half a unit each way
        /// along the horizontal perpendicular; directions turn by half of angle_deg each way around
        /// the vertical. Example: a midpoint direction of (1,0,0) with angle_deg 60 gives mMinDir
        /// (0.866,0,-0.5) and mMaxDir (0.866,0,0.5), with position offsets (0,0,-0.5) and
        /// (0,0,0.5). The dist argument is not read.
        /// </summary>
        public void SetDistAngle(float dist, float angle_deg, float speed, float forward_pitch, float back_pitch)
        {
            Vector3 dir = (mMinDir + mMaxDir) * 0.5f;
            Vector3 pos = (mMinPos + mMaxPos) * 0.5f;
            // Crossing with up gives a horizontal vector at right angles to the view, as long as
            // dir's horizontal part. For a unit level direction the two positions end up one unit
            // apart.
            Vector3 offset_dir = Vector3.Cross(dir, Vector3.up);
            mMinPos = pos - (offset_dir * 0.5f);
            mMaxPos = pos + (offset_dir * 0.5f);
            // Yaw is measured in the XZ plane. dir.y is carried unchanged into both new vectors
            // before normalizing, so their tilt is kept.
            float angle_rad = Mathf.Atan2(dir.z, dir.x);
            float min_ang_rad = angle_rad - ((angle_deg * 0.5f) * Mathf.Deg2Rad);
            float max_ang_rad = angle_rad + ((angle_deg * 0.5f) * Mathf.Deg2Rad);
            mMinDir = new Vector3(Mathf.Cos(min_ang_rad), dir.y, Mathf.Sin(min_ang_rad));
            mMinDir.Normalize();
            mMaxDir = new Vector3(Mathf.Cos(max_ang_rad), dir.y, Mathf.Sin(max_ang_rad));
            mMaxDir.Normalize();
            mMoveSpeed = speed;
            mForwardPitch = forward_pitch;
            mBackPitch = back_pitch;
        }
    }

    /// <summary>
    /// Static description of one avatar animation: how it starts, how long it runs, how it shifts
    /// the facing, and whether it moves the avatar when it begins.
    /// </summary>
    public class AnimData
    {
        public eAvatarAnim  mAnimType;
        public string       mAnimStateName;
        /// <summary>
        /// Hash of the enum name, used as the Animator bool parameter for bool-driven entries.
        /// mAnimHash is the clip state handed to CrossFade.
        /// </summary>
        public int          mAnimStateHash;
        public int          mAnimHash;
        /// <summary>
        /// Exclusive entries are driven by their bool parameter, and AvatarResetExclusives clears
        /// them all together. Manual-trigger entries are started by CrossFade and ended by
        /// UpdateAvatar once their clip passes 90 percent.
        /// </summary>
        public bool         mExclusive;
        public float        mDuration;
        public bool         mManualTrigger;
        public float        mFacingOffset;
        public Vector3      mAnimStartOffset;
        public Vector3      mAnimEndOffset;

        public AnimData(eAvatarAnim trigger,
                        int anim_hash, 
                        bool exclusive, 
                        bool manual_trigger,
                        float duration, 
                        float degrees_offset,
                        Vector3 start_anim_offset,
                        Vector3 end_anim_offset)
        {
            mAnimType = trigger;
            mAnimStateName = trigger.ToString();
            mAnimStateHash = Animator.StringToHash(trigger.ToString());
            mAnimHash = anim_hash;
            mExclusive = exclusive;
            mDuration = duration;
            mFacingOffset = degrees_offset;
            mAnimStartOffset = start_anim_offset;
            mAnimEndOffset = end_anim_offset;
            mManualTrigger = manual_trigger;
        }
    }

    public PlayerController     mPlayerController;
    public GameManager          mGameManager;

    public static MainGameCamera       Instance = null;

    //
    // Main Camera
    //
    private static bool         mInitializeDebugCamera = true;
    /// <summary>
    /// IDs of the last debug marker and label, kept so FixedUpdate can cancel them before drawing
    /// new ones.
    /// </summary>
    private int     mDebugCameraTerrainPosID;
    private int     mDebugCameraTerrainLabelID;

    private GameObject  mMainCamera;

    /// <summary>
    /// mMainCameraT is the camera parameter in [0,1], and mMainCameraCurFOV is the stored FOV in
    /// [30,75]. Both are static so GetCurrentCameraFOV and ResetCenter can reach them without an
    /// instance.
    /// </summary>
    private static float        mMainCameraT;
    private static float        mMainCameraCurFOV;

    /// <summary>
    /// When true, FixedUpdate still applies input to t and the FOV but leaves camera placement to
    /// outside calls to UpdateCameraTransform.
    /// </summary>
    private bool                mMainCameraManualUpdate;

    //
    // Avatar
    //
    public static  GameObject   mAvatar;
    /// <summary>
    /// At-camera mode: the avatar stands at the rig's anchor and the camera orbits behind it.
    /// Otherwise the camera runs along the rig's position and direction pairs.
    /// </summary>
    public static  bool         mAvatarAtCameraEnabled;
    public static  Transform    mAvatarTarget;
    public static  Vector3      mAvatarFireDirection;

    /// <summary>
    /// mAvatarAnimRequested is the pending request, None when a new one may start.
    /// mAvatarActualAnim is the state found by the last UpdateAvatar.
    /// </summary>
    public static eAvatarAnim   mAvatarAnimRequested = eAvatarAnim.None;
    public static eAvatarAnim   mAvatarActualAnim = eAvatarAnim.None;
    public static Vector3       mAvatarPositionOffset = Vector3.zero;
    /// <summary>
    /// Ground height held for the avatar outside an active level. ResetCenter writes 100000000 as a
    /// marker that forces a fresh sample.
    /// </summary>
    public static float         mAvatarGroundHeight = -1;
    public static float         mAvatarFacingOffset = 0f;

    /// <summary>
    /// Charge countdown loaded by BeginFireRequestAnim and counted down by CancelFireRequestAnim.
    /// CompleteFireRequestAnim needs it above zero before it plays an offensive cast.
    /// </summary>
    public static int           mAvatarFireAnimStartedCount = 0;
    public static eAvatarAnim   mAvatarFireAnimActive = eAvatarAnim.None;
    public static float         mAvatarFireAnimMinApexPercent = 0;
    public static float         mAvatarFireAnimMaxApexPercent = 0;

    public static float         mAvatarScale = 1f;
    public static float         mAvatarTrans = 1f;

    public static Dictionary<eAvatarAnim, AnimData>   mAvatarAnimTable;

    public static Vector3       mMenuAvatarPosition = Vector3.zero;
    public static float         mMenuAvatarScale = 1f;

    public static Vector3       mCreditsAvatarPosition = Vector3.zero;
    public static float         mCreditsAvatarScale = 1f;

    /// <summary>
    /// Seconds left in a turn, the turn side, and the yaw correction in degrees per second, all set
    /// by AvatarInitializeTransition and used by AvatarUpdateTransition.
    /// </summary>
    public static float         mAvatarTurnTime = 0f;
    public static bool          mAvatarTurnLeft = false;
    public static float         mAvatarTurnAdjust = 0f;

    //
    // Camera menu curve path -- used for non-auto-follow mode
    //
    public static CameraSettings    mMenuCameraSettings = new CameraSettings();
    public static CameraSettings    mGameCameraSettings = new CameraSettings();
    /// <summary>
    /// Holds a reference to one of the two rig instances, so script setters for the active rig show
    /// up on the next camera update.
    /// </summary>
    public static CameraSettings    mCurrentCameraSettings = mMenuCameraSettings;

    //
    // Automated camera follow - for win/lose effect
    //

    private static BezierPathManager.BezierPath   mCameraFollowCurve = null;
    /// <summary>
    /// Optional aim curve. While set, the camera looks from the follow curve's point toward this
    /// curve's point.
    /// </summary>
    private static BezierPathManager.BezierPath   mCameraAimCurve = null;
    private static float                          mCameraFollowCurveDuration = 0f;
    private static float                          mCameraFollowCurveElapsed = 0f;

    /*
     * Animation Encapsulation
     */

    void InitializeAvatarAnims()
    {
        // The table is static and built only once, so later instances reuse it. It must exist
        // before AvatarCreate, which requests an idle through it. Durations feed the speed math in
        // CompleteFireRequestAnim and the turn timing in AvatarInitializeTransition. Facing
        // offsets are degrees added to the avatar's yaw in AvatarCalculateFacing. A nonzero start
        // offset moves the avatar relative to the camera when the animation starts.
        if (mAvatarAnimTable == null)
        {
            mAvatarAnimTable = new Dictionary<eAvatarAnim, AnimData>();
            // None shares the IdleRest clip, so a lookup keyed by a cleared request or an
            // unrecognised state still finds an entry.
            mAvatarAnimTable.Add(eAvatarAnim.None, new AnimData(eAvatarAnim.None, Animator.StringToHash("idle_1"), false, false, 0f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.IdleRest, new AnimData(eAvatarAnim.IdleRest, Animator.StringToHash("idle_1"), false, false, 0f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.IdleReady, new AnimData(eAvatarAnim.IdleReady, Animator.StringToHash("idle_2"), false, false, 0f, -45f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.TurnLeft90, new AnimData(eAvatarAnim.TurnLeft90, Animator.StringToHash("left_turn_90_1"), true, false, 0.933f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.TurnRight90, new AnimData(eAvatarAnim.TurnRight90, Animator.StringToHash("right_turn_90_1"), true, false, 0.933f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.Looking, new AnimData(eAvatarAnim.Looking, Animator.StringToHash("looking_1"), false, true, 8f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.Rally, new AnimData(eAvatarAnim.Rally, Animator.StringToHash("rallying_1"), false, true, 6.2f, 0f, new Vector3(0f, 0f, 0.8f), Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.Macarena, new AnimData(eAvatarAnim.Macarena, Animator.StringToHash("macarena_dance_1"), false, true, 8.233f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.HipHop, new AnimData(eAvatarAnim.HipHop, Animator.StringToHash("hip_hop_dancing"), false, true, 18.567f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.SnakeHipHop, new AnimData(eAvatarAnim.SnakeHipHop, Animator.StringToHash("snake_hip_hop_dance"), false, true, 15.267f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.SpellPowerUp, new AnimData(eAvatarAnim.SpellPowerUp, Animator.StringToHash("sword_and_shield_power_up_1"), false, true, 2.367f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.Victory, new AnimData(eAvatarAnim.Victory, Animator.StringToHash("victory_idle_1"), false, true, 1.8f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.Defeat, new AnimData(eAvatarAnim.Defeat, Animator.StringToHash("defeat_1"), false, true, 7.3f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.SpellCharge, new AnimData(eAvatarAnim.SpellCharge, Animator.StringToHash("Standing_2H_Magic_Area_Attack_02_1"), true, false, 3.267f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.SpellCast_0, new AnimData(eAvatarAnim.SpellCast_0, Animator.StringToHash("sword_and_shield_casting_1"), true, false, 1.033f, -45f, Vector3.zero, new Vector3(-0.07f, 0f, -0.07f)));
            mAvatarAnimTable.Add(eAvatarAnim.SpellCast_1, new AnimData(eAvatarAnim.SpellCast_1, Animator.StringToHash("Standing_1H_Magic_Attack_01_1"), true, false, 2.3f, 45f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.SpellCast_2, new AnimData(eAvatarAnim.SpellCast_2, Animator.StringToHash("Standing_2H_Magic_Attack_04_1"), true, false, 3.333f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.SpellCast_3, new AnimData(eAvatarAnim.SpellCast_3, Animator.StringToHash("magic_heal_1"), true, false, 0f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.SpellCast_Up, new AnimData(eAvatarAnim.SpellCast_Up, Animator.StringToHash("Standing_2H_Cast_Spell_01"), true, false, 2.167f, 0f, Vector3.zero, Vector3.zero));
            mAvatarAnimTable.Add(eAvatarAnim.Death, new AnimData(eAvatarAnim.Death, Animator.StringToHash("falling_back_death_1"), false, true, 2.2f, 0f, Vector3.zero, Vector3.zero));
        }
    }

    /*
     * MonoBehaviour Message Handling
     */

    void Awake()
    {
        // Instance is set first because UpdateAvatar's fallback facing reads it. The animation
        // table is built before AvatarCreate, which requests an idle through it.
        Instance = this;

        InitializeAvatarAnims();

        // When the scene is launched directly no GameManager exists yet, so
        // LevelManager.Initialize runs before GameManager.Instance is read below.
        if (GameManager.Instance == null)
        {
            // loading directly - initialize game
            LevelManager.Initialize();
        }

        mGameManager = GameManager.Instance;
        mGameManager.SetMainCharacter(gameObject);

        mPlayerController = PlayerController.Instance;

        //
        // Camera intialization
        //
        mMainCamera = transform.FindChild("MainGameCamera").gameObject;
        mMainCamera.SetActive(true);
        mMainCameraCurFOV = kMainCameraDefaultFOV;

        //
        // Create avatar
        //
        AvatarCreate(mAvatarScale, mAvatarTrans);

        // Starts centred at t 0.5 with the default FOV and places the camera once, so the first
        // frame already uses the rig.
        mMainCameraManualUpdate = false;
        mMainCameraT = 0.5f;
        UpdateCameraTransform(mMainCameraT, mMainCameraCurFOV);
    }

    /*
     * Encapsulation
     */
    public static float GetCurrentCameraFOV(out float camera_t)
    {
        camera_t = mMainCameraT;
        return mMainCameraCurFOV;
    }

    public static Vector3 GetCenterPosDir(out Vector3 cam_dir)
    {
        // Midpoint of the active rig's positions, plus its averaged direction normalized. Opposite
        // end directions average to zero, which stays zero.
        Vector3  pos = (mCurrentCameraSettings.mMinPos + mCurrentCameraSettings.mMaxPos) * 0.5f;
        cam_dir = (mCurrentCameraSettings.mMinDir + mCurrentCameraSettings.mMaxDir) * 0.5f;
        cam_dir.Normalize();
        return pos;
    }

    [ScriptFunction("MainCameraReset")]
    public static void ResetCenter(bool is_game_camera)
    {
        // The 100000000 written to mAvatarGroundHeight is compared by equality in
        // AvatarUpdatePositionAtCamera and makes its next call take a fresh ground height. The
        // chosen rig is assigned by reference.
        mMainCameraT = 0.5f;
        mMainCameraCurFOV = kMainCameraDefaultFOV;
        mAvatarGroundHeight = 100000000;
        mCurrentCameraSettings = is_game_camera ? mGameCameraSettings : mMenuCameraSettings;
    }

    public static AnimatorStateInfo AvatarGetAnimStateInfo(out float normalized_time)
    {
        // While a cross-fade runs, the destination state is reported, so callers see the requested
        // animation rather than the one fading out. Looping states report normalized times above
        // 1. The loop strips whole cycles, so 2.3 becomes 0.3, while an exact 2.0 stops at 1.0.
        Animator			anim = mAvatar.GetComponent<Animator>();
        AnimatorStateInfo	state_info;

        if (anim.IsInTransition(0))
        {
            state_info = anim.GetNextAnimatorStateInfo(0);
        }
        else
        {
            state_info = anim.GetCurrentAnimatorStateInfo(0);
        }
        normalized_time = state_info.normalizedTime;
        while (normalized_time > 1f)
        {
            normalized_time = normalized_time - 1f;
        }
        return state_info;
    }

    public static eAvatarAnim AvatarGetActualAnim()
    {
        float               normalized_time;
        // Maps the current Animator state back to an enum value by matching its tag against each
        // entry's name. The first match wins; an untagged state gives None.
        AnimatorStateInfo	state_info = AvatarGetAnimStateInfo(out normalized_time);

        foreach (AnimData anim_data in mAvatarAnimTable.Values)
        {
            if (state_info.IsTag(anim_data.mAnimStateName))
            {
                return anim_data.mAnimType;
            }
        }
        return eAvatarAnim.None;
    }


    public static void AvatarResetExclusives()
    {
        // Clears every exclusive bool so a new request cannot leave an earlier exclusive parameter
        // raised and pull the Animator into a second state.
        Animator    anim = mAvatar.GetComponent<Animator>();

        foreach (AnimData anim_data in mAvatarAnimTable.Values)
        {
            if (anim_data.mExclusive)
            {
                anim.SetBool(anim_data.mAnimStateHash, false);
            }
        }
    }

    public static void AvatarValidateExclusives()
    {
        // Called every frame from UpdateAvatar. With no request pending, any exclusive bool still
        // raised is cleared. While a request is pending, all exclusive bools are left alone. If no
        // exclusive is active and nothing is requested, Idle is raised so the Animator falls back
        // to idle.
        bool            anim_reset = mAvatarAnimRequested == eAvatarAnim.None;
        bool            exclusive_active = false;

        Animator    anim = mAvatar.GetComponent<Animator>();

        foreach (AnimData anim_data in mAvatarAnimTable.Values)
        {
            if (anim_data.mExclusive && anim.GetBool(anim_data.mAnimStateHash))
            {
                exclusive_active = true;
                if (anim_reset)
                {
                    anim.SetBool(anim_data.mAnimStateHash, false);
                }
            }
        }
        int idle_anim_hash = Animator.StringToHash("Idle");
        if (!exclusive_active && !anim.GetBool(idle_anim_hash) && mAvatarAnimRequested == eAvatarAnim.None)
        {
            anim.SetBool(idle_anim_hash, true);
        }
    }

    public static void AvatarReturnedToIdle()
    {
        // Clears all fire and request state once the Animator is back in idle: the charge
        // countdown, the active cast, the playback speed, the fire direction and the pending
        // request. AvatarRequestAnim then accepts the next non-snap request.
        Animator    anim = mAvatar.GetComponent<Animator>();
        mAvatarFireAnimStartedCount = 0;
        mAvatarFireAnimActive = eAvatarAnim.None;
        anim.speed = 1f;
        mAvatarFireDirection = Vector3.zero;
        mAvatarAnimRequested = eAvatarAnim.None;
    }

    public static void AvatarRequestIdle(bool idle_ready, bool snap = false)
    {
        // Without snap, the call is ignored while a non-idle request is pending, so an idle
        // request cannot cut off a cast or emote. With snap, the idle clip is cross-faded at once
        // and the pending request is dropped.
        bool    is_idle = mAvatarAnimRequested == eAvatarAnim.None || 
                          mAvatarAnimRequested == eAvatarAnim.IdleRest ||
                          mAvatarAnimRequested == eAvatarAnim.IdleReady;
        if (mAvatar == null || (!is_idle && !snap))
        {
            return;
        }

        Animator    anim = mAvatar.GetComponent<Animator>();
        AnimData    anim_data = mAvatarAnimTable[idle_ready ? eAvatarAnim.IdleReady : eAvatarAnim.IdleRest];
        if (snap)
        {
            anim.CrossFade(anim_data.mAnimHash, kAvatarCrossFadeTime, 0, 0f);
        }
        AvatarReturnedToIdle();
        AvatarResetExclusives();
        // IdleStateReady chooses between the ready idle and the rest idle inside the controller.
        // Idle is raised last, after the exclusives are cleared.
        anim.SetBool(Animator.StringToHash("IdleStateReady"), idle_ready);
        anim.SetBool(Animator.StringToHash("Idle"), true);
    }

    public static bool AvatarRequestAnim(eAvatarAnim avatar_anim, bool snap = false, float normalized_time = 0.0f)
    {
        // Returns false if there is no avatar, or if a request is pending and snap is not set. If
        // the Animator already shows the requested state, it returns true without restarting it,
        // except when snapping over a pending request. Otherwise it clears the exclusives, then
        // starts the state by CrossFade (for manual entries or any snap, at normalized_time), by
        // its bool (for non-manual entries), or both. It then applies the start offset, records
        // the request and lowers Idle.
        bool  is_idle = mAvatarAnimRequested == eAvatarAnim.None;

        if (mAvatar == null || (!is_idle && !snap))
        {
            return false;
        }

        Animator    anim = mAvatar.GetComponent<Animator>();

        float               current_normalized_time;
        AnimatorStateInfo	state_info = AvatarGetAnimStateInfo(out current_normalized_time);

        AnimData    anim_data = mAvatarAnimTable[avatar_anim];
        if (state_info.IsTag(anim_data.mAnimStateName))
        {
            if (is_idle || !snap)
            {
                return true;
            }
        }
        AvatarResetExclusives();
        if (anim_data.mManualTrigger || snap)
        {
            anim.CrossFade(anim_data.mAnimHash, kAvatarCrossFadeTime, 0, normalized_time);
        }
        if (!anim_data.mManualTrigger)
        {
            anim.SetBool(anim_data.mAnimStateHash, true);
        }

        // The start offset is in camera space: z runs along the camera's forward and x along
        // Cross(up, forward); y is not used. For Rally, z 0.8 moves the avatar 0.8 units along the
        // camera's forward as the clip starts.
        if (anim_data.mAnimStartOffset != Vector3.zero)
        {
            Vector3 cam_forward = GameManager.Instance.GetActiveCamera().transform.forward.normalized;
            Vector3 cam_side = Vector3.Cross(Vector3.up, cam_forward);

            Vector3 start_pos = mAvatar.transform.position;
            start_pos += cam_forward * anim_data.mAnimStartOffset.z;
            start_pos += cam_side * anim_data.mAnimStartOffset.x;
            mAvatar.transform.position = start_pos;
        }

        mAvatarAnimRequested = avatar_anim;
        // Clears any speed left by a charge, cast or turn. Callers that need another speed set it
        // after this returns.
        anim.speed = 1f;

        anim.SetBool(Animator.StringToHash("Idle"), false);

        return true;
    }

    public static void CancelFireRequestAnim()
    {
        // BeginFireRequestAnim loads a countdown of 10, and each cancel made while no cast is
        // active takes one off. The tenth cancel without a cast returns the avatar to the ready
        // idle. Later calls do nothing once the count is zero.
        if (mAvatarFireAnimStartedCount > 0 &&
            mAvatarFireAnimActive == eAvatarAnim.None)
        {
            if (--mAvatarFireAnimStartedCount == 0)
            {
                Animator    anim = mAvatar.GetComponent<Animator>();

                float               normalized_time;
                AnimatorStateInfo	state_info = AvatarGetAnimStateInfo(out normalized_time);

                // go back to idle
                AvatarRequestIdle(true, true);

                // mAvatarActualAnim is the state seen on the last UpdateAvatar. If the charge had
                // not reached its midpoint, a second cross-fade straight to the ready idle clip
                // follows the snap.
                if (mAvatarActualAnim == eAvatarAnim.SpellCharge)
                {
                    if (normalized_time < 0.5f)
                    {
                        anim.CrossFade(mAvatarAnimTable[eAvatarAnim.IdleReady].mAnimHash, kAvatarCrossFadeTime, 0);
                    }
                }
            }
        }
    }

    public static void BeginFireRequestAnim()
    {
        // The charge starts only when no countdown is running, no cast is active and
        // AvatarRequestAnim accepts it. It then plays at 1.25 speed with the countdown at 10.
        if (mAvatarFireAnimStartedCount <= 0 &&
            mAvatarFireAnimActive == eAvatarAnim.None)
        {
            if (AvatarRequestAnim(eAvatarAnim.SpellCharge))
            {
                Animator    anim = mAvatar.GetComponent<Animator>();

                mAvatarFireAnimStartedCount = 10;
                anim.speed = 1.25f;
            }
        }
    }

    public static float CalculatePercentToApex(eAvatarAnim spell_anim, bool pre_fire, out float min_apex, out float max_apex, out float start_time)
    {
        // Returns how far, in normalized clip time, the spell clip is from its release window
        // [min_apex, max_apex]. If that state is not playing, start_time stands in for the current
        // position. Positive means before the window, zero means inside it, and with pre_fire a
        // negative value means past it. Example: SpellCast_1 not yet playing gives 0.33 − 0.2 =
        // 0.13; at 0.6 with pre_fire it gives 0.5 − 0.6 = −0.1.
        start_time = (spell_anim == eAvatarAnim.SpellCast_0) ? 0f :
                     (spell_anim == eAvatarAnim.SpellCast_1) ? 0.2f :
                     (spell_anim == eAvatarAnim.SpellCast_2) ? 0.25f :
                     (spell_anim == eAvatarAnim.SpellCast_Up) ? 0.48f :
                     0f;
        // Animations not listed, such as SpellCharge and SpellCast_3, get a window from 0 to 1, so
        // their result is 0.
        min_apex = (spell_anim == eAvatarAnim.SpellCast_0) ? 0.2f :
                     (spell_anim == eAvatarAnim.SpellCast_1) ? 0.33f :
                     (spell_anim == eAvatarAnim.SpellCast_2) ? 0.4f :
                     (spell_anim == eAvatarAnim.SpellCast_Up) ? 0.6f :
                     0f;
        max_apex = (spell_anim == eAvatarAnim.SpellCast_0) ? 0.7f :
                     (spell_anim == eAvatarAnim.SpellCast_1) ? 0.5f :
                     (spell_anim == eAvatarAnim.SpellCast_2) ? 0.8f :
                     (spell_anim == eAvatarAnim.SpellCast_Up) ? 0.7f :
                     1f;


        float               normalized_time;
        AnimatorStateInfo	state_info = AvatarGetAnimStateInfo(out normalized_time);
        AnimData            anim_data = mAvatarAnimTable[spell_anim];

        float   current_percent = 0f;
        if (state_info.IsTag(anim_data.mAnimStateName))
        {
            current_percent = normalized_time;
        }
        else
        {
            current_percent = start_time;
        }

        float   percent_to_apex = 0f;
        if (current_percent < min_apex)
        {
            percent_to_apex = min_apex - current_percent;
        }
        else if (current_percent > max_apex && pre_fire)
        {
            percent_to_apex = max_apex - current_percent;
        }
        else if (current_percent > max_apex)
        {
            percent_to_apex = 0f;
        }
        return percent_to_apex;
    }

    public static void CompleteFireRequestAnim(ProjectileManager.ProjectileStats spell_stats)
    {
        // Plays the cast that matches a spell and speeds it toward the release pose. Offensive
        // spells are those whose type lies after None, up to and including FireMeteor, in the
        // enum; they play only while the charge countdown from BeginFireRequestAnim is running.
        // LastStand and Haste use the power-up, Projection uses the first cast, and any other type
        // plays nothing.
        int             level = spell_stats.mSpellLevel;
        bool            is_offensive_spell = spell_stats.mSpellType > ProjectileManager.eProjectileType.None && 
                                             spell_stats.mSpellType <= ProjectileManager.eProjectileType.FireMeteor;

        if (is_offensive_spell && mAvatarFireAnimStartedCount <= 0)
        {
            return;
        }

        eAvatarAnim     spell_anim = eAvatarAnim.None;
        if (is_offensive_spell)
        {
            // Level 1 maps to SpellCast_0, level 2 to SpellCast_1, and level 3 or any other level
            // to SpellCast_2.
            spell_anim = level == 1 ? eAvatarAnim.SpellCast_0 :
                         level == 2 ? eAvatarAnim.SpellCast_1 : 
                         level == 3 ? eAvatarAnim.SpellCast_2 : eAvatarAnim.SpellCast_2;
        }
        else if (spell_stats.mSpellType == ProjectileManager.eProjectileType.LastStand ||
                 spell_stats.mSpellType == ProjectileManager.eProjectileType.Haste)
        {
            spell_anim = eAvatarAnim.SpellPowerUp;
        }
        else if (spell_stats.mSpellType == ProjectileManager.eProjectileType.Projection)
        {
            spell_anim = eAvatarAnim.SpellCast_0;
        }

        if (spell_anim == eAvatarAnim.None)
        {
            return;
        }

        float   min_apex;
        float   max_apex;
        float   start_time;
        // Measured before the clip is requested, so when the cast is not yet playing it is the
        // distance from start_time.
        float   percent_to_apex = CalculatePercentToApex(spell_anim, true, out min_apex, out max_apex, out start_time);

        // Snap lets the cast replace the charge that is still pending. The clip starts at
        // start_time, skipping its lead-in.
        if (!AvatarRequestAnim(spell_anim, true, start_time))
        {
            return;
        }

        mAvatarFireAnimActive = spell_anim;
        Animator    anim = mAvatar.GetComponent<Animator>();

        AnimData    anim_data = mAvatarAnimTable[spell_anim];
        // The remaining distance becomes seconds through the clip duration, is divided by 0.2, and
        // the speed is kept between 1 and 2. Example: SpellCast_1 with 0.13 left gives 2.3 × 0.13
        // = 0.299 s, so speed 1.495. With 0.05 left, 0.115 s gives 0.575, which clamps to 1, and
        // the speed stays at the 1 set by AvatarRequestAnim.
        if (percent_to_apex != 0f)
        {
            float   time_to_apex = anim_data.mDuration * Mathf.Abs(percent_to_apex);
            float   clamped_speed = Mathf.Max(1f, Mathf.Min(time_to_apex / 0.2f, 2f));
            if (clamped_speed > 1f)
            {
                anim.speed = clamped_speed;
            }
        }
        else
        {
            anim.speed = 1f;
        }
    }

    public static void UpdateFireRequestAnim()
    {
        // Each frame, puts a sped-up cast back to normal speed once its clip passes the midpoint
        // of the two stored apex percents. Out-of-range, NaN or infinite times leave the speed
        // alone. If the Animator is not in the active cast's state, the position counts as 0.
        if (mAvatarFireAnimActive == eAvatarAnim.None)
        {
            return;
        }

        Animator    anim = mAvatar.GetComponent<Animator>();

        float               normalized_time;
        AnimatorStateInfo	state_info = AvatarGetAnimStateInfo(out normalized_time);

        float   current_percent = normalized_time;
        if (!state_info.IsTag(mAvatarAnimTable[mAvatarFireAnimActive].mAnimStateName))
        {
            current_percent = 0;
        }

        if (current_percent > 1f ||
            current_percent < 0f ||
            float.IsNaN(current_percent) ||
            float.IsInfinity(current_percent))
        {
            return;
        }

        float   max_position = (mAvatarFireAnimMinApexPercent + mAvatarFireAnimMaxApexPercent) * 0.5f;
        if (anim.speed > 0f && current_percent > max_position)
        {
            anim.speed = 1f;
        }
    }

    public static GameObject GetAvatar()
    {
        return mAvatar;
    }

    public static float AvatarGetScale()
    {
        return mAvatarScale;
    }

    public static Vector3 AvatarGetPosition()
    {
        if (mAvatar == null)
        {
            return Vector3.zero;
        }
        return mAvatar.transform.position;
    }

    public static Vector3 AvatarGetSpellPosition()
    {
        // Point above and in front of the avatar's root, scaled by its logical scale. At scale 1
        // it sits 0.39 up and 0.3 along the active camera's forward.
        if (mAvatar == null)
        {
            return Vector3.zero;
        }

        Camera  cam = GameManager.Instance.GetActiveCamera();

        Vector3 pos = mAvatar.transform.position + 
                      Vector3.up * MainGameCamera.AvatarGetScale() * 3.9f * kAvatarModelScale + 
                      cam.transform.forward * MainGameCamera.AvatarGetScale() * 3.0f * kAvatarModelScale;
        return pos;
    }

    public static void AvatarSetPosition(Vector3 position)
    {
        if (mAvatar == null)
        {
            return;
        }
        mAvatar.transform.position = position;
    }

    [ScriptFunction("SetAvatarPosition")]
    public static void SetAvatarPosition(float x, float y, float z)
    {
        AvatarSetPosition(new Vector3(x, y, z));
    }

    [ScriptFunction("MenuAvatarPositionScale")]
    public static void MenuAvatarPositionScale(float x, float y, float z, float scale)
    {
        // Stores the menu placement and applies it at once. CreditsAvatarPositionScale below only
        // stores its values; they are applied by MenuResetAvatar(true).
        mMenuAvatarPosition = new Vector3(x, y, z);
        mMenuAvatarScale = scale;
        MenuResetAvatar(false);
    }

    [ScriptFunction("CreditsAvatarPositionScale")]
    public static void CreditsAvatarPositionScale(float x, float y, float z, float scale)
    {
        mCreditsAvatarPosition = new Vector3(x, y, z);
        mCreditsAvatarScale = scale;
    }

    [ScriptFunction("MenuResetAvatar")]
    public static void MenuResetAvatar(bool credits_menu)
    {
        // Both branches go through SetAvatarScaleTrans, which rebuilds the avatar state at the
        // chosen scale with full opacity.
        if (credits_menu)
        {
            AvatarSetPosition(mCreditsAvatarPosition);
            SetAvatarScaleTrans(mCreditsAvatarScale, 1f);
        }
        else
        {
            AvatarSetPosition(mMenuAvatarPosition);
            SetAvatarScaleTrans(mMenuAvatarScale, 1f);
        }
    }

    public static void AvatarSetPositionOffset(Vector3 position_offset)
    {
        mAvatarPositionOffset = position_offset;
    }

    public static void AvatarSetScale(float scale)
    {
        // Writes the value straight into localScale, without kAvatarModelScale and without
        // updating mAvatarScale, unlike AvatarCreate.
        AvatarSetVisible(true);
        if (mAvatar)
        {
            mAvatar.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    public static void AvatarSetVisible(bool visible)
    {
        if (mAvatar != null)
        {
            mAvatar.SetActive(visible);
        }
    }

    public static bool AvatarIsVisible()
    {
        if (mAvatar == null || !mAvatar.activeInHierarchy)
        {
            return false;
        }
        return true;
    }

    public static void AvatarCreate(float scale, float trans_percent)
    {
        // The prefab is instantiated only on the first call; later calls reuse the same object and
        // reset its state. A scale of zero or less keeps the current scale, and a negative
        // trans_percent keeps the current opacity. SetAvatarAtCamera passes −1 for both to reset
        // state alone. The idle snap runs before the request fields are cleared.
        if ( mAvatar == null )
        {
            Object      prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.Necromancer, true);
            mAvatar = Instantiate(prefab) as GameObject;
        }
        AvatarSetVisible(true);
        AvatarRequestIdle(false, true);
        if (scale > 0f)
        {
            mAvatar.transform.localScale = new Vector3(scale * kAvatarModelScale, scale * kAvatarModelScale, scale * kAvatarModelScale);
            mAvatarScale = scale;
        }
        mAvatarAnimRequested = eAvatarAnim.None;
        mAvatarActualAnim = eAvatarAnim.None;
        mAvatarAtCameraEnabled = true;
        mAvatarTarget = null;
        mAvatarFireDirection = Vector3.zero;
        mAvatarFireAnimStartedCount = 0;
        mAvatarFireAnimActive = eAvatarAnim.None;
        mAvatarPositionOffset = Vector3.zero;
        mAvatarFacingOffset = 0f;
        if (trans_percent >= 0f)
        {
            mAvatarTrans = trans_percent;
        }
    }

    [ScriptFunction("SetAvatarAtCamera")]
    public static void SetAvatarAtCamera(bool enabled)
    {
        mAvatarAtCameraEnabled = enabled;
        if (enabled)
        {
            AvatarCreate(-1f, -1f);
        }
    }

    public static Quaternion AvatarCalculateFacing(Vector3 desired_dir)
    {
        // first check if we are in a firing animation, adjust the facing to compensate

        Animator    anim = mAvatar.GetComponent<Animator>();

        float               normalized_time;
        AnimatorStateInfo	state_info = AvatarGetAnimStateInfo(out normalized_time);

        eAvatarAnim     actual_anim = mAvatarActualAnim;
        float           facing_offset = mAvatarAnimTable[actual_anim].mFacingOffset;
        float           cur_step = facing_offset - mAvatarFacingOffset;
        mAvatarFacingOffset = cur_step * 0.5f;

        if (actual_anim == eAvatarAnim.SpellCharge ||
            actual_anim == eAvatarAnim.SpellCast_0 ||
            actual_anim == eAvatarAnim.SpellCast_1 ||
            actual_anim == eAvatarAnim.SpellCast_2 ||
            actual_anim == eAvatarAnim.SpellCast_3)
        {
            float   min_apex;
            float   max_apex;
            float   start_time;
            float   percent_to_apex = CalculatePercentToApex(actual_anim, false, out min_apex, out max_apex, out start_time);

            float   ready_offset = mAvatarAnimTable[eAvatarAnim.IdleReady].mFacingOffset;
            float   release_offset = mAvatarAnimTable[actual_anim].mFacingOffset;
            float   offset_delta = release_offset - ready_offset;

            if (percent_to_apex != 0f)
            {
                facing_offset = ready_offset + (offset_delta * (1f - Mathf.Abs(percent_to_apex)));
            }
            else
            {
                if (anim.speed < 0f)
                {
                    // During reversed playback, progress back toward the start is the normalized
                    // time divided by min_apex.
                    percent_to_apex = normalized_time / min_apex;
                }
                else
                {
                    percent_to_apex = Mathf.Max(0f, (normalized_time - max_apex) / (1f - max_apex));
                }
                facing_offset = ready_offset + (offset_delta * (1f - percent_to_apex));
            }
        }
        if (facing_offset != 0f)
        {
            // The offset in degrees is added to the XZ angle from Atan2, and the new direction is
            // kept level (y 0) for LookRotation.
            float   angle_rad = Mathf.Atan2(desired_dir.z, desired_dir.x) + facing_offset * Mathf.Deg2Rad;
            desired_dir = new Vector3(Mathf.Cos(angle_rad), 0f, Mathf.Sin(angle_rad));
        }

        Quaternion  quat = Quaternion.RotateTowards(mAvatar.transform.rotation,
                                                    Quaternion.LookRotation(desired_dir, Vector3.up),
                                                    20f);
        return quat;
    }

    public static void AvatarInitializeTransition(float delta_angle, bool turn_left)
    {
        // Sets up a turn as one or two plays of a 90-degree turn clip timed at 0.8 of its 0.933 s
        // duration, plus a steady yaw correction in degrees per second. Example: 60 degrees gives
        // speed 1.5, a turn time of 0.746 / 1.5 = 0.498 s and a correction of −30 / 0.498 = −60.3
        // degrees per second. Above 135 degrees two clip lengths are used: 150 degrees gives speed
        // 1.2, 1.244 s and −30 / 1.244 = −24.1. Turning right flips the correction's sign.
        AnimData    anim_data = mAvatarAnimTable[eAvatarAnim.TurnLeft90];
        float       duration = anim_data.mDuration * 0.8f;

        bool        is_large = delta_angle > 135f;

        // Integer remainder, so fractional degrees are dropped: 150.7 gives 60.
        int         angle_remainder = ((int)delta_angle) % 90;

        float       speed_mult = 1f;
        if (is_large)
        {
            speed_mult = 180f / delta_angle;
            mAvatarTurnTime = 2f * duration / speed_mult;
            mAvatarTurnAdjust = -(90f - angle_remainder)/mAvatarTurnTime;
        }
        else
        {
            speed_mult = 90f / delta_angle;
            mAvatarTurnTime = duration / speed_mult;
            mAvatarTurnAdjust = (delta_angle > 90f) ? angle_remainder/mAvatarTurnTime : -(90f - angle_remainder)/mAvatarTurnTime;
        }
        mAvatarTurnLeft = turn_left;
        if (!turn_left)
        {
            mAvatarTurnAdjust *= -1f;
        }

        Animator    anim = mAvatar.GetComponent<Animator>();
        anim.speed = speed_mult;
    }

    public static bool AvatarUpdateTransition()
    {
        // Advances the turn by one frame and returns true while it goes on. With no target, the
        // turn is not advanced. When the time runs out, speed is restored and the avatar snaps to
        // the rest idle. During the turn, the turn clip is requested again if the Animator has
        // left it, and the correction is added to the current yaw.
        if (mAvatarTurnTime <= 0f || mAvatarTarget == null)
        {
            return false;
        }

        Animator    anim = mAvatar.GetComponent<Animator>();

        mAvatarTurnTime -= Time.deltaTime;
        if (mAvatarTurnTime <= 0f)
        {
            mAvatarTurnTime = 0f;
            anim.speed = 1f;

            AvatarRequestIdle(false, true);
            return false;
        }

        float               normalized_time;
        AnimatorStateInfo	state_info = AvatarGetAnimStateInfo(out normalized_time);
        if (!state_info.IsTag(mAvatarTurnLeft ? "TurnLeft90" : "TurnRight90"))
        {
            AvatarRequestAnim(mAvatarTurnLeft ? eAvatarAnim.TurnLeft90 : eAvatarAnim.TurnRight90, true, 0f);
        }

        if (mAvatarTurnAdjust != 0f)
        {
            float       angle_rad = mAvatarTurnAdjust * Time.deltaTime * Mathf.Deg2Rad;

            Vector3     dir = mAvatar.transform.forward;
            float       new_angle_rad = Mathf.Atan2(dir.z, dir.x) + angle_rad;
            Vector3     new_dir = new Vector3(Mathf.Cos(new_angle_rad), 0f, Mathf.Sin(new_angle_rad));
            Quaternion  quat = Quaternion.RotateTowards( mAvatar.transform.rotation,
                                                        Quaternion.LookRotation(new_dir, Vector3.up), 
                                                        360f);
            mAvatar.transform.rotation = quat;
        }
        return true;
    }

    public static void AvatarSetFireDirection(Vector3 fire_direction)
    {
        mAvatarFireDirection = fire_direction;
    }

    public static void AvatarSetTarget(Transform target)
    {
        // A target change of more than 30 degrees on the ground plane starts a turn. Setting the
        // first target, clearing it, or a smaller change just swaps the target. A negative y on
        // the cross product means turn left. Example: perpendicular directions give Dot 0, so 90
        // degrees.
        if (target == mAvatarTarget)
        {
            return;
        }
        if (mAvatarTarget != null && target != null)
        {
            Vector3  cur_dir = mAvatarTarget.transform.position - mAvatar.transform.position;
            cur_dir.y = 0f;
            cur_dir.Normalize();

            Vector3  next_dir = target.position - mAvatar.transform.position;
            next_dir.y = 0f;
            next_dir.Normalize();

            float   angle_deg = Mathf.Acos(Vector3.Dot(cur_dir, next_dir)) * Mathf.Rad2Deg;
            if (Mathf.Abs(angle_deg) > 30f)
            {
                bool   turn_left = Vector3.Cross(cur_dir, next_dir).y < 0f;
                AvatarInitializeTransition(angle_deg, turn_left);
            }
        }
        mAvatarTarget = target;
    }

    public static bool AvatarIsInTransition()
    {
        return mAvatarTurnTime > 0f;
    }

    public static Vector3 AvatarUpdatePositionAtCamera(bool snap_to_position = false)
    {
        // Keeps the avatar at the midpoint of the active rig's positions, on the ground, and
        // returns where it was placed. During Death the avatar stays where it is.
        if (mAvatarAnimRequested == MainGameCamera.eAvatarAnim.Death)
        {
            return mAvatar.transform.position;
        }

        Animator    anim = mAvatar.GetComponent<Animator>();

        Vector3     avatar_pos = (mCurrentCameraSettings.mMaxPos + mCurrentCameraSettings.mMinPos) * 0.5f;

        //	Smoothing over time. On long frames, this will overshoot and oscillate hugely

        Vector3     transition_pos = avatar_pos;

        // True only in idle states that are not crossfading. Only then does the avatar follow the
        // camera anchor.
        bool        in_idle_anim = mAvatarActualAnim == MainGameCamera.eAvatarAnim.None || mAvatarActualAnim == MainGameCamera.eAvatarAnim.IdleRest || mAvatarActualAnim == MainGameCamera.eAvatarAnim.IdleReady;
        if (anim.IsInTransition(0))
        {
            in_idle_anim = false;
        }

        // An animation with a start offset has moved the avatar on purpose. While the shown or the
        // requested animation has one, the avatar keeps its horizontal position.
        bool        in_fixed_anim = mAvatarAnimTable[mAvatarActualAnim].mAnimStartOffset != Vector3.zero ||
                                    mAvatarAnimTable[mAvatarAnimRequested].mAnimStartOffset != Vector3.zero;

        Vector3     diff_y_only = avatar_pos - mAvatar.transform.position;
        float       initial_height_diff = Mathf.Abs(diff_y_only.y);
        diff_y_only.y = 0f;

        float       distance_offset = diff_y_only.magnitude;

        // Gaps of more than 0.5 vertically or 2 horizontally, or an explicit request, put the
        // avatar at the anchor in one step.
        if (initial_height_diff > 0.5f || distance_offset > 2f || snap_to_position)
        {
            distance_offset = 0f;
            transition_pos = avatar_pos;
            snap_to_position = true;
        }

        // While not snapping, the height below covers 1 percent of its gap per call; snapping or a
        // fixed animation applies it in full.
        float       transition_scale = (snap_to_position || in_fixed_anim) ? 1f : 0.01f;

        // During a non-idle or fixed animation the avatar keeps its horizontal position. In idle
        // with a position offset set, it stands at the anchor moved by the offset along the
        // camera's forward (z) and side (x).
        if (in_fixed_anim || !in_idle_anim)
        {
            transition_pos = mAvatar.transform.position;
        }
        else if (mAvatarPositionOffset != Vector3.zero)
        {
            Vector3 cam_forward = GameManager.Instance.GetActiveCamera().transform.forward.normalized;
            Vector3 cam_side = Vector3.Cross(Vector3.up, cam_forward);

            Vector3 offset_pos = avatar_pos;

            offset_pos += cam_forward * mAvatarPositionOffset.z;
            offset_pos += cam_side * mAvatarPositionOffset.x;

            transition_pos = offset_pos;
        }
        else if (in_idle_anim && distance_offset > 0.25f)
        {
            diff_y_only.Normalize();
            transition_pos += diff_y_only * distance_offset * transition_scale;
        }

        // solve height
        Vector3  height = transition_pos;
        // Height comes from the ground under the chosen position and is scaled by
        // transition_scale. At 0.01, a 0.5 drop moves 0.005 per call.
        GameManager.GetGroundPosition(ref height);
        float    height_diff = height.y - mAvatar.transform.position.y;
        transition_pos.y = mAvatar.transform.position.y + (height_diff * transition_scale);

        bool    is_game_level_active;
        // A fresh ground height is taken when the level query fails, when a game level is active,
        // or just after ResetCenter set the marker. Otherwise the stored height is used, so
        // outside an active level the avatar stays at a fixed height.
        if (!GameManager.Instance.GameLevelIsActive(out is_game_level_active) || is_game_level_active || mAvatarGroundHeight == 100000000)
        {
            mAvatarGroundHeight = height.y;
        }
        else
        {
            transition_pos.y = mAvatarGroundHeight;
        }

        if (TutorialManager.TutorialEnabled())
        {
            // While the tutorial runs, the stored height always replaces the sampled one.
            transition_pos.y = mAvatarGroundHeight;
        }

        mAvatar.transform.position = transition_pos;

        return transition_pos;
    }

    private void UpdateAvatar()
    {
        // Runs once per camera update, at the end of UpdateCameraTransform. Applies opacity first.
        // Unless the avatar is dying, it then keeps the animator parameters consistent, slows a
        // finished cast, reads the shown state, closes out requests and turns the avatar toward
        // its target or fire direction.
        if (mAvatar == null)
        {
            return;
        }
        if (!mAvatar.activeInHierarchy)
        {
            return;
        }

        SkinnedMeshRenderer     smr = mAvatar.GetComponentInChildren<SkinnedMeshRenderer>();
        Material    material = (smr != null) ? mAvatar.GetComponentInChildren<SkinnedMeshRenderer>().material : null;
        if (material != null)
        {
            // Only the alpha of the first skinned mesh's material is replaced with mAvatarTrans;
            // the material's shader decides whether alpha shows.
            Color color = material.color;
            Color new_color = new Color(color.r, color.g, color.b, mAvatarTrans);
            material.color = new_color;
        }

        if (mAvatarAnimRequested == eAvatarAnim.Death)
        {
            return;
        }

        AvatarValidateExclusives();
        UpdateFireRequestAnim();

        eAvatarAnim       last_anim = mAvatarActualAnim;
        mAvatarActualAnim = AvatarGetActualAnim();

        // Arriving in an idle state from any non-idle state ends the request and the fire
        // sequence.
        if (last_anim != eAvatarAnim.IdleRest && last_anim != eAvatarAnim.IdleReady)
        {
            if (mAvatarActualAnim == eAvatarAnim.IdleRest || mAvatarActualAnim == eAvatarAnim.IdleReady)
            {
                AvatarReturnedToIdle();
            }
        }

        Animator    anim = mAvatar.GetComponent<Animator>();
        float               normalized_time;
        AnimatorStateInfo	state_info = AvatarGetAnimStateInfo(out normalized_time);

        // Request lifecycle. For a bool-driven request, the bool is lowered once the Animator has
        // settled in the state, so the state does not restart; after that, leaving the state ends
        // the request. A manual request ends once its state passes 90 percent of the clip. Until a
        // request ends, AvatarRequestAnim refuses non-snap requests.
        if (mAvatarAnimRequested != eAvatarAnim.None)
        {
            AnimData    anim_data = mAvatarAnimTable[mAvatarAnimRequested];
            if (!anim_data.mManualTrigger)
            {
                if (anim.GetBool(anim_data.mAnimStateHash))
                {
                    if (!anim.IsInTransition(0) && state_info.IsTag(anim_data.mAnimStateName))
                    {
                        anim.SetBool(anim_data.mAnimStateHash, false);
                    }
                }
                else
                {
                    if (!state_info.IsTag(anim_data.mAnimStateName))
                    {
                        mAvatarAnimRequested = eAvatarAnim.None;
                    }
                }
            }
            else
            {
                if (state_info.IsTag(anim_data.mAnimStateName) && normalized_time > 0.9f)
                {
                    mAvatarAnimRequested = eAvatarAnim.None;
                }
            }
        }

        // A running turn owns the rotation. Otherwise facing is set here only if at-camera mode is
        // off, or there is a target or fire direction. In at-camera mode with neither,
        // UpdateCameraTransform sets the facing from the camera direction.
        if (!AvatarUpdateTransition() && mAvatarAnimRequested != eAvatarAnim.Death)
        {
            if (!mAvatarAtCameraEnabled || mAvatarTarget != null || mAvatarFireDirection != Vector3.zero)
            {
                // Priority: the target's position, then a point one fire direction ahead, then
                // this camera object's position. The vertical part is dropped before facing.
                Vector3 desired_dir = (mAvatarTarget != null) ? mAvatarTarget.position :
                                      (mAvatarFireDirection != Vector3.zero) ? mAvatar.transform.position + mAvatarFireDirection : Instance.transform.position;

                Vector3     diff = desired_dir - mAvatar.transform.position;
                diff.y = 0f;
                diff.Normalize();

                mAvatar.transform.rotation = AvatarCalculateFacing(diff);
            }
        }
    }

    public void SetManualUpdate(bool enabled)
    {
        mMainCameraManualUpdate = enabled;
    }

    [ScriptFunction("SetCameraFollowCurve")]
    public static void SetCameraFollowCurve(string follow_curve, string aim_curve, float duration)
    {
        // Both curves are looked up by name and the timer restarts. If the follow curve is
        // unknown, nothing changes and any running curve goes on. An unknown aim curve leaves the
        // camera using the follow curve's own direction.
        BezierPathManager.BezierPath   new_curve = BezierPathManager.GetCurve(follow_curve);
        if (new_curve != null)
        {
            mCameraFollowCurve = new_curve;
            mCameraFollowCurveDuration = duration;
            mCameraFollowCurveElapsed = 0f;
            mCameraAimCurve = BezierPathManager.GetCurve(aim_curve);
        }
    }

    public static float GetCameraFOVPercent()
    {
        // Below the default FOV, how far the lens has narrowed, as a fraction of 30: 45 gives 0.5
        // and 30 gives 1. At or above the default it returns 1.
        if (mMainCameraCurFOV < kMainCameraDefaultFOV)
        {
            return (kMainCameraDefaultFOV - mMainCameraCurFOV) / kMainCameraMinFOV;
        }
        return 1f;
    }

    public void UpdateCameraTransform(float t, float fov)
    {
        // update fixed position camera
        if (mAvatarAtCameraEnabled)
        {
            AvatarUpdatePositionAtCamera();

            Vector3     look_at_pos = (mCurrentCameraSettings.mMaxPos + mCurrentCameraSettings.mMinPos) * 0.5f;
            GameManager.GetGroundPosition(ref look_at_pos);
            // Weight is 1 at the minimum FOV of 30, 0 at 75 and 0.333 at the default 60. It reads
            // the stored FOV, not the fov argument.
            float       fov_weight = 1f - (mMainCameraCurFOV - kMainCameraMinFOV)/45f;

            Vector3     cam_dir = mCurrentCameraSettings.mMinDir + ((mCurrentCameraSettings.mMaxDir - mCurrentCameraSettings.mMinDir) * (1f - t));
            if (cam_dir != Vector3.zero)
            {
                cam_dir.Normalize();

                // Back distance and height grow with the avatar scale. Example at scale 1 and FOV
                // 60: 1.1 units back along the view and 0.783 up.
                Vector3     cam_pos = look_at_pos - ((cam_dir * AvatarGetScale()) * (0.90000004f + 0.6f * fov_weight));
                cam_pos.y += AvatarGetScale() * (0.8f - 0.05f*fov_weight);
                transform.position = cam_pos;

                Quaternion  quat = Quaternion.LookRotation(cam_dir, Vector3.up);

                // In this mode the avatar faces along the camera direction, shifted by its
                // animation's facing offset.
                mAvatar.transform.rotation = AvatarCalculateFacing(cam_dir);

                // Player slide in
                if (!GameManager.Instance.IsPlayerAlive())
                {
                    // While the player is dead, the stored FOV moves 5 percent of the way toward
                    // 75 each call. Above 60 this shows as pitch below, not as a wider lens.
                    mMainCameraCurFOV = mMainCameraCurFOV * 0.95f + kMainCameraMaxFOV * 0.05f;
                }

                // Pitch eases in with the sine of the squared distance from the default FOV. Above
                // 60 the distance is measured over 15 degrees and the back pitch applies: 75 gives
                // the full back pitch, and 67.5 gives sin(0.393) = 0.383 of it, or 0.096 with the
                // 0.25 default. Below 60 the distance is measured over 30 degrees and the forward
                // pitch applies.
                float   looking_down_t = 0f;
                if (fov > kMainCameraDefaultFOV)
                {
                    float   normalized_t = (fov - kMainCameraDefaultFOV) / 15f;
                    float   sin_t = Mathf.Sin(normalized_t * normalized_t * Mathf.PI * 0.5f);
                    looking_down_t = sin_t * mCurrentCameraSettings.mBackPitch;
                }
                else if (fov < kMainCameraDefaultFOV)
                {
                    float   normalized_t = (kMainCameraDefaultFOV - fov) / kMainCameraMinFOV;
                    float   sin_t = Mathf.Sin(normalized_t * normalized_t * Mathf.PI * 0.5f);
                    looking_down_t = sin_t * mCurrentCameraSettings.mForwardPitch;
                }
                if (looking_down_t > 0f)
                {
                    // Blends the view toward straight down by looking_down_t before normalizing;
                    // at 0.25 that is three parts view to one part down.
                    Vector3	    pitch_dir = ((1f - looking_down_t) * cam_dir) + (looking_down_t * Vector3.down);
                    pitch_dir = pitch_dir.normalized;

                    Quaternion  pitch_quat = Quaternion.LookRotation(pitch_dir, Vector3.up);
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, pitch_quat, 360f);
                }
                else
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, quat, 360f);
                }
            }
        }
        else
        {
            // Rig mode. A zero interpolated position counts as unset and leaves the camera where
            // it is. Here t runs from min to max, while the at-camera branch uses 1 − t.
            Vector3	cam_pos = mCurrentCameraSettings.mMinPos + ((mCurrentCameraSettings.mMaxPos - mCurrentCameraSettings.mMinPos) * t);
            if (cam_pos != Vector3.zero)
            {
                transform.position = cam_pos;
            }

            Vector3	cam_dir = mCurrentCameraSettings.mMinDir + ((mCurrentCameraSettings.mMaxDir - mCurrentCameraSettings.mMinDir) * t);
            if (cam_dir != Vector3.zero)
            {
                cam_dir.Normalize();

                Quaternion  quat = Quaternion.LookRotation(cam_dir, Vector3.up);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, quat, 360f);
            }
        }

        //	Set the field of view on the camera
        mMainCamera.GetComponent<Camera>().fieldOfView = UnityEngine.Mathf.Min(kMainCameraDefaultFOV, fov);

        // Runs after the camera has moved, so facing and fade use this step's pose.
        UpdateAvatar();
    }

    public static void SetCameraFollowCurvePercent(float percent)
    {
        // Moves the follow curve ahead to at least percent of its duration, and never back,
        // because the larger elapsed time is kept.
        if (mCameraFollowCurve == null || mCameraFollowCurveDuration <= 0f)
        {
            return;
        }

        mCameraFollowCurveElapsed = UnityEngine.Mathf.Max(mCameraFollowCurveElapsed, mCameraFollowCurveDuration * percent);
    }

    private void UpdateCameraFollowCurve(Vector3 game_cam_pos, Vector3 game_cam_dir)
    {
        // While a follow curve is running, replaces the transform just set by
        // UpdateCameraTransform, and drops the curve when its time is up. Time is eased by a
        // quarter sine, and the result is blended toward the normal camera by the square of that.
        // At half the duration the eased time is 0.707 and the blend is an even 0.5.
        if (mCameraFollowCurve != null)
        {
            mCameraFollowCurveElapsed += Time.deltaTime;
            if (mCameraFollowCurveElapsed >= mCameraFollowCurveDuration)
            {
                mCameraFollowCurve = null;
            }
            else
            {
                float       normalized_time = mCameraFollowCurveElapsed / mCameraFollowCurveDuration;
                normalized_time = UnityEngine.Mathf.Sin(normalized_time * Mathf.PI * 0.5f);
                Vector3     dolly_pos;
                Vector3     dolly_dir;
                mCameraFollowCurve.GetPositionDirection(normalized_time, out dolly_pos, out dolly_dir);
                if (mCameraAimCurve != null)
                {
                    Vector3     dolly2_pos;
                    Vector3     dolly2_dir;
                    mCameraAimCurve.GetPositionDirection(normalized_time, out dolly2_pos, out dolly2_dir);
                    // With an aim curve, the camera looks from the follow point toward the aim
                    // point at the same eased time.
                    dolly_dir = (dolly2_pos - dolly_pos).normalized;
                }

                float   m = normalized_time * normalized_time;
                dolly_pos = ((1f - m) * dolly_pos) + (m * game_cam_pos);
                // The blended direction is not normalized; LookRotation only needs its
                // orientation.
                dolly_dir = ((1f - m) * dolly_dir) + (m * game_cam_dir);

                transform.position = dolly_pos;
                transform.rotation = Quaternion.LookRotation(dolly_dir);
            }
        }
    }

    public static void ToggleDebugCamera()
    {
        // The debug camera copies MainGameObject's pose only the first time it is turned on; later
        // toggles keep it where it was left.
        GameObject  cam_go = GameObject.Find("MainGameObject");

        GameObject  go = GameObject.Find("UIManager");
        Transform   tf = (go != null) ? go.transform.FindChild("DebugCameraObject/First Person Controller") : null;
        if (tf != null)
        {
            bool    on = !tf.gameObject.activeInHierarchy;
            tf.gameObject.SetActive(on);
            if (on && cam_go != null && mInitializeDebugCamera)
            {
                mInitializeDebugCamera = false;
                tf.transform.position = cam_go.transform.position;
                tf.transform.rotation = cam_go.transform.rotation;
            }
        }
    }
    
    public static void ToggleDebugCameraMovement()
    {
        GameObject  go = GameObject.Find("UIManager");
        Transform   tf = (go != null) ? go.transform.FindChild("DebugCameraObject/First Person Controller") : null;
        if (tf != null)
        {
            //  Debug camera movement is symetrical for turn and pitch
            bool    on = !tf.GetComponent<MouseLook>().enabled;
            tf.GetComponent<MouseLook>().enabled = on;

            Transform   main_cam_tf = tf.FindChild("Main Camera");
            if (main_cam_tf != null)
            {
                //  Main camera movement is asymetrical for turn and pitch. This allows free turn, but locked pitch movement
                main_cam_tf.GetComponent<MouseLook>().enabled = on;
            }
        }
    }

    public static void DebugCameraAdjustHeight(float amount)
    {
        GameObject  go = GameObject.Find("UIManager");
        Transform   tf = (go != null) ? go.transform.FindChild("DebugCameraObject/First Person Controller") : null;
        if (tf != null)
        {
            // The debug camera's height is changed through its y scale, which grows by amount on
            // each call.
            float   step = tf.transform.localScale.y;
            tf.transform.localScale = new Vector3(1f, step + amount, 1f);
        }
    }

    public static void ToggleHUD()
    {
        GameObject  go = GameObject.Find("HUDGroup");
        Transform   tf = (go != null) ? go.transform.FindChild("HUD") : null;
        if (tf != null)
        {
            bool    on = !tf.gameObject.activeInHierarchy;
            tf.gameObject.SetActive(on);
        }
    }

    void OnDisable()
    {
    }

    public void Update()
    {
        // Frame and GUI work is handed on to GameManager; this object is where those Unity
        // messages come in.
        mGameManager.FrameUpdate();
        SpawnWaveManager.UpdateFPS();
    }

    private void OnGUI()
    {
        mGameManager.OnGUI();
    }

    public void FixedUpdate()
    {
        // Camera control runs at the physics rate. Horizontal input moves t and vertical input
        // moves the FOV, both divided by 10 / mMoveSpeed. Example with mMoveSpeed 1, full input
        // and a 0.02 step: t changes by 1/3 × 0.02 × 0.1 = 0.00067 per step, about 0.033 per
        // second at 50 steps. The FOV changes by 0.03 degrees per step and narrows for positive
        // vertical input.
        mGameManager.FixedUpdate();

        float   range = 1f / 3f;
        float   speed = 10f / mCurrentCameraSettings.mMoveSpeed;
        float   value_left_right = mPlayerController.GetHorizontal() / speed;
        float   t_delta_horizontal = range * Time.deltaTime * value_left_right;

        mMainCameraT = Mathf.Clamp(mMainCameraT + t_delta_horizontal, 0, 1);

        float	value_up_down = mPlayerController.GetVertical() / speed;
        float	fov_delta_vertical = -range * Time.deltaTime * value_up_down * 45f;
        mMainCameraCurFOV = Mathf.Clamp(mMainCameraCurFOV + fov_delta_vertical, kMainCameraMinFOV, kMainCameraMaxFOV);

        if (!mMainCameraManualUpdate)
        {
            UpdateCameraTransform(mMainCameraT, mMainCameraCurFOV);
            UpdateCameraFollowCurve(transform.position, transform.forward);
        }

        // temp debug info for camera
        bool            old_debug_text = true;
        GameObject      user_interface = GameObject.Find("UIManager");
        Transform       debug_camera = (user_interface != null) ? user_interface.transform.FindChild("DebugCameraObject/First Person Controller") : null;
        if (!old_debug_text && debug_camera != null)
        {
            Vector3     dc_pos = debug_camera.transform.position;
            Vector3     dc_dir = debug_camera.transform.forward;
            string    cam_pos_str = string.Format("pos: {0:f2}, {1:f2}, {2:f2}", dc_pos.x, dc_pos.y, dc_pos.z);
            string    cam_dir_str = string.Format("dir: {0:f2}, {1:f2}, {2:f2}", dc_dir.x, dc_dir.y, dc_dir.z);
            DebugDraw.ScreenText(InputManager.ScreenDist(0.05f), InputManager.ScreenDist(0.25f), cam_pos_str,
                                 Color.green, Time.deltaTime * 3f);
            DebugDraw.ScreenText(InputManager.ScreenDist(0.05f), InputManager.ScreenDist(0.3f), cam_dir_str,
                                 Color.green, Time.deltaTime * 3f);

            DebugDraw.CancelRequest(mDebugCameraTerrainPosID);
            DebugDraw.CancelRequest(mDebugCameraTerrainLabelID);

            Vector3     ground_pos = GameManager.Instance.GetCameraTerrainPosition();
            if (ground_pos != Vector3.zero)
            {
                mDebugCameraTerrainPosID = DebugDraw.WorldCube(ground_pos, new Vector3(0.15f,0.15f,0.15f), Color.yellow, 5f);
                mDebugCameraTerrainLabelID = DebugDraw.WorldText( ground_pos + Vector3.up,
                                                                  string.Format("{0:f2}, {1:f2}, {2:f2}", ground_pos.x, ground_pos.y, ground_pos.z),
                                                                  Color.yellow, 5f, 1f);
            }
        }
    }


    //
    // script exports
    //

    [ScriptFunction("SetAvatarScaleTrans")]
    public static void SetAvatarScaleTrans(float scale, float trans_percent)
    {
        // Rebuilds the avatar state through AvatarCreate at the given scale, with opacity set to
        // full.
        mAvatarScale = scale;
        mAvatarTrans = 1;
        AvatarCreate(mAvatarScale, mAvatarTrans);
    }

    [ScriptFunction("SetAvatarVisible")]
    public static void SetAvatarVisible(bool visible)
    {
        AvatarSetVisible(visible);
    }

    [ScriptFunction("MenuCameraPosition")]
    public static void MenuCameraPosition(float x, float y, float z)
    {
        // Menu and game rig setters for scripts. Set position and direction before the parameters,
        // because SetDistAngle spreads the pairs around their current midpoints.
        mMenuCameraSettings.SetPosition(new Vector3(x, y, z));
    }

    [ScriptFunction("GameCameraPosition")]
    public static void GameCameraPosition(float x, float y, float z)
    {
        mGameCameraSettings.SetPosition(new Vector3(x, y, z));
    }

    [ScriptFunction("MenuCameraDirection")]
    public static void MenuCameraDirection(float x, float y, float z)
    {
        mMenuCameraSettings.SetDirection(new Vector3(x, y, z));
    }

    [ScriptFunction("GameCameraDirection")]
    public static void GameCameraDirection(float x, float y, float z)
    {
        mGameCameraSettings.SetDirection(new Vector3(x, y, z));
    }

    [ScriptFunction("MenuCameraParameters")]
    public static void MenuCameraParameters(float dist, float angle_deg, float speed, float forward_pitch, float back_pitch)
    {
        mMenuCameraSettings.SetDistAngle(dist, angle_deg, speed, forward_pitch, back_pitch);
    }

    [ScriptFunction("GameCameraParameters")]
    public static void GameCameraParameters(float dist, float angle_deg, float speed, float forward_pitch, float back_pitch)
    {
        mGameCameraSettings.SetDistAngle(dist, angle_deg, speed, forward_pitch, back_pitch);
    }
}
