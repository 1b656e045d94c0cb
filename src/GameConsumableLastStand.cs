/*
 * Runs a knock-back wave that fires after a 0.5 second charge and then expands for one second. On
 * the frame the charge ends it refills player focus and health. While the wave is active, each
 * live target inside the growing radius and in front of the camera is pushed once through
 * ApplyImpulse, which records the projectile in the target's exclusion list. When the timer drops
 * below zero the projectile and its effect target object are removed.
 */
using UnityEngine;

public class GameConsumableLastStand : GameObjectDefaultProjectile
{
    private const float kChargeTime = 0.5f;
    private const float kKnockBackTime = 1f;
    private const float kKnockBackWaveSpeed = 20f;

    public float mLifeTimer;

    public GameConsumableLastStand(GameObject owner, GameObject target_object)
        : base(owner, target_object, ProjectileManager.eProjectileType.LastStand, GameManager.eElementType.Consumable2)
    {
        mHitBox = new Vector3(0.1f, 0.1f, 0.1f);
        // 0.5 + 1 = 1.5 seconds; the wave phase is the last 1 second.
        mLifeTimer = kChargeTime + kKnockBackTime;
    }
    //====================
    public override float Damage
    {
        get
        {
            return 0.1f;
        }
    }
    //====================
    public override void FixedUpdate()
    {
        // This is read before the decrement, so the transition below fires only on the single
        // frame the timer crosses 1.
        bool was_charging = mLifeTimer > kKnockBackTime;
        mLifeTimer -= Time.deltaTime;
        if (mLifeTimer < 0)
        {
            GameManager.Instance.DestroyObject(this);
            Object.Destroy(mEffectTargetObject);
            return;
        }

        // Transition from charge to projection
        if (mLifeTimer <= kKnockBackTime && was_charging)
        {
            GameManager.Instance.SetPlayerFocusPercent(1f);
            GameManager.Instance.SetPlayerHealthPercent(1f);
        }

        // Keep applying force until timer is done
        if (mLifeTimer >= 0f && mLifeTimer <= kKnockBackTime)
        {
            // The radius grows linearly from 0 to 20 times the world effects size over the wave
            // second. For example, at mLifeTimer 0.75 with size 1, the radius is 0.25 * 20 = 5.
            float distance = (kKnockBackTime - mLifeTimer) * kKnockBackWaveSpeed * GameManager.mWorldEffectsSize;

            Vector3 forward = GameManager.Instance.GetActiveCamera().transform.forward;
            foreach (SceneObject obj in GameManager.Instance.mTargetList)
            {
                if (obj.IsDead || obj.mExcludeCollisionList.Contains(this))
                {
                    continue;
                }

                // The distance is compared squared, so no square root is needed.
                Vector3 delta = obj.mPosition - mOwner.transform.position;
                if (delta.sqrMagnitude > distance * distance)
                {
                    continue;
                }

                // Check if the enemy is in front of the player
                if (Vector3.Dot(forward, delta) < 0f)
                {
                    continue;
                }
                
                // A target stays in range on later frames, but ApplyImpulse skips it once this
                // projectile is in its exclusion list.
                ApplyImpulse(obj);
            }
        }
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        return false;
    }
    //====================
    private void ApplyImpulse(SceneObject obj)
    {
        if (obj.mExcludeCollisionList.Contains(this))
        {
            return;
        }

        // The target is marked before the push, so a zero-strength push still counts as its one
        // hit.
        obj.mExcludeCollisionList.Add(this);

        float distance_to_player = (MainGameCamera.AvatarGetSpellPosition() - obj.mOwner.transform.position).magnitude;
        float c_total = kKnockBackWaveSpeed;
        // The falloff is 1 at the spell position and 0 at 20 units or beyond. For example, a
        // distance of 10 gives (20 - 10) / 20 = 0.5.
        float c_distance = (distance_to_player < c_total) ? (c_total - distance_to_player) / c_total : 0f;

        // The squared falloff scales by the target's hit box depth. With hitBox.z of 1 at distance
        // 10 this is 1 * 0.25 = 0.25, so displacement_amount is 2.5 units.
        float displacement_percent = obj.mHitBox.z * c_distance * c_distance;
        float displacement_amount = displacement_percent * 10;

        if (displacement_amount != 0f)
        {
            // The push direction is flattened to the ground plane before it is compared with the
            // camera's flattened forward.
            Vector3 direction = (obj.mPosition - mOwner.transform.position);
            direction.y = 0f; direction.Normalize();
            Vector3 player_direction = GameManager.Instance.GetActiveCamera().transform.forward;
            player_direction.y = 0f; player_direction.Normalize();

            // Targets more than 45 degrees off the camera forward are redirected onto the 45
            // degree diagonal on their own side. This keeps pushes in a forward cone.
            if (Vector3.Dot(player_direction, direction) < Mathf.Cos(45f * Mathf.Deg2Rad))
            {
                Vector3 cross = Vector3.Cross(player_direction, Vector3.up);
                // Picks the side of the camera axis the target lies on, using the camera's
                // sideways axis.
                if (Vector3.Dot(direction, cross) > Vector3.Dot(direction, -cross ))
                {
                    direction = (player_direction + cross).normalized;
                }
                else
                {
                    direction = (player_direction - cross).normalized;
                }
            }

            Vector3 new_target = obj.mPosition + direction * displacement_amount;

            // Using the worked example, 2.5 units takes 0.625 seconds with a 0.625 arc height.
            float transition_duration = displacement_amount / 4f;
            // Arc height and flight time are each a quarter of the distance, so the speed stays
            // fixed.
            obj.InitializeAirTransition(new_target, displacement_amount * 0.25f, transition_duration);
        }
    }
}
