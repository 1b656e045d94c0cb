using UnityEngine;

//
// BuffManager
//
public class BuffManager
{
	// Buffs
	public enum eBuffType
	{
		None = 0,

		DoT,			// Damage over Time
		MoveSpeed,		// Movement Speed
		Cooldown,		// Reduce cooldowns
		AoE,			// Upgrade Area of Effect
		Crit,			// Critical Hit Chance
	};

	/// <summary>
	/// A timed effect on one target. With mRepeatCount &gt; 0 it ticks once per mDuration,
	/// repeat_count times. With 0 it lasts one duration and then expires.
	/// </summary>
	public class Buff
	{
		public SceneObject		mTarget			= null;
		public eBuffType		mBuffType		= eBuffType.None;
		public GameManager.eElementType	mElementType	= GameManager.eElementType.None;
		public float			mValue			= 0.0f;

		public int				mRepeatCount	= 0;
		public float			mDuration		= 0.0f;
		public float			mTimeRemaining	= 0.0f;

		public bool				mExpired		= false;

		public GameObject		mEffect			= null;

		public Buff( SceneObject target, eBuffType buff_type, GameManager.eElementType element_type, float value, int repeat_count, float duration )
		{
			mTarget			= target;
			mBuffType		= buff_type;
			mElementType	= element_type;
			mValue			= value;
			mRepeatCount	= repeat_count;
			mDuration		= duration;
			// A repeating buff starts at zero remaining time, so it fires nothing on the first
			// tick and starts its first full period.
			mTimeRemaining	= mRepeatCount > 0 ? 0.0f : duration;
			mExpired		= false;
		}

		public void Destroy()
		{
			if ( mEffect != null )
			{
				GameObject.Destroy(mEffect);
			}
		}

		public void FixedUpdate()
		{
			if ( mExpired )
			{
				return;
			}

			if ( mEffect != null )
			{
				mEffect.transform.position = mTarget.mPosition + Vector3.up*0.75f;

				Camera camera = GameManager.Instance.GetActiveCamera();
				mEffect.transform.rotation = Quaternion.LookRotation( camera.transform.forward );
			}

			bool was_active = (mTimeRemaining > 0.0f);
			mTimeRemaining -= Time.deltaTime;
			// Only a countdown that was running can trigger damage. The zero-start tick of a
			// repeating buff therefore never deals damage, and it uses up one repeat. Example: repeat 3,
			// duration 1 gives 3 damage ticks, about 1 second apart, as the DoT callers expect.
			bool time_expired = was_active && (mTimeRemaining <= 0.0f);

			if ( mTimeRemaining <= 0.0f )
			{
				// A negative repeat count skips the decrement and expires at the end of the
				// current duration.
				if ( mRepeatCount >= 0 )
				{
					mRepeatCount--;
					if ( mRepeatCount < 0 )
					{
						mExpired = true;
					}
					else
					{
						mTimeRemaining = mDuration;
					}
				}
				else
				{
					mExpired = true;
				}
			}

			if ( time_expired )
			{
				if ( mBuffType == eBuffType.DoT )
				{
					// Damage is scaled by the target's element against the buff's element each
					// tick, so a change to the target's element affects later ticks.
					float element_scale = GameManager.GetElementDamageScale( mTarget.mElementType, mElementType );
					GameManager.ApplyDamage( mElementType, mTarget, mValue * element_scale, false, true );
				}
			}
		}
	}

	public static void Initialize()
	{
	}

	//
	// Buff Interface
	//
	public static void AddBuff( SceneObject target, eBuffType buff_type, GameManager.eElementType element_type, float value, int repeat_count, float duration, bool exclusive, bool replace, bool extend )
	{
		if ( target != null && !target.IsDead )
		{
			// Exclusive matches only an unexpired buff of the same type and element. Replace takes
			// priority over extend. With neither set, the new buff is dropped.
			if ( exclusive )
			{
				Buff existing_buff = null;

				foreach ( Buff buff in target.mBuffList )
				{
					if ( buff.mBuffType == buff_type && buff.mElementType == element_type && !buff.mExpired )
					{
						existing_buff = buff;
						break;
					}
				}

				if ( existing_buff != null )
				{
					if ( replace )
					{
						existing_buff.mValue = value;
						existing_buff.mRepeatCount = repeat_count;
						existing_buff.mDuration = duration;
						existing_buff.mTimeRemaining = (repeat_count > 0) ? 0.0f : duration;
					}
					else if ( extend )
					{
						// Repeating buffs gain extra ticks. Otherwise the remaining time is
						// extended by the new duration.
						if ( existing_buff.mRepeatCount >= 0 && repeat_count > 0 )
						{
							existing_buff.mRepeatCount += repeat_count;
						}
						else
						{
							existing_buff.mTimeRemaining += duration;
						}
					}

					return;
				}
			}

			target.mBuffList.Add( new Buff(target, buff_type, element_type, value, repeat_count, duration) );
		}
	}

	/// <summary>
	/// Adds the values of all unexpired buffs of this type onto buff_value, so the caller must
	/// initialise it. Returns false for a null target or when no such buff is found, leaving the
	/// value unchanged.
	/// </summary>
	public static bool GetBuffValueByType( SceneObject target, eBuffType buff_type, ref float buff_value )
	{
		if ( target == null )
		{
			return false;
		}

		bool found = false;

		foreach ( Buff buff in target.mBuffList )
		{
			if ( !buff.mExpired && buff.mBuffType == buff_type )
			{
				buff_value += buff.mValue;
				found = true;
			}
		}

		return found;
	}
}
