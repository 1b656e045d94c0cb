/*
 * Handles a dragon projectile that the player can shoot down. It counts as alive until disabled
 * and deals no contact collisions. It ignores all incoming damage except the element that counters
 * its own; that element cuts its remaining life to 2.5 seconds and notifies the dragon.
 */
using UnityEngine;

public class GameObjectDragonProjectile : GameObjectDefaultProjectile
{
    public bool mIsTarget;

    //====================
    public GameObjectDragonProjectile(GameObject owner, GameObject target_object, GameManager.eElementType element_type)
        : base(owner, target_object, ProjectileManager.eProjectileType.None, element_type)
    {
        // mDisabled is set false here because IsDead reads it directly.
        mDisabled = false;
        mIsTarget = true;
        mHitBox = new Vector3(0.15f, 0.15f, 0.15f);
    }
    //====================
    public override bool IsDead
    {
        get
        {
            return mDisabled;
        }
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        return false;
    }
    //====================
    public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
    {
        // The counters form a cycle: Fire is countered by Ice, Ice by Lightning and Lightning by
        // Fire. For any other element the counter is None.
        GameManager.eElementType counter =
            (mElementType == GameManager.eElementType.Fire) ? GameManager.eElementType.Ice :
            (mElementType == GameManager.eElementType.Ice) ? GameManager.eElementType.Lightning :
            (mElementType == GameManager.eElementType.Lightning) ? GameManager.eElementType.Fire : GameManager.eElementType.None;

        // The check runs on every counter-element hit, but the lifetime cap below is Min-based, so
        // it never extends the remaining life.
        if (damage_type == counter)
        {
            // Update effect location
            EffectSettings effect = mOwner.GetComponent<EffectSettings>();
            if (effect && effect.Target != null)
            {
                effect.Target.transform.position = mLastUpdatePosition;
            }

            // Start winding down
            mLifetime = Mathf.Min(2.5f, mLifetime);
            // The dragon is told the projectile was destroyed, and mIsTarget is cleared.
            GameObjectDragon.NotifyDragonProjectileDestroyed();
            mIsTarget = false;
        }

        // The projectile itself never takes damage, whatever element hits it.
        return 0f;
    }
}
