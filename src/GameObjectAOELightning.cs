/*
 * Handles a lightning storm hit that chains. Collisions are ignored until the trail particle
 * reports a hit. After that the struck object gets the spell buffs, and every other target within
 * 6 world units of it gets a lightning arc carrying a fifth of the damage.
 */
using UnityEngine;

public class GameObjectAOELightning : GameObjectDefaultProjectile
{
    //====================
    public GameObjectAOELightning(GameObject owner, GameObject target_object, GameManager.eElementType element_type)
        : base(owner, target_object, ProjectileManager.eProjectileType.LightningStorm, element_type)
    {
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        // Wait for trail to hit
        Transform core = mOwner.transform.FindChild("Core");
        // If Core, the trail or its behaviour is missing, behaviour stays null and the gate below
        // lets collisions through.
        Transform trail = (core != null) ? core.FindChild("ParticlesTrail") : null;
        ProjectileCollisionBehaviour behaviour = (trail != null) ? trail.GetComponent<ProjectileCollisionBehaviour>() : null;
        // Until the trail has hit something, collisions are ignored.
        if (behaviour != null && !behaviour.HasCollided)
        {
            return false;
        }

        // The struck object's position is captured as the source point for every arc.
        Vector3 position = obj.TargetPosition;
       // Exclude hit projectile first
        obj.mExcludeCollisionList.Add(this);
        ProjectileManager.ApplySpellCollisionBuffs(obj, mPosition, mSpellType, mElementType);

        // The element modifier is taken from the struck object's element and reused for every arc
        // target.
        float type_modifier = GameManager.GetElementDamageScale(obj.mElementType, mElementType);
        // Damage comes from the inherited property. This override never sets mHasDamaged, so each
        // qualifying hit reads the full base damage.
        float damage = Damage * 0.2f * type_modifier;
        foreach (SceneObject o in GameManager.Instance.mTargetList)
        {
            // Skip the object that was hit
            if (o == obj)
            {
                continue;
            }

            Vector3 new_position = o.TargetPosition;
            Vector3 delta = new_position - position;
            float distance = delta.sqrMagnitude;
            // 36 is 6 squared, so the chain radius is 6 times the world effects size, compared
            // squared.
            if (distance < 36f * GameManager.mWorldEffectsSize * GameManager.mWorldEffectsSize)
            {
                // Each arc targets its own object. It is added to the struck object's exclusion
                // list so that object cannot also be hit by the arc.
                SceneObject new_arc = ProjectileManager.CreateLightningArc(position, new_position, damage, o, 1f, mIsPlayerSpell);
                GameManager.Instance.AddNewSceneObject(new_arc);

                // Exclude newly created projectile
                obj.mExcludeCollisionList.Add(new_arc);
            }
        }

        return true;
    }
}
