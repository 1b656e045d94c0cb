/*
 * Runs a timed decoy spell. After a one second charge it spawns a dancing avatar-like decoy at the
 * caster's position. A quarter second later it hides its own effect, and it removes itself once
 * the 5 second decoy phase ends. Its countdown is scaled by the target time scale, so a slowdown
 * stretches it. The spawned GameConsumableDecoy keeps its own unscaled clock: it fades in, shows
 * an explosion near the end, fades out and removes itself.
 */
using UnityEngine;

public class GameConsumableProjection : GameObjectDefaultProjectile
{
    private const float kChargeTime = 1f;
    private const float kProjectionTime = 0.25f;
    private const float kDecoyDuration = 5f;

    private bool mDeactivatedTeleport;
    private bool mDecoySpawned;
    private float mDuration;

    public GameConsumableProjection(GameObject owner, GameObject target_object)
        : base(owner, target_object, ProjectileManager.eProjectileType.Projection, GameManager.eElementType.Consumable1)
    {
        mHitBox = new Vector3(0.1f, 0.1f, 0.1f);
        mDeactivatedTeleport = false;
        mDecoySpawned = false;
        // 5 + 0.25 + 1 = 6.25 seconds. The decoy spawns at 5.25 and the effect hides at 5.
        mDuration = kDecoyDuration + kProjectionTime + kChargeTime;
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

        // Under a 0.5 time scale, one real second removes only half a second here.
        mDuration -= Time.deltaTime * GameManager.GetTargetTimeScale();
        if (mDuration <= kDecoyDuration + kProjectionTime && mDecoySpawned == false)
        {
            // The flag is set before instantiation, so a failed spawn is not retried.
            mDecoySpawned = true;

            // The decoy gets a random yaw in degrees around the vertical axis.
            float rotation = Random.Range(0f, 359f);
            Object prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.Necromancer, true);
            GameObject decoy_object = Object.Instantiate(prefab, mOwner.transform.position,
                Quaternion.AngleAxis(rotation, Vector3.up)) as GameObject;

            if (decoy_object != null)
            {
                // Scale the decoy relative to the avatar
                float target_scale = MainGameCamera.AvatarGetScale() * 0.1f;

                // The decoy starts invisible. The GameConsumableDecoy constructor then sets it to
                // 0.001 and grows it to target_scale.
                decoy_object.transform.localScale = Vector3.zero;

                // Start doing the dance
                Animator decoy_animator = decoy_object.GetComponent<Animator>();
                decoy_animator.CrossFade(MainGameCamera.mAvatarAnimTable[MainGameCamera.eAvatarAnim.Macarena].mAnimHash, 0.1f);
        

                // The wrapper is registered as a scene object so it receives its own FixedUpdate
                // calls.
                GameConsumableDecoy decoy = new GameConsumableDecoy(decoy_object, mOwner.transform.position, target_scale);
                GameManager.Instance.AddNewSceneObject(decoy);
                GameManager.Instance.SetPlayerFocusPercent(1f);
            }
        }
        else if (mDuration <= kDecoyDuration)
        {
            // Because of the else-if, this branch cannot run on the frame the decoy spawns. It
            // starts the next frame at or under 5.
            if (mDeactivatedTeleport == false)
            {
                mDeactivatedTeleport = true;
                EffectSettings settings = mOwner.GetComponent<EffectSettings>();
                if (settings != null)
                {
                    settings.IsVisible = false;
                }
            }

            // Removal happens only after the decoy phase has counted fully down to zero.
            if (mDuration <= 0f)
            {
                GameManager.Instance.DestroyObject(this);
            }
        }
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        return false;
    }
}
//====================
class GameConsumableDecoy : SceneObject
{
    private const float kProjectionLifeTime = 10f;
    private const float kProjectionFadeTime = 1f;
    /// <summary>
    /// The lifetime is 10 seconds of presence plus 1 second each for fade-in and fade-out, 12 in
    /// total.
    /// </summary>
    private float mCreateProjectionTimer = -1;
    private Vector3 mFadeScaleTarget;

    public GameConsumableDecoy(GameObject decoy_object, Vector3 position, float scale)
        : base(decoy_object, GameManager.eElementType.Consumable1)
    {
        mCreateProjectionTimer = kProjectionLifeTime + kProjectionFadeTime * 2f;
        mFadeScaleTarget = new Vector3(scale, scale, scale);
        // A tiny non-zero scale is used, and the Max calls below never go under it either.
        mOwner.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
    }
    //====================
    public override void FixedUpdate()
    {
        // After the timer is exhausted only base.FixedUpdate keeps running.
        if (mCreateProjectionTimer > 0f)
        {
            // This is read before the decrement, so the explosion below triggers on only the frame
            // the timer crosses 2.
            bool show_effect = mCreateProjectionTimer > (kProjectionFadeTime * 2f);
            mCreateProjectionTimer -= Time.deltaTime;

            // Fade in
            if (mCreateProjectionTimer > kProjectionLifeTime + kProjectionFadeTime)
            {
                // Scale rises from 0 to 1 over the first second. For example, a timer of 11.5
                // gives 1 - 0.5 / 1 = 0.5 of the target scale.
                float percent = 1f - ((mCreateProjectionTimer - kProjectionLifeTime - kProjectionFadeTime) / kProjectionFadeTime);
                mOwner.transform.localScale = mFadeScaleTarget * Mathf.Max(0.001f, percent);
            }
            else if (mCreateProjectionTimer > 0f)
            {
                // Create the life effect
                if (show_effect && mCreateProjectionTimer <= kProjectionFadeTime * 2f)
                {
                    // The explosion is added as a separate scene object and is not tied to this
                    // decoy's lifetime.
                    SceneObject effect = ProjectileManager.CreateBlackExplosion(mOwner.transform.position);
                    GameManager.Instance.AddNewSceneObject(effect);
                }

                // Fade out
                if (mCreateProjectionTimer <= kProjectionFadeTime)
                {
                    // Scale shrinks linearly over the final second. For example, a timer of 0.25
                    // gives a quarter of the target scale.
                    float percent = (mCreateProjectionTimer / kProjectionFadeTime);
                    mOwner.transform.localScale = mFadeScaleTarget * Mathf.Max(0.001f, percent);
                }
            }
            else
            {
                // This is reached only once the decremented timer is at or below zero.
                GameManager.Instance.DestroyObject(this);
            }
        }

        base.FixedUpdate();
    }
}
