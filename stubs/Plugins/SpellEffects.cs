// Stand-ins for the spell-effect scripts that sit on the spell prefabs (an outside effects
// plug-in): EffectSettings, ProjectileCollisionBehaviour, FadeInOutShaderColor, AddMaterialOnHit
// and UVTextureAnimator. Written from their callers (ProjectileManager.cs, the
// GameObject*Projectile classes, GameConsumableHaste/Projection.cs, GameObjectDragon.cs,
// GameObjectShieldHit.cs). Nothing is drawn; what the game reads back is real: the effect object
// flies to its Target, and its collision behaviour then reports HasCollided.
using UnityEngine;

/// <summary>
/// On the root of a spell prefab. Each frame it moves its object toward Target at MoveSpeed
/// (units per second). IsHomingMove follows Target as it moves; otherwise the effect flies to where
/// Target was when it started, or, when MoveDistance is above zero, that distance along the same
/// direction. The update after the object got there, the effect counts as arrived (which its
/// ProjectileCollisionBehaviour reports as HasCollided), so the game's own sweep sees the last step
/// of the flight before the collided state stops it.
/// </summary>
public class EffectSettings : MonoBehaviour
{
    public GameObject Target;
    public bool IsHomingMove;
    /// <summary>Kept for the callers; the stand-in's flight does not use it.</summary>
    public float EffectRadius;
    public float MoveSpeed = 10.0f;
    public float MoveDistance;
    /// <summary>Whether the effect shows; kept for the callers, nothing is drawn.</summary>
    public bool IsVisible = true;

    internal bool mArrived;
    private bool mStarted;
    private Vector3 mFixedGoal;

    void Update()
    {
        if (mArrived || Target == null)
        {
            return;
        }

        Vector3 position = transform.position;
        if (!mStarted)
        {
            mStarted = true;
            mFixedGoal = Target.transform.position;
            if (MoveDistance > 0.0f)
            {
                Vector3 direction = mFixedGoal - position;
                if (direction.sqrMagnitude > 0.0f)
                {
                    mFixedGoal = position + direction.normalized * MoveDistance;
                }
            }
        }

        Vector3 goal = IsHomingMove ? Target.transform.position : mFixedGoal;
        Vector3 delta = goal - position;
        float distance = delta.magnitude;
        if (distance <= 0.0001f)
        {
            mArrived = true;
            return;
        }

        float step = MoveSpeed * Time.deltaTime;
        transform.position = (step >= distance) ? goal : position + delta * (step / distance);
    }
}

/// <summary>
/// On a child of a spell ("Ball", "Core", "Core/ParticlesTrail"). HasCollided turns true once the
/// EffectSettings above it has reached its target, and stays true.
/// </summary>
public class ProjectileCollisionBehaviour : MonoBehaviour
{
    /// <summary>Radius of the effect's random wander; kept for the callers, the flight is straight.</summary>
    public float RandomMoveRadius;

    public bool HasCollided
    {
        get
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                EffectSettings settings = t.GetComponent<EffectSettings>();
                if (settings != null)
                {
                    return settings.mArrived;
                }
            }
            return false;
        }
    }
}

/// <summary>On the shield of a shield hit: ForceFade would fade it out over the given seconds; kept for the callers, nothing is drawn.</summary>
public class FadeInOutShaderColor : MonoBehaviour
{
    public void ForceFade(float fade_time)
    {
    }
}

/// <summary>On the shield of a shield hit: NotifyCollision is told what was hit; kept for the callers, nothing is drawn.</summary>
public class AddMaterialOnHit : MonoBehaviour
{
    public void NotifyCollision(Transform hit_transform)
    {
    }
}

/// <summary>On the shield of a shield hit: Reset would restart its UV animation; kept for the callers, nothing is drawn.</summary>
public class UVTextureAnimator : MonoBehaviour
{
    public void Reset()
    {
    }
}
