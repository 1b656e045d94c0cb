/*
 * Keeps one static current PlayerProfile and sends all gameplay reads and writes of player
 * progress, currency, crystals, spells, tags and options through it. Most mutators return quietly
 * when no profile is loaded, change a field, and then call SaveCurrentProfile. SaveCurrentProfile
 * writes the whole profile to SecurityPlayerPrefs and then flushes it. The data forms a tree: a
 * PlayerProfile holds one ElementProfile per element, each ElementProfile holds a SpellProfile per
 * spell, and each SpellProfile holds an UpgradeProfile per upgrade. Every node's
 * SerializeProfile(read) either loads or stores its fields under keys that chain the parent key
 * with " | ". Initialize must run before any PlayerProfile is built, because the constructor and
 * the loader walk mMasterTagList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProfileManager
{

  // profile system values
  public static List<string> mMasterTagList;
  public static bool mInitialized = false;

  // our current profile
  private static PlayerProfile mCurrentProfile = null;

  // initialize our profile class
  public static void Initialize()
  {
    if (mInitialized)
      return;

    // populate our tag list
    mMasterTagList = new List<string>();
    // The loop runs from None up to, but not including, Count, so None gets tags too. Each
    // creature type adds three names; for a type named X these are "kill_count_X",
    // "survival_score_X" and "last_mission_X". They must match the strings that the kill, score
    // and mission helpers build exactly, or those values are never reloaded.
    for (GameManager.eCreatureType creature_type = GameManager.eCreatureType.None; creature_type < GameManager.eCreatureType.Count; creature_type++)
    {
      string kill_count_tag = "kill_count_" + creature_type.ToString();
      mMasterTagList.Add(kill_count_tag);

      string survival_score_tag = "survival_score_" + creature_type.ToString();
      mMasterTagList.Add(survival_score_tag);

      string last_mission_tag = "last_mission_" + creature_type.ToString();
      mMasterTagList.Add(last_mission_tag);
    }
    // Realms start at Cave and stop before Count. Each realm gets three names: mission count,
    // visited flag and initial progress.
    for (LevelManager.eRealm realm = LevelManager.eRealm.Cave; realm < LevelManager.eRealm.Count; realm++)
    {
      string realm_missions_tag = "realm_missions_" + realm.ToString();
      mMasterTagList.Add(realm_missions_tag);

      string realm_visited_tag = "realm_visited_" + realm.ToString();
      mMasterTagList.Add(realm_visited_tag);

      string realm_initial_tag = "realm_initial_progress_" + realm.ToString();
      mMasterTagList.Add(realm_initial_tag);
    }

    // load the last saved profile
    if (!SplashObject.mDebugEnabled)
    {
      string last_name = SecurityPlayerPrefs.GetString("LastPlayerProfile", "<none>");
      if (last_name != null && last_name.Trim() != String.Empty)
      {
        // Passing false stores the name again as LastPlayerProfile.
        LoadPlayerProfile(last_name, false);
      }
    }
  }

  // get element profile data
  public static ElementProfile GetElementProfile(GameManager.eElementType element_type)
  {
    // Returns the live ElementProfile, not a copy. Changes made through it are persisted only by
    // the next SaveCurrentProfile.
    if (mCurrentProfile == null)
      return null;

    if (!mCurrentProfile.mElementList.ContainsKey(element_type))
      return null;

    ElementProfile profile = mCurrentProfile.mElementList[element_type];
    return profile;
  }

  // add element xp
  public static void AddElementXP(GameManager.eElementType element_type, float xp)
  {
    if (mCurrentProfile == null)
      return;

    if (!mCurrentProfile.mElementList.ContainsKey(element_type))
      return;

    ElementProfile profile = mCurrentProfile.mElementList[element_type];
    // XP is neither clamped nor capped, so a negative amount lowers it.
    profile.mElementXP += xp;
    SaveCurrentProfile();
  }

  // add currency
  public static void AddCurrency(float currency)
  {
    if (mCurrentProfile == null)
      return;

    // update our current currency level
    mCurrentProfile.mPlayerCurrency += currency;
    // The balance is clamped at zero, so an overdraft is dropped. For example, 30 plus -50 gives
    // -20, which is stored as 0.
    if (mCurrentProfile.mPlayerCurrency < 0)
      mCurrentProfile.mPlayerCurrency = 0;

    SaveCurrentProfile();
  }

  // get the current currency
  public static int GetCurrency()
  {
    if (mCurrentProfile == null)
      return 0;

    // The float balance is truncated, so 12.9 reads as 12.
    return (int)mCurrentProfile.mPlayerCurrency;
  }

  // add more crystals!
  public static void AddCrystals(int crystals, PlayerProfile.eTransactionType transaction_type)
  {
    if (mCurrentProfile == null)
      return;

    // update our transaction stats
    mCurrentProfile.mPlayerCrystals += crystals;
    // Only the balance is clamped; the stat below adds the raw amount. For example, with 5
    // crystals and -8 of type Use, the balance becomes 0 and mStatsCrystalsUsed drops by 8.
    if (mCurrentProfile.mPlayerCrystals < 0)
      mCurrentProfile.mPlayerCrystals = 0;

    // None and Count have no case, so they change the balance without touching any stat.
    switch (transaction_type)
    {
      case PlayerProfile.eTransactionType.Campaign:
        mCurrentProfile.mStatsCrystalsCampaign += crystals;
        break;

      case PlayerProfile.eTransactionType.Use:
        mCurrentProfile.mStatsCrystalsUsed += crystals;
        break;

      case PlayerProfile.eTransactionType.Conquest:
        mCurrentProfile.mStatsCrystalsConquest += crystals;
        break;

      case PlayerProfile.eTransactionType.Purchase:
        mCurrentProfile.mStatsCrystalsPurchased += crystals;
        break;

      case PlayerProfile.eTransactionType.Exchange:
        mCurrentProfile.mStatsCrystalsExchanged += crystals;
        break;

      case PlayerProfile.eTransactionType.Upgrade:
        mCurrentProfile.mStatsCrystalsUpgrade += crystals;
        break;

      case PlayerProfile.eTransactionType.Adjusted:
        mCurrentProfile.mStatsCrystalsAdjusted += crystals;
        break;
    }

    SaveCurrentProfile();
  }

  // get the current crystals
  public static int GetCrystals()
  {
    if (mCurrentProfile == null)
      return 0;

    return mCurrentProfile.mPlayerCrystals;
  }

  // get our tool tips state
  public static bool GetToolTipsIndex(int index)
  {
    // Flags 0 to 63 are packed into two 32-bit ints. An index outside that range reads as false.
    if (index < 0 || index >= 64)
      return false;

    if (mCurrentProfile == null)
      return false;

    // if tool tips disabled, return true
    if (!mCurrentProfile.mOptionsToolTipsEnabled)
      return true;

    if (index >= 0 && index < 32)
    {
      // Index 31 tests 1 << 31, the sign bit. The != 0 test still handles it correctly.
      return ((mCurrentProfile.mToolTipsIndex & (1 << index)) != 0);
    }
    else
    {
      // Indexes 32 to 63 map to bits 0 to 31 of the second int; for example, index 40 tests bit 8
      // of mToolTipsIndex2.
      return ((mCurrentProfile.mToolTipsIndex2 & (1 << (index - 32))) != 0);
    }
  }

  // set the tool tips index
  public static void SetToolTipsIndex(int index)
  {
    if (index < 0 || index >= 64)
      return;

    if (mCurrentProfile == null)
      return;

    if (index >= 0 && index < 32)
    {
      // The & 31 keeps the shift inside 0 to 31. The range check above already guarantees this.
      mCurrentProfile.mToolTipsIndex |= (1 << (index & 31));
    }
    else
    {
      mCurrentProfile.mToolTipsIndex2 |= (1 << ((index - 32) & 31));
    }

    SaveCurrentProfile();
  }

  // clear the tool tips index
  public static void UnsetToolTipsIndex(int index)
  {
    if (index < 0 || index >= 64)
      return;

    if (mCurrentProfile == null)
      return;

    if (index >= 0 && index < 32)
    {
      // The mask clears just the one bit and leaves the other flags as they were.
      mCurrentProfile.mToolTipsIndex &= ~(1 << (index & 31));
    }
    else
    {
      mCurrentProfile.mToolTipsIndex2 &= ~(1 << ((index - 32) & 31));
    }

    SaveCurrentProfile();
  }

  // reset all tool tips
  public static void ResetToolTips()
  {
    // Clears all 64 flags at once.
    if (mCurrentProfile != null)
    {
      mCurrentProfile.mToolTipsIndex = 0;
      mCurrentProfile.mToolTipsIndex2 = 0;
      SaveCurrentProfile();
    }
  }

  // get our spell profile object
  public static SpellProfile GetSpellProfile(ProjectileManager.ProjectileStats spell)
  {
    // Returns null when the spell's element or spell type is not in the profile. ElementProfile
    // only holds spells whose level is above 0, so a level-0 spell always gets null here.
    if (mCurrentProfile == null)
      return null;

    // make sure our element matches
    if (!mCurrentProfile.mElementList.ContainsKey(spell.mElementType))
      return null;

    // make sure our spell type matches
    ElementProfile element_profile = mCurrentProfile.mElementList[spell.mElementType];
    if (!element_profile.mSpellList.ContainsKey(spell.mSpellType))
      return null;

    return element_profile.mSpellList[spell.mSpellType];
  }

  // get our spell upgrade profile object
  public static UpgradeProfile GetSpellUpgradeProfile(ProjectileManager.ProjectileStats spell, ProjectileManager.eSpellUpgradeType upgrade)
  {
    if (mCurrentProfile == null)
      return null;

    // make sure our element matches
    if (!mCurrentProfile.mElementList.ContainsKey(spell.mElementType))
      return null;

    // make sure our spell type matches
    ElementProfile element_profile = mCurrentProfile.mElementList[spell.mElementType];
    if (!element_profile.mSpellList.ContainsKey(spell.mSpellType))
      return null;

    // ensure we've unlocked this spell
    SpellProfile spell_profile = element_profile.mSpellList[spell.mSpellType];
    // An upgrade profile is returned only for a spell the profile has unlocked. The spell and
    // upgrade callers below rely on this to mean both "exists" and "purchased".
    bool spell_acquired = (spell_profile.mSpellUnlocked > 0);
    if (!spell_acquired)
      return null;

    // ensure teh upgrade profile matches
    if (!spell_profile.mSpellUpgradeList.ContainsKey(upgrade))
      return null;

    UpgradeProfile upgrade_profile = spell_profile.mSpellUpgradeList[upgrade];
    return upgrade_profile;
  }

  // see if we've purchased this spell
  public static bool HasAcquiredSpell(ProjectileManager.ProjectileStats spell, ref int player_level_required, ref int mastery_level_required, ref int etherium_required, ref int crystals_required)
  {
    // clear out the defaults
    player_level_required = mastery_level_required = etherium_required = crystals_required = 0;
    // All four outputs are zeroed before any early return, so callers always get defined values.
    if (mCurrentProfile == null)
      return false;

    // make sure our element matches
    if (!mCurrentProfile.mElementList.ContainsKey(spell.mElementType))
      return false;

    // make sure our spell type matches
    ElementProfile element_profile = mCurrentProfile.mElementList[spell.mElementType];
    if (!element_profile.mSpellList.ContainsKey(spell.mSpellType))
      return false;

    // do a special check for lv1 spells, and require that the player be at an elevated level to unlock the spell
    int spell_level = 0;
    SpellProfile spell_profile = element_profile.mSpellList[spell.mSpellType];
    bool spell_acquired = (spell_profile.mSpellUnlocked > 0);
    // Requirements are filled in only while the spell is locked. For an acquired spell,
    // spell_level stays 0 and both level outputs stay 0.
    if (!spell_acquired)
    {
      float dummy_xp = 0.0f, dummy_delta = 0.0f;
      int player_level = LevelManager.GetXPLevel(mCurrentProfile.mPlayerXP, ref dummy_xp, ref dummy_delta, true);
      // Sign convention: a positive value is a level still needed, and a negative value means the
      // requirement is met. For example, with a cost level of 5, a player at level 3 gets 5 and a
      // player at level 7 gets -5.
      player_level_required = (player_level < spell.mCostPlayerLevel) ? spell.mCostPlayerLevel : -spell.mCostPlayerLevel;

      int mastery_level = LevelManager.GetXPLevel(element_profile.mElementXP, ref dummy_xp, ref dummy_delta, false);
      spell_level = LevelManager.MasteryUnlockScale(spell.mSpellLevel);
      // Mastery uses the same sign rule but reports the player's own mastery when it is met. For
      // example, a requirement of 4 with mastery 6 gives -6, not -4.
      mastery_level_required = (mastery_level < spell_level) ? spell_level : -mastery_level;
    }

    // calculate the fee to unlock this spell  if we are lv1
    etherium_required = 0;
    crystals_required = 0;
    // Every call computes the price, acquired or not. Elements ordered before Consumable0 pay
    // etherium from the cost formula, and the consumable elements pay a flat crystal fee instead.
    if ((int)spell.mElementType < (int)GameManager.eElementType.Consumable0)
    {
      etherium_required = (int)LevelManager.CalculateSpellUnlockCost(spell.mCostPlayerLevel, spell_level);
    }
    else if (spell.mElementType == GameManager.eElementType.Consumable0)
    {
      crystals_required = 10;
    }
    else if (spell.mElementType == GameManager.eElementType.Consumable1)
    {
      crystals_required = 20;
    }
    else
    {
      // Every element after Consumable1 falls into this case.
      crystals_required = 30;
    }

    return spell_acquired;
  }

  // see if we're at the max level upgrade
  public static int GetCurrentSpellUpgradeLevel(ProjectileManager.ProjectileStats spell, ProjectileManager.eSpellUpgradeType upgrade, ref bool out_is_max)
  {
    out_is_max = false;

    // get the spell upgrade stats
    ProjectileManager.SpellUpgradeStats spell_upgrade_stats = ProjectileManager.GetSpellUpgradeStats(spell.mSpellType, upgrade);
    // Returns 0 with out_is_max false when the upgrade has no stats, or when the spell or upgrade
    // is not in the profile or the spell is locked.
    if (spell_upgrade_stats == null)
      return 0;

    // make sure this spell has been purchased
    UpgradeProfile upgrade_profile = GetSpellUpgradeProfile(spell, upgrade);
    if (upgrade_profile == null)
      return 0;

    // max at 5 for now
    out_is_max = (upgrade_profile.mUpgradeLevel >= 5);

    return upgrade_profile.mUpgradeLevel;
  }

  // see if the selected spell upgrade is available
  public static bool SpellUpgradeAvailable(ProjectileManager.ProjectileStats spell, ProjectileManager.eSpellUpgradeType upgrade, ref int player_level_required, ref int mastery_level_required, ref int etherium_required, ref int crystals_required)
  {
    // clear out the defaults
    player_level_required = mastery_level_required = etherium_required = crystals_required = 0;

    // get the spell upgrade stats
    ProjectileManager.SpellUpgradeStats spell_upgrade_stats = ProjectileManager.GetSpellUpgradeStats(spell.mSpellType, upgrade);
    if (spell_upgrade_stats == null)
      return false;

    // make sure this spell has been purchased
    UpgradeProfile upgrade_profile = GetSpellUpgradeProfile(spell, upgrade);
    // A null result also covers a missing profile. Past this point mCurrentProfile is non-null and
    // holds this element, so the direct indexer below cannot miss.
    if (upgrade_profile == null)
      return false;

    int upgrade_level = upgrade_profile.mUpgradeLevel;
    // An upgrade already at the cap reports unavailable, and all outputs stay 0.
    if (upgrade_level >= 5)
      return false;

    // get our profile data
    float dummy_xp = 0.0f, dummy_delta = 0.0f;
    int player_level = LevelManager.GetXPLevel(mCurrentProfile.mPlayerXP, ref dummy_xp, ref dummy_delta, true);
    // The next upgrade level is also the required player level, using the positive-pending,
    // negative-met rule. For example, at upgrade level 2 with player level 4, the output is -3.
    player_level_required = (player_level < upgrade_level + 1) ? upgrade_level + 1 : -(upgrade_level + 1);

    ElementProfile element_profile = mCurrentProfile.mElementList[spell.mElementType];
    int mastery_level = LevelManager.GetXPLevel(element_profile.mElementXP, ref dummy_xp, ref dummy_delta, false);
    mastery_level_required = (mastery_level < spell_upgrade_stats.mCostMasteryLevel) ? spell_upgrade_stats.mCostMasteryLevel : -spell_upgrade_stats.mCostMasteryLevel;

    // get the cost in etherium to upgrade
    LevelManager.CalculateSpellUpgradeCost(spell.mSpellLevel, LevelManager.MasteryUnlockScale(spell.mSpellLevel), spell_upgrade_stats.mCostMasteryLevel, upgrade_level + 1, ref etherium_required, ref crystals_required);

    // True only when both level requirements are met (zero or negative).
    bool spell_available = (player_level_required <= 0 && mastery_level_required <= 0);
    return spell_available;
  }

  // purchase a spell upgrade
  public static void PurchaseSpellUpgrade(ProjectileManager.ProjectileStats spell, ProjectileManager.eSpellUpgradeType upgrade)
  {
    // verify that this spell an be upgraded
    UpgradeProfile upgrade_profile = GetSpellUpgradeProfile(spell, upgrade);
    // Only an unlocked spell with this upgrade gets past this check.
    if (upgrade_profile != null)
    {
      // get the spell upgrade stats
      ProjectileManager.SpellUpgradeStats spell_upgrade_stats = ProjectileManager.GetSpellUpgradeStats(spell.mSpellType, upgrade);
      if (spell_upgrade_stats == null)
        return;

      // do the charge thing here
      int upgrade_cost = 0, required_crystals = 0;
      // The price is computed for the next level, before the increment below.
      LevelManager.CalculateSpellUpgradeCost(spell.mSpellLevel, LevelManager.MasteryUnlockScale(spell.mSpellLevel), spell_upgrade_stats.mCostMasteryLevel, upgrade_profile.mUpgradeLevel + 1, ref upgrade_cost, ref required_crystals);

      // verify the costs are available
      if (GetCurrency() < upgrade_cost || GetCrystals() < required_crystals)
        return;

      if (upgrade_cost > 0)
        AddCurrency(-upgrade_cost);

      if (required_crystals > 0)
        AddCrystals(-required_crystals, PlayerProfile.eTransactionType.Upgrade);

      upgrade_profile.mUpgradeLevel++;
      SaveCurrentProfile();
    }
  }

  // unlock a spell profile
  public static void UnlockSpellProfile(ProjectileManager.ProjectileStats spell, int etherium_required, int crystals_required)
  {
    // find our spell profile
    SpellProfile spell_profile = GetSpellProfile(spell);
    if (spell_profile == null)
      return;

    // skip consumables for now
    if (spell.mSpellLevel <= 0)
      return;

    // set this spell profile to unlocked
    spell_profile.mSpellUnlocked = 1;

    // verify the costs are available
    if (GetCurrency() < etherium_required || GetCrystals() < crystals_required)
      return;

    // Each charge goes through AddCurrency or AddCrystals, which clamp at zero and save. Crystals
    // spent here are counted under the Upgrade stat.
    if (etherium_required > 0)
      AddCurrency(-etherium_required);

    if (crystals_required > 0)
      AddCrystals(-crystals_required, PlayerProfile.eTransactionType.Upgrade);
  }

  // add player xp
  public static void AddPlayerXP(float xp)
  {
    if (mCurrentProfile == null)
      return;

    // Player XP is not clamped.
    mCurrentProfile.mPlayerXP += xp;
    SaveCurrentProfile();
  }

  // get the count of campaign missions played per realm
  public static int GetRealmMissionCount(LevelManager.eRealm realm)
  {
    if (mCurrentProfile == null)
      return 0;

    // Passing Count means the highest unlocked realm. For example, with mRealmUnlocked at 2, the
    // count comes from the realm whose value is 2.
    if (realm == LevelManager.eRealm.Count)
      realm = (LevelManager.eRealm)PlayerProfile.GetRealmUnlocked();

    // build our tag string value
    string realm_name = "realm_missions_" + realm.ToString();
    // A tag that is missing reads as 0.
    int realm_count = (int)mCurrentProfile.GetTagValue(realm_name);

    return realm_count;
  }

  // get the flag indicating we visited this combat realm
  public static bool GetRealmHasVisited(LevelManager.eRealm realm)
  {
    if (mCurrentProfile == null)
      return false;

    // build our tag string value
    string realm_name = "realm_visited_" + realm.ToString();
    int realm_count = (int)mCurrentProfile.GetTagValue(realm_name);

    // Any non-zero stored value counts as visited; only this setter writes it, always as 1.
    return (realm_count != 0);
  }

  // set the realm flag
  public static void SetRealmHasVisited(LevelManager.eRealm realm)
  {
    if (mCurrentProfile == null)
      return;

    // build our tag string value
    string realm_name = "realm_visited_" + realm.ToString();
    mCurrentProfile.SetTagValue(realm_name, 1.0f);
    SaveCurrentProfile();
  }

  // get the current profile
  public static PlayerProfile GetCurrentProfile()
  {
    return mCurrentProfile;
  }

  // reset the current profile
  // Function_ResetProfile	Reset Profile	Reset Profile	string name	name of profile to reset
  [ScriptFunction("ResetProfile")]
  public static void ResetProfile(string name)
  {
    // Unlike LoadPlayerProfile, the name is not trimmed. A blank but non-empty name is accepted.
    if (name == null || name == String.Empty)
      return;

    // Replaces the profile in memory with constructor defaults and saves it. The save overwrites
    // every stored key of that name, including all master tags, which start at 0.
    // LastPlayerProfile is not updated.
    mCurrentProfile = new PlayerProfile(name);
    SaveCurrentProfile();
  }

  // load a player profile
  // Function_LoadPlayerProfile	Load Profile 	Load Player Profile
  [ScriptFunction("LoadPlayerProfile")]
  public static void LoadPlayerProfile(string name, bool debug_only = false)
  {
    // Trimming makes names that differ only by surrounding spaces refer to the same stored
    // profile.
    if (name == null || name.Trim() == String.Empty)
      return;

    // check if we're loading the same current profile
    if (mCurrentProfile != null && mCurrentProfile.mName == name.Trim())
      return;

    // create the appropriate profile
    mCurrentProfile = new PlayerProfile(name.Trim());
    // The profile is built with defaults first and then read. Each read passes the current field
    // as its default, so any key that was never saved keeps its constructor value.
    mCurrentProfile.SerializeProfile(true);

    // Debug loads leave the remembered profile name untouched.
    if (!debug_only)
    {
      // save the current profile name
      SecurityPlayerPrefs.SetString("LastPlayerProfile", mCurrentProfile.mName);
    }
  }

  // save the current profile
  // Function_SaveCurrentProfile	Save Current Profile	Save Current Profile
  [ScriptFunction("SaveCurrentProfile")]
  public static void SaveCurrentProfile()
  {
    if (mCurrentProfile != null)
    {
      // fill data into the current profile
      mCurrentProfile.SerializeProfile(false);
      SecurityPlayerPrefs.Save();
    }
  }

  // populate the projectiles from the current profile
  // Function_PopulateProjectilesFromProfile	Populate Projectiles	Populate Projectiles From Profile
  [ScriptFunction("PopulateProjectilesFromProfile")]
  public static void PopulateProjectilesFromProfile()
  {
    if (mCurrentProfile != null)
    {
      // Registers the projectiles of unlocked spells with ProjectileManager; each element handles
      // its own spells.
      mCurrentProfile.PopulateProjectiles();
    }
  }

  // upgrade profile data
  public class UpgradeProfile
  {
    /// <summary>
    /// Upgrade state of one spell; only mUpgradeLevel is persisted.
    /// </summary>
    public ProjectileManager.eProjectileType mSpellType;
    public ProjectileManager.eSpellUpgradeType mUpgradeType;
    public int mUpgradeLevel;

    public UpgradeProfile(ProjectileManager.eProjectileType spell_type, ProjectileManager.eSpellUpgradeType upgrade_type)
    {
      mSpellType = spell_type;
      mUpgradeType = upgrade_type;
      mUpgradeLevel = 0;
    }

    // serialize this object
    public void SerializeProfile(string key, bool read)
    {
      // serialize the basic data
      string upgrade_level_key = key + " | " + mUpgradeType.ToString() + " | UpgradeLevel";
      // Stored under "<profile> | <element> | <spell> | <upgrade> | UpgradeLevel". When reading, a
      // missing key leaves the current level unchanged.
      int upgrade_level = (read) ? SecurityPlayerPrefs.GetInt(upgrade_level_key, mUpgradeLevel) : mUpgradeLevel;
      if (read)
        mUpgradeLevel = upgrade_level;
      else
        SecurityPlayerPrefs.SetInt(upgrade_level_key, upgrade_level);
    }
  }

  // spell profile data
  public class SpellProfile
  {
    public ProjectileManager.eProjectileType mSpellType;
    public string mSpellName;

    // purchase info
    public int mSpellUnlocked;

    // dictionary of upgrades
    public Dictionary<ProjectileManager.eSpellUpgradeType, UpgradeProfile> mSpellUpgradeList;

    public SpellProfile(ProjectileManager.eProjectileType spell_type)
    {
      // set the type to use on profile creation
      mSpellType = spell_type;
      // The display name is just the enum name.
      mSpellName = spell_type.ToString();
      mSpellUnlocked = 0;

      // create our dictionary of upgrades
      mSpellUpgradeList = new Dictionary<ProjectileManager.eSpellUpgradeType, UpgradeProfile>();

      // iterate through our spell upgrade lookup table
      if (ProjectileManager.mSpellUpgradeStats.ContainsKey(spell_type))
      {
        ProjectileManager.SpellUpgradeTable table = ProjectileManager.mSpellUpgradeStats[spell_type];
        foreach (var entry in table.mUpgradeTable.Values)
        {
          UpgradeProfile profile = new UpgradeProfile(spell_type, entry.mSpellUpgradeType);
          // Dictionary.Add throws if the table holds two entries with the same upgrade type.
          mSpellUpgradeList.Add(entry.mSpellUpgradeType, profile);
        }
      }
    }

    // serialize this object
    public void SerializeProfile(string key, bool read)
    {
      // serialize the basic data
      string spell_unlocked_key = key + " | " + mSpellType.ToString() + " | SpellUnlocked";
      // Key form: "<profile> | <element> | <spell> | SpellUnlocked"; a missing key leaves the
      // field as it is.
      int spell_unlocked = (read) ? SecurityPlayerPrefs.GetInt(spell_unlocked_key, mSpellUnlocked) : mSpellUnlocked;
      if (read)
        mSpellUnlocked = spell_unlocked;
      else
        SecurityPlayerPrefs.SetInt(spell_unlocked_key, spell_unlocked);

      // serialize the upgrade dictionary
      string spell_key = key + " | " + mSpellType.ToString();
      // Each upgrade extends the key "<profile> | <element> | <spell>" with its own type.
      foreach (var upgrade_profile in mSpellUpgradeList.Values)
      {
        upgrade_profile.SerializeProfile(spell_key, read);
      }
    }
  }

  // element profile data
  public class ElementProfile
  {
    public GameManager.eElementType mElementType;
    public float mElementXP;

    // dictionary to hold our list of skills
    public Dictionary<ProjectileManager.eProjectileType, SpellProfile> mSpellList;

    public ElementProfile(GameManager.eElementType element_type)
    {
      // set the type to use on profile creation
      mElementType = element_type;
      mElementXP = 0.0f;

      // initialize with our spellset
      mSpellList = new Dictionary<ProjectileManager.eProjectileType, SpellProfile>();
      // Scans every projectile type index. A spell is included only if it is in mProjectileTable,
      // has a level above 0 and belongs to this element. ProjectileManager's tables must already
      // be filled when a profile is built; if the table is empty then, the element gets no spells.
      for (int spell_index = 0; spell_index < (int)ProjectileManager.eProjectileType.Count; spell_index++)
      {
        // see if this spell is part of this element
        if (ProjectileManager.mProjectileTable.ContainsKey((ProjectileManager.eProjectileType)spell_index))
        {
          ProjectileManager.ProjectileStats stats = ProjectileManager.mProjectileTable[(ProjectileManager.eProjectileType)spell_index];
          if (stats.mSpellLevel <= 0 || stats.mElementType != element_type)
            continue;

          // create a spell profile
          SpellProfile profile = new SpellProfile((ProjectileManager.eProjectileType)spell_index);
          mSpellList.Add((ProjectileManager.eProjectileType)spell_index, profile);
        }
      }
    }

    // serialize this object
    public void SerializeProfile(string key, bool read)
    {
      // serialize the basic data
      string element_xp_key = key + " | " + mElementType.ToString() + " | ElementXP";
      // Key form: "<profile> | <element> | ElementXP".
      float element_xp = (read) ? SecurityPlayerPrefs.GetFloat(element_xp_key, mElementXP) : mElementXP;
      if (read)
        mElementXP = element_xp;
      else
        SecurityPlayerPrefs.SetFloat(element_xp_key, element_xp);

      // serialize the spell profiles
      foreach (var spell_profile in mSpellList.Values)
      {
        // The key is "<profile> | <element>"; each SpellProfile appends its own type.
        string spell_key = key + " | " + mElementType.ToString();
        spell_profile.SerializeProfile(spell_key, read);
      }
    }

    // populate the projectile lists from the player profile
    public void PopulateProjectiles()
    {
      // for each spell in our dictionary, generate an appropriate entry by level
      foreach (var spell in mSpellList.Values)
      {
        // look up our projectile
        if (!ProjectileManager.mProjectileTable.ContainsKey(spell.mSpellType))
          continue;

        ProjectileManager.ProjectileStats projectile = ProjectileManager.mProjectileTable[spell.mSpellType];
        // Locked spells and level-0 projectiles are not registered.
        if (projectile.mSpellLevel == 0 || spell.mSpellUnlocked == 0)
          continue;

        // Element types ordered before DamageTypes are added by spell level. Other types are added
        // through AddProjectileType with the fixed arguments shown.
        if (projectile.mElementType < GameManager.eElementType.DamageTypes)
        {
          // The left and right sequences are registered separately, and an empty sequence name is
          // skipped.
          if (projectile.mLeftSequence != String.Empty)
          {
            ProjectileManager.AddProjectileByLevel(projectile.mLeftSequence, spell.mSpellType.ToString(), projectile.mSpellLevel);
          }
          if (projectile.mRightSequence != String.Empty)
          {
            ProjectileManager.AddProjectileByLevel(projectile.mRightSequence, spell.mSpellType.ToString(), projectile.mSpellLevel);
          }
        }
        else
        {
          if (projectile.mLeftSequence != String.Empty)
          {
            ProjectileManager.AddProjectileType(projectile.mLeftSequence, spell.mSpellType.ToString(), 0.0f, 120.0f, 0.0f);
          }
          if (projectile.mRightSequence != String.Empty)
          {
            ProjectileManager.AddProjectileType(projectile.mRightSequence, spell.mSpellType.ToString(), 0.0f, 120.0f, 0.0f);
          }
        }
      }
    }
  }

  // player profile data
  public class PlayerProfile
  {
    public string mName;

    // primary counters
    public float mPlayerXP;
    /// <summary>
    /// Compared against eRealm.Count and cast to eRealm, so it acts as a realm index.
    /// SetRealmlUnlocked only ever raises it.
    /// </summary>
    public int mRealmUnlocked;
    /// <summary>
    /// Realm index. GetCurrentRealm resets out-of-range values to 0.
    /// </summary>
    public int mCurrentRealm;
    /// <summary>
    /// Selects which crystal stat AddCrystals updates. None and Count update no stat.
    /// </summary>
    public enum eTransactionType
    {
      None,
      Campaign,
      Use,
      Conquest,
      Purchase,
      Exchange,
      Upgrade,
      Adjusted,
      Count
    };
    public float mPlayerCurrency;
    public int mPlayerCrystals;
    /// <summary>
    /// A value of zero ticks means no reward has been recorded. GetHoursSinceCrystalReward then
    /// reports 1000 hours.
    /// </summary>
    public DateTime mCrystalRewardTime;
    /// <summary>
    /// Bits 0 to 31 of the tool tip flags. mToolTipsIndex2 holds flags 32 to 63.
    /// </summary>
    public int mToolTipsIndex;
    public int mToolTipsIndex2;
    public int mMissionSuccessCount;
    public int mMissionFailCount;
    /// <summary>
    /// Kept in the range -10 to 0 by UpdateLastMission.
    /// </summary>
    public int mMissionAvgCount;

    // dictionaries for profile info
    public Dictionary<GameManager.eElementType, ElementProfile> mElementList;
    /// <summary>
    /// Float values keyed by tag name. It starts with every master tag at 0, and SetTagValue can
    /// add more names.
    /// </summary>
    public Dictionary<string, float> mTagList;

    // options values
    public float mOptionsMusicVolume;
    public float mOptionsEffectsVolume;
    public bool mOptionsVibrateOn;
    public bool mOptionsCameraLeft;
    public bool mOptionsToolTipsEnabled;
    public int mOptionsGraphicsSetting;

    // transaction stats
    public int mStatsCrystalsUsed;
    public int mStatsCrystalsCampaign;
    public int mStatsCrystalsConquest;
    public int mStatsCrystalsPurchased;
    public int mStatsCrystalsExchanged;
    public int mStatsCrystalsUpgrade;
    public int mStatsCrystalsAdjusted;

    public PlayerProfile(string name)
    {
      mName = name;
      mPlayerXP = 0.0f;

      // initialize the element list
      mElementList = new Dictionary<GameManager.eElementType, ElementProfile>();

      // the realms
      mRealmUnlocked = 0;
      mCurrentRealm = 0;

      // One ElementProfile is made for each element from Ice up to Count, which relies on
      // Ice being the first element.
      for (GameManager.eElementType type = GameManager.eElementType.Ice; type < GameManager.eElementType.Count; type++)
      {
        ElementProfile profile = new ElementProfile(type);
        mElementList.Add(type, profile);
      }

      // our currency levels
      mPlayerCurrency = 100.0f;
      // The starting crystals are also counted as campaign crystals on the line below, so the
      // stats and the balance agree at 10.
      mPlayerCrystals = 10;
      mCrystalRewardTime = new DateTime(0);

      // transaction counters
      mStatsCrystalsUsed = 0;
      mStatsCrystalsCampaign = mPlayerCrystals;
      mStatsCrystalsConquest = 0;
      mStatsCrystalsPurchased = 0;
      mStatsCrystalsExchanged = 0;
      mStatsCrystalsUpgrade = 0;
      mStatsCrystalsAdjusted = 0;

      // tool tip states
      mToolTipsIndex = 0;
      mToolTipsIndex2 = 0;

      // mission levels
      mMissionSuccessCount = 0;
      mMissionAvgCount = 0;


      // our tag list
      mTagList = new Dictionary<string, float>();
      // ProfileManager.Initialize must have built the master list already, or this foreach fails
      // on a null list.
      foreach (string tag in ProfileManager.mMasterTagList)
      {
        mTagList.Add(tag, 0.0f);
      }

      // fill in options defaults
      mOptionsMusicVolume = 0.5f;
      mOptionsEffectsVolume = 0.75f;
      mOptionsVibrateOn = true;
      mOptionsCameraLeft = true;
      mOptionsToolTipsEnabled = true;
      mOptionsGraphicsSetting = 0;
    }

    public void SerializeInt(string field_key, ref int value, bool read)
    {
      // Shared read/write step. On read, a missing key keeps the current value; on write, the
      // value is stored unchanged.
      int int_val = (read) ? SecurityPlayerPrefs.GetInt(field_key, value) : value;
      if (read)
        value = int_val;
      else
        SecurityPlayerPrefs.SetInt(field_key, int_val);
    }

    // serialize the player profile data
    public void SerializeProfile(bool read)
    {
      // serialize the basic data
      string player_xp_key = mName + " | PlayerXP";
      // Each block below repeats one pattern. It reads with the current field as the default, or
      // takes the field as it is, and then assigns it or stores it.
      float player_xp = (read) ? SecurityPlayerPrefs.GetFloat(player_xp_key, mPlayerXP) : mPlayerXP;
      if (read)
        mPlayerXP = player_xp;
      else
        SecurityPlayerPrefs.SetFloat(player_xp_key, player_xp);

      string realm_unlocked_key = mName + " | RealmUnlocked";
      int realm_unlocked = (read) ? SecurityPlayerPrefs.GetInt(realm_unlocked_key, mRealmUnlocked) : mRealmUnlocked;
      if (read)
        mRealmUnlocked = realm_unlocked;
      else
        SecurityPlayerPrefs.SetInt(realm_unlocked_key, realm_unlocked);

      string current_realm_key = mName + " | CurrentRealm";
      int current_realm = (read) ? SecurityPlayerPrefs.GetInt(current_realm_key, mCurrentRealm) : mCurrentRealm;
      if (read)
        mCurrentRealm = current_realm;
      else
        SecurityPlayerPrefs.SetInt(current_realm_key, current_realm);

      string player_currency_key = mName + " | PlayerCurrency";
      float player_currency = (read) ? SecurityPlayerPrefs.GetFloat(player_currency_key, mPlayerCurrency) : mPlayerCurrency;
      if (read)
        mPlayerCurrency = player_currency;
      else
        SecurityPlayerPrefs.SetFloat(player_currency_key, player_currency);

      string player_crystal_key = mName + " | PlayerCrystals";
      int player_crystal = (read) ? SecurityPlayerPrefs.GetInt(player_crystal_key, mPlayerCrystals) : mPlayerCrystals;
      if (read)
        mPlayerCrystals = player_crystal;
      else
        SecurityPlayerPrefs.SetInt(player_crystal_key, player_crystal);

      string player_crystal_time_key = mName + " | PlayerCrystalsTime";
      // The time is stored as DateTime.ToString text and read back with TryParse.
      string player_crystal_time = (read) ? SecurityPlayerPrefs.GetString(player_crystal_time_key, mCrystalRewardTime.ToString()) : mCrystalRewardTime.ToString();
      if (read)
      {
        // Text that does not parse resets the time to zero ticks, which counts as never rewarded.
        if (DateTime.TryParse(player_crystal_time, out mCrystalRewardTime) == false)
        {
          mCrystalRewardTime = new DateTime(0);
        }
      }
      else
        SecurityPlayerPrefs.SetString(player_crystal_time_key, player_crystal_time);

      // serialize the transaction stats
      SerializeInt(mName + " | StatsCrystalsUsed", ref mStatsCrystalsUsed, read);
      SerializeInt(mName + " | StatsCrystalsCampaign", ref mStatsCrystalsCampaign, read);
      SerializeInt(mName + " | StatsCrystalsConquest", ref mStatsCrystalsConquest, read);
      SerializeInt(mName + " | StatsCrystalsPurchased", ref mStatsCrystalsPurchased, read);
      SerializeInt(mName + " | StatsCrystalsExchanged", ref mStatsCrystalsExchanged, read);
      SerializeInt(mName + " | StatsCrystalsUpgrade", ref mStatsCrystalsUpgrade, read);
      SerializeInt(mName + " | StatsCrystalsAdjusted", ref mStatsCrystalsAdjusted, read);

      // save the tool tips
      string tool_tips_key = mName + " | ToolTips";
      int tool_tips_index = (read) ? SecurityPlayerPrefs.GetInt(tool_tips_key, mToolTipsIndex) : mToolTipsIndex;
      if (read)
        mToolTipsIndex = tool_tips_index;
      else
        SecurityPlayerPrefs.SetInt(tool_tips_key, tool_tips_index);

      // save the tool tips
      string tool_tips_key2 = mName + " | ToolTips2";
      int tool_tips_index2 = (read) ? SecurityPlayerPrefs.GetInt(tool_tips_key2, mToolTipsIndex2) : mToolTipsIndex2;
      if (read)
        mToolTipsIndex2 = tool_tips_index2;
      else
        SecurityPlayerPrefs.SetInt(tool_tips_key2, tool_tips_index2);

      // serialize mission info
      string mission_success_key = mName + " | MissionSuccess";
      int mission_success_count = (read) ? SecurityPlayerPrefs.GetInt(mission_success_key, mMissionSuccessCount) : mMissionSuccessCount;
      if (read)
        mMissionSuccessCount = mission_success_count;
      else
        SecurityPlayerPrefs.SetInt(mission_success_key, mission_success_count);

      string mission_avg_key = mName + " | MissionAvg";
      int mission_avg = (read) ? SecurityPlayerPrefs.GetInt(mission_avg_key, mMissionAvgCount) : mMissionAvgCount;
      if (read)
        mMissionAvgCount = mission_avg;
      else
        SecurityPlayerPrefs.SetInt(mission_avg_key, mission_avg);

      // serialize the element list
      foreach (ElementProfile element in mElementList.Values)
      {
        // Each element extends the bare profile name with its own type.
        string element_key = mName;
        element.SerializeProfile(element_key, read);
      }

      // serialize the tag dictionary
      if (read)
      {
        // load all tags from our master list
        foreach (string master_tag in ProfileManager.mMasterTagList)
        {
          // Only master-list names are read back. Extra tags that SetTagValue added are stored on
          // save but not reloaded.
          string tag_key = mName + " | tag | " + master_tag;
          float tag_value = SecurityPlayerPrefs.GetFloat(tag_key, 0.0f);
          // The constructor already seeded these names, but the Add branch still covers any name
          // that is not in mTagList.
          if (mTagList.ContainsKey(master_tag))
          {
            mTagList[master_tag] = tag_value;
          }
          else
          {
            mTagList.Add(master_tag, tag_value);
          }
        }
      }
      else
      {
        // save all tags that are in the profile
        foreach (string tag in mTagList.Keys)
        {
          string tag_key = mName + " | tag | " + tag;
          SecurityPlayerPrefs.SetFloat(tag_key, mTagList[tag]);
        }
      }

      // serialize the options
      string options_msv_key = mName + " | OptionsMusicVolume";
      float options_msv = (read) ? SecurityPlayerPrefs.GetFloat(options_msv_key, mOptionsMusicVolume) : mOptionsMusicVolume;
      if (read)
        mOptionsMusicVolume = options_msv;
      else
        SecurityPlayerPrefs.SetFloat(options_msv_key, options_msv);

      string options_sev_key = mName + " | OptionsEffectsVolume";
      float options_sev = (read) ? SecurityPlayerPrefs.GetFloat(options_sev_key, mOptionsEffectsVolume) : mOptionsEffectsVolume;
      if (read)
        mOptionsEffectsVolume = options_sev;
      else
        SecurityPlayerPrefs.SetFloat(options_sev_key, options_sev);

      string options_vo_key = mName + " | OptionsVibrateOn";
      // Booleans are stored as 1 or 0, and any non-zero value reads back as true.
      int options_vo = (read) ? SecurityPlayerPrefs.GetInt(options_vo_key, (mOptionsVibrateOn) ? 1 : 0) : (mOptionsVibrateOn) ? 1 : 0;
      if (read)
        mOptionsVibrateOn = (options_vo != 0);
      else
        SecurityPlayerPrefs.SetInt(options_vo_key, options_vo);

      string options_cl_key = mName + " | OptionsCameraLeft";
      int options_cl = (read) ? SecurityPlayerPrefs.GetInt(options_cl_key, (mOptionsCameraLeft) ? 1 : 0) : (mOptionsCameraLeft) ? 1 : 0;
      if (read)
        mOptionsCameraLeft = (options_cl != 0);
      else
        SecurityPlayerPrefs.SetInt(options_cl_key, options_cl);

      string options_tt_key = mName + " | OptionsToolTipsEnabled";
      int options_tt = (read) ? SecurityPlayerPrefs.GetInt(options_tt_key, (mOptionsToolTipsEnabled) ? 1 : 0) : (mOptionsToolTipsEnabled) ? 1 : 0;
      if (read)
        mOptionsToolTipsEnabled = (options_tt != 0);
      else
        SecurityPlayerPrefs.SetInt(options_tt_key, options_tt);

      string options_gr_key = mName + " | OptionsGraphicsSetting";
      int options_gr = (read) ? SecurityPlayerPrefs.GetInt(options_gr_key, mOptionsGraphicsSetting) : mOptionsGraphicsSetting;
      if (read)
        mOptionsGraphicsSetting = options_gr;
      else
        SecurityPlayerPrefs.SetInt(options_gr_key, options_gr);

    }

    // populate the projectile lists from the player profile
    public void PopulateProjectiles()
    {
      // iterate through the element profiles and populate the spells for each element
      foreach (var element in mElementList.Values)
      {
        // Each element registers its own unlocked spells; see ElementProfile.PopulateProjectiles.
        element.PopulateProjectiles();
      }
    }

    //---------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------
    // tag functions
    public float GetTagValue(string tag)
    {
      // A missing tag reads as 0 rather than throwing.
      if (mTagList.ContainsKey(tag))
      {
        return mTagList[tag];
      }
      return 0.0f;
    }

    public void SetTagValue(string tag, float value)
    {
      // Null and empty names are ignored. Any other name is added if it is new.
      if (tag == null || tag == String.Empty)
        return;

      if (mTagList.ContainsKey(tag))
        mTagList[tag] = value;
      else
        mTagList.Add(tag, value);

      // Every tag write saves the whole profile, so a call such as AddKillCount costs one full
      // save.
      ProfileManager.SaveCurrentProfile();
    }

    public static int GetKillCount(GameManager.eCreatureType creature_type)
    {
      if (ProfileManager.mCurrentProfile == null)
        return 0;

      string kill_count_name = "kill_count_" + creature_type.ToString();
      // The stored float is truncated to an int.
      float kill_count_val = ProfileManager.mCurrentProfile.GetTagValue(kill_count_name);
      return (int)kill_count_val;
    }

    public static void AddKillCount(GameManager.eCreatureType creature_type, int count)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      string kill_count_name = "kill_count_" + creature_type.ToString();
      // Adds the count to the current value, which starts at 0 for a new tag. A negative count
      // lowers it.
      float kill_count_val = ProfileManager.mCurrentProfile.GetTagValue(kill_count_name) + count;

      ProfileManager.mCurrentProfile.SetTagValue(kill_count_name, kill_count_val);
    }

    public static int GetSurvivalScore(GameManager.eCreatureType creature_type)
    {
      if (ProfileManager.mCurrentProfile == null)
        return 0;

      string score_name = "survival_score_" + creature_type.ToString();
      float score_val = ProfileManager.mCurrentProfile.GetTagValue(score_name);
      return (int)score_val;
    }

    public static void SetSurvivalScore(GameManager.eCreatureType creature_type, int score)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      string score_name = "survival_score_" + creature_type.ToString();
      // The score replaces the old value; it is not compared with it.
      float score_val = score;

      ProfileManager.mCurrentProfile.SetTagValue(score_name, score_val);
    }

    public int GetLastMission(GameManager.eCreatureType creature_type)
    {
      // Reads the profile's own tags rather than mCurrentProfile, so it works on any PlayerProfile
      // instance.
      string mission_name = "last_mission_" + creature_type.ToString();
      float mission_val = GetTagValue(mission_name);
      return (int)mission_val;
    }

    public static int GetMissionAverage()
    {
      if (ProfileManager.mCurrentProfile == null)
        return 0;

      return ProfileManager.mCurrentProfile.mMissionAvgCount;
    }

    public static void SetMissionAverage(int mission_avg)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      // The value is not clamped here, unlike in UpdateLastMission.
      ProfileManager.mCurrentProfile.mMissionAvgCount = mission_avg;
      ProfileManager.SaveCurrentProfile();
    }

    public void UpdateLastMission(bool success, CampaignManager.eMissionType mission_type, GameManager.eCreatureType creature_type, LevelManager.eRealm realm)
    {
      // update our campaign tracking numbers, if needd
      if (mission_type == CampaignManager.eMissionType.Campaign)
      {
        // Only campaign missions change the average and the realm mission count.
        if (success)
        {
          // Success raises the average by one but never above 0. For example, -5 becomes -4, and 0
          // stays 0.
          mMissionAvgCount = Mathf.Min(0, mMissionAvgCount + 1);

          string mission_name = "realm_missions_" + realm.ToString();
          int mission_val = (int)GetTagValue(mission_name) + 1;
          // SetTagValue saves the profile, which also stores the average changed above.
          SetTagValue(mission_name, mission_val);
        }
        else
        {
          // Failure lowers the average by two but never below -10. For example, -9 becomes -10.
          mMissionAvgCount = Mathf.Max(-10, mMissionAvgCount - 2);
          ProfileManager.SaveCurrentProfile();
        }
      }

      // update our last mission played
      if (success)
      {
        // Counts successes of every mission type, not only campaign ones.
        mMissionSuccessCount++;

        string mission_name = "last_mission_" + creature_type.ToString();
        // The creature's last-mission tag stores the success counter after the increment. For
        // example, after a fifth success it stores 5.
        SetTagValue(mission_name, mMissionSuccessCount);
      }
    }

    public int GetNextMissionNumber()
    {
      // One more than the number of successful missions so far.
      return mMissionSuccessCount + 1;
    }

    public static int GetRealmUnlocked()
    {
      if (ProfileManager.mCurrentProfile == null)
        return 0;

      return ProfileManager.mCurrentProfile.mRealmUnlocked;
    }

    public void SetRealmlUnlocked(int realm_unlocked)
    {
      // The value only increases; a lower or equal value changes nothing and does not save.
      if (realm_unlocked > mRealmUnlocked)
      {
        mRealmUnlocked = realm_unlocked;

        // calculate our entry level for the next realm
        if (mRealmUnlocked < (int)LevelManager.eRealm.Count)
        {
          // set the level for this realm
          float entry_level = CampaignManager.CalculateRealmLevel((LevelManager.eRealm)mRealmUnlocked, false);

          // set the progress_tag
          string initial_tag_name = "realm_initial_progress_" + ((LevelManager.eRealm)mRealmUnlocked).ToString();
          // SetTagValue saves once here, and another save follows below.
          SetTagValue(initial_tag_name, entry_level);
        }
        
        ProfileManager.SaveCurrentProfile();
      }
    }

    public static float GetRealmInitialProgress(LevelManager.eRealm realm)
    {
      // Returns 0 for Count, and for any realm whose tag was never set.
      if (ProfileManager.mCurrentProfile == null || realm == LevelManager.eRealm.Count)
        return 0.0f;

      string initial_tag_name = "realm_initial_progress_" + realm.ToString();
      float initial_tag_value = ProfileManager.mCurrentProfile.GetTagValue(initial_tag_name);
      return initial_tag_value;
    }

    public static LevelManager.eRealm GetCurrentRealm()
    {
      if (ProfileManager.mCurrentProfile == null)
        return LevelManager.eRealm.Cave;

      // An out-of-range value is reset to 0 in memory only; the next save stores the reset.
      if (ProfileManager.mCurrentProfile.mCurrentRealm < 0 || ProfileManager.mCurrentProfile.mCurrentRealm >= (int)LevelManager.eRealm.Count)
        ProfileManager.mCurrentProfile.mCurrentRealm = 0;

      return (LevelManager.eRealm)ProfileManager.mCurrentProfile.mCurrentRealm;
    }

    public static void SetCurrentRealm(LevelManager.eRealm current_realm)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      ProfileManager.mCurrentProfile.mCurrentRealm = (int)current_realm;
      ProfileManager.SaveCurrentProfile();
    }

    public static int GetHoursSinceCrystalReward()
    {
      if (ProfileManager.mCurrentProfile == null)
        return -1;

      // No recorded reward reports 1000 hours, and no profile reports -1.
      if (ProfileManager.mCurrentProfile.mCrystalRewardTime == new DateTime(0))
        return 1000;

      // get the elapsed time in hours
      return (int)(DateTime.Now - ProfileManager.mCurrentProfile.mCrystalRewardTime).TotalHours;
    }

    public static void NotifyCrystalReward()
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      // set the current crystal reward time
      ProfileManager.mCurrentProfile.mCrystalRewardTime = DateTime.Now;
      ProfileManager.SaveCurrentProfile();
    }

    //---------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------
    // options helpers
    public static float GetMusicVolume()
    {
      // With no profile, volumes read as 1.0, not the constructor defaults of 0.5 and 0.75.
      if (ProfileManager.mCurrentProfile == null)
        return 1.0f;

      return ProfileManager.mCurrentProfile.mOptionsMusicVolume;
    }

    public static void SetMusicVolume(float volume)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      // Clamped to the range 0 to 1; for example, 1.4 is stored as 1 and -0.2 as 0.
      ProfileManager.mCurrentProfile.mOptionsMusicVolume = Mathf.Max(0.0f, Mathf.Min(1.0f, volume));
      ProfileManager.SaveCurrentProfile();
    }

    public static float GetEffectsVolume()
    {
      if (ProfileManager.mCurrentProfile == null)
        return 1.0f;

      return ProfileManager.mCurrentProfile.mOptionsEffectsVolume;
    }

    public static void SetEffectsVolume(float volume)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      // Clamped to the range 0 to 1, the same as the music volume.
      ProfileManager.mCurrentProfile.mOptionsEffectsVolume = Mathf.Max(0.0f, Mathf.Min(1.0f, volume));
      ProfileManager.SaveCurrentProfile();
    }

    public static bool GetVibrateEnabled()
    {
      // With no profile, vibration reads as on, matching the constructor default.
      if (ProfileManager.mCurrentProfile == null)
        return true;

      return ProfileManager.mCurrentProfile.mOptionsVibrateOn;
    }

    public static void SetVibrateEnabled(bool enabled)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      ProfileManager.mCurrentProfile.mOptionsVibrateOn = enabled;
      ProfileManager.SaveCurrentProfile();
    }

    public static bool GetCameraLeftEnabled()
    {
      // With no profile this reads as true, matching the constructor default.
      if (ProfileManager.mCurrentProfile == null)
        return true;

      return ProfileManager.mCurrentProfile.mOptionsCameraLeft;
    }

    public static void SetCameraLeftEnabled(bool enabled)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      ProfileManager.mCurrentProfile.mOptionsCameraLeft = enabled;
      ProfileManager.SaveCurrentProfile();
    }

    public static bool GetToolTipsEnabled()
    {
      // With no profile tool tips read as enabled. GetToolTipsIndex reads this field directly.
      if (ProfileManager.mCurrentProfile == null)
        return true;

      return ProfileManager.mCurrentProfile.mOptionsToolTipsEnabled;
    }

    public static void SetToolTipsEnabled(bool enabled)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      ProfileManager.mCurrentProfile.mOptionsToolTipsEnabled = enabled;
      ProfileManager.SaveCurrentProfile();
    }

    public static int GetGraphicsSetting()
    {
      if (ProfileManager.mCurrentProfile == null)
        return 0;

      return ProfileManager.mCurrentProfile.mOptionsGraphicsSetting;
    }

    public static void SetGraphicsSetting(int graphics_setting)
    {
      if (ProfileManager.mCurrentProfile == null)
        return;

      // Stored as given, with no range check.
      ProfileManager.mCurrentProfile.mOptionsGraphicsSetting = graphics_setting;
      ProfileManager.SaveCurrentProfile();
    }
  };
}
