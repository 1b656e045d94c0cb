/*
 * Spawns a creature when a falling meteor lands. The constructor stores the creature settings and
 * the landing point taken from the target object. On the first frame the Core child's collision
 * behaviour reports a hit, FixedUpdate creates the creature there, facing the avatar. It applies
 * the campaign scale and hands the new object to the spawn wave, if one was given. The meteor
 * itself deals no damage and ignores collisions.
 */
using UnityEngine;

public class GameObjectBlackMeteorSpawn : GameObjectDefaultProjectile
{
    private bool mSpawnedCreature;
    private Vector3 mSpawnPosition;
    private GameManager.eCreatureType mCreatureType;
    private GameManager.eElementType mCreatureElementType;
    private float mScale;
    private float mAttackPercent;
    private float mCampaignScale;
    private SpawnWave mSpawnWave;

    //====================
    public GameObjectBlackMeteorSpawn(GameObject owner, GameObject target_object, GameManager.eCreatureType creature_type,
        GameManager.eElementType creature_element, float scale, float attack_percent, float campaign_scale, SpawnWave wave_to_notify)
        : base(owner, target_object, ProjectileManager.eProjectileType.BlackMeteorSpawn, GameManager.eElementType.None)
    {
        mCreatureType = creature_type;
        mCreatureElementType = creature_element;
        mSpawnedCreature = false;
        // The position is read once here, so a later move of the target object does not change
        // where the creature appears.
        mSpawnPosition = target_object.transform.position;
        mScale = scale;
        mAttackPercent = attack_percent;
        mCampaignScale = campaign_scale;

        mSpawnWave = wave_to_notify;
    }
    //====================
    public override float Damage
    {
        get
        {
            return 0f;
        }
    }
    //====================
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // Wait for projectile to impact then spawn a creature
        Transform core = mOwner.transform.FindChild("Core");
        if (core != null)
        {
            ProjectileCollisionBehaviour behaviour = core.GetComponent<ProjectileCollisionBehaviour>();
            if (behaviour != null && behaviour.HasCollided && mSpawnedCreature == false)
            {
                // This is set before the type check, so a None creature type still marks the spawn
                // as done and nothing is created.
                mSpawnedCreature = true;

                // NONE HANDLED SEPARATELY
                if (mCreatureType != GameManager.eCreatureType.None)
                {
                    // Calculate rotation
                    Vector3 new_delta = MainGameCamera.AvatarGetPosition() - mSpawnPosition;
                    // Atan2 of x over z gives the yaw from the +Z axis. For example, an avatar at
                    // (1, 0, 0) relative to the spawn point gives 90 degrees.
                    float new_rotation = Mathf.Atan2(new_delta.x, new_delta.z) * Mathf.Rad2Deg;

                    // The spawned object is cast to GameObjectCreature below to set its campaign
                    // scale.
                    SceneObject spawned_object = GameManager.Instance.CreateCreature(mCreatureType, mCreatureElementType,
                        mSpawnPosition, Quaternion.AngleAxis(new_rotation, Vector3.up), mScale, mAttackPercent);

                    // Apply campaign scale
                    (spawned_object as GameObjectCreature).CampaignScale = mCampaignScale;

                    // Notify SpawnWave of creature
                    if (mSpawnWave != null)
                    {
                        // The wave receives both this projectile and the creature so it can relate
                        // the two.
                        mSpawnWave.NotifyProjectileSpawn(this, spawned_object);
                    }
                }
            }
        }
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        return false;
    }
}
