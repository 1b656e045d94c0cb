/*
 * Holds one projectile's settings: its name, element and projectile kind, and the damage, cooldown
 * and cost values given at construction.
 */
using UnityEngine;

public class tProjectileData
{
	public string mName;
	public GameManager.eElementType mElementType;
	public ProjectileManager.eProjectileType mProjectileType;
	public string mSequenceName;

	public float mLevelDamage; 
	public float mCooldown;
	public float mLevelCost;

	public tProjectileData(string name, GameManager.eElementType element_type, ProjectileManager.eProjectileType projectile_type,
		float base_damage, float base_cooldown, float base_cost)
	{
		mName = name;
		mElementType = element_type;
		mProjectileType = projectile_type;

		// The constructor's base values become the starting level values, and the constructor
		// leaves mSequenceName unset.
		mLevelDamage = base_damage;
		mCooldown = base_cooldown;
		mLevelCost = base_cost;
	}
}
