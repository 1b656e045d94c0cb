/*
 * Drives the main menu scene through static state that persists across level loads. Initialize is
 * called when the menu opens: it resolves the current realm from the running script, spawns the
 * optional menu creature and world portal, refreshes the level bars and buttons, and caches the
 * next campaign, challenge and survival creature for each realm. The Awake, OnGUI and static
 * Notify handlers then read that state. Awake picks at most one tooltip, and OnGUI shows queued
 * announcements, draws the portal hit area and runs the debug smoke-test countdown. The Notify
 * handlers turn the cached creature for the current realm into a campaign profile, set up the
 * briefing room and load it. Shutdown destroys what Initialize spawned and hides the menu content.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainMenuObject : MonoBehaviour
{
   /// <summary>
   /// Level name that SetDemoLevel overwrites; it is not read anywhere else in this class.
   /// </summary>
   public static string  gDefaultDemoLevel   = "level_demo_apocalypse";

   /// <summary>
   /// Starts true and is cleared after the first welcome-back title or the first-run welcome
   /// tooltip, so later menu visits show "Main Menu" instead.
   /// </summary>
   public static bool          mFirstTimeWelcomeBack = true;
   /// <summary>
   /// Realm of the menu scene, refreshed by Initialize from the current script name and used as the
   /// key into the three per-realm creature caches below.
   /// </summary>
   public static LevelManager.eRealm  mCurrentRealm = LevelManager.eRealm.None;
   /// <summary>
   /// The profile chosen by the last Notify button handler. ExecuteCurrentCampaign and the
   /// smoke-test reward check read it, and it stays null until a handler runs.
   /// </summary>
   public static CampaignManager.CampaignProfile mCurrentCampaignProfile = null;
   /// <summary>
   /// Per-realm caches of the next mission creature, created lazily in Initialize. A Notify handler
   /// reuses the same entry that the menu already previewed when returning from the briefing room.
   /// </summary>
   public static Dictionary<LevelManager.eRealm, CampaignManager.MissionCreatureType> mNextCampaignCreature = null;
   public static Dictionary<LevelManager.eRealm, CampaignManager.MissionCreatureType> mNextChallengeCreature = null;
   public static Dictionary<LevelManager.eRealm, CampaignManager.MissionCreatureType> mNextSurvivalCreature = null;

   /// <summary>
   /// Creature spawned by MenuInit and destroyed by Shutdown. It is null whenever no creature type
   /// was set.
   /// </summary>
   public static SceneObject     mMenuCreature = null;
   public static GameManager.eCreatureType    mCreatureType;
   public static GameManager.eElementType     mElementType;
   /// <summary>
   /// Position, type, element and scale are written together by SetMenuCreature and consumed later
   /// by MenuInit.
   /// </summary>
   public static Vector3  mCreaturePosition = new Vector3 (0, 0, 0);
   public static float    mScale;
   public static bool     mResultsSuccess   = false;

   /// <summary>
   /// Portal placement and destination, written by the PortalSettings script function and read by
   /// Initialize when spawning the portal and by OnGUI for its clickable area.
   /// </summary>
   public static Vector3  mWorldPortalPosition = new Vector3 (0, 0, 0);
   public static GameObject   mWorldPortal = null;
   public static string   mWorldPortalNext;
   /// <summary>
   /// True when the portal is shown. OnGUI only draws the portal button while this is set.
   /// </summary>
   public static bool     mWorldPortalActive = false;
   /// <summary>
   /// Whether the portal leads to the next realm's menu (unlocked or debug-enabled) rather than
   /// back to the Cave realm.
   /// </summary>
   public static bool     mWorldPortalNextUnlocked = false;

   /// <summary>
   /// Raised on the first visit to a realm whose DPS requirements are unmet. Awake consumes it to
   /// show the DPS requirements tooltip once.
   /// </summary>
   public static bool     mNewRealmDisplayDPSToolTip = false;

   /// <summary>
   /// Only records the creature parameters; nothing is spawned until MenuInit runs, so this must be
   /// called before Initialize to affect that visit.
   /// </summary>
   public static void SetMenuCreature (GameManager.eCreatureType creature_type, GameManager.eElementType element_type, Vector3 position, float scale)
   {
       mCreatureType     = creature_type;
       mElementType      = element_type;
       mCreaturePosition = position;
       mScale            = scale;
   }

   public static void MenuInit ()
   {
       // A type of None means no menu creature, leaving mMenuCreature untouched.
       if (mCreatureType != GameManager.eCreatureType.None)
       {
           // The spawned object is cast to GameObjectCreature, so the created type must be one; it
           // is then put into its briefing state at the stored position.
           mMenuCreature = GameManager.Instance.CreateCreature (mCreatureType, mElementType, mCreaturePosition, Quaternion.AngleAxis(0, Vector3.up), mScale, 0);
           ((GameObjectCreature)mMenuCreature).SetBriefingRoomState (BriefingRoomObject.eCreatureState.Briefing, mCreaturePosition);
       }
   }

   public static void Initialize ()
   {      
       // Caches are created only once and kept for later visits, so creatures chosen for other
       // realms survive returning to the menu.
       if (mNextCampaignCreature == null)
       {
           mNextCampaignCreature = new Dictionary<LevelManager.eRealm, CampaignManager.MissionCreatureType>();
       }
       if (mNextChallengeCreature == null)
       {
           mNextChallengeCreature = new Dictionary<LevelManager.eRealm, CampaignManager.MissionCreatureType>();
       }
       if (mNextSurvivalCreature == null)
       {
           mNextSurvivalCreature = new Dictionary<LevelManager.eRealm, CampaignManager.MissionCreatureType>();
       }

       // The realm is always taken from the running script name, so mCurrentRealm follows
       // whichever menu level was loaded.
       LevelManager.eRealm next_realm = LevelManager.GetRealmFromScript(ScriptInterface.mScriptName);
       if (next_realm != mCurrentRealm)
       {
           mCurrentRealm = next_realm;
       }

       // The profile is told the realm before any realm-based query below, such as the realm level
       // bar or the visited flag.
       ProfileManager.PlayerProfile.SetCurrentRealm(mCurrentRealm);

       MainGameCamera.ResetCenter (false);
       MainGameCamera.AvatarSetVisible(true);
       MainGameCamera.SetAvatarAtCamera (false);
       MainGameCamera.AvatarRequestIdle (false, false);

       // Spawns the menu creature only after the camera and avatar have been reset.
       MenuInit ();

       // The first call after start-up shows the welcome-back title and clears the flag so every
       // later call shows the regular title.
       if (mFirstTimeWelcomeBack)
       {
           UIManager.TitleGroupSetText("  Welcome", "  Back");
           mFirstTimeWelcomeBack = false;
       }
       else
       {
           UIManager.TitleGroupSetText("         Main", "  Menu");
       }

       GameObject  mainmenu_group = GameObject.Find("MainMenuGroup");
       // The content object is looked up through its parent group; if the group is missing, all UI
       // updates below are skipped but portal and tooltip logic still run.
       GameObject  mainmenu_content = mainmenu_group != null ? mainmenu_group.transform.FindChild ("MainMenuContent").gameObject : null;
       if (mainmenu_content != null)
       {
           mainmenu_content.SetActive(true);
       }

       int  player_level = LevelManager.PlayerLevel;
       float  exp_current=0, exp_level=0, exp_next=0;
       LevelManager.GetProfilePlayerLevel (ref exp_current, ref exp_level, ref exp_next);
       // Fraction of progress through the current level. For example, current 150, level start 100
       // and next 200 give (150-100)/(200-100) = 0.5. A zero next threshold yields 0.
       float  percent = exp_next == 0 ? 0 : (exp_current - exp_level) / (exp_next - exp_level);

       //  Store the campaign level, so that it is reused when returning to the main menu from the briefing room.
       CampaignManager.MissionCreatureType  campaign_creature = mNextCampaignCreature.ContainsKey(mCurrentRealm) ? mNextCampaignCreature [mCurrentRealm] : null;
       // The cached creature is passed by reference so the manager can keep or replace it, and the
       // result is stored back for this realm. NotifyButtonCampaign then starts from the same
       // creature the menu prepared here.
       CampaignManager.GetNextCampaignLevel (true, ref campaign_creature);
       mNextCampaignCreature [mCurrentRealm] = campaign_creature;

       CampaignManager.MissionCreatureType  challenge_creature = mNextChallengeCreature.ContainsKey(mCurrentRealm) ? mNextChallengeCreature [mCurrentRealm] : null;
       CampaignManager.GetNextChallengeLevel (ref challenge_creature);
       mNextChallengeCreature [mCurrentRealm] = challenge_creature;

       CampaignManager.MissionCreatureType  survival_creature = mNextSurvivalCreature.ContainsKey(mCurrentRealm) ? mNextSurvivalCreature [mCurrentRealm] : null;
       CampaignManager.GetNextSurvivalLevel (ref survival_creature);
       mNextSurvivalCreature [mCurrentRealm] = survival_creature;

       bool  new_spell_available = false;

       // All button and bar updates need the content object; without it only the cache refresh
       // above has taken effect.
       if (mainmenu_content != null)
       {
           // While the welcome tooltip is active, the campaign, spellforge, challenge and survival
           // buttons and the realm bar are hidden.
           bool  show_tooltip = ToolTipManager.IsToolTipActive (ToolTipManager.eToolTipIndex.Welcome);

           //  Determine if a new spell is available in the Spellforge;
           for (GameManager.eElementType i = GameManager.eElementType.Ice; i < GameManager.eElementType.Count; ++i)
           {
               if (ImperiumObject.NewSpellAvailable (i))
               {
                   new_spell_available = true;
                   break;
               }
           }

           //  [ToolTip placement] Display a flashing icon offset from the Spellforge button to indicate a new spell is unlocked.
           Transform  new_spell_group = mainmenu_content.transform.FindChild ("NewSpellGroup");
           new_spell_group.gameObject.SetActive (new_spell_available);

           Transform  player_level_shadow = mainmenu_content.transform.FindChild ("PlayerLevelGroup/Level Shadow");
           Text  player_level_shadow_text = player_level_shadow.GetComponent<Text>();
           player_level_shadow_text.text = player_level.ToString();

           Transform  player_level_transform = mainmenu_content.transform.FindChild ("PlayerLevelGroup/Level");
           Text  player_level_text = player_level_transform.GetComponent<Text>();
           player_level_text.text = player_level.ToString();

           Transform  player_slider_transform = mainmenu_content.transform.FindChild ("PlayerLevelGroup");
           Slider  player_slider = player_slider_transform.GetComponent<Slider>();
           // The bar is offset so zero progress still shows a sliver: 0.12 + 0.5 * 0.88 = 0.56 for
           // half progress, and full progress reaches 1.0.
           player_slider.value = 0.12f + percent * 0.88f;

           // The realm bar is hidden from Lava on and while the welcome tooltip covers the menu.
           if (mCurrentRealm < LevelManager.eRealm.Lava && !show_tooltip)
           {
               Transform  realm_slider_transform = mainmenu_content.transform.FindChild ("RealmLevelGroup");
               realm_slider_transform.gameObject.SetActive (true);
               Slider  realm_slider = realm_slider_transform.GetComponent<Slider>();
               float  realm_percent = CampaignManager.CalculateRealmLevel (mCurrentRealm, true);
               // Same mapping with a 0.14 floor: a realm level of 0.5 gives 0.14 + 0.43 = 0.57.
               realm_slider.value = 0.14f + realm_percent * 0.86f;
           }
           else
           {
               Transform  realm_slider_transform = mainmenu_content.transform.FindChild ("RealmLevelGroup");
               realm_slider_transform.gameObject.SetActive (false);
           }

           Transform  campaign_button = mainmenu_content.transform.FindChild ("ButtonCampaign");
           campaign_button.gameObject.SetActive (!show_tooltip);

           Transform  spellforge_button = mainmenu_content.transform.FindChild ("ButtonSpellforge");
           spellforge_button.gameObject.SetActive (!show_tooltip);

           // A button appears only when this realm has a non-null cached creature, so a realm with
           // no next challenge or survival mission hides it.
           bool  challenge_available = mNextChallengeCreature.ContainsKey(mCurrentRealm) && mNextChallengeCreature [mCurrentRealm] != null;
           Transform  challenge_button = mainmenu_content.transform.FindChild ("ButtonChallenge");
           challenge_button.gameObject.SetActive (challenge_available && !show_tooltip);

           bool  survival_available = mNextSurvivalCreature.ContainsKey(mCurrentRealm) && mNextSurvivalCreature [mCurrentRealm] != null;
           Transform  survival_button = mainmenu_content.transform.FindChild ("ButtonSurvival");
           survival_button.gameObject.SetActive (survival_available && !show_tooltip);
       }

       //  Determine if a portal should be displayed based on the current realm or unlocking of new realms.
       //    Realm unlocked is already determined based on creature levels thus a portal automatically appears when new realms are available.
       mWorldPortal = null;
       mWorldPortalNextUnlocked = false;
       // Only a non-empty destination is checked against realm unlocks; the debug flag unlocks it
       // regardless.
       if (mWorldPortalNext != string.Empty)
       {
           if (LevelManager.IsRealmUnlocked (mWorldPortalNext) || SplashObject.mDebugPortalsEnabled)
           {
               mWorldPortalNextUnlocked = true;
           }
       }
       // Outside the None and Cave realms the portal always shows, and in those two it shows only
       // when the next realm is unlocked.
       mWorldPortalActive  = (mCurrentRealm != LevelManager.eRealm.None && mCurrentRealm != LevelManager.eRealm.Cave) || mWorldPortalNextUnlocked;
       if (mWorldPortalActive)
       {
           // If the portal prefab is unavailable, mWorldPortalActive stays true but mWorldPortal
           // remains null, and OnGUI can still draw the button area.
           Object  prefab = CacheManager.GetPrefab (CacheManager.ePrefabID.Portal, true);
           if (prefab != null)
           {
               mWorldPortal = Instantiate(prefab) as GameObject;
               mWorldPortal.transform.position = mWorldPortalPosition;
               float  scale = MainGameCamera.mAvatarScale;
               // The portal follows the avatar scale at 35 percent, so an avatar scale of 2 gives
               // a uniform scale of 0.7.
               mWorldPortal.transform.localScale = new Vector3 (scale * 0.35f, scale * 0.35f, scale * 0.35f);

               Vector3  center_dir;
               // The camera centre is flattened to the portal's height so the facing direction
               // lies in the horizontal plane.
               Vector3  center_pos = MainGameCamera.GetCenterPosDir (out center_dir);
               Vector3  pos1 = center_pos;
               pos1.y = mWorldPortalPosition.y;
               Vector3  dir = pos1 - mWorldPortalPosition;
               dir.Normalize ();
               float  angle = Mathf.Atan2 (dir.z, dir.x);
               // The heading toward the centre is turned by 45 degrees (PI/4 radians) before
               // building the rotation, so the portal faces diagonally off the line to the camera
               // centre.
               angle -= Mathf.PI / 4f;
               Vector3  rot_offset = new Vector3(Mathf.Cos (angle), 0, Mathf.Sin (angle));
               Quaternion  rot = Quaternion.LookRotation (rot_offset, Vector3.up);
               // RotateTowards with a 360-degree step can cover any angle between two rotations,
               // so this sets the rotation to rot outright.
               mWorldPortal.transform.rotation = Quaternion.RotateTowards (mWorldPortal.transform.rotation, rot, 360);
           }
       }

       //  Determine if tooltips needs to be reset on the initial visit to a realm.
       if (mCurrentRealm != LevelManager.eRealm.None && mCurrentRealm != LevelManager.eRealm.Cave && !ProfileManager.GetRealmHasVisited(mCurrentRealm))
       {
           int  display_mode = ProfileManager.PlayerProfile.GetGraphicsSetting ();
           // Any graphics setting other than 0 resets the OptionsResolution tooltip so it can be
           // shown again.
           if (display_mode != 0)
           {
               ToolTipManager.ToolTipReset ("OptionsResolution");
           }

           if (mCurrentRealm == LevelManager.eRealm.Village)
           {
               ToolTipManager.ToolTipActivate ("NewRealm");
           }
           if (!CampaignManager.HasRealmDPSRequirements (mCurrentRealm))
           {
               mNewRealmDisplayDPSToolTip = true;
           }
           
           ProfileManager.SetRealmHasVisited (mCurrentRealm);
       }

       //  Setup the Debug Smoke Tests timer.
       if (SplashObject.mDebugSmokeTest)
       {
           // A zero timer never passes OnGUI's greater-than-zero check, so a pending new spell
           // stops the automatic campaign launch. Otherwise the launch fires after 10 seconds.
           SplashObject.mDebugSmokeTestTimer = (new_spell_available) ? 0 : 10;
       }
   }

   public static void Shutdown ()
   {
       // Each reference is nulled after destruction, so calling Shutdown again does nothing more
       // for these objects.
       if (mMenuCreature != null)
       {
           // The creature's mOwner object is what gets destroyed, not the SceneObject reference
           // itself.
           Object.Destroy (mMenuCreature.mOwner);
           mMenuCreature = null;
       }

       if (mWorldPortal != null)
       {
           Object.Destroy (mWorldPortal);
           mWorldPortal = null;
       }

       GameObject  mainmenu_group = GameObject.Find("MainMenuGroup");
       GameObject  mainmenu_content = mainmenu_group != null ? mainmenu_group.transform.FindChild ("MainMenuContent").gameObject : null;
       if (mainmenu_content != null)
       {
           mainmenu_content.SetActive(false);
       }
   }

    /// <summary>
    /// Runs independently of Initialize and only chooses tooltips. The else-if chain activates at
    /// most one tooltip per Awake, checked in priority order.
    /// </summary>
    void Awake ()
    {
       MainGameCamera.ResetCenter (false);

       ProfileManager.PlayerProfile  profile = ProfileManager.GetCurrentProfile ();
       // With no loaded profile, no tooltip is chosen.
       if (profile == null)
       {
           return;
       }

       // The first-run welcome shows unless debug is enabled or its index is already recorded.
       // Clearing mFirstTimeWelcomeBack keeps the welcome-back branch and title from also
       // appearing.
       if (!SplashObject.mDebugEnabled && !ProfileManager.GetToolTipsIndex ((int)ToolTipManager.eToolTipIndex.Welcome))
       {
           ToolTipManager.ToolTipActivate ("Welcome");
           string  welcome_msg = "Welcome " + profile.mName + "!";
           ToolTipManager.SetTitle (welcome_msg);
		   mFirstTimeWelcomeBack = false;
       }
       else if (mFirstTimeWelcomeBack)
       {
           ToolTipManager.ToolTipActivate ("WelcomeBack");
           string  welcome_msg = "Welcome back, " + profile.mName + "!";
           ToolTipManager.SetTitle (welcome_msg);

           //  Display announcement on future login if a creature had liberated this realm.
           int  hours_since_reward = ProfileManager.PlayerProfile.GetHoursSinceCrystalReward ();
           int  realm_unlocked = ProfileManager.PlayerProfile.GetRealmUnlocked ();
           // Needs at least one unlocked realm and enough elapsed hours; otherwise the
           // welcome-back tooltip keeps its default description.
           if (realm_unlocked > 0 && hours_since_reward >= CampaignManager.kCrystalMissionTime)
           {
               ToolTipManager.SetDescription ("A creature rewarding crystals has returned.  Play a campaign, in one of the conquered realms.");
           }
       }
       else if (mNewRealmDisplayDPSToolTip && !ToolTipManager.IsToolTipActive (ToolTipManager.eToolTipIndex.Count))
       {
           mNewRealmDisplayDPSToolTip = false;
           ToolTipManager.ToolTipActivate ("DPSRequirements");
       }
       else if (!ToolTipManager.IsToolTipActive (ToolTipManager.eToolTipIndex.Count) && profile.GetLastMission (GameManager.eCreatureType.Spider) > 0 && OptionsMenuObject.mShowPerformanceToolTip && !ProfileManager.GetToolTipsIndex ((int)ToolTipManager.eToolTipIndex.OptionsResolution))
       {
           OptionsMenuObject.mShowPerformanceToolTip = false;
           ToolTipManager.ToolTipActivate ("OptionsResolution");
       }
       else if (!ToolTipManager.IsToolTipActive (ToolTipManager.eToolTipIndex.Count) && profile.GetLastMission(GameManager.eCreatureType.Spider) > 0 && !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.SpellforgeButton) && !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.SpellForge))
       {
           ToolTipManager.ToolTipActivate ("SpellforgeButton");
       }
       else if (!ToolTipManager.IsToolTipActive (ToolTipManager.eToolTipIndex.Count) && profile.GetLastMission(GameManager.eCreatureType.Spider) > 0 && !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.ConquestButton))
       {
           ToolTipManager.ToolTipActivate ("ConquestButton");
       }
   }

    void OnDisable() 
    {

    }

    /// <summary>
    /// Creates the charging effect for the element and places it one world unit along the camera
    /// ray through the given screen point, at a fixed 0.2 scale.
    /// </summary>
    GameObject CreateEffectAtPosition (GameManager.eElementType element_type, Vector3 screen_pos)
    {
        GameObject go = GameManager.CreateChargingEffect (element_type);

        //  Calculate a position in front of the camera.
        Camera  camera = GameManager.Instance.GetActiveCamera();
        Ray  ray = camera.ScreenPointToRay (screen_pos);
        Vector3  pos = ray.GetPoint (1.0f);

        //  Position the game object.
        go.transform.position = pos;

        //  Orient the game objet to face the camera.
        go.transform.rotation = Quaternion.LookRotation(ray.direction);

        //  Scale the game object,
        go.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);

        return  go;
    }

    void OnGUI ()
    {
       // OnGUI can run several times per frame; everything below is re-evaluated on each call.
       UIManager.TitleGroupUpdateCurrency ();

       if (SplashObject.mDebugSmokeTest)
       {
           // Smoke tests discard queued announcements so no popup blocks the automated flow.
           GameManager.mAnnouncementQueue.Clear ();
       }

       if (GameManager.mAnnouncementQueue.Count > 0)
       {
           GameObject  announcement_group = GameObject.Find("AnnouncementGroup");
           Transform  announcement = announcement_group ? announcement_group.transform.FindChild ("Announcement") : null;
           // New announcements are taken only when the popup is inactive. Up to two are dequeued
           // at once, into slots 0 and 1; the rest wait until the popup is hidden again.
           if (announcement != null && !announcement.gameObject.activeInHierarchy)
           {
               announcement.gameObject.SetActive(true);
               GameManager.AnnouncementDetails  details = GameManager.mAnnouncementQueue.Dequeue ();
               DisplayAnnouncement (0, details);

               if (GameManager.mAnnouncementQueue.Count > 0)
               {
                   details = GameManager.mAnnouncementQueue.Dequeue ();
                   DisplayAnnouncement (1, details);
               }
           }
       }

       //  Manage the world based button for portals.
       Camera  cam = GameManager.Instance.GetActiveCamera();
       // Cross(up, forward) gives a horizontal vector to the camera's right, used to spread the
       // hit area sideways.
       Vector3  right = Vector3.Cross (Vector3.up, cam.transform.forward);
       float  scale = MainGameCamera.mAvatarScale * 0.2f;
       // The button is centred above the portal at 2.5 times the scale. pos1 is the upper-left
       // corner and pos2 the lower-right, with the vertical extent scaled and the sideways offset
       // a fixed half unit each way.
       Vector3  middle = mWorldPortalPosition + Vector3.up * 2.5f * scale;
       Vector3  pos1 = middle + Vector3.up * scale * 1.25f - right * 0.5f;
       Vector3  pos2 = middle - Vector3.up * scale * 1.25f + right * 0.5f;
       Vector3  screen1_pos = cam.WorldToScreenPoint (pos1);
       Vector3  screen2_pos = cam.WorldToScreenPoint (pos2);

       // The portal button is hidden while IsToolTipActive for the Count index reports true.
       if (mWorldPortalActive && !ToolTipManager.IsToolTipActive (ToolTipManager.eToolTipIndex.Count))
       {
           // Screen coordinates have their origin at the bottom, while GUI rects start at the top,
           // so the upper corner's y is flipped against Screen.height. For example, height 1080
           // and screen y 700 give a rect top of 380.
           Rect  button_rect = new Rect (Mathf.Min (screen1_pos.x, screen2_pos.x), (float)Screen.height - screen1_pos.y, Mathf.Abs (screen2_pos.x - screen1_pos.x), Mathf.Abs (screen1_pos.y - screen2_pos.y));
           if (GUI.Button(button_rect, string.Empty, UIManager.mStyleMenuButton))
           {
               // An unlocked destination loads that realm's main menu level, named by prefixing
               // fe_main_menu_. Otherwise the portal leads back to the Cave realm's script.
               string  level_name = mWorldPortalNextUnlocked ? "fe_main_menu_" + mWorldPortalNext : LevelManager.GetRealmScript (LevelManager.eRealm.Cave);
               AudioManager.PlayEffect (AudioManager.eAudioID.FE_Realm_Portal, 1.0f, false, true); 
               LevelManager.LoadLevel (level_name);
           }
       }

       //  Debug - Smoke test
       if (SplashObject.mDebugSmokeTest && SplashObject.mDebugSmokeTestTimer > 0)
       {
           SplashObject.mDebugSmokeTestTimer -= Time.deltaTime;
           bool  show_rewards = false;
           // A campaign profile with a crystal reward pauses the automatic launch even after the
           // timer runs out.
           if (mCurrentCampaignProfile != null && mCurrentCampaignProfile.mRewardCrystals > 0)
           {
               show_rewards = true;
           }
           if (!show_rewards && SplashObject.mDebugSmokeTestTimer <= 0)
           {
               NotifyButtonCampaign ();
           }
       }
       // Count taken with eRealm.Count as the realm, shown in the debug label as the bracketed
       // number.
       int  level_max = ProfileManager.GetRealmMissionCount (LevelManager.eRealm.Count);
       string  msg1 = string.Format ("[{0}] Smoke: {1:f1}", level_max, SplashObject.mDebugSmokeTestTimer);
       // Pressing the debug label zeroes the timer, which stops the countdown branch above so no
       // automatic campaign launch occurs.
       if (SplashObject.mDebugSmokeTest && UIManager.OnButtonPress (InputManager.ScreenVector3 (0.85f, 0.4f), UIManager.mStyleDebug, UIManager.mPlayerDarkColor, msg1, true, false))
       {
           SplashObject.mDebugSmokeTestTimer = 0;
       }
   }

    /// <summary>
    /// Fills message slot 0 or slot 1 of the popup with the title, text and an icon for the
    /// announcement type. Any index other than 0 writes to Message1.
    /// </summary>
    public static void DisplayAnnouncement (int index, GameManager.AnnouncementDetails details)
    {
        GameObject  announcement_group = GameObject.Find("AnnouncementGroup");
        // Returns silently if the announcement UI is not in the scene.
        if (announcement_group == null)
        {
            return;
        }
        Transform  announcement = announcement_group.transform.FindChild ("Announcement");
        Transform  message = index == 0 ? announcement.FindChild ("Message0") : announcement.FindChild ("Message1");
        // Slot 0 hides slot 1 first, so a single announcement does not leave an older second
        // message visible.
        if (index == 0)
        {
            Transform  message1 = announcement.FindChild ("Message1");
            message1.gameObject.SetActive (false);
        }
        message.gameObject.SetActive (true);

        Transform  item_title = message.FindChild ("ItemTitle");
        Text  item_title_text = item_title.GetComponent<Text>();
        item_title_text.text = details.mTitle;

        Transform  description = message.FindChild ("Description");
        Text  description_text = description.GetComponent<Text>();
        description_text.text = details.mMessage;

        // Types not listed in the switch keep the star icon, as LevelUp and Achievement do
        // explicitly.
        CacheManager.eSpriteID  sprite_id = CacheManager.eSpriteID.Menu_Star;
        switch (details.mType)
        {
            case GameManager.eAnnounceType.Ice:
                sprite_id = CacheManager.eSpriteID.Menu_Ice;
                break;
            case GameManager.eAnnounceType.Lightning:
                sprite_id = CacheManager.eSpriteID.Menu_Lightning;
                break;
            case GameManager.eAnnounceType.Fire:
                sprite_id = CacheManager.eSpriteID.Menu_Fire;
                break;
            case GameManager.eAnnounceType.LevelUp:
                sprite_id = CacheManager.eSpriteID.Menu_Star;
                break;
            case GameManager.eAnnounceType.Etherium:
                sprite_id = CacheManager.eSpriteID.Menu_Etherium;
                break;
            case GameManager.eAnnounceType.Crystals:
                sprite_id = CacheManager.eSpriteID.Menu_Crystals;
                break;
            case GameManager.eAnnounceType.Achievement:
                sprite_id = CacheManager.eSpriteID.Menu_Star;
                break;
        }

        Transform  image = message.FindChild ("Image");
        Image  image_button = image.GetComponent<Image>();
        image_button.sprite = CacheManager.GetSprite(sprite_id);
    }

   /// <summary>
   /// Launches the campaign path. It resolves the next campaign profile for this realm, fixes its
   /// reward, randomly picks an element to present, configures the briefing room and loads it.
   /// </summary>
   public static void  NotifyButtonCampaign ()
   {
       // The out masteries array is filled but not used by the rest of this method.
       float[]  masteries;
       CampaignManager.GetMasteryLevels (out masteries);

       CampaignManager.MissionCreatureType  campaign_creature = mNextCampaignCreature.ContainsKey(mCurrentRealm) ? mNextCampaignCreature [mCurrentRealm] : null;
       // The returned profile is dereferenced immediately below, so GetNextCampaignLevel must
       // return a profile here.
       mCurrentCampaignProfile = CampaignManager.GetNextCampaignLevel(true, ref campaign_creature);
       mNextCampaignCreature [mCurrentRealm] = campaign_creature;

       //  From campaign determine the size.
       float  scale = (mCurrentCampaignProfile.mCustomScaleMin + mCurrentCampaignProfile.mCustomScaleMax) * 0.5f;

       // Etherium starts at -1 so only one reward type remains. A positive crystal reward already
       // on the profile is kept; otherwise crystals are looked up by creature type, and etherium
       // is computed only when no crystals result.
       mCurrentCampaignProfile.mRewardEtherium = -1;
       if (mCurrentCampaignProfile.mRewardCrystals <= 0)
       {
           mCurrentCampaignProfile.mRewardCrystals = ConquestRoomObject.GetRewardCrystals (mCurrentCampaignProfile.mCreatureType);
       }
       //  Crystal rewards override etherium
       if (mCurrentCampaignProfile.mRewardCrystals <= 0)
       {
           mCurrentCampaignProfile.mRewardEtherium = (int)LevelManager.CalculateKillReward (-1, mCurrentCampaignProfile.mKillLimit, mCurrentCampaignProfile.mCampaignScale, false);
       }

       //  Setup the parameters for the briefing room.
       BriefingRoomObject.SetMissionParameters ("campaign_init", mCurrentCampaignProfile.mObjectiveDescription, "Reward for successful completion:",
                                                  mCurrentCampaignProfile.mRewardEtherium > 0 ? mCurrentCampaignProfile.mRewardEtherium.ToString () + " Etherium" : string.Empty,
                                                  mCurrentCampaignProfile.mRewardCrystals > 0 ? mCurrentCampaignProfile.mRewardCrystals.ToString () + " Crystals" : string.Empty);

       //  From campaign determine the opposing magic type.
       int  i = UnityEngine.Random.Range (0, mCurrentCampaignProfile.mElementTypes.Count);
       GameManager.eElementType  element_type = mCurrentCampaignProfile.mElementTypes[i];
       // The campaign maps the element through GameManager.GetTargetElementType, while the other
       // Notify handlers use the inline mapping below.
       GameManager.eElementType  target_element_type = GameManager.GetTargetElementType (element_type);

       //  Set the parameters for the creature in the briefing room.
       BriefingRoomObject.SetBriefingRoomCreature (mCurrentCampaignProfile.mCreatureType, target_element_type, scale);

       //  Load the level.
       LevelManager.LoadLevel ("fe_briefing");
   }

    public static void  NotifyButtonChallenge ()
    {
        CampaignManager.MissionCreatureType  challenge_creature = mNextChallengeCreature.ContainsKey(mCurrentRealm) ? mNextChallengeCreature [mCurrentRealm] : null;
        mCurrentCampaignProfile = CampaignManager.GetNextChallengeLevel(ref challenge_creature);
        mNextChallengeCreature [mCurrentRealm] = challenge_creature;

        //  From campaign determine the size.
        float  scale = (mCurrentCampaignProfile.mCustomScaleMin + mCurrentCampaignProfile.mCustomScaleMax) * 0.5f;

        // Challenges never award crystals, and the etherium reward covers the whole kill limit.
        mCurrentCampaignProfile.mRewardCrystals = -1;
        mCurrentCampaignProfile.mRewardEtherium = (int)LevelManager.CalculateKillReward (-1, mCurrentCampaignProfile.mKillLimit, mCurrentCampaignProfile.mCampaignScale, false);

        //  Setup the parameters for the briefing room.
        BriefingRoomObject.SetMissionParameters ("campaign_init", mCurrentCampaignProfile.mObjectiveDescription, "Reward for successful completion:",
                                                   mCurrentCampaignProfile.mRewardEtherium.ToString () + " Etherium",
                                                   string.Empty);
        
        //  From campaign determine the opposing magic type.
        int  i = UnityEngine.Random.Range (0, mCurrentCampaignProfile.mElementTypes.Count);
        GameManager.eElementType  element_type = mCurrentCampaignProfile.mElementTypes[i];
        // Inline mapping: None and Lightning both map to Fire, Ice maps to Lightning, and any
        // other element maps to Ice.
        GameManager.eElementType  target_element_type = element_type == GameManager.eElementType.None ? GameManager.eElementType.Fire : 
                                                          element_type == GameManager.eElementType.Ice ? GameManager.eElementType.Lightning : 
                                                          element_type == GameManager.eElementType.Lightning ? GameManager.eElementType.Fire : GameManager.eElementType.Ice;
        
        //  Set the parameters for the creature in the briefing room.
           BriefingRoomObject.SetBriefingRoomCreature (mCurrentCampaignProfile.mCreatureType, target_element_type, scale);
        
        //  Load the level.
        LevelManager.LoadLevel ("fe_briefing");
    }

    public static void  NotifyButtonSurvival ()
    {
        CampaignManager.MissionCreatureType  survival_creature = mNextSurvivalCreature.ContainsKey(mCurrentRealm) ? mNextSurvivalCreature [mCurrentRealm] : null;
        mCurrentCampaignProfile = CampaignManager.GetNextSurvivalLevel(ref survival_creature);
        mNextSurvivalCreature [mCurrentRealm] = survival_creature;

        //  From campaign determine the size.
        float  scale = (mCurrentCampaignProfile.mCustomScaleMin + mCurrentCampaignProfile.mCustomScaleMax) * 0.5f;

        // Survival pays per kill: no crystals, and etherium is computed for a single kill rather
        // than the kill limit.
        mCurrentCampaignProfile.mRewardCrystals = -1;

        //  Reward calculation where player rewarded on killing each creature.
        mCurrentCampaignProfile.mRewardEtherium = -1;
        // The single-kill reward is raised by a factor of 1.333 and rounded down to a multiple of
        // 5. For example, 30 becomes 39.99, and 39.99 / 5 = 7.998, which truncates to 7, giving
        // 35.
        float  reward = LevelManager.CalculateKillReward (-1, 1, mCurrentCampaignProfile.mCampaignScale, false) * 1.333f;
        reward = (float)((int)(reward / 5f) * 5);
        mCurrentCampaignProfile.mRewardEtherium = (int)reward;

        //  Setup the parameters for the briefing room.
        BriefingRoomObject.SetMissionParameters ("campaign_init", mCurrentCampaignProfile.mObjectiveDescription, string.Format ("Reward for each {0} destroyed:", ConquestRoomObject.GetCreatureDisplayName(mCurrentCampaignProfile.mCreatureType, false)),
                                                   mCurrentCampaignProfile.mRewardEtherium.ToString () + " Etherium",
                                                   string.Empty);

        //  From campaign determine the opposing magic type.
        int  i = UnityEngine.Random.Range (0, mCurrentCampaignProfile.mElementTypes.Count);
        GameManager.eElementType  element_type = mCurrentCampaignProfile.mElementTypes[i];
        GameManager.eElementType  target_element_type = element_type == GameManager.eElementType.None ? GameManager.eElementType.Fire : 
                                                         element_type == GameManager.eElementType.Ice ? GameManager.eElementType.Lightning : 
                                                         element_type == GameManager.eElementType.Lightning ? GameManager.eElementType.Fire : GameManager.eElementType.Ice;

        //  Set the parameters for the creature in the briefing room.
        BriefingRoomObject.SetBriefingRoomCreature (mCurrentCampaignProfile.mCreatureType, target_element_type, scale);

        //  Load the level.
        LevelManager.LoadLevel ("fe_briefing");
    }

    public static void  NotifyButtonDemo ()
    {
        // The demo profile comes from GetRealmUnlockCampaign rather than the per-realm caches, so
        // no cache entry is read or updated.
        mCurrentCampaignProfile = CampaignManager.GetRealmUnlockCampaign (1.0f, true);

        //  From campaign determine the size.
        float  scale = (mCurrentCampaignProfile.mCustomScaleMin + mCurrentCampaignProfile.mCustomScaleMax) * 0.5f;

        mCurrentCampaignProfile.mRewardCrystals = -1;
        mCurrentCampaignProfile.mRewardEtherium = -1;
        // Unlike the campaign path, crystals are always looked up fresh by creature type,
        // overwriting the -1 set just above.
        mCurrentCampaignProfile.mRewardCrystals = ConquestRoomObject.GetRewardCrystals (mCurrentCampaignProfile.mCreatureType);
        if (mCurrentCampaignProfile.mRewardCrystals <= 0)
        {
            mCurrentCampaignProfile.mRewardEtherium = (int)LevelManager.CalculateKillReward (-1, mCurrentCampaignProfile.mKillLimit, mCurrentCampaignProfile.mCampaignScale, false);
        }

        //  Setup the parameters for the briefing room.
        BriefingRoomObject.SetMissionParameters ("demo_init", mCurrentCampaignProfile.mObjectiveDescription, "Reward for successful completion:",
                                                   mCurrentCampaignProfile.mRewardEtherium > 0 ? mCurrentCampaignProfile.mRewardEtherium.ToString () + " Etherium" : string.Empty,
                                                   mCurrentCampaignProfile.mRewardCrystals > 0 ? mCurrentCampaignProfile.mRewardCrystals.ToString () + " Crystals" : string.Empty);

        //  From campaign determine the opposing magic type.
        int  i = UnityEngine.Random.Range (0, mCurrentCampaignProfile.mElementTypes.Count);
        GameManager.eElementType  element_type = mCurrentCampaignProfile.mElementTypes[i];
        GameManager.eElementType  target_element_type = element_type == GameManager.eElementType.None ? GameManager.eElementType.Fire : 
                                                         element_type == GameManager.eElementType.Ice ? GameManager.eElementType.Lightning : 
                                                         element_type == GameManager.eElementType.Lightning ? GameManager.eElementType.Fire : GameManager.eElementType.Ice;

        //  Set the parameters for the creature in the briefing room.
        BriefingRoomObject.SetBriefingRoomCreature (mCurrentCampaignProfile.mCreatureType, target_element_type, scale);

        //  Load the level.
        LevelManager.LoadLevel ("fe_briefing");
    }

    /// <summary>
    /// Exposed through the ScriptFunction attribute. It replaces the stored demo level name with
    /// whatever string is passed, without validation.
    /// </summary>
    [ScriptFunction("SetDemoLevel")]
    public static void  SetDemoLevel (string level_name)
    {
        gDefaultDemoLevel = level_name;
    }

    [ScriptFunction("ExecuteCurrentCampaign")]
    public static void  ExecuteCurrentCampaign ()
    {
        // Does nothing until a Notify handler has chosen a profile.
        if (mCurrentCampaignProfile != null)
        {
            CampaignManager.ExecuteCampaignProfile (mCurrentCampaignProfile);
        }
    }

    /// <summary>
    /// Stores the portal position and destination. They take effect the next time Initialize runs,
    /// and OnGUI uses the position for the hit area from the next call on.
    /// </summary>
    [ScriptFunction("PortalSettings")]
    public static void  PortalSettings (float x, float y,  float z, string next_level)
    {
        mWorldPortalPosition = new Vector3 (x, y, z);
        mWorldPortalNext     = next_level;
    }
}
