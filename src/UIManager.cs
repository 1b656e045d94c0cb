/*
 * Runs the game's on-screen interface. It draws immediate-mode text and buttons through GUI,
 * drives the in-game HUD found by name under "HUDGroup", runs the title bar with its animated
 * currency counters, and turns menu clicks into sounds, scene loads and notifications to other
 * managers. Nearly all state is static, so other code can call the HUD and title methods without a
 * reference, and each call finds its scene objects by name again instead of caching them.
 * Initialize must run before OnButtonPress or Label use the GUIStyle fields. The four cooldown
 * effect objects are filled through the ref arguments in Update, HUDSetElementCD drives them only
 * once they exist, and SetHUDVisible destroys them.
 */
using UnityEngine;
using System;

/// <summary>
/// Handles the hud and interface objects.
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Multiplier on the four font sizes that come from InputManager.ScreenDist in Initialize; at
    /// 1.0 it leaves them unchanged, and the title, demo and debug sizes ignore it.
    /// </summary>
    private const float kFontScalar = 1.0f;
    /// <summary>
    /// Shared by every style built in Initialize. Once it is non-null, a later Initialize() call
    /// with no argument returns at once.
    /// </summary>
    public static Font mGameFont = null;
    public static GUIStyle mStyleTitle = null;
    public static GUIStyle mStyleDebug = null;
    public static GUIStyle mStyleMenuButton = null;
    public static GUIStyle mStyleMenuLabel = null;
    public static GUIStyle mSpellButtonStyle = null;
    public static GUIStyle mUpgradeButtonStyle = null;
    public static GUIStyle mDemoButtonStyle = null;
    /// <summary>
    /// Palette colors for callers to pass to OnButtonPress and Label; no method in this class
    /// reassigns them.
    /// </summary>
    public static Color mDefaultColor = new Color(0.5f, 0.9f, 1.0f);
    public static Color mDebugColor = new Color(0.65f, 0.65f, 0.65f);
    public static Color mPlayerColor = new Color(0.6f, 1.0f, 0.8f);
    public static Color mPlayerDarkColor = new Color(0.4f, 0.66f, 0.53f);
    public static Color mNavigationColor = new Color(0.5f, 0.9f, 1.0f);
    public static Color mSpellsColor = new Color(0.8f, 0.5f, 1.0f);
    public static Color mUpgradeColor = Color.green;
    public static Color mRequirementsColor = Color.red;
    public static Color mDemoColor = Color.yellow;

    /// <summary>
    /// Stays true until the first TitleGroupUpdateCurrency call ends, so that first call never
    /// plays the coin sound and always clears the per-second rates.
    /// </summary>
    public static bool mInitialCurrencyUpdate = true;

// Public Methods

	public static void Initialize(int v_res = -1)
	{
		// With the font already loaded and no resolution given, nothing is rebuilt. Any v_res >= 0
		// reloads the font and replaces every style object, so callers holding an old GUIStyle
		// keep the old size.
		if (mGameFont != null && v_res < 0)
		{
            return;
		}
		if (v_res < 0)
		{
            // With 600, the resolution-based sizes below come out as 48 for the title (0.08 × 600)
            // and 33 for the demo and debug styles (0.055 × 600).
            v_res = 600; // kOrthographicSize
		}

        // Load the font (make sure it is in the Resource folder).
		mGameFont = Resources.Load("UI/BLKCHCRY") as Font;
        mStyleMenuButton = new GUIStyle();
        mStyleMenuButton.font = mGameFont;
		// The menu, spell and upgrade styles take their size from ScreenDist of a fraction and
		// ignore v_res. The (int) cast truncates, so a computed 32.9 becomes 32.
		mStyleMenuButton.fontSize = (int)(InputManager.ScreenDist(0.06f) * kFontScalar);
        mStyleMenuLabel = new GUIStyle();
        mStyleMenuLabel.font = mGameFont;
		mStyleMenuLabel.fontSize = (int)(InputManager.ScreenDist(0.06f) * kFontScalar);
        mSpellButtonStyle = new GUIStyle();
        mSpellButtonStyle.font = mGameFont;
		mSpellButtonStyle.fontSize = (int)(InputManager.ScreenDist(0.06f) * kFontScalar);
        mUpgradeButtonStyle = new GUIStyle();
        mUpgradeButtonStyle.font = mGameFont;
		mUpgradeButtonStyle.fontSize = (int)(InputManager.ScreenDist(0.045f) * kFontScalar);
        mStyleTitle = new GUIStyle();
        mStyleTitle.font = mGameFont;
		// Unlike the menu styles above, the title, demo and debug sizes scale with v_res instead
		// of ScreenDist.
		mStyleTitle.fontSize = (int)(0.08f * v_res);
        mDemoButtonStyle = new GUIStyle();
        mDemoButtonStyle.font = mGameFont;
        mDemoButtonStyle.fontSize = (int)(0.055f * v_res);
        mStyleDebug = new GUIStyle();
        mStyleDebug.font = mGameFont;
		mStyleDebug.fontSize = (int)(0.055f * v_res);
	}

	public static void Update()
	{
        GameObject v_ui_group = GameObject.Find("HUDGroup");
        // This two-step lookup, HUDGroup and then its child "HUD", is repeated in most HUD
        // methods; if HUDGroup is absent the method does nothing.
        GameObject v_hud = (v_ui_group != null) ? v_ui_group.transform.FindChild("HUD").gameObject : null;
        // Effects are placed only while the HUD is active in the hierarchy. Each static field is
        // passed by ref, so UpdateEffectAtPosition can create or replace the object it holds. The
        // pairs (0.02, 0.5) and (0.98, 0.5) keep the two ice effects apart on one axis, and (0.5,
        // 0.97) and (0.5, 0.03) keep lightning and fire apart on the other.
        if (v_hud != null && v_hud.activeInHierarchy)
        {
            ImperiumObject.UpdateEffectAtPosition(ref mHUDIceCD, GameManager.eElementType.Ice, InputManager.ScreenVector3(0.02f, 0.5f));
            ImperiumObject.UpdateEffectAtPosition(ref mHUDIce2CD, GameManager.eElementType.Ice, InputManager.ScreenVector3(0.98f, 0.5f));
            ImperiumObject.UpdateEffectAtPosition(ref mHUDLightningCD, GameManager.eElementType.Lightning, InputManager.ScreenVector3(0.5f, 0.97f));
            ImperiumObject.UpdateEffectAtPosition(ref mHUDFireCD, GameManager.eElementType.Fire, InputManager.ScreenVector3(0.5f, 0.03f));
            // The scale is set after the position calls, on every pass, so it applies to whatever
            // object each field now refers to.
            Vector3 v_scale = new Vector3(0.075f, 0.075f, 0.075f);
            mHUDIceCD.transform.localScale = v_scale;
            mHUDIce2CD.transform.localScale = v_scale;
            mHUDLightningCD.transform.localScale = v_scale;
            mHUDFireCD.transform.localScale = v_scale;
        }
    }

    /// <summary>
    /// Draws a text button with a one-color shadow and returns true only in the GUI pass where
    /// GUI.Button reports a click. button_pos uses a bottom-left origin; style is changed in place,
    /// so its textColor is left as the foreground color after the call.
    /// </summary>
    public static bool OnButtonPress(Vector3 button_pos, GUIStyle style, Color color, string text, bool center = false, bool color_reverse = false)
    {
        // Draw the background box.
        style.normal.textColor = !color_reverse ? Color.black : color;
        // Width is estimated, not measured. For example, fontSize 40 and "Play" (4 characters)
        // give 40 × 4 × 0.45 = 72 pixels, and with center set x moves left by 72 / 2 = 36.
        int v_text_xwidth = (int)(style.fontSize * text.Length * 0.45f); // x, y offset caused by characters in string text
        if (center)
        {
            button_pos.x -= v_text_xwidth / 2;
        }
        // The shadow offset grows with the font but is at least 1 pixel. Size 40 gives (int)1.2 =
        // 1, and size 100 gives 3.
        int v_shadow_dist = Mathf.Max(1, (int)(style.fontSize * 0.03f));
        // Reversing swaps the roles: the shadow takes the given color and sits up-left, and the
        // foreground text turns black.
        if (color_reverse)
        {
            v_shadow_dist = -v_shadow_dist;
        }
        // GUI rectangles use a top-left origin, so Screen.height - y converts the bottom-origin
        // position. The shadow is a plain Label, so only the foreground Button can register the
        // click.
        GUI.Label(new Rect(button_pos.x + v_shadow_dist, Screen.height - button_pos.y + v_shadow_dist, v_text_xwidth, style.fontSize + 2), text, style);

        // Draw the foreground box and check for button press.
        style.normal.textColor = !color_reverse ? color : Color.black;
        if (GUI.Button(new Rect(button_pos.x, Screen.height - button_pos.y, v_text_xwidth, style.fontSize + 2), text, style))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same drawing as OnButtonPress without the click test. The shadow offset is always exactly 1
    /// pixel, whatever the font size.
    /// </summary>
    public static void Label(Vector3 pos, GUIStyle style, Color color, string text, bool center = false, bool color_reverse = false)
    {
        // Draw the background box.
        style.normal.textColor = !color_reverse ? Color.black : color;
        int v_text_xwidth = (int)(style.fontSize * text.Length * 0.45f); // x, y offset caused by characters in string text
        if (center)
        {
            pos.x -= v_text_xwidth / 2;
        }
        int v_shadow_dist = !color_reverse ? 1 : -1;
        GUI.Label(new Rect(pos.x + v_shadow_dist, Screen.height - pos.y + v_shadow_dist, v_text_xwidth, style.fontSize + 2), text, style);

        // Draw the foreground box.
        style.normal.textColor = !color_reverse ? color : Color.black;
        GUI.Label(new Rect(pos.x, Screen.height - pos.y, v_text_xwidth, style.fontSize + 2), text, style);
    }

    // HUD
    public static GameObject mHUDIceCD = null;
    /// <summary>
    /// These four effect objects are filled through the ref calls in Update and destroyed by
    /// SetHUDVisible. HUDSetElementCD returns early while mHUDIceCD is null.
    /// </summary>
    public static GameObject mHUDIce2CD = null;
    public static GameObject mHUDLightningCD = null;
    public static GameObject mHUDFireCD = null;

    [ScriptFunction("SetHUDVisible")]
    public static void SetHUDVisible(bool enabled)
    {
        GameObject v_ui_group = GameObject.Find("HUDGroup");
        GameObject v_hud = (v_ui_group != null) ? v_ui_group.transform.FindChild("HUD").gameObject : null;
        if (v_hud != null)
        {
            v_hud.SetActive(enabled);
            // Exactly one camera rect is shown when the HUD is enabled: CameraRectLeft if the
            // profile's camera-left flag is set, otherwise CameraRectRight. Disabling the HUD
            // leaves both as they were.
            if (enabled)
            {
                // Show the desired camera rect
                bool left = ProfileManager.PlayerProfile.GetCameraLeftEnabled();
                Transform v_camera_left = v_hud.transform.FindChild("CameraRectLeft");
                if (v_camera_left != null)
                {
                    v_camera_left.gameObject.SetActive(left);
                }
                Transform v_camera_right = v_hud.transform.FindChild("CameraRectRight");
                if (v_camera_right != null)
                {
                    v_camera_right.gameObject.SetActive(!left);
                }
            }
        }
        // The effect objects are destroyed on both show and hide, whether or not the HUD was
        // found. The static fields are not reassigned here, so Update's next ref calls receive the
        // destroyed references.
        if (mHUDIceCD != null)
        {
            GameObject.Destroy(mHUDIceCD);
            GameObject.Destroy(mHUDIce2CD);
            GameObject.Destroy(mHUDLightningCD);
            GameObject.Destroy(mHUDFireCD);
        }
    }

    /// <summary>
    /// Writes percent straight into the Slider on the HUD child named "FocusBar". No clamping
    /// happens here, so the Slider's own min and max apply.
    /// </summary>
    public static void HUDSetHealthBar(float percent)
    {
        GameObject v_ui_group = GameObject.Find("HUDGroup");
        GameObject v_hud = (v_ui_group != null) ? v_ui_group.transform.FindChild("HUD").gameObject : null;
        GameObject v_health_bar = (v_hud != null) ? v_hud.transform.FindChild("FocusBar").gameObject : null;
        if (v_health_bar != null)
        {
            UnityEngine.UI.Slider slider = v_health_bar.GetComponent<UnityEngine.UI.Slider>();
            if (slider != null)
            {
                slider.value = percent;
            }
        }
    }

    /// <summary>
    /// Spreads one fraction across five orbs, 0.2 each, filling them in order from HealthOrb1.
    /// </summary>
    public static void HUDSetFocusBar(float percent)
    {
        GameObject v_ui_group = GameObject.Find("HUDGroup");
        GameObject v_hud = (v_ui_group != null) ? v_ui_group.transform.FindChild("HUD").gameObject : null;
        GameObject v_focus = (v_hud != null) ? v_hud.transform.FindChild("FocusBar").gameObject : null;
        if (v_focus != null)
        {
            // Update the individual health orb.
            for (int count = 1; count <= 5; ++count)
            {
                string v_orb_name = "HealthOrb" + count.ToString();
                // Each orb and its "Image" child are looked up without a null check, so all five
                // HealthOrb children must exist under FocusBar.
                GameObject v_orb = v_focus.transform.FindChild(v_orb_name).gameObject;
                GameObject v_image = v_orb.transform.FindChild("Image").gameObject;
                UnityEngine.UI.Image v_bar = v_image.GetComponent<UnityEngine.UI.Image>();
                if (v_bar != null)
                {
                    v_bar.fillAmount = percent >= 0.2f ? 1.0f : percent / 0.2f;
                }
                // Max(0, …) keeps the remainder from going negative, so every later orb gets a
                // fill of 0 and never a negative value.
                percent = Mathf.Max(0, percent - 0.2f);
            }
        }
    }

    /// <summary>
    /// Either part can be blanked on its own: a negative kill_count clears the kills text and a
    /// negative seconds clears the timer.
    /// </summary>
    public static void HUDSetTimeKills(float seconds, int kill_count, bool is_kills_left)
    {
        GameObject v_kills_group = GameObject.Find("HUDGroup");
        Transform v_kills = (v_kills_group != null) ? v_kills_group.transform.FindChild("HUD/TimerGroup/Kills") : null;
        Transform v_timer = (v_kills_group != null) ? v_kills_group.transform.FindChild("HUD/TimerGroup/Time") : null;
        if (v_kills != null)
        {
            UnityEngine.UI.Text text = v_kills.GetComponent<UnityEngine.UI.Text>();
            // Gives "Kills left: 5" when is_kills_left is set and "Kills : 5" otherwise, because
            // the else branch inserts a single space.
            string v_kill_str = kill_count >= 0 ? string.Format("Kills{0}: {1}", is_kills_left ? " left" : " ", kill_count) : string.Empty;
            text.text = v_kill_str;
        }
        if (v_timer != null)
        {
            UnityEngine.UI.Text text = v_timer.GetComponent<UnityEngine.UI.Text>();
            string v_timer_str = string.Empty;
            if (seconds >= 0.0f)
            {
                // Example with seconds 75.3: minutes 1, seconds 15, and because 75.3 is not under
                // 10 the last field is fixed at "00", giving "1:15:00".
                int v_minutes = (int)(seconds / 60.0f);
                string v_minutes_str = v_minutes.ToString();
                int v_second_int = (int)seconds % 60;
                string v_seconds_str = v_second_int >= 10 ? v_second_int.ToString() : "0" + v_second_int.ToString();
                int v_seconds_tick_int = (int)((seconds - (int)seconds) * 100);
                // Hundredths appear only in the last ten seconds. For 7.25 the fraction 0.25 × 100
                // gives 25, so the text reads "0:07:25", and values under 10 get a leading zero.
                string v_seconds_tick_str = seconds < 10.0f ? (v_seconds_tick_int >= 10 ? v_seconds_tick_int.ToString() : "0" + v_seconds_tick_int.ToString()) : "00";
                v_timer_str = string.Format("{0}:{1}:{2}", v_minutes_str, v_seconds_str, v_seconds_tick_str);
                // Under ten seconds the text takes the Fire element color; otherwise it returns to
                // the light blue of mDefaultColor. A negative time leaves the color unchanged.
                if (seconds < 10.0f)
                {
                    text.color = GameManager.GetElementColor(GameManager.eElementType.Fire);
                }
                else
                {
                    text.color = new Color(0.5f, 0.9f, 1.0f);
                }
            }
            text.text = v_timer_str;
        }
    }

    /// <summary>
    /// Both numbers double as skip flags: a negative fade leaves the four images' alpha alone, and
    /// a negative percent leaves the slider alone.
    /// </summary>
    public static void HUDSetWorldHealthAlpha(GameObject health_bar, float percent, float fade)
    {
        if (health_bar == null)
        {
            return;
        }
        Transform canvas = health_bar.transform.FindChild("Canvas");
        if (fade >= 0)
        {
            Transform background_fill = canvas.FindChild("Background Area").FindChild("Fill");
            UnityEngine.UI.Image background = background_fill.GetComponent<UnityEngine.UI.Image>();
            // A duration of 0 applies the alpha at once, and the true third argument makes any
            // fade ignore Time.timeScale.
            background.CrossFadeAlpha(fade, 0.0f, true);
            Transform fill_fill = canvas.FindChild("Fill Area").FindChild("Fill");
            UnityEngine.UI.Image fill = fill_fill.GetComponent<UnityEngine.UI.Image>();
            fill.CrossFadeAlpha(fade, 0.0f, true);
            Transform endL_with_effect = canvas.FindChild("EndL");
            UnityEngine.UI.Image endL = endL_with_effect.GetComponent<UnityEngine.UI.Image>();
            endL.CrossFadeAlpha(fade, 0.0f, true);
            Transform endR_with_effect = canvas.FindChild("EndR");
            UnityEngine.UI.Image endR = endR_with_effect.GetComponent<UnityEngine.UI.Image>();
            endR.CrossFadeAlpha(fade, 0.0f, true);
        }
        if (percent >= 0)
        {
            GameObject v_health_bar = canvas.transform.FindChild("HealthBar").gameObject;
            UnityEngine.UI.Slider slider = v_health_bar.GetComponent<UnityEngine.UI.Slider>();
            slider.value = percent;
        }
    }

    /// <summary>
    /// Places a world-space bar above position, sized by width, faced the same way as the active
    /// camera. The bar is hidden when it is too far or the debug camera is on, and faded near its
    /// range limit.
    /// </summary>
    public static void HUDUpdateWorldHealthBar(GameObject health_bar, Vector3 position, float offset, float width, float percent)
    {
        if (health_bar == null)
        {
            return;
        }
        // Show/hide the focus bar by distance to the camera.
        Camera v_camera = GameManager.Instance.GetActiveCamera();
        // The cross product of the camera's forward vector and down is horizontal and
        // perpendicular to the view. It serves as the bar's sideways axis for the centering shift
        // below.
        Vector3 h_facing = Vector3.Cross(v_camera.transform.forward, Vector3.down);
        Transform canvas = health_bar.transform.FindChild("Canvas");
        RectTransform rect = canvas.GetComponent<RectTransform>();
        // The width is scaled relative to the HealthBar Ends, each of which is set to a value of 7.
        const float kEndSizePercent = 7.0f;
        // Bar ends are authored at size 7, so width 7 gives a scale of 1 and width 14 gives 2. The
        // same factor sets the localScale at the end.
        float width_percent = width / kEndSizePercent;
        float half_width = rect.rect.width * rect.transform.localScale.x * width_percent;
        Vector3 dir_to_camera = v_camera.transform.position - position;
        float distance_to_camera = dir_to_camera.magnitude;
        // If the camera is wide angle then reduce the distance to the object (i.e. closer to a normal camera)
        float fov_normal = MainGameCamera.GetCameraFOVPercent();
        // A wider field of view counts as nearer. With fov_normal 1 the distance is multiplied by
        // 1 - 0.33 = 0.67, so 12 units becomes about 8 and the bar stays visible.
        distance_to_camera = distance_to_camera * (1.0f - (fov_normal * 0.33f));
        dir_to_camera.Normalize();
        dir_to_camera = dir_to_camera + (dir_to_camera * offset);
        // The bar is shifted along the sideways axis by half of half_width, so its pivot end moves
        // and the bar sits roughly centered on the target.
        position = position - h_facing * half_width * 0.5f;
        const float kMaxFocusBarDistance = 10.0f;
        const float kFadeDistance = 5.0f;
        // The 10-unit range is multiplied by the avatar scale, so a larger avatar sees bars from
        // farther away. The debug camera hides bars at any distance.
        if (distance_to_camera > kMaxFocusBarDistance * MainGameCamera.AvatarGetScale() || GameManager.Instance.IsDebugCameraActive())
        {
            health_bar.SetActive(false);
        }
        else
        {
            health_bar.SetActive(true);
            // With avatar scale 1, alpha stays 1 up to distance 5 and then falls linearly to 0 at
            // 10. For example, d = 7.5 gives 1 - (7.5 - 5) / 5 = 0.5.
            float alpha = distance_to_camera > kMaxFocusBarDistance * MainGameCamera.AvatarGetScale() - kFadeDistance * MainGameCamera.AvatarGetScale()
                        ? 1.0f - (distance_to_camera - (kMaxFocusBarDistance - kFadeDistance) * MainGameCamera.AvatarGetScale()) / (kFadeDistance * MainGameCamera.AvatarGetScale())
                        : 1.0f;
            HUDSetWorldHealthAlpha(health_bar, percent, alpha);
        }
        // Position, scale and rotation are written even while the bar is hidden, so it appears in
        // the right place when it comes back into range.
        health_bar.transform.position = position;
        health_bar.transform.localScale = new Vector3(width_percent, width_percent, width_percent);
        health_bar.transform.rotation = Quaternion.LookRotation(v_camera.transform.forward);
    }

    /// <summary>
    /// index picks the child "Consumable" + index under FocusBar. visible toggles that whole child,
    /// and percent goes unchanged into its image fill.
    /// </summary>
    public static void HUDSetConsumableCD(int index, float percent, bool visible)
    {
        GameObject v_ui_group = GameObject.Find("HUDGroup");
        GameObject v_hud = (v_ui_group != null) ? v_ui_group.transform.FindChild("HUD").gameObject : null;
        GameObject v_focus = (v_hud != null) ? v_hud.transform.FindChild("FocusBar").gameObject : null;
        if (v_focus != null)
        {
            // Update the individual consumable(s).
            string v_consumable_name = "Consumable" + index.ToString();
            GameObject v_consumable = v_focus.transform.FindChild(v_consumable_name).gameObject;
            v_consumable.SetActive(visible);
            GameObject v_image = v_consumable.transform.FindChild("Image").gameObject;
            UnityEngine.UI.Image v_bar = v_image.GetComponent<UnityEngine.UI.Image>();
            if (v_bar != null)
            {
                v_bar.fillAmount = percent;
            }
        }
    }

    public static void HUDSetElementCD(GameManager.eElementType element_type, float percent)
    {
        GameObject v_ui_group = GameObject.Find("HUDGroup");
        GameObject v_hud = (v_ui_group != null) ? v_ui_group.transform.FindChild("HUD").gameObject : null;
        // Nothing is updated until Update has filled the effect objects; mHUDIceCD alone stands in
        // for all four.
        if (v_hud == null || mHUDIceCD == null)
        {
            return;
        }
        if (element_type == GameManager.eElementType.Fire)
        {
            // Update the Fire CD indicator
            GameObject v_l = v_hud.transform.FindChild("HUD_Fire_CD_Left").gameObject;
            GameObject v_r = v_hud.transform.FindChild("HUD_Fire_CD_Right").gameObject;
            UnityEngine.UI.Image v_bar_l = v_l.GetComponent<UnityEngine.UI.Image>();
            UnityEngine.UI.Image v_bar_r = v_r.GetComponent<UnityEngine.UI.Image>();
            // The fill never drops below 4 percent: percent 0 gives 0.04, 0.5 gives 0.52 and 1
            // gives 1.0. Both the left and right halves get the same value.
            v_bar_l.fillAmount = 0.04f + percent * 0.96f;
            v_bar_r.fillAmount = 0.04f + percent * 0.96f;

            // The ready effect shows only when percent equals 1.0 exactly; a value such as 0.999
            // keeps it hidden.
            mHUDFireCD.SetActive(percent == 1.0f ? true : false);
        }
        else if (element_type == GameManager.eElementType.Lightning)
        {
            // Update the Lightning CD indicator
            GameObject v_l = v_hud.transform.FindChild("HUD_Lightning_CD_Left").gameObject;
            GameObject v_r = v_hud.transform.FindChild("HUD_Lightning_CD_Right").gameObject;
            UnityEngine.UI.Image v_bar_l = v_l.GetComponent<UnityEngine.UI.Image>();
            UnityEngine.UI.Image v_bar_r = v_r.GetComponent<UnityEngine.UI.Image>();
            v_bar_l.fillAmount = 0.04f + percent * 0.96f;
            v_bar_r.fillAmount = 0.04f + percent * 0.96f;

            mHUDLightningCD.SetActive(percent == 1.0f ? true : false);
        }
        else if (element_type == GameManager.eElementType.Ice)
        {
            // Update the Ice CD indicator
            GameObject v_l = v_hud.transform.FindChild("HUD_Ice_CD_Left").gameObject;
            GameObject v_r = v_hud.transform.FindChild("HUD_Ice_CD_Right").gameObject;
            UnityEngine.UI.Image v_bar_l = v_l.GetComponent<UnityEngine.UI.Image>();
            UnityEngine.UI.Image v_bar_r = v_r.GetComponent<UnityEngine.UI.Image>();
            v_bar_l.fillAmount = 0.04f + percent * 0.96f;
            v_bar_r.fillAmount = 0.04f + percent * 0.96f;

            // Update the Ice2 CD indicator
            GameObject v_l2 = v_hud.transform.FindChild("HUD_Ice2_CD_Left").gameObject;
            GameObject v_r2 = v_hud.transform.FindChild("HUD_Ice2_CD_Right").gameObject;
            UnityEngine.UI.Image v_bar_l2 = v_l2.GetComponent<UnityEngine.UI.Image>();
            UnityEngine.UI.Image v_bar_r2 = v_r2.GetComponent<UnityEngine.UI.Image>();
            v_bar_l2.fillAmount = 0.04f + percent * 0.96f;
            v_bar_r2.fillAmount = 0.04f + percent * 0.96f;

            // Ice drives two sets of bars and both ice effects from one percent, so the two ice
            // indicators always match.
            mHUDIceCD.SetActive(percent == 1.0f ? true : false);
            mHUDIce2CD.SetActive(percent == 1.0f ? true : false);
        }
    }

    /// <summary>
    /// After hiding, the options and resources groups are switched back on, so the next
    /// TitleGroupSetText shows them unless a caller hides them again.
    /// </summary>
    public static void TitleGroupHide()
    {
        GameObject v_title = GameObject.Find("TitleGroup");
        Transform v_content = (v_title != null) ? v_title.transform.FindChild("TitleContent") : null;
        if (v_content == null)
        {
            return;
        }
        v_content.gameObject.SetActive(false);

        TitleSetOptionsResourcesEnabled(true, true);
    }

    public static void TitleGroupSetText(string title_left_text, string title_right_text)
    {
        GameObject v_title = GameObject.Find("TitleGroup");
        Transform v_content = (v_title != null) ? v_title.transform.FindChild("TitleContent") : null;
        if (v_content == null)
        {
            return;
        }
        // Showing the title always re-activates its content, even when both strings are unchanged.
        v_content.gameObject.SetActive(true);

        // Apply the title text to the left and right.
        Transform v_left_shadow = v_content.FindChild("Title/Title Left Shadow");
        Transform v_left = v_content.FindChild("Title/Title Left");
        Transform v_right_shadow = v_content.FindChild("Title/Title Right Shadow");
        Transform v_right = v_content.FindChild("Title/Title Right");
        // Each side has a shadow label and a main label, and both get the same text so they stay
        // aligned.
        v_left_shadow.GetComponent<UnityEngine.UI.Text>().text = title_left_text;
        v_left.GetComponent<UnityEngine.UI.Text>().text = title_left_text;
        v_right_shadow.GetComponent<UnityEngine.UI.Text>().text = title_right_text;
        v_right.GetComponent<UnityEngine.UI.Text>().text = title_right_text;

        // Refreshing currency here steps the counters once when the title is shown. Further steps
        // happen only if TitleGroupUpdateCurrency is called again.
        TitleGroupUpdateCurrency();
    }

    public static void TitleSetOptionsResourcesEnabled(bool options_enabled, bool resources_enabled)
    {
        GameObject v_title = GameObject.Find("TitleGroup");
        if (v_title == null)
        {
            return;
        }
        // Both groups are looked up without null checks, so the title must contain both
        // OptionsGroup and ResourceGroup under TitleContent.
        Transform v_options = v_title.transform.FindChild("TitleContent/OptionsGroup");
        v_options.gameObject.SetActive(options_enabled);
        Transform v_resources = v_title.transform.FindChild("TitleContent/ResourceGroup");
        v_resources.gameObject.SetActive(resources_enabled);
    }

    /// <summary>
    /// -1 until the coin sound is first requested. It holds the id of the latest PlayEffect call so
    /// the else branch can stop it.
    /// </summary>
    public static int mAudioPlayCoinsRequestID = -1;
    /// <summary>
    /// Counting speed in units per second. Zero means no count is in progress, and a new rate is
    /// worked out only from zero.
    /// </summary>
    public static float mDeltaEtheriumPerSec = 0.0f;
    public static float mDeltaCrystalsPerSec = 0.0f;
    /// <summary>
    /// Moves the displayed etherium and crystal counts toward the profile values a little per call,
    /// plays the coin sound while either one changes, and clears the rates once both match.
    /// </summary>
    public static void TitleGroupUpdateCurrency()
    {
        bool changed = false;
        GameObject v_title = GameObject.Find("TitleGroup");
        Transform v_content = (v_title != null) ? v_title.transform.FindChild("TitleContent") : null;

        int current_etherium = ProfileManager.GetCurrency();
        Transform etherium_group = v_content.transform.FindChild("ResourceGroup/Etherium");
        Transform etherium_text = etherium_group.FindChild("Text");
        // The counter's current state is read back from its own label, so the label must always
        // hold a whole number; this method only ever writes integers to it.
        int previous_etherium = Convert.ToInt32(etherium_text.GetComponent<UnityEngine.UI.Text>().text);
        // The rate is fixed when a change is first seen and kept until the counts settle, so new
        // income during a count moves the target but not the speed.
        if (mDeltaEtheriumPerSec == 0.0f && current_etherium != previous_etherium)
        {
            float delta = current_etherium - previous_etherium;
            // Below a difference of 30 the count takes 1 second. From 30 to 135 the rate is a flat
            // 30 per second, since delta / (delta / 30) = 30. Above 135 the time caps at 4.5
            // seconds, so 900 counts at 200 per second.
            float slope_time = Mathf.Min(delta >= 30.0f ? delta / 30.0f : 1.0f, 4.5f);
            mDeltaEtheriumPerSec = (current_etherium - previous_etherium) / slope_time;
        }
        // At least one unit is added per call, which makes slow rates move one per frame. At 60
        // frames per second, 30 per second gives 0.5, raised to 1.
        float new_add = Mathf.Max(1.0f, mDeltaEtheriumPerSec * Time.deltaTime);
        // Min keeps the display from passing the target. When the target is lower, Min picks it
        // directly, so decreases snap in one step.
        int current_etherium_display = Mathf.Min(current_etherium, previous_etherium + (int)new_add);
        changed = changed || !(current_etherium_display == previous_etherium);
        etherium_text.GetComponent<UnityEngine.UI.Text>().text = current_etherium_display.ToString();
        Transform etherium_text_shadow = etherium_group.FindChild("Text Shadow");
        etherium_text_shadow.GetComponent<UnityEngine.UI.Text>().text = current_etherium_display.ToString();

        int current_crystals = ProfileManager.GetCrystals();
        Transform crystals_group = v_content.transform.FindChild("ResourceGroup/Crystals");
        Transform crystals_text = crystals_group.FindChild("Text");
        int previous_crystals = Convert.ToInt32(crystals_text.GetComponent<UnityEngine.UI.Text>().text);
        if (mDeltaCrystalsPerSec == 0.0f && current_crystals != previous_crystals)
        {
            float delta = current_crystals - previous_crystals;
            // Crystals use a faster small-change rule. Any increase under 30 gives delta / (delta
            // / 10) = 10 per second, so an increase of 5 takes half a second.
            float slope_time = Mathf.Min(delta >= 30.0f ? delta / 30.0f : delta / 10.0f, 4.5f);
            mDeltaCrystalsPerSec = (current_crystals - previous_crystals) / slope_time;
        }
        float new_add2 = Mathf.Max(1.0f, mDeltaCrystalsPerSec * Time.deltaTime);
        int current_crystals_display = Mathf.Min(current_crystals, previous_crystals + (int)new_add2);
        changed = changed || !(current_crystals_display == previous_crystals);
        crystals_text.GetComponent<UnityEngine.UI.Text>().text = current_crystals_display.ToString();
        Transform crystals_text_shadow = crystals_group.FindChild("Text Shadow");
        crystals_text_shadow.GetComponent<UnityEngine.UI.Text>().text = current_crystals_display.ToString();

        // While either counter moves, the coin sound is requested again on each call and the
        // latest id is kept. The first time nothing moves, or on the first call, the rates go back
        // to zero and the sound stops.
        if (changed && !mInitialCurrencyUpdate)
        {
            mAudioPlayCoinsRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.MISC_Gold_Coins, 1.0f, false, false);
        }
        else
        {
            mDeltaEtheriumPerSec = 0.0f;
            mDeltaCrystalsPerSec = 0.0f;
            AudioManager.StopEffect(mAudioPlayCoinsRequestID);
        }
        mInitialCurrencyUpdate = false;
    }

    private void Awake()
    {
        // Keeps the manager alive across the LevelManager.LoadLevel calls below, so the
        // "UIManager" object that the options and dialog methods search for is still present
        // afterwards.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Public instance methods with no argument or one int, such as those below, have the shape
    /// UnityEngine.UI event bindings can call. These two only forward the end of a text edit to
    /// LoginObject.
    /// </summary>
    public void TextFieldNewPlayerName()
    {
        // Notify that edit has ended
        LoginObject.NotifyEnterPlayerName();
    }

    public void TextFieldAdjustmentKey()
    {
        // Notify that edit has ended
        LoginObject.NotifyAdjustmentKey();
    }

    public void ButtonToolTipClicked()
    {
        ToolTipManager.NotifyToolTipClicked();
    }

    public void ButtomMainMenuCampaign()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        MainMenuObject.NotifyButtonCampaign();
    }

    public void ButtomMainMenuChallenge()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        MainMenuObject.NotifyButtonChallenge();
    }

    public void ButtomMainMenuSurvival()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        MainMenuObject.NotifyButtonSurvival();
    }

    public void ButtonBriefingRoomBegin()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Game_Begin, 1.0f, false, true);
        BriefingRoomObject.NotifyBeginOnClick();
    }

    public void ButtonLoadMainMenu()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        // Returns to the menu scene of the current realm, which LevelManager resolves from
        // MainMenuObject.mCurrentRealm.
        LevelManager.LoadLevel(LevelManager.GetRealmScript(MainMenuObject.mCurrentRealm));
    }

    public void ButtonSpellForgeSelectElement(int element_index)
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        ImperiumObject.NotifySelectElement(element_index);
    }

    public void ButtonLoadSpellForge()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        LevelManager.LoadLevel("fe_spellforge");
    }
    
    public void ButtonLoadConquests()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        LevelManager.LoadLevel("fe_conquest");
    }

    public void ButtonLoadOptions()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        LevelManager.LoadLevel("fe_options");
    }

    public void ButtonLoadCrystalStore()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        GameObject fe_object = LevelManager.GetFEObject();
        // Skips loading when the current front-end object already has a CrystalStoreObject, so
        // pressing the store button inside the store does nothing.
        if (fe_object != null && fe_object.GetComponent<CrystalStoreObject>() != null)
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        LevelManager.LoadLevel("fe_crystal_store");
    }

    public void ButtonLoadCredits()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        LevelManager.LoadLevel("fe_credits");
    }

    public void OptionsSliderMusicVolume()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        GameObject v_ui_mgr = GameObject.Find("UIManager");
        // Option controls are found under the persistent UIManager object, so these handlers work
        // only after the options menu exists below it.
        Transform v_music_volume = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/MusicVolumeGroup") : null;
        if (v_music_volume == null)
        {
            return;
        }
        float value = v_music_volume.GetComponent<UnityEngine.UI.Slider>().value;
        // The slider value is shown as a truncated percentage: 0.456 gives "45". Shadow and main
        // labels get the same string.
        string level_str = ((int)(value * 100)).ToString();
        v_music_volume.FindChild("Level Shadow").GetComponent<UnityEngine.UI.Text>().text = level_str;
        v_music_volume.FindChild("Level").GetComponent<UnityEngine.UI.Text>().text = level_str;

        // The volume is saved to the profile before the music is told to update. The effects
        // slider below only saves, with no matching update call.
        ProfileManager.PlayerProfile.SetMusicVolume(value);
        AudioManager.UpdateMusicVolume();
    }

    public void OptionsSliderEffectsVolume()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        GameObject v_ui_mgr = GameObject.Find("UIManager");
        Transform v_effects_volume = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/EffectsVolumeGroup") : null;
        if (v_effects_volume == null)
        {
            return;
        }
        float value = v_effects_volume.GetComponent<UnityEngine.UI.Slider>().value;
        string level_str = ((int)(value * 100)).ToString();
        v_effects_volume.FindChild("Level Shadow").GetComponent<UnityEngine.UI.Text>().text = level_str;
        v_effects_volume.FindChild("Level").GetComponent<UnityEngine.UI.Text>().text = level_str;

        ProfileManager.PlayerProfile.SetEffectsVolume(value);
    }

    public void OptionsButtonVibrateOn()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        GameObject v_ui_mgr = GameObject.Find("UIManager");
        Transform v_vibrate_toggle = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/VibrateToggleGroup") : null;
        if (v_vibrate_toggle != null)
        {
            bool is_on = v_vibrate_toggle.GetComponent<UnityEngine.UI.Toggle>().isOn;
            ProfileManager.PlayerProfile.SetVibrateEnabled(is_on);
            // A single vibration confirms the setting only when it has just been turned on.
            if (is_on)
            {
                Handheld.Vibrate();
            }
        }
    }

    public void OptionsButtonCameraRight()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        GameObject v_ui_mgr = GameObject.Find("UIManager");
        Transform v_camera_toggle = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/CameraToggleGroup") : null;
        if (v_camera_toggle != null)
        {
            // Toggle on means camera left. SetHUDVisible reads this flag to pick which camera rect
            // to show.
            bool is_left = v_camera_toggle.GetComponent<UnityEngine.UI.Toggle>().isOn;
            ProfileManager.PlayerProfile.SetCameraLeftEnabled(is_left);
        }
    }

    public void OptionsButtonToolTipsEnabled()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        GameObject v_ui_mgr = GameObject.Find("UIManager");
        Transform v_help_tips = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/HelpTipsGroup") : null;
        if (v_help_tips != null)
        {
            bool is_on = v_help_tips.GetComponent<UnityEngine.UI.Toggle>().isOn;
            // Only the profile flag changes; tips already on screen are not touched here.
            ProfileManager.PlayerProfile.SetToolTipsEnabled(is_on);
        }
    }

    public void OptionsButtonToolTipsReset()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        ProfileManager.ResetToolTips();
        GameObject v_ui_mgr = GameObject.Find("UIManager");
        Transform v_help_tips_reset = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/HelpTipsGroup/ButtonHelpTipsReset") : null;
        if (v_help_tips_reset != null)
        {
            // The reset button hides itself after use, so the reset cannot be pressed twice in the
            // same visit.
            v_help_tips_reset.gameObject.SetActive(false);
        }
    }

    public void OptionsSetGraphicsLevel(int graphics_level)
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        GameObject v_ui_mgr = GameObject.Find("UIManager");
        // All three checkmarks are looked up together; with UIManager absent they are null and
        // SetActive below has no guard against that.
        Transform v_check_high = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/GraphicsLevel/High/Checkmark") : null;
        Transform v_check_medium = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/GraphicsLevel/Med/Checkmark") : null;
        Transform v_check_low = (v_ui_mgr != null) ? v_ui_mgr.transform.FindChild("OptionsMenuGroup/OptionsContent/GraphicsLevel/Low/Checkmark") : null;
        v_check_high.gameObject.SetActive(graphics_level == 0 || graphics_level == 1);
        // 0 (Default) and 1 mark High, as OptionsMenuObject.Initialize shows them. 2 marks Medium and
        // 3 marks Low. Any other value clears all three checkmarks.
        v_check_medium.gameObject.SetActive(graphics_level == 2);
        v_check_low.gameObject.SetActive(graphics_level == 3);

        // The level is passed on unchanged, so the checkmark rule above and OptionsMenuObject must
        // agree on the numbering.
        OptionsMenuObject.NotifySetGraphicsLevel(graphics_level, false);
    }

    public void OptionsNewLogin()
    {
        // Runs with no modal-dialog check, so it works even while a dialog is open.
        LevelManager.LoadLevel("fe_login");
    }

    public void StoreCrystalPurchase(int purchase_level)
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        // purchase_level is passed through unchanged; the confirm and cancel handlers below skip
        // the modal check so they still work while the purchase dialog is open.
        CrystalStoreObject.NotifyBuyCrystals(purchase_level);
    }

    public void StoreConfirmCrystalPurchase()
    {
        CrystalStoreObject.NotifyConfirmBuyCrystals();
    }

    public void StoreCancelPurchase()
    {
        CrystalStoreObject.NotifyPurchaseClose();
    }

    public void StoreCrystalExchange()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        // The sell flow mirrors the buy flow: this request is blocked while a modal is open, and
        // its confirmation below is not.
        CrystalStoreObject.NotifySellCrystals();
    }

    public void StoreConfirmCrystalExchange()
    {
        CrystalStoreObject.NotifyConfirmSellCrystals();
    }

    public void ButtonConquestSelectCreature(int creature_index)
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        // Creature and spell selections share the spell-select sound; the index is forwarded as
        // received.
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Select, 1.0f, false, true);
        ConquestRoomObject.NotifySelectCreature(creature_index);
    }

    public void ButtonChamberSelectSpell(int spell_index)
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Select, 1.0f, false, true);
        ChamberObject.NotifyChamberSpell(spell_index);
    }

    public void ButtonChamberSelectedSpellOnPress()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        // The press, requirements and purchase handlers all play the requirements sound before
        // notifying ChamberObject.
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Requirements, 1.0f, false, true);
        ChamberObject.NotifySelectedSpellOnPress();
    }

    public void ButtonChamberSpellRequirements()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Requirements, 1.0f, false, true);
        ChamberObject.NotifyChamberSpellRequirements();
    }

    public void ButtonChamberSpellPurchase()
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Requirements, 1.0f, false, true);
        ChamberObject.NotifyChamberSpellPurchase();
    }

    public void ButtonChamberSpellTutorial()
    {
        // Never check for all buttons. Only block the ones causing a problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        // Unlike its neighbours, the tutorial handler plays no sound.
        ChamberObject.NotifyChamberSpellTutorial();
    }

    public void ButtonChamberUpgradeOnPress(int upgrade_index)
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Requirements, 1.0f, false, true);
        // upgrade_index and spell_index are forwarded unchanged; ChamberObject decides what each
        // index refers to.
        ChamberObject.NotifySelectedUpgradeOnPress(upgrade_index);
    }

    public void ButtonChamberUpgradeRequirements(int spell_index)
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Requirements, 1.0f, false, true);
        ChamberObject.NotifyChamberSpellUpgradeRequirements(spell_index);
    }

    public void ButtonChamberUpgradePurchase(int spell_index)
    {
        // Never check for all buttons. Only block the ones causinga problem
        if (ChamberObject.ModalDialogActive())
        {
            return;
        }
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Requirements, 1.0f, false, true);
        ChamberObject.NotifyChamberSpellUpgradePurchase(spell_index);
    }

    public void ButtonChamberRequirementsClose()
    {
        // Never check for all buttons. Only block the ones causinga problem
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Cancel, 1.0f, false, true);
        // Despite the comment, these close, cancel and purchase handlers have no modal check, so
        // they run while a dialog is open, which is what lets them act on that dialog.
        ChamberObject.NotifyRequirementsClose();
    }

    public void ButtonChamberPurchaseCancel()
    {
        // Never check for all buttons. Only block the ones causinga problem
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Cancel, 1.0f, false, true);
        ChamberObject.NotifyPurchaseCancel();
    }

    public void ButtonChamberPurchaseEtherium()
    {
        // Never check for all buttons. Only block the ones causinga problem
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Purchase, 1.0f, false, true);
        // The purchase sound plays before the notification, so it is heard even if ChamberObject
        // then refuses the purchase.
        ChamberObject.NotifyChamberEtheriumPurchase();
    }

    public void ButtonAnnouncementClose()
    {
        AudioManager.PlayEffect(AudioManager.eAudioID.FE_Spell_Cancel, 1.0f, false, true);
        // Announcement objects are found by name with no null check, so AnnouncementGroup and its
        // Announcement child must exist when this runs.
        GameObject v_persist = GameObject.Find("AnnouncementGroup");
        Transform v_content = v_persist.transform.FindChild("Announcement");
        v_content.gameObject.SetActive(false);
    }

    public void ButtonTutorialShowMe()
    {
        // Tutorial buttons forward straight to TutorialManager with no sound and no modal check.
        TutorialManager.NotifyShowMe();
    }

    public void ButtonTutorialExit()
    {
        TutorialManager.NotifyExit();
    }

    /// <summary>
    /// Static so any code can raise the dialog. It re-shows the content and overwrites both texts,
    /// so a second call replaces the first message instead of stacking.
    /// </summary>
    public static void MessageDialog(string msg_type, string message)
    {
        GameObject v_persist = GameObject.Find("UIManager");
        if (v_persist == null)
        {
            return;
        }
        Transform v_content = v_persist.transform.FindChild("MessageDialogGroup/MessageContent");
        v_content.gameObject.SetActive(true);
        Transform v_msg_type = v_content.FindChild("Message/MessageType");
        v_msg_type.GetComponent<UnityEngine.UI.Text>().text = msg_type;
        Transform v_desc = v_content.FindChild("Message/Description");
        v_desc.GetComponent<UnityEngine.UI.Text>().text = message;
    }

    public void MessageDialogClose()
    {
        GameObject v_persist = GameObject.Find("UIManager");
        if (v_persist == null)
        {
            return;
        }
        Transform v_content = v_persist.transform.FindChild("MessageDialogGroup/MessageContent");
        // Only deactivates the content; the old type and description stay until the next
        // MessageDialog call overwrites them.
        v_content.gameObject.SetActive(false);
    }
}
