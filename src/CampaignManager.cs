/*
 * Builds mission profiles for campaign, challenge, survival, tutorial and realm-unlock missions
 * from the player's per-element mastery, unlocked spells and mission history, then turns a chosen
 * profile into spawn waves, kill and time limits and a creature walk speed. Script-callable
 * registration functions fill three static creature pools plus a tutorial creature, and Initialize
 * empties those pools, so it must run before registration. The GetNext*Level methods read mastery
 * through GetMasteryLevels and pick creatures through GetMissionCreature, while
 * GetRealmUnlockCampaign dispatches to fixed per-creature builders. ExecuteCampaignProfile
 * consumes a finished profile, and realm-unlock profiles name OnRealmUnlockSuccess as their
 * success command, which advances the stored realm counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignManager 
{
	/// <summary>
	/// Hours that must pass since the last crystal reward before GetRealmUnlockCampaign lets a
	/// crystal-paying boss back into its pool.
	/// </summary>
	public const int kCrystalMissionTime = 18;
	/// <summary>
	/// Both approach bounds are divided by the final creature speed modifier in
	/// ExecuteCampaignProfile, so a modifier of 0.5 turns them into 40 and 64 seconds; only the max
	/// bound feeds the walk-speed calculation.
	/// </summary>
	public const float kCreatureApproachMaxTime = 32.0f;
	/// <summary>
	/// Also sets challenge time limits: seconds per required kill, so 8 kills give a 160 second
	/// limit.
	/// </summary>
	public const float kCreatureApproachMinTime = 20.0f;
	/// <summary>
	/// Missions the player must have played in the previous realm before the next realm unlock
	/// counts; the Lava realm uses the lower count below.
	/// </summary>
	public const int kRealmUnlockMinMissionCount = 25;
	public const int kLavaUnlockMinMissionCount = 15;
        
    /// <summary>
    /// Stored in CampaignProfile.mMissionType and compared in ExecuteCampaignProfile to pick spawn
    /// sets, scale defaults and speed tuning.
    /// </summary>
    public enum eMissionType
    {
        None = 0, 

        Campaign = 1,
		Challenge = 2,
		Survival = 3,

		Tutorial = 4,

        Count = 5, 
    } 

	/// <summary>
	/// Mutable description of one mission. Negative or empty fields mean "not set", and
	/// ExecuteCampaignProfile replaces them with its own defaults.
	/// </summary>
	public class CampaignProfile 
	{
		public GameManager.eCreatureType mCreatureType;
		/// <summary>
		/// Each entry becomes its own spawn wave in ExecuteCampaignProfile, and the count also
		/// drives the spell-count speed tuning there.
		/// </summary>
		public List<GameManager.eElementType> mElementTypes;
		public CampaignManager.eMissionType mMissionType;

		/// <summary>
		/// Values above zero become the total kill limit; -1 (survival, tutorial) sets none.
		/// </summary>
		public int mKillLimit;
		/// <summary>
		/// Values above zero become a timer; -1 means no timer.
		/// </summary>
		public float mTimeLimit;
		/// <summary>
		/// 1.0 is neutral. Above 1 fewer creatures spawn, below 1 more spawn and they move faster;
		/// see CalculateUnitCountScale.
		/// </summary>
		public float mCampaignScale;
		public float mCreatureSpeedModifier;

		/// <summary>
		/// Scale values of zero or less fall back to 1.0 in ExecuteCampaignProfile, unless the
		/// mission is a challenge, which falls back to 0.25 to 0.45.
		/// </summary>
		public float mCustomScaleMin;
		public float mCustomScaleMax;
		/// <summary>
		/// -1 means derive the attack percent from player level; the tutorial sets 0.
		/// </summary>
		public float mCustomAttackPercent;
		/// <summary>
		/// Above zero, this count and mRespawnCount are used verbatim and the campaign-scale
		/// reduction of spawn count is skipped; -1 keeps the default of 2 or 3.
		/// </summary>
		public int mCustomSpawnCount;
		public int mCustomRespawnCount;
		public bool mCustomMeteorSpawn;
		public bool mSpawnOnLevelStart;
		/// <summary>
		/// Empty means ExecuteCampaignProfile chooses a set by mission type, falling back to
		/// "CampaignSpawns".
		/// </summary>
		public string mCustomSpawnWave;

		public string mObjectiveDescription;
		/// <summary>
		/// Script command strings; an empty string means nothing to run. The init command runs
		/// first in ExecuteCampaignProfile.
		/// </summary>
		public string mMissionInitCommand;
		public string mMissionShutdownCommand;
		public string mOnSuccessCommand;

		/// <summary>
		/// -1 means no override; only the Dragon builder sets crystals here.
		/// </summary>
		public int mRewardEtherium;
		public int mRewardCrystals;

		/// <summary>
		/// The creature type starts as Spider and every builder in this class overwrites it.
		/// </summary>
		public CampaignProfile(CampaignManager.eMissionType mission_type, int kill_limit, float time_limit, float speed_modifier)
		{
			mCreatureType = GameManager.eCreatureType.Spider;
			mElementTypes = new List<GameManager.eElementType>();
			mMissionType = mission_type;
			mKillLimit = kill_limit;
			mTimeLimit = time_limit;
			mCampaignScale = 1.0f;
			mCreatureSpeedModifier = speed_modifier;

			mCustomScaleMin = 1.0f;
			mCustomScaleMax = 1.0f;
			mCustomAttackPercent = -1.0f;
			mCustomSpawnCount = -1;
			mCustomRespawnCount = -1;
			mCustomMeteorSpawn = false;
			mSpawnOnLevelStart = false;
			mCustomSpawnWave = string.Empty;

			mObjectiveDescription = string.Empty;
			mMissionInitCommand = string.Empty;
			mMissionShutdownCommand = string.Empty;
			mOnSuccessCommand = string.Empty;

			mRewardEtherium = -1;
			mRewardCrystals = -1;
		}
        
		/// <summary>
		/// Skips duplicates because each element becomes one spawn wave; the per-creature builders
		/// add to mElementTypes directly and do not go through this check.
		/// </summary>
		public void AddElementType(GameManager.eElementType element_type)
		{
			if (!mElementTypes.Contains(element_type))
			{
				mElementTypes.Add(element_type);
			}
		}
	}

	/// <summary>
	/// One entry in a creature pool, carrying the weights, scaling and realm gates that
	/// GetMissionCreature and GetRealmUnlockCampaign test.
	/// </summary>
	public class MissionCreatureType
	{
		public GameManager.eCreatureType mType;
		/// <summary>
		/// GetMissionCreature keeps this entry only if the current realm's mission count is at
		/// least this number.
		/// </summary>
		public int mRealmMissionCount;
		/// <summary>
		/// Relative weight in the random pick; weights need not sum to 1.
		/// </summary>
		public float mPercent;
		/// <summary>
		/// Values of zero or less mean "use the default", which is 1.0 for campaign missions and
		/// 0.25 to 0.4 for challenges.
		/// </summary>
		public float mSizeScale;
		public float mSpeedScale;
		public float mCampaignScale;
		public string mSpawnSet;
		/// <summary>
		/// Both stay -1 unless AddRealmUnlockCreatures sets them: mRealmUnlock is compared with the
		/// next realm to unlock, and mRealmAvailable is the realm count from which the creature
		/// recurs as a boss.
		/// </summary>
		public int mRealmUnlock;
		public int mRealmAvailable;
		public bool mMeteorSpawn;

		public MissionCreatureType(GameManager.eCreatureType type, int min_mission_count, float percent, float scale = -1, float speed = -1, float campaign_scale = 1, string spawn_set = "", bool meteor_spawn = false)
		{
			mType = type;
			mRealmMissionCount = min_mission_count;
			mPercent = percent;
			mSizeScale = scale;
			mSpeedScale = speed;
			mCampaignScale = campaign_scale;
			mSpawnSet = spawn_set;
			mRealmUnlock = -1;
			mRealmAvailable = -1;
			mMeteorSpawn = meteor_spawn;
		}
	}

	/// <summary>
	/// Set by SetTutorialCreature; CreateTutorialLevel returns null while it is null. Initialize
	/// does not reset it.
	/// </summary>
	private static MissionCreatureType mTutorialCreatureType = null;
	/// <summary>
	/// Filled by AddCampaignCreatures in registration order; that order decides which entry
	/// GetMissionCreature returns first for an unmet creature, and index 0 serves as the beginner
	/// creature.
	/// </summary>
	private static List<MissionCreatureType> mCampaignCreatureTypes = new List<MissionCreatureType>();
	private static List<MissionCreatureType> mChallengeCreatureTypes = new List<MissionCreatureType>();
	private static List<MissionCreatureType> mRealmUnlockCreatureTypes = new List<MissionCreatureType>();
	
	/// <summary>
	/// Per-element mastery thresholds indexed by realm 0 to 6. HasRealmUnlockRequirements reads one
	/// index, and CalculateRealmLevel reads an index and the next one, so the realm passed there
	/// must stay below 6.
	/// </summary>
	public static float[] mRealmUnlockIce = { 0.0f, 6.05f, 7.0f, 8.0f, 8.5f, 9.05f, 9.05f };
	public static float[] mRealmUnlockLightning = { 0.0f, 3.05f, 6.5f, 7.5f, 8.5f, 9.05f, 9.05f };
	public static float[] mRealmUnlockFire = { 0.0f, 2.00f, 6.05f, 7.0f, 8.0f, 9.05f, 9.05f };
	
    /// <summary>
    /// Empties the three registration pools so that script registration can refill them without
    /// duplicates; registration must come after this call.
    /// </summary>
    static public void Initialize() 
    { 
		mCampaignCreatureTypes.Clear();
		mChallengeCreatureTypes.Clear();
		mRealmUnlockCreatureTypes.Clear();
	}

	/// <summary>
	/// Returns the integer XP level plus the fraction of the way to the next level. For example, a
	/// level of 3 with bounds 100 and 200 and 150 XP gives 3.5. A missing element profile counts as
	/// 0 XP, and a max bound of 0 gives a fraction of 0.
	/// </summary>
	static public float GetMasteryLevel(GameManager.eElementType element_type)
	{
		ProfileManager.ElementProfile element_profile = ProfileManager.GetElementProfile(element_type);
		float xp = element_profile != null ? element_profile.mElementXP : 0.0f;
		float min_xp = 0, max_xp = 0;
		float level = LevelManager.GetXPLevel(xp, ref min_xp, ref max_xp);
		float level_progress = max_xp == 0 ? 0 : (xp - min_xp) / (max_xp - min_xp);

		float mastery = level + level_progress;
		return mastery;
	}

	/// <summary>
	/// Tests one representative spell per element; elements without a mapping, such as None, return
	/// false.
	/// </summary>
	static public bool GetMagicDisciplineUnlocked(GameManager.eElementType element_type)
	{
		ProjectileManager.eProjectileType test_type = ProjectileManager.eProjectileType.None;

		switch(element_type)
		{
			case GameManager.eElementType.Ice:        
				test_type = ProjectileManager.eProjectileType.Snowball;
				break;
			case GameManager.eElementType.Lightning:  
				test_type = ProjectileManager.eProjectileType.LightningArc;
				break;
			case GameManager.eElementType.Fire:       
				test_type = ProjectileManager.eProjectileType.FireBall;
				break;
			case GameManager.eElementType.Consumable0: 
				test_type = ProjectileManager.eProjectileType.Haste;
				break;
			case GameManager.eElementType.Consumable1: 
				test_type = ProjectileManager.eProjectileType.Projection;
				break;
			case GameManager.eElementType.Consumable2: 
				test_type = ProjectileManager.eProjectileType.LastStand;
				break;				
		}
		
		if (test_type == ProjectileManager.eProjectileType.None)
		{
			return false;
		}

		bool magic_unlocked = false;
		
		// Indexing the table throws if the spell type is absent, so every mapped type must exist
		// in mProjectileTable.
		ProjectileManager.ProjectileStats prostype_stats = ProjectileManager.mProjectileTable[test_type];	
		ProfileManager.SpellProfile spell_profile = ProfileManager.GetSpellProfile(prostype_stats);

		if (spell_profile != null && spell_profile.mSpellUnlocked > 0)
		{
		    magic_unlocked = true;	
		}

		return magic_unlocked;        
	}

	/// <summary>
	/// Fills a four-slot array indexed by element number, where slot 0 stays -1 and elements 1 to 3
	/// get their mastery, or -1 if that element's primary spell is still locked. Returns the first
	/// element, in order 1 to 3, whose mastery lies in [0, 1.3), not the smallest one; if none
	/// qualifies it returns element 0. Example: [-1, 2.4, 0.8, -1] returns element 2.
	/// </summary>
	static public GameManager.eElementType GetMasteryLevels(out float[] mastery_levels)
	{
		ProfileManager.PlayerProfile local_profile = ProfileManager.GetCurrentProfile(); 
		float min_xp = 0, max_xp = 0;
		if (local_profile != null)
		{
			LevelManager.GetXPLevel(local_profile.mPlayerXP, ref min_xp, ref max_xp, true);
		}

		mastery_levels = new float[4] {-1, -1, -1, -1};
		// The loop casts i straight to an element, so elements 1, 2 and 3 must match the ptype
		// mapping below (Snowball, LightningArc, FireBall).
		for (int i = 1; i < 4; i++)
		{
			mastery_levels[i] = GetMasteryLevel((GameManager.eElementType)i);

			//do not consider magic schools that are not-yet-unlocked in our tutorial
			//These three represent the three primary orbs, and the surpresor unlock that gets you those schools           
			ProjectileManager.eProjectileType ptype = (i == 1) ? ProjectileManager.eProjectileType.Snowball : (i == 2 ? ProjectileManager.eProjectileType.LightningArc : ProjectileManager.eProjectileType.FireBall);
			ProjectileManager.ProjectileStats prostype_stats = ProjectileManager.mProjectileTable[ptype];	
			ProfileManager.SpellProfile spell_profile = ProfileManager.GetSpellProfile(prostype_stats);
			if (spell_profile.mSpellUnlocked <= 0)
			{
				mastery_levels[i] = -1.0f;
			}
		}

		// Starting at 0 makes element 0 the answer when every element is locked or already at 1.3
		// or above; callers treat anything above None as "a beginner element still needs
		// practice".
		int min_index = 0;
		for (int i = 1; i < 4; i++)
		{
			if (mastery_levels[i] >= 0 && mastery_levels[i] < 1.3f)
			{
				min_index = i;
				break;
			}
		}
		
		return (GameManager.eElementType)min_index;
	}

	/// <summary>
	/// The spell count is the number of listed elements, None included. The handicap adds 2 for
	/// each non-None element with mastery below 3, and 1 for each below 6. Example: Ice 2.5 and
	/// Fire 4.0 give a count of 2 and a handicap of 3. A null profile gives 0 and 0.
	/// </summary>
	static public int GetCampaignSpellCount(CampaignManager.CampaignProfile campaign_profile, out int mastery_handicap)
	{
		mastery_handicap = 0;
		
		if (campaign_profile == null)
		{
			return 0;
		}
		
		//we assume each element type means another spell needs to be used to deal with the creature
		int spell_count = campaign_profile.mElementTypes.Count;
		foreach (GameManager.eElementType et in campaign_profile.mElementTypes)
		{
			float mastery_level = GetMasteryLevel(et);
			if (et != GameManager.eElementType.None && mastery_level < 3)
			{
				mastery_handicap += 2;
			}
			else if (et != GameManager.eElementType.None && mastery_level < 6)
			{
				mastery_handicap += 1;
			}
		}
		
		return spell_count;
	}
		
	/// <summary>
	/// next_creature_type goes in as the preferred creature and comes back as the one actually
	/// used. When campaign_specific is set and an element is under 1.3 mastery, the profile drills
	/// that single element; otherwise it may return a realm-unlock mission or build a mixed-element
	/// mission.
	/// </summary>
	static public CampaignProfile GetNextCampaignLevel(bool campaign_specific, ref MissionCreatureType next_creature_type)
	{
		float[] mastery_levels;
		GameManager.eElementType lowest_et = GetMasteryLevels(out mastery_levels);
		
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 1, -1.0f, 1.0f);
		
		// While any element is under 1.3 mastery the first registered campaign creature is forced,
		// so the pool must not be empty at that point; otherwise the pool picker honours the
		// preferred type.
		MissionCreatureType new_creature_type = lowest_et > GameManager.eElementType.None ? mCampaignCreatureTypes[0] : CampaignManager.GetMissionCreature(next_creature_type, mCampaignCreatureTypes);
		if (new_creature_type == null)
		{
			// Fallback when no registered creature is eligible: a default-weighted Spider with
			// neutral scale.
			new_creature_type = new MissionCreatureType(GameManager.eCreatureType.Spider, 0, 1.0f, -1.0f, -1.0f, 1.0f, string.Empty);
		}
		
		next_creature_type = new_creature_type;

		campaign.mCreatureType = new_creature_type.mType;
		campaign.mCampaignScale = new_creature_type.mCampaignScale;
		
		//if the user has just started (first handful of missions)
		ProfileManager.PlayerProfile current_player = ProfileManager.GetCurrentProfile();
		int last_mission_count = current_player.GetLastMission(GameManager.eCreatureType.Spider);
		// Eases the first five Spider missions of a new player. The scale factor is 0.4 + 0.15 × n
		// and the speed bonus is (4 − n) × 0.05, so n = 0 gives scale × 0.4 and speed 1.2, while n
		// = 4 gives 1.0 and no bonus. The mixed-element path later overwrites the speed, so the
		// bonus survives only in the single-element return.
		if (LevelManager.PlayerLevel < 2 && campaign.mCreatureType == GameManager.eCreatureType.Spider &&
			last_mission_count <= 4)
		{
			float scale_fraction = 0.4f + 0.15f * last_mission_count;
			campaign.mCampaignScale *= scale_fraction;
			
			if (campaign.mCreatureSpeedModifier < 0)
			{
				campaign.mCreatureSpeedModifier = 1.0f;
			}
			campaign.mCreatureSpeedModifier += (4 - last_mission_count) * 0.05f;
		}

		// Uses the creature's own campaign scale, not the beginner-reduced value above, to turn
		// kill limits into displayed counts.
		float unscaled_unit_count = CalculateUnitCountScale(new_creature_type.mCampaignScale);
	
		if (campaign_specific)
		{
			//if the player hasn't used their preferred magic school (or somehow has none), let's do a campaign-specific for that
			if (lowest_et > GameManager.eElementType.None)
			{
				float needed_mastery = mastery_levels[(int)lowest_et];
				// Kill limit is 2 when mastery is exactly 1.0 and 3 otherwise. The text shows
				// (int)(unit scale × kills), so a creature scale of 2 gives 0.5 × 3 and "Destroy
				// 1".
				campaign.mKillLimit = needed_mastery == 1.0f ? 2 : 3; 
				campaign.AddElementType(lowest_et);
				
				//simplify the first few missions
				if (last_mission_count <= 3)
				{
					campaign.mObjectiveDescription = string.Format("Destroy {0} {1} using {2} spells. These first few are much easier to kill.", 
						(int)(unscaled_unit_count * campaign.mKillLimit), ConquestRoomObject.GetCreatureDisplayName(campaign.mCreatureType), lowest_et.ToString());
				}
				else
				{
					campaign.mObjectiveDescription = string.Format("Destroy {0} {1} using {2} spells.", (int)(unscaled_unit_count * campaign.mKillLimit), ConquestRoomObject.GetCreatureDisplayName(campaign.mCreatureType), lowest_et.ToString());
				}
				return campaign;
				
			}
			else
			//or maybe they need some more exposure to something in a realm they aren't going often
			{
				// When no element needs practice, there is a 0.2 base chance of a realm-unlock or
				// boss mission; a null result falls through to the mixed-element mission below.
				CampaignProfile realm_campaign_level = GetRealmUnlockCampaign(0.2f);
				if (realm_campaign_level != null)
				{
					return realm_campaign_level;
				}	
			}
		}
		
		//they are doing okay, let's configure a campaign to mix elements
		float primary_mastery = 0;
		// Adds every element whose primary spell is unlocked and tracks the highest mastery among
		// them.
		for (int i = 1; i < 4; i++)
		{
			if (mastery_levels[i] >= 0)
			{
				primary_mastery = Mathf.Max(primary_mastery, mastery_levels[i]);
				campaign.AddElementType((GameManager.eElementType)i);
			}
		}

		// Kill limit is twice the best mastery, truncated and clamped to 4..10; a best mastery of
		// 3.7 gives 7, and 1.5 gives 4.
		campaign.mKillLimit = Mathf.Max(4, Mathf.Min(10, (int)(primary_mastery * 2)));
		
		//if they don't have Ice Lance, keep the challenge down for early users
		ProjectileManager.ProjectileStats prostype_stats = ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.IceLance];	
		ProfileManager.SpellProfile spell_profile = ProfileManager.GetSpellProfile(prostype_stats);
		// Without Ice Lance the kill limit is capped at 5. This ProfileManager result is
		// dereferenced without a null check, so the profile must exist.
		bool has_ice_lance = spell_profile.mSpellUnlocked > 0;
		if (!has_ice_lance)
		{
			campaign.mKillLimit = Mathf.Min(5, campaign.mKillLimit);	
		}
		
		// Creature size and speed of zero or less fall back to 1.0. The speed replaces any
		// beginner bonus set earlier.
		campaign.mCustomScaleMin = new_creature_type.mSizeScale > 0 ? new_creature_type.mSizeScale : 1.0f;
		campaign.mCustomScaleMax = new_creature_type.mSizeScale > 0 ? new_creature_type.mSizeScale : 1.0f;
		campaign.mCreatureSpeedModifier = new_creature_type.mSpeedScale > 0 ? new_creature_type.mSpeedScale : 1.0f;
		campaign.mCustomSpawnWave = new_creature_type.mSpawnSet;
		campaign.mCustomMeteorSpawn = new_creature_type.mMeteorSpawn;	
		
		// One or two elements are named in the objective; zero or three elements get the generic
		// text.
		if (campaign.mElementTypes.Count == 1)	
		{
			campaign.mObjectiveDescription = string.Format("Destroy {0} {1} using {2} spells.", (int)(unscaled_unit_count * campaign.mKillLimit), 
				ConquestRoomObject.GetCreatureDisplayName(campaign.mCreatureType), campaign.mElementTypes[0].ToString());
		}
		else if (campaign.mElementTypes.Count == 2)	
		{
			campaign.mObjectiveDescription = string.Format("Destroy {0} {1} using {2} and {3} spells.", (int)(unscaled_unit_count * campaign.mKillLimit), 
				ConquestRoomObject.GetCreatureDisplayName(campaign.mCreatureType), campaign.mElementTypes[0].ToString(), campaign.mElementTypes[1].ToString());
		}
		else
		{
			campaign.mObjectiveDescription = string.Format("Destroy {0} {1}.", (int)(unscaled_unit_count * campaign.mKillLimit), ConquestRoomObject.GetCreatureDisplayName(campaign.mCreatureType));
		}
		return campaign;
	}

	/// <summary>
	/// Returns null while any element is under 1.3 mastery, and also clears the ref in that case.
	/// Before player level 2 it returns null outside debug mode and leaves the ref untouched.
	/// </summary>
	static public CampaignProfile GetNextChallengeLevel(ref MissionCreatureType next_creature_type)
	{
		float[] mastery_levels;
		GameManager.eElementType lowest_et = GetMasteryLevels(out mastery_levels);
		
		//If the user has not yet completed a full pass of campaign levels, don't do challenge until the full rotation has been done
		if (lowest_et > GameManager.eElementType.None)
		{
			next_creature_type = null;
			return null;
		}
		
        //if the user has just started (first handful of missions), don't try to throw challenge maps
        bool past_initial_missions = LevelManager.PlayerLevel >= 2;
        if (!past_initial_missions && !SplashObject.mDebugEnabled)
        {
            return null;
        }
		
		// The challenge-pool pick is written to the ref, so GetNextCampaignLevel receives it as
		// the preferred type. Because no element is under 1.3 at this point, GetMissionCreature
		// returns it unchanged, and the base profile uses the same creature.
		MissionCreatureType new_creature_type = CampaignManager.GetMissionCreature(next_creature_type, mChallengeCreatureTypes);
		if (new_creature_type == null)
		{
			return null;
		}
		next_creature_type = new_creature_type;
		
		CampaignProfile campaign = GetNextCampaignLevel(false, ref next_creature_type);
		
		campaign.mMissionType = CampaignManager.eMissionType.Challenge;
		// Kills become 1.25× truncated, then rounded up to even: 6 becomes 7 and then 8, and 7
		// becomes 8 (8.75 truncated). The time limit follows as 20 s per kill, so 8 kills give 160
		// s.
		campaign.mKillLimit = (int)(campaign.mKillLimit * 1.25f);

		if ((campaign.mKillLimit % 2) == 1)
		{
			campaign.mKillLimit++;
		}
		
		campaign.mTimeLimit = CampaignManager.kCreatureApproachMinTime * campaign.mKillLimit;
		
		campaign.mCreatureType = new_creature_type.mType;
		// Size varies ±20% around the creature's size scale, so 0.5 gives 0.4 to 0.6; unset sizes
		// use 0.25 to 0.4.
		campaign.mCustomScaleMin = new_creature_type.mSizeScale > 0 ? new_creature_type.mSizeScale - new_creature_type.mSizeScale * 0.2f : 0.25f;
		campaign.mCustomScaleMax = new_creature_type.mSizeScale > 0 ? new_creature_type.mSizeScale + new_creature_type.mSizeScale * 0.2f : 0.4f;
		campaign.mCreatureSpeedModifier = new_creature_type.mSpeedScale > 0 ? new_creature_type.mSpeedScale : 1.0f;
		campaign.mCustomSpawnWave = new_creature_type.mSpawnSet;
		
		// The shown count is the raw kill limit, unlike campaign objectives, which scale it by
		// unit count.
		campaign.mObjectiveDescription = string.Format("Destroy {0} {1} within {2} seconds.", campaign.mKillLimit, ConquestRoomObject.GetCreatureDisplayName(campaign.mCreatureType), (int)campaign.mTimeLimit);
		return campaign;
	}
	
	/// <summary>
	/// Same beginner gate as challenges, plus lightning must be unlocked with at least 1.3 mastery;
	/// debug mode bypasses the lightning check but not the beginner gate.
	/// </summary>
	static public CampaignProfile GetNextSurvivalLevel(ref MissionCreatureType next_creature_type)
	{
		float[] mastery_levels;
		GameManager.eElementType lowest_et = GetMasteryLevels(out mastery_levels);
		
		//If the user has not yet completed a full pass of campaign levels, don't do survival until the full rotation has been done
		if (lowest_et > GameManager.eElementType.None)
		{
			next_creature_type = null;
			return null;
		}
		
		//the player must have lightning unlocked and lightning mastery of at least 1.3
		float lightning_mastery = GetMasteryLevel(GameManager.eElementType.Lightning);
		if (!GetMagicDisciplineUnlocked(GameManager.eElementType.Lightning) || lightning_mastery < 1.3f)
		{
			if (!SplashObject.mDebugEnabled)
			{
				return null;
			}
		}
		
		// Builds on a mixed-element campaign profile and then removes the kill limit and timer, so
		// the mission has no end condition set here.
		CampaignProfile campaign = GetNextCampaignLevel(false, ref next_creature_type);
		
		campaign.mMissionType = CampaignManager.eMissionType.Survival;
		campaign.mKillLimit = -1;
		campaign.mCreatureSpeedModifier = 1.25f;
		campaign.mTimeLimit = -1; // -1 for no timer
		campaign.mObjectiveDescription = string.Format("Survive for as long as you can.  Good luck!");
		
		return campaign;
	}

	/// <summary>
	/// Returns null until a script has called SetTutorialCreature. The mission allows 120 seconds,
	/// sets no kill limit and an attack percent of 0, and drills the one element of the given
	/// spell.
	/// </summary>
	static public CampaignProfile CreateTutorialLevel(ProjectileManager.ProjectileStats projectile_stats)
	{
		if (mTutorialCreatureType == null)
		{
			return null;
		}

		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Tutorial, -1, 120, 1.0f);

		campaign.mCreatureType = mTutorialCreatureType.mType;
		campaign.AddElementType(projectile_stats.mElementType);
		campaign.mCustomScaleMin = mTutorialCreatureType.mSizeScale;
		campaign.mCustomScaleMax = mTutorialCreatureType.mSizeScale;
		campaign.mCustomAttackPercent = 0;
		campaign.mObjectiveDescription = string.Format("Practice using the {0} spell.", projectile_stats.mSpellName.ToString());
		// The spell type is embedded in the script command as a quoted argument.
		campaign.mMissionInitCommand = string.Format("TutorialSpellInit('{0}');", projectile_stats.mSpellType.ToString());
		campaign.mMissionShutdownCommand = "TutorialComplete();";

		return campaign;
	}

	/// <summary>
	/// Runs in two phases. The first returns the pending realm-unlock mission for the next realm
	/// once its requirements are met, or in debug mode the selected creature. The second gathers
	/// recurring boss missions, each gated by realm, mastery, crystal cooldown and spacing, and
	/// picks one uniformly. random_chance outside (0, 1] leaves the second phase empty unless a
	/// realm-unlock mission matched first.
	/// </summary>
	static public CampaignProfile GetRealmUnlockCampaign(float random_chance = 0.15f, bool demo_mode = false)
	{
		ProfileManager.PlayerProfile player = ProfileManager.GetCurrentProfile();
		int realm_unlocked = ProfileManager.PlayerProfile.GetRealmUnlocked();
		
		//special handling of this realm unlock
		foreach (MissionCreatureType realm_unlock_creature in mRealmUnlockCreatureTypes)
		{
		    bool debug_unlock = SplashObject.mDebugCreaturesUnlocked && ConquestRoomObject.mCreatureType == realm_unlock_creature.mType;
		    // Only an entry whose unlock level is exactly one past the current realm count
		    // qualifies, so unlocks proceed one realm at a time.
		    bool new_unlock = !SplashObject.mDebugCreaturesUnlocked && realm_unlock_creature.mRealmUnlock == realm_unlocked + 1 && 
                                CampaignManager.HasRealmUnlockRequirements(realm_unlock_creature.mRealmUnlock);
            // A qualifying creature outside the handled list is skipped, and the loop goes on to
            // later entries.
            if (new_unlock || debug_unlock)
			{
				//a few special handled cases
				if (realm_unlock_creature.mType == GameManager.eCreatureType.Fungoid)
				{
					// Passing new_unlock attaches the realm-unlock success command; debug replays
					// pass false and do not advance the realm.
					return GetFungoidCampaignLevel(new_unlock);
				}
				else if (realm_unlock_creature.mType == GameManager.eCreatureType.Barghest)
				{
					return GetBarghestCampaignLevel(new_unlock);
				}
				else if (realm_unlock_creature.mType == GameManager.eCreatureType.AllosaurusBoss)
				{
					return GetAllosaurusBossCampaignLevel(new_unlock);
				}
				else if (realm_unlock_creature.mType == GameManager.eCreatureType.Werewolf)
				{
					return GetWerewolfCampaignLevel(new_unlock);
				}
				else if (realm_unlock_creature.mType == GameManager.eCreatureType.Golem)
				{
					return GetGolemCampaignLevel(new_unlock);
				}
				else if (realm_unlock_creature.mType == GameManager.eCreatureType.TreeEnt)
				{
					return GetTreeEntCampaignLevel(new_unlock);
				}
				else if (realm_unlock_creature.mType == GameManager.eCreatureType.VampireBat)
				{
					return GetVampireBatCampaignLevel(new_unlock);
				}
				else if (realm_unlock_creature.mType == GameManager.eCreatureType.Dragon)
				{
					return GetDragonCampaignLevel(new_unlock);
				}
				else if (realm_unlock_creature.mType == GameManager.eCreatureType.Gargoyle)
				{
					return GetGargoyleCampaignLevel(new_unlock);
				}
			}
		}

		//collect all the realm boss-type challenges first
		List<MissionCreatureType> potential_unlock_types = new List<MissionCreatureType>();

		// Drawn once and shared by every candidate, so all non-new bosses pass or fail the same
		// roll against their own chance.
		float trial_chance = UnityEngine.Random.Range(0.0f, 1.0f);
		foreach (MissionCreatureType realm_boss_creature in mRealmUnlockCreatureTypes)
		{
			ConquestRoomObject.CreatureProfile creature_profile = ConquestRoomObject.GetCreatureProfile(realm_boss_creature.mType);
			bool gets_crystal_reward = creature_profile != null ? creature_profile.mRewardCrystals > 0 : false;
			int hours_since_crystal_reward = ProfileManager.PlayerProfile.GetHoursSinceCrystalReward();
            
            bool debug_unlock = (SplashObject.mDebugCreaturesUnlocked && ConquestRoomObject.mCreatureType == realm_boss_creature.mType);
			// A boss is eligible once the player's realm count reaches its availability realm and
			// the realm's boss mastery is met. A crystal-paying boss also needs
			// kCrystalMissionTime hours since the last crystal reward.
			bool new_unlock = (!SplashObject.mDebugCreaturesUnlocked && realm_unlocked >= realm_boss_creature.mRealmAvailable && CampaignManager.HasRealmBossRequirements(realm_boss_creature.mRealmAvailable) && (!gets_crystal_reward || hours_since_crystal_reward >= kCrystalMissionTime));
			if (new_unlock || debug_unlock || demo_mode)
			{
			    if (random_chance > 0 && random_chance <= 1.0f)
			    {
                
					//if this boss type gets a crystal reward, up the random_chance minimum to 0.4
					if (gets_crystal_reward && hours_since_crystal_reward >= kCrystalMissionTime)
					{
						// Raises random_chance in place, so the higher minimum also applies to
						// bosses checked later in this loop.
						random_chance = Mathf.Max(random_chance, 0.4f);	
					}

                    // Minimum mission gap: int(1 / chance), so 0.15 gives 6, 0.2 gives 5 and 0.4
                    // gives 2; the boss needs a gap strictly greater than this since its last
                    // appearance.
                    int mission_mod = (int)(1.0f / random_chance);
                    
                    int last_mission_count = player.GetLastMission(realm_boss_creature.mType);
                    int next_mission_count = player.GetNextMissionNumber();
                    if (next_mission_count - last_mission_count > mission_mod || demo_mode)
                    {
                        // A boss never played before (last mission 0) or demo mode skips the
                        // random roll.
                        bool in_pool = last_mission_count == 0 || demo_mode || trial_chance < random_chance;
                        if (in_pool)
                        {
							potential_unlock_types.Add(realm_boss_creature);
                        }
                    }
			    }
			}
		}
		
		if (potential_unlock_types.Count == 0)
		{
			return null;
		}

		MissionCreatureType new_unlock_type = null;
		if (potential_unlock_types.Count > 0)
		{
			// The integer Random.Range excludes its upper bound, so each collected boss is equally
			// likely.
			new_unlock_type = potential_unlock_types[UnityEngine.Random.Range(0, potential_unlock_types.Count)];
		}
		
		if (new_unlock_type != null)
		{
			//a few special handled cases
			if (new_unlock_type.mType == GameManager.eCreatureType.Fungoid)
			{
				return GetFungoidCampaignLevel(false);
			}
			else if (new_unlock_type.mType == GameManager.eCreatureType.Barghest)
			{
				return GetBarghestCampaignLevel(false);
			}
			else if (new_unlock_type.mType == GameManager.eCreatureType.AllosaurusBoss)
			{
				return GetAllosaurusBossCampaignLevel(false);
			}
			else if (new_unlock_type.mType == GameManager.eCreatureType.Werewolf)
			{
				return GetWerewolfCampaignLevel(false);
			}
			else if (new_unlock_type.mType == GameManager.eCreatureType.Golem)
			{
				return GetGolemCampaignLevel(false);
			}
			else if (new_unlock_type.mType == GameManager.eCreatureType.TreeEnt)
			{
				return GetTreeEntCampaignLevel(false);
			}
			else if (new_unlock_type.mType == GameManager.eCreatureType.VampireBat)
			{
				return GetVampireBatCampaignLevel(false);
			}
			else if (new_unlock_type.mType == GameManager.eCreatureType.Dragon)
			{
				return GetDragonCampaignLevel(false);
			}
			else if (new_unlock_type.mType == GameManager.eCreatureType.Gargoyle)
			{
				return GetGargoyleCampaignLevel(false);
			}
		}
		return null;
	}

	/// <summary>
	/// Each builder below returns a fixed boss mission. Setting mCustomSpawnCount above zero makes
	/// ExecuteCampaignProfile use the exact spawn and respawn counts. Realm unlocks also attach the
	/// command that advances the realm.
	/// </summary>
	static public CampaignProfile GetFungoidCampaignLevel(bool is_realm_unlock)
	{
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 2, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.Fungoid;
		campaign.mCustomSpawnWave = "FungoidSpawns";
		campaign.mElementTypes.Add(GameManager.eElementType.Fire);
		campaign.mCreatureSpeedModifier = 0.9f;
		campaign.mCustomScaleMin = 0.7f;
		campaign.mCustomScaleMax = 0.7f;
		int kill_count = ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.Fungoid);
		// Difficulty grows 0.15 per past kill, capped at +2, which is reached at 14 kills; 4 kills
		// give 2.5 + 0.6 = 3.1.
		campaign.mCampaignScale = 2.5f + Mathf.Min(2, 0.15f * kill_count);
		campaign.mCustomAttackPercent = 1.0f;
		campaign.mCustomSpawnCount = 2;
		campaign.mCustomRespawnCount = 0;
		
		campaign.mObjectiveDescription = "Destroy 2 Fungoids.  They don't like lightning!";
		if (is_realm_unlock)
		{
			campaign.mOnSuccessCommand = "OnRealmUnlockSuccess();";
		}
		return campaign;
	}
	
	static public CampaignProfile GetTreeEntCampaignLevel(bool is_realm_unlock)
	{
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 2, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.TreeEnt;
		campaign.mCustomSpawnWave = "TreeEntSpawns";
		campaign.mElementTypes.Add(GameManager.eElementType.Fire);
		campaign.mCreatureSpeedModifier = 0.4f;
		campaign.mCampaignScale = 3.5f;
		campaign.mCustomScaleMin = 0.7f;
		campaign.mCustomScaleMax = 0.7f;
		campaign.mCustomSpawnCount = 2;
		campaign.mCustomRespawnCount = 0;
		
		campaign.mObjectiveDescription = "Destroy 2 Tree Ents.";
		if (is_realm_unlock)
		{
			campaign.mOnSuccessCommand = "OnRealmUnlockSuccess();";
		}
		return campaign;
	}

	
	static public CampaignProfile GetBarghestCampaignLevel(bool is_realm_unlock)
	{
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 2, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.Barghest;
		campaign.mCustomSpawnWave = "BarghestSpawns";
		campaign.mElementTypes.Add(GameManager.eElementType.Lightning);
		campaign.mCreatureSpeedModifier = 2.0f;
		int kill_count = ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.Barghest);
		campaign.mCampaignScale = 3.5f + Mathf.Min(2, 0.15f * kill_count);
		campaign.mCustomScaleMin = 0.6f;
		campaign.mCustomScaleMax = 0.6f;
		campaign.mCustomSpawnCount = 2;
		campaign.mKillLimit = 2;
		campaign.mCustomRespawnCount = 0;
		
		campaign.mObjectiveDescription = "Destroy the Barghest.  They're fast, but they fear fire!";
		if (is_realm_unlock)
		{
			campaign.mOnSuccessCommand = "OnRealmUnlockSuccess();";
		}
		return campaign;
	}
	
	/// <summary>
	/// Adds element None, so GetCampaignSpellCount counts one spell with no mastery handicap, and
	/// the wave is keyed by the target element of None.
	/// </summary>
	static public CampaignProfile GetAllosaurusBossCampaignLevel(bool is_realm_unlock)
	{
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 1, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.AllosaurusBoss;
		campaign.mCustomSpawnWave = "AllosaurusSpawns";
		campaign.mElementTypes.Add(GameManager.eElementType.None);
		campaign.mCreatureSpeedModifier = 0.45f;
		int kill_count = ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.AllosaurusBoss);
		campaign.mCampaignScale = 4f + Mathf.Min(2, 0.15f * kill_count);
		campaign.mCustomAttackPercent = 1.0f;
		campaign.mCustomScaleMin = 0.8f;
		campaign.mCustomScaleMax = 0.8f;
		// One spawn at level start with a kill limit of 1, plus the minion wave the init script
		// creates.
		campaign.mSpawnOnLevelStart = true;		//has to be set for Allosaurus King because it is driven by the fight events. not normal spawns
		campaign.mCustomSpawnCount = 1;           //This is important since this is not driven by spawns, just events. 
		campaign.mKillLimit = 1;                  //This is important since this is not driven by spawns, just events. 
		campaign.mCustomRespawnCount = 0;
		
		campaign.mObjectiveDescription = "Destroy the King Allosaurus.";
		campaign.mMissionInitCommand = "CreateAllosaurusMinionWave();";
		campaign.mMissionShutdownCommand = string.Empty;

		if (is_realm_unlock)
		{
			campaign.mOnSuccessCommand = "OnRealmUnlockSuccess();";
		}
		return campaign;
	}
	
	static public CampaignProfile GetWerewolfCampaignLevel(bool is_realm_unlock)
	{
		// The only builder here with a time limit, 180 s; the init and shutdown commands bracket a
		// fire pit script.
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 3, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.Werewolf;
		campaign.mCustomSpawnWave = "CampaignSpawns";
		campaign.mElementTypes.Add(GameManager.eElementType.Lightning);
		campaign.mCreatureSpeedModifier = 2.0f;
		campaign.mTimeLimit = 180.0f;
		int kill_count = ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.Werewolf);
		campaign.mCampaignScale = 3f + Mathf.Min(2, 0.15f * kill_count);
		campaign.mCustomScaleMin = 0.5f;
		campaign.mCustomScaleMax = 0.5f;
		campaign.mCustomSpawnCount = 3;
		campaign.mKillLimit = 3;
		campaign.mCustomRespawnCount = 0;
		
		campaign.mObjectiveDescription = "Destroy 3 Werewolves.  Fire keeps them at bay!";
		campaign.mMissionInitCommand = "InitializeFirePit();";
		campaign.mMissionShutdownCommand = "ShutdownFirePit();";

		if (is_realm_unlock)
		{
			campaign.mOnSuccessCommand = "OnRealmUnlockSuccess();";
		}
		return campaign;
	}

	static public CampaignProfile GetGolemCampaignLevel(bool is_realm_unlock)
	{
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 1, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.Golem;
		campaign.mCustomSpawnWave = "GolemSpawns";
		campaign.mCreatureSpeedModifier = 0.6f;
		int kill_count = ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.Golem);
		campaign.mCampaignScale = 3f + Mathf.Min(2, 0.15f * kill_count);
		campaign.mCustomScaleMin = 0.7f;
		campaign.mCustomScaleMax = 0.7f;
		campaign.mCustomAttackPercent = 1.0f;
		campaign.mCustomSpawnCount = 1;
		campaign.mKillLimit = 1;
		campaign.mCustomRespawnCount = 0;
		
		// The weakness element depends on the realm currently shown in the main menu: Fire on
		// Coastline, Lightning on Snow and Ice elsewhere.
		campaign.mObjectiveDescription = "Destroy the golems!";
		if (MainMenuObject.mCurrentRealm == LevelManager.eRealm.Coastline)
		{
			campaign.mElementTypes.Add(GameManager.eElementType.Fire);
		}
		else if (MainMenuObject.mCurrentRealm == LevelManager.eRealm.Snow)
		{
			campaign.mElementTypes.Add(GameManager.eElementType.Lightning);
		}
		else
		{
			campaign.mElementTypes.Add(GameManager.eElementType.Ice);
		}
		
		if (is_realm_unlock)
		{
			campaign.mOnSuccessCommand = "OnRealmUnlockSuccess();";
		}
		return campaign;
	}
	
	static public CampaignProfile GetVampireBatCampaignLevel(bool is_realm_unlock)
	{
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 2, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.VampireBat;
		campaign.mCustomSpawnWave = "VampireBatSpawns";
		campaign.mElementTypes.Add(GameManager.eElementType.Fire);
		campaign.mCreatureSpeedModifier = 2.0f;
		campaign.mCustomScaleMin = 0.7f;
		campaign.mCustomScaleMax = 0.7f;
		campaign.mCampaignScale = 2f;
		campaign.mCustomSpawnCount = 2;
		campaign.mCustomRespawnCount = 0;
		campaign.mCustomMeteorSpawn = true;

		campaign.mObjectiveDescription = "Destroy 2 Vampire Bats.";

		if (is_realm_unlock)
		{
			campaign.mOnSuccessCommand = "OnRealmUnlockSuccess();";
		}
		return campaign;
	}

	static public CampaignProfile GetDragonCampaignLevel(bool is_realm_unlock)
	{
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 1, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.Dragon;
		campaign.mCustomSpawnWave = "DragonSpawns";
		campaign.mElementTypes.Add(GameManager.eElementType.Fire);
		campaign.mCreatureSpeedModifier = 0.75f;
		int kill_count = ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.Dragon);
		campaign.mCampaignScale = 2.5f + Mathf.Min(2, 0.15f * kill_count);
		campaign.mCustomScaleMin = 1.0f;
		campaign.mCustomScaleMax = 1.0f;
		campaign.mCustomSpawnCount = 1;
		campaign.mKillLimit = 1;
		campaign.mCustomRespawnCount = 0;
		campaign.mSpawnOnLevelStart = true;								//has to be set for Dragon because it is driven by the fight events. not normal spawns
		campaign.mObjectiveDescription = "Destroy the Dragon!";
		campaign.mMissionInitCommand = "InitializeDragonCampaign();";
		campaign.mMissionShutdownCommand = string.Empty;

		// A player who has never killed a Dragon gets 2.5× its listed crystal reward and a
		// Dragon-specific success command instead of the realm-unlock one.
		if (kill_count == 0)
		{
			campaign.mRewardCrystals = (int)(ConquestRoomObject.GetRewardCrystals(campaign.mCreatureType) * 2.5f);
			campaign.mOnSuccessCommand = "OnDragonCampaignSuccess();";
		}
		return campaign;
	}
	
	static public CampaignProfile GetGargoyleCampaignLevel(bool is_realm_unlock)
	{
		CampaignProfile campaign = new CampaignProfile(CampaignManager.eMissionType.Campaign, 2, -1, 1.0f);
		
		campaign.mCreatureType = GameManager.eCreatureType.Gargoyle;
		campaign.mCustomSpawnWave = "GargoyleSpawns";
		campaign.mElementTypes.Add(GameManager.eElementType.Fire);
		campaign.mCreatureSpeedModifier = 1.5f;
		int kill_count = ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.Gargoyle);
		campaign.mCampaignScale = 3f + Mathf.Min(2, 0.15f * kill_count);
		// The fixed value replaces the kill-scaled one on the line above, so Gargoyle scale does
		// not grow with kills.
		campaign.mCampaignScale = 3f;	//Special case, no testing done to see what better numbers are yet
		campaign.mCustomScaleMin = 0.6f;
		campaign.mCustomScaleMax = 0.6f;
		campaign.mCustomSpawnCount = 2;
		campaign.mCustomRespawnCount = 0;
		campaign.mSpawnOnLevelStart = true;								//has to be set for Gargooiles because it is driven by the fight events. not normal spawns
		campaign.mObjectiveDescription = "Destroy 2 Gargoyles.";
		
		if (is_realm_unlock)
		{
			campaign.mOnSuccessCommand = "OnRealmUnlockSuccess();";
		}
		return campaign;
	}
	
	/// <summary>
	/// Converts a campaign scale into a multiplier on spawn counts. Above 1 it is the reciprocal,
	/// so 2.5 gives 0.4. At 1 or below it is 1 / (1 − (1 − s)²), so 0.4 gives 1 / 0.64 = 1.5625 and
	/// 1.0 gives 1. GetNextCampaignLevel uses the same formula for its displayed counts.
	/// </summary>
	static public float CalculateUnitCountScale (float campaign_scale)
	{
		//scale the number of units to spawn based on the campaign_scale
		float unscaled_unit_count = 1.0f; 
		
		if (campaign_scale > 1.0f)
		{
			unscaled_unit_count = 1.0f / campaign_scale;
		}
		else
		{   
			unscaled_unit_count = 1 / (1f - ((1.0f - campaign_scale) * (1f - campaign_scale)));
		}		
		return unscaled_unit_count;
	}

	/// <summary>
	/// Runs the init command, sizes and registers one spawn wave per element, applies the kill,
	/// survival and time settings, then derives creature speed. It writes resolved scale values
	/// back into the profile, so the caller's object is changed.
	/// </summary>
	static public void ExecuteCampaignProfile(CampaignProfile campaign)
	{
		//initializes the mission
		if (campaign.mMissionInitCommand != string.Empty)
        {
            ScriptInterface.ExecCommand(campaign.mMissionInitCommand);
        }

		int mastery_handicap = 0;
		int total_spell_count = CampaignManager.GetCampaignSpellCount(campaign, out mastery_handicap);
		
		//create a couple of groups of spiders
		int spawn_count = 2;
		// Default of 2 spawns and no respawn. A custom count replaces both, and a single-element
		// mission gets 3 spawns and 1 respawn.
		int respawn_limit = 0;
		if (campaign.mCustomSpawnCount > 0)
		{
			spawn_count = campaign.mCustomSpawnCount;
			respawn_limit = campaign.mCustomRespawnCount;
		}
		else if (total_spell_count == 1)
		{
			spawn_count = 3;
			respawn_limit = 1;
		}

		//scale the number of units to spawn based on the campaign_scale
		float unscaled_unit_count = 1.0f; 
		
		// Custom spawn counts are exempt. Example: one element at scale 0.4 gives 3 × 1.5625 =
		// 4.69, truncated to 4 spawns, and 1 × 1.5625 truncated to 1 respawn.
		if (campaign.mCampaignScale != 1.0f && campaign.mCustomSpawnCount <= 0)
		{
			unscaled_unit_count = CampaignManager.CalculateUnitCountScale (campaign.mCampaignScale);
			spawn_count = (int)(spawn_count * unscaled_unit_count);
			respawn_limit = (int)(respawn_limit * unscaled_unit_count);
		}
		
		string spawn_wave; 
		// Priority: the profile's own set, then the mission type's set if SpawnWaveManager has it,
		// then "CampaignSpawns". The same name is later used to measure approach distance.
		if (campaign.mCustomSpawnWave != null && campaign.mCustomSpawnWave != string.Empty)
		{
		    spawn_wave =  campaign.mCustomSpawnWave;
		}
		else if (campaign.mMissionType == CampaignManager.eMissionType.Challenge && SpawnWaveManager.FindSpawnPointSet("ChallengeSpawns") != null)
		{
		    spawn_wave = "ChallengeSpawns";
		}
		else if (campaign.mMissionType == CampaignManager.eMissionType.Survival && SpawnWaveManager.FindSpawnPointSet("SurvivalSpawns") != null)
		{
			spawn_wave = "SurvivalSpawns";
		}
		else
		{
		    spawn_wave = "CampaignSpawns";   
		}

		foreach (GameManager.eElementType element in campaign.mElementTypes)
		{
			GameManager.eElementType target_element = GameManager.GetTargetElementType(element);
				    
			string creature_type = campaign.mCreatureType.ToString();
			    
			// Wave names are keyed by the target element, so each wave gets its own name only
			// while the listed elements map to distinct targets.
			string wave_name = "spawn_wave_" + target_element.ToString();    
			SpawnWaveManager.AddSpawnWave(wave_name, creature_type, target_element.ToString(), spawn_wave, spawn_count, respawn_limit, 100, string.Empty);
			
			float scale_min = campaign.mCustomScaleMin > 0 ? campaign.mCustomScaleMin : 1.0f;
			float scale_max = campaign.mCustomScaleMax > 0 ? campaign.mCustomScaleMax : 1.0f;
			// The default attack percent is player level / 3, capped at 1, so level 2 gives about
			// 0.67; without Ice Lance it is then capped at 0.5.
			float attack_percent = campaign.mCustomAttackPercent >= 0 ? campaign.mCustomAttackPercent : Mathf.Min(1.0f, LevelManager.PlayerLevel / 3.0f);

		    //if they don't have Ice Lance, keep the challenge down for early users
		    ProjectileManager.ProjectileStats prostype_stats = ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.IceLance];	
		    ProfileManager.SpellProfile spell_profile = ProfileManager.GetSpellProfile(prostype_stats);
		    bool has_ice_lance = spell_profile.mSpellUnlocked > 0;
		    if (!has_ice_lance)
		    {
		        attack_percent = Mathf.Min(0.5f, attack_percent);
		    }
		    
		    // Challenges with no size set get smaller creatures than the 1.0 default.
		    if (campaign.mCustomScaleMin <= 0 && campaign.mMissionType == CampaignManager.eMissionType.Challenge)
			{
				scale_min = 0.25f;
                scale_max = 0.45f;
			}
		    campaign.mCustomScaleMin = scale_min;
		    campaign.mCustomScaleMax = scale_max;
		    
		    // Comes after the Ice Lance cap, so unset challenge attack percents end at 0.2 either
		    // way.
		    if (campaign.mCustomAttackPercent < 0 && campaign.mMissionType == CampaignManager.eMissionType.Challenge)
			{
                attack_percent = 0.2f;
			}

			SpawnWaveManager.SetSpawnWaveDetails(wave_name, scale_min, scale_max, attack_percent, campaign.mCampaignScale, campaign.mCustomMeteorSpawn, false);
			SpawnWaveManager.ActivateSpawnWave(wave_name, campaign.mSpawnOnLevelStart);		
		}
		
		if (campaign.mKillLimit > 0)
		{
		    SpawnWaveManager.TotalKillLimit(campaign.mKillLimit);
		}

		if (campaign.mMissionType == CampaignManager.eMissionType.Survival)
		{
			SpawnWaveManager.SetSurvivalLevel();
		}
		
		if (campaign.mTimeLimit > 0)
		{
		    SpawnWaveManager.TimeLimit(campaign.mTimeLimit);
		}
		
		//set the creature approach speed for the level
		float creature_modifier = campaign.mCreatureSpeedModifier;
		// Missions scaled below 1 also speed creatures up by the same factor as spawn counts: at
		// scale 0.4 speed is multiplied by 1.5625.
		if (campaign.mCampaignScale < 1.0f)
		{
			float quadruple_effect = 1 / (1f - ((1.0f - campaign.mCampaignScale) * (1f - campaign.mCampaignScale)));
			creature_modifier = campaign.mCreatureSpeedModifier * quadruple_effect;
		}   

        float global_speed_multiple = 1.0f;
        // Speed tuning applies only to Campaign missions at scale 1 or below. A debug percentage
        // wins, so 30 gives 0.7. Otherwise the spell count and mastery handicap pick a multiplier,
        // and spell counts other than 2 or 3 keep 1.0.
        if (campaign.mMissionType == CampaignManager.eMissionType.Campaign && campaign.mCampaignScale <= 1)
        {
            if (SplashObject.mDebugEnabled && SplashObject.mDebugSpeedScalar > 0)
            {
                global_speed_multiple = 1.0f - (float)SplashObject.mDebugSpeedScalar / 100.0f;
            }
            else 
            {
                // Example: two elements with one at mastery 4 and one at 7 give a handicap of 1,
                // so speed is multiplied by 0.55.
                if (total_spell_count == 2)
                {
                    switch (mastery_handicap)
                    {
                        case 0:  //use of primary element into one secondary
                            global_speed_multiple = 0.6f;
                            break;
                        case 1:  //use of primary and one (any) secondary
                            global_speed_multiple = 0.55f;
                            break;
                        case 2:      //use of primary and two secondaries
                            global_speed_multiple = 0.5f;
                            break;
                        case 3:
                        default:     //everything else
                            global_speed_multiple = 0.7f;
                            break;
                    }
                }
                else if (total_spell_count == 3) //some campaign double-mixes of things far below mastery
                {
                    switch (mastery_handicap)
                    {
                        case 0:
                            global_speed_multiple = 0.7f;
                            break;
                        case 1:
                            global_speed_multiple = 0.6f;
                            break;
                        case 2:
                            global_speed_multiple = 0.6f;
                            break;
                        case 3:
                        default:
                            global_speed_multiple = 0.4f;
                            break;
                    }
                }
            }
        
            // A negative mission average slows creatures further by 1.5% per point: −10 multiplies
            // by 0.85.
            int mission_average = ProfileManager.PlayerProfile.GetMissionAverage();
			if (mission_average < 0)
			{
				float average_factor = 1.0f + (0.015f * mission_average);
				global_speed_multiple *= average_factor;
			}

            creature_modifier *= global_speed_multiple;
        }
		// Dividing the base times by the modifier turns a faster modifier into a shorter approach.
		SetCreatureApproachTime(campaign.mMissionType, campaign.mCreatureType, CampaignManager.kCreatureApproachMinTime / creature_modifier, CampaignManager.kCreatureApproachMaxTime / creature_modifier, spawn_wave);
		
		// Copied to the game manager so that spawning at level start follows the profile.
		GameManager.Instance.mSpawnOnLevelStart = campaign.mSpawnOnLevelStart;
	}
	
	/// <summary>
	/// Sets walk speed so creatures cover the average avatar-to-spawn-point distance in max
	/// seconds: an average of 64 over a max of 32 gives a rate of 2. An unknown spawn set changes
	/// nothing, and an empty set yields a rate of 0.
	/// </summary>
	static public void SetCreatureApproachTime(CampaignManager.eMissionType mission_type, GameManager.eCreatureType creature_type, float min, float max, string spawn_set)
	{
		if (SpawnWaveManager.mSpawnPointSets.ContainsKey(spawn_set))
		{
			Vector3 avatar_pos = MainGameCamera.AvatarGetPosition();
			List<Vector3> set = SpawnWaveManager.mSpawnPointSets[spawn_set];
			
			float set_distance = 0;
			foreach (Vector3 spawn_point in set)
			{
				float distance = (avatar_pos - spawn_point).magnitude;
				set_distance += distance;
			}
			set_distance = set_distance / (set.Count > 0 ? set.Count : 1);
			float approach_rate = set_distance / max;
			
			//slightly increase the time between spawns to create a healthier number of creatures on screen as the player's rank increases
			float spawn_rate_scalar = mission_type == CampaignManager.eMissionType.Challenge ? 1.01f : 1.02f;
			float kill_rate_scalar = mission_type == CampaignManager.eMissionType.Challenge ? 1.25f : 1.5f;
			GameObjectCreature.SetCreatureWalkSpeed(creature_type, approach_rate, spawn_rate_scalar, approach_rate * kill_rate_scalar); 
		}
	}

    /// <summary>
    /// Exposed to scripts by name; realm-unlock profiles store "OnRealmUnlockSuccess();" as their
    /// success command.
    /// </summary>
    [ScriptFunction("OnRealmUnlockSuccess")]
    static public void OnRealmUnlockSuccess()
    {
        ProfileManager.PlayerProfile player = ProfileManager.GetCurrentProfile();
        // Advances exactly one realm past the stored count, which matches how
        // GetRealmUnlockCampaign selects only the unlock for realm count + 1.
        int realm_level = ProfileManager.PlayerProfile.GetRealmUnlocked() + 1;  //you are unlocking the next realm
        player.SetRealmlUnlocked(realm_level);
        
        string realm_name = LevelManager.GetRealmDisplayName((LevelManager.eRealm)realm_level);
        GameManager.AddAnnouncement(GameManager.eAnnounceType.LevelUp, "New Portal!", string.Format("Enter the portal to explore the {0}.", realm_name));
    }
    
	/// <summary>
	/// Picks a creature from a pool. In debug mode the pool entry matching the selected creature
	/// becomes the preferred type, and a non-null preferred type is returned without checking
	/// eligibility. Otherwise entries pass the realm mission gate, the first eligible creature with
	/// no kills is returned at once, a creature just played is dropped when more than two are
	/// eligible, and a weighted roll picks from the rest. An empty eligible list gives null.
	/// </summary>
	static public MissionCreatureType GetMissionCreature(MissionCreatureType preferred_type, List<MissionCreatureType> potentials)
	{
	    if (SplashObject.mDebugCreaturesUnlocked)
	    {
	        foreach (MissionCreatureType creature in potentials)
	        {
				if (creature.mType == ConquestRoomObject.mCreatureType)
	            {
	                preferred_type = creature;
	                break;
	            }
	        }
	    }
		
		if (preferred_type != null)
		{
			return preferred_type;
		}
		
		//adding someone to potentials means they are still in the pool of possible ones
		//so figure out how many we have and weigh the return chances for each creature type
		List<MissionCreatureType> final_potentials = new List<MissionCreatureType>();
		foreach (MissionCreatureType potential in potentials)
		{
			if (ProfileManager.GetRealmMissionCount(MainMenuObject.mCurrentRealm) >= potential.mRealmMissionCount)
			{
				final_potentials.Add(potential);
				
				//If the player has not met this creature, let's make it the next challenge by default
				if (ProfileManager.PlayerProfile.GetKillCount(potential.mType) == 0)
				{
				    return potential;
				}
			}
		}
		
		if (final_potentials.Count == 0)
		{
			return null;
		}
        
        MissionCreatureType last_mission_type = null;
        // With two or fewer eligible creatures, repetition is allowed so the pool does not shrink
        // to one.
        if (final_potentials.Count > 2)
        {
            ProfileManager.PlayerProfile player = ProfileManager.GetCurrentProfile();
            int current_mission_count = player.GetNextMissionNumber();
            foreach (MissionCreatureType potential in final_potentials)
            {
                // The next mission number minus the creature's last mission is at most 1 when that
                // creature was used in the latest mission; only the first such entry is removed.
                if (current_mission_count - player.GetLastMission(potential.mType) <= 1)
                {
                    last_mission_type = potential;
                    break;
                }
            }
        }
        
        if (last_mission_type != null)
        {
            final_potentials.Remove(last_mission_type);
        }

		float total_chance = 0;
		foreach (MissionCreatureType potential in final_potentials)
		{
			total_chance += potential.mPercent;
		}
		
		// Weighted roll: the roll is reduced by each weight until it fits. With weights 1, 1 and 2
		// and a roll of 2.5, it goes 2.5 → 1.5 → 0.5 and the third entry is chosen.
		float chance = UnityEngine.Random.Range(0.0f, total_chance);
		foreach (MissionCreatureType potential in final_potentials)
		{
			if (chance <= potential.mPercent)
			{
				return potential;
			}
			else
			{
				chance -= potential.mPercent;
				total_chance -= chance;
			}
		}

		// Reached only if the roll exceeds every remaining weight; falls back to the first
		// eligible entry.
		return final_potentials[0];
	}
    

	/// <summary>
	/// Matches the name against the enum names exactly and case-sensitively. Unlike the pool
	/// registrations, an unmatched name is still stored as creature None; the scale becomes the
	/// tutorial size.
	/// </summary>
	[ScriptFunction("SetTutorialCreature")]
	static public void SetTutorialCreature(string type, float scale, string spawn_set)
	{
		GameManager.eCreatureType creature_type = GameManager.eCreatureType.None;
		for (GameManager.eCreatureType check = GameManager.eCreatureType.None; check < GameManager.eCreatureType.Count; check++)
		{
			if (check.ToString() == type)
			{
				creature_type = check;
				break;
			}
		}
		mTutorialCreatureType = new MissionCreatureType(creature_type, 0, 1.0f, scale, -1.0f, 1.0f, spawn_set);
		
		GameManager.LoadPriorityCreature(creature_type, GameManager.eElementType.None, false);
	}
	
	/// <summary>
	/// Unknown names are ignored. Each call appends an entry with weight 1.0, so registering a
	/// creature twice doubles its chance in GetMissionCreature.
	/// </summary>
	[ScriptFunction("AddCampaignCreatures")]
	static public void AddCampaignCreatures(string type, int min_mission_count, float physical_scale, float campaign_scale, string spawn_set, bool meteor_spawn)
	{
		GameManager.eCreatureType creature_type = GameManager.eCreatureType.None;
		for (GameManager.eCreatureType check = GameManager.eCreatureType.None; check < GameManager.eCreatureType.Count; check++)
		{
			if (check.ToString() == type)
			{
				creature_type = check;
				break;
			}
		}
		
		if (creature_type != GameManager.eCreatureType.None)
		{
			mCampaignCreatureTypes.Add(new MissionCreatureType(creature_type, min_mission_count, 1.0f, physical_scale, -1.0f, campaign_scale, spawn_set, meteor_spawn));
			GameManager.LoadPriorityCreature(creature_type, GameManager.eElementType.None, false);
		}
	}
	
	/// <summary>
	/// The percent becomes the weight for GetMissionCreature, and the speed and size become the
	/// challenge's speed and ±20% size base.
	/// </summary>
	[ScriptFunction("AddChallengeCreatures")]
	static public void AddChallengeCreatures(string type, int min_mission_count, float percent, float scale, float speed, float campaign_scale, string spawn_set)
	{
		GameManager.eCreatureType creature_type = GameManager.eCreatureType.None;
		for (GameManager.eCreatureType check = GameManager.eCreatureType.None; check < GameManager.eCreatureType.Count; check++)
		{
			if (check.ToString() == type)
			{
				creature_type = check;
				break;
			}
		}
		
		if (creature_type != GameManager.eCreatureType.None)
		{
			mChallengeCreatureTypes.Add(new MissionCreatureType(creature_type, min_mission_count, percent, scale, speed, campaign_scale, spawn_set));
			GameManager.LoadPriorityCreature(creature_type, GameManager.eElementType.None, false);
		}
	}
	
	/// <summary>
	/// realm_unlock is the realm count this creature's mission unlocks, and realm_availalble is the
	/// realm count from which it recurs as a boss. The mission gate is fixed at 1.
	/// </summary>
	[ScriptFunction("AddRealmUnlockCreatures")]
	static public void AddRealmUnlockCreatures(string type, float physical_scale, float campaign_scale, int realm_unlock, int realm_availalble)
	{
		GameManager.eCreatureType creature_type = GameManager.eCreatureType.None;
		for (GameManager.eCreatureType check = GameManager.eCreatureType.None; check < GameManager.eCreatureType.Count; check++)
		{
			if (check.ToString() == type)
			{
				creature_type = check;
				break;
			}
		}
		
		if (creature_type != GameManager.eCreatureType.None)
		{
			MissionCreatureType mission_creature_type = new MissionCreatureType(creature_type, 1, 1.0f, physical_scale, 1.0f, campaign_scale);
			mission_creature_type.mRealmUnlock = realm_unlock;
			mission_creature_type.mRealmAvailable = realm_availalble;

			mRealmUnlockCreatureTypes.Add(mission_creature_type);
			GameManager.LoadPriorityCreature(creature_type, GameManager.eElementType.None, false);
		}
	}
	
	/// <summary>
	/// Needs enough missions in the previous realm (unlock level − 1), 25 or 15 for Lava, and every
	/// element's mastery at or above that realm's threshold. Levels outside 1..6 count 0 missions
	/// and fail. Example: level 2 needs Ice 7.0, Lightning 6.5 and Fire 6.05.
	/// </summary>
	static public bool HasRealmUnlockRequirements(int unlock_level)
	{
		float ice_mastery = GetMasteryLevel(GameManager.eElementType.Ice);
		float lightning_mastery = GetMasteryLevel(GameManager.eElementType.Lightning);
		float fire_mastery = GetMasteryLevel(GameManager.eElementType.Fire);

		//check minimum mission count for a realm
		int mission_count = unlock_level > 0 && unlock_level <= 6 ? ProfileManager.GetRealmMissionCount((LevelManager.eRealm)(unlock_level - 1)) : 0;
		int min_mission_count = unlock_level == (int)LevelManager.eRealm.Lava ? kLavaUnlockMinMissionCount : kRealmUnlockMinMissionCount;
		if (mission_count < min_mission_count)
		{
			return false;
		}
		
		// Clamping keeps the index within the seven-entry threshold tables.
		unlock_level = Mathf.Max(0, Mathf.Min(6, unlock_level));
		bool has_unlock_requirements = ice_mastery >= CampaignManager.mRealmUnlockIce[unlock_level] &&
			lightning_mastery >= CampaignManager.mRealmUnlockLightning[unlock_level] &&
				fire_mastery >= CampaignManager.mRealmUnlockFire[unlock_level];
		return has_unlock_requirements;
	}

	static public bool HasRealmBossRequirements(int realm_level)
	{
		float ice_mastery = GetMasteryLevel(GameManager.eElementType.Ice);
		float lightning_mastery = GetMasteryLevel(GameManager.eElementType.Lightning);
		float fire_mastery = GetMasteryLevel(GameManager.eElementType.Fire);

		// Boss mastery gates per realm; Void needs nothing, and any realm not listed returns
		// false.
		switch ((LevelManager.eRealm)realm_level)
		{
		case LevelManager.eRealm.Coastline:
			return ice_mastery >= 4.5f && lightning_mastery >= 2.2f;
		case LevelManager.eRealm.Plains:
			return lightning_mastery >= 4.5f && fire_mastery >= 2.2f;
		case LevelManager.eRealm.Highlands:
			return ice_mastery >= 8.1f && fire_mastery >= 4.5f;
		case LevelManager.eRealm.Snow:
			return lightning_mastery >= 8.1f;
		case LevelManager.eRealm.Lava:
			return fire_mastery >= 8.1f;
		case LevelManager.eRealm.Void:
			return true;
		default:
			return false;
		}
	}

	static public bool HasRealmDPSRequirements(LevelManager.eRealm realm)
	{
		return true;
	}

	/// <summary>
	/// Returns progress toward the next realm unlock as a fraction. Each element's XP between this
	/// realm's threshold and the next is scaled to 0..1 (capped at 1, negative below the start),
	/// then weighted by that element's share of the total XP span. The result is mixed 75/25 with
	/// the mission-count fraction.
	/// </summary>
	static public float CalculateRealmLevel(LevelManager.eRealm realm, bool relative_progress)
	{
		float ice_mastery = GetMasteryLevel(GameManager.eElementType.Ice);
		float lightning_mastery = GetMasteryLevel(GameManager.eElementType.Lightning);
		float fire_mastery = GetMasteryLevel(GameManager.eElementType.Fire);

		float ice_unlock_xp_start = LevelManager.ElementMasteryToXP(CampaignManager.mRealmUnlockIce[(int)realm]);
		float ice_unlock_xp_end = LevelManager.ElementMasteryToXP(CampaignManager.mRealmUnlockIce[(int)realm + 1]);
		float ice_unlock_xp_pool = ice_unlock_xp_end - ice_unlock_xp_start;
		float ice_player_xp = LevelManager.ElementMasteryToXP(ice_mastery);

		float lightning_unlock_xp_start = LevelManager.ElementMasteryToXP(CampaignManager.mRealmUnlockLightning[(int)realm]);
		float lightning_unlock_xp_end = LevelManager.ElementMasteryToXP(CampaignManager.mRealmUnlockLightning[(int)realm + 1]);
		float lightning_unlock_xp_pool = lightning_unlock_xp_end - lightning_unlock_xp_start;
		float lightning_player_xp = LevelManager.ElementMasteryToXP(lightning_mastery);

		float fire_unlock_xp_start = LevelManager.ElementMasteryToXP(CampaignManager.mRealmUnlockFire[(int)realm]);
		float fire_unlock_xp_end = LevelManager.ElementMasteryToXP(CampaignManager.mRealmUnlockFire[(int)realm + 1]);
		float fire_unlock_xp_pool = fire_unlock_xp_end - fire_unlock_xp_start;
		float fire_player_xp = LevelManager.ElementMasteryToXP(fire_mastery);
		
		float ice_frac = Mathf.Min(1, ice_unlock_xp_pool > 0 ? (ice_player_xp - ice_unlock_xp_start) / ice_unlock_xp_pool : 1);
		float lightning_frac = Mathf.Min(1, lightning_unlock_xp_pool > 0 ? (lightning_player_xp - lightning_unlock_xp_start) / lightning_unlock_xp_pool : 1);
		float fire_frac = Mathf.Min(1, fire_unlock_xp_pool > 0 ? (fire_player_xp - fire_unlock_xp_start) / fire_unlock_xp_pool : 1);

		float total_pool = ice_unlock_xp_pool + lightning_unlock_xp_pool + fire_unlock_xp_pool;
		float realm_level = (ice_frac * (ice_unlock_xp_pool / total_pool)) + (lightning_frac * (lightning_unlock_xp_pool /total_pool)) + (fire_frac * (fire_unlock_xp_pool / total_pool));

		//include mission count to prevent leaks in mastery
		int min_mission_count = realm + 1 == LevelManager.eRealm.Lava ? kLavaUnlockMinMissionCount : kRealmUnlockMinMissionCount;
		float mission_count = ProfileManager.GetRealmMissionCount(realm);
		// mission_count is a float, so the division keeps fractions: 10 of 25 missions gives 0.4,
		// and 0.5 mastery progress then yields 0.375 + 0.1 = 0.475.
		float mission_frac = Mathf.Min(1, mission_count / min_mission_count);
		realm_level = 0.75f * realm_level + 0.25f * mission_frac;


		if (relative_progress)
		{
			float initial_realm_progress = ProfileManager.PlayerProfile.GetRealmInitialProgress(realm);
			float max_realm_progress = 1.0f - initial_realm_progress;
			// Rescales from the progress recorded when the realm was entered: an initial 0.2 and a
			// current 0.6 give 0.4 / 0.8 = 0.5.
			realm_level = (realm_level - initial_realm_progress) / max_realm_progress;
		}

		return realm_level;
	}
}
