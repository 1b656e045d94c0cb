/*
 * Holds a fixed set of tutorial and hint tooltips keyed by an enum, and routes game events to
 * whichever one is current. Initialize must run first: it builds the dictionary once, with each
 * entry naming another index as its last argument to form chains ending in Count, and it removes
 * any leftover tooltip creature. Update ticks every entry that is not Inactive. The Notify methods
 * forward input and combat events to mCurrentToolTip when it is set. Script-callable methods look
 * up entries by case-insensitive name to activate them or clear a profile flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ToolTipManager
{
	/// <summary>
	/// Welcome and WelcomeBack are pinned to 0 and 1 and the rest follow in order, so inserting or
	/// reordering members shifts the integers that ToolTipReset passes to
	/// ProfileManager.UnsetToolTipsIndex. Count is not a tooltip: this class uses it to mean
	/// "none", both as the default argument of IsToolTipActive and as the not-found result of name
	/// lookups.
	/// </summary>
	public enum eToolTipIndex { Welcome = 0, WelcomeBack = 1, Realm, 
        FocusBar, HealthBar, CameraRect, CameraPan, CameraZoom, CastSnowball0, CastSnowball1, CastSnowball2,
        CastLightningArc, CastTorch, CastAllThree,
        CooldownIce, CooldownLightning, CooldownFire, CooldownVibrate, WelcomeEnd,

        ConquestButton, SpellForge, SpellChamber, SpellPanel, SpellUpgrades, SpellTutorial,
        CrystalChamber, CrystalSpell, NewSpellTutorial, OptionsResolution, NewRealm, DPSRequirements,
        SpellChamberIce, SpellChamberLightning, SpellChamberFire, SpellPower,
        SurvivalMission, SurvivalMission2, ChallengeMission, 
		CrystalStore, CrystalsCurrency, CrystalsCurrency2, SpellforgeButton,
        Count };

    /// <summary>
    /// Stays null until Initialize runs. Update, IsToolTipActive, ToolTipActivate and ToolTipReset
    /// dereference it without a null check, so calling them earlier throws. Initialize adds one
    /// entry for every one of the 42 indices below Count.
    /// </summary>
    public static Dictionary<eToolTipIndex, ToolTipDemo> mToolTipList;

    /// <summary>
    /// Target of every Notify call and of the cached title and description writes in SetTitle and
    /// SetDescription. Nothing in this class assigns it, so each reader checks it for null first.
    /// </summary>
    public static ToolTipDemo mCurrentToolTip;

    /// <summary>
    /// At most one creature exists at a time. CreateCreature returns early while this is set, and
    /// Initialize destroys it and clears it.
    /// </summary>
    public static SceneObject mToolTipCreature = null;
	
	/// <summary>
	/// Safe to call repeatedly. The entries are built only on the first call, but the creature
	/// cleanup at the end runs on every call. Titles and descriptions are fixed at build time, so a
	/// later profile change is not reflected unless SetTitle or SetDescription is used.
	/// </summary>
	public static void Initialize()
	{
		// Skipping the rebuild when the dictionary exists keeps each entry's current state across
		// calls. It also avoids Dictionary.Add throwing on a duplicate key.
		if(mToolTipList == null)
		{
			mToolTipList = new Dictionary<eToolTipIndex, ToolTipDemo>();

            //===================================================================================

			float demo_scale = (Screen.width/1024.0f);
			// Scales a 300-unit width by the screen width relative to 1024. For example, a
			// 2048-pixel-wide screen gives demo_scale 2 and dem_width 600.
			float dem_width = 300 * demo_scale;
			// Subtracts half of dem_width from InputManager.WidthPercent(0.5f) and divides by
			// WidthPercent(1.0f). This yields a fraction that the in-game tutorial entries pass as
			// their first float argument instead of a fixed constant such as 0.15f or 0.45f.
			float dem_margin = (InputManager.WidthPercent(0.5f) - dem_width*0.5f) / (InputManager.WidthPercent(1.0f));

            // The profile is read once here and used by both welcome titles. A null profile
            // selects the generic "Welcome to Spellforge!" title in both cases.
            ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
            string welcome_title = (profile != null)?("Welcome " + profile.mName + "!"):"Welcome to Spellforge!";
            // Passes Count as its last argument, so this entry does not lead into the Realm chain
            // that follows.
            WelcomeToolTip welcome_message = new WelcomeToolTip(eToolTipIndex.Welcome, welcome_title, 
                                                         "We'll begin a brief tutorial to help get you started.",
                                                         0.45f, 0.65f, 90.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.Welcome, welcome_message);

			//===================================================================================

            string welcomeback_title = (profile != null) ? ("Welcome back, " + profile.mName + "!") : "Welcome to Spellforge!";
            
            // Plain ToolTipDemo entries use the constructor that takes an extra bool after the
            // title. The derived tooltip types are built without it.
            ToolTipDemo welcomeback_message = new ToolTipDemo(eToolTipIndex.WelcomeBack, welcomeback_title, true,
                                                         "If this is not your profile, Login through the Options Menu.",
                                                         0.45f, 0.65f, 45.0f, eToolTipIndex.Count);
            mToolTipList.Add(eToolTipIndex.WelcomeBack, welcomeback_message);

			//===================================================================================

            RealmToolTip realm_message = new RealmToolTip(eToolTipIndex.Realm, "Defend The Realm!",
                                                          "This is just one of the realms in which you'll grow in power, as you master the elements.",
                                                          dem_margin, 0.65f, 45.0f, eToolTipIndex.FocusBar);
			// Start of the in-game tutorial chain. Each entry's last argument names the next
			// entry: Realm, FocusBar, HealthBar, CameraRect, CameraPan, CameraZoom, the three
			// snowball steps, LightningArc, Torch, CastAllThree, the four cooldown steps, then
			// WelcomeEnd.
			mToolTipList.Add(eToolTipIndex.Realm, realm_message);

			//===================================================================================

            FocusBarToolTip focus_bar_message = new FocusBarToolTip(eToolTipIndex.FocusBar, "Focus Pool",
                                                                    "These orbs display the amount of focus available for casting spells.",
                                                                    0.15f, 0.85f, 45.0f, eToolTipIndex.HealthBar);
			// FocusBar, HealthBar and the camera entries use fixed first arguments of 0.15f
			// instead of dem_margin.
			mToolTipList.Add(eToolTipIndex.FocusBar, focus_bar_message);

			//===================================================================================

            HealthBarToolTip health_bar_message = new HealthBarToolTip(eToolTipIndex.HealthBar, "Health Bar",
                                                         "The red bar is your current health.  Don't let it run out!",
                                                         0.15f, 0.85f, 45.0f, eToolTipIndex.CameraRect);
            mToolTipList.Add(eToolTipIndex.HealthBar, health_bar_message);

			//===================================================================================

            CameraRectToolTip camera_rect_message = new CameraRectToolTip(eToolTipIndex.CameraRect, "Camera Region",
                                                         "Within this area, you can swipe to look left/right, and zoom in/out.",
                                                         0.15f, 0.65f, 45.0f, eToolTipIndex.CameraPan);
            mToolTipList.Add(eToolTipIndex.CameraRect, camera_rect_message);

			//===================================================================================

            CameraPanToolTip camera_pan_message = new CameraPanToolTip(eToolTipIndex.CameraPan, "Camera Pan",
                                                         "Try it now - swipe within the Camera Region, and look all the way left, and all the way right.",
                                                         0.15f, 0.65f, 90.0f, eToolTipIndex.CameraZoom);
            // CameraPan and CameraZoom pass 90.0f as the third float where most neighbouring
            // entries pass 45.0f.
            mToolTipList.Add(eToolTipIndex.CameraPan, camera_pan_message);

			//===================================================================================

            CameraZoomToolTip camera_zoom_message = new CameraZoomToolTip(eToolTipIndex.CameraZoom, "Camera Zoom",
                                                         "Now zoom - within the Camera Region, swipe up to zoom in, and down to zoom out.",
                                                         0.15f, 0.65f, 90.0f, eToolTipIndex.CastSnowball0);
            mToolTipList.Add(eToolTipIndex.CameraZoom, camera_zoom_message);

			//===================================================================================

            CastSnowball0ToolTip cast_snowball0_message = new CastSnowball0ToolTip(eToolTipIndex.CastSnowball0, "Your First Ice Spell",
                                                         "Ice spells always start by swiping horizontally (from anywhere on the screen).",
                                                         dem_margin, 0.75f, 45.0f, eToolTipIndex.CastSnowball1);
            // From here to WelcomeEnd every entry uses dem_margin as its first float argument.
            mToolTipList.Add(eToolTipIndex.CastSnowball0, cast_snowball0_message);

            //===================================================================================

            CastSnowball1ToolTip cast_snowball1_message = new CastSnowball1ToolTip(eToolTipIndex.CastSnowball1, "Press 'Show Me'",
                                                         "Press the 'Show Me' button, and learn the pattern to cast the spell.",
                                                         dem_margin, 0.75f, 90.0f, eToolTipIndex.CastSnowball2);
            mToolTipList.Add(eToolTipIndex.CastSnowball1, cast_snowball1_message);

			//===================================================================================

            CastSnowball2ToolTip cast_snowball2_message = new CastSnowball2ToolTip(eToolTipIndex.CastSnowball2, "Now You Try",
                                                         "Swipe along the same path to cast a snowball. Press 'Show Me' again, if you'd like.",
                                                         dem_margin, 0.75f, 90.0f, eToolTipIndex.CastLightningArc);
            mToolTipList.Add(eToolTipIndex.CastSnowball2, cast_snowball2_message);

			//===================================================================================

            CastLightningArcToolTip cast_arc_message = new CastLightningArcToolTip(eToolTipIndex.CastLightningArc, "Lightning: Arc",
                                                         "Lightning spells always start (from anywhere on the screen) with a downward swipe.  Press 'Show Me' and try one!",
                                                         dem_margin, 0.75f, 90.0f, eToolTipIndex.CastTorch);
            mToolTipList.Add(eToolTipIndex.CastLightningArc, cast_arc_message);

			//===================================================================================

            CastTorchToolTip cast_torch_message = new CastTorchToolTip(eToolTipIndex.CastTorch, "Fire: Torch",
                                                         "Fire spells always start (from anywhere on the screen) with an upward motion.  Press 'Show Me' and cast Torch!",
                                                         dem_margin, 0.75f, 90.0f, eToolTipIndex.CastAllThree);
            mToolTipList.Add(eToolTipIndex.CastTorch, cast_torch_message);

			//===================================================================================

            CastAllThreeToolTip cast_all_three_message = new CastAllThreeToolTip(eToolTipIndex.CastAllThree, "Three Elements",
                                                         "You must master all three elements.  Hit the spider with one of each spell type.",
                                                         dem_margin, 0.75f, 90.0f, eToolTipIndex.CooldownIce);
            mToolTipList.Add(eToolTipIndex.CastAllThree, cast_all_three_message);

			//===================================================================================

            CooldownIceToolTip cooldown_ice_message = new CooldownIceToolTip(eToolTipIndex.CooldownIce, "Ice Cooldown",
                                                         "Elements must recharge after each cast.  The indicator for ICE is on the each side.",
                                                         dem_margin, 0.75f, 45.0f, eToolTipIndex.CooldownLightning);
            // The three cooldown entries differ only in their second float argument: 0.75f, 0.9f
            // and 0.4f.
            mToolTipList.Add(eToolTipIndex.CooldownIce, cooldown_ice_message);

			//===================================================================================

            CooldownLightningToolTip cooldown_lightning_message = new CooldownLightningToolTip(eToolTipIndex.CooldownLightning, "Lightning Cooldown",
                                                         "The recharge for Lightning is at the top of the screen.",
                                                         dem_margin, 0.9f, 45.0f, eToolTipIndex.CooldownFire);
            mToolTipList.Add(eToolTipIndex.CooldownLightning, cooldown_lightning_message);

			//===================================================================================

            CooldownFireToolTip cooldown_fire_message = new CooldownFireToolTip(eToolTipIndex.CooldownFire, "Fire Cooldown",
                                                         "The recharge for fire is at the bottom of the screen.",
                                                         dem_margin, 0.4f, 45.0f, eToolTipIndex.CooldownVibrate);
            mToolTipList.Add(eToolTipIndex.CooldownFire, cooldown_fire_message);

			//===================================================================================

            CooldownVibrateTip cooldown_vibrate_message = new CooldownVibrateTip(eToolTipIndex.CooldownVibrate, "Cooldown Vibrate",
                                                         "If the element is on cooldown, or you don't have enough focus, your phone will vibrate.",
                                                         dem_margin, 0.65f, 45.0f, eToolTipIndex.WelcomeEnd);
            mToolTipList.Add(eToolTipIndex.CooldownVibrate, cooldown_vibrate_message);

			//===================================================================================

            WelcomeEndToolTip welcome_end_message = new WelcomeEndToolTip(eToolTipIndex.WelcomeEnd, "Tutorial Complete",
                                                         "You know enough now to begin your campaign against the creatures unleashed!",
                                                         dem_margin, 0.65f, 45.0f, eToolTipIndex.Count);
            // Passing Count ends the tutorial chain that started at Realm.
            mToolTipList.Add(eToolTipIndex.WelcomeEnd, welcome_end_message);

			//===================================================================================

            SpellforgeButtonToolTip spellforge_button_message = new SpellforgeButtonToolTip(eToolTipIndex.SpellforgeButton, "Spellforge",
                                                         "Visit the Spellforge - soon you'll have enough etherium to to upgrade your spell power.",
                                                         0.45f, 0.65f, 45.0f, eToolTipIndex.Count);
            // Standalone entry with Count as its last argument. It is registered before
            // ConquestButton even though it is declared last in the enum, which is fine because
            // the dictionary is keyed and not ordered by index.
            mToolTipList.Add(eToolTipIndex.SpellforgeButton, spellforge_button_message);

			//===================================================================================

            ConquestButtonToolTip conquest_button_message = new ConquestButtonToolTip(eToolTipIndex.ConquestButton, "Conquests",
                                                         "The Conquest Room tracks achievments, creature profiles and strategy hints.",
                                                         0.45f, 0.65f, 45.0f, eToolTipIndex.Count);
            mToolTipList.Add(eToolTipIndex.ConquestButton, conquest_button_message);

			//===================================================================================

			ToolTipDemo spellforge_message = new ToolTipDemo(eToolTipIndex.SpellForge, "Spellforge", true, 
                                                             "Choose one of the four chambers, to unlock spells as your mastery increases.",
                                                             0.15f, 0.55f, 45.0f, eToolTipIndex.SpellPower);
			// Two-step chain: SpellForge names SpellPower, and SpellPower ends at Count.
			mToolTipList.Add(eToolTipIndex.SpellForge, spellforge_message);

			//===================================================================================

			SpellPowerToolTip spell_power_message = new SpellPowerToolTip(eToolTipIndex.SpellPower, "Spell Power", 
                                                                        "Your total power increases, as you master each element and unlock the spells within.",
                                                                        0.15f, 0.55f, 45.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.SpellPower, spell_power_message);

			//===================================================================================

			ToolTipDemo chamber_message = new ToolTipDemo(eToolTipIndex.SpellChamber, "Spell Chamber", true, 
                                                          "The element spells are listed below. Details of the selected spell are found in the panel.",
                                                          0.15f, 0.55f, 45.0f, eToolTipIndex.SpellPanel);
			// Chamber chain: SpellChamber, SpellPanel, SpellUpgrades, then SpellTutorial, which
			// ends at Count.
			mToolTipList.Add(eToolTipIndex.SpellChamber, chamber_message);

			//===================================================================================

			ToolTipDemo spell_message = new ToolTipDemo(eToolTipIndex.SpellPanel, "Spell Panel", true, 
                                                        "Locked spells will bring up the 'Requirements' or 'Purchase' information.",
				 										 0.15f, 0.55f, 45.0f, eToolTipIndex.SpellUpgrades);
			mToolTipList.Add(eToolTipIndex.SpellPanel, spell_message);

			//===================================================================================

			ToolTipDemo spell_upgrades_message = new ToolTipDemo(eToolTipIndex.SpellUpgrades, "Spell Upgrades", true, 
				 										 "Unlocked spells will list upgrades available, as your skills progress.",
				 										 0.15f, 0.55f, 45.0f, eToolTipIndex.SpellTutorial);
			mToolTipList.Add(eToolTipIndex.SpellUpgrades, spell_upgrades_message);

			//===================================================================================

			TutorialButtonToolTip spell_tutorial_message = new TutorialButtonToolTip(eToolTipIndex.SpellTutorial, "Spell Tutorial", 
                                                   "Every unlocked spell has a tutorial with a 'Show Me' button to teach you how to cast it.",
				 								   0.15f, 0.55f, 45.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.SpellTutorial, spell_tutorial_message);

			//===================================================================================

			ToolTipDemo crystal_message = new ToolTipDemo(eToolTipIndex.CrystalChamber, "Crystal Chamber", true, 
                                 "Crystal spells allow you to unleash an incredible surge of power.",
			 									0.15f, 0.55f, 45.0f, eToolTipIndex.CrystalSpell);
			// Two-step chain: CrystalChamber names CrystalSpell, which ends at Count.
			mToolTipList.Add(eToolTipIndex.CrystalChamber, crystal_message);

			//===================================================================================

			ToolTipDemo crystal_spell_message = new ToolTipDemo(eToolTipIndex.CrystalSpell, "Crystal Spells",true, 
			                                                    "Crystal Spells do not require focus, but they consume a crystal, and require 2 minutes of recovery.",
			 															 0.15f, 0.55f, 45.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.CrystalSpell, crystal_spell_message);

			//===================================================================================

			TutorialButtonToolTip new_spell_tutorial_message = new TutorialButtonToolTip(eToolTipIndex.NewSpellTutorial, "Spell Tutorial", 
			                                                   "After purchasing a new spell, make sure you use the Tutorial to learn the gesture.",
			 								   0.15f, 0.55f, -1.0f, eToolTipIndex.Count);
			// From this entry on, most entries pass -1.0f as the third float where the earlier
			// ones pass 45.0f or 90.0f.
			mToolTipList.Add(eToolTipIndex.NewSpellTutorial, new_spell_tutorial_message);

			//===================================================================================

			OptionsMenuToolTip options_resolution_message = new OptionsMenuToolTip(eToolTipIndex.OptionsResolution, "Check Options", 
                                      "A low framerate has been detected.  You can lower the resolution, in the Options menu. ",
                                      0.45f, 0.65f, -1.0f, eToolTipIndex.Count);
            mToolTipList.Add(eToolTipIndex.OptionsResolution, options_resolution_message);

			//===================================================================================

			ToolTipDemo new_realm_message = new ToolTipDemo(eToolTipIndex.NewRealm, "New Realm!", true, 
                                                            "The creatures here are more difficult, but the rewards are greater. Are you prepared?",
                                      						0.45f, 0.65f, -1.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.NewRealm, new_realm_message);

			//===================================================================================

			ToolTipDemo dps_realm_message = new OptionsMenuToolTip(eToolTipIndex.DPSRequirements, "More power!", 
                                      "This realm may prove to be too difficult, with your current spells.",
                                      0.45f, 0.65f, -1.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.DPSRequirements, dps_realm_message);

			//===================================================================================

			SpellUnlockButtonToolTip spell_unlock_ice_message = new SpellUnlockButtonToolTip(eToolTipIndex.SpellChamberIce, "Ice Chamber", 
                                                                    "The next ice spell is unlocked when you reach Ice Mastery level 3.",
				 								   0.15f, 0.55f, -1.0f, eToolTipIndex.Count);
			// The three SpellChamber element entries share a type and position and differ only in
			// text. Each ends at Count.
			mToolTipList.Add(eToolTipIndex.SpellChamberIce, spell_unlock_ice_message);

			//===================================================================================

			SpellUnlockButtonToolTip spell_unlock_lightning_message = new SpellUnlockButtonToolTip(eToolTipIndex.SpellChamberLightning, "Lightning Chamber", 
                                                               "You begin your mastery of Lightning at Player level 3.",
				 												  0.15f, 0.55f, -1.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.SpellChamberLightning, spell_unlock_lightning_message);

			//===================================================================================

			SpellUnlockButtonToolTip spell_unlock_fire_message = new SpellUnlockButtonToolTip(eToolTipIndex.SpellChamberFire, "Fire Chamber", 
                                                                        "You begin your mastery of Fire at Player level 4.",
				 												  0.15f, 0.55f, -1.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.SpellChamberFire, spell_unlock_fire_message);

			//===================================================================================

			ToolTipDemo survival_mission_message = new ToolTipDemo(eToolTipIndex.SurvivalMission, "Survival Mission", true, 
			                                                       "Survival is erxtremely difficult, until you've fully mastered the elements.",
                                            0.2f, 0.75f, 45.0f, eToolTipIndex.SurvivalMission2);
			// Two-step chain: SurvivalMission names SurvivalMission2.
			mToolTipList.Add(eToolTipIndex.SurvivalMission, survival_mission_message);

			//===================================================================================

			ToolTipDemo survival_mission2_message = new ToolTipDemo(eToolTipIndex.SurvivalMission2, "Survival Scores", true, 
			                                                        "Your high scores are tracked, and used to measure your progress. You're also paid more per kill.",
			                                                        0.2f, 0.75f, -1.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.SurvivalMission2, survival_mission2_message);

			//===================================================================================

			ToolTipDemo challenge_mission_message = new ToolTipDemo(eToolTipIndex.ChallengeMission, "Challenge Mission", true, 
                                                                    "The creatures are weaker and attack less often, but you have a time limit.",
                                       0.2f, 0.75f, -1.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.ChallengeMission, challenge_mission_message);

			//===================================================================================

			CrystalStoreToolTip crystal_exchange_message = new CrystalStoreToolTip(eToolTipIndex.CrystalStore, "Crystal Exchange", 
			                                                   "If you just don't have the time, you can purchase or exchange crystals.",
			                                                   0.45f, 0.65f, 45.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.CrystalStore, crystal_exchange_message);

			//===================================================================================

			ToolTipDemo crystals_currency_message = new ToolTipDemo(eToolTipIndex.CrystalsCurrency, "Crystals", true, 
			                                                   "Crystals provide incredible surges of power, and are required for high level upgrades.",
			                                                   0.45f, 0.35f, 45.0f, eToolTipIndex.CrystalsCurrency2);
			// Two-step chain: CrystalsCurrency names CrystalsCurrency2.
			mToolTipList.Add(eToolTipIndex.CrystalsCurrency, crystals_currency_message);

			//===================================================================================

			ToolTipDemo crystals_currency2_message = new ToolTipDemo(eToolTipIndex.CrystalsCurrency2, "Crystal Missions", true, 
			                                                   "A creature rewarding crystals will return to a conquered realm, at least once per day.",
			                                                   0.45f, 0.35f, -1.0f, eToolTipIndex.Count);
			mToolTipList.Add(eToolTipIndex.CrystalsCurrency2, crystals_currency2_message);
		}

		// Runs whether or not the dictionary was just built, so re-calling Initialize always
		// clears a creature left over from a previous tooltip.
		if(mToolTipCreature != null)
		{
			// The SceneObject is torn down first and then its owning GameObject. Clearing the
			// field afterwards lets CreateCreature spawn a new one.
			mToolTipCreature.Destroy();
			GameObject.Destroy(mToolTipCreature.mOwner);
			mToolTipCreature = null;
		}
	}

	/// <summary>
	/// Call only after Initialize. Entries whose state is Inactive are skipped, so idle tooltips
	/// cost nothing per frame beyond the state check.
	/// </summary>
	public static void Update()
	{
		foreach(ToolTipDemo message in mToolTipList.Values)
		{
            if(message.mState != ToolTipDemo.eToolTipState.Inactive)
			    message.Update();
		}
	}

    //=====================================================================================
    public static void NotifySequenceStarted(Vector3 screen_pos, GameManager.eElementType element)
    {
        // Each Notify method below is a no-op when no tooltip is current. Events arriving between
        // tooltips are dropped rather than queued.
        if (mCurrentToolTip != null)
            mCurrentToolTip.NotifySequenceStarted(screen_pos, element);
    }

    //=====================================================================================
    public static void NotifySequenceCancelled()
    {
        if (mCurrentToolTip != null)
            mCurrentToolTip.NotifySequenceCancelled();
    }

    //=====================================================================================
    public static void NotifySequenceCompleted(Vector3 screen_pos, SceneObject new_projectile)
    {
        if (mCurrentToolTip != null)
            mCurrentToolTip.NotifySequenceCompleted(screen_pos, new_projectile);
    }

    //=====================================================================================
    public static void NotifyTargetOnDamage(SceneObject target, SceneObject projectile)
    {
        if (mCurrentToolTip != null)
            mCurrentToolTip.NotifyTargetOnDamage(target, projectile);
    }

    //=====================================================================================
    public static void NotifyToolTipClicked()
    {
        // Routes a click on the tooltip itself to the current tooltip's OnClick.
        if (mCurrentToolTip != null)
            mCurrentToolTip.OnClick();
    }

    //=====================================================================================
    public static void NotifyShowMeClicked()
    {
        if (mCurrentToolTip != null)
            mCurrentToolTip.NotifyShowMeClicked();
    }

    //=====================================================================================
    public static void NotifyExitClicked()
    {
        // The sound and level load below run even when no tooltip is current. Exiting therefore
        // always leaves for the script of MainMenuObject.mCurrentRealm.
        if (mCurrentToolTip != null)
            mCurrentToolTip.Deactivate(false);

		AudioManager.PlayEffect(AudioManager.eAudioID.FE_Screen_Change, 1.0f, false, true);
        LevelManager.LoadLevel(LevelManager.GetRealmScript(MainMenuObject.mCurrentRealm));
	}

    //=====================================================================================
    public static bool IsToolTipActive(eToolTipIndex specific_tooltip = eToolTipIndex.Count)
    {
        // With a specific index, only that entry is checked. For example, if only CameraPan is
        // active, IsToolTipActive(eToolTipIndex.Welcome) returns false.
        if (specific_tooltip != eToolTipIndex.Count)
        {
            if (mToolTipList.ContainsKey(specific_tooltip))
            {
                if (mToolTipList[specific_tooltip].mState != ToolTipDemo.eToolTipState.Inactive)
                    return true;
            }
            return false;
        }
        else
        {
            // With the default Count, the method scans every index from Welcome up to Count and
            // returns true at the first entry that is not Inactive. With CameraPan active,
            // IsToolTipActive() returns true.
            for (ToolTipManager.eToolTipIndex new_demo = ToolTipManager.eToolTipIndex.Welcome; new_demo < ToolTipManager.eToolTipIndex.Count; ++new_demo)
            {
                if (mToolTipList.ContainsKey(new_demo))
                {
                    if (mToolTipList[new_demo].mState != ToolTipDemo.eToolTipState.Inactive)
                        return true;
                }
            }
        }
        return false;
    }

    //=====================================================================================
    public static void CreateCreature(GameManager.eCreatureType creature_Type, GameManager.eElementType element_type, Vector3 position)
    {
        // Only one tooltip creature may exist. A second request is ignored until Initialize clears
        // the first.
        if (mToolTipCreature != null)
            return;

        // Quaternion.AngleAxis(0, Vector3.up) is the identity rotation, so the creature spawns
        // unrotated and is turned toward the camera below. A null result skips all of the setup.
        mToolTipCreature = GameManager.Instance.CreateCreature(creature_Type, element_type, position, Quaternion.AngleAxis(0, Vector3.up), 1.0f, 0.0f);
        if (mToolTipCreature != null)
        {
            // Explicit cast: the created object must be a GameObjectCreature, or this throws
            // InvalidCastException.
            GameObjectCreature creature = (GameObjectCreature)mToolTipCreature;
            creature.InitializePhysicalScale(1.0f);
            Camera main_cam = GameManager.Instance.GetActiveCamera();

		    // Direction from the creature toward the active camera, normalized. The creature's
		    // ApplyMoveDirAdjust then adjusts it before it becomes the look rotation.
		    Vector3 move_dir = (main_cam.transform.position - mToolTipCreature.mOwner.transform.position).normalized;
		
		    Vector3 adj_move_dir = creature.ApplyMoveDirAdjust(move_dir);
		    Quaternion look_rot = Quaternion.LookRotation(adj_move_dir, Vector3.up);

		    // RotateTowards with a 360-degree step always reaches look_rot, because two rotations
		    // are never more than 180 degrees apart. This snaps the creature to face the camera in
		    // one call.
		    mToolTipCreature.mOwner.transform.rotation = Quaternion.RotateTowards(mToolTipCreature.mOwner.transform.rotation, look_rot, 360.0f);

            // Places the creature in the briefing-room Briefing state at the spawn position and
            // sets CampaignScale to 100.
            creature.SetBriefingRoomState(BriefingRoomObject.eCreatureState.Briefing, position);
            creature.CampaignScale = 100.0f;
        }
    }

    //=====================================================================================
    public static void SetTitle(string new_title)
    {
        // The on-screen text is located by scene object names: a GameObject named "ToolTipGroup"
        // with child "ToolTipContent" and then "Message0/Title". If the group or content is
        // missing, only the cached title is updated.
        GameObject tool_tip_group_obj = GameObject.Find("ToolTipGroup");
        Transform tool_tip_content = (tool_tip_group_obj != null) ? tool_tip_group_obj.transform.FindChild("ToolTipContent") : null;
        if (tool_tip_content != null)
        {
            Transform title_obj = tool_tip_content.FindChild("Message0/Title");
            title_obj.GetComponent<UnityEngine.UI.Text>().text = new_title;
        }

        // The cached title is updated independently of the UI lookup, so the current tooltip keeps
        // the new text even when the UI objects are absent.
        if(mCurrentToolTip != null)
        {
            mCurrentToolTip.mTitle = new_title;
        }
    }

    //=====================================================================================
    public static void SetDescription(string new_description)
    {
        // Same lookup as SetTitle, but it writes "Message0/Description" and then the current
        // tooltip's cached mDescription.
        GameObject tool_tip_group_obj = GameObject.Find("ToolTipGroup");
        Transform tool_tip_content = (tool_tip_group_obj != null) ? tool_tip_group_obj.transform.FindChild("ToolTipContent") : null;
        if (tool_tip_content != null)
        {
            Transform desc_obj = tool_tip_content.FindChild("Message0/Description");
			desc_obj.GetComponent<UnityEngine.UI.Text>().text = new_description;
        }

        if(mCurrentToolTip != null)
        {
            mCurrentToolTip.mDescription = new_description;
        }
    }

    //=====================================================================================
    [ScriptFunction("ToolTipActivate")]
    public static void ToolTipActivate(string tooltip_name)
    {
        // Count is the not-found value. A name that matches no member leaves it unchanged, so
        // nothing is activated.
        eToolTipIndex new_tool_tip = eToolTipIndex.Count;
        for(ToolTipManager.eToolTipIndex demo = ToolTipManager.eToolTipIndex.Welcome; demo < ToolTipManager.eToolTipIndex.Count; ++demo)
        {
            // Comparison lowercases both sides, so "castsnowball0" or "CASTSNOWBALL0" both select
            // CastSnowball0. A null tooltip_name throws here.
            if(demo.ToString().ToLower() == tooltip_name.ToLower())
            {
                new_tool_tip = demo;
                break;
            }
        }

        if (new_tool_tip != eToolTipIndex.Count)
        {
            // After Initialize every index below Count has an entry, so this check only matters if
            // the dictionary is changed elsewhere.
            if (mToolTipList.ContainsKey(new_tool_tip))
            {
                mToolTipList[new_tool_tip].Activate();
            }
        }
    }

    //=====================================================================================
    [ScriptFunction("ToolTipReset")]
    public static void ToolTipReset(string tooltip_name)
    {
        // Same case-insensitive name lookup as ToolTipActivate, with Count meaning no match.
        eToolTipIndex new_tool_tip = eToolTipIndex.Count;
        for (ToolTipManager.eToolTipIndex demo = ToolTipManager.eToolTipIndex.Welcome; demo < ToolTipManager.eToolTipIndex.Count; ++demo)
        {
            if (demo.ToString().ToLower() == tooltip_name.ToLower())
            {
                new_tool_tip = demo;
                break;
            }
        }

        if (new_tool_tip != eToolTipIndex.Count)
        {
            if (mToolTipList.ContainsKey(new_tool_tip))
            {
                // Passes the enum's integer value to the profile, for example 6 for "CameraPan".
                // The in-memory tooltip entry and its state are not touched.
                ProfileManager.UnsetToolTipsIndex((int)new_tool_tip);
            }
        }
    }
}
