/*
 * Serves as the shared base for most spell projectiles. Initialize sets the damage, a 10 second
 * lifetime, the destroy-on-hit behaviour and an optional homing target. Each FixedUpdate reports
 * the position of the Core child (or the owner), nudges the effect target toward a moving homing
 * target, and caps the remaining life at 4 seconds once HasCollided is true. OnCollision applies
 * buffs only on the first hit and only if the visual had not already collided, then destroys the
 * projectile or snaps its effect target to the current position.
 */
using UnityEngine;

public class GameObjectDefaultProjectile : GameObjectSpellProjectile
{
    private const float kProjectileSpeed = 8f;
    private const float kProjectileHitTolerance = 1f;
    public const float kProjectileLifetime = 10f;

    /// <summary>
    /// This is the separate effect target object that Destroy, OnCollision and the lifetime expiry
    /// all destroy.
    /// </summary>
    public GameObject mEffectTargetObject;
    public SceneObject mAutoTargetObject;
    public float mAutoTargetAccuracy;
    public Vector3 mAutoTargetLastPosition;

    /// <summary>
    /// The lifetime stays at its default until Initialize sets it to kProjectileLifetime.
    /// </summary>
    public float mLifetime;
    public bool mHasDamaged;
    public float mBaseDamage;
    private bool mDestroyOnHit = true;
    //====================
    public GameObjectDefaultProjectile(GameObject owner, GameObject target_object, ProjectileManager.eProjectileType spell_type, GameManager.eElementType element_type)
        : base(owner, spell_type, element_type)
    {
        mHitBox = new Vector3(0.1f, 0.1f, 0.1f);
        mBaseDamage = 0f;
        mHasDamaged = false;

        mEffectTargetObject = target_object;
        
        mDestroyOnHit = true;

        mAutoTargetObject = null;
        mAutoTargetAccuracy = 0f;
    }
    //====================
    public virtual bool HasCollided
    {
        get
        {
            return false;
        }
    }
    //====================
    public override void Destroy()
    {
        // The effect target is destroyed here because it is a separate object that base.Destroy
        // does not handle.
        if (mEffectTargetObject != null)
        {
            Object.Destroy(mEffectTargetObject);
        }

        base.Destroy();
    }
    //====================
    public override float Damage
    {
        get
        {
            // Only the first hit deals damage. OnCollision sets mHasDamaged, and from then on this
            // returns 0.
            return (mHasDamaged) ? 0f : mBaseDamage;
        }
    }
    //====================
    public void Initialize(Vector3 start_pos, Vector3 end_pos, float damage, bool destroy_on_hit, SceneObject auto_target_object, float auto_target_percent)
    {
        mBaseDamage = damage;
        mLifetime = kProjectileLifetime;
        mDestroyOnHit = destroy_on_hit;

        mAutoTargetObject = auto_target_object;
        mAutoTargetAccuracy = auto_target_percent;
        // The starting position is stored so the first homing step measures only movement made
        // after Initialize.
        mAutoTargetLastPosition = (auto_target_object != null) ? auto_target_object.TargetPosition : Vector3.zero;
    }
    //====================
    public override void FixedUpdate()
    {
        // The Core child, when present, is the moving part of the effect, so its position is used
        // for collision tracking.
        Transform core = mOwner.transform.FindChild("Core");
        if (core != null)
        {
            NotifyUpdatePosition(core.position);
        }
        else
        {
            NotifyUpdatePosition(mOwner.transform.position);
        }

        // Update auto target position
        if (mAutoTargetObject != null && mAutoTargetObject.mOwner != null && mAutoTargetAccuracy > 0f)
        {
            Vector3 target_position = mAutoTargetObject.TargetPosition;

            // The homing step requires mEffectTargetObject to be set whenever a homing target is
            // given.
            float seek = 1f - mAutoTargetAccuracy;
            // Accuracy maps steeply onto how much of the target's movement is followed. For
            // example, accuracy 0.5 gives 1 - 0.125 = 0.875, so a target that moved 2 units drags
            // the effect target 1.75 units.
            float percent = 1f - (seek * seek * seek);
            Vector3 delta = (target_position - mAutoTargetLastPosition) * percent;

            mEffectTargetObject.transform.position = mEffectTargetObject.transform.position + delta;
            // Stores the target's position so the next step's delta covers only its new movement.
            mAutoTargetLastPosition = target_position;
        }

        if (HasCollided)
        {
            // After a visual impact, at most 4 seconds remain, so the impact effect can finish
            // before removal.
            mLifetime = Mathf.Min(mLifetime, 4f);
        }

        // Update lifetime
        mLifetime -= Time.deltaTime;
        if (mLifetime <= 0f)
        {
            GameManager.Instance.DestroyObject(this);
            Object.Destroy(mEffectTargetObject);
        }
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        // This starts true, so later hits, after the first, still report a collision without
        // applying buffs again.
        bool do_collision = true;
        if (mHasDamaged == false)
        {
            mHasDamaged = true;

            bool any_collided = false;
            Transform core = mOwner.transform.FindChild("Core");

            // Check trail effects separately
            if (core == null)
            {
                // Effects without a Core child are checked through TrailCore instead.
                core = mOwner.transform.FindChild("TrailCore");
            }

            // Check all trail effects for collided (classes with more than one check should handle this in a derived one)
            if (core != null)
            {
                ProjectileCollisionBehaviour behaviour = core.GetComponent<ProjectileCollisionBehaviour>();
                if (behaviour != null)
                {
                    any_collided = behaviour.HasCollided;
                }                
            }

            // Buffs are applied only if the visual had not already hit something. A projectile
            // that already collided reports no collision.
            if (any_collided == false)
            {
                base.OnCollision(obj);
            }
            else
            {
                do_collision = false;
            }
        }

        // Destroy on hit
        if (mDestroyOnHit)
        {
            // The effect target is destroyed directly as well as through Destroy, so both paths
            // remove it.
            Object.Destroy(mEffectTargetObject);
            GameManager.Instance.DestroyObject(this);
        }
        else if (mEffectTargetObject != null)
        {
            // When the projectile survives a hit, the effect target is pulled to the projectile's
            // current position.
            mEffectTargetObject.transform.position = mPosition;
        }

        return do_collision;
    }
}
