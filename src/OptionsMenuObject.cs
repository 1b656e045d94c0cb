/*
 * Runs the options screen and the settings behind it. NotifySetGraphicsLevel clamps a graphics
 * tier, stores it in the player profile, and applies a quality level, physics step value, screen
 * resolution and UI scale; DetectGraphicsLevel picks that tier from the Android version.
 * Initialize fills the options widgets from the profile and resets the avatar and credits timers,
 * and Shutdown hides the canvas. FixedUpdate uses the same static timers each physics step: it
 * starts a dance when the animation countdown ends, walks the avatar toward the credits spot, and
 * scrolls the credits unless the user drags them. Boundary holds four float limits.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuObject : MonoBehaviour
{
    /// <summary>
    /// Count is only an upper bound for clamping. Default gets the same settings and checkmark as
    /// High.
    /// </summary>
    public enum ePerformanceLevel
    {
        Default,
        High,
        Med,
        Low,
        Count
    }

    /// <summary>
    /// mCurrentFixedDeltaTime is set between these bounds: Min for the High tier, Avg for the
    /// others, rising toward Max through NotifyFPSCritical.
    /// </summary>
    public const float kFixedDeltaTimeMin = 0.02f;
    public const float kFixedDeltaTimeAvg = 0.03f;
    public const float kFixedDeltaTimeMax = 0.04f;
    public static float mCurrentFixedDeltaTime = OptionsMenuObject.kFixedDeltaTimeAvg;
    /// <summary>
    /// Height divided by width, used to derive the target height for each tier. It stays 1.0 until
    /// InitializeResolution runs, so a tier applied before that gets a square resolution such as
    /// 1024x1024.
    /// </summary>
    public static float mScreenHeightMultiplier = 1.0f;
    public static float mAnimationTimer = 0.0f;
    public static bool mMoveToOptionsPos = false;
    public static float mCreditsTimer = 0.0f;
    public static float mCreditsOffset = 0.0f;
    /// <summary>
    /// Time of the last accepted NotifyFPSCritical call, so that call adjusts the step at most once
    /// every 3 seconds.
    /// </summary>
    public static float mNotifyFPSTimestamp = 0.0f;
    public static bool mShowPerformanceToolTip = false;

    public static void InitializeResolution()
    {
        // For example, a 1920x1080 screen gives 1080 / 1920 = 0.5625, so the High tier later sets
        // 1024x576.
        mScreenHeightMultiplier = (float) Screen.height / (float) Screen.width;
    }

    #region OptionsMenu

    public static int DetectGraphicsLevel()
    {
        // High is the fallback whenever the OS string has no "Android OS " prefix.
        int lDetectedLevel = (int) ePerformanceLevel.High;
        string lOperatingSystem = SystemInfo.operatingSystem;
        int lPos = lOperatingSystem.IndexOf("Android OS ");
        if (lPos >= 0)
        {
            // Offset 11 is the length of "Android OS ", so this reads only the first version
            // digit. "Android OS 4.4" gives Med, while "Android OS 10" reads '1' and gives High.
            char lAndroidVersion = lOperatingSystem[lPos + 11];
            if (lAndroidVersion == '4')
            {
                lDetectedLevel = (int) ePerformanceLevel.Med;
            }
            else
            {
                lDetectedLevel = (int) ePerformanceLevel.High;
            }
        }

        // The call is forced, so the detected tier is applied even if the profile already holds
        // the same value.
        NotifySetGraphicsLevel(lDetectedLevel, true);
        return lDetectedLevel;
    }

    public static void NotifySetGraphicsLevel(int graphics_setting, bool force)
    {
        int lCurrentLevel = ProfileManager.PlayerProfile.GetGraphicsSetting();
        // Without force, re-selecting the stored tier applies nothing.
        if (lCurrentLevel == graphics_setting && !force)
        {
            return;
        }

        // Clamps to 0..Count-1, that is Default..Low. For example, 7 becomes Low and -2 becomes
        // Default.
        ePerformanceLevel lSetting = (ePerformanceLevel) Mathf.Max(0, Mathf.Min((int) ePerformanceLevel.Count - 1, graphics_setting));
        ProfileManager.PlayerProfile.SetGraphicsSetting((int) lSetting);

        if (lSetting == ePerformanceLevel.High || lSetting == ePerformanceLevel.Default)
        {
            // The highest tier uses quality index 3, the shortest step (0.02), a width of 1024 and
            // UI scale 600.
            QualitySettings.SetQualityLevel(3);
            mCurrentFixedDeltaTime = OptionsMenuObject.kFixedDeltaTimeMin;
            int lScreenHeight = (int) (1024 * mScreenHeightMultiplier);
            Screen.SetResolution(1024, lScreenHeight, true);
            UIManager.Initialize(600);
        }
        else if (lSetting == ePerformanceLevel.Med)
        {
            QualitySettings.SetQualityLevel(1);
            mCurrentFixedDeltaTime = OptionsMenuObject.kFixedDeltaTimeAvg;
            int lScreenHeight = (int) (820 * mScreenHeightMultiplier);
            Screen.SetResolution(820, lScreenHeight, true);
            UIManager.Initialize(480);
        }
        else
        {
            // Low and any other clamped value use quality index 0, a width of 614 and UI scale
            // 360.
            QualitySettings.SetQualityLevel(0);
            mCurrentFixedDeltaTime = OptionsMenuObject.kFixedDeltaTimeAvg;
            int lScreenHeight = (int) (614 * mScreenHeightMultiplier);
            Screen.SetResolution(614, lScreenHeight, true);
            UIManager.Initialize(360);
        }
    }

    public static void NotifyFPSCritical()
    {
        float lCurrTime = DebugDraw.GetSystemTime();
        float lDeltaTimestamp = lCurrTime - mNotifyFPSTimestamp;
        // Calls less than 3 seconds after the last accepted one are ignored.
        if (lDeltaTimestamp >= 3.0f)
        {
            mNotifyFPSTimestamp = lCurrTime;
            if (mCurrentFixedDeltaTime < OptionsMenuObject.kFixedDeltaTimeMax)
            {
                // Adds 0.005 per accepted call. Starting from Avg (0.03), the first call gives
                // 0.035, which passes Avg and raises the tooltip flag.
                mCurrentFixedDeltaTime += 0.005f;
                if (mCurrentFixedDeltaTime > OptionsMenuObject.kFixedDeltaTimeAvg)
                {
                    mShowPerformanceToolTip = true;
                }
            }
        }
    }

    public static void Initialize()
    {
        // The code looks up objects by name each time it runs. The per-option lookups below skip
        // any group that is not found.
        GameObject lCanvasGrp = GameObject.Find("OptionsMenuGroup");

        // Show the Options Canvas
        GameObject lCanvasContent = lCanvasGrp != null ? lCanvasGrp.transform.FindChild("OptionsContent").gameObject : null;
        if (lCanvasContent != null)
        {
            lCanvasContent.SetActive(true);
        }

        // Initial value of the credits scroll
        GameObject lCreditsDetails = lCanvasGrp != null ? lCanvasGrp.transform.FindChild("OptionsContent/CreditsPanel/ScrollView/Details").gameObject : null;
        if (lCreditsDetails != null)
        {
            RectTransform lRectTransform = lCreditsDetails.GetComponent<RectTransform>();
            Vector3 lPosition = lRectTransform.transform.position;
            lPosition.y = 0.0f;
            mCreditsOffset = lPosition.y;
            lRectTransform.transform.position = lPosition;
        }

        // Initialize the options values
        float lMusicVolume = ProfileManager.PlayerProfile.GetMusicVolume();
        Transform lOption = lCanvasContent != null ? lCanvasContent.transform.FindChild("MusicVolumeGroup") : null;
        if (lOption != null)
        {
            lOption.GetComponent<Slider>().value = lMusicVolume;
            // Volume is scaled to a percentage and truncated: 0.75 shows "75", and 0.999 shows
            // "99". The shadow and main labels get the same text.
            string lMusicLevel = ((int) (lMusicVolume * 100)).ToString();
            lOption.FindChild("Level Shadow").GetComponent<Text>().text = lMusicLevel;
            lOption.FindChild("Level").GetComponent<Text>().text = lMusicLevel;
        }

        float lEffectsVolume = ProfileManager.PlayerProfile.GetEffectsVolume();
        lOption = lCanvasContent != null ? lCanvasContent.transform.FindChild("EffectsVolumeGroup") : null;
        if (lOption != null)
        {
            lOption.GetComponent<Slider>().value = lEffectsVolume;
            string lEffectsVolumeLevel = ((int) (lEffectsVolume * 100)).ToString();
            lOption.FindChild("Level Shadow").GetComponent<Text>().text = lEffectsVolumeLevel;
            lOption.FindChild("Level").GetComponent<Text>().text = lEffectsVolumeLevel;
        }

        bool lVibrateEnabled = ProfileManager.PlayerProfile.GetVibrateEnabled();
        lOption = lCanvasContent != null ? lCanvasContent.transform.FindChild("VibrateToggleGroup") : null;
        if (lOption != null)
        {
            lOption.GetComponent<Toggle>().isOn = lVibrateEnabled;
        }

        bool lCameraLeftEnabled = ProfileManager.PlayerProfile.GetCameraLeftEnabled();
        lOption = lCanvasContent != null ? lCanvasContent.transform.FindChild("CameraToggleGroup") : null;
        if (lOption != null)
        {
            lOption.GetComponent<Toggle>().isOn = lCameraLeftEnabled;
        }

        // Initialize the graphics settings
        ePerformanceLevel lSetting = (ePerformanceLevel) ProfileManager.PlayerProfile.GetGraphicsSetting();
        Transform lButtonHigh = lCanvasContent != null ? lCanvasContent.transform.FindChild("GraphicsLevel/High/Checkmark") : null;
        Transform lButtonMed = lCanvasContent != null ? lCanvasContent.transform.FindChild("GraphicsLevel/Med/Checkmark") : null;
        Transform lButtonLow = lCanvasContent != null ? lCanvasContent.transform.FindChild("GraphicsLevel/Low/Checkmark") : null;
        // These three checkmarks are dereferenced without null checks, unlike the other options.
        lButtonHigh.gameObject.SetActive(lSetting == ePerformanceLevel.Default || lSetting == ePerformanceLevel.High);
        lButtonMed.gameObject.SetActive(lSetting == ePerformanceLevel.Med);
        lButtonLow.gameObject.SetActive(lSetting == ePerformanceLevel.Low);

        // Initialize the tooltips
        bool lHelpTipsEnabled = ProfileManager.PlayerProfile.GetToolTipsEnabled();
        lOption = lCanvasContent != null ? lCanvasContent.transform.FindChild("HelpTipsGroup") : null;
        if (lOption != null)
        {
            lOption.GetComponent<Toggle>().isOn = lHelpTipsEnabled;
        }

        // Initialize the tooltip resetter
        bool lShowResetTooltips = SplashObject.mDebugEnabled || ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.Welcome);
        lOption = lCanvasContent != null ? lCanvasContent.transform.FindChild("HelpTipsGroup/ButtonHelpTipsReset") : null;
        if (lOption != null)
        {
            lOption.gameObject.SetActive(lShowResetTooltips);
        }

        // Reset the game and camera
        MainGameCamera.AvatarRequestIdle(false, true);
        // FixedUpdate starts the Macarena animation 3 seconds from now. Clearing mMoveToOptionsPos
        // makes the avatar use the wide 1.0 threshold first.
        mAnimationTimer = 3.0f;
        mMoveToOptionsPos = false;

        // Credits
        mCreditsTimer = 4.0f;
        mCreditsOffset = 0.0f;
    }

    public static void Shutdown()
    {
        GameObject lCanvasGrp = GameObject.Find("OptionsMenuGroup");

        // Hide the Options Canvas
        GameObject lCanvasContent = lCanvasGrp != null ? lCanvasGrp.transform.FindChild("OptionsContent").gameObject : null;
        if (lCanvasContent != null)
        {
            lCanvasContent.SetActive(false);
        }

        // Reduce(if higher) the fixed delta time
        mCurrentFixedDeltaTime = Mathf.Min(mCurrentFixedDeltaTime, OptionsMenuObject.kFixedDeltaTimeAvg);
    }

    #endregion

    #region Unity Callbacks

    public void FixedUpdate()
    {
        // The state is read before the decrement, so the animation starts only on the step where
        // the timer crosses zero. After that the timer keeps falling below zero without firing
        // again.
        bool lIsTimerOn = mAnimationTimer > 0.0f;
        mAnimationTimer -= Time.deltaTime;
        if (mAnimationTimer <= 0.0f && lIsTimerOn)
        {
            MainGameCamera.AvatarRequestAnim(MainGameCamera.eAvatarAnim.Macarena, true, 0.0f);
        }

        Vector3 lAvatarTargetPos = MainGameCamera.mCreditsAvatarPosition;
        Vector3 lAvatarPos = MainGameCamera.AvatarGetPosition();
        Vector3 lDirection = lAvatarTargetPos - lAvatarPos;
        lDirection.y = 0.0f;
        // This gives hysteresis. The avatar starts walking only when it is more than 1.0 away on
        // the horizontal plane, then keeps walking until it is within 0.05. Squared lengths are
        // compared.
        float lThreashold = mMoveToOptionsPos ? 0.05f : 1.0f;
        if (lDirection.sqrMagnitude > (lThreashold * lThreashold))
        {
            lDirection.Normalize();
            // Moves 0.05 per physics step, then snaps to the ground height.
            Vector3 lNewPosition = lAvatarPos + lDirection * 0.05f;
            GameManager.GetGroundPosition(ref lNewPosition);
            MainGameCamera.AvatarSetPosition(lNewPosition);
            mMoveToOptionsPos = true;
        }
        else
        {
            mMoveToOptionsPos = false;
        }

        GameObject lCanvasGrp = GameObject.Find("OptionsMenuGroup");
        GameObject lCreditsDetails = lCanvasGrp != null ? lCanvasGrp.transform.FindChild("OptionsContent/CreditsPanel/ScrollView/Details").gameObject : null;
        if (lCreditsDetails != null)
        {
            RectTransform lRectTransform = lCreditsDetails.GetComponent<RectTransform>();
            Vector3 lPosition = lRectTransform.transform.position;
            // An offset of 0 means no offset has been captured yet, so the current y becomes the
            // reference.
            if (mCreditsOffset == 0.0f)
            {
                mCreditsOffset = lPosition.y;
            }

            // Auto-scrolling updates the offset each time it moves, so a gap of more than 2 units
            // can only come from outside this method.
            if (Mathf.Abs(lPosition.y - mCreditsOffset) > 2.0f)
            {
                // User had dragged the content. Reset Credits timer
                mCreditsOffset = lPosition.y;
                mCreditsTimer = 4.0f;
            }

            // The visible height is 1024 - 404 = 620. Scrolling stops once offsetMax.y reaches the
            // content height minus 620; for 2000-unit content, that is at 1380.
            float kScrollViewHeight = (1024.0f - 404.0f);
            RectTransform lContentTransform = (RectTransform) lRectTransform.transform;
            float lOffset = lContentTransform.offsetMax.y;
            float lContentHeight = lContentTransform.rect.height;
            bool lScrollIsAtEnd = lOffset >= (lContentHeight - kScrollViewHeight);

            mCreditsTimer -= Time.deltaTime;
            if (mCreditsTimer <= 0.0f && !lScrollIsAtEnd)
            {
                // Scrolls 0.5 units per physics step and records the new y, so the next drag check
                // does not mistake this move for a drag.
                lPosition.y += 0.5f;
                lRectTransform.transform.position = lPosition;
                mCreditsOffset = lPosition.y;
            }
        }
    }

    #endregion

    #region External Notifications

    public static void NotifyCreditsOnClick()
    {
    }

    #endregion
}

[System.Serializable]
public class Boundary
{
    /// <summary>
    /// Limits on the X and Z axes. Serializable lets Unity store and edit them as a field.
    /// </summary>
    public float xMin, xMax, zMin, zMax;
}
