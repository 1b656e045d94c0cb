/*
 * Controls a creature that starts buried and alternates between hiding and fighting. FixedUpdate
 * runs a state machine: None waits out a fade timer in the buried pose; Hidden sinks the body and
 * counts down a random delay; Awaken plays the getUp clip; Awake runs normal base behaviour; and
 * Hide lets base behaviour settle, then reburies. mStateTimer is reused by the timed states.
 * OnDamage applies damage only while Awake. A lightning hit sends it to Hide once health falls to
 * the current threshold, fire raises walk speed, and a later ice hit takes that gain back.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectFungoid : GameObjectCreature
{
    /// <summary>
    /// Normal cycle: None → Hidden → Awaken → Awake → Hide → Hidden.
    /// </summary>
    private enum eFungoidState
    {
        None,
        Hidden,
        Awaken,
        Awake,
        Hide,
        Dead,
        Count
    }

    /// <summary>
    /// Multiplier on the fraction of max health dealt by fire. A 10% hit raises walk speed by 15%.
    /// </summary>
    public static float kDamageSpeedIncrease = 1.5f;
    /// <summary>
    /// At 1, incoming damage passes through unchanged.
    /// </summary>
    public static float kDamageScalar = 1f;
    /// <summary>
    /// The reburied wait after Hide is this value times 0.8 to 1.2, so 12.8 to 19.2 seconds.
    /// </summary>
    public static float kHideDuration = 16.0f;
    private eFungoidState mState;
    /// <summary>
    /// Shared countdown. In None it is the fade wait, and in Hidden it is the time until getUp.
    /// </summary>
    public float mStateTimer;
    /// <summary>
    /// Fraction of max health at or below which a lightning hit triggers hiding. It starts at 1, so
    /// any hit qualifies, and it drops by 0.01 each time the fungoid wakes.
    /// </summary>
    public float mHideHealthPercent;
    /// <summary>
    /// Fraction of max health dealt by the latest fire hit. Ice uses it to cap how much speed it
    /// removes, then clears it.
    /// </summary>
    public float mLastFireDamagePct;
    /// <summary>
    /// Captured after the base constructor has set mWalkSpeed. Fire caps walk speed at three times
    /// this value, and ice will not go below it.
    /// </summary>
    public float mInitialWalkSpeed;
    /// <summary>
    /// While true, the None state keeps waiting even after mStateTimer has run out.
    /// </summary>
    public bool mIsFading;

    public static AudioManager.eAudioID[] mAudioIdleList =
	{
		AudioManager.eAudioID.Lizard_Idle1,
		AudioManager.eAudioID.Lizard_Idle2,
		AudioManager.eAudioID.Lizard_Idle3,
		AudioManager.eAudioID.Lizard_Idle4
	};

    public static AudioManager.eAudioID[] mAudioTauntList =
	{
		AudioManager.eAudioID.Fungoid_Taunt1,
		AudioManager.eAudioID.Fungoid_Taunt2,
		AudioManager.eAudioID.Fungoid_Taunt3,
		AudioManager.eAudioID.Fungoid_Taunt4
	};

    public static AudioManager.eAudioID[] mAudioAttackList =
	{
		AudioManager.eAudioID.Lizard_GetHit1,
		AudioManager.eAudioID.Lizard_GetHit2,
		AudioManager.eAudioID.Lizard_GetHit3,
		AudioManager.eAudioID.Lizard_GetHit4
	};

    public static AudioManager.eAudioID[] mAudioHitList =
	{
		AudioManager.eAudioID.AncientBird_Die1,
		AudioManager.eAudioID.AncientBird_Die2,
		AudioManager.eAudioID.AncientBird_Die3,
		AudioManager.eAudioID.AncientBird_Die4
	};

    public static AudioManager.eAudioID[] mAudioDeathList =
	{
		AudioManager.eAudioID.Lizard_Die1,
		AudioManager.eAudioID.Lizard_Die2,
		AudioManager.eAudioID.Lizard_Die3,
		AudioManager.eAudioID.Lizard_Die4
	};

    /// <summary>
    /// Shared by every instance. Each fungoid adds itself on first entering Hidden, and the
    /// Contains check stops duplicates.
    /// </summary>
    private static List<GameObjectFungoid> mActiveFungoids = new List<GameObjectFungoid>();

    public GameObjectFungoid(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
        mState = eFungoidState.None;
        // The first wait is twice the base fade timeout, counted down in the None state.
        mStateTimer = kFadeTimeout * 2f;
        mHideHealthPercent = 1f;
        mLastFireDamagePct = 0f;
        mInitialWalkSpeed = mWalkSpeed;
        // The buried idle clip plays at a tenth of its speed, so the hidden pose barely moves.
        mOwner.GetComponent<Animation>()["hideIdle"].speed = 0.1f;
    }

    public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Fungoid; } }

    public override string GetAnimIdle { get { return "idle"; } }
    public override string GetAnimWalk { get { return "walk"; } }
    public override string GetAnimRun { get { return "run"; } }
    public override string GetAnimJump { get { return "jump"; } }
    public override string GetAnimTaunt { get { return "roar_ExhaleSpores"; } }
    public override string GetAnimHit { get { return "getHit"; } }
    public override string GetAnimAttack { get { return "attack2"; } }
    public override string GetAnimDeath { get { return "death"; } }

    public override bool IsPlayingAnimIdle { get { return mOwner.GetComponent<Animation>().IsPlaying("idle"); } }
    public override bool IsPlayingAnimWalk { get { return mOwner.GetComponent<Animation>().IsPlaying("walk"); } }
    public override bool IsPlayingAnimRun { get { return mOwner.GetComponent<Animation>().IsPlaying("run"); } }
    public override bool IsPlayingAnimJump { get { return mOwner.GetComponent<Animation>().IsPlaying("jump"); } }
    public override bool IsPlayingAnimTaunt { get { return mOwner.GetComponent<Animation>().IsPlaying("roar_ExhaleSpores"); } }
    public override bool IsPlayingAnimHit { get { return mOwner.GetComponent<Animation>().IsPlaying("getHit"); } }
    public override bool IsPlayingAnimAttack { get { return mOwner.GetComponent<Animation>().IsPlaying("attack2"); } }
    public override bool IsPlayingAnimDeath { get { return mOwner.GetComponent<Animation>().IsPlaying("death"); } }

    public override void GetAudioVolumeRange(out float min, out float max)
    {
        min = 0.10f;
        max = 0.65f;
    }

    public override AudioManager.eAudioID[] kAudioIdleList { get { return mAudioIdleList; } }
    public override AudioManager.eAudioID[] kAudioTauntList { get { return mAudioTauntList; } }
    public override AudioManager.eAudioID[] kAudioAttackList { get { return mAudioAttackList; } }
    public override AudioManager.eAudioID[] kAudioHitList { get { return mAudioHitList; } }
    public override AudioManager.eAudioID[] kAudioDeathList { get { return mAudioDeathList; } }

    public static void LoadCreatureAudio()
    {
        if (AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Fungoid) == false)
        {
            List<AudioManager.eAudioID> ids_to_load = new List<AudioManager.eAudioID>();
            ids_to_load.AddRange(mAudioIdleList);
            ids_to_load.AddRange(mAudioTauntList);
            ids_to_load.AddRange(mAudioAttackList);
            ids_to_load.AddRange(mAudioHitList);
            ids_to_load.AddRange(mAudioDeathList);
            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Fungoid, ids_to_load);
        }
    }

    public override float kNormalizedScale { get { return 0.95f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(0.4f, 0.9f, 0.5f); } }

    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 0.6f; } }

    public override float kRunSpeedThreshold { get { return 2.5f; } }

    public override bool kAllowJumpAttack { get { return false; } }

    public override float kTauntAfterDamage { get { return 0.0f; } }

    public override bool kDisableRunPast { get { return true; } }

    public override float DamageEffectDelay { get { return 0.2f; } }

    public override float kMaxTilt { get { return 0.0f; } }

    public override float kMaxGroundNormalTilt { get { return 0.0f; } }

    /// <summary>
    /// Max health is the level's base health times CampaignScale. For example, a max of 200 and
    /// mHealth of 150 give 0.75, which is at or below a threshold of 1, so this returns true.
    /// </summary>
    private bool ReadyToHide()
    {
        float maxhealth = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;
        float percenthealth = mHealth / maxhealth;
        return percenthealth <= mHideHealthPercent;
    }

    public override void FixedUpdate()
    {
        switch (mState)
        {
            case eFungoidState.None:
                bool isGameRunning;
                // Outside an active level, the None state falls through to base behaviour instead
                // of waiting.
                if (GameManager.Instance.GameLevelIsActive(out isGameRunning))
                {
                    if (mStateTimer > 0 || mIsFading)
                    {
                        mStateTimer -= Time.deltaTime;
                        if (!mOwner.GetComponent<Animation>().IsPlaying("hideIdle"))
                            mOwner.GetComponent<Animation>().Play("hideIdle");
                        // Alpha zero keeps the world health bar invisible while buried.
                        UIManager.HUDSetWorldHealthAlpha(mWorldHealthBar, 0f, 0f);
                    }
                    else
                    {
                        mState = eFungoidState.Hidden;
                        mOwner.GetComponent<Animation>().Play("hideIdle");
                        if (!mActiveFungoids.Contains(this))
                            mActiveFungoids.Add(this);
                        // The first buried stretch lasts 4 to 8 seconds before getUp.
                        mStateTimer = Random.Range(4f, 8f);
                    }
                }
                else
                    base.FixedUpdate();
                break;
            case eFungoidState.Hidden:
                UIManager.HUDSetWorldHealthAlpha(mWorldHealthBar, 0f, 0f);
                // After orientation, the body is moved 0.2 units down on every fixed step so it
                // stays sunk.
                UpdateOrientToGround(true);
                mOwner.transform.position = mOwner.transform.position + Vector3.up * -0.2f;
                mStateTimer -= Time.deltaTime;
                if (mStateTimer <= 0f)
                {
                    mState = eFungoidState.Awaken;
                    mOwner.GetComponent<Animation>().Play("getUp");
                    // Each wake lowers the threshold. After n wakes, lightning only causes hiding
                    // at or below (1 − 0.01n) of max health.
                    mHideHealthPercent -= 0.01f;
                }
                break;
            case eFungoidState.Awaken:
                // Stays in Awaken until the getUp clip stops, so base behaviour does not start
                // mid-animation.
                if (!mOwner.GetComponent<Animation>().IsPlaying("getUp"))
                    mState = eFungoidState.Awake;
                break;
            case eFungoidState.Awake:
                base.FixedUpdate();
                break;
            case eFungoidState.Hide:
                // Base behaviour keeps running until the creature settles into idle or walk. Only
                // then does it cross-fade to hideIdle over 1.5 seconds and count down the reburied
                // wait.
                base.FixedUpdate();
                if (mOwner.GetComponent<Animation>().IsPlaying("idle") || mOwner.GetComponent<Animation>().IsPlaying("walk"))
                {
                    mState = eFungoidState.Hidden;
                    mOwner.GetComponent<Animation>().CrossFade("hideIdle", 1.5f);
                    mStateTimer = kHideDuration * Random.Range(0.8f, 1.2f);
                }
                break;
        }
    }

    public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
    {
        // Outside Awake this returns 0 without calling the base, so hidden, waking and hiding
        // fungoids take no damage from this call.
        if (mState != eFungoidState.Awake)
            return 0f;

        damage *= kDamageScalar;
        // From here on, damage is the amount the base returns, and the health fractions below use
        // that amount.
        damage = base.OnDamage(damage_type, damage, no_sound, no_sound);
        bool needToHide = ReadyToHide();
        // Only lightning can start hiding; fire and ice hits never do, whatever the health.
        if (needToHide && damage_type == GameManager.eElementType.Lightning)
            mState = eFungoidState.Hide;
        
        //Speed up when getting hit with fire
        if (damage_type == GameManager.eElementType.Fire)
        {
            float maxhealth = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;
            // For example, a max of 200 and 20 fire damage give 0.1, so speedIncrease is 0.15 and
            // walk speed grows 1.15 times, up to three times its starting value.
            mLastFireDamagePct = damage / maxhealth;
            float speedIncrease = mLastFireDamagePct * kDamageSpeedIncrease;
            mWalkSpeed = Mathf.Min(mInitialWalkSpeed * 3f, mWalkSpeed * (1f + speedIncrease));
        }

        //Ice takes back the speed gained from the last fire hit
        if (damage_type == GameManager.eElementType.Ice && mLastFireDamagePct > 0f)
        {
            float maxhealth = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;
            float iceDamagePct = damage / maxhealth;
            // For example, 0.05 ice against 0.1 last fire gives 0.075, so speed is multiplied by
            // 0.925 but not below its starting value. Clearing the record means a second ice hit
            // changes nothing until fire lands again.
            float speedDecrease = Mathf.Min(iceDamagePct, mLastFireDamagePct) * kDamageSpeedIncrease;
            mWalkSpeed = Mathf.Max(mInitialWalkSpeed, mWalkSpeed * (1f - speedDecrease));
            mLastFireDamagePct = 0f;
        }

        return damage;
    }
}
