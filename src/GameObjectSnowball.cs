/*
 * Gives a snowball projectile its collision test from the "Ball" child's collision behaviour. When
 * it reports a hit, the base update caps the remaining life at 4 seconds.
 */
using UnityEngine;

public class GameObjectSnowball : GameObjectDefaultProjectile
{
    //====================
    public GameObjectSnowball(GameObject owner, GameObject target_object)
        : base(owner, target_object, ProjectileManager.eProjectileType.Snowball, GameManager.eElementType.Ice)
    {
    }
    //====================
    public override bool HasCollided
    {
        get
        {
            Transform core = mOwner.transform.FindChild("Ball");
            ProjectileCollisionBehaviour behaviour = (core != null) ? core.GetComponent<ProjectileCollisionBehaviour>() : null;
            // This is false if the child or its behaviour is missing, so the full lifetime runs.
            if (behaviour != null && behaviour.HasCollided)
            {
                return true;
            }
            return false;
        }
    }
}
