/*
 * Runs the mission briefing and results screen. Static setters store the mission text, the
 * creature choice and its placement. Initialize reads those fields to fill the MissionContent UI
 * as either a briefing or a results view, and for briefings it spawns a display creature. Shutdown
 * hides the UI and destroys that creature. Because all state is static, the setters must run
 * before Initialize. Each physics step, FixedUpdate turns the creature toward the camera, plays
 * the delayed win or lose avatar reaction and advances the smoke-test auto-load.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BriefingRoomObject : MonoBehaviour
{
	/// <summary>
	/// Passed to the spawned creature's SetBriefingRoomState, with the value chosen in Initialize
	/// from its is_brief and results_success flags.
	/// </summary>
	public enum eCreatureState
	{
		None,

		Briefing,
		LevelSuccess,
		LevelFail,
	};


	//
	// Static Resources
	//
	public static SceneObject	mBriefingRoomCreature	= null;
	/// <summary>
	/// Used with mElementType and mScale in CreateCreature; on a failed result it also selects the
	/// creature profile whose strategy text is shown as a hint.
	/// </summary>
	public static GameManager.eCreatureType mCreatureType		= GameManager.eCreatureType.None;
	public static GameManager.eElementType	mElementType		= GameManager.eElementType.None;

	/// <summary>
	/// Level loaded by the Begin button and by the smoke-test auto-load in a briefing.
	/// </summary>
	public static string				mPlayLevel				= string.Empty;
	/// <summary>
	/// Shown as the description body in both briefing and results views.
	/// </summary>
	public static string				mMissionDescription		= string.Empty;

	/// <summary>
	/// Shown as the reward description text, but only in the briefing view.
	/// </summary>
	public static string				mMissionReward			= string.Empty;
	/// <summary>
	/// A non-empty etherium string takes precedence: the amount label shows it, and only falls back
	/// to mMissionCrystals when it is empty.
	/// </summary>
	public static string				mMissionEtherium		= string.Empty;
	public static string				mMissionCrystals		= string.Empty;

	/// <summary>
	/// Scale handed straight to CreateCreature, unlike mCreatureScale, which is divided by the
	/// avatar scale first.
	/// </summary>
	public static float					mScale					= 1.0f;
	/// <summary>
	/// Vector3.zero means "no preset position", which makes Initialize fall back to a raycast from
	/// the camera.
	/// </summary>
	public static Vector3				mCreaturePosition		= Vector3.zero;
	/// <summary>
	/// Divided by the avatar's scale before use; for example, 2.0 with avatar scale 0.5 gives a
	/// physical scale of 4.
	/// </summary>
	public static float					mCreatureScale			= 1.0f;

	/// <summary>
	/// Seconds left before the results avatar reaction; set to 2 by Initialize in results mode and
	/// counted down in FixedUpdate.
	/// </summary>
	public static float					mResultsTimer			= 0.0f;

	/// <summary>
	/// Copies of Initialize's flags, kept so FixedUpdate can branch on the current mode.
	/// </summary>
	public static bool					mIsBriefing				= false;
	public static bool					mResultsSuccess			= false;

	/// <summary>
	/// Must be called before Initialize, which reads these strings when it fills the panels; pass
	/// an empty etherium string to make the crystal amount show instead.
	/// </summary>
	public static void SetMissionParameters( string play_level, string description, string reward, string etherium, string crystals )
	{
		mPlayLevel				= play_level;
		mMissionDescription		= description;

		mMissionReward			= reward;
		mMissionEtherium		= etherium;
		mMissionCrystals		= crystals;
	}

	/// <summary>
	/// Presets where the next briefing creature stands and its physical scale; a zero vector leaves
	/// placement to the raycast in Initialize.
	/// </summary>
	[ScriptFunction("BriefingCreaturePosition")]
	public static void BriefingCreaturePosition( float x, float y, float z, float scale )
	{
		mCreaturePosition	= new Vector3( x, y, z );
		mCreatureScale		= scale;
	}

	/// <summary>
	/// Stores the creature type, element and spawn scale used the next time Initialize runs in
	/// briefing mode.
	/// </summary>
	public static void SetBriefingRoomCreature( GameManager.eCreatureType creature_type, GameManager.eElementType element_type, float scale )
	{
		mCreatureType = creature_type;
		mElementType = element_type;
		mScale = scale;
	}

	/// <summary>
	/// Fills the UI for a briefing (is_brief true) or a results view, where results_success picks
	/// "Completed" or "Failed", then spawns the creature for briefings.
	/// </summary>
	public static void Initialize( bool is_brief, bool results_success )
	{
		GameObject mc = GameObject.Find( "MissionBriefGroup" );
		// mcc stays null when MissionBriefGroup is not found in the scene.
		GameObject mcc = ( mc != null ) ? mc.transform.FindChild("MissionContent").gameObject : null;

		if ( mcc != null )
		{
			mcc.SetActive( true );
		}

		mIsBriefing = is_brief;
		mResultsSuccess = results_success;

		// Restarts the smoke-test countdown, so with smoke testing on, FixedUpdate moves on about
		// one second after the screen opens.
		SplashObject.mDebugSmokeTestTimer = 1.0f;

		MainGameCamera.ResetCenter(false);
		// The avatar is hidden during a briefing and shown on the results view.
		MainGameCamera.AvatarSetVisible( !is_brief );
		MainGameCamera.SetAvatarAtCamera(false);

		if ( !is_brief )
		{
			mResultsTimer = 2.0f;

			// Puts the avatar in idle first; its victory or defeat animation follows once
			// mResultsTimer runs out.
			MainGameCamera.AvatarRequestIdle(false,true);
		}

		//
		// Setup texts
		//
		Transform title_shadow_trans	= mcc.transform.FindChild("Title/Type Shadow");
		Transform title_trans			= mcc.transform.FindChild("Title/Title Type");
		Transform results_shadow_trans	= mcc.transform.FindChild("Title/Results Shadow");
		Transform results_trans			= mcc.transform.FindChild("Title/Results");

		// The title and result labels are only written when all four transforms exist.
		if ( title_shadow_trans != null && title_trans != null && results_shadow_trans != null && results_trans != null )
		{
			if ( is_brief )
			{
				// The leading spaces are part of the displayed text; "Campaign" is kept when there
				// is no profile or the mission type is neither Challenge nor Survival.
				string mission_type_name = "   Campaign";

				if ( MainMenuObject.mCurrentCampaignProfile != null )
				{
					if ( MainMenuObject.mCurrentCampaignProfile.mMissionType == CampaignManager.eMissionType.Challenge )
					{
						mission_type_name = "  Challenge";
					}
					else if ( MainMenuObject.mCurrentCampaignProfile.mMissionType == CampaignManager.eMissionType.Survival )
					{
						mission_type_name = "   Survival";
					}
				}

				Text title_shadow_text	= title_shadow_trans.GetComponent<Text>();
				Text title_text			= title_trans.GetComponent<Text>();

				title_shadow_text.text	= mission_type_name;
				title_text.text			= mission_type_name;

				Text results_shadow_text	= results_shadow_trans.GetComponent<Text>();
				Text results_text			= results_trans.GetComponent<Text>();

				results_shadow_text.text	= "   Mission";
				results_text.text			= "   Mission";
			}
			else
			{
				Text title_shadow_text	= title_shadow_trans.GetComponent<Text>();
				Text title_text			= title_trans.GetComponent<Text>();

				title_shadow_text.text	= "   Mission";
				title_text.text			= "   Mission";

				Text results_shadow_text	= results_shadow_trans.GetComponent<Text>();
				Text results_text			= results_trans.GetComponent<Text>();

				// Shadow and main labels always get the same string so they stay in step.
				results_shadow_text.text	= results_success ? "    Completed" : "    Failed";
				results_text.text			= results_success ? "    Completed" : "    Failed";
			}
		}

		//
		// Setup description icon
		//
		Transform icon_objective_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Description/Image_Objective");
		// Exactly one of the three icons ends up active: objective for a briefing, otherwise
		// success or fail.
		icon_objective_trans.gameObject.SetActive( is_brief );

		Transform icon_success_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Description/Image_Success");
		icon_success_trans.gameObject.SetActive( !is_brief && results_success );

		Transform icon_fail_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Description/Image_Fail");
		icon_fail_trans.gameObject.SetActive( !is_brief && !results_success );

		//
		// Setup buttons
		//
		Transform button_begin_trans = mcc.transform.FindChild("ButtonBegin");
		button_begin_trans.gameObject.SetActive(is_brief);

		Transform button_next_mission_trans = mcc.transform.FindChild("ButtonNextMission");
		// The next-mission button is hidden in both modes.
		button_next_mission_trans.gameObject.SetActive(false);

		Transform button_main_menu_text_trans = mcc.transform.FindChild("ButtonMainMenu/Text");
		Text button_main_menu_text = button_main_menu_text_trans.GetComponent<Text>();
		button_main_menu_text.text = is_brief ? "Back" : "Continue";

		Transform description_title_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Description/Title");
		if ( description_title_trans != null )
		{
			Text description_text = description_title_trans.GetComponent<Text>();
			description_text.text = is_brief ? "Objective" : "Results";
		}

		Transform description_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Description/Description");
		if ( description_trans != null )
		{
			Text description_text = description_trans.GetComponent<Text>();
			description_text.text = mMissionDescription;
		}

		// The reward panel has three cases: a results success shows the reward amount, a results
		// failure may show a hint, and a briefing shows the promised reward.
		if ( !is_brief )
		{
			Transform reward_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward");
			// Hidden on failure here; it is re-shown below only if a hint exists.
			reward_trans.gameObject.SetActive(results_success);

			if ( results_success )
			{
				Transform reward_title_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Title");
				Text reward_title_text = reward_title_trans.GetComponent<Text>();
				reward_title_text.text = "Reward";

				Transform reward_description_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Description");
				Text reward_description_text = reward_description_trans.GetComponent<Text>();
				reward_description_text.text = "Reward earned:";

				Transform reward_amount_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Amount");
				reward_amount_trans.gameObject.SetActive( true );

				Text reward_amount_text = reward_amount_trans.GetComponent<Text>();
				// Etherium text wins over crystals whenever it is non-empty.
				reward_amount_text.text = (mMissionEtherium != string.Empty) ? mMissionEtherium : mMissionCrystals;
			}
			else
			{
				// On failure the panel is reused for the creature's strategy text, with the amount
				// and currency icons hidden and the help icon shown.
				ConquestRoomObject.CreatureProfile creature = ConquestRoomObject.GetCreatureProfile( mCreatureType );

				if ( creature != null && creature.mStrategy != null && creature.mStrategy != string.Empty )
				{
					reward_trans.gameObject.SetActive(true);

					Transform reward_title_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Title");
					Text reward_title_text = reward_title_trans.GetComponent<Text>();
					reward_title_text.text = "Hint";

					Transform reward_description_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Description");
					Text reward_description_text = reward_description_trans.GetComponent<Text>();
					reward_description_text.text = creature.mStrategy;

					Transform reward_amount_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Amount");
					reward_amount_trans.gameObject.SetActive( false );

					Transform reward_etherium_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Image_Etherium");
					reward_etherium_trans.gameObject.SetActive( false );

					Transform reward_crystals_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Image_Crystals");
					reward_crystals_trans.gameObject.SetActive( false );

					Transform reward_help_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Image_Help");
					reward_help_trans.gameObject.SetActive( true );
				}
			}
		}
		else
		{
			mcc.transform.FindChild("Panel/ScrollView/Details/Reward").gameObject.SetActive( true );

			Transform reward_title_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Title");
			Text reward_title_text = reward_title_trans.GetComponent<Text>();
			reward_title_text.text = "Reward";

			Transform reward_description_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Description");
			Text reward_description_text = reward_description_trans.GetComponent<Text>();
			reward_description_text.text = mMissionReward;

			Transform reward_etherium_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Image_Etherium");
			// Each currency icon appears only when its string is non-empty.
			reward_etherium_trans.gameObject.SetActive( mMissionEtherium != string.Empty );

			Transform reward_crystals_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Image_Crystals");
			reward_crystals_trans.gameObject.SetActive( mMissionCrystals != string.Empty );

			Transform reward_help_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Image_Help");
			reward_help_trans.gameObject.SetActive( false );

			Transform reward_amount_trans = mcc.transform.FindChild("Panel/ScrollView/Details/Reward/Amount");
			reward_amount_trans.gameObject.SetActive( true );

			Text reward_amount_text = reward_amount_trans.GetComponent<Text>();
			reward_amount_text.text = (mMissionEtherium != string.Empty) ? mMissionEtherium : mMissionCrystals;
		}

		Transform scroll_view_trans = mcc.transform.FindChild("Panel/ScrollView");
		if ( scroll_view_trans )
		{
			ScrollRect scroll_rect = scroll_view_trans.GetComponent<ScrollRect>();
			// In a ScrollRect, a normalized position of 1 is the top, so each opening starts
			// scrolled up.
			scroll_rect.verticalNormalizedPosition = 1.0f;
		}

		//
		// Setup creature
		//
		Camera camera = GameManager.Instance.GetActiveCamera();
		// Ray from the active camera through the screen point built from 0.25, 0.25; it is only
		// used when no preset position exists.
		Ray ray = camera.ScreenPointToRay( InputManager.ScreenVector3(0.25f, 0.25f) );
		RaycastHit hit;

		if ( is_brief )
		{
			Vector3 creature_position = mCreaturePosition;

			// The raycast reaches up to 100 units, and only runs when BriefingCreaturePosition
			// left the position at zero.
			if ( creature_position == Vector3.zero && Physics.Raycast( ray, out hit, 100.0f ) )
			{
				creature_position = hit.point;
			}

			// If the position is still zero (no preset and no hit), no creature is spawned and
			// FixedUpdate has nothing to rotate.
			if ( creature_position != Vector3.zero )
			{
				// Spawned with zero yaw; FixedUpdate then turns it toward the camera.
				mBriefingRoomCreature = GameManager.Instance.CreateCreature( mCreatureType, mElementType, creature_position, Quaternion.AngleAxis(0.0f, Vector3.up), mScale, 0.0f );

				if ( mBriefingRoomCreature != null )
				{
					((GameObjectCreature)mBriefingRoomCreature).InitializePhysicalScale( mCreatureScale / MainGameCamera.AvatarGetScale() );
					((GameObjectCreature)mBriefingRoomCreature).SetBriefingRoomState( is_brief ? eCreatureState.Briefing : (results_success ? eCreatureState.LevelSuccess : eCreatureState.LevelFail), creature_position );
				}
			}
		}
	}

	/// <summary>
	/// Hides the MissionContent UI and removes the creature spawned by Initialize.
	/// </summary>
	public static void Shutdown()
	{
		GameObject mc = GameObject.Find( "MissionBriefGroup" );
		GameObject mcc = ( mc != null ) ? mc.transform.FindChild("MissionContent").gameObject : null;

		if ( mcc != null )
		{
			mcc.SetActive( false );
		}

		if ( mBriefingRoomCreature != null )
		{
			// Both the scene object and its owner GameObject are destroyed, then the field is
			// cleared so FixedUpdate stops rotating it.
			mBriefingRoomCreature.Destroy();
			GameObject.Destroy( mBriefingRoomCreature.mOwner );
			mBriefingRoomCreature = null;
		}
	}

	/// <summary>
	/// Shows the survival or challenge tooltip when the current profile has that mission type and
	/// the profile's flag for that tooltip is not set.
	/// </summary>
	public void Awake()
	{
		if ( MainMenuObject.mCurrentCampaignProfile != null && MainMenuObject.mCurrentCampaignProfile.mMissionType == CampaignManager.eMissionType.Survival )
		{
			if ( !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.SurvivalMission) )
			{
				ToolTipManager.ToolTipActivate("SurvivalMission");
			}
		}
		else if ( MainMenuObject.mCurrentCampaignProfile != null && MainMenuObject.mCurrentCampaignProfile.mMissionType == CampaignManager.eMissionType.Challenge )
		{
			if ( !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.ChallengeMission) )
			{
				ToolTipManager.ToolTipActivate("ChallengeMission");
			}
		}
	}

	/// <summary>
	/// Time.deltaTime here is the fixed step, so the rotation limit and both timers advance once
	/// per physics step.
	/// </summary>
	public void FixedUpdate()
	{
		if ( mBriefingRoomCreature != null )
		{
			Camera camera = GameManager.Instance.GetActiveCamera();

			// Turns the creature toward the camera by at most 10 degrees per step, after the
			// creature's own ApplyMoveDirAdjust changes the direction.
			Vector3 move_direction = (camera.transform.position - mBriefingRoomCreature.mOwner.transform.position).normalized;
			Vector3 adjusted_dir = (mBriefingRoomCreature as GameObjectCreature).ApplyMoveDirAdjust( move_direction );
			Quaternion rotation = Quaternion.LookRotation( adjusted_dir, Vector3.up );

			mBriefingRoomCreature.mOwner.transform.rotation = Quaternion.RotateTowards( mBriefingRoomCreature.mOwner.transform.rotation, rotation, 10.0f );
		}

		// Runs only in results mode; once the timer crosses zero it stays non-positive, so the
		// animation and sound play once.
		if ( !mIsBriefing && mResultsTimer > 0.0f )
		{
			mResultsTimer -= Time.deltaTime;
			if ( mResultsTimer <= 0.0f )
			{
				if ( mResultsSuccess )
				{
					MainGameCamera.AvatarRequestAnim( MainGameCamera.eAvatarAnim.Victory, true );

					AudioManager.PlayEffect( AudioManager.eAudioID.FE_Mission_Success );
				}
				else
				{
					MainGameCamera.AvatarRequestAnim( MainGameCamera.eAvatarAnim.Defeat, true );

					AudioManager.PlayEffect( AudioManager.eAudioID.FE_Mission_Fail );
				}

			}
		}
			
		// Automated smoke run: after the countdown, a briefing loads its level and a results view
		// returns to the current realm's script.
		if ( SplashObject.mDebugSmokeTest )
		{
			if ( SplashObject.mDebugSmokeTestTimer > 0.0f )
			{
				SplashObject.mDebugSmokeTestTimer -= Time.deltaTime;
				if ( SplashObject.mDebugSmokeTestTimer <= 0.0f )
				{
					if ( mIsBriefing )
					{
						bool dlc_crate_screen = false;

						if ( MainMenuObject.mCurrentCampaignProfile != null )
						{
							// A mission whose profile rewards crystals skips the auto-load and
							// leaves the run on this screen.
							if ( MainMenuObject.mCurrentCampaignProfile.mRewardCrystals > 0 )
							{
								dlc_crate_screen = true;
							}
						}

						if ( !dlc_crate_screen )
						{
							LevelManager.LoadLevel( mPlayLevel );
						}
					}
					else
					{
						LevelManager.LoadLevel( LevelManager.GetRealmScript( MainMenuObject.mCurrentRealm ) );
					}
				}
			}
		}
	}

	/// <summary>
	/// Handler for the Begin button; it loads whatever level SetMissionParameters last stored.
	/// </summary>
	public static void NotifyBeginOnClick()
	{
		LevelManager.LoadLevel(mPlayLevel);
	}
}
