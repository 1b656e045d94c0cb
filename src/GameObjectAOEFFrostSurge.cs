/*
 * Handles a frost area effect with a large cubic hit box, 10 times the world effects size on each
 * side, dealing 75 percent of base damage. Each collision applies the spell's buffs and then
 * excludes the hit object, so every object is affected once per cast. It skips the default hit
 * handling entirely.
 */
using UnityEngine;

public class GameObjectAOEFFrostSurge : GameObjectDefaultProjectile
{
    //====================
    public GameObjectAOEFFrostSurge(GameObject owner, GameObject target_object, GameManager.eElementType element_type)
        : base(owner, target_object, ProjectileManager.eProjectileType.FrostSurge, element_type)
    {
        float size = 10f * GameManager.mWorldEffectsSize;
        mHitBox = new Vector3(size, size, size);
    }
    //====================
    public override float Damage
    {
        get
        {
            return mBaseDamage * 0.75f;
        }
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        // The default OnCollision is not called, so mHasDamaged is never set and the projectile is
        // not destroyed on hit.
        ProjectileManager.ApplySpellCollisionBuffs(obj, mPosition, mSpellType, mElementType);

        // Prevent hitting the same object again with this projectile
        obj.mExcludeCollisionList.Add(this);
        return true;
    }
}
