/*
 * Keeps Unity prefabs and sprites loaded from Resources paths, looked up by enum IDs through two
 * static dictionaries. Initialize creates the prefab table and registers every entry. Each
 * RegisteredPrefab constructor adds itself to that shared dictionary and may also add its ID to a
 * priority queue. Initialize then drains that queue at once through LoadNextPrefab. Other prefabs
 * load on first request in GetPrefab, either at once or by queueing them for later LoadNextPrefab
 * calls. Sprites load inside their constructors and are added only when found. GetPrefab and
 * GetSprite need Initialize first, because both dictionaries stay null until it runs.
 */
using System.Collections.Generic;
using UnityEngine;

// -------------------------------------------------------------------------------------------------
public class CacheManager
{
	// -------------------------------------------------------------------------------------------------
	private class RegisteredPrefab
	{
		/// <summary>
		/// Resources path given to Resources.Load, relative to a Resources folder and without
		/// extension.
		/// </summary>
		public string	mPrefabName;
		/// <summary>
		/// Stays null until LoadNextPrefab or GetPrefab loads it, and stays null if the load found
		/// nothing.
		/// </summary>
		public Object	mPrefabInstance;
		
		// ---------------------------------------------------------------------------------------------
		public RegisteredPrefab(ePrefabID prefab_id, string prefab_name, bool priority_load = false)
		{
			// The constructor writes into the static mPrefabCacheList, so Initialize must create
			// that dictionary before any entry is built.
			this.mPrefabName = prefab_name;

			// Priority-load the prefab but only do a single load call per frame to reduce hitching
			if (priority_load && mPrefabPriorityList.Contains(prefab_id) == false)
			{
				// The Contains check keeps an ID from being queued twice, so LoadNextPrefab never
				// reaches the same entry twice for one registration.
				mPrefabPriorityList.Add(prefab_id);
			}

			// Register in lookup table
			mPrefabCacheList.Add(prefab_id, this);
		}
	}
	
	// -------------------------------------------------------------------------------------------------
	public enum ePrefabID
	{
		/// <summary>
		/// Only the IDs registered in Initialize can be looked up. None, Count, Ice_Bomb and
		/// Ice_Explosion are never registered, so GetPrefab returns null for them.
		/// </summary>
		None = 0,
		
		// World
		Necromancer,
		SpellChargeIce,
		SpellChargeLightning,
		SpellChargeFire,
		
		SpiderDefault,
		SpiderIce,
		SpiderLightning,
		SpiderFire,

		AllosaurusIce,
		AllosaurusLightning,
		AllosaurusFire,

		DeinonychusIce,
		DeinonychusLightning,
		DeinonychusFire,

		Spinosaurus,
		Pteranodon,

		GiantRat_Ice,
		GiantRat_Lightning,
		GiantRat_Fire,

		Wasp_Ice,
		Wasp_Lightning,
		Wasp_Fire,

		Ant_Ice,
		Ant_Lightning,
		Ant_Fire,

		Scorpion_Ice,
		Scorpion_Lightning,
		Scorpion_Fire,

		Mantis_Ice,
		Mantis_Lightning,
		Mantis_Fire,

		HornedOwl,
		Crow,
		Eagle,
		Wolf,
		Bear,
		Fox,
		Lion,
		Crocodile,
		Stag,
		Barghest,
		Werewolf,
		Fungoid,
		TreeEnt,
		Vampire,
		VampireBat,

		Golem_Ice,
		Golem_Lightning,
		Golem_Fire,

		GolemTransition_Ice,
		GolemTransition_Lightning,
		GolemTransition_Fire,

		Gargoyle,
		Dragon,


		// Weapons / Spells
		Ice_Snowball,
		Ice_FrostBolt,
		Ice_FrostMeteor,
		Ice_FrostSurge,
		Ice_Bomb,
		Ice_Explosion,
		
		Lightning_Arc,
		Lightning_Strike,
		Lightning_Ball,
		Lightning_Storm,
		
		Fire_Ball,
		Fire_Bolt,
		Fire_Storm,
		Fire_Meteor,
		Fire_Phoenix,

		Consumable_LastStand,
		Consumable_Projection,
		Consumable_Haste,
		Consumable_MeteorSpawn,
		Consumable_BlackExplosion,
		Consumable_RedExplosion,
		Consumable_ShieldHit,


		// UI
		WorldHealthBar,
		Portal,

		Count,
	};

	// -------------------------------------------------------------------------------------------------
	private static Dictionary<ePrefabID, RegisteredPrefab> mPrefabCacheList;
	/// <summary>
	/// Unlike the dictionary, the list is created at declaration. GetAssetsToLoad and
	/// LoadNextPrefab therefore return 0 before Initialize instead of throwing.
	/// </summary>
	private static List<ePrefabID> mPrefabPriorityList = new List<ePrefabID>();
	
	public static void Initialize()
	{
		// The null check lets Initialize run its registration only once. A second pass would call
		// Dictionary.Add with keys already present, which throws.
		if (mPrefabCacheList == null)
		{
			// The dictionary must exist before the constructors below run, because each one adds
			// itself to it.
			mPrefabCacheList = new Dictionary<ePrefabID, RegisteredPrefab>();
			
			// Object the user will interact with right away (priority over sounds/textures they may not even encounter)
			new RegisteredPrefab(ePrefabID.Necromancer,"Prefabs/Ezra", true);
			new RegisteredPrefab(ePrefabID.SpellChargeIce,"Prefabs/Ice/FrostShield", true);
			new RegisteredPrefab(ePrefabID.SpellChargeLightning,"Prefabs/Lightning/ElectricShield", true);
			new RegisteredPrefab(ePrefabID.SpellChargeFire,"Prefabs/Fire/FireShield", true);

			new RegisteredPrefab(ePrefabID.SpiderDefault,"Prefabs/spider_default", false);
			new RegisteredPrefab(ePrefabID.SpiderIce,"Prefabs/spider_blue", false);
			new RegisteredPrefab(ePrefabID.SpiderLightning,"Prefabs/spider_white", false);
			new RegisteredPrefab(ePrefabID.SpiderFire,"Prefabs/spider_red", false);

			new RegisteredPrefab(ePrefabID.Ant_Ice,"Prefabs/Creatures/Ant_Ice", false);
			new RegisteredPrefab(ePrefabID.Ant_Lightning,"Prefabs/Creatures/Ant_Lightning", false);
			new RegisteredPrefab(ePrefabID.Ant_Fire,"Prefabs/Creatures/Ant_Fire", false);

			new RegisteredPrefab(ePrefabID.Scorpion_Ice,"Prefabs/Creatures/ScorpionBlue", false);
			new RegisteredPrefab(ePrefabID.Scorpion_Lightning,"Prefabs/Creatures/ScorpionYellow", false);
			new RegisteredPrefab(ePrefabID.Scorpion_Fire,"Prefabs/Creatures/ScorpionRed", false);

			new RegisteredPrefab(ePrefabID.Mantis_Ice,"Prefabs/Creatures/MantisBlue", false);
			new RegisteredPrefab(ePrefabID.Mantis_Lightning,"Prefabs/Creatures/MantisGreen", false);
			new RegisteredPrefab(ePrefabID.Mantis_Fire,"Prefabs/Creatures/MantisRed", false);

			new RegisteredPrefab(ePrefabID.AllosaurusIce,"Prefabs/Allosaurus_Grey", false);
			new RegisteredPrefab(ePrefabID.AllosaurusLightning,"Prefabs/Allosaurus_Scaled", false);
			new RegisteredPrefab(ePrefabID.AllosaurusFire,"Prefabs/Allosaurus_Red", false);
			new RegisteredPrefab(ePrefabID.DeinonychusIce,"Prefabs/Dinosaurs/DeinonychusYellow", false);
			new RegisteredPrefab(ePrefabID.DeinonychusLightning,"Prefabs/Dinosaurs/DeinonychusBrown", false);
			new RegisteredPrefab(ePrefabID.DeinonychusFire,"Prefabs/Dinosaurs/DeinonychusRed", false);
			new RegisteredPrefab(ePrefabID.Spinosaurus,"Prefabs/Dinosaurs/Spinosaurus", false);
			new RegisteredPrefab(ePrefabID.Pteranodon,"Prefabs/Dinosaurs/Pteranodon", false);

			new RegisteredPrefab(ePrefabID.GiantRat_Ice,"Prefabs/Creatures/GiantRat_Ice", false);
			new RegisteredPrefab(ePrefabID.GiantRat_Lightning,"Prefabs/Creatures/GiantRat", false);
			new RegisteredPrefab(ePrefabID.GiantRat_Fire,"Prefabs/Creatures/GiantRat_Fire", false);
			new RegisteredPrefab(ePrefabID.Wasp_Ice,"Prefabs/Creatures/wasp_01", false);
			new RegisteredPrefab(ePrefabID.Wasp_Lightning,"Prefabs/Creatures/wasp_02", false);
			new RegisteredPrefab(ePrefabID.Wasp_Fire,"Prefabs/Creatures/bee", false);

			new RegisteredPrefab(ePrefabID.HornedOwl,"Prefabs/Creatures/HornedOwl", false);
			new RegisteredPrefab(ePrefabID.Crow,"Prefabs/Creatures/Crow", false);
			new RegisteredPrefab(ePrefabID.Eagle,"Prefabs/Creatures/Eagle", false);
			new RegisteredPrefab(ePrefabID.Wolf,"Prefabs/Creatures/WolfBrown", false);
			new RegisteredPrefab(ePrefabID.Fox,"Prefabs/Creatures/Fox", false);
			new RegisteredPrefab(ePrefabID.Lion,"Prefabs/Creatures/Lion", false);
			new RegisteredPrefab(ePrefabID.Bear,"Prefabs/Creatures/Bear", false);
			new RegisteredPrefab(ePrefabID.Crocodile,"Prefabs/Creatures/Crocodile", false);
			new RegisteredPrefab(ePrefabID.Stag,"Prefabs/Creatures/Stag", false);
			new RegisteredPrefab(ePrefabID.Barghest,"Prefabs/Creatures/Barghest", false);
			new RegisteredPrefab(ePrefabID.Werewolf,"Prefabs/Creatures/Werewolf", false);
			new RegisteredPrefab(ePrefabID.Fungoid,"Prefabs/Creatures/Fungoid", false);
			new RegisteredPrefab(ePrefabID.TreeEnt,"Prefabs/Creatures/TreeEnt", false);
			new RegisteredPrefab(ePrefabID.Vampire,"Prefabs/Creatures/Vampire", false);
			new RegisteredPrefab(ePrefabID.VampireBat,"Prefabs/Creatures/VampireBat", false);

			new RegisteredPrefab(ePrefabID.Golem_Ice,"Prefabs/Creatures/GOLEM_ICE", false);
			new RegisteredPrefab(ePrefabID.Golem_Lightning,"Prefabs/Creatures/GOLEM_ROCK_NORMAL", false);
			new RegisteredPrefab(ePrefabID.Golem_Fire,"Prefabs/Creatures/GOLEM_LAVA", false);

			new RegisteredPrefab(ePrefabID.GolemTransition_Ice,"Prefabs/Creatures/GOLEM_ICE_SPLIT_INTO_PIECES", false);
			new RegisteredPrefab(ePrefabID.GolemTransition_Lightning,"Prefabs/Creatures/GOLEM_ROCK_NORMAL_SPLIT_INTO_PIECES", false);
			new RegisteredPrefab(ePrefabID.GolemTransition_Fire,"Prefabs/Creatures/GOLEM_LAVA_ROCK_SPLIT_INTO_PIECES", false);
			
			new RegisteredPrefab(ePrefabID.Gargoyle,"Prefabs/Creatures/GARGOYLE", false);
			new RegisteredPrefab(ePrefabID.Dragon,"Prefabs/Creatures/MOUNTAIN DRAGON FULL", false);

			// Weapons
			new RegisteredPrefab(ePrefabID.Ice_Snowball,"Prefabs/Ice/FrostShot", true);
			new RegisteredPrefab(ePrefabID.Ice_FrostBolt,"Prefabs/Ice/Frostbolt1", true);
			new RegisteredPrefab(ePrefabID.Ice_FrostMeteor,"Prefabs/Ice/FrostMeteor1", true);
			new RegisteredPrefab(ePrefabID.Ice_FrostSurge,"Prefabs/Ice/FrostWaveMobile", true);

			new RegisteredPrefab(ePrefabID.Lightning_Arc,"Prefabs/Lightning/LightningStrikeMobile", true);
			new RegisteredPrefab(ePrefabID.Lightning_Strike,"Prefabs/Lightning/LightningCloudMobile", true);
			new RegisteredPrefab(ePrefabID.Lightning_Ball,"Prefabs/Lightning/LightningBall", true);
			new RegisteredPrefab(ePrefabID.Lightning_Storm,"Prefabs/Lightning/BlueParticlesShot", true);

			new RegisteredPrefab(ePrefabID.Fire_Ball,"Prefabs/Fire/Fireball1Mobile", true);
			new RegisteredPrefab(ePrefabID.Fire_Bolt,"Prefabs/Fire/WhirlingShot", true);
			new RegisteredPrefab(ePrefabID.Fire_Storm,"Prefabs/Fire/FireMeteor1", true);
			new RegisteredPrefab(ePrefabID.Fire_Meteor,"Prefabs/Fire/MeteorMobile", true);
			new RegisteredPrefab(ePrefabID.Fire_Phoenix,"Prefabs/Fire/FirePhoenixMobile", true);

			// Consumables
			new RegisteredPrefab(ePrefabID.Consumable_LastStand,"Prefabs/Consumables/GreenImpactWaveMobile", true);
			new RegisteredPrefab(ePrefabID.Consumable_Projection,"Prefabs/Consumables/GreenPortalMobile", true);
			new RegisteredPrefab(ePrefabID.Consumable_Haste,"Prefabs/Consumables/GreenParticlesBuffMobile", true);
			new RegisteredPrefab(ePrefabID.Consumable_MeteorSpawn,"Prefabs/Consumables/BlackMeteorMobile", true);
			new RegisteredPrefab(ePrefabID.Consumable_BlackExplosion,"Prefabs/Consumables/BlackExplosion", true);
			new RegisteredPrefab(ePrefabID.Consumable_RedExplosion,"Prefabs/Consumables/RedCoreImpactWaveMobile", true);
			new RegisteredPrefab(ePrefabID.Consumable_ShieldHit,"Prefabs/Consumables/ForceFieldMobile", true);
			
			// UI
			new RegisteredPrefab(ePrefabID.WorldHealthBar,"UI/Prefab/WorldHealthBar2", true);
			new RegisteredPrefab(ePrefabID.Portal,"Prefabs/Consumables/Portal1Mobile", true);

			// This drains the 26 priority entries queued above within this call. LoadNextPrefab
			// removes one entry per call, so there are 26 calls, and the last one returns 0. When
			// Initialize returns, the queue is empty.
			while (LoadNextPrefab() > 0){}
		}

		// This uses the same run-once guard as prefabs. Sprites have no queue and are loaded
		// synchronously while each entry is built.
		if (mSpriteCacheList == null)
		{
			mSpriteCacheList = new Dictionary<eSpriteID, RegisteredSprite>();
			
			// Menu
			new RegisteredSprite(eSpriteID.Menu_Star,"UI/Art/menu_star");
			new RegisteredSprite(eSpriteID.Menu_Stars0,"UI/Art/menu_conquest_0");
			new RegisteredSprite(eSpriteID.Menu_Stars1,"UI/Art/menu_conquest_1");
			new RegisteredSprite(eSpriteID.Menu_Stars2,"UI/Art/menu_conquest_2");
			new RegisteredSprite(eSpriteID.Menu_Stars3,"UI/Art/menu_conquest_3");
			new RegisteredSprite(eSpriteID.Menu_Check,"UI/Art/menu_success");
			new RegisteredSprite(eSpriteID.Menu_X,"UI/Art/menu_fail");
			new RegisteredSprite(eSpriteID.Menu_Locked,"UI/Art/menu_locked");
			new RegisteredSprite(eSpriteID.Menu_Options,"UI/Art/menu_options");
			new RegisteredSprite(eSpriteID.Menu_Question,"UI/Art/menu_help");
			new RegisteredSprite(eSpriteID.Menu_Exclamation,"UI/Art/menu_information");
			new RegisteredSprite(eSpriteID.Menu_Etherium,"UI/Art/menu_etherium");
			new RegisteredSprite(eSpriteID.Menu_Crystals,"UI/Art/menu_crystals");

			new RegisteredSprite(eSpriteID.Menu_Ice,"UI/Art/ice_bolt");
			new RegisteredSprite(eSpriteID.Menu_Lightning,"UI/Art/lightning_ball");
			new RegisteredSprite(eSpriteID.Menu_Fire,"UI/Art/fire_blast");
		}
	}

	// -------------------------------------------------------------------------------------------------
	public static int	GetAssetsToLoad()
	{
		// Returns the current length of the queue that LoadNextPrefab drains. Right after
		// Initialize it is 0, unless GetPrefab with force_load false has queued IDs since then.
		return (mPrefabPriorityList.Count);
	}
	
    // -------------------------------------------------------------------------------------------------
	// returns assets left to load
    public static int   LoadNextPrefab()
	{
		// Reduce loading time or hitching by doing one resource-load call per frame
		if (mPrefabPriorityList.Count > 0)
		{
			// The entry is taken from the front, so IDs load in the order they were queued. With
			// three queued, this call loads the first and returns 2.
			ePrefabID prefab_id = mPrefabPriorityList[0];
			// The ID is dequeued before the load, so it leaves the queue whether the load succeeds
			// or fails.
			mPrefabPriorityList.RemoveAt(0);
			
			// Every queued ID was either added by a constructor that also registered it, or by
			// GetPrefab after its ContainsKey check, so this indexer finds it.
			RegisteredPrefab prefab_entry = mPrefabCacheList[prefab_id];
            // A prefab may already be loaded by a forced GetPrefab while it still sits in the
            // queue. In that case the load call is skipped.
            if (prefab_entry.mPrefabInstance == null)
            {
			    // This is a synchronous load on the calling thread. Keeping it to one per call is
			    // what lets callers spread the loading across frames.
			    prefab_entry.mPrefabInstance = Resources.Load(prefab_entry.mPrefabName);
            
			    // A failed load leaves the instance null and is not queued again. A later
			    // GetPrefab with force_load true tries the path once more.
			    if (prefab_entry.mPrefabInstance != null)
				    GameObject.DontDestroyOnLoad(prefab_entry.mPrefabInstance);
            }
		}
		
		// Returns the count after removal, so a caller loop such as the one in Initialize stops
		// when it reaches 0.
		return (mPrefabPriorityList.Count);
	}
	
    // -------------------------------------------------------------------------------------------------
    public static Object	GetPrefab(ePrefabID prefab_id, bool force_load = true)
    {
        // IDs with no registration return null here. If Initialize has not run, the dictionary is
        // null and this call throws.
        if (mPrefabCacheList.ContainsKey(prefab_id) == false)
            return (null);

        // Not loaded yet, load now
        if (mPrefabCacheList[prefab_id].mPrefabInstance == null)
        {
        	// A forced load blocks until Resources.Load returns, then keeps the asset across scene
        	// loads just as LoadNextPrefab does.
        	if (force_load)
        	{
				mPrefabCacheList[prefab_id].mPrefabInstance = Resources.Load(mPrefabCacheList[prefab_id].mPrefabName);

				if (mPrefabCacheList[prefab_id].mPrefabInstance != null)
					GameObject.DontDestroyOnLoad(mPrefabCacheList[prefab_id].mPrefabInstance);
			}
			else if (mPrefabPriorityList.Contains(prefab_id) == false)
			{
				// Without a forced load the ID is queued only once and this call returns null.
				// Later LoadNextPrefab calls then load it in queue order.
				mPrefabPriorityList.Add(prefab_id);
			}
            // Returns the instance after a successful forced load, and null otherwise.
            return (mPrefabCacheList[prefab_id].mPrefabInstance);
        }
    
        // This is the path for a prefab already in memory, whether it was loaded by the queue or
        // by an earlier forced call.
        return (mPrefabCacheList[prefab_id].mPrefabInstance);
    }

	// -------------------------------------------------------------------------------------------------
	public enum eSpriteID
	{
		None = 0,

		Menu_Star,
		Menu_Stars0,
		Menu_Stars1,
		Menu_Stars2,
		Menu_Stars3,
		Menu_Check,
		Menu_X,
		Menu_Locked,
		
		Menu_Options,
		Menu_Question,
		Menu_Exclamation,
		
		Menu_Etherium,
		Menu_Crystals,
		
		Menu_Ice,
		Menu_Lightning,
		Menu_Fire,
		
		Count,
	};


	// -------------------------------------------------------------------------------------------------
	private class RegisteredSprite
	{
		/// <summary>
		/// Resources path used once, in the constructor. GetSprite reuses it only to name a missing
		/// sprite in the assert text.
		/// </summary>
		public string	mSpriteName;
		/// <summary>
		/// Set in the constructor, and registered entries hold a non-null sprite at the time they
		/// are added.
		/// </summary>
		public Sprite	mSpriteInstance;
		
		// ---------------------------------------------------------------------------------------------
		public RegisteredSprite(eSpriteID sprite_id, string sprite_name)
		{
			this.mSpriteName = sprite_name;
			// The generic overload loads only a Sprite at that path, so a path that resolves to
			// another asset type yields null.
			this.mSpriteInstance = Resources.Load<Sprite>(sprite_name);
			
			// An entry whose load failed is never added to the lookup table. GetSprite then
			// returns null for that ID through its ContainsKey check, with no assert.
			if (this.mSpriteInstance == null)
				return;
			
			// Register in lookup table
			mSpriteCacheList.Add(sprite_id, this);
		}
	}
	
	// -------------------------------------------------------------------------------------------------
	private static Dictionary<eSpriteID, RegisteredSprite> mSpriteCacheList;
	
	// ---------------------------------------------------------------------------------------------
	public static Sprite	GetSprite(eSpriteID sprite_id)
	{
		// Returns null for unregistered IDs and for sprites that failed to load. If Initialize has
		// not run, the dictionary is null and this throws.
		if (mSpriteCacheList.ContainsKey(sprite_id) == false)
			return (null);

		// Entries are stored only after a non-null load, so this check normally succeeds.
		if (mSpriteCacheList[sprite_id].mSpriteInstance != null)
			return (mSpriteCacheList[sprite_id].mSpriteInstance);

		// This is reached only when a stored sprite later compares equal to null. The assert
		// reports the path while the caller still gets null.
		DebugDraw.Assert("Error - prefab not loaded: " + mSpriteCacheList[sprite_id].mSpriteName);
		return (null);
	}
}
