using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static level, realm and progression manager: starts the managers, switches levels and the
/// front-end rooms that go with them, turns XP into levels and mastery, sets the per-level base
/// numbers and costs, and records what a level earns until it is paid into the profile on
/// completion.
/// </summary>
public class LevelManager
{
	/// <summary>
	/// The value of a realm is its unlock level (PlayerProfile.mRealmUnlocked) and the index into
	/// CampaignManager's realm unlock tables. ToString() values are part of the saved tag names,
	/// and the lower-case name is the realm's main menu script ("fe_main_menu_cave").
	/// </summary>
	public enum eRealm
	{
		None = -1,

		Cave,
		Village,
		Coastline,
		Plains,
		Highlands,
		Snow,
		Lava,
		Void,

		Count
	}

	private const string kRealmScriptPrefix = "fe_main_menu_";

	// XP curve. Level 1 starts at 0 XP and level n -> n + 1 costs n steps, so level n starts at
	// step * n * (n - 1) / 2 (element levels 2, 3, 4 at 5, 15, 30 XP). The top level is 10: the
	// realm tables ask for mastery 9.05 and the last spell upgrades for mastery 10.
	private const int kMaxLevel = 10;
	// Element XP is the share of a creature's base health dealt with that element (one scale 1
	// creature is 1 XP), so mastery 1.3 comes after the first two element-training missions.
	private const float kElementXPStep = 5.0f;
	// Player XP is the campaign scale of every creature killed, so player level 2 comes after the
	// first five Spider missions (scale 0.4 rising to 1.0), as CampaignManager expects.
	private const float kPlayerXPStep = 10.0f;

	// Base health and focus rise by the same amount each player level. Spell damage, creature
	// health and creature attacks are all shares of these, so the balance is the same at every
	// level.
	private const float kLevelHealth = 100.0f;
	private const float kLevelFocus = 100.0f;

	// Etherium per kill of a scale 1 creature, per player level (40 at level 2).
	private const float kKillReward = 20.0f;
	// Etherium per required player level per mastery level of a spell: the first Snowball costs
	// 100, the etherium a new profile starts with.
	private const float kSpellUnlockCost = 100.0f;
	// Etherium per mastery level per upgrade level.
	private const int kSpellUpgradeCost = 50;
	// Upgrade levels above this also cost crystals.
	private const int kCrystalUpgradeLevel = 3;

	// The front-end room object, null while a play level runs.
	private static GameObject mFEObject = null;

	// What the current level has earned so far; paid by NotifyLevelComplete, cleared by LoadLevel.
	private static float mKillScale = 0.0f;
	private static float mKillRewards = 0.0f;
	private static Dictionary<GameManager.eCreatureType, int> mKillCounts = new Dictionary<GameManager.eCreatureType, int>();
	private static float[] mElementDamage = new float[(int)GameManager.eElementType.Count];

	/// <summary>
	/// Runs the Initialize of every manager that nothing else starts. Projectile tables come before
	/// the profile (element profiles are built from them), the profile before the tooltips (they
	/// take the profile name) and the game manager last (it reads the player level).
	/// </summary>
	public static void Initialize()
	{
		OptionsMenuObject.InitializeResolution();
		AudioManager.Initialize();
		CacheManager.Initialize();
		DebugDraw.Initialize();
		ScriptInterface.Initialize();
		ProjectileManager.Initialize();
		ProfileManager.Initialize();
		CampaignManager.Initialize();
		BuffManager.Initialize();
		UIManager.Initialize();
		ToolTipManager.Initialize();
		TutorialManager.Initialize();
		PlayerController.Initialize();
		GameManager.Initialize();
	}

	//
	// Levels and rooms
	//

	/// <summary>
	/// Switches to a level: the open front-end room is shut down, the game is reset, the level's
	/// script is run, and the room for that name (if any) is opened. Play levels such as
	/// campaign_init have no room.
	/// </summary>
	public static void LoadLevel(string level_name)
	{
		ShutdownRoom();
		// no scene content: the load leaves only what DontDestroyOnLoad keeps
		Application.LoadLevel(level_name);

		// reset the game, and the creature lists that realm scripts append to
		ClearLevelRecords();
		GameManager.Initialize();
		CampaignManager.Initialize();
		// the tooltip creature and the spell demos belong to the level left (both Initializes say
		// they are called again for that): no tutorial runs on into the next level
		ToolTipManager.Initialize();
		TutorialManager.Initialize();

		// The script is processed here, so the room opens on what it sets up (portal, creatures,
		// camera). Nothing pauses scripts, so this runs it all; GameManager.FixedUpdate would
		// carry on with anything left.
		ScriptInterface.ExecScript(level_name);
		ScriptInterface.ProcessScript();

		// The prefabs the script queued (LoadPriorityCreature) load with the level, as a scene
		// load would, so the room finds them (the chamber's creature).
		while (CacheManager.LoadNextPrefab() > 0) { }

		OpenRoom(level_name);
	}

	/// <summary>
	/// The object holding the open front-end room's component, or null in a play level.
	/// </summary>
	public static GameObject GetFEObject()
	{
		return mFEObject;
	}

	static void ShutdownRoom()
	{
		if (mFEObject == null)
		{
			return;
		}

		if (mFEObject.GetComponent<LoginObject>() != null)
		{
			LoginObject.Shutdown();
		}
		else if (mFEObject.GetComponent<MainMenuObject>() != null)
		{
			MainMenuObject.Shutdown();
		}
		else if (mFEObject.GetComponent<BriefingRoomObject>() != null)
		{
			BriefingRoomObject.Shutdown();
		}
		else if (mFEObject.GetComponent<ChamberObject>() != null)
		{
			ChamberObject.Shutdown();
		}
		else if (mFEObject.GetComponent<ImperiumObject>() != null)
		{
			ImperiumObject.Shutdown();
		}
		else if (mFEObject.GetComponent<ConquestRoomObject>() != null)
		{
			ConquestRoomObject.Shutdown();
		}
		else if (mFEObject.GetComponent<OptionsMenuObject>() != null)
		{
			OptionsMenuObject.Shutdown();
		}
		else if (mFEObject.GetComponent<CrystalStoreObject>() != null)
		{
			CrystalStoreObject.Shutdown();
		}
		else if (mFEObject.GetComponent<CreditsRoomObject>() != null)
		{
			CreditsRoomObject.Shutdown();
		}

		GameObject.Destroy(mFEObject);
		mFEObject = null;
	}

	static void OpenRoom(string level_name)
	{
		// The room's component goes on first (its Awake sets up tooltips), then the room's static
		// Initialize fills it.
		if (level_name == "fe_login")
		{
			CreateFEObject().AddComponent<LoginObject>();
			LoginObject.Initialize();
		}
		else if (GetRealmFromScript(level_name) != eRealm.None)
		{
			CreateFEObject().AddComponent<MainMenuObject>();
			MainMenuObject.Initialize();
		}
		else if (level_name == "fe_briefing")
		{
			CreateFEObject().AddComponent<BriefingRoomObject>();
			BriefingRoomObject.Initialize(true, false);
		}
		else if (level_name == "fe_results")
		{
			// NotifyLevelComplete recorded how the level ended.
			CreateFEObject().AddComponent<BriefingRoomObject>();
			BriefingRoomObject.Initialize(false, MainMenuObject.mResultsSuccess);
		}
		else if (level_name == "fe_chamber")
		{
			CreateFEObject().AddComponent<ChamberObject>();
			ChamberObject.Initialize();
		}
		else if (level_name == "fe_spellforge")
		{
			CreateFEObject().AddComponent<ImperiumObject>();
			ImperiumObject.Initialize();
		}
		else if (level_name == "fe_conquest")
		{
			CreateFEObject().AddComponent<ConquestRoomObject>();
			ConquestRoomObject.Initialize();
		}
		else if (level_name == "fe_options")
		{
			CreateFEObject().AddComponent<OptionsMenuObject>();
			OptionsMenuObject.Initialize();
		}
		else if (level_name == "fe_crystal_store")
		{
			CreateFEObject().AddComponent<CrystalStoreObject>();
			CrystalStoreObject.Initialize();
		}
		else if (level_name == "fe_credits")
		{
			CreateFEObject().AddComponent<CreditsRoomObject>();
			CreditsRoomObject.Initialize();
		}
	}

	static GameObject CreateFEObject()
	{
		mFEObject = new GameObject("FEObject");
		return mFEObject;
	}

	/// <summary>
	/// The play area's ground, which a play level's scene held: what GameManager.GetGroundPosition
	/// finds under the creatures, the avatar and the falling birds (flying insects hover a set height
	/// above it). A flat box 200 units across whose top is at the given height; the level load
	/// removes it.
	/// </summary>
	[ScriptFunction("PlayAreaGround")]
	public static void PlayAreaGround(float height)
	{
		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(0.0f, height - 0.5f, 0.0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(200.0f, 1.0f, 200.0f);
	}

	static void ClearLevelRecords()
	{
		mKillScale = 0.0f;
		mKillRewards = 0.0f;
		mKillCounts.Clear();
		for (int i = 0; i < mElementDamage.Length; ++i)
		{
			mElementDamage[i] = 0.0f;
		}
	}

	//
	// Realms
	//

	/// <summary>
	/// The realm's name as shown to the player; empty for None and Count.
	/// </summary>
	public static string GetRealmDisplayName(eRealm realm)
	{
		if (realm <= eRealm.None || realm >= eRealm.Count)
		{
			return string.Empty;
		}
		return realm.ToString();
	}

	/// <summary>
	/// The realm's main menu script, "fe_main_menu_" and the realm in lower case. With no realm
	/// yet (None) it is the Cave's, where every profile starts.
	/// </summary>
	public static string GetRealmScript(eRealm realm)
	{
		if (realm <= eRealm.None || realm >= eRealm.Count)
		{
			realm = eRealm.Cave;
		}
		return kRealmScriptPrefix + realm.ToString().ToLower();
	}

	/// <summary>
	/// The inverse of GetRealmScript (case is ignored); None for any other script.
	/// </summary>
	public static eRealm GetRealmFromScript(string script_name)
	{
		for (eRealm realm = eRealm.Cave; realm < eRealm.Count; realm++)
		{
			if (string.Compare(GetRealmScript(realm), script_name, true) == 0)
			{
				return realm;
			}
		}
		return eRealm.None;
	}

	/// <summary>
	/// Takes the bare realm name given to PortalSettings ("village"). A realm is unlocked once the
	/// profile's unlocked realm has reached it; unknown names and null are not unlocked.
	/// </summary>
	public static bool IsRealmUnlocked(string realm_name)
	{
		if (realm_name == null)
		{
			return false;
		}

		for (eRealm realm = eRealm.Cave; realm < eRealm.Count; realm++)
		{
			if (string.Compare(realm.ToString(), realm_name.Trim(), true) == 0)
			{
				return (int)realm <= ProfileManager.PlayerProfile.GetRealmUnlocked();
			}
		}
		return false;
	}

	/// <summary>
	/// The realm scripts already give every creature its campaign scale, so the realm adds no
	/// damage scale of its own: 1 in every realm.
	/// </summary>
	public static float GetRealmDamageScale()
	{
		return 1.0f;
	}

	//
	// Levels, XP and mastery
	//

	/// <summary>
	/// The current profile's player level; 1 with no profile.
	/// </summary>
	public static int PlayerLevel
	{
		get
		{
			ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
			float xp = profile != null ? profile.mPlayerXP : 0.0f;
			float min_xp = 0, max_xp = 0;
			return GetXPLevel(xp, ref min_xp, ref max_xp, true);
		}
	}

	/// <summary>
	/// Returns the level for an amount of XP (player or element), with min_xp the XP at which that
	/// level starts and max_xp the XP of the next level, or 0 at the top level.
	/// </summary>
	public static int GetXPLevel(float xp, ref float min_xp, ref float max_xp, bool player = false)
	{
		float step = player ? kPlayerXPStep : kElementXPStep;

		int level = 1;
		while (level < kMaxLevel && xp >= GetLevelStartXP(level + 1, step))
		{
			++level;
		}

		min_xp = GetLevelStartXP(level, step);
		max_xp = level < kMaxLevel ? GetLevelStartXP(level + 1, step) : 0.0f;
		return level;
	}

	static float GetLevelStartXP(int level, float step)
	{
		return step * level * (level - 1) * 0.5f;
	}

	/// <summary>
	/// The element XP for a mastery (level plus the fraction toward the next level, as
	/// CampaignManager.GetMasteryLevel gives it): 4.5 is halfway between the XP of level 4 and 5.
	/// Mastery below 1 is 0 XP, and mastery past the top level is the top level's XP.
	/// </summary>
	public static float ElementMasteryToXP(float mastery)
	{
		mastery = Mathf.Max(1.0f, Mathf.Min((float)kMaxLevel, mastery));

		int level = (int)mastery;
		float start_xp = GetLevelStartXP(level, kElementXPStep);
		if (level >= kMaxLevel)
		{
			return start_xp;
		}

		float next_xp = GetLevelStartXP(level + 1, kElementXPStep);
		return start_xp + (mastery - level) * (next_xp - start_xp);
	}

	/// <summary>
	/// The current profile's player XP and the XP at which its level starts and the next one
	/// begins (0 at the top level). All 0 with no profile.
	/// </summary>
	public static void GetProfilePlayerLevel(ref float cur, ref float start, ref float next)
	{
		ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
		cur = profile != null ? profile.mPlayerXP : 0.0f;
		GetXPLevel(cur, ref start, ref next, true);
	}

	/// <summary>
	/// The element's mastery level from the current profile, with its XP and the level bounds. An
	/// element without a profile entry counts as 0 XP.
	/// </summary>
	public static int GetProfileElementLevel(GameManager.eElementType element_type, ref float xp, ref float min, ref float max)
	{
		ProfileManager.ElementProfile element_profile = ProfileManager.GetElementProfile(element_type);
		xp = element_profile != null ? element_profile.mElementXP : 0.0f;
		return GetXPLevel(xp, ref min, ref max, false);
	}

	/// <summary>
	/// The base health for a player level. Creatures (mIsHero) are built on the same base: a
	/// campaign scale 1 creature has the player's health, so a spell's level damage is the same
	/// share of either. No hero bonus is defined above that base, so bonus leaves it unchanged.
	/// </summary>
	public static float GetLevelBaseHealth(int level, bool mIsHero = false, bool bonus = false)
	{
		return kLevelHealth * level;
	}

	public static float GetLevelBaseFocus(int level)
	{
		return kLevelFocus * level;
	}

	//
	// Costs and rewards
	//

	/// <summary>
	/// Etherium for kills of creatures at a campaign scale: 20 per scale 1 kill per player level.
	/// A player_level below 1 means the current player level; round_to_five rounds down to a
	/// multiple of 5.
	/// </summary>
	public static float CalculateKillReward(int player_level, int kills, float campaign_scale, bool round_to_five)
	{
		int level = player_level > 0 ? player_level : PlayerLevel;
		float reward = kKillReward * level * campaign_scale * kills;
		if (round_to_five)
		{
			reward = (float)((int)(reward / 5f) * 5);
		}
		return reward;
	}

	/// <summary>
	/// The kill reward of every creature killed in this level so far.
	/// </summary>
	public static float CalculateKillRewards()
	{
		return mKillRewards;
	}

	/// <summary>
	/// This level's kills, each counted by its campaign scale against the mission's, so every
	/// creature of the mission's own scale counts 1.
	/// </summary>
	public static float CalculateScaledKillCount()
	{
		CampaignManager.CampaignProfile campaign = MainMenuObject.mCurrentCampaignProfile;
		float mission_scale = (campaign != null && campaign.mCampaignScale > 0) ? campaign.mCampaignScale : 1.0f;
		return mKillScale / mission_scale;
	}

	/// <summary>
	/// The mastery level needed to unlock a spell of this level: level 1 spells need 1 (where every
	/// element starts), then 3 per level, 3, 6 and 9, the integer parts of the realm thresholds
	/// 3.05, 6.05 and 9.05.
	/// </summary>
	public static int MasteryUnlockScale(int spell_level)
	{
		if (spell_level <= 1)
		{
			return 1;
		}
		return 3 * (spell_level - 1);
	}

	/// <summary>
	/// Etherium to unlock a spell: 100 per required player level per mastery level (Snowball
	/// costs 100, Ice Lance 300, Static Arc 300). A mastery scale of 0 costs nothing.
	/// </summary>
	public static float CalculateSpellUnlockCost(int cost_player_level, int mastery_scale)
	{
		return kSpellUnlockCost * cost_player_level * mastery_scale;
	}

	/// <summary>
	/// The cost of one upgrade level: 50 etherium per mastery level it stands on (the spell's
	/// unlock mastery plus the upgrade's own) per upgrade level. Levels above 3 also cost crystals,
	/// the spell level per level above 3.
	/// </summary>
	public static void CalculateSpellUpgradeCost(int spell_level, int mastery_scale, int cost_mastery_level, int upgrade_level, ref int etherium, ref int crystals)
	{
		etherium = kSpellUpgradeCost * (mastery_scale + cost_mastery_level) * upgrade_level;
		crystals = upgrade_level > kCrystalUpgradeLevel ? spell_level * (upgrade_level - kCrystalUpgradeLevel) : 0;
	}

	//
	// Play -> profile
	//

	/// <summary>
	/// Records a kill: its creature type for the kill counts, its campaign scale for player XP and
	/// the scaled kill count, and its etherium. The elements do not change the kill's reward;
	/// element progress comes from NotifyElementDamage.
	/// </summary>
	public static void NotifyKillReward(float campaign_scale, GameManager.eElementType damage_type, GameManager.eElementType creature_element, GameManager.eCreatureType creature_type)
	{
		mKillScale += campaign_scale;
		mKillRewards += CalculateKillReward(-1, 1, campaign_scale, false);

		if (mKillCounts.ContainsKey(creature_type))
		{
			mKillCounts[creature_type]++;
		}
		else
		{
			mKillCounts.Add(creature_type, 1);
		}
	}

	/// <summary>
	/// Records damage dealt with an element, as a share of a creature's base health; the sum is
	/// the element XP the level pays.
	/// </summary>
	public static void NotifyElementDamage(GameManager.eElementType damage_type, float percent)
	{
		mElementDamage[(int)damage_type] += percent;
	}

	/// <summary>
	/// Ends the level for the profile. The campaign's shutdown command always runs and the mission
	/// is recorded; only a success pays: the reward GameManager shows (crystals, else etherium),
	/// kill counts and conquest achievements, element XP (mastery) and player XP, the survival
	/// score, and then the campaign's success command. Announcements go to the main menu.
	/// </summary>
	public static void NotifyLevelComplete(bool success)
	{
		MainMenuObject.mResultsSuccess = success;

		ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
		CampaignManager.CampaignProfile campaign = MainMenuObject.mCurrentCampaignProfile;

		if (campaign != null && campaign.mMissionShutdownCommand != string.Empty)
		{
			ScriptInterface.ExecCommand(campaign.mMissionShutdownCommand);
		}

		if (success && profile != null)
		{
			// the same reward that GameManager puts on the results screen
			int etherium = -1;
			int crystals = -1;
			if (campaign != null && campaign.mRewardCrystals > 0)
			{
				crystals = campaign.mRewardCrystals;
			}
			else if (campaign != null && campaign.mRewardEtherium > 0)
			{
				etherium = campaign.mRewardEtherium;
				if (campaign.mMissionType == CampaignManager.eMissionType.Survival)
				{
					etherium = (int)(etherium * CalculateScaledKillCount());
				}
			}
			else
			{
				etherium = (int)CalculateKillRewards();
			}

			if (crystals > 0)
			{
				ProfileManager.AddCrystals(crystals, ProfileManager.PlayerProfile.eTransactionType.Campaign);
				// starts the wait before a crystal creature returns
				ProfileManager.PlayerProfile.NotifyCrystalReward();
				GameManager.AddAnnouncement(GameManager.eAnnounceType.Crystals, "Crystal Reward", string.Format("{0} crystals have been added.", crystals));
			}
			if (etherium > 0)
			{
				ProfileManager.AddCurrency(etherium);
				GameManager.AddAnnouncement(GameManager.eAnnounceType.Etherium, "Mission Reward", string.Format("{0} etherium has been added.", etherium));
			}

			// kill counts, with the conquest achievement they reach (read before the count grows)
			foreach (KeyValuePair<GameManager.eCreatureType, int> kills in mKillCounts)
			{
				int achievement_count;
				int achievement_crystals = ConquestRoomObject.CalculateAchievmemtReward(kills.Key, kills.Value, out achievement_count);
				ProfileManager.PlayerProfile.AddKillCount(kills.Key, kills.Value);
				if (achievement_crystals > 0)
				{
					ProfileManager.AddCrystals(achievement_crystals, ProfileManager.PlayerProfile.eTransactionType.Conquest);
					GameManager.AddAnnouncement(GameManager.eAnnounceType.Achievement, "Conquest Achievement",
						string.Format("{0} {1} eliminated: {2} crystals!", achievement_count, ConquestRoomObject.GetCreatureDisplayName(kills.Key, true), achievement_crystals));
				}
			}

			// mastery
			for (GameManager.eElementType element_type = GameManager.eElementType.None; element_type < GameManager.eElementType.Count; element_type++)
			{
				float xp = mElementDamage[(int)element_type];
				if (xp <= 0.0f)
				{
					continue;
				}

				float element_xp = 0, min_xp = 0, max_xp = 0;
				int old_level = GetProfileElementLevel(element_type, ref element_xp, ref min_xp, ref max_xp);
				ProfileManager.AddElementXP(element_type, xp);
				int new_level = GetProfileElementLevel(element_type, ref element_xp, ref min_xp, ref max_xp);

				GameManager.eAnnounceType announce_type = element_type == GameManager.eElementType.Ice ? GameManager.eAnnounceType.Ice :
														  element_type == GameManager.eElementType.Lightning ? GameManager.eAnnounceType.Lightning :
														  element_type == GameManager.eElementType.Fire ? GameManager.eAnnounceType.Fire : GameManager.eAnnounceType.None;
				if (new_level > old_level && announce_type != GameManager.eAnnounceType.None)
				{
					GameManager.AddAnnouncement(announce_type, string.Format("{0} Mastery", element_type.ToString()), string.Format("You have reached {0} mastery level {1}.", element_type.ToString(), new_level));
				}
			}

			// player XP
			if (mKillScale > 0.0f)
			{
				int old_player_level = PlayerLevel;
				ProfileManager.AddPlayerXP(mKillScale);
				int new_player_level = PlayerLevel;
				if (new_player_level > old_player_level)
				{
					GameManager.AddAnnouncement(GameManager.eAnnounceType.LevelUp, "Level Up!", string.Format("You have reached level {0}.", new_player_level));
				}
			}

			// the best survival score is the most targets killed
			if (campaign != null && campaign.mMissionType == CampaignManager.eMissionType.Survival &&
				SpawnWaveManager.mTotalKillCount > ProfileManager.PlayerProfile.GetSurvivalScore(campaign.mCreatureType))
			{
				ProfileManager.PlayerProfile.SetSurvivalScore(campaign.mCreatureType, SpawnWaveManager.mTotalKillCount);
			}

			if (campaign != null && campaign.mOnSuccessCommand != string.Empty)
			{
				ScriptInterface.ExecCommand(campaign.mOnSuccessCommand);
			}
		}

		if (campaign != null && profile != null)
		{
			profile.UpdateLastMission(success, campaign.mMissionType, campaign.mCreatureType, MainMenuObject.mCurrentRealm);
		}
	}
}
