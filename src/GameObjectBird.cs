/*
 * Shared behaviour for flying creatures. On the first free update a bird takes the closest Bezier
 * curve and flies along it at walk speed. Circular curves loop in a random direction; open curves
 * run once and by default remove the bird at the end. Without a curve, or in the Attack, OnGround
 * or Dead states, the base creature logic runs instead. A lethal hit switches to Falling, which
 * drops the bird under gravity until it lands and becomes Dead.
 */
using System;
using UnityEngine;

public class GameObjectBird : GameObjectCreature
{
	public enum eBirdState
	{
		None = 0,
		OnGround,
		InFlight,
		Attack,
		Falling,
		Dead
	}
	
	/// <summary>
	/// None means no flight path has been chosen yet; FixedUpdate resolves it on the next free
	/// update.
	/// </summary>
	protected eBirdState mState;
	protected BezierPathManager.BezierPath mFlightPath;
	/// <summary>
	/// +1 or -1; it scales both the time step along the path and the facing direction.
	/// </summary>
	protected float mFlightDirection;
	/// <summary>
	/// Seconds needed to cover the path, which is path length divided by walk speed.
	/// </summary>
	protected float mFlightPathDuration;
	protected float mFlightPathElapsed;
	/// <summary>
	/// System time of the previous fall step; the difference from it gives each step's time delta.
	/// </summary>
	protected float mFallingTimestamp;
	protected float mFallingSpeed;
	protected float mSoarTimer;
	protected bool mIsSoaring;
	/// <summary>
	/// Clip time at which the last flap sound played in the current window. It is reset to 1
	/// outside the window so that the next window plays once.
	/// </summary>
	protected float mAudioFlapRequestTime;
	
	public GameObjectBird (GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent) : base(owner, element_type, scale, attack_percent)
	{
		mState = eBirdState.None;
		mFlightPath = null;
		mSoarTimer = UnityEngine.Random.Range(2f, 4f);
		mIsSoaring = false;
	}
	
	public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.None; } }
	public override bool HasGroundAttacks { get { return false; } }
	public virtual string GetAnimFly { get { return string.Empty; } }
	public virtual string GetAnimDeathFall { get { return "inAirDeathGoToFall"; } }
	public virtual string GetAnimFalling { get { return "fall"; } }
	public virtual string GetAnimFallHitGround { get { return "inAirDeathHitTheFloor"; } }
	public virtual string GetAnimSoar { get { return "soar"; } }
	public virtual string GetAnimTakeOff { get { return string.Empty; } }
	
	public virtual bool IsPlayingAnimDeathFall
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("inAirDeathGoToFall");
		} 
	}
	
	public virtual bool IsPlayingAnimFalling
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("fall");
		} 
	}
	
	public virtual bool IsPlayingAnimFallHitGround
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying("inAirDeathHitTheFloor");
		} 
	}
	
	public virtual bool IsPlayingAnimSoar
	{
		get
		{
			return mOwner.GetComponent<Animation>().IsPlaying(GetAnimSoar);
		}
	}
	
	public virtual bool IsPlayingAnimTakeOff
	{
		get
		{
			return false;
		} 
    }

    /// <summary>
    /// Returns None by default, which disables flap sounds; birds with a flap sound override this.
    /// </summary>
    public virtual AudioManager.eAudioID GetAudioFlap(out float min_vol, out float max_vol)
    {
        min_vol = 0f;
        max_vol = 0f;

        return AudioManager.eAudioID.None;
    }

    public virtual bool DeleteOnPathEnd { get { return true; } }
	
	public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
	{
		// The lethal check uses health before damage is applied, so the fall starts only on the
		// hit that crosses zero while the bird is still alive.
		if (mHealth > 0 && damage >= mHealth)
		{
			mState = eBirdState.Falling;
			PlayAnimation(GetAnimDeathFall);
			mFallingTimestamp = DebugDraw.GetSystemTime();
			mFallingSpeed = 0;
		}
		
		return base.OnDamage(damage_type, damage, no_sound, no_anim);
    }

    public override void UpdateAudioIdle()
    {
        base.UpdateAudioIdle();

        float minVol, maxVol;
        AudioManager.eAudioID audioId = GetAudioFlap(out minVol, out maxVol);
        if (audioId != AudioManager.eAudioID.None)
        {
            float elapsed = -1f;
            if (IsPlayingAnim(GetAnimTakeOff, ref elapsed) || IsPlayingAnim(GetAnimFly, ref elapsed))
            {
                // A flap plays once per pass through the 0.15–0.3 s window of the take-off or fly
                // clip. After a reset to 1, a frame at 0.17 plays the sound and stores 0.17; a
                // later frame at 0.22 is not below that, so nothing replays.
                if (elapsed > 0.15f && elapsed < 0.3f)
                {
                    if (elapsed < mAudioFlapRequestTime)
                    {
                        mAudioFlapRequestTime = elapsed;
                        float volume = CalculateVolume(minVol, maxVol);
                        if (volume > 0f)
                            AudioManager.PlayEffect(audioId, volume, false, true);
                    }
                }
                else
                {
                    mAudioFlapRequestTime = 1f;
                }
            }
        }
    }
	
	public override void FixedUpdate()
	{
		// on ground
		if (mBriefingRoomState != BriefingRoomObject.eCreatureState.None)
		{
			base.FixedUpdate();
			return;
		}
		// Ground-based and dead states, and fading in, use the plain creature update.
		if (mState == eBirdState.Attack || mState == eBirdState.Dead || mState == eBirdState.OnGround)
		{
			base.FixedUpdate();
			return;
		}
		if (mFadeInTimer > 0)
		{
			base.FixedUpdate();
			return;
		}
		
		// falling
		if (mState == eBirdState.Falling)
		{
			// The falling loop starts only after the death-fall clip has finished.
			if (!IsPlayingAnimDeathFall)
			{
				PlayAnimation(GetAnimFalling);
			}

			float time = DebugDraw.GetSystemTime();
			float delta = time - mFallingTimestamp;
			mFallingTimestamp = time;
			// Speed grows by 9.8 per second of system time, and distance is speed times delta.
			// With a delta of 0.02 from rest, speed becomes 0.196 and the drop is 0.00392.
			mFallingSpeed += 9.8f * delta;

			float dist = mFallingSpeed * delta;

			Vector3 groundPos = mOwner.transform.position;
			if (GameManager.GetGroundPosition(ref groundPos))
			{
				Vector3 pos_tmp = mOwner.transform.position;
				// Clamping to the ground height makes the equality test below exact on landing. If
				// no ground is found, the bird keeps falling.
				pos_tmp.y = Mathf.Max(groundPos.y, pos_tmp.y - dist);
				mOwner.transform.position = pos_tmp;
				
				if (pos_tmp.y == groundPos.y)
				{
					PlayAnimation(GetAnimFallHitGround);
					mState = eBirdState.Dead;
				}
			}
			else
			{
				Vector3 pos_tmp = mOwner.transform.position;
				pos_tmp.y -= dist;
				mOwner.transform.position = pos_tmp;
			}
		}
		// aerial
		else if (mState == eBirdState.None)
		{
			mFlightPath = BezierPathManager.GetClosestCurve(mOwner.transform.position);
			if (mFlightPath != null)
			{
				// Example: a curve of length 30 at walk speed 5 takes 6 s. If no curve exists, the
				// bird falls back to base attack behaviour.
				mFlightPathDuration = mFlightPath.mLength / mWalkSpeed;
				mFlightPathElapsed = 0;
				mState = eBirdState.InFlight;
				mFlightDirection = mFlightPath.mIsCircle ? (UnityEngine.Random.Range(0, 100) < 50 ? -1f : 1f) : 1f;
			}
			else
			{
				mState = eBirdState.Attack;
			}
		}
		else if (mState == eBirdState.InFlight)
		{
			UpdateAudioIdle();
			UpdateHealthBar();

			// On a loop, elapsed wraps to stay within 0 to duration in either direction. On an
			// open path it is clamped, so t stops at exactly 1.
			if (mFlightPath.mIsCircle)
			{
				mFlightPathElapsed += Time.deltaTime * mFlightDirection;
				if (mFlightPathElapsed >= mFlightPathDuration)
				{
					mFlightPathElapsed -= mFlightPathDuration;
				}
				else if (mFlightPathElapsed < 0f)
				{
					mFlightPathElapsed += mFlightPathDuration;
				}
			}
			else
			{
				mFlightPathElapsed = Mathf.Min(mFlightPathDuration, mFlightPathElapsed + Time.deltaTime);
			}
			float t = mFlightPathElapsed / mFlightPathDuration;
			Vector3 position, direction;
			mFlightPath.GetPositionDirection(t, out position, out direction);

			// When the bird flies a loop in reverse, the tangent is flipped so it faces its
			// motion. The zero check avoids building a rotation from a zero vector.
			direction *= mFlightDirection;
			mOwner.transform.position = position;
			if (direction != Vector3.zero)
			{
				mOwner.transform.rotation = Quaternion.LookRotation(direction);
			}
			
			///////////////////////////////////////////////////////////
			/// animation updates
			///////////////////////////////////////////////////////////
			mSoarTimer -= Time.deltaTime;
			// When the timer expires, a soaring bird stops and flaps for 2–4 s. Otherwise, if t <
			// 0.9, the point 0.05 further along is sampled: if it is not higher, the bird soars
			// for 2–4 s, else it checks again in 1–3 s.
			if (GetAnimSoar != string.Empty && mSoarTimer <= 0)
			{
				if (mIsSoaring)
				{
					mIsSoaring = false;
					mSoarTimer = UnityEngine.Random.Range(2f, 4f);
				}
				else if (t < 0.9f)
				{
					Vector3 position2, direction2;
					mFlightPath.GetPositionDirection(t + 0.05f, out position2, out direction2);
					if (position2.y <= position.y)
					{
						mIsSoaring = true;
						mSoarTimer = UnityEngine.Random.Range(2f, 4f);
					}
					else
					{
						mSoarTimer = UnityEngine.Random.Range(1f, 3f);
					}
				}
			}

			// Hit and take-off clips are allowed to finish before idle or soar replaces them.
			if (!IsPlayingAnimHit && !IsPlayingAnimTakeOff)
			{
				if (mIsSoaring)
				{
					PlayAnimation(GetAnimSoar);
				}
				else
				{
					PlayAnimation(GetAnimIdle);
				}
			}

			// Reaching the end of an open path reports the bird as killed to the wave manager and
			// destroys it.
			if (DeleteOnPathEnd && !mFlightPath.mIsCircle && t >= 1f)
			{
				SpawnWaveManager.NotifyOnKilled(this, true);
				GameManager.Instance.DestroyObject(this);
			}
		}

		UpdateBuffs();
		NotifyUpdatePosition(mOwner.transform.position);
	}
}
