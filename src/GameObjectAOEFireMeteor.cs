/*
 * Handles a fire meteor whose impact damage is 80 percent of base until the first hit. Once the
 * Core child's collision behaviour reports that it has landed, a 4 second burn window opens.
 * During that window each target within range of the meteor gets a fire damage-over-time buff. The
 * exclusion list limits each target to one buff per meteor.
 */
using UnityEngine;

public class GameObjectAOEFireMeteor : GameObjectDefaultProjectile
{
    private float mMeteorAoERange;
    private float mApplyDoTTimeLimit;

    //====================
    public GameObjectAOEFireMeteor(GameObject owner, GameObject target_object, GameManager.eElementType element_type)
        : base(owner, target_object, ProjectileManager.eProjectileType.FireMeteor, element_type)
    {
        // Burn
        mApplyDoTTimeLimit = 4f;
        // Range scales with the world effects size and is compared against a squared distance.
        mMeteorAoERange = 4f * GameManager.mWorldEffectsSize;
    }
    //====================
    public override float Damage
    {
        get
        {
            return (mHasDamaged) ? 0f : mBaseDamage * 0.8f;
        }
    }
    //====================
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // Wait for projectile to land on ground
        Transform core = mOwner.transform.FindChild("Core");
        if (core != null)
        {
            // Wait for projectile to land
            ProjectileCollisionBehaviour behaviour = core.GetComponent<ProjectileCollisionBehaviour>();
            if (behaviour != null && behaviour.HasCollided)
            {
                // Burn timer
                mApplyDoTTimeLimit -= Time.deltaTime;
                // The burn timer only counts down after landing. Once it runs out, this early
                // return stops any new buffs, but the base lifetime keeps running.
                if (mApplyDoTTimeLimit <= 0f)
                {
                    return;
                }

                // Apply fire DoT to all objects around the meteor
                foreach (SceneObject obj in GameManager.Instance.mTargetList)
                {
                    if (obj.mExcludeCollisionList.Contains(this))
                    {
                        continue;
                    }

                    Vector3 delta = obj.TargetPosition - mPosition;
                    float distance = delta.sqrMagnitude;
                    if (distance < mMeteorAoERange * mMeteorAoERange)
                    {
                        // Each tick of damage is 20 percent of base, randomised and then scaled by
                        // the element match-up. The 3 and 1f passed to AddBuff below are not
                        // interpreted here.
                        float damage = mBaseDamage * 0.2f * Random.Range(GameManager.kRandomDamageMin, GameManager.kRandomDamageMax);
                        float type_modifier = GameManager.GetElementDamageScale(obj.mElementType, mElementType);

                        BuffManager.AddBuff(obj, BuffManager.eBuffType.DoT, mElementType, damage * type_modifier,
                            3, 1f, false, false, false);

                        obj.mExcludeCollisionList.Add(this);
                    }
                }
            }
        }
    }
}
