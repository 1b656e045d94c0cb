/*
 * Handles a lightning strike that counts as landed from the start. The base update therefore caps
 * its life at 4 seconds on the first frame. Only the first collision is reported, without applying
 * buffs. Its position follows the effect target after the base update has set it.
 */
using UnityEngine;

public class GameObjectLightningStrike : GameObjectDefaultProjectile
{
    //====================
    public GameObjectLightningStrike(GameObject owner, GameObject target_object, GameManager.eElementType element_type)
        : base(owner, target_object, ProjectileManager.eProjectileType.LightningStrike, element_type)
    {
    }
    //====================
    public override bool HasCollided
    {
        get
        {
            return true;
        }
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        if (mHasDamaged == false)
        {
            mHasDamaged = true;
            return true;
        }

        return false;
    }
    //====================
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // Follow the effect target
        if (mEffectTargetObject != null)
        {
            // This overrides the position the base update just reported from Core or the owner.
            NotifyUpdatePosition(mEffectTargetObject.transform.position);
        }
    }
}
