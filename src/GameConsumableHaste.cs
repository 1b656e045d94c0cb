/*
 * Runs a timed haste effect driven only by its own countdown, with no base FixedUpdate call.
 * mDuration starts at 11.5 seconds and drops by the frame time each FixedUpdate. The first frame
 * at or under 11 seconds, after the 0.5 second charge, fills and boosts player focus and caps the
 * target time scale at 0.5. At 3 seconds it hides the effect and undoes the slowdown. At zero it
 * removes itself and resets the focus scalar.
 */
using UnityEngine;

public class GameConsumableHaste : GameObjectDefaultProjectile
{
    private const float kChargeTime = 0.5f;
    private const float kHasteDuration = 8f;
    private const float kDeactivateDuration = 3f;

    public bool mSetTimeScale;
    public bool mIsActive;
    public float mDuration;

    //====================
    public GameConsumableHaste(GameObject owner, GameObject target_object)
        : base(owner, target_object, ProjectileManager.eProjectileType.Haste, GameManager.eElementType.Consumable0)
    {
        mSetTimeScale = true;
        mIsActive = true;
        mHitBox = new Vector3(0.1f, 0.1f, 0.1f);
        // 0.5 + 8 + 3 = 11.5 seconds in total, counted down to zero.
        mDuration = kChargeTime + kHasteDuration + kDeactivateDuration;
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
        mDuration -= Time.deltaTime;
        // The haste window is (3, 11]. mSetTimeScale makes this block run on only one frame.
        if (mDuration > kDeactivateDuration && mDuration <= kHasteDuration + kDeactivateDuration &&
            mSetTimeScale)
        {
            mSetTimeScale = false;
            GameManager.Instance.SetPlayerFocusPercent(1f);
            GameManager.Instance.SetPlayerFocusScalar(2.5f);
            if (GameManager.GetTargetTimeScale() > 0.5f)
            {
                GameManager.SetTargetTimeScale(0.5f);
            }
        }
        else if (mDuration <= kDeactivateDuration)
        {
            EffectSettings settings = mOwner.GetComponent<EffectSettings>();
            if (settings != null && mIsActive)
            {
                mIsActive = false;
                settings.IsVisible = false;
                // The time scale goes back to 1 only if it still holds exactly the 0.5 set above,
                // so a different scale set elsewhere is left alone.
                if (GameManager.GetTargetTimeScale() == 0.5f)
                {
                    GameManager.SetTargetTimeScale(1f);
                }
            }

            // This check sits inside the deactivate branch, so it is reached only after the 3
            // second fade-out window.
            if (mDuration <= 0f)
            {
                GameManager.Instance.DestroyObject(this);
                GameManager.Instance.SetPlayerFocusScalar(1f);
            }
        }
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        return false;
    }
}
