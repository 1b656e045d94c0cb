/*
 * Shows a shield hit effect with no damage and no effect target. PlayHitEffect restarts its 2
 * second life, so repeated hits keep it alive. Once the remaining life drops to 0.35 seconds, it
 * starts a shader fade one time. Destroy removes it from the manager's shield hit list before the
 * normal cleanup.
 */
using UnityEngine;

public class GameObjectShieldHit : GameObjectDefaultProjectile
{
    public const float kLifeTime = 2f;
    public const float kFadeTime = 0.35f;

    public float mEffectTimer;
    public bool mIsFadingOut;

    //====================
    public GameObjectShieldHit(GameObject owner)
        : base(owner, null, ProjectileManager.eProjectileType.ShieldHit, GameManager.eElementType.None)
    {
        mIsFadingOut = false;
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
    public override void Destroy()
    {
        // The list entry is removed first so the manager no longer holds an object that is being
        // destroyed.
        ProjectileManager.mShieldHitList.Remove(this);
        base.Destroy();
    }
    //====================
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        mEffectTimer -= Time.deltaTime;
        // mLifetime is counted down by base.FixedUpdate. The fade is started when 0.35 seconds are
        // left, so it ends roughly when the object is removed.
        if (mLifetime <= kFadeTime && mIsFadingOut == false)
        {
            mIsFadingOut = true;
            Transform shield = mOwner.transform.FindChild("Shield");
            if (shield != null)
            {
                FadeInOutShaderColor color = shield.GetComponent<FadeInOutShaderColor>();
                if (color != null)
                {
                    color.ForceFade(kFadeTime);
                }
            }
        }
    }
    //====================
    public void PlayHitEffect(bool initialize)
    {
        // Each call resets the remaining life to the full 2 seconds.
        mLifetime = kLifeTime;
        Transform shield = mOwner.transform.FindChild("Shield");

        // Only needed on spawn
        if (initialize)
        {
            // The material-on-hit notification is sent only when initialize is true.
            AddMaterialOnHit shield_hit = (shield != null) ? shield.GetComponent<AddMaterialOnHit>() : null;           
            if (shield_hit != null)
            {
                shield_hit.NotifyCollision(mOwner.transform);
            }
        }

        // Restart UV animation, needed on every hit
        UVTextureAnimator uv_animation = (shield != null) ? shield.GetComponent<UVTextureAnimator>() : null;
        if (uv_animation != null)
        {
            // The UV animation restarts on every call so each hit replays it.
            uv_animation.Reset();
        }
    }
}
