/*
 * Keeps a static catalogue of spells and their upgrades, turns completed input gestures into
 * pending casts, and spawns the scene object for each cast. Initialize fills two lookup tables:
 * one of per-spell stats (element, tier, gesture sequences, costs, icon) and one of per-spell
 * upgrade sets; the upgrade helpers read them and scale each value by the player's current upgrade
 * level from ProfileManager. Scripts register gesture names through AddProjectileType or
 * AddProjectileByLevel, which hook NotifyOnComplete into PlayerController; a completed gesture is
 * stored with a timestamp, and GetProjectileCast hands it out once if it is polled within 0.15
 * seconds. CreateInstance then works out the damage and dispatches to a Create* factory, which
 * instantiates a cached prefab, aims its EffectSettings at a new empty GameObject and wraps it in
 * a SceneObject subclass. Initialize must run before any method that touches the sequence
 * registry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ProjectileManager
{
    /// <summary>
    /// Maps a registered input sequence name to its projectile data. It is only created by
    /// Initialize, so NotifyOnComplete, FindProjectileType, AddProjectileType and
    /// GetProjectileInProgress throw a NullReferenceException if they run before Initialize has
    /// been called.
    /// </summary>
    private static Dictionary<string, tProjectileData> mProjectileTypes;
    /// <summary>
    /// Holds the most recently completed cast until GetProjectileCast consumes it. A newer
    /// completion overwrites it even if it was never read, so at most one cast is pending at a
    /// time.
    /// </summary>
    private static tProjectileData mProjectileCast = null;
    /// <summary>
    /// Screen position at which the last accepted sequence completed. GetProjectileCast writes it
    /// to its out parameter even when it has no cast to return.
    /// </summary>
    private static Vector3 mProjectileScreenPos = new Vector3();
    /// <summary>
    /// Time.time of the last accepted completion. GetProjectileCast compares against it and treats
    /// any cast older than 0.15 seconds as expired.
    /// </summary>
    private static float mProjectileCastTimestamp = 0.0f;

    /// <summary>
    /// Static stats per spell type. Initialize builds this table only while it is null, so later
    /// Initialize or ClearProjectiles calls keep the existing table. Entries whose mSpellLevel is 0
    /// (None and IceExplosion) stay in the table but GetSpellStats reports them as absent.
    /// </summary>
    public static Dictionary<eProjectileType, ProjectileStats> mProjectileTable = null;
    /// <summary>
    /// Upgrade sets keyed by spell. Only the twelve elemental spells get an entry, so for None,
    /// IceExplosion, the three consumables and the other types, every upgrade lookup returns null
    /// and the upgrade helpers leave their values unchanged.
    /// </summary>
    public static Dictionary<eProjectileType, SpellUpgradeTable> mSpellUpgradeStats = null;
    /// <summary>
    /// Shield hit effects created by CreateShieldHit. That method scans this list so it can reuse
    /// an effect that is already playing at the same spot, and Initialize empties the list.
    /// </summary>
    public static List<GameObjectShieldHit> mShieldHitList = new List<GameObjectShieldHit>();

    /// <summary>
    /// The set of upgrades one spell offers, keyed by upgrade type. A spell can therefore hold at
    /// most one upgrade of each type, and Dictionary.Add throws an ArgumentException if the same
    /// type is added twice.
    /// </summary>
    public class SpellUpgradeTable
    {
        public ProjectileManager.eProjectileType mSpellType;
        public Dictionary<ProjectileManager.eSpellUpgradeType, SpellUpgradeStats> mUpgradeTable;
        public SpellUpgradeTable(ProjectileManager.eProjectileType spell_type)
        {
            mSpellType = spell_type;
            // The dictionary is created here so callers can Add to it straight after construction,
            // as Initialize does.
            mUpgradeTable = new Dictionary<eSpellUpgradeType, SpellUpgradeStats>();
        }
    }

    /// <summary>
    /// One purchasable upgrade. mLevelValue is a per-level step: callers multiply it by the
    /// player's current level in that upgrade, so 0.05 at level 3 contributes 0.15. The constructor
    /// does not assign mSpellType; the owning spell is known from the SpellUpgradeTable key.
    /// </summary>
    public class SpellUpgradeStats
    {
        public ProjectileManager.eProjectileType mSpellType;
        public ProjectileManager.eSpellUpgradeType mSpellUpgradeType;
        public string mSpellUpgradeName;
        /// <summary>
        /// The sign of this value matters. Negative steps such as -0.05 for FocusReduce and -0.10
        /// for MoveSpeed lower the value they are added to instead of raising it.
        /// </summary>
        public float mLevelValue = 0.0f;
        /// <summary>
        /// In the tables that Initialize builds, the five upgrades of each spell cost 2, 4, 6, 8
        /// and 10, in the order they are added.
        /// </summary>
        public int mCostMasteryLevel = 0;
        public int mCostPower = 0;
        public int mCostCrystals = 0;
        public string mIconName;

        public SpellUpgradeStats(ProjectileManager.eSpellUpgradeType upgrade_type, string upgrade_name, float level_value, int cost_mastery_level, int cost_power, int cost_crystals, string icon_name)
        {
            mSpellUpgradeType = upgrade_type;
            mSpellUpgradeName = upgrade_name;
            mLevelValue = level_value;
            mCostMasteryLevel = cost_mastery_level;
            mCostPower = cost_power;
            mCostCrystals = cost_crystals;
            mIconName = icon_name;
        }
    }

    /// <summary>
    /// Static description of a spell. mSpellLevel is a tier from 1 to 4 that feeds
    /// GetProjectileStatsByLevel and the focus rule in CreateInstance, while 0 marks a placeholder
    /// that GetSpellStats hides and AddProjectileType refuses to register.
    /// </summary>
    public class ProjectileStats
    {
        public ProjectileManager.eProjectileType mSpellType;
        public GameManager.eElementType mElementType;
        public string mSpellName;
        public int mSpellLevel = 0;
        /// <summary>
        /// Gesture tokens separated by spaces, such as "left clock". An empty mRightSequence, as on
        /// the lightning and fire spells, means the spell has no second gesture form.
        /// </summary>
        public string mLeftSequence;
        public string mRightSequence;
        /// <summary>
        /// Costs stored alongside the spell. In the table that Initialize builds, every spell has a
        /// power and crystal cost of 0, and only the player level cost varies (1, 3, 4, 5 or 6).
        /// </summary>
        public int mCostPlayerLevel = 0;
        public int mCostPower = 0;
        public int mCostCrystals = 0;
        public string mIconName;

        public ProjectileStats(ProjectileManager.eProjectileType spell_type, GameManager.eElementType element_type, string spell_name, int spell_level, string left_sequence, string right_sequence, int cost_player_level, int cost_power, int cost_crystals, string icon_name)
        {
            mSpellType = spell_type;
            mElementType = element_type;
            mSpellName = spell_name;
            mSpellLevel = spell_level;
            mLeftSequence = left_sequence;
            mRightSequence = right_sequence;
            mCostPlayerLevel = cost_player_level;
            mCostPower = cost_power;
            mCostCrystals = cost_crystals;
            mIconName = icon_name;
        }
    }

    /// <summary>
    /// The values run without gaps from 0 up to Count. AddProjectileType relies on this: it loops
    /// over 0..Count-1 and compares each ToString() name, so renaming a member changes the type
    /// string that scripts must pass.
    /// </summary>
    public enum eProjectileType
    {
        None         = 0,

        Snowball     = 1,
        IceLance     = 2,
        IceBomb      = 3,
        FrostSurge   = 4,
        LightningArc = 5,
        LightningStrike = 6,
        LightningBall = 7,
        LightningStorm = 8,
        FireBall     = 9,
        FireBolt     = 10,
        FireStorm    = 11,
        FireMeteor   = 12,
        Haste        = 13,
        Projection   = 14,
        LastStand    = 15,
        BlackMeteorSpawn = 16,
        DragonFireBall = 17,
        ShieldHit    = 18,
        IceExplosion = 19,
        /// <summary>
        /// Count is a sentinel used as a loop bound, not a spell, and it must stay the highest
        /// value.
        /// </summary>
        Count        = 20
    };

    /// <summary>
    /// Of these types, only CriticalChance, Damage, FocusReduce, DoT, MoveSpeed, Knockback and Stun
    /// appear in the tables that Initialize builds. The collision code acts only on MoveSpeed, Stun
    /// and Knockback.
    /// </summary>
    public enum eSpellUpgradeType
    {
        None           = 0,
        CriticalChance = 1,//Chance of multiplied damage
        Damage         = 2,
        CD             = 3, //Cooldown
        FocusRegen     = 4,
        FocusReduce    = 5, // focus cost when starting to cast
        DoT            = 6, // Damage Over Time
        AoE            = 7,
        MoveSpeed      = 8, // Slow movement
        Knockback      = 9,
        Stun           = 10,
        LifeSteal      = 11,
        /// <summary>
        /// Count is a sentinel for the number of upgrade types; it is not a real upgrade.
        /// </summary>
        Count = 12
    }

    /// <summary>
    /// Returns null in three cases: the table has not been built, the type has no entry, or the
    /// entry's tier is 0. None and IceExplosion therefore always give null, and CreateInstance
    /// checks for null before it reads the tier.
    /// </summary>
    public static ProjectileStats GetSpellStats(eProjectileType spell_type)
    {
        if (mProjectileTable == null)
        {
            return null;
        }
        if (mProjectileTable.ContainsKey(spell_type) == false)
        {
            return null;
        }
        ProjectileStats stats = mProjectileTable[spell_type];
        // A tier of 0 marks a placeholder entry that exists only so that table lookups by type
        // succeed.
        if (stats.mSpellLevel == 0)
        {
            return null;
        }
        return stats;
    }

    /// <summary>
    /// Goes through GetSpellStats first, so a spell with tier 0 reports no upgrades even if an
    /// upgrade table exists for it. Every missing link in the chain gives null rather than an
    /// exception.
    /// </summary>
    public static SpellUpgradeStats GetSpellUpgradeStats(eProjectileType spell_type, eSpellUpgradeType upgrade_type)
    {
        ProjectileStats spell_stats = GetSpellStats(spell_type);
        if (spell_stats == null)
        {
            return null;
        }

        if (mSpellUpgradeStats == null)
        {
            return null;
        }

        if (mSpellUpgradeStats.ContainsKey(spell_type) == false)
        {
            return null;
        }

        SpellUpgradeTable upgrade_table = mSpellUpgradeStats[spell_type];
        // mSpellUpgradeStats is public, so a null value could be stored under a key; Initialize
        // itself never stores one.
        if (upgrade_table == null)
        {
            return null;
        }

        if (upgrade_table.mUpgradeTable.ContainsKey(upgrade_type) == false)
        {
            return null;
        }

        return upgrade_table.mUpgradeTable[upgrade_type];
    }

    /// <summary>
    /// Adds the bonus to the value the caller passes in instead of replacing it, so the caller
    /// supplies the base value. CreateInstance passes 1.0 for Damage: with Frostbite (0.1 per
    /// level) at level 3, the factor becomes 1.3. If the spell has no upgrade table, the value is
    /// left unchanged.
    /// </summary>
    public static void ApplySpellCastUpgrades(eProjectileType projectile_type, eSpellUpgradeType upgrade_type, ref float upgrade_value)
    {
        if (mSpellUpgradeStats == null || mSpellUpgradeStats.ContainsKey(projectile_type) == false)
        {
            return;
        }

        SpellUpgradeTable upgrade_table = mSpellUpgradeStats[projectile_type];
        if (upgrade_table == null || upgrade_table.mUpgradeTable == null)
        {
            return;
        }

        //Bonuses for damage
        foreach (SpellUpgradeStats upgrade_stats in upgrade_table.mUpgradeTable.Values)
        {
            // The loop asks ProfileManager for the level of every upgrade in the table, but only
            // the entry of the requested type adds anything. Since each type appears at most once
            // per table, the result is at most one addition.
            bool upgrade_disabled = false;
            // mProjectileTable is indexed here without a check. Every spell that Initialize gives
            // an upgrade table also has a stats entry, but a table added by other code without a
            // matching stats entry would throw KeyNotFoundException.
            int upgrade_level = ProfileManager.GetCurrentSpellUpgradeLevel(mProjectileTable[projectile_type], upgrade_stats.mSpellUpgradeType, ref upgrade_disabled);
            if (upgrade_level > 0 && upgrade_stats.mSpellUpgradeType == upgrade_type)
            {
                // The bonus is linear in level: mLevelValue * level. FocusReduce at -0.05 and
                // level 2 subtracts 0.1 from the value.
                upgrade_value += upgrade_stats.mLevelValue * upgrade_level;
            }
        }
    }

    /// <summary>
    /// Turns a spell's MoveSpeed, Stun and Knockback upgrades into effects on a target that was
    /// hit: a MoveSpeed buff through BuffManager and/or a short air transition. The early exits for
    /// targets already in a transition, for creatures with kDisableKnockback and for bird types
    /// come before any upgrade is read, so they block slows and stuns as well as knockback.
    /// </summary>
    public static void ApplySpellCollisionBuffs(SceneObject target, Vector3 collision_pos, eProjectileType projectile_type, GameManager.eElementType element_type)
    {
        // A non-negative transition ID means the target is already in a transition, so a second
        // knockback or debuff is not applied on top of it.
        if (target.GetCurrentTransitionID() >= 0)
        {
            return;
        }

        // IsSubclassOf is strict: it matches only types derived from GameObjectCreature, not an
        // object whose runtime type is exactly GameObjectCreature.
        if (target.GetType().IsSubclassOf(typeof(GameObjectCreature)))
        {
            GameObjectCreature creature = ((GameObjectCreature)target);
            if (creature.kDisableKnockback == true)
            {
                return;
            }
            
            if (target.GetType().IsSubclassOf(typeof(GameObjectBird)))
            {
                return;
            }
        }

        // Spells without an upgrade table, including the consumables, produce no debuffs.
        if (mSpellUpgradeStats == null || mSpellUpgradeStats.ContainsKey(projectile_type) == false)
        {
            return;
        }
        SpellUpgradeTable upgrade_table = mSpellUpgradeStats[projectile_type];
        if (upgrade_table == null || upgrade_table.mUpgradeTable == null)
        {
            return;
        }

        //Debuffs
        float knockback_distance = 0;
        // move_speed and knockback_distance act as flags as well as amounts: 0 means that effect
        // is not applied. knockstun_factor is the value passed to AddBuff after the speed, and it
        // keeps the largest slow cooldown or stun length found.
        float move_speed = 0.0f;
        float knockstun_factor = 0.0f;
        foreach (SpellUpgradeStats upgrade_stats in upgrade_table.mUpgradeTable.Values)
        {
            bool upgrade_disabled = false;
            int upgrade_level = ProfileManager.GetCurrentSpellUpgradeLevel(mProjectileTable[projectile_type], upgrade_stats.mSpellUpgradeType, ref upgrade_disabled);
            // Upgrades the player has not bought (level 0) are skipped.
            if (upgrade_level > 0)
            {
                if (upgrade_stats.mSpellUpgradeType == eSpellUpgradeType.MoveSpeed)
                {
                    if (mProjectileTable.ContainsKey(projectile_type))
                    {
                        ProjectileStats proj_stats = mProjectileTable[projectile_type];
                        // The element scalar from GameManager weighs the target's element against
                        // the spell's element, so the same upgrade level can slow different
                        // targets by different amounts.
                        float match_scalar = GameManager.GetElementDamageScale(target.mElementType, proj_stats.mElementType);
                        // Worked example: Glaciate is -0.10 per level, so at level 2 with a scalar
                        // of 1 the speed value is -0.2.
                        move_speed = upgrade_stats.mLevelValue * upgrade_level * match_scalar;
                        {
                            float strength = 0.0f, cooldown = 0.0f, cost = 0.0f;
                            // The slow's duration value is taken from the spell tier's cooldown:
                            // 1, 2, 5 and 7 for tiers 1 to 4. If the tier were outside 1 to 4, the
                            // whole method would return here and apply nothing, not even
                            // knockback.
                            if (GetProjectileStatsByLevel(proj_stats.mSpellLevel, ref strength, ref cooldown, ref cost) == false)
                            {
                                return;
                            }

                            if (cooldown > knockstun_factor)
                            {
                                knockstun_factor = cooldown;
                            }
                        }
                    }
                }
                else if (upgrade_stats.mSpellUpgradeType == eSpellUpgradeType.Stun)
                {
                    if (mProjectileTable.ContainsKey(projectile_type))
                    {
                        ProjectileStats proj_stats = mProjectileTable[projectile_type];
                        float match_scalar = GameManager.GetElementDamageScale(target.mElementType, proj_stats.mElementType);
                        float stun_duration = upgrade_stats.mLevelValue * upgrade_level * match_scalar;
                        // A stun replaces the slow only when its length is larger than the current
                        // factor, and the speed value is then set to -1. No table that Initialize
                        // builds holds both MoveSpeed and Stun, so the two branches never compete
                        // for those spells. Example: Electrocute is 0.4 per level, so level 3
                        // gives 1.2.
                        if (stun_duration > knockstun_factor)
                        {
                            knockstun_factor = stun_duration;
                            move_speed = -1.0f;
                        }
                    }
                }
                else if (upgrade_stats.mSpellUpgradeType == eSpellUpgradeType.Knockback)
                {
                    // Unlike the other two branches this indexes without ContainsKey, but the
                    // level query above has already indexed the same key. Example: Erupt on
                    // FireBall is 0.2 per level, so level 2 gives a knockback distance of 0.4.
                    ProjectileStats proj_stats = mProjectileTable[projectile_type];
                    float match_scalar = GameManager.GetElementDamageScale(target.mElementType, proj_stats.mElementType);
                    knockback_distance = upgrade_stats.mLevelValue * upgrade_level * match_scalar;
                }
            }
        }

        // Any non-zero value triggers the buff, including the negative slows and the -1 set by a
        // stun.
        if (move_speed != 0.0f)
        {
            BuffManager.AddBuff(target, BuffManager.eBuffType.MoveSpeed, element_type, move_speed, 0, knockstun_factor, false, false, false);
        }
        if (knockback_distance != 0.0f)
        {
            // The push direction is flattened to the ground plane and points from the impact point
            // to the target. If the two points coincide horizontally, Unity's Normalize returns a
            // zero vector, and the target stays at the same ground position.
            Vector3 knock_dir = target.mPosition - collision_pos;
            knock_dir.y = 0;
            knock_dir.Normalize();

            // The camera's forward vector is flattened in the same way, so the comparison below
            // measures only the horizontal angle.
            Camera cam = GameManager.Instance.GetActiveCamera();
            Vector3 cam_dir = cam.transform.forward;
            cam_dir.y = 0;
            cam_dir.Normalize();

            // If the push direction falls outside the cone around the camera's forward direction,
            // it is replaced below by a diagonal that leans to the side it was already on.
            float cos_angle = Vector3.Dot(cam_dir, knock_dir);
            if (cos_angle < Mathf.Cos(45.0f))
            {
                // horizontal_dir is perpendicular to the flattened camera forward and lies in the
                // ground plane. For a forward of +z, Cross(+z, up) gives -x.
                Vector3 horizontal_dir = Vector3.Cross(cam_dir, Vector3.up);
                float dot_value = Vector3.Dot(knock_dir, horizontal_dir);
                // This comparison amounts to asking whether the dot product is greater than zero,
                // that is, which side of the camera's forward line the push leans toward.
                if (dot_value > Vector3.Dot(knock_dir, -horizontal_dir))
                {
                    // cam_dir and horizontal_dir are unit vectors at right angles to each other,
                    // so their normalized sum lies exactly 45 degrees between them, still pointing
                    // away from the camera.
                    knock_dir = (cam_dir + horizontal_dir).normalized;
                }
                else
                {
                    knock_dir = (cam_dir - horizontal_dir).normalized;
                }
            }

            // The hop is scaled to the distance: a 0.8 knockback gives an arc height of 0.2 and a
            // duration of 0.2, passed to InitializeAirTransition.
            Vector3 move_pos = target.mPosition + (knock_dir * knockback_distance);
            float duration = (knockback_distance / 4.0f);
            target.InitializeAirTransition(move_pos, knockback_distance * 0.25f, duration);
        }
    }

    /// <summary>
    /// Always resets the sequence registry and the pending cast, but builds the two stat tables
    /// only while they are null, so calling it again (for example through ClearProjectiles) keeps
    /// the catalogue. It also empties mShieldHitList. Sequences that PlayerController already
    /// enabled are not touched here.
    /// </summary>
    public static void Initialize()
    {
        mProjectileTypes = new Dictionary<string, tProjectileData>();
        mProjectileCast = null;
        mProjectileScreenPos = new Vector3();

        // Each key may be added only once; adding a duplicate type makes Dictionary.Add throw an
        // ArgumentException and stops Initialize partway.
        if (mProjectileTable == null)
        {
            mProjectileTable = new Dictionary<eProjectileType, ProjectileStats>();
            // None gets a tier-0 placeholder so lookups by type find an entry. GetSpellStats and
            // AddProjectileType both reject it.
            mProjectileTable.Add(eProjectileType.None, new ProjectileStats(eProjectileType.None, GameManager.eElementType.None, "", 0, "", "", 0, 0, 0, ""));
            // The arguments are, in order: type, element, display name, tier, left sequence, right
            // sequence, player level cost, power cost, crystal cost, and icon path.
            mProjectileTable.Add(eProjectileType.Snowball, new ProjectileStats(eProjectileType.Snowball, GameManager.eElementType.Ice, "Snowball", 1, "left", "right", 1, 0, 0, "UI/Art/ice_snowball"));
            mProjectileTable.Add(eProjectileType.IceLance, new ProjectileStats(eProjectileType.IceLance, GameManager.eElementType.Ice, "Ice Lance", 2, "left right left", "right left right", 1, 0, 0, "UI/Art/ice_lance"));
            mProjectileTable.Add(eProjectileType.IceBomb, new ProjectileStats(eProjectileType.IceBomb, GameManager.eElementType.Ice, "Frost Bolt", 3, "left clock", "right ccw", 1, 0, 0, "UI/Art/ice_bolt"));
            // IceExplosion is a tier-0 placeholder: it cannot be registered as a cast,
            // GetSpellStats returns null for it, and it has no case in CreateInstance.
            mProjectileTable.Add(eProjectileType.IceExplosion, new ProjectileStats(eProjectileType.IceExplosion, GameManager.eElementType.Ice, "", 0, "", "", 0, 0, 0, ""));
            mProjectileTable.Add(eProjectileType.FrostSurge, new ProjectileStats(eProjectileType.FrostSurge, GameManager.eElementType.Ice, "Frost Surge", 4, "left clock ccw", "right ccw clock", 1, 0, 0, "UI/Art/ice_frostsurge"));
            // The lightning spells use a right sequence only from tier 3 upward, and an empty
            // string leaves that form out.
            mProjectileTable.Add(eProjectileType.LightningArc, new ProjectileStats(eProjectileType.LightningArc, GameManager.eElementType.Lightning, "Static Arc", 1, "down", "", 3, 0, 0, "UI/Art/lightning_arc"));
            mProjectileTable.Add(eProjectileType.LightningStrike, new ProjectileStats(eProjectileType.LightningStrike, GameManager.eElementType.Lightning, "Lightning Strike", 2, "down up", "", 3, 0, 0, "UI/Art/lightning_strike"));
            mProjectileTable.Add(eProjectileType.LightningBall, new ProjectileStats(eProjectileType.LightningBall, GameManager.eElementType.Lightning, "Lightning Ball", 3, "down clock", "down ccw", 3, 0, 0, "UI/Art/lightning_ball"));
            mProjectileTable.Add(eProjectileType.LightningStorm, new ProjectileStats(eProjectileType.LightningStorm, GameManager.eElementType.Lightning, "Electric Storm", 4, "down clock ccw", "down ccw clock", 3, 0, 0, "UI/Art/lightning_storm"));
            mProjectileTable.Add(eProjectileType.FireBall, new ProjectileStats(eProjectileType.FireBall, GameManager.eElementType.Fire, "Torch", 1, "up", "", 4, 0, 0, "UI/Art/fireball"));
            mProjectileTable.Add(eProjectileType.FireBolt, new ProjectileStats(eProjectileType.FireBolt, GameManager.eElementType.Fire, "Wildfire", 2, "up down", "", 4, 0, 0, "UI/Art/fire_wildfire"));
            mProjectileTable.Add(eProjectileType.FireStorm, new ProjectileStats(eProjectileType.FireStorm, GameManager.eElementType.Fire, "Pyroblast", 3, "up clock", "up ccw", 4, 0, 0, "UI/Art/fire_blast"));
            mProjectileTable.Add(eProjectileType.FireMeteor, new ProjectileStats(eProjectileType.FireMeteor, GameManager.eElementType.Fire, "Meteor", 4, "up clock ccw", "up ccw clock", 4, 0, 0, "UI/Art/fire_meteor"));
            // The consumables use the Consumable0 to Consumable2 element values and double-tap
            // gestures, and have no upgrade table. BlackMeteorSpawn, DragonFireBall and ShieldHit
            // get no entry in this table at all.
            mProjectileTable.Add(eProjectileType.Haste, new ProjectileStats(eProjectileType.Haste, GameManager.eElementType.Consumable0, "Haste", 1, "doubletap left", "doubletap right", 3, 0, 0, "UI/Art/crystal_haste"));
            mProjectileTable.Add(eProjectileType.Projection, new ProjectileStats(eProjectileType.Projection, GameManager.eElementType.Consumable1, "Projection", 1, "doubletap down", "", 5, 0, 0, "UI/Art/crystal_projection_standing"));
            mProjectileTable.Add(eProjectileType.LastStand, new ProjectileStats(eProjectileType.LastStand, GameManager.eElementType.Consumable2, "Last Stand", 1, "doubletap up", "", 6, 0, 0, "UI/Art/crystal_laststand"));
        }

        // Each elemental spell gets five upgrades: CriticalChance, Damage, FocusReduce and DoT,
        // plus a fifth that depends on the element (MoveSpeed for ice, Knockback for fire, Stun
        // for lightning). The fire and lightning fifth values grow with the tier: Erupt goes 0.2,
        // 0.4, 0.6, 0.8 and Electrocute goes 0.4, 0.8, 1.2, 1.6.
        if (mSpellUpgradeStats == null)
        {
            mSpellUpgradeStats = new Dictionary<eProjectileType, SpellUpgradeTable>();
            // The same variable is reused, but each block assigns a new SpellUpgradeTable, so no
            // two spells share an upgrade dictionary.
            SpellUpgradeTable spell_table = null;

            spell_table = new SpellUpgradeTable(eProjectileType.Snowball);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Bone Chill", 0.05f, 2, 0, 0, "UI/Art/ice_bone_chill"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Frostbite", 0.1f, 4, 0, 0, "UI/Art/ice_frostbite"));
            // FocusReduce is negative, so ApplySpellCastUpgrades lowers whatever base value it is
            // given for this type.
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Hypothermia", -0.05f, 6, 0, 0, "UI/Art/ice_glaciate"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Frostburn", 0.05f, 8, 0, 0, "UI/Art/ice_frostburn"));
            // Glaciate is the ice spells' MoveSpeed upgrade. ApplySpellCollisionBuffs multiplies
            // it by level and by the element scalar to get the slow value; it is the same for all
            // four ice tiers.
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.MoveSpeed, new SpellUpgradeStats(eSpellUpgradeType.MoveSpeed, "Glaciate", -0.10f, 10, 0, 0, "UI/Art/ice_hypothermia")); 
            mSpellUpgradeStats.Add(eProjectileType.Snowball, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.IceLance);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Bone Chill", 0.05f, 2, 0, 0, "UI/Art/ice_bone_chill"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Frostbite", 0.1f, 4, 0, 0, "UI/Art/ice_frostbite"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Hypothermia", -0.05f, 6, 0, 0, "UI/Art/ice_glaciate"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Frostburn", 0.05f, 8, 0, 0, "UI/Art/ice_frostburn"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.MoveSpeed, new SpellUpgradeStats(eSpellUpgradeType.MoveSpeed, "Glaciate", -0.10f, 10, 0, 0, "UI/Art/ice_hypothermia")); 
            mSpellUpgradeStats.Add(eProjectileType.IceLance, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.IceBomb);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Bone Chill", 0.05f, 2, 0, 0, "UI/Art/ice_bone_chill"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Frostbite", 0.1f, 4, 0, 0, "UI/Art/ice_frostbite"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Hypothermia", -0.05f, 6, 0, 0, "UI/Art/ice_glaciate"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Frostburn", 0.05f, 8, 0, 0, "UI/Art/ice_frostburn"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.MoveSpeed, new SpellUpgradeStats(eSpellUpgradeType.MoveSpeed, "Glaciate", -0.10f, 10, 0, 0, "UI/Art/ice_hypothermia")); 
            mSpellUpgradeStats.Add(eProjectileType.IceBomb, spell_table);
             
            spell_table = new SpellUpgradeTable(eProjectileType.FrostSurge);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Bone Chill", 0.05f, 2, 0, 0, "UI/Art/ice_bone_chill"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Frostbite", 0.1f, 4, 0, 0, "UI/Art/ice_frostbite"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Hypothermia", -0.05f, 6, 0, 0, "UI/Art/ice_glaciate"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Frostburn", 0.05f, 8, 0, 0, "UI/Art/ice_frostburn"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.MoveSpeed, new SpellUpgradeStats(eSpellUpgradeType.MoveSpeed, "Glaciate", -0.10f, 10, 0, 0, "UI/Art/ice_hypothermia")); 
            mSpellUpgradeStats.Add(eProjectileType.FrostSurge, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.FireBall);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Ignite", 0.05f, 2, 0, 0, "UI/Art/fire_ignite"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Scorch", 0.1f, 4, 0, 0, "UI/Art/fire_smolder"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Combustion", -0.05f, 6, 0, 0, "UI/Art/fire_combustion"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Smolder", 0.05f, 8, 0, 0, "UI/Art/fire_incinerate"));
            // Erupt is the fire spells' Knockback upgrade. The collision code turns level × value
            // × element scalar into a push distance, and this value rises with the spell tier.
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Knockback, new SpellUpgradeStats(eSpellUpgradeType.Knockback, "Erupt", 0.2f, 10, 0, 0, "UI/Art/fire_erupt"));
            mSpellUpgradeStats.Add(eProjectileType.FireBall, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.FireBolt);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Ignite", 0.05f, 2, 0, 0, "UI/Art/fire_ignite"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Scorch", 0.1f, 4, 0, 0, "UI/Art/fire_smolder"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Combustion", -0.05f, 6, 0, 0, "UI/Art/fire_combustion"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Smolder", 0.05f, 8, 0, 0, "UI/Art/fire_incinerate"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Knockback, new SpellUpgradeStats(eSpellUpgradeType.Knockback, "Erupt", 0.4f, 10, 0, 0, "UI/Art/fire_erupt"));
            mSpellUpgradeStats.Add(eProjectileType.FireBolt, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.FireStorm);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Ignite", 0.05f, 2, 0, 0, "UI/Art/fire_ignite"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Scorch", 0.1f, 4, 0, 0, "UI/Art/fire_smolder"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Combustion", -0.05f, 6, 0, 0, "UI/Art/fire_combustion"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Smolder", 0.05f, 8, 0, 0, "UI/Art/fire_incinerate"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Knockback, new SpellUpgradeStats(eSpellUpgradeType.Knockback, "Erupt", 0.6f, 10, 0, 0, "UI/Art/fire_erupt"));
            mSpellUpgradeStats.Add(eProjectileType.FireStorm, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.FireMeteor);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Ignite", 0.05f, 2, 0, 0, "UI/Art/fire_ignite"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Scorch", 0.1f, 4, 0, 0, "UI/Art/fire_smolder"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Combustion", -0.05f, 6, 0, 0, "UI/Art/fire_combustion"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Smolder", 0.05f, 8, 0, 0, "UI/Art/fire_incinerate"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Knockback, new SpellUpgradeStats(eSpellUpgradeType.Knockback, "Erupt", 0.8f, 10, 0, 0, "UI/Art/fire_erupt"));
            mSpellUpgradeStats.Add(eProjectileType.FireMeteor, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.LightningArc);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Shock", 0.05f, 2, 0, 0, "UI/Art/lightning_shock"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Charge", 0.1f, 4, 0, 0, "UI/Art/lightning_charge"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Conduction", -0.05f, 6, 0, 0, "UI/Art/lightning_conduction"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Spark", 0.05f, 8, 0, 0, "UI/Art/lightning_spark"));
            // Electrocute is the lightning spells' Stun upgrade. Its level × value × element
            // scalar becomes the stun length in ApplySpellCollisionBuffs.
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Stun, new SpellUpgradeStats(eSpellUpgradeType.Stun, "Electrocute", 0.4f, 10, 0, 0, "UI/Art/lightning_electrocute"));
            mSpellUpgradeStats.Add(eProjectileType.LightningArc, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.LightningStrike);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Shock", 0.05f, 2, 0, 0, "UI/Art/lightning_shock"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Charge", 0.1f, 4, 0, 0, "UI/Art/lightning_charge"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Conduction", -0.05f, 6, 0, 0, "UI/Art/lightning_conduction"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Spark", 0.05f, 8, 0, 0, "UI/Art/lightning_spark"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Stun, new SpellUpgradeStats(eSpellUpgradeType.Stun, "Electrocute", 0.8f, 10, 0, 0, "UI/Art/lightning_electrocute"));
            mSpellUpgradeStats.Add(eProjectileType.LightningStrike, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.LightningBall);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Shock", 0.05f, 2, 0, 0, "UI/Art/lightning_shock"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Charge", 0.1f, 4, 0, 0, "UI/Art/lightning_charge"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Conduction", -0.05f, 6, 0, 0, "UI/Art/lightning_conduction"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Spark", 0.05f, 8, 0, 0, "UI/Art/lightning_spark"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Stun, new SpellUpgradeStats(eSpellUpgradeType.Stun, "Electrocute", 1.2f, 10, 0, 0, "UI/Art/lightning_electrocute"));
            mSpellUpgradeStats.Add(eProjectileType.LightningBall, spell_table);

            spell_table = new SpellUpgradeTable(eProjectileType.LightningStorm);
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.CriticalChance, new SpellUpgradeStats(eSpellUpgradeType.CriticalChance, "Shock", 0.05f, 2, 0, 0, "UI/Art/lightning_shock"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Damage, new SpellUpgradeStats(eSpellUpgradeType.Damage, "Charge", 0.1f, 4, 0, 0, "UI/Art/lightning_charge"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.FocusReduce, new SpellUpgradeStats(eSpellUpgradeType.FocusReduce, "Conduction", -0.05f, 6, 0, 0, "UI/Art/lightning_conduction"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.DoT, new SpellUpgradeStats(eSpellUpgradeType.DoT, "Spark", 0.05f, 8, 0, 0, "UI/Art/lightning_spark"));
            spell_table.mUpgradeTable.Add(eSpellUpgradeType.Stun, new SpellUpgradeStats(eSpellUpgradeType.Stun, "Electrocute", 1.6f, 10, 0, 0, "UI/Art/lightning_electrocute"));
            mSpellUpgradeStats.Add(eProjectileType.LightningStorm, spell_table);
        }

        // Clear only drops the references held in the list; the effect objects themselves stay in
        // the scene.
        mShieldHitList.Clear();
    }

    /// <summary>
    /// Callback that PlayerController receives through AddProjectileType. It ignores completions
    /// that are not exclusive and names that were never registered. Otherwise it records the cast,
    /// the screen position and the time, replacing any cast that has not been consumed yet.
    /// </summary>
    public static void NotifyOnComplete(string name, bool exclusive, Vector3 input_pos)
    {
        if (exclusive == false)
        {
            return;
        }

        if (mProjectileTypes.ContainsKey(name) == false)
        {
            return;
        }

        mProjectileCast = mProjectileTypes[name];
        mProjectileScreenPos = input_pos;
        mProjectileCastTimestamp = Time.time;
    }

    /// <summary>
    /// A null name returns null here rather than making the dictionary throw an
    /// ArgumentNullException.
    /// </summary>
    public static tProjectileData FindProjectileType(string name)
    {
        if (name == null || mProjectileTypes.ContainsKey(name) == false)
        {
            return null;
        }

        return mProjectileTypes[name];
    }

    /// <summary>
    /// Script-callable reset: it runs Initialize, which empties the sequence registry, drops any
    /// pending cast and clears the shield list, while keeping the stat tables.
    /// </summary>
    [ScriptFunction("ClearProjectiles")]
    public static void ClearProjectiles()
    {
        Initialize();
    }

    /// <summary>
    /// Derives the base damage, cooldown and cost for tiers 1 to 4 from Fibonacci numbers. Worked
    /// values: damage ≈ 0.102, 0.438, 0.663, 1.735 and cooldown 1, 2, 5, 7 for tiers 1 to 4. For
    /// any other tier it returns false and leaves the ref outputs untouched.
    /// </summary>
    public static bool GetProjectileStatsByLevel(int level, ref float damage, ref float cooldown, ref float cost)
    {
        if (level < 1 || level > 4)
        {
            return false;
        }

        float[] sequence = new float[] { 1, 2, 3, 5, 8, 13, 21, 34, 55, 89, 144, 233 };
        float base_scalar = 1.0f / 7.0f;

        // The general rule uses the Fibonacci entry at index 2·level−1. For level 1 that is index
        // 1, the value 2: 0.5 × (1/7) × 2 / 1.4 ≈ 0.102.
        damage = 0.5f * base_scalar * sequence[((2 * level) - 1)] / 1.4f;
        cooldown = ((2 * level) - 1);

        if (level == 2)
        {
            // For level 2 this uses index 5 (the value 13) and scales it by 0.66: 0.66 × 0.5 ×
            // (1/7) × 13 / 1.4 ≈ 0.438, with the cooldown fixed at 2 instead of 3.
            damage = 0.66f * (0.5f * base_scalar * sequence[((2 * level) + 1)]) / 1.4f; //Compare to lvl 3 because why not =)
            cooldown = 2.0f;
        }

        // Only the odd positions are read (1, 3, 5, 7). They give the Fibonacci indices 2, 3, 4,
        // 5, that is the values 3, 5, 8, 13.
        int[] cost_sequence = new int[8] { 0, 2, 0, 3, 0, 4, 0, 5 };
        float cost_scalar = 0.66f;
        // The cost is normalized by sequence[5] = 13: 0.66 × 3/13 ≈ 0.152, 0.66 × 5/13 ≈ 0.254,
        // 0.66 × 8/13 ≈ 0.406 and 0.66 × 13/13 = 0.66 for tiers 1 to 4.
        cost = cost_scalar * sequence[cost_sequence[((2 * level) - 1)]] / sequence[5];


        return true;
    }

    /// <summary>
    /// Script entry that turns a tier into damage, cooldown and cost and then registers the
    /// sequence through AddProjectileType. A tier outside 1 to 4 is ignored silently.
    /// </summary>
    [ScriptFunction("AddProjectileByLevel")]
    public static void AddProjectileByLevel(string sequence_name, string type, int level)
    {
        if (level < 1 || level > 4)
        {
            return;
        }

        float damage = 0.0f;
        float cooldown = 0.0f;
        float cost = 0.0f;

        if (GetProjectileStatsByLevel(level, ref damage, ref cooldown, ref cost))
        {
            AddProjectileType(sequence_name, type, damage, cooldown, cost);
        }
    }
    /// <summary>
    /// Registers a gesture name as a cast of the named spell. The first registration of a name wins
    /// and later ones are ignored. The spell is matched against enum member names exactly and with
    /// case sensitivity, so "None", unknown names and tier-0 types return without registering
    /// anything.
    /// </summary>
    [ScriptFunction("AddProjectileType")]
    public static void AddProjectileType(string sequence_name, string type, float damage, float cooldown, float cost)
    {
        if (mProjectileTypes.ContainsKey(sequence_name))
        {
            return; //already queued
        }

        GameManager.eElementType element_type = GameManager.eElementType.None;
        eProjectileType projectile_type = eProjectileType.None;
        // Looping up to Count means every enum value is compared by name. For example "FireBall"
        // maps to 9, while "Fireball" matches nothing and the method returns.
        for (int index = 0; index < (int)eProjectileType.Count; ++index)
        {
            if (type == ((eProjectileType)index).ToString())
            {
                projectile_type = (eProjectileType)index;
                break;
            }
        }

        if (projectile_type == eProjectileType.None)
        {
            return;
        }

        // The indexer throws KeyNotFoundException for a type that has no entry in the stats table,
        // which is the case for BlackMeteorSpawn, DragonFireBall and ShieldHit.
        ProjectileStats stats = mProjectileTable[projectile_type];
        element_type = stats.mElementType;

        if (stats.mSpellLevel == 0)
        {
            return;
        }

        // Input is hooked up only after every check has passed, so rejected names never reach
        // PlayerController. The Add below cannot hit a duplicate because of the check at the top.
        PlayerController.Instance.EnableInputSequence(sequence_name, true, new InputManager.OnCompleteDelegate(NotifyOnComplete));
        tProjectileData projectile_info = new tProjectileData(sequence_name, element_type, projectile_type, damage, cooldown, cost);
        mProjectileTypes.Add(sequence_name, projectile_info);
    }

    /// <summary>
    /// Hands out the pending cast at most once. Example: a completion at Time.time 10.00 polled at
    /// 10.10 is returned and cleared, while a poll at 10.20 gets null. An expired cast stays stored
    /// but is never returned until a newer completion replaces it. The screen position is written
    /// either way.
    /// </summary>
    public static tProjectileData GetProjectileCast(out Vector3 screen_fire_pos)
    {
        screen_fire_pos = mProjectileScreenPos;

        if (mProjectileCast == null || Time.time - mProjectileCastTimestamp > 0.15f )
        {
            return null; //no cast cached  or it's "old"
        }

        tProjectileData temp = mProjectileCast;
        mProjectileCast = null;
        return temp;
    }

    /// <summary>
    /// Asks PlayerController which sequence is being drawn right now and maps it to that spell's
    /// element. It returns eElementType.None when the sequence is not registered.
    /// </summary>
    public static GameManager.eElementType GetProjectileInProgress(out Vector3 screen_fire_pos)
    {
        string input_sequence = PlayerController.Instance.GetSequenceInProgress(out screen_fire_pos);
        if (mProjectileTypes.ContainsKey(input_sequence))
        {
            return mProjectileTypes[input_sequence].mElementType;
        }
        return GameManager.eElementType.None;
    }

    /// <summary>
    /// Works out the damage in three steps: the level damage from GameManager, a focus falloff for
    /// tier-2 spells, and the Damage upgrade factor. It then picks the factory by spell type. Types
    /// without a case (None, IceExplosion, BlackMeteorSpawn, DragonFireBall, ShieldHit) produce
    /// null.
    /// </summary>
    public static SceneObject CreateInstance(tProjectileData projectile_type, Vector3 position, Vector3 destination, SceneObject obj_targeted, float accuracy_pct, bool is_player_spell)
    {
        //Get the actual spell damage here
        float default_damage = GameManager.GetLevelDamage(projectile_type.mLevelDamage);
        ProjectileStats proj_stats = GetSpellStats(projectile_type.mProjectileType);
        // Tier-2 damage is multiplied by 1 − (1 − f)³, where f is the player's focus divided by
        // the base focus for their level. With f = 0.5 the multiplier is 0.875, with f = 1 it is
        // 1, with f = 0 it is 0, and with f = 1.5 it is 1.125.
        if (proj_stats != null && proj_stats.mSpellLevel == 2)
        {
            float base_focus = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel);
            float focus_factor = GameManager.Instance.mPlayerFocus / base_focus;
            default_damage *= (1 - ((1 - focus_factor) * (1 - focus_factor) * (1 - focus_factor)));
        }
        float damage_factor = 1.0f;
        // The Damage factor starts at 1.0, so Frostbite at level 2 (0.1 per level) multiplies the
        // damage by 1.2.
        ApplySpellCastUpgrades(projectile_type.mProjectileType, eSpellUpgradeType.Damage, ref damage_factor);
        default_damage *= damage_factor;

        SceneObject spell_object = null;
        // The factory names do not follow the enum names: IceBomb uses CreateFrostMeteorShot,
        // FireBall uses CreateFireballShot and FireStorm uses CreateFireMeteorShot. Only
        // LightningArc receives is_player_spell, because its hit happens inside the factory. The
        // consumables take no target or accuracy.
        switch (projectile_type.mProjectileType)
        {
            case eProjectileType.Snowball:
                spell_object = CreateFrostBall(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.IceLance:
                spell_object = CreateFrostBolt(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.IceBomb:
                spell_object = CreateFrostMeteorShot(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.LightningArc:
                spell_object = CreateLightningArc(position, destination, default_damage, obj_targeted, accuracy_pct, is_player_spell);
                break;
            case eProjectileType.LightningBall:
                spell_object = CreateLightningBall(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.LightningStrike:
                spell_object = CreateLightningStrike(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.LightningStorm:
                spell_object = CreateLightningStorm(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.FireBall:
                spell_object = CreateFireballShot(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.FireBolt:
                spell_object = CreateFireBolt(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.FireStorm:
                spell_object = CreateFireMeteorShot(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.FireMeteor:
                spell_object = CreateFireMeteor(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.FrostSurge:
                spell_object = CreateFrostSurge(position, destination, default_damage, obj_targeted, accuracy_pct);
                break;
            case eProjectileType.LastStand:
                spell_object = CreateConsumableLastStand(position, destination, default_damage);
                break;
            case eProjectileType.Projection:
                spell_object = CreateConsumableProjection(position, destination, default_damage);
                break;
            case eProjectileType.Haste:
                spell_object = CreateConsumableHaste(position, destination, default_damage);
                break;
        }

        // The flag is set only after the factory returns. Anything the factory itself triggers on
        // a hit sees the default value, unless the factory sets it as CreateLightningArc does.
        if (spell_object != null)
        {
            ((GameObjectSpellProjectile)spell_object).mIsPlayerSpell = is_player_spell;
        }

        return spell_object;
    }

    //Scale the size and initial speed of attached particle system effects
    public static Transform ScaleParticleEffect(Transform parent, string child_name, float scalar)
    {
        if (parent == null)
        {
            return null;
        }
        // FindChild looks only at direct children of the parent, so nested effects have to be
        // reached through the Transform this method returns.
        Transform particle_effect = parent.FindChild(child_name);
        ParticleSystem particle_system = (particle_effect != null) ? particle_effect.GetComponent<ParticleSystem>() : null;
        if (particle_system != null)
        {
            particle_system.startSize *= scalar;
            particle_system.startSpeed *= scalar;
        }
        return particle_effect;
    }

    /// <summary>
    /// Spawns the Snowball. The steps are shared with most of the factories below: instantiate the
    /// cached prefab, make an empty GameObject at the destination for EffectSettings to target,
    /// switch on homing, scale speed and particles by the world effect settings, and wrap it in its
    /// projectile class with the sound request attached.
    /// </summary>
    public static SceneObject CreateFrostBall(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object frost_ball = CacheManager.GetPrefab(CacheManager.ePrefabID.Ice_Snowball);
        Vector3 move_dir = (destination - position).normalized;

        // Quaternion.AngleAxis with an angle of 0 is the identity rotation whatever the axis, so
        // the instance keeps the prefab's own orientation.
        GameObject frost_guy = GameObject.Instantiate(frost_ball, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = frost_guy.GetComponent<EffectSettings>();
        // This empty object serves as the effect's target. It is handed to both EffectSettings and
        // the GameObjectSnowball wrapper below.
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.IsHomingMove = true;
        effectSettingsComponent.EffectRadius = 0.0f;

        // Speed scales with the world size, so a size of 0.5 halves the prefab's speed on this
        // instance.
        effectSettingsComponent.MoveSpeed *= GameManager.mWorldEffectsSize;
        frost_guy.transform.position = position;
        frost_guy.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        // The particle scaling here runs only when mWorldEffectsRadius differs from 1, yet the
        // factor applied is mWorldEffectsSize. The lightning, surge and consumable factories gate
        // on mWorldEffectsSize instead.
        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            //Scale the particle systems attached to the parent
            ScaleParticleEffect(frost_guy.transform, "Trail", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(frost_guy.transform, "TrailCore", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(frost_guy.transform, "TrailIce", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(frost_guy.transform, "Light", GameManager.mWorldEffectsSize);
        }

        GameObjectSnowball new_projectile = new GameObjectSnowball(frost_guy, destination_psuedo_object);
        // The fourth argument is false for most factories here and true only for LightningStorm
        // and FirePhoenix.
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_Snowball, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the IceLance projectile: a homing bolt that moves at twice the size-scaled speed of
    /// the Snowball.
    /// </summary>
    public static SceneObject CreateFrostBolt(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object frost_bolt = CacheManager.GetPrefab(CacheManager.ePrefabID.Ice_FrostBolt);
        Vector3 move_dir = (destination - position).normalized;

        GameObject frost_bolt_obj = GameObject.Instantiate(frost_bolt, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = frost_bolt_obj.GetComponent<EffectSettings>();

        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.IsHomingMove = true;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.MoveSpeed *= GameManager.mWorldEffectsSize * 2.0f;
        frost_bolt_obj.transform.position = position;
        frost_bolt_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            //Scale the particle systems attached to the parent
            Transform ball_effect = ScaleParticleEffect(frost_bolt_obj.transform, "Ball", GameManager.mWorldEffectsSize);//Has child particle system "Perpendicular"
            // The "Perpendicular" system is scaled through the returned "Ball" transform, because
            // FindChild would not find it from the root.
            ScaleParticleEffect(ball_effect, "Perpendicular", GameManager.mWorldEffectsSize);
            Transform explosion_effect = ScaleParticleEffect(frost_bolt_obj.transform, "Explosion", GameManager.mWorldEffectsSize);//Has child particle system "Particle System"
            ScaleParticleEffect(explosion_effect, "Particle System", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(frost_bolt_obj.transform, "Trail", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(frost_bolt_obj.transform, "Light", GameManager.mWorldEffectsSize);
        }

        GameObjectFrostBolt new_projectile = new GameObjectFrostBolt(frost_bolt_obj, destination_psuedo_object);
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_IceLance, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the IceBomb projectile. Its particles are scaled 1.5 times more than the base size,
    /// including the two systems nested under "Explosion".
    /// </summary>
    public static SceneObject CreateFrostMeteorShot(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object meteor_shot = CacheManager.GetPrefab(CacheManager.ePrefabID.Ice_FrostMeteor);
        Vector3 move_dir = (destination - position).normalized;

        GameObject meteor_shot_obj = GameObject.Instantiate(meteor_shot, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = meteor_shot_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.IsHomingMove = true;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.MoveSpeed *= GameManager.mWorldEffectsSize;
        meteor_shot_obj.transform.position = position;
        meteor_shot_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            //Scale the particle systems attached to the parent
            Transform explosion_effect = ScaleParticleEffect(meteor_shot_obj.transform, "Explosion", GameManager.mWorldEffectsSize * 1.5f);//"Has child particle systems "Particle System", "Particle System 2"
            ScaleParticleEffect(explosion_effect, "Particle System", GameManager.mWorldEffectsSize * 1.5f);
            ScaleParticleEffect(explosion_effect, "Particle System 2", GameManager.mWorldEffectsSize * 1.5f);
            ScaleParticleEffect(meteor_shot_obj.transform, "Trail", GameManager.mWorldEffectsSize * 1.5f);
        }

        GameObjectFrostMeteorShot new_projectile = new GameObjectFrostMeteorShot(meteor_shot_obj, destination_psuedo_object);
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_IceBomb, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the LightningBall. Its speed is not scaled. Its wandering radius follows
    /// mWorldEffectsRadius and its particles follow mWorldEffectsSize, each checked on its own.
    /// </summary>
    public static SceneObject CreateLightningBall(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object lightning_ball = CacheManager.GetPrefab(CacheManager.ePrefabID.Lightning_Ball);
        Vector3 move_dir = (destination - position).normalized;

        GameObject lightning_ball_obj = GameObject.Instantiate(lightning_ball, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = lightning_ball_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.IsHomingMove = true;
        lightning_ball_obj.transform.position = position;
        lightning_ball_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            //Scale tornado effect
            ProjectileCollisionBehaviour tornado_behaviour = lightning_ball_obj.GetComponentInChildren<ProjectileCollisionBehaviour>();
            if (tornado_behaviour != null)
            {
                // GetComponentInChildren also searches the root, and returns only the first
                // behaviour it finds.
                tornado_behaviour.RandomMoveRadius *= GameManager.mWorldEffectsRadius;
            }
        }
        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            ScaleParticleEffect(lightning_ball_obj.transform, "Core", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_ball_obj.transform, "Explosion", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_ball_obj.transform, "Light", GameManager.mWorldEffectsSize);
        }

        GameObjectLightningBall new_projectile = new GameObjectLightningBall(lightning_ball_obj, destination_psuedo_object);
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_LightningBall, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the LightningArc. It does not home: it travels a fixed MoveDistance equal to the full
    /// distance from start to destination. A living target is hit right away inside this method,
    /// with upgrade debuffs and GameManager's hit handling, instead of waiting for a collision.
    /// </summary>
    public static SceneObject CreateLightningArc(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct, bool is_player_spell)
    {
        UnityEngine.Object lightning_arc = CacheManager.GetPrefab(CacheManager.ePrefabID.Lightning_Arc);
        Vector3 move_dir = (destination - position).normalized;

        GameObject lightning_arc_obj = GameObject.Instantiate(lightning_arc, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = lightning_arc_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.MoveDistance = (destination - position).magnitude;
        lightning_arc_obj.transform.position = position;
        lightning_arc_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            ScaleParticleEffect(lightning_arc_obj.transform, "Particles", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_arc_obj.transform, "Core", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_arc_obj.transform, "HitGlow", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_arc_obj.transform, "Lightning", GameManager.mWorldEffectsSize);

        }

        GameObjectDefaultProjectile new_projectile = new GameObjectDefaultProjectile(lightning_arc_obj, destination_psuedo_object, eProjectileType.LightningArc, GameManager.eElementType.Lightning);
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        //Immediately hit the target instead of paying attention to expected hit so this can have better responsiveness
        if (obj_targeted != null)
        {
            if (obj_targeted.IsDead == false)
            {
                // The flag has to be set before the hit is reported, because OnProjectileHitTarget
                // runs here, before CreateInstance sets it.
                new_projectile.mIsPlayerSpell = is_player_spell;
                new_projectile.NotifyUpdatePosition(obj_targeted.TargetPosition);
                // The destination serves as the impact point. Lightning spells carry Stun rather
                // than Knockback, so the push-direction logic does not come into play.
                ApplySpellCollisionBuffs(obj_targeted, destination, eProjectileType.LightningArc, GameManager.eElementType.Lightning);
                GameManager.Instance.OnProjectileHitTarget(new_projectile, obj_targeted);
            }
        }
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_LightningArc, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the LightningStrike. The effect starts 6 units above the destination and aims 0.25
    /// above it, so the position argument is used only by Initialize. Like the arc, a living target
    /// is hit immediately, but mIsPlayerSpell is not set before that hit.
    /// </summary>
    public static SceneObject CreateLightningStrike(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object lightning_strike = CacheManager.GetPrefab(CacheManager.ePrefabID.Lightning_Strike);
        Vector3 move_dir = Vector3.up;
        Vector3 start_destination = destination + (Vector3.up * 6.0f);
        GameObject lightning_strike_obj = GameObject.Instantiate(lightning_strike, start_destination, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = lightning_strike_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination + (Vector3.up * 0.25f);//0.25f so the strike's glow and lightning visual match on the ground
        effectSettingsComponent.Target = destination_psuedo_object;
        // A radius of 5 here, like the one for LightningStorm, differs from the radius of 0 used
        // by the single-target factories.
        effectSettingsComponent.EffectRadius = 5.0f;
        lightning_strike_obj.transform.position = destination + (Vector3.up * 6.0f);
        lightning_strike_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            Transform lightning_strike_core = lightning_strike_obj.transform.FindChild("Core");
            LineRenderer lightning_strike_core_renderer = (lightning_strike_core != null) ? lightning_strike_core.GetComponent<LineRenderer>() : null;
            if (lightning_strike_core_renderer != null)
            {
                // The core is a LineRenderer rather than a particle system, so its width is set
                // directly: 2 × size at both ends.
                lightning_strike_core_renderer.SetWidth(2.0f*GameManager.mWorldEffectsSize, 2.0f*GameManager.mWorldEffectsSize);
            }

            ScaleParticleEffect(lightning_strike_obj.transform, "Particles", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_strike_obj.transform, "StartGlow", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_strike_obj.transform, "HitGlow", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_strike_obj.transform, "Lightning", GameManager.mWorldEffectsSize);

        }

        GameObjectLightningStrike new_projectile = new GameObjectLightningStrike(lightning_strike_obj, destination_psuedo_object, GameManager.eElementType.Lightning);
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        if (obj_targeted != null)
        {
            if (obj_targeted.IsDead == false)
            {
                ApplySpellCollisionBuffs(obj_targeted, destination, eProjectileType.LightningStrike, GameManager.eElementType.Lightning);
                GameManager.Instance.OnProjectileHitTarget(new_projectile, obj_targeted);
            }
        }
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_LightningStrike, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the FireBolt (Wildfire). It has no homing and no speed scaling, and its wandering
    /// radius is 1.4 times the world radius setting.
    /// </summary>
    public static SceneObject CreateFireBolt(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object fire_sun = CacheManager.GetPrefab(CacheManager.ePrefabID.Fire_Bolt);
        Vector3 move_dir = (destination - position).normalized;

        GameObject fire_sun_obj = GameObject.Instantiate(fire_sun, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = fire_sun_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        fire_sun_obj.transform.position = position;
        fire_sun_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            ProjectileCollisionBehaviour fire_tornado_behaviour = fire_sun_obj.GetComponentInChildren<ProjectileCollisionBehaviour>();
            if (fire_tornado_behaviour != null)
            {
                fire_tornado_behaviour.RandomMoveRadius *= GameManager.mWorldEffectsRadius * 1.4f;
            }
        }
        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            ScaleParticleEffect(fire_sun_obj.transform, "Explosion", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_sun_obj.transform, "Trail", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_sun_obj.transform, "TrailCore", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_sun_obj.transform, "TrailIce", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_sun_obj.transform, "Light", GameManager.mWorldEffectsSize);
        }

        GameObjectFireBolt my_projectile = new GameObjectFireBolt(fire_sun_obj, destination_psuedo_object);
        my_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        my_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_FireBolt, 1.0f, false, true);

        return my_projectile;
    }

    /// <summary>
    /// Spawns a phoenix effect wrapped as a GameObjectDefaultProjectile tagged as FireStorm with
    /// the Fire element. It passes true as Initialize's fourth argument and requests no sound.
    /// </summary>
    public static SceneObject CreateFirePhoenix(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object fire_phoenix = CacheManager.GetPrefab(CacheManager.ePrefabID.Fire_Phoenix);
        Vector3 move_dir = (destination - position).normalized;

        GameObject fire_phoenix_obj = GameObject.Instantiate(fire_phoenix, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = fire_phoenix_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        fire_phoenix_obj.transform.position = position;
        fire_phoenix_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            //Scale the particle systems attached to the parent
            Transform explosion_effect = fire_phoenix_obj.transform.FindChild("Explosion");
            ParticleSystem explosion_system = (explosion_effect != null) ? explosion_effect.GetComponent<ParticleSystem>() : null;
            if (explosion_system != null)
            {
                explosion_system.startSize *= GameManager.mWorldEffectsSize;
            }

            // The "Parrot" child is scaled by setting localScale directly, which replaces the
            // prefab's scale rather than multiplying it.
            Transform parrot_transform = fire_phoenix_obj.transform.FindChild("Parrot");
            parrot_transform.localScale = new Vector3(GameManager.mWorldEffectsSize, GameManager.mWorldEffectsSize, GameManager.mWorldEffectsSize);

            Transform flame_transform = fire_phoenix_obj.transform.FindChild("Flame");
            ParticleSystem flame_system = (flame_transform != null) ? flame_transform.GetComponent<ParticleSystem>() : null;
            if (flame_system != null)
            {
                flame_system.startSize *= GameManager.mWorldEffectsSize;
            }
        }

        GameObjectDefaultProjectile my_projectile = new GameObjectDefaultProjectile(fire_phoenix_obj, destination_psuedo_object, eProjectileType.FireStorm, GameManager.eElementType.Fire);
        my_projectile.Initialize(position, destination, strength, true, obj_targeted, accuracy_pct);

        return my_projectile;
    }

    /// <summary>
    /// Spawns the FireBall (Torch) projectile: a homing shot with size-scaled speed.
    /// </summary>
    public static SceneObject CreateFireballShot(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object fire_ball = CacheManager.GetPrefab(CacheManager.ePrefabID.Fire_Ball);
        Vector3 move_dir = (destination - position).normalized;

        GameObject fire_ball_obj = GameObject.Instantiate(fire_ball, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = fire_ball_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.IsHomingMove = true;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.MoveSpeed *= GameManager.mWorldEffectsSize;
        fire_ball_obj.transform.position = position;
        fire_ball_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            //Scale the particle systems attached to the parent
            ScaleParticleEffect(fire_ball_obj.transform, "Ball", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_ball_obj.transform, "Explosion", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_ball_obj.transform, "Glow", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_ball_obj.transform, "Light", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_ball_obj.transform, "Trail", GameManager.mWorldEffectsSize);
        }

        GameObjectFireBall new_projectile = new GameObjectFireBall(fire_ball_obj, destination_psuedo_object);
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_FireBall, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the FireStorm (Pyroblast) projectile from the Fire_Storm prefab: a homing shot with
    /// size-scaled speed.
    /// </summary>
    public static SceneObject CreateFireMeteorShot(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object fire_storm = CacheManager.GetPrefab(CacheManager.ePrefabID.Fire_Storm);
        Vector3 move_dir = (destination - position).normalized;

        GameObject fire_storm_obj = GameObject.Instantiate(fire_storm, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = fire_storm_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.IsHomingMove = true;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.MoveSpeed *= GameManager.mWorldEffectsSize;
        fire_storm_obj.transform.position = position;
        fire_storm_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            //Scale the particle systems attached to the parent
            ScaleParticleEffect(fire_storm_obj.transform, "Explosion", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_storm_obj.transform, "Glow", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_storm_obj.transform, "Light", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_storm_obj.transform, "TrailStart", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_storm_obj.transform, "TrailEnd", GameManager.mWorldEffectsSize);
        }

        GameObjectFireMeteorShot new_projectile = new GameObjectFireMeteorShot(fire_storm_obj, destination_psuedo_object);
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_FireStorm, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the LightningStorm area effect with an effect radius of 5 and no speed scaling,
    /// passing true as Initialize's fourth argument.
    /// </summary>
    public static SceneObject CreateLightningStorm(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object lightning_storm = CacheManager.GetPrefab(CacheManager.ePrefabID.Lightning_Storm);
        Vector3 move_dir = (destination - position).normalized;

        GameObject lightning_storm_obj = GameObject.Instantiate(lightning_storm, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = lightning_storm_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 5.0f;
        lightning_storm_obj.transform.position = position;
        lightning_storm_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            ScaleParticleEffect(lightning_storm_obj.transform, "ParticlesStart", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(lightning_storm_obj.transform, "Light", GameManager.mWorldEffectsSize);

            Transform core_effect = ScaleParticleEffect(lightning_storm_obj.transform, "Core", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(core_effect, "ParticlesTrail", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(core_effect, "Explosion", GameManager.mWorldEffectsSize);
        }

        GameObjectAOELightning new_projectile = new GameObjectAOELightning(lightning_storm_obj, destination_psuedo_object, GameManager.eElementType.Lightning);
        new_projectile.Initialize(position, destination, strength, true, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_LightningStorm, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the FireMeteor, which falls onto the ground point below the destination from about 6
    /// × size above it. It gets a random offset of up to ±2 × size on x and z and ±1 × size on y,
    /// so at size 1 it starts 5 to 7 units up. Initialize gets the ground-snapped end point.
    /// </summary>
    public static SceneObject CreateFireMeteor(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object fire_meteor = CacheManager.GetPrefab(CacheManager.ePrefabID.Fire_Meteor);
        Vector3 end_pos = destination;
        GameManager.GetGroundPosition(ref end_pos);
        Vector3 start_pos = end_pos + (Vector3.up * 6.0f * GameManager.mWorldEffectsSize);
        start_pos.x += (-2.0f + UnityEngine.Random.Range(0.0f, 4.0f)) * GameManager.mWorldEffectsSize;
        start_pos.z += (-2.0f + UnityEngine.Random.Range(0.0f, 4.0f)) * GameManager.mWorldEffectsSize;
        start_pos.y += (-1.0f + UnityEngine.Random.Range(0.0f, 2.0f)) * GameManager.mWorldEffectsSize;

        Vector3 move_dir = Vector3.up;

        GameObject fire_meteor_obj = GameObject.Instantiate(fire_meteor, start_pos, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = fire_meteor_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = end_pos;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 1.0f;

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            //Scale the particle systems attached to the parent
            ScaleParticleEffect(fire_meteor_obj.transform, "Core", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(fire_meteor_obj.transform, "Explosion", GameManager.mWorldEffectsSize);
        }

        GameObjectAOEFireMeteor new_projectile = new GameObjectAOEFireMeteor(fire_meteor_obj, destination_psuedo_object, GameManager.eElementType.Fire);
        new_projectile.Initialize(position, end_pos, strength, false, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_FireMeteor, 1.0f, false, true);

        return new_projectile;
    }

    public static SceneObject CreateFrostSurge(Vector3 position, Vector3 destination, float strength, SceneObject obj_targeted, float accuracy_pct)
    {
        UnityEngine.Object frost_surge = CacheManager.GetPrefab(CacheManager.ePrefabID.Ice_FrostSurge);
        Vector3 move_dir = (destination - position).normalized;

        GameObject frost_surge_obj = GameObject.Instantiate(frost_surge, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = frost_surge_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        frost_surge_obj.transform.position = position;
        frost_surge_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            Transform explosion_effect = ScaleParticleEffect(frost_surge_obj.transform, "Explosion", GameManager.mWorldEffectsSize);//has child particle effect called "Explosion" as well
            ScaleParticleEffect(explosion_effect, "Explosion", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(frost_surge_obj.transform, "Particles", GameManager.mWorldEffectsSize);
            ScaleParticleEffect(frost_surge_obj.transform, "Particles2", GameManager.mWorldEffectsSize);
        }

        GameObjectAOEFFrostSurge new_projectile = new GameObjectAOEFFrostSurge(frost_surge_obj, destination_psuedo_object, GameManager.eElementType.Ice);
        new_projectile.Initialize(position, destination, strength, false, obj_targeted, accuracy_pct);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_FrostSurge, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the LastStand consumable facing the camera's horizontal forward direction, with its
    /// target 4 units ahead. It takes no target or accuracy, and its sound request is not stored.
    /// </summary>
    public static SceneObject CreateConsumableLastStand(Vector3 position, Vector3 destination, float strength)
    {
        UnityEngine.Object last_stand = CacheManager.GetPrefab(CacheManager.ePrefabID.Consumable_LastStand);
        Camera cam = GameManager.Instance.GetActiveCamera();
        Vector3 cam_dir = cam.transform.forward;
        cam_dir.y = 0;
        cam_dir.Normalize();

        GameObject last_stand_obj = GameObject.Instantiate(last_stand, position, Quaternion.AngleAxis(0, cam_dir)) as GameObject;
        EffectSettings effectSettingsComponent = last_stand_obj.GetComponent<EffectSettings>();
        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            Transform explosion_start = last_stand_obj.transform.FindChild("ParticlesStart");
            ParticleSystem particles_start = (explosion_start != null) ? explosion_start.GetComponent<ParticleSystem>() : null;
            if (particles_start != null)
            {
                particles_start.startSize *= GameManager.mWorldEffectsSize;
                particles_start.startSpeed *= GameManager.mWorldEffectsSize;
            }
            Transform explosion_blast = last_stand_obj.transform.FindChild("ParticlesExplosion");
            ParticleSystem particles_blast = (explosion_blast != null) ? explosion_blast.GetComponent<ParticleSystem>() : null;
            if (particles_blast != null)
            {
                particles_blast.startSize *= GameManager.mWorldEffectsSize;
                // The blast's speed is scaled by size² × 3, so a size of 0.5 gives 0.75 and a size
                // of 1 gives 3.
                particles_blast.startSpeed *= GameManager.mWorldEffectsSize * GameManager.mWorldEffectsSize * 3.0f;
            }
        }

        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = position + (cam_dir * 4.0f);
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        last_stand_obj.transform.position = position;
        last_stand_obj.transform.rotation = Quaternion.AngleAxis(0, cam_dir);

        GameConsumableLastStand new_projectile = new GameConsumableLastStand(last_stand_obj, destination_psuedo_object);
        new_projectile.Initialize(position, destination, strength, false, null, 0.0f);
        AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_LastStand, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the Projection consumable at the destination, not at the caster's position. Only its
    /// "Distortion" system is scaled, by 2.5 × size.
    /// </summary>
    public static SceneObject CreateConsumableProjection(Vector3 position, Vector3 destination, float strength)
    {
        UnityEngine.Object projection = CacheManager.GetPrefab(CacheManager.ePrefabID.Consumable_Projection);
        GameObject projection_obj = GameObject.Instantiate(projection, destination, Quaternion.AngleAxis(0, Vector3.up)) as GameObject;
        EffectSettings effectSettingsComponent = projection_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        projection_obj.transform.position = destination;
        projection_obj.transform.rotation = Quaternion.AngleAxis(0, Vector3.up);

        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            float scalar = GameManager.mWorldEffectsSize * 2.5f;
            ScaleParticleEffect(projection_obj.transform, "Distortion", scalar);
        }

        GameConsumableProjection new_projectile = new GameConsumableProjection(projection_obj, destination_psuedo_object);
        new_projectile.Initialize(position, destination, strength, false, null, 0.0f);
        AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_Projection, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Spawns the Haste consumable at the caster, with its target 1 unit ahead along the camera's
    /// horizontal forward direction.
    /// </summary>
    public static SceneObject CreateConsumableHaste(Vector3 position, Vector3 destination, float strength)
    {
        UnityEngine.Object haste = CacheManager.GetPrefab(CacheManager.ePrefabID.Consumable_Haste);
        Camera cam = GameManager.Instance.GetActiveCamera();
        Vector3 cam_dir = cam.transform.forward;
        cam_dir.y = 0;
        cam_dir.Normalize();

        GameObject haste_obj = GameObject.Instantiate(haste, position, Quaternion.AngleAxis(0, cam_dir)) as GameObject;
        EffectSettings effectSettingsComponent = haste_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = position + (cam_dir * 1.0f);
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        haste_obj.transform.position = position;
        haste_obj.transform.rotation = Quaternion.AngleAxis(0, cam_dir);
        if (GameManager.mWorldEffectsSize != 1.0f)
        {
            //Scale the particle systems attached to the parent
            float scalar = GameManager.mWorldEffectsSize * 2.5f;
            Transform atom = haste_obj.transform.FindChild("Atom");
            // The "Atom" scale is replaced with an absolute 2.5 × size rather than multiplied.
            atom.transform.localScale = new Vector3(scalar, scalar, scalar);
            ScaleParticleEffect(haste_obj.transform, "Glow", scalar);
            ScaleParticleEffect(haste_obj.transform, "Distortion", scalar);
        }

        GameConsumableHaste new_projectile = new GameConsumableHaste(haste_obj, destination_psuedo_object);
        new_projectile.Initialize(position, destination, strength, false, null, 0.0f);
        AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_Haste, 1.0f, false, true);

        return new_projectile;
    }

    /// <summary>
    /// Drops a meteor carrying a creature spawn onto the ground point below the destination. The
    /// random offset applies only when meteor_height is above 1, so a height of 1 lands straight
    /// down. The speed and particle scaling (2 × size) are always applied, and the strength is
    /// fixed at 40.
    /// </summary>
    public static SceneObject CreateBlackMeteorSpawn(GameManager.eCreatureType creature_type, GameManager.eElementType creature_element, Vector3 destination, float meteor_height, float scale, float attack_percent, float campaign_scale, SpawnWave wave_to_notify)
    {
        UnityEngine.Object meteor = CacheManager.GetPrefab(CacheManager.ePrefabID.Consumable_MeteorSpawn);
        Vector3 end = destination;
        GameManager.GetGroundPosition(ref end);
        Vector3 start = end + (Vector3.up * meteor_height * GameManager.mWorldEffectsSize);
        if (meteor_height > 1.0f)
        {
            start.x += (-2.0f + UnityEngine.Random.Range(0.0f, 4.0f)) * GameManager.mWorldEffectsSize;
            start.z += (-2.0f + UnityEngine.Random.Range(0.0f, 4.0f)) * GameManager.mWorldEffectsSize;
            start.y += (-1.0f + UnityEngine.Random.Range(0.0f, 2.0f)) * GameManager.mWorldEffectsSize;
        }

        GameObject meteor_obj = GameObject.Instantiate(meteor, start, Quaternion.AngleAxis(0, Vector3.up)) as GameObject;
        EffectSettings effectSettingsComponent = meteor_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = end;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.IsHomingMove = false;
        float scalar = (GameManager.mWorldEffectsSize * 2f);
        effectSettingsComponent.MoveSpeed *= scalar;

        //Scale the particle systems attached to the parent
        ScaleParticleEffect(meteor_obj.transform, "Core", scalar);
        ScaleParticleEffect(meteor_obj.transform, "Explosion", scalar);

        GameObjectBlackMeteorSpawn new_projectile = new GameObjectBlackMeteorSpawn(meteor_obj, destination_psuedo_object, creature_type, creature_element, scale, attack_percent, campaign_scale, wave_to_notify);
        new_projectile.Initialize(start, end, 40.0f, false, null, 0.0f);
        return new_projectile;
    }

    /// <summary>
    /// Plays a stationary explosion on the ground, reusing the meteor-spawn wrapper with no
    /// creature and no wave. Start and end are the same point, the particles are scaled to 0.1 ×
    /// size, and the lifetime is 7.
    /// </summary>
    public static SceneObject CreateBlackExplosion(Vector3 position)
    {
        UnityEngine.Object meteor = CacheManager.GetPrefab(CacheManager.ePrefabID.Consumable_BlackExplosion);
        Vector3 end = position;
        GameManager.GetGroundPosition(ref end);
        GameObject meteor_obj = GameObject.Instantiate(meteor, end, Quaternion.AngleAxis(0, Vector3.up)) as GameObject;
        EffectSettings effectSettingsComponent = meteor_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = end;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.IsHomingMove = false;
        float scalar = (GameManager.mWorldEffectsSize * 0.1f);
        //Scale the particle systems attached to the parent
        ScaleParticleEffect(meteor_obj.transform, "Core", scalar);
        ScaleParticleEffect(meteor_obj.transform, "Explosion", scalar);

        GameObjectBlackMeteorSpawn new_projectile = new GameObjectBlackMeteorSpawn(meteor_obj, destination_psuedo_object, GameManager.eCreatureType.None, GameManager.eElementType.None, 1.0f, 0.0f, 1.0f, null);
        new_projectile.Initialize(end, end, 40.0f, false, null, 0.0f);
        new_projectile.mLifetime = 7.0f;
        return new_projectile;
    }

    /// <summary>
    /// Shows a hit on a shield. If a shield hit that is not fading out has its owner within 0.1
    /// units of the point (a squared distance under 0.01), that effect is replayed instead of
    /// creating another. Otherwise it creates a new effect, registers it with GameManager, stores
    /// it in the list, and plays it.
    /// </summary>
    public static void CreateShieldHit(Vector3 effect_pos, Vector3 effect_dir)
    {
        //Only create 1 per shield
        foreach (GameObjectShieldHit shield_hit in mShieldHitList)
        {
            if (shield_hit.mIsFadingOut == false)
            {
                if ((effect_pos - shield_hit.mOwner.transform.position).sqrMagnitude < 0.01f)
                {
                    shield_hit.PlayHitEffect(false);
                    return;
                }
            }
        }

        UnityEngine.Object hit_effect = CacheManager.GetPrefab(CacheManager.ePrefabID.Consumable_ShieldHit);
        GameObject hit_effect_obj = GameObject.Instantiate(hit_effect, effect_pos, Quaternion.AngleAxis(0, Vector3.up)) as GameObject;
        EffectSettings effectSettingsComponent = hit_effect_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = effect_pos;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.IsHomingMove = false;
        float scalar = (GameManager.mWorldEffectsSize * 0.25f);
        // The scale is set absolutely to 0.25 × size on the root. LookRotation makes the effect
        // face effect_dir.
        hit_effect_obj.transform.localScale = new Vector3(scalar, scalar, scalar);
        hit_effect_obj.transform.rotation = Quaternion.LookRotation(effect_dir);

        GameObjectShieldHit new_projectile = new GameObjectShieldHit(hit_effect_obj);
        new_projectile.Initialize(effect_pos, effect_pos, 0.0f, false, null, 0.0f);
        new_projectile.mLifetime = 2.0f;
        // Unlike the other factories, this one adds the object to the scene itself and returns
        // nothing, and the list lets later calls find and reuse it.
        mShieldHitList.Add(new_projectile);
        GameManager.Instance.AddNewSceneObject(new_projectile);
        new_projectile.PlayHitEffect(true);
    }

    /// <summary>
    /// Plays a stationary ground explosion through the meteor-spawn wrapper with a lifetime of 5.
    /// "Core2" and "Core3" are children of "Core", so they are scaled through the Transform found
    /// first.
    /// </summary>
    public static SceneObject CreateRedExplosion(Vector3 position)
    {
        UnityEngine.Object meteor = CacheManager.GetPrefab(CacheManager.ePrefabID.Consumable_RedExplosion);
        Vector3 end = position;
        GameManager.GetGroundPosition(ref end);
        GameObject meteor_obj = GameObject.Instantiate(meteor, end, Quaternion.AngleAxis(0, Vector3.up)) as GameObject;
        EffectSettings effectSettingsComponent = meteor_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = end;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.IsHomingMove = false;
        float scalar = (GameManager.mWorldEffectsSize * 1f);
        //Scale the particle systems attached to the parent
        Transform core_effect = meteor_obj.transform.FindChild("Core");
        ScaleParticleEffect(meteor_obj.transform, "Core", scalar);
        ScaleParticleEffect(core_effect, "Core2", scalar);
        ScaleParticleEffect(core_effect, "Core3", scalar);

        GameObjectBlackMeteorSpawn new_projectile = new GameObjectBlackMeteorSpawn(meteor_obj, destination_psuedo_object, GameManager.eCreatureType.None, GameManager.eElementType.None, 1.0f, 0.0f, 1.0f, null);
        new_projectile.Initialize(end, end, 40.0f, false, null, 0.0f);
        new_projectile.mLifetime = 5.0f;
        return new_projectile;
    }

    /// <summary>
    /// Fires a dragon attack using the prefab of the matching player spell. Ice uses the frost
    /// meteor, Lightning uses the lightning ball, and every other element uses the fire storm
    /// prefab. The speed is 0.75 × size, and the FireStorm sound plays whatever the element.
    /// </summary>
    public static SceneObject CreateDragonProjectile(GameManager.eElementType element_type, Vector3 position, Vector3 destination, float strength)
    {
        UnityEngine.Object dragon_effect = (element_type == GameManager.eElementType.Ice) ? CacheManager.GetPrefab(CacheManager.ePrefabID.Ice_FrostMeteor) :
                                           (element_type == GameManager.eElementType.Lightning) ? CacheManager.GetPrefab(CacheManager.ePrefabID.Lightning_Ball) :
                                           CacheManager.GetPrefab(CacheManager.ePrefabID.Fire_Storm);
        Vector3 move_dir = (destination - position).normalized;

        GameObject dragon_effect_obj = GameObject.Instantiate(dragon_effect, position, Quaternion.AngleAxis(0, move_dir)) as GameObject;
        EffectSettings effectSettingsComponent = dragon_effect_obj.GetComponent<EffectSettings>();
        GameObject destination_psuedo_object = new GameObject();
        destination_psuedo_object.transform.position = destination;
        effectSettingsComponent.Target = destination_psuedo_object;
        effectSettingsComponent.IsHomingMove = true;
        effectSettingsComponent.EffectRadius = 0.0f;
        effectSettingsComponent.MoveSpeed *= GameManager.mWorldEffectsSize * 0.75f;
        dragon_effect_obj.transform.position = position;
        dragon_effect_obj.transform.rotation = Quaternion.AngleAxis(0, move_dir);

        if (GameManager.mWorldEffectsRadius != 1.0f)
        {
            if (element_type == GameManager.eElementType.Ice)
            {
                Transform explosion_effect = ScaleParticleEffect(dragon_effect_obj.transform, "Explosion", GameManager.mWorldEffectsSize * 1.5f);//Has child particle systems "Particle System", "Particle System 2"
                ScaleParticleEffect(explosion_effect, "Particle System", GameManager.mWorldEffectsSize * 1.5f);
                ScaleParticleEffect(explosion_effect, "Particle System 2", GameManager.mWorldEffectsSize * 1.5f);
                ScaleParticleEffect(dragon_effect_obj.transform, "Trail", GameManager.mWorldEffectsSize * 1.5f);
            }
            else if (element_type == GameManager.eElementType.Lightning)
            {
                //Scale tornado effect
                ProjectileCollisionBehaviour tornado_behaviour = dragon_effect_obj.GetComponentInChildren<ProjectileCollisionBehaviour>();
                if (tornado_behaviour != null)
                {
                    // For the lightning variant the wander radius is set to zero, so the ball
                    // flies straight. This happens only inside the branch gated on
                    // mWorldEffectsRadius.
                    tornado_behaviour.RandomMoveRadius = 0.0f;
                }

                ScaleParticleEffect(dragon_effect_obj.transform, "Core", GameManager.mWorldEffectsSize);
            }
            else
            {
                //Scale the particle systems attached to the parent
                ScaleParticleEffect(dragon_effect_obj.transform, "Explosion", GameManager.mWorldEffectsSize);
                ScaleParticleEffect(dragon_effect_obj.transform, "Glow", GameManager.mWorldEffectsSize);
                ScaleParticleEffect(dragon_effect_obj.transform, "TrailStart", GameManager.mWorldEffectsSize);
                ScaleParticleEffect(dragon_effect_obj.transform, "TrailEnd", GameManager.mWorldEffectsSize);
            }
        }

        GameObjectDragonProjectile new_projectile = new GameObjectDragonProjectile(dragon_effect_obj, destination_psuedo_object, element_type);
        new_projectile.Initialize(position, destination, strength, false, null, 0.0f);
        new_projectile.mAudioRequestID = AudioManager.PlayEffect(AudioManager.eAudioID.HUD_Spell_FireStorm, 1.0f, false, true);
        return new_projectile;
    }
}
