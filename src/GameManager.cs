/*
 * Runs one level of an element-based spell game. A single GameManager instance owns every live
 * scene object, the player's health, focus and per-element cooldowns, and the order of work in
 * each tick. Objects enter through AddNewSceneObject into a pending list, are sorted into the
 * target, projectile and decoy lists at the next FixedUpdate, and are collision-tested every tick.
 * They leave through DestroyObject, which holds removal until the end of that tick. A player cast
 * runs from FixedUpdate to LaunchProjectile, which raycasts the screen point, then to
 * RequestPlayerFire, which charges focus and cooldown, picks a target and spawns the projectile;
 * hits return through OnProjectileHitTarget and ApplyDamage. Initialize must run before a level
 * starts, because it creates the instance, allocates the cooldown arrays and builds the colour and
 * damage tables that later calls index without checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager
{
	/// <summary>
	/// Bounds of the uniform random multiplier applied to each projectile hit in
	/// OnProjectileHitTarget; a 100-point hit lands between 87 and 112.
	/// </summary>
	public const float	kRandomDamageMin	= 0.87f;
	public const float	kRandomDamageMax	= 1.12f;

	// Static 
	public static string	mGameMessage		= string.Empty;
	/// <summary>
	/// Written only by SetWorldEffectsScale; both start at 1.0.
	/// </summary>
	public static float			mWorldEffectsSize = 1.0f;
	public static float			mWorldEffectsRadius = 1.0f;
	
	public enum eGameMode {
		None,
		Campaign,
		Survival,
		Challenge,
		Count
	}
	/// <summary>
	/// Values run in declaration order from None = 0. StringToCreature loops up to Count, so a new
	/// creature must sit before Count to be found by name. GetCreaturePrefab and CreateCreature
	/// each need a matching case or they return null for it.
	/// </summary>
	public enum eCreatureType {
		None = 0,
		Spider,
		Ant,
		GiantRat,
		Scorpion,
		Mantis,
		Wasp,
		Fungoid,
		Golem,
		Crow,
		Wolf,
		Vampire,
		Barghest,
		Crocodile,
		Allosaurus,
		Deinonychus,
		Spinosaurus,
		Pteranodon,
		AllosaurusBoss,
		Bear,
		Fox,
		HornedOwl,
		Stag,
		Werewolf,
		Lion,
		Eagle,
		TreeEnt,
		Gargoyle,
		VampireBat,
		Dragon,
		Count
	}
	/// <summary>
	/// Order matters here. Values below DamageTypes (None, Ice, Lightning, Fire) index the 4x4
	/// damage table and tick with the focus scalar in UpdatePlayerFocus. Values from Consumable0 up
	/// are spells that cost a crystal. Count sizes the cooldown arrays.
	/// </summary>
	public enum eElementType {
		None = 0,
		Ice,
		Lightning,
		Fire,
		DamageTypes,
		Consumable0,
		Consumable1,
		Consumable2,
		Count
	}

	/// <summary>
	/// Carried by the AnnouncementDetails entries queued through AddAnnouncement.
	/// </summary>
	public enum eAnnounceType {
		None = 0,
		Ice,
		Lightning,
		Fire,
		LevelUp,
		Etherium,
		Crystals,
		Achievement,
		Count
	}

	// Constructor
	public GameManager()
	{
		// Instance is set before the lists are built, so Initialize can call the constructor
		// without keeping its result.
		Instance = this;
		mRayHitComparer = new CRayHitComparer();
		mSceneObjectList = new List<SceneObject>();
		mDeleteObjectList = new List<SceneObject>();
		mPreUpdateList = new List<SceneObject>();
		mTargetList = new List<SceneObject>();
		mProjectileList = new List<SceneObject>();
		mDecoyList = new List<SceneObject>();
		mPlayerDamageEvents = new List<CDamageEvent>();
	}

	public CRayHitComparer	RayHitComparer	{ get { return mRayHitComparer; } }
	/// <summary>
	/// The out value reports whether the start-of-level countdown is still running. The return
	/// value does not depend on it: it is true while a spawn wave is active and the level has not
	/// been flagged complete.
	/// </summary>
	public bool GameLevelIsActive(out bool count_down)
	{
		count_down = (mLevelCountdownTimer > 0.0f);
		return SpawnWaveManager.HasActiveSpawnWave() && !mLevelCompleted;
	}
	/// <summary>
	/// Checks only the time left on that element's cooldown; focus and crystals are checked in
	/// RequestPlayerFire. Indexes the array allocated in Initialize.
	/// </summary>
	public bool	CanPlayerFire(eElementType element_type)
	{
		return mPlayerFocusCooldown[(int)element_type] <= 0.0f;
	}
		
	/// <summary>
	/// Pending objects are destroyed first, then live ones, each as a SceneObject and as its Unity
	/// owner. The target, projectile and decoy lists hold only objects that are also in
	/// mSceneObjectList, so clearing those lists is enough.
	/// </summary>
	public void		ClearAll()
	{
		while (mPreUpdateList.Count > 0)
		{
			SceneObject obj = mPreUpdateList[0];
			mPreUpdateList.RemoveAt(0);
			obj.Destroy();
			UnityEngine.Object.Destroy(obj.mOwner);
		}
		mTargetList.Clear();
		mProjectileList.Clear();
		mDecoyList.Clear();
		while (mSceneObjectList.Count > 0)
		{
			SceneObject obj = mSceneObjectList[0];
			mSceneObjectList.RemoveAt(0);
			obj.Destroy();
			UnityEngine.Object.Destroy(obj.mOwner);
		}
	}
	
	/// <summary>
	/// Resets all per-level state and can be called again between levels: it reuses an existing
	/// instance and clears its objects before resetting values.
	/// </summary>
	public static void Initialize()
	{
		if (Instance == null)
		{
			new GameManager();
		}
		Instance.ClearAll();
		SpawnWaveManager.Initialize();
		GameObjectCreature.Initialize();
		// Health starts full at the level's base health and regenerates 2% of it per second; with
		// base health 500 that is 10 per second.
		Instance.mPlayerHealth = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel);
		Instance.mPlayerHealthRechargeRate = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel) * 0.02f;
		Instance.mPlayerDamageEvents.Clear();
		// Both cooldown arrays are reallocated here with one slot per eElementType value.
		// CanPlayerFire, RequestPlayerFire and UpdatePlayerFocus index them directly, so those
		// must not run before this.
		Instance.mCurrentCooldown = new float[(int)eElementType.Count];
		Instance.mPlayerFocusCooldown = new float[(int)eElementType.Count];
		for (int i = 0; i < (int)eElementType.Count; ++i)
		{
			Instance.mCurrentCooldown[i] = 0.0f;
			Instance.mPlayerFocusCooldown[i] = 0.0f;
		}
		// Focus starts full and recharges 5% of its maximum per second, before the focus scalar
		// and the debug time scale are applied; base focus 200 gives 10 per second.
		Instance.mPlayerFocus = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel);
		Instance.mPlayerFocusRechargeRate = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel) * 0.05f;
		// Passing None tears down any charge effect, looping charge sound and charge animation
		// left over from a previous level.
		Instance.UpdateFireCharge(eElementType.None, Vector3.zero, Vector3.zero, Vector3.zero);
		Instance.mLevelStartAnim = MainGameCamera.eAvatarAnim.None;
		Instance.mLevelCountdownTimer = 0.0f;
		Instance.mAbortLevelCountdown = false;
		Instance.mLevelCompleted = false;
		Instance.mLevelCompletedTimer = 0.0f;
		// Builds the colour and damage tables on the first call only; later calls keep the
		// existing tables.
		InitializeTables();
		Instance.mHUDEnabled = true;
		// These statics are reset here rather than in the constructor, so every level starts at
		// normal time scale and a focus scalar of 1.
		mTargetTimeScale = 1.0f;
		mPlayerFocusScalar = 1.0f;
		Instance.mSpawnOnLevelStart = false;
	}
	
	public void		SetMainCharacter(GameObject main_character)
	{
		mMainCharacter = main_character;
	}
	
	public GameObject	MainCharacter
	{
		get { return mMainCharacter; }
	}
	
	/// <summary>
	/// Prefers the first-person debug camera when it is active, otherwise the main game camera.
	/// Returns null when neither is found active.
	/// </summary>
	public Camera	GetActiveCamera()
	{
		GameObject obj = GameObject.Find("First Person Controller/Main Camera");
		if (obj != null && obj.activeInHierarchy)
		{
			return obj.GetComponent<Camera>();
		}
		obj = GameObject.Find("MainGameCamera");
		if (obj != null && obj.activeInHierarchy)
		{
			return obj.GetComponent<Camera>();
		}
		return null;
	}
	
	/// <summary>
	/// Casts from the centre of the screen and returns the first solid (non-trigger) hit within 100
	/// units. Vector3.zero means nothing solid was hit.
	/// </summary>
	public Vector3	GetCameraTerrainPosition()
	{
		Vector3	world_position = Vector3.zero;
		Camera	main_camera = GetActiveCamera();
		Ray		ray = main_camera.ScreenPointToRay(InputManager.ScreenVector3(0.5f, 0.5f));
		// The ray start is moved 2 units forward, so geometry closer than that to the camera is
		// ignored.
		ray.origin += ray.direction * 2.0f;
		RaycastHit[] hit_array;
		hit_array = Physics.RaycastAll(ray, 100);
		// RaycastAll does not return hits in distance order, so they are sorted nearest first
		// before the first non-trigger hit is taken.
		Array.Sort(hit_array, Instance.RayHitComparer);
		for (int i = 0; i < hit_array.Length; ++i)
		{
			if (!hit_array[i].collider.isTrigger)
			{
				world_position = hit_array[i].point;
				break;
			}
		}
		return world_position;
	}
	
	/// <summary>
	/// True when the first-person debug camera exists and is active. ApplyDamage uses this to
	/// suppress floating damage numbers.
	/// </summary>
	public bool IsDebugCameraActive()
	{
		GameObject	obj = GameObject.Find("First Person Controller/Main Camera");
		if (obj != null && obj.activeInHierarchy)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Stores the scale and pushes it to the animation speed of every living creature already in
	/// mTargetList. Creatures still waiting in mPreUpdateList are not updated here.
	/// </summary>
	public static void SetTargetTimeScale(float time_scale)
	{
		mTargetTimeScale = time_scale;
		foreach (SceneObject obj in Instance.mTargetList)
		{
			if (obj.IsDead)
			{
				continue;
			}
			// IsSubclassOf excludes the exact GameObjectCreature type, which matches how
			// FixedUpdate fills mTargetList.
			if (obj.GetType().IsSubclassOf(typeof(GameObjectCreature)))
			{
				GameObjectCreature creature = (GameObjectCreature)obj;
				creature.SetGlobalAnimationSpeed(mTargetTimeScale);
			}
		}
	}
	
	public static float	GetTargetTimeScale()
	{
		return mTargetTimeScale;
	}
		
	/// <summary>
	/// With element None, all four variants (plain, Ice, Lightning, Fire) are requested so each is
	/// cached; otherwise only the named variant is requested.
	/// </summary>
	public static void	LoadPriorityCreature(eCreatureType creature, eElementType element_type = eElementType.None, bool force_load = false)
	{
		if (element_type == eElementType.None)
		{
			GetCreaturePrefab(creature, eElementType.None, force_load);
			GetCreaturePrefab(creature, eElementType.Ice, force_load);
			GetCreaturePrefab(creature, eElementType.Lightning, force_load);
			GetCreaturePrefab(creature, eElementType.Fire, force_load);
			
		}
		else
		{
			GetCreaturePrefab(creature, element_type, force_load);
		}
	}
	
	/// <summary>
	/// Maps a creature and an element to a cached prefab, loading that creature's audio first in
	/// every matched case. Creatures with elemental art pick a prefab per element; single-art
	/// creatures ignore the element. Returns null for None, for Count, and for any case that leaves
	/// its switch through break, such as Ant with element None.
	/// </summary>
	public static UnityEngine.Object	GetCreaturePrefab(eCreatureType creature, eElementType element, bool force_load = false)
	{
		switch (creature)
		{
		case eCreatureType.Spider:
			{
				GameObjectSpider.LoadCreatureAudio();
				switch (element)
				{
				case eElementType.Ice:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.SpiderIce, force_load);
				case eElementType.Lightning:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.SpiderLightning, force_load);
				case eElementType.Fire:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.SpiderFire, force_load);
				default:
					break;
				}
				// Among the creatures that switch on element, only Spider has a default prefab for
				// elements other than Ice, Lightning and Fire.
				return CacheManager.GetPrefab(CacheManager.ePrefabID.SpiderDefault, force_load);
			}
		case eCreatureType.Ant:
			{
				GameObjectAnt.LoadCreatureAudio();
				switch (element)
				{
				case eElementType.Ice:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Ant_Ice, force_load);
				case eElementType.Lightning:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Ant_Lightning, force_load);
				case eElementType.Fire:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Ant_Fire, force_load);
				default:
					break;
				}
				// Leaving the case with break reaches the final return null.
				break;
			}
		case eCreatureType.Scorpion:
			{
				GameObjectScorpion.LoadCreatureAudio();
				switch (element)
				{
				case eElementType.Ice:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Scorpion_Ice, force_load);
				case eElementType.Lightning:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Scorpion_Lightning, force_load);
				case eElementType.Fire:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Scorpion_Fire, force_load);
				default:
					break;
				}
				break;
			}
		case eCreatureType.Mantis:
			{
				GameObjectMantis.LoadCreatureAudio();
				switch (element)
				{
				case eElementType.Ice:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Mantis_Ice, force_load);
				case eElementType.Lightning:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Mantis_Lightning, force_load);
				case eElementType.Fire:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Mantis_Fire, force_load);
				default:
					break;
				}
				break;
			}
		case eCreatureType.Allosaurus:
			{
				GameObjectAllosaurus.LoadCreatureAudio();
				switch (element)
				{
				case eElementType.Ice:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.AllosaurusIce, force_load);
				case eElementType.Lightning:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.AllosaurusLightning, force_load);
				case eElementType.Fire:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.AllosaurusFire, force_load);
				default:
					break;
				}
				break;
			}
		case eCreatureType.AllosaurusBoss:
			GameObjectAllosaurusBoss.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.AllosaurusIce, force_load);
		case eCreatureType.Deinonychus:
			{
				GameObjectDeinonychus.LoadCreatureAudio();
				switch (element)
				{
				case eElementType.Ice:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.DeinonychusIce, force_load);
				case eElementType.Lightning:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.DeinonychusLightning, force_load);
				case eElementType.Fire:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.DeinonychusFire, force_load);
				default:
					break;
				}
				break;
			}
		case eCreatureType.Spinosaurus:
			GameObjectSpinosaurus.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Spinosaurus, force_load);
		case eCreatureType.Pteranodon:
			GameObjectPteranodon.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Pteranodon, force_load);
		case eCreatureType.GiantRat:
			{
				GameObjectGiantRat.LoadCreatureAudio();
				switch (element)
				{
				case eElementType.Ice:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.GiantRat_Ice, force_load);
				case eElementType.Lightning:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.GiantRat_Lightning, force_load);
				case eElementType.Fire:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.GiantRat_Fire, force_load);
				default:
					break;
				}
				break;
			}
		case eCreatureType.Wasp:
			{
				GameObjectFlyingInsect.LoadCreatureAudio();
				switch (element)
				{
				case eElementType.Ice:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Wasp_Ice, force_load);
				case eElementType.Lightning:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Wasp_Lightning, force_load);
				case eElementType.Fire:
					return CacheManager.GetPrefab(CacheManager.ePrefabID.Wasp_Fire, force_load);
				default:
					break;
				}
				break;
			}
		case eCreatureType.HornedOwl:
			GameObjectHornedOwl.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.HornedOwl, force_load);
		case eCreatureType.Crow:
			GameObjectCrow.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Crow, force_load);
		case eCreatureType.Eagle:
			GameObjectEagle.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Eagle, force_load);
		case eCreatureType.Wolf:
			GameObjectWolf.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Wolf, force_load);
		case eCreatureType.Fox:
			GameObjectFox.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Fox, force_load);
		case eCreatureType.Lion:
			GameObjectLion.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Lion, force_load);
		case eCreatureType.Bear:
			GameObjectBear.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Bear, force_load);
		case eCreatureType.Crocodile:
			GameObjectCrocodile.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Crocodile, force_load);
		case eCreatureType.Stag:
			GameObjectStag.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Stag, force_load);
		case eCreatureType.Barghest:
			GameObjectBarghest.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Barghest, force_load);
		case eCreatureType.Werewolf:
			GameObjectWerewolf.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Werewolf, force_load);
		case eCreatureType.Fungoid:
			GameObjectFungoid.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Fungoid, force_load);
		case eCreatureType.TreeEnt:
			GameObjectTreeEnt.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.TreeEnt, force_load);
		case eCreatureType.Vampire:
			GameObjectVampire.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Vampire, force_load);
		case eCreatureType.VampireBat:
			GameObjectFungoid.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.VampireBat, force_load);
		// Golem caches both its normal prefab and its transition prefab for the element and
		// returns the transition prefab. With any other element it returns null.
		case eCreatureType.Golem:
			GameObjectGolem.LoadCreatureAudio();
			switch (element)
			{
			case eElementType.Ice:
				CacheManager.GetPrefab(CacheManager.ePrefabID.Golem_Ice, force_load);
				return CacheManager.GetPrefab(CacheManager.ePrefabID.GolemTransition_Ice, force_load);
			case eElementType.Lightning:
				CacheManager.GetPrefab(CacheManager.ePrefabID.Golem_Lightning, force_load);
				return CacheManager.GetPrefab(CacheManager.ePrefabID.GolemTransition_Lightning, force_load);
			case eElementType.Fire:
				CacheManager.GetPrefab(CacheManager.ePrefabID.Golem_Fire, force_load);
				return CacheManager.GetPrefab(CacheManager.ePrefabID.GolemTransition_Fire, force_load);
			default:
				break;
			}
			break;
		case eCreatureType.Gargoyle:
			GameObjectGargoyle.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Gargoyle, force_load);
		case eCreatureType.Dragon:
			GameObjectDragon.LoadCreatureAudio();
			return CacheManager.GetPrefab(CacheManager.ePrefabID.Dragon, force_load);
		default:
			break;
		}
		return null;
	}
	
	/// <summary>
	/// Instantiates the prefab at the given pose, wraps it in the creature class for its type, and
	/// queues it through AddNewSceneObject. The creature joins mTargetList and starts updating at
	/// the next FixedUpdate. Returns null when there is no prefab for the type and element.
	/// </summary>
	public SceneObject	CreateCreature(eCreatureType creature_type, eElementType element_type, UnityEngine.Vector3 position, Quaternion rotation, float scale, float attack_percent)
	{
		UnityEngine.Object	obj_ref = GetCreaturePrefab(creature_type, element_type);
		if (obj_ref == null)
		{
			return null;
		}
		// Position and rotation are set on the Unity object; scale and attack_percent go to the
		// wrapper's constructor.
		GameObject obj = UnityEngine.Object.Instantiate(obj_ref) as UnityEngine.GameObject;
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		GameObjectCreature	creature = null;
		if (creature_type == eCreatureType.Spider)
		{
			creature = new GameObjectSpider(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Ant)
		{
			creature = new GameObjectAnt(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Scorpion)
		{
			creature = new GameObjectScorpion(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Mantis)
		{
			creature = new GameObjectMantis(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Allosaurus)
		{
			creature = new GameObjectAllosaurus(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.AllosaurusBoss)
		{
			creature = new GameObjectAllosaurusBoss(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Deinonychus)
		{
			creature = new GameObjectDeinonychus(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Spinosaurus)
		{
			creature = new GameObjectSpinosaurus(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Pteranodon)
		{
			creature = new GameObjectPteranodon(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.GiantRat)
		{
			creature = new GameObjectGiantRat(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Wasp)
		{
			creature = new GameObjectFlyingInsect(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.HornedOwl)
		{
			creature = new GameObjectHornedOwl(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Crow)
		{
			creature = new GameObjectCrow(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Eagle)
		{
			creature = new GameObjectEagle(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Wolf)
		{
			creature = new GameObjectWolf(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Fox)
		{
			creature = new GameObjectFox(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Lion)
		{
			creature = new GameObjectLion(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Bear)
		{
			creature = new GameObjectBear(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Crocodile)
		{
			creature = new GameObjectCrocodile(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Stag)
		{
			creature = new GameObjectStag(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Barghest)
		{
			creature = new GameObjectBarghest(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Werewolf)
		{
			creature = new GameObjectWerewolf(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Fungoid)
		{
			creature = new GameObjectFungoid(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.TreeEnt)
		{
			creature = new GameObjectTreeEnt(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Vampire)
		{
			creature = new GameObjectVampire(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.VampireBat)
		{
			creature = new GameObjectVampireBat(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Golem)
		{
			creature = new GameObjectGolem(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Gargoyle)
		{
			creature = new GameObjectGargoyle(obj, element_type, scale, attack_percent);
		}
		else if (creature_type == eCreatureType.Dragon)
		{
			creature = new GameObjectDragon(obj, element_type, scale, attack_percent);
		}
		if (creature == null)
		{
			return null;
		}
		AddNewSceneObject(creature);
		return creature;
	}
	
	/// <summary>
	/// Case-sensitive match against the enum names from None up to, but not including, Count. An
	/// unmatched string, including "Count", yields None.
	/// </summary>
	public static eCreatureType StringToCreature(string creature_string)
	{
		eCreatureType	result = eCreatureType.None;
		for (int type = 0; type < (int)eCreatureType.Count; ++type)
		{
			if (creature_string == ((eCreatureType)type).ToString())
			{
				result = (eCreatureType)type;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Same rule as StringToCreature: an exact name match below Count, otherwise None.
	/// </summary>
	public static eElementType StringToElement(string element_string)
	{
		eElementType	result = eElementType.None;
		for (int type = 0; type < (int)eElementType.Count; ++type)
		{
			if (element_string == ((eElementType)type).ToString())
			{
				result = (eElementType)type;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Damage table rows are the target's element and columns the attacker's, both in the order
	/// None, Ice, Lightning, Fire. None on either side gives 1.2, and the same element gives 0.2.
	/// Example: an Ice target hit by Lightning reads row 1, column 2 = 1.4, while a Fire attack on
	/// it reads 0.8.
	/// </summary>
	public static void	InitializeTables()
	{
		if (mElementColorTable == null)
		{
			mElementColorTable = new Dictionary<eElementType, Color>();
			// Colours are 0-1 floats; the /255 forms convert byte values.
			mElementColorTable.Add(eElementType.Lightning, new Color(255.0f/255.0f, 247.0f/255.0f, 163.0f/255.0f));
			mElementColorTable.Add(eElementType.Fire, new Color(0.75f, 0.1f, 0.1f));
			mElementColorTable.Add(eElementType.Ice, new Color(175.0f/255.0f, 220.0f/255.0f, 1.0f));
			mElementColorTable.Add(eElementType.Consumable0, new Color(1.0f, 0.5f, 0.0f));
		}
		
		if (gDamageScaleTable == null)
		{
			gDamageScaleTable = new float[,]
			{
			{1.2f, 1.2f, 1.2f, 1.2f},
			{1.2f, 0.2f, 1.4f, 0.8f},
			{1.2f, 0.8f, 0.2f, 1.4f},
			{1.2f, 1.4f, 0.8f, 0.2f}
			};
		}
	}
	
	/// <summary>
	/// Types with no table entry (None, DamageTypes, Consumable1, Consumable2) get the fallback
	/// blue. InitializeTables must have run first.
	/// </summary>
	public static Color	GetElementColor(eElementType element)
	{
		if (mElementColorTable.ContainsKey(element))
		{
			return mElementColorTable[element];
		}
		return new Color(0.0f, 0.5f, 204.0f/255.0f, 1.0f);
	}
	
	/// <summary>
	/// Both elements must be below DamageTypes to use the table, giving table value × FPS modifier
	/// × debug factor. Example: Lightning on Ice with modifier 1 and debug off gives 1.4. If either
	/// element is a consumable, the table and the debug factor are skipped and only the FPS
	/// modifier is returned.
	/// </summary>
	public static float	GetElementDamageScale(eElementType target_type, eElementType attack_type)
	{
		float	fps_modifier =  SpawnWaveManager.GetFPSDamageModifier();
		float	debug_damage_scale = SplashObject.mDebugDamageEnabled ? 10.0f : 1.0f;
		if ((int)target_type < (int)eElementType.DamageTypes && 
			(int)attack_type < (int)eElementType.DamageTypes)
		{
			return gDamageScaleTable[(int)target_type, (int)attack_type] * fps_modifier * debug_damage_scale;
		}
		return (fps_modifier);
	}
	
	/// <summary>
	/// Returns the element that the damage table makes strong against the given one: Ice→Lightning,
	/// Lightning→Fire, Fire→Ice. Any other input picks at random from 0-99: 0-32 gives Ice, 33-65
	/// Lightning and 66-99 Fire, so Fire gets 34 of the 100 outcomes.
	/// </summary>
	public static eElementType	GetCounterElementType(eElementType element_type)
	{
		eElementType result = (element_type == eElementType.Ice) ? eElementType.Lightning : 
							  (element_type == eElementType.Lightning) ? eElementType.Fire : 
							  (element_type == eElementType.Fire) ? eElementType.Ice : eElementType.None;
		if (result == eElementType.None)
		{
			int type = UnityEngine.Random.Range(0, 100);
			result = (type < 33) ? eElementType.Ice : (type < 66) ? eElementType.Lightning : eElementType.Fire;
		}
		return result;
	}
	
	/// <summary>
	/// The inverse pairing of GetCounterElementType: returns the element the given one is strong
	/// against (Ice→Fire, Fire→Lightning, Lightning→Ice), with the same random fallback.
	/// </summary>
	public static eElementType	GetTargetElementType(eElementType element_type)
	{
		eElementType result = (element_type == eElementType.Ice) ? eElementType.Fire : 
							  (element_type == eElementType.Fire) ? eElementType.Lightning : 
							  (element_type == eElementType.Lightning) ? eElementType.Ice : eElementType.None;
		if (result == eElementType.None)
		{
			int type = UnityEngine.Random.Range(0, 100);
			result = (type < 33) ? eElementType.Ice : (type < 66) ? eElementType.Lightning : eElementType.Fire;
		}		
		return result;
	}
	
	// Transforms a damage level range into a value. 
	public static float	GetLevelDamage(float level_damage_scale)
	{
		// Scales by the player's base health, so 0.1 at base health 500 yields 50.
		float base_health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel);
		float final_damage = base_health * level_damage_scale;
		return final_damage;
	}
	
	/// <summary>
	/// Only queues the object. FixedUpdate moves pending objects into the live lists before
	/// updating them, so an object created during an update does not change a list that is being
	/// enumerated. Null is ignored.
	/// </summary>
	public void	AddNewSceneObject(SceneObject new_scene_object)
	{
		if (new_scene_object != null)
		{
			mPreUpdateList.Add(new_scene_object);
		}
	}
	
	/// <summary>
	/// Checks and pays for a cast, then aims it. It returns null and spends nothing if the element
	/// is on cooldown, focus is too low, or a consumable spell is cast with no crystals. On success
	/// it deducts focus, starts the cooldown, scores each visible living target against the aim
	/// line, and spawns the projectile at the avatar's spell position, aimed at the best target or
	/// else at destination.
	/// </summary>
	public SceneObject	RequestPlayerFire(tProjectileData projectile_type, Vector3 screen_fire_pos, Vector3 projectile_start, Vector3 destination, bool is_player_spell)
	{
		if (mPlayerFocusCooldown[(int)projectile_type.mElementType] > 0.0f)
		{
			return null;
		}
		float player_max_focus = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel);
		// Cost is a fraction of maximum focus. With max focus 200 and mLevelCost 0.15 the cost is
		// 30; upgrades then scale it, and the tutorial halves it to 15.
		float focus_cost = (player_max_focus * projectile_type.mLevelCost);
		float	custom_scale = 1.0f;
		ProjectileManager.ApplySpellCastUpgrades(projectile_type.mProjectileType, ProjectileManager.eSpellUpgradeType.FocusReduce, ref custom_scale);
		focus_cost *= custom_scale;
		// tutorial mods
		if (TutorialManager.TutorialEnabled())
		{
			focus_cost *= 0.5f;
		}
		if (mPlayerFocus < focus_cost)
		{
			return null;
		}
		// Consumables are the elements from Consumable0 up. Outside the tutorial, a player cast of
		// one costs a crystal, taken before focus and cooldown are applied.
		bool	consumable_spell = !TutorialManager.TutorialEnabled() && is_player_spell && projectile_type.mElementType >= eElementType.Consumable0;
		bool	consumable_available = ProfileManager.GetCrystals() > 0;
		if (consumable_spell)
		{
			if (!consumable_available)
			{
				return null;
			}
			ProfileManager.AddCrystals(-1, ProfileManager.PlayerProfile.eTransactionType.Use);
		}
		float	cooldown_scale = 1.0f;
		ProjectileManager.ApplySpellCastUpgrades(projectile_type.mProjectileType, ProjectileManager.eSpellUpgradeType.CD, ref cooldown_scale);
		float	cooldown = projectile_type.mCooldown * cooldown_scale;
		// Dividing by the debug time scale shortens the cooldown when game time is sped up; a
		// scale of 2 halves it.
		cooldown /= SplashObject.mDebugGameTimeScale;
		ProjectileManager.ProjectileStats	spell_upgrade_data = ProjectileManager.GetSpellStats(projectile_type.mProjectileType);
		// At spell level 2 the cost becomes half of current focus, replacing the scaled cost
		// computed above; with 80 focus the cast costs 40.
		if (spell_upgrade_data != null && spell_upgrade_data.mSpellLevel == 2)
		{
			focus_cost = mPlayerFocus * 0.5f;
		}
		mPlayerFocus -= focus_cost;
		mPlayerFocusCooldown[(int)projectile_type.mElementType] = cooldown;
		// mCurrentCooldown keeps the full duration so UpdatePlayerFocus can show progress as time
		// left ÷ full duration.
		mCurrentCooldown[(int)projectile_type.mElementType] = cooldown;
		// tutorial mods
		if (TutorialManager.TutorialEnabled())
		{
			mPlayerFocusCooldown[(int)projectile_type.mElementType] *= 0.5f;
			mCurrentCooldown[(int)projectile_type.mElementType] *= 0.5f;
		}
		
		Vector3	update_position = destination;
		SceneObject target = null;
		float	closest_distance = 1000000.0f;
		float	hit_likelihood = 0.0f;
		Vector3	projectile_path_raw = destination - projectile_start;
		float	spell_max_distance = projectile_path_raw.magnitude;
		Vector3	projectile_path = projectile_path_raw.normalized;
		// Each candidate is split against the aim line: projected_relative is the part along the
		// line and rejected_offset the sideways miss distance. A target whose projection lies
		// beyond the aimed range by more than twice its hit-box depth is skipped.
		foreach (SceneObject creature in mTargetList)
		{
			if (mDeleteObjectList.Contains(creature) || creature.IsDead)
			{
				continue;
			}
			if (!HasLOSToTarget(creature))
			{
				continue;
			}
			Vector3	update_position_other = creature.TargetPosition;
			Vector3	update_relative = update_position_other - projectile_start;
			float	update_distance = update_relative.magnitude;
			Vector3	update_dir = update_relative.normalized;
			float	dot_product = Vector3.Dot(projectile_path, update_dir);
			Vector3	projected_relative = projectile_path * update_distance * dot_product;
			float	hit_margin = creature.mHitBox.z * 2.0f;
			if (projected_relative.magnitude - hit_margin > spell_max_distance)
			{
				continue;
			}
			
			Vector3	rejected_offset = update_relative - projected_relative;
			float	rejected_distance = rejected_offset.magnitude;
			bool	factor_change = (projectile_type.mProjectileType == ProjectileManager.eProjectileType.FrostSurge || projectile_type.mProjectileType == ProjectileManager.eProjectileType.Projection);
			float	angle_margin_max_distance = 6.0f;
			// The accepted cone narrows with distance: 40° at the shooter, 25° at 3 units, and 10°
			// from 6 units out.
			float	angle_margin_in_degrees = (update_distance > angle_margin_max_distance) ? 10.0f : 10.0f + (1.0f - (update_distance / angle_margin_max_distance)) * (40.0f - 10.0f);
			// FrostSurge and Projection never qualify by aim here. Other spells qualify if the
			// target is in front and is either within hit-box width of the line, inside the cone,
			// or closer than twice its hit-box depth.
			bool	factor_position = !factor_change && (dot_product > 0.0f) && (rejected_distance < creature.mHitBox.x || dot_product > Mathf.Cos(angle_margin_in_degrees * Mathf.Deg2Rad) || update_distance < creature.mHitBox.z * 2.0f);
			// Targets that failed the aim test but are within 8 units get a second chance by
			// screen distance. The allowed gap is 6% of screen width plus up to 9% more as the
			// target gets closer; at 4 units the allowance is 10.5%.
			if (!factor_position && update_distance < 8.0f)
			{
				Vector3 enemyOnScreenPos = Instance.GetActiveCamera().WorldToScreenPoint(update_position_other);
				float screenDistance = (enemyOnScreenPos - screen_fire_pos).magnitude;
				float linearScreenPosDistance = screenDistance / Screen.width;
				float percent = 1.0f - update_distance / 8.0f;
				float margin = 6.0f / 100.0f + percent * 9.0f / 100.0f;
				if (linearScreenPosDistance < margin)
				{
					factor_position = true;
				}
			}
			if (factor_position)
			{
				// Lower scores win: (1 - cos angle) × distance². A target exactly on the line
				// scores 0 at any distance, so a well-aligned target beats a nearer one that is
				// off the line.
				float	hit_possibility = 1.0f - dot_product;
				hit_possibility *= (update_distance * update_distance);
				if (hit_possibility < closest_distance)
				{
					closest_distance = hit_possibility;
					target = creature;
					update_position = update_position_other;
					// Lightning spells always hit their chosen target, and LightningStrike aims at
					// the ground beneath it. spell_upgrade_data comes from the GetSpellStats call
					// above.
					if (spell_upgrade_data.mSpellType == ProjectileManager.eProjectileType.LightningArc)
					{
						update_position = update_position_other;
						hit_likelihood = 1.0f;
					}
					else if (spell_upgrade_data.mSpellType == ProjectileManager.eProjectileType.LightningStrike)
					{
						update_position = update_position_other;
						GetGroundPosition(ref update_position);
						hit_likelihood = 1.0f;
					}
					else
					{
						// Other spells get a hit chance from how far the line passes from the
						// target's centre, relative to hit-box width. That chance is then raised
						// toward 1 for targets within 30 units. Example: a miss of 0.5 on width 1
						// gives 0.5; at 15 units far_distance is 0.5, giving 0.5 + 0.5 × 0.5 =
						// 0.75.
						hit_likelihood = (rejected_distance < creature.mHitBox.x || update_distance < creature.mHitBox.z * 2.0f) ? Mathf.Max(0.0f, 1.0f - (rejected_distance / creature.mHitBox.x)) : 0.0f;
						if (hit_likelihood > 0.0f && update_distance <= 30.0f)
						{
							float	far_distance = 1.0f - (update_distance / 30.0f);
							hit_likelihood = far_distance + (1.0f - far_distance) * hit_likelihood;
						}
					}
				}
			}
		}
		
		// The projectile starts from the avatar rather than from projectile_start, which served
		// only for aiming.
		Vector3	avatar_position = MainGameCamera.AvatarGetSpellPosition();
		SceneObject	projectile = ProjectileManager.CreateInstance(projectile_type, avatar_position, update_position, target, hit_likelihood, is_player_spell);
		AddNewSceneObject(projectile);
		
		ProjectileManager.ProjectileStats	spell_data = ProjectileManager.GetSpellStats(projectile_type.mProjectileType);
		MainGameCamera.CompleteFireRequestAnim(spell_data);
		MainGameCamera.AvatarSetFireDirection(projectile_path_raw);
		return projectile;
	}
	
	/// <summary>
	/// Drops a 10-unit ray from 3 units above the point and moves the point to the first solid hit,
	/// so it finds ground down to 7 units below. Leaves world_pos unchanged and returns false when
	/// nothing solid is hit.
	/// </summary>
	public static bool	GetGroundPosition(ref Vector3 world_pos)
	{
		Ray		ray = new Ray(world_pos + Vector3.up * 3.0f, Vector3.down);
		RaycastHit[] hit_array;
		hit_array = Physics.RaycastAll(ray, 10.0f);
		Array.Sort(hit_array, Instance.RayHitComparer);
		bool	result = false;
		for (int i = 0; i < hit_array.Length; ++i)
		{
			if (!hit_array[i].collider.isTrigger)
			{
				world_pos = hit_array[i].point;
				result = true;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Same search as GetGroundPosition, also returning the surface normal. Both outputs stay
	/// unchanged when nothing solid is hit.
	/// </summary>
	public static bool	GetGroundPosNorm(ref Vector3 world_pos, ref Vector3 ground_normal)
	{
		Ray		ray = new Ray(world_pos + Vector3.up * 3.0f, Vector3.down);
		RaycastHit[] hit_array;
		hit_array = Physics.RaycastAll(ray, 10.0f);
		Array.Sort(hit_array, Instance.RayHitComparer);
		bool	result = false;
		for (int i = 0; i < hit_array.Length; ++i)
		{
			if (!hit_array[i].collider.isTrigger)
			{
				ground_normal = hit_array[i].normal;
				world_pos = hit_array[i].point;
				result = true;
 				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Casts from the camera toward the target and treats the target as visible when the first
	/// solid hit lies within its hit-box width of the target position. With no solid hit, hit_point
	/// stays at the target itself, which counts as visible for any positive hit-box width.
	/// </summary>
	public static bool	HasLOSToTarget(SceneObject scene_object)
	{
		Camera	main_camera = Instance.GetActiveCamera();
		Vector3	target_position = scene_object.TargetPosition;
		Vector3	target_on_screen = main_camera.WorldToScreenPoint(target_position);
		Ray		ray = main_camera.ScreenPointToRay(target_on_screen);
		// Distance is measured from 0.1 units along the ray, so the cast ends at about the target
		// position.
		float	distance = (target_position - ray.GetPoint(0.1f)).magnitude;
		RaycastHit[] hit_array;
		hit_array = Physics.RaycastAll(ray, distance);
		Array.Sort(hit_array, Instance.RayHitComparer);
		Vector3	hit_point = target_position;
		for (int i = 0; i < hit_array.Length; ++i)
		{
			if (!hit_array[i].collider.isTrigger)
			{
				hit_point = hit_array[i].point;
				break;
			}
		}
		return (hit_point - target_position).sqrMagnitude < scene_object.mHitBox.x * scene_object.mHitBox.x;
	}
		
	/// <summary>
	/// Turns a screen press into a cast. The ray through that point gives a start just in front of
	/// the camera and a destination at the first solid hit, or 100 units out. A failed player cast
	/// triggers vibration, if enabled, and a fail sound; failures that are not player casts give no
	/// feedback.
	/// </summary>
	public static SceneObject LaunchProjectile(tProjectileData projectile_type, Vector3 screen_fire_pos, bool is_player_projectile)
	{
		if (projectile_type == null)
		{
			return null;
		}
		Camera	main_camera = Instance.GetActiveCamera();
		Ray		ray = main_camera.ScreenPointToRay(screen_fire_pos);
		// ScreenToWorldPoint takes screen_fire_pos.z as depth from the camera, so the start point
		// depends on the z the caller supplies.
		Vector3	projectile_start = main_camera.ScreenToWorldPoint(screen_fire_pos);
		projectile_start += ray.direction * 0.5f;
		RaycastHit[] hit_array;
		hit_array = Physics.RaycastAll(ray, 100);
		Array.Sort(hit_array, Instance.RayHitComparer);
		Vector3	destination = projectile_start + ray.direction * 100.0f;
		for (int i = 0; i < hit_array.Length; ++i)
		{
			if (!hit_array[i].collider.isTrigger)
			{
				destination = hit_array[i].point;
				break;
			}
		}
		
		SceneObject projectile = 
		Instance.RequestPlayerFire(projectile_type, screen_fire_pos, projectile_start, destination, is_player_projectile);
		if (projectile == null && is_player_projectile)
		{
			if (ProfileManager.PlayerProfile.GetVibrateEnabled())
			{
				Handheld.Vibrate();
			}
			AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_Fail, 0.25f, false, true);
		}
		return projectile;
	}
	
	/// <summary>
	/// Called each tick with the element being charged, or None. A change of element tears down the
	/// previous effect, its looping sound and the charge animation. A new effect and sound start
	/// once per charge, and the effect then follows world_position on every call.
	/// </summary>
	public void	UpdateFireCharge(GameManager.eElementType fire_type, Vector3 screen_pos, Vector3 world_position, Vector3 direction)
	{
		if (fire_type != mFireChargingType)
		{
			if (mFireChargingType != eElementType.None)
			{
				MainGameCamera.CancelFireRequestAnim();
				ToolTipManager.NotifySequenceCancelled();
			}
			if (mFireChargingEffect != null)
			{
				UnityEngine.Object.Destroy(mFireChargingEffect);
				mFireChargingEffect = null;
			}
			// Only IDs above zero are stopped; -1 marks that no sound is playing.
			if (mFireChargeAudioRequestID > 0)
			{
				AudioManager.StopEffect(mFireChargeAudioRequestID);
				mFireChargeAudioRequestID = -1;
			}
		}
		mFireChargingType = fire_type;
		if (mFireChargingEffect == null && fire_type != eElementType.None)
		{
			ToolTipManager.NotifySequenceStarted(screen_pos, fire_type);
			mFireChargingEffect = CreateChargingEffect(fire_type);
			if (mFireChargingEffect != null)
			{
				AudioManager.eAudioID audio_id = (fire_type == eElementType.Lightning) ? AudioManager.eAudioID.HUD_Charge_Lightning :
												 (fire_type == eElementType.Fire) ? AudioManager.eAudioID.HUD_Charge_Fire : 
												 AudioManager.eAudioID.HUD_Charge_Ice;
				// The looping sound starts only when the effect was created, so a missing prefab
				// gives no sound.
				mFireChargeAudioRequestID = AudioManager.PlayEffect(audio_id, 1.0f, true, true);
			}
		}
		if (mFireChargingEffect != null)
		{
			mFireChargingEffect.transform.position = world_position;
			// A zero direction keeps the rotation from the previous call.
			if (direction != Vector3.zero)
			{
				mFireChargingEffect.transform.rotation = Quaternion.LookRotation(direction);
			}
			mFireChargingEffect.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			MainGameCamera.BeginFireRequestAnim();
		}
	}
	
	/// <summary>
	/// Loads the charge prefab for Ice, Lightning or Fire with force_load set and instantiates it.
	/// Any other element returns null.
	/// </summary>
	public static GameObject	CreateChargingEffect(eElementType fire_type)
	{
		GameObject	charge_effect = null;
		UnityEngine.Object	charge_prefab = null;
		if (fire_type == eElementType.Lightning)
			charge_prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.SpellChargeLightning, true);
		else if (fire_type == eElementType.Fire)
			charge_prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.SpellChargeFire, true);
		else if (fire_type == eElementType.Ice)
			charge_prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.SpellChargeIce, true);
		if (charge_prefab != null)
		{
			charge_effect = UnityEngine.Object.Instantiate(charge_prefab) as GameObject;
		}
		return charge_effect;
	}
	
	/// <summary>
	/// Defers removal. The object is only queued, without duplicates, and is removed from every
	/// list and destroyed at the end of the current or next FixedUpdate. Until then, targeting and
	/// collision skip it because they check this list.
	/// </summary>
	public void	DestroyObject(SceneObject obj)
	{
		if (!mDeleteObjectList.Contains(obj))
		{
			mDeleteObjectList.Add(obj);
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	// Debug cheat functions
	///////////////////////////////////////////////////////////////////////////
	public void	TogglePlayerInvulnerable()
	{
		SplashObject.mDebugInvulnerable = !SplashObject.mDebugInvulnerable;
	}
	
	public void	RecastLastSpell()
	{
	}
	///////////////////////////////////////////////////////////////////////////
	
	public void	NotifyPlayerDamage(CDamageEvent damage_event)
	{
		// Keeps mPlayerDamageEvents sorted by delay, earliest first. A new event goes before the
		// first entry with an equal or longer delay: with delays [0.5, 1.0], a new 1.0 is inserted
		// at index 1, ahead of the existing 1.0.
		int	idx = 0;
		foreach (CDamageEvent entry in mPlayerDamageEvents)
		{
			if (damage_event.mDelay <= entry.mDelay)
			{
				break;
			}
			++idx;
		}
		mPlayerDamageEvents.Insert(idx, damage_event);
	}
	
	public void	NotifyPlayerReward(float resource_reward)
	{
		// rewards are handled instantly
		if (resource_reward > 0.0f)
		{
			// Rewards are capped at max focus.
			float	max_focus = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel);
			mPlayerFocus = Mathf.Min(max_focus, mPlayerFocus + resource_reward);
		}
	}
	
	/// <summary>
	/// Counts all pending damage down by the frame time, applies every event that has reached zero
	/// from the front of the sorted list, then regenerates. Health is clamped to 0 and to the
	/// maximum. Reaching 0 starts the death animation and stops regeneration, which stays off until
	/// Initialize resets it.
	/// </summary>
	public void	UpdatePlayerHealth()
	{
		foreach (CDamageEvent damage_event in mPlayerDamageEvents)
		{
			damage_event.mDelay -= Time.deltaTime;
		}
		while (mPlayerDamageEvents.Count > 0)
		{
			CDamageEvent	damage_event = mPlayerDamageEvents[0];
			if (damage_event.mDelay > 0.0f)
			{
				break;
			}
			mPlayerHealth = Mathf.Max(0.0f, mPlayerHealth - damage_event.mAmount);
			mPlayerDamageEvents.Remove(damage_event);
			// Debug invulnerability leaves at least 1 health after each hit, so the death branch
			// is not reached.
			if (SplashObject.mDebugInvulnerable)
			{
				mPlayerHealth = Mathf.Max(mPlayerHealth, 1.0f);
			}
			if (mPlayerHealth == 0.0f)
			{
				MainGameCamera.AvatarRequestAnim(MainGameCamera.eAvatarAnim.Death, true, 0.0f);
				mPlayerHealthRechargeRate = 0.0f;
			}
			else if (damage_event.mSource != null)
			{
				// A hit the player survives, with a known source, spawns a shield-hit effect in
				// front of the avatar. It sits 0.15 avatar scales along the direction from half an
				// avatar scale above the avatar toward the attacker.
				Vector3	target_position = damage_event.mSource.TargetPosition;
				Vector3 camera_position = MainGameCamera.AvatarGetPosition();
				camera_position.y += 0.5f * MainGameCamera.AvatarGetScale();
				Vector3 corrected_position = target_position - camera_position;
				corrected_position.Normalize();
				Vector3	spawn_pos = camera_position + corrected_position * 0.15f * MainGameCamera.AvatarGetScale();
				ProjectileManager.CreateShieldHit(spawn_pos, corrected_position);
			}
		}
		float	max_health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel);
		// Regeneration is applied after damage in the same call and is capped at maximum health;
		// the health bar receives the resulting fraction.
		mPlayerHealth = Mathf.Min(max_health, mPlayerHealth + mPlayerHealthRechargeRate * Time.deltaTime);
		{
			float	percent = mPlayerHealth / max_health;
			UIManager.HUDSetHealthBar(percent);
		}
	}

	/// <summary>
	/// Percentages outside 0-1 are ignored rather than clamped.
	/// </summary>
	public void SetPlayerFocusPercent(float percent)
	{
		if ((percent >= 0.0f) && (percent <= 1.0f))
		{
			float	max_focus = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel);
			mPlayerFocus = max_focus * percent;
		}
	}
	
	/// <summary>
	/// Same range rule as SetPlayerFocusPercent; also updates the health bar at once.
	/// </summary>
	public void SetPlayerHealthPercent(float percent)
	{
		if ((percent >= 0.0f) && (percent <= 1.0f))
		{
			float	max_health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel);
			mPlayerHealth = max_health * percent;
			UIManager.HUDSetHealthBar(percent);
		}
	}
	
	/// <summary>
	/// Multiplies focus recharge and the cooldown countdown of None, Ice, Lightning and Fire in
	/// UpdatePlayerFocus; consumable cooldowns ignore it. Initialize resets it to 1.
	/// </summary>
	public void SetPlayerFocusScalar(float scalar)
	{
		mPlayerFocusScalar = scalar;
	}

	/// <summary>
	/// Zeroes every remaining cooldown and refills focus. mCurrentCooldown is left alone; with
	/// nothing remaining, UpdatePlayerFocus reports each element as ready.
	/// </summary>
	public void	ResetAllCooldowns()
	{
		for (int element_type = (int)eElementType.None; element_type < (int)eElementType.Count; ++element_type)
		{
			mPlayerFocusCooldown[element_type] = 0.0f;
		}
		SetPlayerFocusPercent(1.0f);
	}
	
	/// <summary>
	/// Runs each tick while the HUD is enabled. It recharges focus, counts cooldowns down and sends
	/// each to the HUD as a ready fraction; 1 second left of a 4-second cooldown shows 0.75.
	/// </summary>
	public void	UpdatePlayerFocus()
	{
		float	max_focus = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel);
		mPlayerFocus = Mathf.Min(max_focus, mPlayerFocus + (mPlayerFocusRechargeRate * Time.deltaTime * mPlayerFocusScalar) * SplashObject.mDebugGameTimeScale);
		UIManager.HUDSetFocusBar(mPlayerFocus / max_focus);
		ProjectileManager.ProjectileStats	gate_spell_stats = ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.LightningArc];
		ProfileManager.SpellProfile	gate_spell_profile = ProfileManager.GetSpellProfile(gate_spell_stats);
		bool lightning_unlocked = gate_spell_profile.mSpellUnlocked > 0;
		gate_spell_stats = ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.FireBall];
		gate_spell_profile = ProfileManager.GetSpellProfile(gate_spell_stats);
		bool fire_unlocked = gate_spell_profile.mSpellUnlocked > 0;
		// None, Ice, Lightning and Fire use the focus scalar. Outside the tutorial, Lightning and
		// Fire show 0 until the LightningArc or FireBall spell is unlocked.
		for (int element_type = (int )eElementType.None; element_type < (int)eElementType.DamageTypes; ++element_type)
		{
			mPlayerFocusCooldown[element_type] = Mathf.Max(0.0f, mPlayerFocusCooldown[element_type] - Time.deltaTime * mPlayerFocusScalar);
			float percent = (mPlayerFocusCooldown[element_type] > 0) ? 1.0f - (mPlayerFocusCooldown[element_type] / mCurrentCooldown[element_type]) : 1.0f;
			if (!TutorialManager.TutorialEnabled())
			{
				if (element_type == (int)eElementType.Lightning && !lightning_unlocked || element_type == (int)eElementType.Fire && !fire_unlocked)
				{
					percent = 0.0f;
				}
			}
			UIManager.HUDSetElementCD((eElementType)element_type, percent);
		}
		bool	consumable_available = ProfileManager.GetCrystals() > 0;
		// Consumable cooldowns tick at the unscaled rate. With no crystals every consumable shows
		// 0 whatever its cooldown, and the index passed to the HUD counts from 0 at Consumable0.
		for (int element_type = (int)eElementType.Consumable0; element_type < (int)eElementType.Count; ++element_type)
		{
			mPlayerFocusCooldown[element_type] = Mathf.Max(0.0f, mPlayerFocusCooldown[element_type] - Time.deltaTime);
			bool	unlocked = CampaignManager.GetMagicDisciplineUnlocked((eElementType)element_type);
			int	index = element_type - (int)eElementType.Consumable0;
			float	percent = (mPlayerFocusCooldown[element_type] > 0) ? 1.0f - (mPlayerFocusCooldown[element_type] / mCurrentCooldown[element_type]) : 1.0f;
			if (!consumable_available)
			{
				percent = 0.0f;
			}
			UIManager.HUDSetConsumableCD(index, percent, unlocked);
		}
	}
	
	public bool	IsPlayerAlive()
	{
		return mPlayerHealth > 0.0f;
	}

	/// <summary>
	/// While a game message is set, it is drawn as a button with each '|' part separated by a blank
	/// line, so "Ready|Go" shows Ready, an empty line, then Go. Clicking clears it, and nothing
	/// else is drawn until then. The player GUI is also skipped while a script runs.
	/// </summary>
	public void OnGUI()
	{
		float		aspect_ratio = (float)Screen.width / (float)Screen.height;
		Vector3		border_pixels = InputManager.ScreenVector3(0.3f,0.1f * aspect_ratio);
		Vector3		center_pixels = InputManager.ScreenVector3(0.4f, 0.4f * aspect_ratio);
		
		GUIStyle	message_style = new GUIStyle(GUI.skin.button);
		message_style.fontSize = (int)InputManager.ScreenDist(0.04f);
		message_style.wordWrap = true;
		message_style.alignment = TextAnchor.MiddleLeft;
		if (mGameMessage != string.Empty)
		{
			string[] text_array = mGameMessage.Split(new char[]{'|'});
			string text = string.Empty;
			for (int i = 0; i < text_array.Length; ++i)
			{
				if (i > 0)
				{
					text = text + '\n' + '\n';
				}
				text += text_array[i];
				
			}
			if (GUI.Button(new Rect(border_pixels.x, border_pixels.y, center_pixels.x, center_pixels.y), text, message_style))
			{
				mGameMessage = string.Empty;
			}
			return;
		}
		if (ScriptInterface.ScriptInProgress())
		{
			return;
		}
		PlayerController.Instance.OnGUI();
		DebugDraw.Update();
	}

	/// <summary>
	/// Per-frame player input runs only while the player is alive.
	/// </summary>
	public void	FrameUpdate()
	{
		if (!IsPlayerAlive())
		{
			return;
		}
		PlayerController.Instance.FrameUpdate();
	}
	
	/// <summary>
	/// Hit damage is projectile damage × element scale × a random 0.87-1.12, then × 1.3 on a
	/// critical roll and × 1.3 again in the tutorial. Example: 100 base, Lightning on Ice with FPS
	/// modifier 1, gives 140 and then 121.8 to 156.8 before crits. Damage is applied only if the
	/// projectile's OnCollision accepts the hit. projectile must be a GameObjectSpellProjectile or
	/// the cast throws.
	/// </summary>
	public void OnProjectileHitTarget(SceneObject projectile, SceneObject target)
	{
		if (projectile == null || target == null)
		{
			return;
		}
		GameObjectSpellProjectile	proj = (GameObjectSpellProjectile)projectile;
		ProjectileManager.eProjectileType	spell_id = proj.mSpellType;
		
		float damage = projectile.Damage;
		float damage_scale = GetElementDamageScale(target.mElementType, projectile.mElementType);
		damage *= damage_scale;
		damage *= UnityEngine.Random.Range(kRandomDamageMin, kRandomDamageMax);
		bool	critical_strike = false;
		float critical_chance = 0.0f;
		// critical_chance starts at 0, so the roll can succeed only if the upgrade call raises it.
		ProjectileManager.ApplySpellCastUpgrades(spell_id, ProjectileManager.eSpellUpgradeType.CriticalChance, ref critical_chance);
		if (UnityEngine.Random.Range(0.0f, 1.0f) < critical_chance)
		{
			critical_strike = true;
			damage *= 1.3f;
		}
		if (TutorialManager.TutorialEnabled())
		{
			damage *= 1.3f;
		}
		if (damage > 0.0f)
		{
			bool apply_damage = projectile.OnCollision(target);
			if (apply_damage)
			{
				ApplyDamage(projectile.mElementType, target, damage, critical_strike);
				ToolTipManager.NotifyTargetOnDamage(target, projectile);
				float	scale = 0.0f;
				// A DoT upgrade adds a buff carrying damage × scale ÷ 3 with a count of 3; scale
				// 0.6 on a 150 hit passes 30.
				ProjectileManager.ApplySpellCastUpgrades(spell_id, ProjectileManager.eSpellUpgradeType.DoT, ref scale);
				if (scale > 0.0f)
				{
					float	dot_damage = damage * scale / 3.0f;
					BuffManager.AddBuff(target, BuffManager.eBuffType.DoT, projectile.mElementType, dot_damage, 3, 1.0f, false, false, false);
				}
			}
		}
	}

	/// <summary>
	/// A pending hit on the player. mDelay is the seconds left before UpdatePlayerHealth applies
	/// mAmount, and mSource, when not null, places the shield-hit effect.
	/// </summary>
	public class CDamageEvent
	{
		public SceneObject	mSource;
		public float	mDelay;
		public float	mAmount;
		
		public CDamageEvent(SceneObject source, float delay, float amount)
		{
			mSource = source;
			mDelay = delay;
			mAmount = amount;
		}
	};
	
	/// <summary>
	/// The main per-tick step, in this order: audio; a pause while a game message or script is
	/// active; the start-of-level countdown; the level-complete wind-down; wave spawning and the
	/// death check; casting and charge input; health and focus; promotion of pending objects;
	/// object updates; projectile collision; the debug smoke test; deferred deletions;
	/// post-updates. Each early return skips everything after it, including object updates.
	/// </summary>
	public void	FixedUpdate()
	{
		AudioManager.FixedUpdate();
		if (mGameMessage != string.Empty)
		{
			return;
		}
		if (ScriptInterface.ProcessScript())
		{
			return;
		}
		if (mLevelCountdownTimer > 0)
		{
			// During the countdown the physics step is fixed at 0.02 s. The flag makes the first
			// tick after the countdown restore the debug or options value, once.
			Time.fixedDeltaTime = 0.02f;
			mUpdateFixedDeltaTime = true;
			// The first wave spawns once at the start of the countdown, so creatures are already
			// present while the intro plays.
			if (mSpawnOnLevelStart)
			{
				mSpawnOnLevelStart = false;
				bool	level_complete = false;
				SpawnWaveManager.Update(ref level_complete, true);
			}
			// The countdown falls by the frame time each tick; the start sound plays on the tick
			// it reaches zero or below.
			mLevelCountdownTimer -= Time.deltaTime;
			if (mLevelCountdownTimer <= 0.0f)
			{
				AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Start, 1.0f, false, true);
			}
			// While more time is left than the start animation lasts, the avatar is held at the
			// animation's start offset. Once the remaining time fits the animation, it is played.
			// The animation is cleared only when the request is accepted, so a refused request is
			// retried each tick.
			if (mLevelStartAnim != MainGameCamera.eAvatarAnim.None)
			{
				MainGameCamera.AnimData data = MainGameCamera.mAvatarAnimTable[mLevelStartAnim];
				if (mLevelCountdownTimer <= data.mDuration)
				{
					MainGameCamera.AvatarSetPositionOffset(Vector3.zero);
					MainGameCamera.AvatarUpdatePositionAtCamera(true);
					MainGameCamera.AvatarRequestIdle(true, false);
					if (MainGameCamera.AvatarRequestAnim(mLevelStartAnim, true, 0.0f))
					{
						mLevelStartAnim = MainGameCamera.eAvatarAnim.None;
					}
				}
				else
				{
					MainGameCamera.AvatarSetPositionOffset(data.mAnimStartOffset);
					MainGameCamera.AvatarUpdatePositionAtCamera(true);
					MainGameCamera.AvatarRequestIdle(false, true);
				}
			}
			
			ProfileManager.PlayerProfile	profile = ProfileManager.GetCurrentProfile();
			int	spider_highest_level = profile.GetLastMission(eCreatureType.Spider);
			// Starting a cast ends the countdown early for a profile whose last Spider mission is
			// above zero. The timer is set just above zero so the next tick finishes it and plays
			// the start sound, and the abort flag stops this from firing twice.
			if (!mAbortLevelCountdown && spider_highest_level > 0)
			{
				Vector3 cast_screen_pos;
				eElementType cast_fire_type = ProjectileManager.GetProjectileInProgress(out cast_screen_pos);
				if (cast_fire_type != eElementType.None)
				{
					mAbortLevelCountdown = true;
					mLevelCountdownTimer = 0.0001f;
					MainGameCamera.SetCameraFollowCurvePercent(0.9f);
					MainGameCamera.AvatarRequestIdle(true, true);
				}
			}
			return;
		}
		else if (mUpdateFixedDeltaTime)
		{
			mUpdateFixedDeltaTime = false;
			Time.fixedDeltaTime = (SplashObject.mDebugFPSEnabled && SplashObject.mDebugFixedDeltaTime > 0) ? SplashObject.mDebugFixedDeltaTime : OptionsMenuObject.mCurrentFixedDeltaTime;
		}
		UIManager.Update();
		TutorialManager.Update();
		ToolTipManager.Update();
		// After completion the level waits out mLevelCompletedTimer (2 s). cache_timer makes the
		// results step run only on the tick the timer crosses zero; later ticks see a negative
		// timer and do nothing.
		if (mLevelCompleted)
		{
			bool cache_timer = mLevelCompletedTimer > 0.0f;
			mLevelCompletedTimer -= Time.deltaTime;
			if (mLevelCompletedTimer <= 0.0f && cache_timer)
			{
				string	target_count = "Targets killed: " + SpawnWaveManager.mTotalKillCount.ToString() + '\n';
				int		etherium = -1;
				int		crystals = -1;
				// Reward priority on success is the campaign's crystal reward, else its Etherium
				// reward (scaled by kills on Survival missions), else Etherium from kill rewards.
				// A failed level shows no reward text.
				if (mLevelSucceeded)
				{
					if (MainMenuObject.mCurrentCampaignProfile != null && MainMenuObject.mCurrentCampaignProfile.mRewardCrystals > 0)
					{
						crystals = MainMenuObject.mCurrentCampaignProfile.mRewardCrystals;
					}
					else if (MainMenuObject.mCurrentCampaignProfile != null && MainMenuObject.mCurrentCampaignProfile.mRewardEtherium > 0)
					{
						etherium = MainMenuObject.mCurrentCampaignProfile.mRewardEtherium;
						if (MainMenuObject.mCurrentCampaignProfile.mMissionType == CampaignManager.eMissionType.Survival)
						{
							etherium = (int)(etherium * LevelManager.CalculateScaledKillCount());
						}
					}
					else
					{
						etherium = (int)LevelManager.CalculateKillRewards();
					}
				}
				BriefingRoomObject.SetMissionParameters("fe_main_menu", target_count, "Rewards", (etherium > 0) ? (etherium.ToString() + " Etherium") : string.Empty, (crystals > 0) ? (crystals.ToString() + " Crystals") : string.Empty);
				bool	is_tutorial = TutorialManager.TutorialEnabled();
				// The tutorial returns to the chamber without reporting completion; other levels
				// report success or failure and then load the results scene.
				if (is_tutorial)
				{
					LevelManager.LoadLevel("fe_chamber");
				}
				else
				{
					LevelManager.NotifyLevelComplete(mLevelSucceeded);
					LevelManager.LoadLevel("fe_results");
				}
			}
			return;
		}
		bool	level_success = false;
		// SpawnWaveManager reports completion and success. A completed level ends the tick here
		// and starts the 2-second wind-down.
		mLevelCompleted = SpawnWaveManager.Update(ref level_success, false);
		if (mLevelCompleted)
		{
			mLevelSucceeded = level_success;
			mLevelCompletedTimer = 2.0f;
			return;
		}
		// Player death also completes the level and counts as a success only on survival levels.
		// Unlike the wave case this does not return, so the tick goes on, though the later alive
		// check stops it before object updates.
		if (!IsPlayerAlive())
		{
			mLevelCompleted = true;
			mLevelSucceeded = SpawnWaveManager.IsSurvivalLevel;
			mLevelCompletedTimer = 2.0f;
		}
		Vector3 screen_pos;
		// A finished cast is launched unless a camera tooltip is blocking input;
		// mDebugLastProjectileType keeps the last one launched.
		tProjectileData projectile_in_progress = ProjectileManager.GetProjectileCast(out screen_pos);
		bool	input_disabled = ToolTipManager.IsToolTipActive(ToolTipManager.eToolTipIndex.CameraRect) || 
								ToolTipManager.IsToolTipActive(ToolTipManager.eToolTipIndex.CameraPan) || 
								ToolTipManager.IsToolTipActive(ToolTipManager.eToolTipIndex.CameraZoom);
		if (!input_disabled && projectile_in_progress != null)
		{
				mDebugLastProjectileType = projectile_in_progress;
				SceneObject projectile = LaunchProjectile(projectile_in_progress, screen_pos, true);
				ToolTipManager.NotifySequenceCompleted(screen_pos, projectile);
		}
		Vector3	screen_position;
		// A cast still being charged places the charge effect one unit in front of the camera
		// along the press ray. No charge, or blocked input, clears it.
		eElementType fire_type = ProjectileManager.GetProjectileInProgress(out screen_position);
		if (input_disabled || fire_type == eElementType.None)
		{
			Instance.UpdateFireCharge(GameManager.eElementType.None, Vector3.zero, Vector3.zero, Vector3.zero);
		}
		else
		{
			Camera	main_camera = GetActiveCamera();
			Ray 	ray = main_camera.ScreenPointToRay(screen_position);
			Vector3 world_position = ray.GetPoint(1f);
			Instance.UpdateFireCharge(fire_type, screen_position, world_position, ray.direction);
		}
		// With the HUD disabled, pending damage, regeneration, focus recharge and cooldowns all
		// stop.
		if (mHUDEnabled)
		{
			UpdatePlayerHealth();
			UpdatePlayerFocus();
		}
		if (!IsPlayerAlive())
		{
			return;
		}
		// Pending objects move into the live lists here, before updates, so anything created last
		// tick is updated and collision-tested this tick. The type tests use IsSubclassOf, which
		// excludes the base type itself; decoys also accept the exact GameConsumableDecoy type.
		while (mPreUpdateList.Count > 0)
		{
			SceneObject	obj = mPreUpdateList[0];
			if (obj.GetType().IsSubclassOf(typeof(GameObjectSpellProjectile)))
			{
				mProjectileList.Add(obj);
			}
			if (obj.GetType().IsSubclassOf(typeof(GameConsumableDecoy)) ||
				obj.GetType() == typeof(GameConsumableDecoy))
			{
				mDecoyList.Add(obj);
			}
			if (obj.GetType().IsSubclassOf(typeof(GameObjectCreature)))
			{
				mTargetList.Add(obj);
			}
			mSceneObjectList.Add(obj);
			mPreUpdateList.RemoveAt(0);
		}
		
		// Disabled objects stay in the list but skip FixedUpdate.
		foreach (SceneObject obj in mSceneObjectList)
		{
			if (!obj.mDisabled)
			{
				obj.FixedUpdate();
			}
		}
		
		// Projectile collision is swept. Each projectile's path since its last check is tested
		// against each target's path since its last position, so fast objects are not missed
		// between ticks.
		foreach (SceneObject projectile in mProjectileList)
		{
			if (mDeleteObjectList.Contains(projectile))
			{
				continue;
			}
			// Skipped here: projectiles already queued for deletion, default projectiles that have
			// already collided, and AOE lightning past 9 seconds of lifetime.
			if (projectile.GetType().IsSubclassOf(typeof(GameObjectDefaultProjectile)) && 
				(projectile as GameObjectDefaultProjectile).HasCollided)
			{
				continue;
			}
			if (projectile.GetType() == typeof(GameObjectAOELightning)
				&& (projectile as GameObjectDefaultProjectile).mLifetime > 9.0f)
			{
				continue;
			}
			Vector3	projectile_last_position = projectile.mLastUpdatePosition;
			// A zero last position means this projectile has not been checked before, so its path
			// starts at its current position.
			if (projectile_last_position == Vector3.zero)
			{
				projectile_last_position = projectile.mPosition;
			}
			Vector3	projectile_position = projectile.mPosition;
			projectile.mLastUpdatePosition = projectile_position;
			foreach (SceneObject target in mTargetList)
			{
				if (target.IsDead)
					continue;
				if (mDeleteObjectList.Contains(target))
				{
					continue;
				}
				if (target.mExcludeCollisionList.Contains(projectile))
				{
					continue;
				}
				if (projectile == target)
				{
					continue;
				}
				if (target.GetType() == typeof(GameObjectGolem) && !((GameObjectGolem)target).IsActive())
				{
					continue;
				}
				Vector3	creature_last_position = target.LastTargetPosition;
				Vector3	creature_position = target.TargetPosition;
				// Finds an approximate closest approach: the nearest point on the target's path to
				// the projectile, then the nearest point on the projectile's path to that.
				Vector3	creature_nearest_path = FindClosestPointOnLine(projectile_position, creature_last_position, creature_position);
				Vector3	nearest_path = FindClosestPointOnLine(creature_nearest_path, projectile_last_position, projectile_position);
				Vector3	direction_raw = creature_position - nearest_path;
				direction_raw.y = 0.0f;
				// Horizontal squared distance is compared with (hit-box width + 0.25)², so width
				// 0.5 accepts hits within 0.75 units. The projectile point must also be at or
				// above the target's base and below twice (hit-box height + 0.25).
				float	distance = direction_raw.sqrMagnitude;
				float height_diff = nearest_path.y - target.mPosition.y;
				float	min_dist = (target.mHitBox.x + 0.25f) * (target.mHitBox.x + 0.25f);
				float	height_dist = (target.mHitBox.y + 0.25f) * 2.0f;
				// For FrostSurge, when the dot product of the target direction with the
				// avatar-to-projectile offset is below cos 80° (about 0.17) in size, the reach
				// widens to the sum of both hit-box widths.
				if (projectile.GetType() == typeof(GameObjectAOEFFrostSurge))
				{
					Vector3	camera_pos = projectile_position - MainGameCamera.AvatarGetPosition();
					camera_pos.y = 0.0f;
					float	alignment = Vector3.Dot(direction_raw.normalized, camera_pos);
					if (Mathf.Abs(alignment) < Mathf.Cos(80.0f * Mathf.Deg2Rad))
					{
						min_dist = (target.mHitBox.x + projectile.mHitBox.x) * (target.mHitBox.x + projectile.mHitBox.x);
					}
				}
				// Dragon projectiles can also be hit from below, since the height difference is
				// taken as absolute.
				if (target.GetType() == typeof(GameObjectDragonProjectile))
				{
					height_diff = Mathf.Abs(height_diff);
				}
				if (distance < min_dist && height_diff >= 0.0f && height_diff < height_dist)
				{
					OnProjectileHitTarget(projectile, target);
				}
			}
		}
		// Debug smoke test: once the countdown is over, each tick kills the nearest living,
		// non-fading creature, using its counter element and its full health as damage. Missions
		// with a crystal reward are excluded.
		bool count_timer;
		if (GameLevelIsActive(out count_timer))
		{
			if (!count_timer)
			{
				// Debug survival:smoke test
				bool disable_smoke_test = false;
				if (MainMenuObject.mCurrentCampaignProfile != null && MainMenuObject.mCurrentCampaignProfile.mRewardCrystals > 0)
				{
					disable_smoke_test = true;
				}
				if (SplashObject.mDebugSmokeTest && !disable_smoke_test)
				{
					GameObjectCreature closest_creature = null;
					float closest_distance = 100000000.0f;
					Vector3 player_position = MainGameCamera.AvatarGetPosition();
					foreach (SceneObject target in mTargetList)
					{
						if (target.IsDead)
							continue;
						if (mDeleteObjectList.Contains(target))
						{
							continue;
						}
						if (!target.GetType().IsSubclassOf(typeof(GameObjectCreature)))
						{
							continue;
						}
						GameObjectCreature creature = (GameObjectCreature)target;
						if (creature.IsFading)
						{
							continue;
						}
						float distance_sq = (creature.mPosition - player_position).sqrMagnitude;
						if (distance_sq < closest_distance)
						{
							closest_distance = distance_sq;
							closest_creature = creature;
						}
					}
					if (closest_creature != null)
					{
						GameManager.eElementType damage_type = GetCounterElementType(closest_creature.mElementType);
						ApplyDamage(damage_type, closest_creature, closest_creature.Health, false);
					}
				}
			}
		}
		// Deferred deletions run after all updates and collisions, so nothing iterated above
		// changes mid-loop. Each object leaves every list and is destroyed along with its Unity
		// owner.
		while (mDeleteObjectList.Count > 0)
		{
			SceneObject obj = mDeleteObjectList[0];
			mDeleteObjectList.RemoveAt(0);
			if (mTargetList.Contains(obj))
			{
				mTargetList.Remove(obj);
			}
			if (mProjectileList.Contains(obj))
			{
				mProjectileList.Remove(obj);
			}
			if (mDecoyList.Contains(obj))
			{
				mDecoyList.Remove(obj);
			}
			mSceneObjectList.Remove(obj);
			obj.Destroy();
			UnityEngine.Object.Destroy(obj.mOwner);
		}
		// PostFixedUpdate runs only for objects that survived this tick's deletions.
		foreach (SceneObject obj in mSceneObjectList)
		{
			obj.PostFixedUpdate();
		}
	}
	
	/// <summary>
	/// Scales damage by the realm factor, lets the target apply it through OnDamage, and uses the
	/// returned amount for feedback. For display the amount is divided back by any realm scale
	/// above 1 and shown as its square root with a K, M, B or T suffix: 4,000,000 shows "2.00 K"
	/// and 100 shows "10". Text, level notification and sound all need at least 1 damage.
	/// </summary>
	public static void	ApplyDamage(eElementType damage_type, SceneObject target, float damage_amount, bool is_critical_strike, bool no_sound = false, bool no_anim = false)
	{
		float	realm_damage_scale = LevelManager.GetRealmDamageScale();
		float	campaign_damage = damage_amount * realm_damage_scale;
		damage_amount = target.OnDamage(damage_type, campaign_damage, no_sound, no_anim);
		if (damage_amount > 0.0f)
		{
			if (realm_damage_scale > 1.0f)
			{
				damage_amount /= realm_damage_scale;
			}
			float	sqrt = Mathf.Sqrt(damage_amount);
			string	damage_text;
			if (sqrt >= 1e12f)
			{
				damage_text = string.Format("{0:f2}", (sqrt / 1e12f)) + " T";
			}
			else if (sqrt >= 1e9f)
			{
				damage_text = string.Format("{0:f2}", (sqrt / 1e9f)) + " B";
			}
			else if (sqrt >= 1e6f)
			{
				damage_text = string.Format("{0:f2}", (sqrt / 1e6f)) + " M";
			}
			else if (sqrt >= 1e3f)
			{
				damage_text = string.Format("{0:f2}", (sqrt / 1e3f)) + " K";
			}
			else
			{
				damage_text = ((int)sqrt).ToString();
			}
			if (damage_amount >= 1.0f)
			{
				if (!Instance.IsDebugCameraActive())
				{
					DebugDraw.FloatingText(target.TargetPosition, damage_text, GetElementColor(damage_type), 4.0f, (is_critical_strike) ? 1.5f : 1.0f);
				}
				
				// Damage goes to LevelManager as a fraction of the player's base health; 50
				// against 500 is 0.1.
				float	max_health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, true);
				float	percent_damage = damage_amount / max_health;
				LevelManager.NotifyElementDamage(damage_type, percent_damage);
				
				// play hit fx based on  element
				if (!no_sound)
				{
					// The impact sound matches the damage element; consumables and None use the
					// plain impact.
					float	volume = 0.5f;
					if (damage_type == eElementType.Ice)
					{
						AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Impact_Ice, volume, false, true);
					}
					else if (damage_type == eElementType.Lightning)
					{
						AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Impact_Lightning, volume, false, true);
					}
					else if (damage_type == eElementType.Fire)
					{
						AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Impact_Fire, volume, false, true);
					}
					else
					{
						AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Impact_None, volume, false, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Zero when the point lies on the segment; otherwise the distance to the nearest point of the
	/// segment, not of the infinite line.
	/// </summary>
	public static float	DistancePointLine(Vector3 pos, Vector3 v_start, Vector3 v_end)
	{
		Vector3	nearest_pos = FindClosestPointOnLine(pos, v_start, v_end);
		if (nearest_pos != pos)
		{
			return (nearest_pos - pos).magnitude;
		}
		return 0.0f;
	}
	
	/// <summary>
	/// Projects pos onto the segment and clamps it to the segment's ends. Example: start (0,0,0),
	/// end (10,0,0) and pos (12,3,0) give 12, clamped to 10, so (10,0,0). A zero-length segment
	/// returns its start.
	/// </summary>
	public static Vector3	FindClosestPointOnLine(Vector3 pos, Vector3 v_start, Vector3 v_end)
	{
		if (v_start == v_end)
		{
			return v_start;
		}
		Vector3	projectile_path = v_end - v_start;
		float	projectile_length = projectile_path.magnitude;
		projectile_path.Normalize();
		Vector3	lateral_diff = pos - v_start;
		float	displacement = Vector3.Dot(lateral_diff, projectile_path);
		Vector3	nearest_pos = v_start + projectile_path * Mathf.Clamp(displacement, 0.0f, projectile_length);
		return nearest_pos;
	}
	
	/// <summary>
	/// Orders RaycastHit values by distance, nearest first, for Array.Sort on RaycastAll results;
	/// both arguments must be boxed RaycastHit values.
	/// </summary>
	public class CRayHitComparer : IComparer
	{
		public CRayHitComparer()
		{
		}
		
		public int Compare(object x, object y)
		{
			RaycastHit	x_hit = (RaycastHit)x;
			float	x_dist = x_hit.distance;
			return x_dist.CompareTo(((RaycastHit)y).distance);
		}
	}

	/// <summary>
	/// Setting a non-empty message pauses FixedUpdate and takes over OnGUI until the player clicks
	/// it away; '|' separates paragraphs.
	/// </summary>
	[ScriptFunction("GameMessage")]
	public static void	GameMessage(string msg)
	{
		mGameMessage = msg;
	}
	
	[ScriptFunction("SetHUDEnabled")]
	public static void	SetHUDEnabled(bool enabled)
	{
		// Disabling stops UpdatePlayerHealth and UpdatePlayerFocus in FixedUpdate; Initialize
		// turns it back on.
		Instance.mHUDEnabled = enabled;
	}
	
	[ScriptFunction("SetWorldEffectsScale")]
	public static void	SetWorldEffectsScale(float size, float radius)
	{
		mWorldEffectsSize = size;
		mWorldEffectsRadius = radius;
	}
	
	[ScriptFunction("SetLevelStartAnim")]
	public static void	SetLevelStartAnim(string anim_name, float level_start_time)
	{
		Instance.mLevelStartAnim = MainGameCamera.eAvatarAnim.None;
		Instance.mLevelCountdownTimer = level_start_time;
		// Only animations at or after Looking can be matched. A match extends the countdown
		// by the animation's duration. An unknown name leaves the anim at None with the base
		// countdown.
		for (int i = (int)MainGameCamera.eAvatarAnim.Looking; i < (int)MainGameCamera.eAvatarAnim.Count; ++i)
		{
			if (anim_name == ((MainGameCamera.eAvatarAnim)i).ToString())
			{
				Instance.mLevelStartAnim = (MainGameCamera.eAvatarAnim)i;
				Instance.mLevelCountdownTimer += MainGameCamera.mAvatarAnimTable[Instance.mLevelStartAnim].mDuration;
				break;
			}
		}
	}
	
	/// <summary>
	/// One queued announcement; its fields are stored as given.
	/// </summary>
	public class AnnouncementDetails
	{
		public eAnnounceType mType;
		public string	mTitle;
		public string 	mMessage;
		
		public AnnouncementDetails(eAnnounceType announce_type, string msg_title, string message)
		{
			mType = announce_type;
			mTitle = msg_title;
			mMessage = message;
		}
	}
	
	/// <summary>
	/// Appends to the static queue in call order. Initialize does not clear this queue.
	/// </summary>
	public static void	AddAnnouncement(eAnnounceType announce_type, string msg_title, string message)
	{
		mAnnouncementQueue.Enqueue(new AnnouncementDetails(announce_type, msg_title, message));
	}

	/// <summary>
	/// Set by the constructor; the static methods reach per-level state through it.
	/// </summary>
	public static GameManager	Instance;
	/// <summary>
	/// Set during the start countdown so the first tick after it restores Time.fixedDeltaTime.
	/// </summary>
	public bool	mUpdateFixedDeltaTime = false;
	
	public GameObject mMainCharacter;
	
	CRayHitComparer	mRayHitComparer;
	/// <summary>
	/// Every live object. The target, projectile and decoy lists are subsets filled from
	/// mPreUpdateList in FixedUpdate.
	/// </summary>
	public List<SceneObject> mSceneObjectList;
	/// <summary>
	/// Objects queued by DestroyObject, emptied at the end of each FixedUpdate that reaches that
	/// step.
	/// </summary>
	public List<SceneObject> mDeleteObjectList;
	public List<SceneObject> mPreUpdateList;
	public List<SceneObject> mTargetList;
	public List<SceneObject> mProjectileList;
	public List<SceneObject> mDecoyList;
	
	tProjectileData	mDebugLastProjectileType;
	
	public MainGameCamera.eAvatarAnim	mLevelStartAnim = MainGameCamera.eAvatarAnim.None;
	/// <summary>
	/// Seconds left before play starts; while above zero, FixedUpdate runs only the countdown
	/// branch.
	/// </summary>
	public float	mLevelCountdownTimer = 0.0f;
	public bool		mSpawnOnLevelStart = false;
	public bool		mAbortLevelCountdown = false;
	
	public bool		mLevelCompleted = false;
	public bool		mLevelSucceeded = false;
	/// <summary>
	/// Seconds of wind-down after completion before the next scene loads.
	/// </summary>
	float			mLevelCompletedTimer = 0.0f;
	
	float			mPlayerHealthRechargeRate;
	float			mPlayerHealth;
	/// <summary>
	/// Kept sorted by mDelay, ascending, by NotifyPlayerDamage.
	/// </summary>
	List<CDamageEvent>	mPlayerDamageEvents;
	
	float			mPlayerFocusRechargeRate;
	public float	mPlayerFocus;
	/// <summary>
	/// Both arrays are indexed by eElementType: mCurrentCooldown holds each element's last full
	/// cooldown and mPlayerFocusCooldown the time left.
	/// </summary>
	float[]			mCurrentCooldown;
	float[]			mPlayerFocusCooldown;
	/// <summary>
	/// Static, and reset in Initialize rather than in the constructor.
	/// </summary>
	static float	mTargetTimeScale = 1.0f;
	static float	mPlayerFocusScalar = 1.0f;

	/// <summary>
	/// Built once by InitializeTables and kept across levels.
	/// </summary>
	public static Dictionary<eElementType, Color>	mElementColorTable = null;
	static float[,]	gDamageScaleTable = null;
	public static Queue<AnnouncementDetails>	mAnnouncementQueue = new Queue<AnnouncementDetails>();

	/// <summary>
	/// The element currently being charged and its effect; None and null when no charge is shown.
	/// </summary>
	eElementType	mFireChargingType = eElementType.None;
	GameObject		mFireChargingEffect = null;

	bool	mHUDEnabled = true;
	
	/// <summary>
	/// -1 when no charge sound is playing.
	/// </summary>
	int		mFireChargeAudioRequestID = -1;
	
	// DEBUG INFORMATION
	public int			mDebugPlayerHealthBarID;
	public int			mDebugPlayerHealthFrameID;
	public int[]		mDebugPlayerFocusChargeID = new int[(int)eElementType.Count];
	public int[]		mDebugPlayerFocusCooldownID = new int[(int)eElementType.Count];
	public int			mDebugPlayerFocusFrameID;
}
