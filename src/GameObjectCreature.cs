/*
 * Drives one enemy creature from spawn to removal: it grows in from zero scale, walks toward the
 * avatar, a nearby decoy, a manual destination or a run-past point, steers around other targets,
 * attacks or jump-attacks, and shrinks away after death. FixedUpdate runs each step through
 * ordered phases with early returns: death fade, spawn fade, idle audio, briefing-room AI, hit
 * reaction, jump state machine, then target choice, pathing, obstruction and movement or attack.
 * Two pieces of static state are shared by every creature. mWalkSpeeds holds a per-type walk speed
 * that climbs with each spawn, and mDeathSequenceCreature names the one creature whose lunge may
 * slow global time. Initialize must run before SetCreatureWalkSpeed has any effect.
 */
using System.Collections.Generic;
using UnityEngine;


//################################################################//
public class GameObjectCreature : SceneObject
{
	//################################################################//
	public const float kPathOffMeshTimer = 1f;

	/// <summary>
	/// Per-type walk speed progression. Each GetNextWalkSpeed call multiplies mCurrentWalkSpeed by
	/// mSpeedIncrement and caps it at mMaxWalkSpeed, so the first spawn already gets initial ×
	/// increment rather than the initial speed.
	/// </summary>
	public class WalkSpeedEntry
	{
		public GameManager.eCreatureType mCreatureType;
		public float mInitialWalkSpeed;
		/// <summary>
		/// Mutated on every spawn of this type; mInitialWalkSpeed is kept only as a record and is
		/// never read back here.
		/// </summary>
		public float mCurrentWalkSpeed;
		/// <summary>
		/// A multiplier, not an addend: 1.05 raises the speed by 5% per spawn.
		/// </summary>
		public float mSpeedIncrement;
		public float mMaxWalkSpeed;

		public WalkSpeedEntry(GameManager.eCreatureType creature_type,
							  float walk_speed,
							  float speed_increment,
							  float max_walk_speed)
		{
			mCreatureType = creature_type;
			mInitialWalkSpeed = walk_speed;
			mCurrentWalkSpeed = walk_speed;
			mSpeedIncrement = speed_increment;
			mMaxWalkSpeed = max_walk_speed;
		}
	}

	/// <summary>
	/// Null until Initialize creates it. While it is null, GetNextWalkSpeed returns 1 and
	/// SetCreatureWalkSpeed does nothing.
	/// </summary>
	public static Dictionary<GameManager.eCreatureType, WalkSpeedEntry> mWalkSpeeds;

	/// <summary>
	/// Any value other than None makes FixedUpdate hand control to UpdateBriefingRoomAI and skip
	/// all combat logic.
	/// </summary>
	public BriefingRoomObject.eCreatureState	mBriefingRoomState					 = BriefingRoomObject.eCreatureState.None;
	/// <summary>
	/// Full size that the spawn fade grows toward; the death fade overwrites it with the scale
	/// captured when shrinking starts.
	/// </summary>
	public Vector3								mFadeScaleTarget					 = Vector3.zero;
	/// <summary>
	/// Zero means there is no briefing walk target, and the creature only turns in place.
	/// </summary>
	public Vector3								mBriefingRoomPosition			 	 = Vector3.zero;
	/// <summary>
	/// Smoothed horizontal heading, reported through MoveDirection. A near-zero value makes the
	/// next combat step snap it straight at the target.
	/// </summary>
	public Vector3								mTargetDir							 = Vector3.zero;
	private   bool								mGrounded						 	 = false;
	/// <summary>
	/// True once within attack distance. The distance needed to arrive is 80% of the distance
	/// needed to leave, so the flag does not flicker at the boundary.
	/// </summary>
	protected bool								mArrived						 	 = false;
	protected Vector3							mGroundNormal						 = Vector3.zero;
	/// <summary>
	/// Smoothed ground height that UpdateOrientToGround writes into the transform's y each step.
	/// </summary>
	private   float								mGroundPositionHeight				 = 0f;
	/// <summary>
	/// Extra height above the ground. FixedUpdate lowers it gradually and adds it back onto the
	/// position after each ground snap.
	/// </summary>
	protected float								mFlyingHeightOffset				     = 0f;
	protected float								mWalkSpeed							 = 0f;
	/// <summary>
	/// Remembers which side the creature steered toward last step; that side's detection radius is
	/// widened from 3 to 4 hit-box depths to hold the choice.
	/// </summary>
	private   bool								mSteeringLeft						 = false;
	private   bool								mSteeringRight					 	 = false;
	/// <summary>
	/// Low-pass steering offset that UpdateMovement blends into the heading.
	/// </summary>
	private   Vector3							mSteeringVector 					 = Vector3.zero;
	protected float								mWalkAnimationSpeed				 	 = 1f;
	protected float								mGlobalAnimationSpeed				 = 1f;
	private   bool								mIsObstructed					 	 = false;
	/// <summary>
	/// Index into mPath.corners of the corner currently being steered toward.
	/// </summary>
	protected int								mPathIndex							 = 0;
	protected bool								mPathOnMesh						 	 = false;
	/// <summary>
	/// Reset to kPathOffMeshTimer on every step spent off the navmesh. It only counts down while
	/// the creature is on the mesh, and pathfinding and steering blend wait until it reaches zero.
	/// </summary>
	protected float								mForcePathOnMeshTimer				 = 0f;
	/// <summary>
	/// Forces a fresh NavMesh path on the next UpdatePathPosition call; set after jumps and while
	/// off the mesh.
	/// </summary>
	protected bool								mPathSearchRequired			 		 = true;
	protected UnityEngine.NavMeshPath			mPath							 	 = null;
	protected Vector3							mPathDestination					 = Vector3.zero;

	protected float								mCreatureScale						 = 1f;
	protected float								mHealth							 	 = 0f;
	/// <summary>
	/// -1 while alive. A positive value counts down the death fade in FixedUpdate, and the object
	/// is destroyed when it reaches zero.
	/// </summary>
	protected float								mDestroyTimer						 = -1f;
	protected bool								mFadeInPlayEffect				     = false;
	/// <summary>
	/// Positive while growing in after spawn; counts down to 0.
	/// </summary>
	protected float								mFadeInTimer						 = -1f;
	/// <summary>
	/// Set once a non-attacking creature gets close. Only the constructor clears it, so from then
	/// on it heads for mRunPastPlayerPosition.
	/// </summary>
	protected bool								mRunPastPlayer					 	 = false;
	protected Vector3							mRunPastPlayerPosition			     = Vector3.zero;
	protected bool								mUseManualDestination			 	 = false;
	protected Vector3							mManualDestination					 = Vector3.zero;
	protected GameObject						mWorldHealthBar					 	 = null;
	private   bool								mIsTaunting						 	 = false;
	/// <summary>
	/// Counts down in seconds; at or below zero the creature may start a taunt.
	/// </summary>
	protected float				 				mTauntTimer						 	 = 0f;

	/// <summary>
	/// Static and shared by all creatures. At most one creature holds it, and only the holder, or
	/// any creature while it is null, can change it through SetDeathSequenceCreature.
	/// </summary>
	private   static GameObjectCreature			mDeathSequenceCreature				 = null;

	/// <summary>
	/// Raw difficulty factor; the CampaignScale property applies a curve to it before it is used
	/// for health.
	/// </summary>
	public	  float 							mCampaignScale					 	 = 1f;
	/// <summary>
	/// Whether the creature means to attack the player or only run past. Damage sets it back to
	/// true unless the creature is already running past.
	/// </summary>
	protected bool								mWillAttack						 	 = false;
	/// <summary>
	/// Cleared permanently once the creature gets within 4 hit-box depths of its target, which
	/// leaves only ground attacks.
	/// </summary>
	protected bool								mWillJumpAttack						 = false;
	/// <summary>
	/// System time of the last jump-attack start. A new one needs more than 8 seconds since this
	/// value.
	/// </summary>
	protected float								mJumpAttackTimestamp				 = 0f;
	private   eJumpAttackState					mJumpAttackState				  	 = eJumpAttackState.None;
	private   Vector3							mJumpAttackTargetPos			 	 = Vector3.zero;
	private   bool								mJumpAttackTargetIsDecoy			 = false;
	/// <summary>
	/// Id returned by InitializeAirTransition. A different current id means the jump's transition
	/// was replaced.
	/// </summary>
	private   int								mJumpAttackTransitionID				 = 0;
	/// <summary>
	/// -1 in AttackTaunt means the taunt has not been started yet. In AttackJumpStart it counts
	/// down the wind-up.
	/// </summary>
	private   float 							mAttackTimer						 = -1f;

	/// <summary>
	/// -1 means no idle sound is tracked.
	/// </summary>
	public	  int								mAudioIdleRequestID					 = -1;
	public	  float 							mAudioIdleRequestTimer				 = 0f;

	/// <summary>
	/// Declaration order matters: InitializeJump and OnDamage compare states with &lt; and &gt;.
	/// </summary>
	private enum eJumpAttackState
	{
		None,
		AttackTaunt,
		AttackJumpStart,
		AttackJump,
		Count,
	}

	//----------------------------------------------------------------//
	public GameObjectCreature(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
		: base(owner, element_type)
	{
		// Must come first: it sets mCreatureScale and mHitBox and zeroes the transform scale
		// before the spawn fade begins.
		InitializePhysicalScale(scale);

		// With the default mCampaignScale of 1, CampaignScale returns 1 × sin(π/2) = 1, so health
		// equals the level's base health.
		mHealth = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;
		mDestroyTimer = -1f;
		mElementType = element_type;
		// Also advances the shared speed progression for this creature type. The random factor
		// spreads creatures by ±10%, so 2.0 becomes 1.8 to 2.2.
		mWalkSpeed = GetNextWalkSpeed(CreatureType, element_type) * Random.Range(0.9f, 1.1f);

		if (TutorialManager.TutorialEnabled() == true)
		{
			mWalkSpeed *= 0.75f;
		}

		// Seeds the smoothed ground height so the first orient step does not pull the creature
		// from y = 0.
		mGroundPositionHeight = owner.transform.position.y;
		mGroundNormal = Vector3.up;
		
		float attack_roll = Random.Range(0f, 1f);

		// kDisableRunPast forces an attacker. Otherwise an attack_percent of 0.3 gives a 30%
		// chance; the rest try to run past the player.
		mWillAttack = kDisableRunPast || attack_roll < attack_percent;
		mRunPastPlayer = false;
		mSteeringLeft = false;
		mSteeringRight = false;
		mSteeringVector = Vector3.zero;
		mWalkAnimationSpeed = 1f;
		mGlobalAnimationSpeed = 1f;
		mIsObstructed = false;
		mPathOnMesh = false;
		mForcePathOnMeshTimer = 0f;
		mUseManualDestination = false;
		mManualDestination = Vector3.zero;
		mIsTaunting = false;
		// Spreads the first taunt: with the default period of 15 the timer starts between about 10
		// and 20 seconds.
		mTauntTimer = Random.Range(kTauntPeriod * 0.667f, kTauntPeriod * 1.33f);
		mWillJumpAttack = kAllowJumpAttack;
		mJumpAttackState = eJumpAttackState.None;
		mAttackTimer = -1f;

		mBriefingRoomState = BriefingRoomObject.eCreatureState.None;

		// Creatures spawned while time is dilated start with matching animation speed.
		if (GameManager.GetTargetTimeScale() != 1f)
		{
			SetGlobalAnimationSpeed(GameManager.GetTargetTimeScale());
		}

		// Each creature owns its own health bar instance; Destroy removes it.
		Object prefab = CacheManager.GetPrefab(CacheManager.ePrefabID.WorldHealthBar, true);
		mWorldHealthBar = GameObject.Instantiate(prefab) as GameObject;
	}

	//----------------------------------------------------------------//
	public virtual GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.None; } }

	//----------------------------------------------------------------//
	public virtual bool HasGroundAttacks { get { return true; } }

	//----------------------------------------------------------------//
	public virtual string GetAnimIdle { get { return "idle"; } }
	/// <summary>
	/// Names used by PlayAnimation. An empty string disables the matching action, because callers
	/// check for string.Empty before playing. The hit animation defaults to the idle clip.
	/// </summary>
	public virtual string GetAnimWalk { get { return "walk"; } }
	public virtual string GetAnimRun { get { return "run"; } }
	public virtual string GetAnimJump { get { return "jump"; } }
	public virtual string GetAnimTaunt { get { return "taunt"; } }
	public virtual string GetAnimHit { get { return "idle"; } }
	public virtual string GetAnimAttack { get { return "attack"; } }
	public virtual string GetAnimDeath { get { return "death"; } }


	//----------------------------------------------------------------//
	public virtual bool IsPlayingAnimIdle { get { return false; } }
	/// <summary>
	/// These all report false unless a subclass overrides them. With the defaults, a taunt or
	/// attack is treated as finished on the very next step, and the hit branch in FixedUpdate never
	/// triggers.
	/// </summary>
	public virtual bool IsPlayingAnimWalk { get { return false; } }
	public virtual bool IsPlayingAnimRun { get { return false; } }
	public virtual bool IsPlayingAnimJump { get { return false; } }
	public virtual bool IsPlayingAnimTaunt { get { return false; } }
	public virtual bool IsPlayingAnimHit { get { return false; } }
	public virtual bool IsPlayingAnimAttack { get { return false; } }
	public virtual bool IsPlayingAnimDeath { get { return false; } }
	/// <summary>
	/// Returns false, leaving normalized_time unchanged, when the name is null or empty, no
	/// Animation component exists, or the clip is not playing.
	/// </summary>
	public virtual bool IsPlayingAnim(string anim_name, ref float normalized_time)
	{
		var animation = mOwner.GetComponent<Animation>();

		if (anim_name == null || anim_name == string.Empty || animation == null)
			return false;

		if (animation.IsPlaying(anim_name) == false)
			return false;

		normalized_time = (animation)[anim_name].normalizedTime;

		// Looping clips report normalized time beyond 1, so it is wrapped into the current cycle:
		// 2.3 becomes 0.3, while exactly 2.0 stops at 1.0.
		while(normalized_time > 1f)
		{
			normalized_time -= 1f;
		}

		return true;
	}

	//----------------------------------------------------------------//
	public virtual void GetAudioVolumeRange(out float min, out float max)
	{
		// Used by CalculateVolume when no explicit range is passed.
		min = 0.5f;
		max = 1f;
	}

	//----------------------------------------------------------------//
	public virtual AudioManager.eAudioID[] kAudioIdleList 		{ get { return null; } }
	/// <summary>
	/// Null lists make the matching GetAudio property return None.
	/// </summary>
	public virtual AudioManager.eAudioID[] kAudioTauntList 		{ get { return null; } }
	public virtual AudioManager.eAudioID[] kAudioAttackList 	{ get { return null; } }
	public virtual AudioManager.eAudioID[] kAudioHitList 		{ get { return null; } }
	public virtual AudioManager.eAudioID[] kAudioDeathList 		{ get { return null; } }

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so the index stays within 0 to Length
	/// - 1.
	/// </summary>
	public AudioManager.eAudioID GetRandomAudio(AudioManager.eAudioID[] audio_list)
	{
		if (audio_list == null || audio_list.Length == 0)
		{
			return AudioManager.eAudioID.None;
		}

		int index = Random.Range(0, audio_list.Length);

		return (audio_list[index]);
	}
	
	/// <summary>
	/// Each read picks a new random entry, so two reads in the same step may give different sounds.
	/// </summary>
	public virtual AudioManager.eAudioID GetAudioIdle 		{ get { return GetRandomAudio(kAudioIdleList);	}}
	public virtual AudioManager.eAudioID GetAudioTaunt 		{ get { return GetRandomAudio(kAudioTauntList);	}}
	public virtual AudioManager.eAudioID GetAudioAttack 	{ get { return GetRandomAudio(kAudioAttackList);}}
	public virtual AudioManager.eAudioID GetAudioHit 		{ get { return GetRandomAudio(kAudioHitList);	}}
	public virtual AudioManager.eAudioID GetAudioDeath 		{ get { return GetRandomAudio(kAudioDeathList);	}}

	// Normalized size based on model and level of detail
	public virtual float	kNormalizedScale { get { return 1f; } }
	public virtual Vector3	kNormalizedHitBox { get { return new Vector3(1f, 1f, 1f); } }
	public virtual float	kAnimationDefaultSpeed { get { return 1f; } }
	/// <summary>
	/// A negative value means no fixed speed. A positive value replaces the computed walk animation
	/// speed with that value, jittered by ±10%.
	/// </summary>
	public virtual float	kAnimationFixedSpeed { get { return -1; } }
	/// <summary>
	/// Compared with the walk speed divided by the avatar and creature scales. For example, 3 / (1
	/// × 1) = 3 exceeds 2.5 and selects the run clip.
	/// </summary>
	public virtual float	kRunSpeedThreshold { get { return 2.5f; } }

	public virtual bool 	kAllowPathfinding { get { return true; } }
	public virtual bool 	kAllowSteering { get { return true; } }
	public virtual bool 	kDisableRunPast { get { return false; } }

	// Override these settings if needed
	public virtual bool		kAlwaysOrientToGround { get { return false; } } // Reorient this creature even if it is playing a hit/attack animation
	public virtual float	kDestroyTimeout { get { return 4f; } } // How long it takes for the creature to fade out after death
	public virtual float	kDestroyEffectTime { get { return 3f; } } // When the creature will play a spawn-like effect preceding death
	public virtual float	kFadeTimeout { get { return 1f; } } // How long it takes for the creature to fade in during spawn
	public virtual bool		kDisableSpawnEffects { get { return false; } }
	public virtual bool		kAllowJumpAttack { get { return true; } }
	public virtual bool		kAllowAttackDecoy { get { return true; } }
	public virtual float	kJumpAttackInitTime { get { return 0.5f; } }
	public virtual float	kTauntAfterDamage { get { return 0.75f; } }
	public virtual float	kTauntPeriod { get { return 15f; } }
	public virtual float	DamageEffectDelay { get { return 0.05f; } } // Delay between attack anim and actual damage

	public virtual bool 	kDisableKnockback { get { return false; } }

	/// <summary>
	/// With the default of 0, cos(0) = 1, so any ground normal that is not exactly up is replaced
	/// by straight up in UpdateOrientToGround, and the creature stays upright.
	/// </summary>
	public virtual float	kMaxTilt { get { return 0f; } }
	public virtual float	kMaxGroundNormalTilt { get { return 0f; } }
	public override Vector3 ApplyMoveDirAdjust(Vector3 dir) { return dir; }
	/// <summary>
	/// Reports the smoothed heading, not the instantaneous path direction.
	/// </summary>
	public override Vector3 MoveDirection { get { return mTargetDir; } }

	/// <summary>
	/// True during either the spawn growth or the death shrink.
	/// </summary>
	public bool 					IsFading { get { return (mFadeInTimer > 0f || mDestroyTimer > 0f); } }

	//----------------------------------------------------------------//
	public static float GetNextWalkSpeed(GameManager.eCreatureType creature_type, GameManager.eElementType element_type)
	{
		// Unregistered types move at 1 unit per second before the FPS and debug multipliers.
		if (mWalkSpeeds == null || mWalkSpeeds.ContainsKey(creature_type) == false)
			return 1f;

		WalkSpeedEntry entry = mWalkSpeeds[creature_type];

		// Progression example: initial 2, increment 1.05, cap 2.2 gives 2.1 on the first call,
		// then 2.205 capped to 2.2, and 2.2 from then on.
		entry.mCurrentWalkSpeed = Mathf.Min(entry.mCurrentWalkSpeed * entry.mSpeedIncrement, entry.mMaxWalkSpeed);

		float fps_modifier = SpawnWaveManager.GetFPSSpeedModifier();

		// Only the stored base speed is capped; the FPS and debug multipliers are applied
		// afterwards and are not capped.
		return entry.mCurrentWalkSpeed * fps_modifier * SplashObject.mDebugGameTimeScale;
	}

	//----------------------------------------------------------------//
	public static void SetCreatureWalkSpeed(GameManager.eCreatureType creature_type, float initial_walk_speed, float speed_increment, float max_walk_speed)
	{
		// Does nothing until Initialize has created the table.
		if (mWalkSpeeds == null)
			return;

		// Replacing the entry restarts that type's progression from the initial speed.
		if (mWalkSpeeds.ContainsKey(creature_type) == true)
		{
			mWalkSpeeds.Remove(creature_type);
		}

		mWalkSpeeds.Add(creature_type, new WalkSpeedEntry(creature_type, initial_walk_speed, speed_increment, max_walk_speed));
	}

	//----------------------------------------------------------------//
	public virtual float GetCreatureWalkSpeed { get { return 1; } }

	public float MaxHealth
	{
		get 
		{ 
			// Recomputed on every read, so it follows changes to PlayerLevel and CampaignScale.
			float max_health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;

			return max_health;
		}
	}

	public virtual void AddHealth(float amount)
	{
		// Only the upper bound is applied; a negative amount lowers health without going through
		// OnDamage's death handling.
		mHealth = Mathf.Min((mHealth + amount), MaxHealth);
	}

	//----------------------------------------------------------------//
	public float CampaignScale
	{
		// Above 1 the scale is linear. At or below 1 it is s × sin(s·π/2): 0.5 gives 0.5 × 0.707 ≈
		// 0.35, while 1 gives 1, so weak creatures get disproportionately less health.
		get { if (mCampaignScale > 1f) return mCampaignScale; return mCampaignScale * Mathf.Sin(mCampaignScale * Mathf.PI * 0.5f); }
		set
		{
			// Setting the scale also refills health to the new maximum.
			mCampaignScale = value;
			mHealth = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;
		}
	}

	//----------------------------------------------------------------//
	public virtual void InitializePhysicalScale(float scale)
	{
		mCreatureScale = scale;
		// Example: scale 1.2, normalized scale 1 and avatar scale 0.5 give a final scale of 0.6,
		// which is used for both the visual size and the hit box.
		float final_scale = scale * kNormalizedScale * MainGameCamera.AvatarGetScale();

		// Starts invisible; FixedUpdate grows localScale toward mFadeScaleTarget over kFadeTimeout
		// seconds.
		mOwner.transform.localScale = Vector3.zero;
		mFadeInTimer = kFadeTimeout;
		mFadeInPlayEffect = true;
		mFadeScaleTarget = new Vector3(final_scale, final_scale, final_scale);
		mHitBox = kNormalizedHitBox * final_scale;

		if (kDisableSpawnEffects == true)
		{
			// Without spawn effects the creature appears at full size at once, and the red
			// explosion flag is cleared.
			CancelFade();
		}
	}

	//----------------------------------------------------------------//
	public void CancelFade()
	{
		// Zeroing the timer skips the growth branch in FixedUpdate.
		mFadeInTimer = 0f;
		mFadeInPlayEffect = false;
		mOwner.transform.localScale = mFadeScaleTarget;
	}

	//----------------------------------------------------------------//
	public float Health { get { return mHealth; } }
	/// <summary>
	/// Health is clamped at 0 in OnDamage, so zero counts as dead.
	/// </summary>
	public override bool IsDead { get { return mHealth <= 0f; } }

	//----------------------------------------------------------------//
	public float CalculateVolume(float min_vol = -1, float max_vol = -1f)
	{
		// A negative value in either argument, which is the default, uses the subclass's volume
		// range instead.
		if (min_vol < 0f || max_vol < 0f)
		{
			GetAudioVolumeRange(out min_vol, out max_vol);
		}

		Camera active_cam = GameManager.Instance.GetActiveCamera();
		Vector3 audio_dist_from_camera = active_cam.transform.position - mPosition;
		float dist = audio_dist_from_camera.magnitude;
		float volume;

		if (dist > 40f)
		{
			volume = min_vol;
		}
		else
		{
			// Cubic falloff within 40 units. At 20 units the factor is 0.5, so the default 0.5 to
			// 1 range gives 0.5 + 0.5 × 0.125 = 0.5625. Beyond 40 units the volume is the minimum.
			float rangle = 1f - (dist / 40f);
			volume = min_vol + (max_vol - min_vol) * rangle * rangle * rangle;
		}

		return (volume);
	}

	//----------------------------------------------------------------//
	public virtual void UpdateAudioIdle()
	{
		// Idle sounds belong only to idle, walk and run. Any other animation stops the sound and
		// zeroes the timer, so the next eligible step plays at once.
		if (IsPlayingAnimIdle == false && IsPlayingAnimWalk == false && IsPlayingAnimRun == false)
		{
			mAudioIdleRequestTimer = 0f;

			if (mAudioIdleRequestID >= 0)
			{
				AudioManager.StopEffect(mAudioIdleRequestID);
				mAudioIdleRequestID = -1;
			}
			return;
		}

		if (GetAudioIdle != AudioManager.eAudioID.None)
		{
			// After a sound finishes, waits a random 2 to 4 seconds before requesting another one.
			if (AudioManager.IsPlaying(mAudioIdleRequestID) == false)
			{
				mAudioIdleRequestTimer -= Time.deltaTime;

				if (mAudioIdleRequestTimer <= 0f)
				{
					mAudioIdleRequestID = AudioManager.PlayEffect(GetAudioIdle, CalculateVolume(), false, true);
					mAudioIdleRequestTimer = Random.Range(2f, 4f);
				}
			}
			else
			{
				// While a sound plays, its volume follows the distance each step, using a fixed 0
				// to 1 range rather than the subclass range.
				float volume = CalculateVolume(0f, 1f);
				AudioManager.UpdateEffectVolume(mAudioIdleRequestID, volume);
			}
		}
	}

	//----------------------------------------------------------------//
	public virtual bool PlayAnimation(string anim)
	{
		// Empty names are how subclasses disable a clip.
		if (anim == string.Empty)
			return false;

		// Checking IsPlaying lets callers invoke this every step without restarting the clip;
		// otherwise it cross-fades over 0.1 seconds.
		if (mOwner.GetComponent<Animation>().IsPlaying(anim) == false)
		{
			mOwner.GetComponent<Animation>().CrossFade(anim, 0.1f);
		}

		return true;
	}

	//----------------------------------------------------------------//
	public void UpdateHealthBar()
	{
		// Places the bar 2.35 hit-box heights above the creature's origin.
		float threshold = mHitBox.y * 2.35f;
		Vector3 position = mOwner.transform.position;
		position.y = position.y + threshold;

		// Same base-health formula as MaxHealth, so a full-health creature reports 1.
		float base_health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * CampaignScale;
		float health_percent = mHealth / base_health;
		UIManager.HUDUpdateWorldHealthBar(mWorldHealthBar, position, mHitBox.z, mHitBox.x, health_percent);
	}

	//----------------------------------------------------------------//
	public void SetDeathSequenceCreature(GameObjectCreature creature, float time_scale)
	{
		// A repeat claim by the current holder with no time-scale change is ignored.
		if (mDeathSequenceCreature == creature && time_scale < 0f)
			return;

		// Blocks a creature from taking or releasing focus while another creature holds it. For
		// example, if A holds it and B calls with (null, 1), nothing changes; when A calls with
		// (null, 1), the holder becomes null and time returns to 1.
		if (mDeathSequenceCreature != null && mDeathSequenceCreature != this)
			return;

		mDeathSequenceCreature = creature;
		
		float current_scale = GameManager.GetTargetTimeScale();
		// A negative time_scale claims or releases focus without touching global time.
		if (time_scale < 0f || time_scale == current_scale)
			return;

		GameManager.SetTargetTimeScale(time_scale);
	}

	//----------------------------------------------------------------//
	public static void Initialize()
	{
		// Resets the shared state before creatures are spawned. Clearing the table means
		// unregistered types fall back to speed 1 until SetCreatureWalkSpeed registers them again.
		mDeathSequenceCreature = null;

		if (mWalkSpeeds == null)
		{
			mWalkSpeeds = new Dictionary<GameManager.eCreatureType, WalkSpeedEntry>();
		}
		else
		{
			mWalkSpeeds.Clear();
		}
	}

	//----------------------------------------------------------------//
	public override void Destroy()
	{
		// The health bar is a separate instance, so it has to be removed here with the creature.
		if (mWorldHealthBar != null)
		{
			Object.Destroy(mWorldHealthBar);
		}

		if (AudioManager.IsPlaying(mAudioIdleRequestID) == true)
		{
			AudioManager.StopEffect(mAudioIdleRequestID);
		}

		base.Destroy();
	}

	//----------------------------------------------------------------//
	public void SetBriefingRoomState(BriefingRoomObject.eCreatureState briefing_state, Vector3 briefing_position)
	{
		// Any state other than None routes FixedUpdate into UpdateBriefingRoomAI from the next
		// step on.
		mBriefingRoomState = briefing_state;
		mBriefingRoomPosition = briefing_position;

		PlayAnimation(GetAnimIdle);
	}

	//----------------------------------------------------------------//
	protected virtual void UpdateBriefingRoomAI()
	{
		// Hides the world health bar while in the briefing room.
		UIManager.HUDSetWorldHealthAlpha(mWorldHealthBar, 0f, 0f);

		if (mBriefingRoomState == BriefingRoomObject.eCreatureState.Briefing)
		{
			if (mBriefingRoomPosition != Vector3.zero)
			{
				// Walk forwards into the briefing room

				Vector3 dir_to_destination = (mBriefingRoomPosition - mOwner.transform.position);
				dir_to_destination.y = 0f;

				float dist_to_destination = dir_to_destination.magnitude;

				// Stops walking once within half a hit-box depth horizontally; the idle clip
				// replaces walking only when the walk clip is actually playing.
				if (dist_to_destination > (mHitBox.z * 0.5f))
				{
					Vector3 path_pos = UpdatePathPosition(mBriefingRoomPosition);
					mTargetDir = path_pos - mOwner.transform.position;
					mTargetDir.y = 0f;
					mTargetDir.Normalize();
					UpdateMovement();
				}
				else if (IsPlayingAnimWalk == true)
				{
					PlayAnimation(GetAnimIdle);
				}
			}

			Vector3 target = mOwner.transform.position;

			if (MainGameCamera.AvatarIsVisible())
			{
				target = MainGameCamera.AvatarGetPosition();
			}
			else
			{
				target = GameManager.Instance.GetActiveCamera().transform.position;
			}

			Vector3 target_dir = (target - mOwner.transform.position).normalized;

			// Orient to face target
			{
				// Forcing an up normal keeps the creature upright while it turns to face the
				// avatar, or the camera when the avatar is hidden.
				mGroundNormal = Vector3.up;

				UpdateOrientToGround(false);
				SetRotationUsingGroundNormal(target_dir, 360f);
			}

			if (HasGroundAttacks == false)
			{
				Vector3 pos = mOwner.transform.position;

				// Creatures without ground attacks are lifted 0.25 avatar scales above the height
				// that UpdateOrientToGround just set.
				pos += Vector3.up * (MainGameCamera.AvatarGetScale() * 0.25f);

				mOwner.transform.position = pos;
			}
		}

		if (mBriefingRoomState == BriefingRoomObject.eCreatureState.Briefing ||
			mBriefingRoomState == BriefingRoomObject.eCreatureState.LevelFail)
		{
			if (mIsTaunting == true)
			{
				// The taunt ends only after both the taunt and attack clips stop; the next one
				// follows after 5 to 9 seconds.
				if (IsPlayingAnimTaunt == false && IsPlayingAnimAttack == false)
				{
					mIsTaunting = false;
					mTauntTimer = Random.Range(5f, 9f);

					PlayAnimation(GetAnimIdle);
				}
			}
			else
			{
				mTauntTimer -= Time.deltaTime;
				if (mTauntTimer <= 0f)
				{
					// Randomly perform attacks and taunts
					if (Random.Range(0f, 1f) < 0.5f)
					{
						if (GetAnimTaunt != string.Empty)
						{
							PlayAnimation(GetAnimTaunt);
							AudioManager.PlayEffect(GetAudioTaunt, CalculateVolume(), false, true);
						}
					}
					else
					{
						if (GetAnimAttack != string.Empty)
						{
							PlayAnimation(GetAnimAttack);
							AudioManager.PlayEffect(GetAudioAttack, CalculateVolume(), false, true);
						}
					}

					mIsTaunting = true;
					mTauntTimer = 0f;
				}
			}
		}
		else if (mBriefingRoomState == BriefingRoomObject.eCreatureState.LevelSuccess)
		{
			// Runs every step in LevelSuccess; PlayAnimation does not restart a death clip that is
			// already playing.
			PlayAnimation(GetAnimDeath);
			AudioManager.PlayEffect(GetAudioDeath, 1f, false, true);
		}
	}

	//----------------------------------------------------------------//
	public override void FixedUpdate()
	{
		// Reports the destroyed owner; the code below still uses mOwner.
		if (mOwner == null)
		{
			DebugDraw.Assert("Object destroyed");
		}

		// Visualize hit box
		if (SplashObject.mDebugDisplayHitBox == true)
		{
			// Debug-only drawing of the hit box, facing along mTargetDir or toward the camera
			// while that is zero.
			Vector3 base_pos = mOwner.transform.position;

			Vector3 cam_dir = GameManager.Instance.GetActiveCamera().transform.position - base_pos;
			Vector3 forward_dir = mTargetDir != Vector3.zero ? mTargetDir : cam_dir.normalized;
			Vector3 up_dir = mOwner.transform.up;
			Vector3 right_dir = Vector3.Cross(up_dir, forward_dir);

			Vector3 pos_0 = base_pos + up_dir * mHitBox.y * 2f + forward_dir;
			Vector3 pos_1 = pos_0 - (forward_dir * mHitBox.z * 2f);

			Vector3 pos_2 = pos_0 + right_dir * mHitBox.x;
			Vector3 pos_3 = pos_0 - right_dir * mHitBox.x;

			DebugDraw.WorldLine(base_pos, pos_0, Color.red, Time.deltaTime);
			DebugDraw.WorldLine(pos_0, pos_1, Color.red, Time.deltaTime);
			DebugDraw.WorldLine(pos_2, pos_3, Color.red, Time.deltaTime);
		}

		if (mDestroyTimer > 0f)
		{
			// Sampled before the decrement so that each threshold crossing is detected exactly
			// once.
			bool fade = mDestroyTimer > kFadeTimeout;
			bool effect = mDestroyTimer > kDestroyEffectTime;

			// Scaled by the target time scale, so slow motion also slows the death fade.
			mDestroyTimer -= Time.deltaTime * GameManager.GetTargetTimeScale();

			if (mJumpAttackState == eJumpAttackState.AttackJump)
			{
				UpdateJump();
			}

			// Defaults: with a timeout of 4 and an effect time of 3, the black explosion spawns on
			// the step where the timer drops below 3, toward the avatar.
			if (effect == true && mDestroyTimer <= kDestroyEffectTime)
			{
				// Play spawn-like animation
				Vector3 dir_to_avatar = (MainGameCamera.AvatarGetPosition() - mOwner.transform.position).normalized;
				Vector3 expl_pos = mOwner.transform.position + (dir_to_avatar * mHitBox.z);
				GameManager.GetGroundPosition(ref expl_pos);

				SceneObject explosion = ProjectileManager.CreateBlackExplosion(expl_pos);
				GameManager.Instance.AddNewSceneObject(explosion);
			}
			if (mDestroyTimer <= kFadeTimeout)
			{
				if (fade == true)
				{
					// Fade animation starting... lock starting position
					mFadeScaleTarget = mOwner.transform.localScale;
				}

				float percent = mDestroyTimer / kFadeTimeout;
				// Ease-in shrink: at a remaining fraction of 0.5 the scale is 1 - 0.5³ = 0.875, so
				// most of the shrinking happens near the end. The creature also sinks 0.01 units
				// per step.
				percent = 1f - (1f - percent) * (1f - percent) * (1f - percent);

				mOwner.transform.localScale = mFadeScaleTarget * percent;
				mOwner.transform.position += Vector3.up * -0.01f;

				UIManager.HUDSetWorldHealthAlpha(mWorldHealthBar, 0f, percent);
			}

			base.FixedUpdate();

			// A flying corpse descends by 0.05 avatar scales per step, after a snap to the ground,
			// until the offset reaches 0.
			if (mFlyingHeightOffset > 0f)
			{
				float prev_height = mFlyingHeightOffset;
				UpdateOrientToGround(true);

				mFlyingHeightOffset = Mathf.Max(0f, prev_height - MainGameCamera.AvatarGetScale() * 0.05f);
				mOwner.transform.position += Vector3.up * mFlyingHeightOffset;
			}

			if (mDestroyTimer <= 0f)
			{
				// Removal happens only here, once the timer has run out.
				GameManager.Instance.DestroyObject(this);
			}
			return;
		}

		if (mFadeInTimer > 0f)
		{
			// Spawns the red explosion once, on the first growth step, at the ground below the
			// creature.
			if (mFadeInPlayEffect == true)
			{
				mFadeInPlayEffect = false;

				// Play spawn-like animation
				Vector3 dir = Vector3.zero;
				Vector3 expl_pos = mOwner.transform.position + (dir * mHitBox.z);
				GameManager.GetGroundPosition(ref expl_pos);

				SceneObject explosion = ProjectileManager.CreateRedExplosion(expl_pos);
				GameManager.Instance.AddNewSceneObject(explosion);
			}

			mFadeInTimer -= Time.deltaTime * GameManager.GetTargetTimeScale();

			if (mFadeInTimer <= 0f)
			{
				mFadeInTimer = 0f;
			}

			// Linear growth: with kFadeTimeout 1, after 0.25 seconds the scale is 25% of the
			// target.
			float percent = 1f - mFadeInTimer / kFadeTimeout;
			mOwner.transform.localScale = mFadeScaleTarget * percent;
		}

		UpdateAudioIdle();

		// Briefing creatures skip combat entirely; each early-return branch still calls
		// base.FixedUpdate.
		if (mBriefingRoomState != BriefingRoomObject.eCreatureState.None)
		{
			UpdateBriefingRoomAI();
			base.FixedUpdate();
			return;
		}

		// Skipped for briefing creatures, so their health bar stays hidden.
		UpdateHealthBar();

		// While the hit clip plays, the creature neither moves nor attacks.
		if (IsPlayingAnimHit == true)
		{
			if (kAlwaysOrientToGround == true)
			{
				UpdateOrientToGround();
			}
			base.FixedUpdate();
			return;
		}

		// Update jump attack if we have to
		if (mJumpAttackState != eJumpAttackState.None)
		{
			// A jump in progress is handled solely by the state machine.
			UpdateJump();
			base.FixedUpdate();
			return;
		}

		// Check if we need to jump toward an edge
		Vector3 jump_edge = kAllowJumpAttack == true ? SpawnWaveManager.ApplyJumpEdge(this) : Vector3.zero;
		// A non-zero result is an edge point to leap to. A failed InitializeJump falls through to
		// normal movement.
		if (jump_edge != Vector3.zero)
		{
			if (InitializeJump(jump_edge, false, true) == true)
			{
				base.FixedUpdate();
				return;
			}
		}

		// See if we have a shadow to attack instead of the player
		bool decoy = false;
		// Default target priority: manual destination, then run-past point, then avatar.
		Vector3 target_pos = mUseManualDestination == true ? mManualDestination : (mRunPastPlayer == true ? mRunPastPlayerPosition : MainGameCamera.AvatarGetPosition());
		// The nearest decoy within 20 units, compared as squared distance against 400, replaces
		// the target unless the creature is running past. This includes a manual destination.
		if (mJumpAttackState == eJumpAttackState.None && mRunPastPlayer == false && kAllowAttackDecoy == true)
		{
			const float c_max_distance_sq = 20f * 20f;
			float closest = c_max_distance_sq;
			foreach (var obj in GameManager.Instance.mDecoyList)
			{
				float distance_sq = (obj.mPosition - mPosition).sqrMagnitude;
				if (distance_sq < closest)
				{
					closest = distance_sq;
					target_pos = obj.mPosition;
					decoy = true;
				}
			}
		}

		Vector3 direction = target_pos - mOwner.transform.position;
		direction.y = 0f;
		float dist_to_target = direction.magnitude;

		direction.Normalize();

		Vector3 path_pos = UpdatePathPosition(target_pos);
		Vector3 path_dir = path_pos - mOwner.transform.position;
		path_dir.y = 0f;
		path_dir.Normalize();

		// On the first step the heading snaps straight at the target. After that it moves 5% per
		// step toward the path direction, left unnormalized here because UpdateMovement normalizes
		// it.
		if ((mTargetDir - Vector3.zero).sqrMagnitude < 0.01f)
		{
			mTargetDir = direction;
		}
		else
		{
			mTargetDir = 0.95f * mTargetDir + 0.05f * path_dir;
		}

		// If we are close to the target destination while attacking, cancel the jump attack
		if (dist_to_target < (mHitBox.z * 4f))
		{
			// Nothing in this class sets mWillJumpAttack back to true, so a creature that has once
			// come this close only uses ground attacks afterwards.
			if (mJumpAttackState == eJumpAttackState.None)
			{
				mWillJumpAttack = false;
			}
		}

		// Plain attackers stop at 2 hit-box depths and jump attackers at 6; obstruction, no intent
		// to attack, or another creature's death sequence forces the short range. With depth 1, an
		// attacker arrives under 1.6 and leaves beyond 2.
		float dist_to_attack = mIsObstructed || mWillAttack == false || mWillJumpAttack == false || (mDeathSequenceCreature != null && mDeathSequenceCreature != this) 
			? (mArrived == false ? mHitBox.z * 2f * 0.8f : mHitBox.z * 2f)
			: (mArrived == false ? mHitBox.z * 6f * 0.8f : mHitBox.z * 6f);

		mArrived = dist_to_target < dist_to_attack;

		// The radius grows once obstructed, so the obstructed state tends to persist.
		float obstruction_dist = mIsObstructed == true ? mHitBox.z * 6f : mHitBox.z * 4f;

		bool obstructed = false;
		if (kAllowSteering == true)
		{
			foreach (var ent in GameManager.Instance.mTargetList)
			{
				// Only live, enabled targets other than this one can obstruct.
				if (ent.IsDead == true || ent == this || ent.mDisabled == true)
					continue;

				Vector3 dir = ent.mPosition - mPosition;
				dir.y = 0f;

				float dist_sq = (dir).sqrMagnitude;
				dir /= dist_sq;

				Vector3 forward_dir = target_pos - ent.mPosition;
				forward_dir.y = 0f;

				float forward_dist = forward_dir.magnitude;
				forward_dir /= forward_dist;

				// Alignment of this creature to the target
				float alignment = Vector3.Dot(forward_dir, -dir);

				// 135 degree margin
				float margin = -Mathf.Cos(45f * Mathf.Deg2Rad);

				// Obstructed when another creature is nearby, nearer the target than this one, and
				// ahead of it on the way to the target, which the negative alignment requires.
				if (dist_sq < obstruction_dist && forward_dist < dist_to_target && alignment < margin)
				{
					obstructed = true;
					break;
				}
			}
		}
		mIsObstructed = obstructed;

		// Non-attackers within 5 hit-box depths of their target commit to running past. Decoy
		// chasers never do.
		if (mRunPastPlayer == false && mWillAttack == false && decoy == false)
		{
			if (dist_to_target < (mHitBox.z * 5f))
			{
				mRunPastPlayer = true;
				Vector3 ave_dir;
				Vector3 ave_pos = MainGameCamera.GetCenterPosDir(out ave_dir);
				float target_scale = 6f;
				// The run-past point lies 12 units from the creature, against the camera's average
				// direction. It is grounded, then moved to the nearest navmesh point within 3
				// units when one exists.
				mRunPastPlayerPosition = mOwner.transform.position - ave_dir * target_scale * 2f;
				GameManager.GetGroundPosition(ref mRunPastPlayerPosition);

				UnityEngine.NavMeshHit nm_hit;
				if (UnityEngine.NavMesh.SamplePosition(mRunPastPlayerPosition, out nm_hit, 3.0f, -1))
				{
					mRunPastPlayerPosition = nm_hit.position;
					GameManager.GetGroundPosition(ref mRunPastPlayerPosition);
				}
			}
		}

		// Movement and attacks need ground contact; otherwise the creature idles.
		if (mGrounded == true || mJumpAttackState != eJumpAttackState.None)
		{
			// Running past ignores taunts and attacks and only moves.
			if (mRunPastPlayer == true)
			{
				UpdateMovement();
			}
			else if ((mIsObstructed == true || mArrived == false || mUseManualDestination == true) && mJumpAttackState == eJumpAttackState.None)
			{
				// A taunt that is playing blocks movement until the clip ends, then the timer
				// restarts at 0.667 to 1.33 periods.
				if (mIsTaunting == true)
				{
					if (IsPlayingAnimTaunt == false)
					{
						mIsTaunting = false;
						mTauntTimer = Random.Range(kTauntPeriod * 0.667f, kTauntPeriod * 1.33f);
					}
				}
				else if (mTauntTimer <= 0f && mUseManualDestination == false)
				{
					if (GetAnimTaunt != string.Empty)
					{
						PlayAnimation(GetAnimTaunt);
						AudioManager.PlayEffect(GetAudioTaunt, CalculateVolume(), false, true);
					}
					mIsTaunting = true;
				}
				else
				{
					// The timer drops once here and again below when the creature could not move,
					// so a blocked creature taunts twice as soon.
					mTauntTimer -= Time.deltaTime * GameManager.GetTargetTimeScale();
					bool moving = false;
					if (mIsObstructed == false || mArrived == false)
					{
						moving = UpdateMovement();
					}
					if (moving == false)
					{
						mTauntTimer -= Time.deltaTime * GameManager.GetTargetTimeScale();
						PlayAnimation(GetAnimIdle);
					}
				}
			}
			else
			{
				// Initial jump attack window is 8 seconds
				bool jump_window = mWillJumpAttack == true && (DebugDraw.GetSystemTime() - mJumpAttackTimestamp) > 8f;
				// A jump attack needs more than 8 seconds since the last one and no other creature
				// holding the death sequence.
				if ((jump_window == true && (mDeathSequenceCreature == null || mDeathSequenceCreature == this)) || mJumpAttackState != eJumpAttackState.None)
				{
					if (mJumpAttackState == eJumpAttackState.None)
					{
						mJumpAttackTimestamp = DebugDraw.GetSystemTime();

						// Start a jump attack
						Vector3 pos = mOwner.transform.position;
						Vector3 end_pos_dir = (target_pos - pos).normalized;
						// Lands 2 hit-box depths short of the target, on the ground. If
						// InitializeJump refuses, this step ends without a ground attack.
						Vector3 end_pos = target_pos - (end_pos_dir * (mHitBox.z * 2));
						GameManager.GetGroundPosition(ref end_pos);
						if (InitializeJump(end_pos, true, true) == true)
						{
							mJumpAttackTargetIsDecoy = decoy;
							base.FixedUpdate();
							return;
						}
					}
				}
				else
				{
					// Ground attack: face the target at once.
					SetRotationUsingGroundNormal(direction, 360f);

					if (mFlyingHeightOffset > 0f)
					{
						float prev_height = mFlyingHeightOffset;
						UpdateOrientToGround(true);

						// Near the target, a flyer sinks by 0.02 avatar scales per step but stays
						// at least 0.4 avatar scales up.
						float safe_height = MainGameCamera.AvatarGetScale() * 0.4f;
						mFlyingHeightOffset = Mathf.Max(safe_height, prev_height - MainGameCamera.AvatarGetScale() * 0.02f);
						mOwner.transform.position += Vector3.up * mFlyingHeightOffset;
					}

					if (decoy == false && HasRunPastAvatar() == true)
					{
						// A creature that has passed behind the avatar gives up attacking for
						// good, unless steering is off or run-past is disabled.
						if (mWillAttack == true && kAllowSteering == true && kDisableRunPast == false)
						{
							mWillAttack = false;
						}
					}

					// Damage is dealt each time a new attack clip starts, not every step.
					if (GetAnimAttack != string.Empty && IsPlayingAnimAttack == false)
					{
						PlayAnimation(GetAnimAttack);
						AudioManager.PlayEffect(GetAudioAttack, CalculateVolume(), false, true);

						// Don't subtract health if we are getting close to a decoy
						if (decoy == false)
						{
							// 10% of the level base value, times the campaign scale capped at 2.
							// For example, a base of 100 with scale 3 gives 100 × 0.1 × 2 = 20,
							// delivered after DamageEffectDelay.
							float damage = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, false, false) * 0.1f * Mathf.Min(2f, mCampaignScale);
							GameManager.Instance.NotifyPlayerDamage(new GameManager.CDamageEvent(this, DamageEffectDelay, damage));
						}
					}
				}
			}
		}
		else if (IsPlayingAnimIdle == false)
		{
			// Airborne or ungrounded creatures idle instead of walking.
			PlayAnimation(GetAnimIdle);
		}

		// Skipped during attacks so the attack pose is not reoriented mid-swing, unless
		// kAlwaysOrientToGround is set.
		if (IsPlayingAnimAttack == false || kAlwaysOrientToGround == true)
		{
			UpdateOrientToGround();
		}

		base.FixedUpdate();
	}

	//----------------------------------------------------------------//
	protected virtual void SetWalkAnimationSpeed(float adjusted_speed)
	{
		if (kAnimationFixedSpeed > 0f)
		{
			// A fixed speed gets a ±10% random jitter; 1.0 becomes 0.9 to 1.1.
			adjusted_speed = kAnimationFixedSpeed * 0.9f + Random.Range(0f, 0.2f) * kAnimationFixedSpeed;
		}

		// Small creatures are compressed: scale 0.5 gives 1 - 0.5² = 0.75, so their animation
		// speeds up less than a linear scale would give.
		float scale_mod = mCreatureScale >= 1f ? mCreatureScale : 1f - (1f - mCreatureScale) * (1f - mCreatureScale);

		float creatute_speed = adjusted_speed / (scale_mod * MainGameCamera.AvatarGetScale());
		float walkspeed_to_animspeed = creatute_speed / kAnimationDefaultSpeed;

		// The clip speed is written only when the value changes, and it includes the target time
		// scale.
		if (walkspeed_to_animspeed != mWalkAnimationSpeed)
		{
			mWalkAnimationSpeed = walkspeed_to_animspeed;

			Animation anim_obj = mOwner.GetComponent<Animation>();
			if (anim_obj != null && mOwner.GetComponent<Animation>()[GetAnimWalk] != null)
			{
				mOwner.GetComponent<Animation>()[GetAnimWalk].speed = walkspeed_to_animspeed * GameManager.GetTargetTimeScale();
			}
		}
	}

	//----------------------------------------------------------------//
	public void SetGlobalAnimationSpeed(float adjusted_speed)
	{
		// Repeated calls with an unchanged speed do nothing.
		if (adjusted_speed == mGlobalAnimationSpeed)
			return;

		mGlobalAnimationSpeed = adjusted_speed;

		Animation anim_obj = mOwner.GetComponent<Animation>();
		if (anim_obj != null)
		{
			foreach (AnimationState state in anim_obj)
			{
				// The walk clip is left to SetWalkAnimationSpeed.
				if (state.name != GetAnimWalk)
				{
					anim_obj[state.name].speed = adjusted_speed;
				}
			}
			// -1 cannot match any computed walk speed, so the next SetWalkAnimationSpeed call
			// rewrites the walk clip with the new time scale.
			mWalkAnimationSpeed = -1f;
		}
	}

	//----------------------------------------------------------------//
	public void SetManualDestination(Vector3 destination)
	{
		mUseManualDestination = true;
		mManualDestination = destination;
		// Clearing mArrived makes the creature approach the new point under the tighter 80%
		// arrival distance.
		mArrived = false;
	}

	//----------------------------------------------------------------//
	public void ClearManualDestination()
	{
		mUseManualDestination = false;
		mManualDestination = Vector3.zero;
	}


	//----------------------------------------------------------------//
	public void ResetPath()
	{
		// Clears all path state so the next UpdatePathPosition recomputes from scratch.
		mPathSearchRequired = true;
		mPathDestination = Vector3.zero;
		if (mPath != null)
		{
			mPath.ClearCorners();
		}
		mPathIndex = 0;
		mPathOnMesh = false;
		mForcePathOnMeshTimer = 0f;
	}

	//----------------------------------------------------------------//
	private Vector3 UpdatePathPosition(Vector3 destination)
	{
		// Creatures without pathfinding aim straight at the destination.
		if (kAllowPathfinding == false)
			return destination;

		if (mPath == null)
		{
			mPath = new UnityEngine.NavMeshPath();
		}

		mPathOnMesh = false;

		UnityEngine.NavMeshHit hit;
		Vector3 src_position = Vector3.zero;

		UnityEngine.NavMeshPath test_path = new UnityEngine.NavMeshPath();
		// Probes whether the creature stands on the navmesh by asking for a path to the point one
		// unit ahead.
		if (UnityEngine.NavMesh.CalculatePath(mOwner.transform.position, mOwner.transform.position + mOwner.transform.forward, -1, test_path) == true)
		{
			mPathOnMesh = true;
			src_position = mOwner.transform.position;
		}
		else if (UnityEngine.NavMesh.SamplePosition(mOwner.transform.position, out hit, 3.0f, -1))
		{
			src_position = hit.position;
		}

		// Each step off the mesh restarts the 1-second timer. It only drains while on the mesh, so
		// pathfinding resumes after about a second of continuous contact.
		if (mPathOnMesh == false)
		{
			mForcePathOnMeshTimer = kPathOffMeshTimer;
		}
		else
		{
			mForcePathOnMeshTimer -= Time.deltaTime;
		}

		// While the timer runs, the destination is returned directly and a fresh search is forced
		// for later.
		if (mForcePathOnMeshTimer > 0f)
		{
			mPathSearchRequired = true;
			return destination;
		}

		// Check if we need to recalculate the path
		if (mPathSearchRequired == true || (mPathDestination - destination).sqrMagnitude > 1f)
		{
			// Recomputes when forced or when the destination has moved more than 1 unit, since the
			// squared distance is compared with 1. The corner index restarts at the first corner.
			mPathSearchRequired = false;
			mPathDestination = destination;
			mPath.ClearCorners();
			UnityEngine.NavMesh.CalculatePath(src_position, destination, -1, mPath);
			mPathIndex = 0;
		}

		// A partial or failed path falls back to heading straight at the destination.
		if (mPath.status != UnityEngine.NavMeshPathStatus.PathComplete || mPath.corners.Length == 0)
		{
			return destination;
		}

		Vector3 cur_point = mPath.corners[mPathIndex];
		Vector3 point_dif = cur_point - mOwner.transform.position;
		point_dif.y = 0f;

		// Advances to the next corner once within one hit-box width horizontally, but never past
		// the last corner.
		if (mPathIndex < mPath.corners.Length - 1 && point_dif.sqrMagnitude < mHitBox.x * mHitBox.x)
		{
			++mPathIndex;
		}

		return mPath.corners[mPathIndex];
	}

	//----------------------------------------------------------------//
	protected virtual void SetRotationUsingGroundNormal(Vector3 dir, float max_angle = 360f)
	{
		// A zero direction or normal would give a degenerate LookRotation, so the rotation is left
		// unchanged.
		if (dir == Vector3.zero || mGroundNormal == Vector3.zero)
			return;
		
		// Apply directional rotation and adjust
		Vector3 input_dir = dir.normalized;
		Vector3 forward_dir = ApplyMoveDirAdjust(input_dir);

		// Two cross products tilt the flat heading into the ground plane: right = up × dir, then
		// forward = right × normal.
		Vector3 right_dir = Vector3.Cross(Vector3.up, forward_dir);
		forward_dir = Vector3.Cross(right_dir, mGroundNormal);

		Quaternion target_rot = Quaternion.LookRotation(forward_dir, mGroundNormal);
		// max_angle is in degrees per call; 360 snaps, while the 10 used during movement turns the
		// creature gradually.
		mOwner.transform.rotation = Quaternion.RotateTowards(mOwner.transform.rotation, target_rot, max_angle);
	}

	//----------------------------------------------------------------//
	protected virtual void UpdateOrientToGround(bool snap_to_ground = false)
	{
		Vector3 new_pos = mOwner.transform.position;
		Vector3 new_norm = Vector3.up;

		Vector3 cur_dir = mOwner.transform.forward;
		Vector3 move_dir = mTargetDir;
		move_dir.y = 0f;
		move_dir.Normalize();

		// Samples the ground 0.75 hit-box depths ahead of and behind the creature, along its
		// facing, and averages the heights and normals of the two points.
		Vector3 cur_norm_pos = mOwner.transform.position + ApplyMoveDirAdjust(cur_dir) * mHitBox.z * 0.75f;
		Vector3 cur_norm_neg = mOwner.transform.position - ApplyMoveDirAdjust(cur_dir) * mHitBox.z * 0.75f;
		Vector3 cur_norm_y = Vector3.up;
		Vector3 cur_norm_z = Vector3.up;

		// If either sample fails it samples directly below; if that fails too, the position is
		// left alone and the normal is reset to up.
		if (GameManager.GetGroundPosNorm(ref cur_norm_pos, ref cur_norm_y) == true && GameManager.GetGroundPosNorm(ref cur_norm_neg, ref cur_norm_z) == true)
		{
			// Calculate normal based on change of directions
			new_pos = (cur_norm_pos + cur_norm_neg) * 0.5f;
			new_norm = (cur_norm_y + cur_norm_z) * 0.5f;
			mGrounded = (mOwner.transform.position.y - new_pos.y) < 0.1f;
		}
		else if (GameManager.GetGroundPosNorm(ref new_pos, ref new_norm) == true)
		{
			mGrounded = Mathf.Abs(mOwner.transform.position.y - new_pos.y) < 0.1f;
		}
		else
		{
			mGrounded = true;
			mGroundNormal = Vector3.up;

			return;
		}

		mGrounded = true;

		// Keeps the creature 0.05 units above the sampled ground.
		float ground_height = new_pos.y + 0.05f;
		float ground_normal_altitude = Vector3.Dot(new_norm, Vector3.up);
		// Normals steeper than kMaxTilt are replaced by up blended toward the creature's side by
		// kMaxGroundNormalTilt.
		if (ground_normal_altitude < Mathf.Cos(kMaxTilt * Mathf.Deg2Rad))
		{
			Vector3 right_dir = Vector3.Cross(Vector3.up, cur_dir);
			new_norm = ((1f - kMaxGroundNormalTilt) * Vector3.up + right_dir * kMaxGroundNormalTilt).normalized;
		}

		if (snap_to_ground == true)
		{
			mGroundPositionHeight = ground_height;
		}
		else
		{
			// Without snapping, the height moves 15% of the way per step, which smooths bumps;
			// jumps and corpses snap instead.
			mGroundPositionHeight = 0.85f * mGroundPositionHeight + 0.15f * ground_height;
		}

		mOwner.transform.position = new Vector3(mOwner.transform.position.x, mGroundPositionHeight, mOwner.transform.position.z);

		// The first call adopts the sampled normal directly; later calls blend 10% per step and
		// re-face the heading.
		if ((mGroundNormal - Vector3.zero).sqrMagnitude < 0.01f)
		{
			mGroundNormal = new_norm;
		}
		else
		{
			mGroundNormal = 0.9f * mGroundNormal + 0.1f * new_norm;
			mGroundNormal.Normalize();

			SetRotationUsingGroundNormal(move_dir, 360f);
		}
	}

	//----------------------------------------------------------------//
	private bool HasRunPastAvatar()
	{
		// Only the direction output is used.
		Vector3 ave_dir;
		Vector3 ave_pos = MainGameCamera.GetCenterPosDir(out ave_dir);
		Vector3 creature_dir = mPosition - MainGameCamera.AvatarGetPosition();
		creature_dir.y = 0f;
		creature_dir.Normalize();

		// True when the direction from the avatar to the creature is more than 135° from the
		// camera's average direction.
		bool run_past = Vector3.Dot(ave_dir, creature_dir) < -Mathf.Cos(45f * Mathf.Deg2Rad);

		return run_past;
	}

	//----------------------------------------------------------------//
	private bool UpdateMovement()
	{
		// Moves the creature one step along mTargetDir with steering and speed modifiers, and
		// reports false only when it is obstructed and blocked on both sides.
		Vector3 pos = mOwner.transform.position;
		Vector3 dir = mTargetDir;
		dir.y = 0f;
		dir.Normalize();

		bool left_steer = false;
		bool right_steer = false;
		bool left_obstruction = false;
		bool right_obstruction = false;

		Vector3 ave_dir;
		Vector3 ave_pos = MainGameCamera.GetCenterPosDir(out ave_dir);
		Vector3 cam_forward = GameManager.Instance.GetActiveCamera().transform.forward;
		cam_forward.y = 0f;
		cam_forward.Normalize();

		// Computes to the opposite of left_dir below.
		Vector3 right_dir = Vector3.Cross(-dir, Vector3.down);
		Vector3 target_dir = Vector3.zero;

		Vector3 creature_dir = pos - MainGameCamera.AvatarGetPosition();
		creature_dir.y = 0f;
		creature_dir.Normalize();
		// While running past, a creature lying ahead of the avatar in the camera's view (dot at
		// least cos 75° ≈ 0.26) sidesteps toward whichever side it is already offset to.
		if (mRunPastPlayer == true && mRunPastPlayerPosition != Vector3.zero)
		{
			// Check if we are behind the player from the camera's perspective
			if ((Vector3.Dot(creature_dir, cam_forward) >= Mathf.Cos(75f * Mathf.Deg2Rad)) == true)
			{
				// Run to opposite side of diretion form player to get past them easily
				if (Vector3.Dot(creature_dir, right_dir) > Vector3.Dot(creature_dir, -right_dir))
				{
					target_dir = right_dir;
				}
				else
				{
					target_dir = -right_dir;
				}
			}
		}
		else if (kAllowSteering == true)
		{
			// Otherwise it steers around other targets that are ahead of it and nearer the
			// camera's center position than it is.
			Vector3 left_dir = Vector3.Cross(Vector3.up, dir);
			float radius_sq = mHitBox.z * mHitBox.z;

			foreach (var ent in GameManager.Instance.mTargetList)
			{
				if (ent == this || ent.mDisabled == true)
					continue;

				Vector3 ent_pos = ent.mOwner.transform.position;

				Vector3 dif = ent_pos - pos;
				dif.y = 0f;
				float dist_sq = dif.sqrMagnitude;

				bool check_run_past = Vector3.Dot(dif, dir) > 0f && (ave_pos - ent_pos).sqrMagnitude < (ave_pos - pos).sqrMagnitude;

				Vector3 opp_dif = pos - ent.mOwner.transform.position;
				if (Vector3.Dot(opp_dif, left_dir) > Vector3.Dot(opp_dif, -left_dir))
				{
					// Within 3 hit-box depths, or 4 if it was already steering this way (9 or 16
					// times the squared depth), to keep the side choice stable.
					float radius_margin = radius_sq * (mSteeringLeft == true ? 16f : 9f);
					if (dist_sq < radius_margin && check_run_past == true)
					{
						left_steer = true;
						left_obstruction = left_obstruction || check_run_past;
					}
				}
				else
				{
					float radius_margin = radius_sq * (mSteeringRight == true ? 16f : 9f);
					if (dist_sq < radius_margin && check_run_past == true)
					{
						right_steer = true;
						right_obstruction = right_obstruction || check_run_past;
					}
				}
			}

			// Both flags can be set at once, in which case the two pushes cancel out in
			// target_dir.
			mSteeringLeft = left_steer;
			mSteeringRight = right_steer;

			if (mSteeringLeft == true)
			{
				target_dir += left_dir;
			}
			if (mSteeringRight == true)
			{
				target_dir -= left_dir;
			}
		}

		// Steering motion
		if (mSteeringVector != Vector3.zero || target_dir != Vector3.zero)
		{
			// Moves 5% per step toward the new offset. Once there is no input and it decays below
			// 0.1 in length, it is zeroed so the branch stops running.
			mSteeringVector = 0.95f * mSteeringVector + 0.05f * target_dir;

			if (target_dir == Vector3.zero && mSteeringVector.sqrMagnitude < 0.01f)
			{
				mSteeringVector = Vector3.zero;
			}
		}

		// Adjust movement speed
		float speed_modifier = 1f;
		// A negative MoveSpeed buff is clamped to 0, which freezes both movement and animation;
		// without a buff only the time scale applies.
		bool has_modifier = BuffManager.GetBuffValueByType(this, BuffManager.eBuffType.MoveSpeed, ref speed_modifier);

		if (has_modifier == true)
		{
			if (speed_modifier < 0f) speed_modifier = 0f;
			SetGlobalAnimationSpeed(speed_modifier * GameManager.GetTargetTimeScale());
		}
		else
		{
			SetGlobalAnimationSpeed(GameManager.GetTargetTimeScale());
		}

		// Calculate animation speed based on scale
		float local_creature_scale = 1f / (MainGameCamera.AvatarGetScale() * mCreatureScale);
		// The buffed world speed used for the position update below.
		float adjusted_walkspeed = speed_modifier * mWalkSpeed;

		SetWalkAnimationSpeed(adjusted_walkspeed * local_creature_scale);

		float anim_speed = adjusted_walkspeed * local_creature_scale;
		// Run versus walk is chosen from the scale-normalized speed, so a large creature walks at
		// world speeds where a small one would run.
		if (anim_speed > kRunSpeedThreshold && GetAnimRun != string.Empty)
		{
			PlayAnimation(GetAnimRun);
		}
		else
		{
			PlayAnimation(GetAnimWalk);
		}

		// If we've run past the avatar, try to pass through them
		bool run_past = HasRunPastAvatar();
		Vector3 effective_dir = dir;
		// Blocked on both sides, or behind the avatar: the creature stops wanting to attack. When
		// blocked rather than past the avatar, its own heading is dropped and only steering
		// remains.
		if ((left_obstruction == true && right_obstruction == true) || run_past == true)
		{
			if (kAllowSteering == true && kDisableRunPast == false)
			{
				// If the path is obstructed, ignore a unit's wish to attack for the rest of their life
				mWillAttack = false;
				if (run_past == false)
				{
					effective_dir = Vector3.zero;
				}
			}
		}

		// Steering is only blended in while the creature is not being forced straight at the
		// destination.
		if (mForcePathOnMeshTimer <= 0f)
		{
			// If we've run past the player and are still trying to approach them, intermix the pathfinding to adjust our course
			if (mSteeringVector != Vector3.zero)
			{
				if (mIsObstructed == true && mArrived == false)
				{
					// While obstructed and still approaching, the steering added is limited
					// relative to the heading length, so steering cannot override the approach.
					float max_dist = (effective_dir != Vector3.zero ? effective_dir.magnitude * 0.75f : 0f);
					Vector3 adj_steering_vec = mSteeringVector;
					if (adj_steering_vec.sqrMagnitude > max_dist)
					{
						adj_steering_vec = mSteeringVector.normalized * max_dist;
					}
					effective_dir += adj_steering_vec;
					effective_dir.Normalize();
				}
				else
				{
					effective_dir += mSteeringVector * 0.75f;
					effective_dir.Normalize();
				}
			}
		}

		// For example, 2 units per second × 0.02 seconds × time scale 1 moves the creature 0.04
		// units this step.
		mOwner.transform.position += effective_dir * adjusted_walkspeed * Time.deltaTime * GameManager.GetTargetTimeScale();

		if (effective_dir != Vector3.zero)
		{
			SetRotationUsingGroundNormal(effective_dir, 10f);
		}

		if (mRunPastPlayer == true)
		{
			Vector3 rpp_dif = mRunPastPlayerPosition - pos;
			rpp_dif.y = 0f;
			float dif_dist_sq = rpp_dif.sqrMagnitude;

			// Reaching within 1.5 hit-box depths of the run-past point (2.25 = 1.5²) counts as
			// escaping: the spawn manager is told (flag true), and the fade starts while health
			// stays above zero.
			if (dif_dist_sq < mHitBox.z * mHitBox.z * 2.25f)
			{
				SpawnWaveManager.NotifyOnKilled(this, true);
				if (!kDisableSpawnEffects)
				{
					mDestroyTimer = kDestroyTimeout;
				}
			}
		}

		return (mIsObstructed == false || !(left_obstruction && right_obstruction));
	}

	//----------------------------------------------------------------//
	public void CancelJump()
	{
		// Only clears the state; any air transition already started is not stopped here.
		mJumpAttackState = eJumpAttackState.None;
	}

	//----------------------------------------------------------------//
	private bool InitializeJump(Vector3 jump_end, bool is_death_attack, bool pre_taunt)
	{
		// Refuses while dead, while already in a jump, or when there is no jump clip.
		if (IsDead == true || mJumpAttackState != eJumpAttackState.None || GetAnimJump == string.Empty)
			return false;

		// Also refuses while another air transition is active, since the state here is always
		// None.
		if (mJumpAttackState < eJumpAttackState.AttackJump && GetCurrentTransitionID() > 0)
			return false;

		bool within_attack_dist = false;
		foreach (var target in GameManager.Instance.mTargetList)
		{
			if (target == this || target.IsDead == true)
				continue;

			float dist_sq = (target.mPosition - jump_end).sqrMagnitude;
			// Refuses a landing within 1.5 hit-box depths of any other live target, so jumps do
			// not land on top of them.
			if (dist_sq < mHitBox.z * mHitBox.z * 2.25f)
			{
				within_attack_dist = true;
				break;
			}
		}

		if (within_attack_dist == true)
			return false;

		// Assign death sequence as soon as we START a death attack, as we are going to
		// lunge at the target
		if (IsDead == false && mJumpAttackState == eJumpAttackState.None && is_death_attack == true)
		{
			// A lethal lunge claims the death sequence at once but with -1, so time slows only
			// later, at launch.
			if (mDeathSequenceCreature == null || mDeathSequenceCreature == this)
			{
				SetDeathSequenceCreature(this, -1f);
			}
		}

		mJumpAttackTargetPos = jump_end;

		if (pre_taunt == true)
		{
			// -1 tells UpdateJump that the taunt has not been started yet.
			mAttackTimer = -1f;
			mJumpAttackState = eJumpAttackState.AttackTaunt;
		}
		else
		{
			// Without a taunt, a timer of 0 makes the next UpdateJump launch immediately.
			mAttackTimer = 0f;
			PlayAnimation(GetAnimJump);
			mJumpAttackState = eJumpAttackState.AttackJumpStart;
		}

		// Landing moves the creature, so the path is recomputed afterwards.
		mPathSearchRequired = true;
		return true;
	}

	//----------------------------------------------------------------//
	private void UpdateJump()
	{
		// A creature that dies before taking off gives up the death-sequence focus and stops here;
		// a creature already airborne finishes its flight.
		if (IsDead == true && mJumpAttackState != eJumpAttackState.AttackJump)
		{
			if (mDeathSequenceCreature == this)
				SetDeathSequenceCreature(null, 1f);
			return;
		}

		Vector3 jump_axis = mJumpAttackTargetPos - mOwner.transform.position;
		jump_axis.y = 0f;
		jump_axis.Normalize();

		if (jump_axis != Vector3.zero)
		{
			SetRotationUsingGroundNormal(jump_axis, 360f);
		}

		// Transitions: AttackTaunt plays the taunt and waits for it to end, AttackJumpStart winds
		// up for kJumpAttackInitTime, then AttackJump flies until the transition ends or is
		// replaced.
		switch (mJumpAttackState)
		{
			case eJumpAttackState.None:
				mJumpAttackState = eJumpAttackState.AttackTaunt;
				break;

			case eJumpAttackState.AttackTaunt:
				// The first pass only starts the taunt; later passes wait for the taunt clip to
				// stop.
				if (mAttackTimer < 0f)
				{
					mAttackTimer = 0f;

					if (GetAnimTaunt != string.Empty)
					{
						PlayAnimation(GetAnimTaunt);
						AudioManager.PlayEffect(GetAudioTaunt, CalculateVolume(), false, true);
					}
				}
				else if (IsPlayingAnimTaunt == false)
				{
					// Don't begin jump attack unless we've completely finished the taunt
					PlayAnimation(GetAnimJump);
					mJumpAttackState = eJumpAttackState.AttackJumpStart;
					mAttackTimer = kJumpAttackInitTime;
				}
				break;

			case eJumpAttackState.AttackJumpStart:
				// Wind-up measured in dilated time.
				mAttackTimer -= Time.deltaTime * GameManager.GetTargetTimeScale();

				if (mAttackTimer <= 0f)
				{
					// Only a lunge at the player, not at a decoy, slows global time to 0.1.
					if (mJumpAttackTargetIsDecoy == false && mDeathSequenceCreature == this)
					{
						// Kick off the death camera sequence
						SetDeathSequenceCreature(this, 0.1f);
					}

					float jump_dist = (mJumpAttackTargetPos - mOwner.transform.position).magnitude;
					// Flight lasts distance / 12 seconds, with an arc height of a quarter of the
					// distance: 8 units gives about 0.67 seconds and a height of 2.
					float jump_time = jump_dist / 12f;
					mJumpAttackTransitionID = InitializeAirTransition(mJumpAttackTargetPos, jump_dist * 0.25f, jump_time);

					mOwner.GetComponent<Animation>()[GetAnimJump].speed = GameManager.GetTargetTimeScale() * 0.50f;
					mJumpAttackState = eJumpAttackState.AttackJump;
				}
				break;

			case eJumpAttackState.AttackJump:
				// A changed transition id means another transition replaced the jump.
				bool transition_interrupted = (GetCurrentTransitionID() != mJumpAttackTransitionID);
				float percent = GetTransitionPercent();

				if (mDeathSequenceCreature == this)
				{
					// Releases the slow motion once the jump is 75% done, or at once if the jump
					// was interrupted, restoring time scale 1.
					if (percent > 0.75f || transition_interrupted == true)
					{
						// Release focus on this creature when the jump attack is concluding
						if (transition_interrupted == true)
						{
							// Compensate for missed time dilation
							mWalkSpeed *= 1.5f;
						}

						SetDeathSequenceCreature(null, 1f);
					}
				}

				// The jump ends on interruption or when GetTransitionPercent reports 0 or less;
				// only the latter snaps the creature to the ground.
				if (transition_interrupted == true || percent <= 0f)
				{
					if (percent <= 0f)
					{
						UpdateOrientToGround(true);
					}
					mJumpAttackState = eJumpAttackState.None;
				}
				break;
		}
	}

	//----------------------------------------------------------------//
	public override float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false)
	{
		// Already dead: no further damage is applied, and 0 is returned.
		if (mHealth <= 0f)
		{
			return 0f;
		}
		// Returns only the damage actually applied. For example, 30 health hit for 50 applies and
		// returns 30.
		damage = Mathf.Min(mHealth, damage);
		mHealth -= damage;

		if (mHealth <= 0f)
		{
			// Dead
			UIManager.HUDSetWorldHealthAlpha(mWorldHealthBar, 0f, -1f);
			// Starts the death fade handled at the top of FixedUpdate.
			mDestroyTimer = kDestroyTimeout;
			PlayAnimation(GetAnimDeath);
			AudioManager.PlayEffect(GetAudioDeath, CalculateVolume(), false, true);

			// Reward
			float element_scale = GameManager.GetElementDamageScale(mElementType, damage_type);
			// Focus reward is 15% of the level base focus, scaled by the element matchup between
			// the creature and the damage type.
			float reward = LevelManager.GetLevelBaseFocus(LevelManager.PlayerLevel) * 0.15f * element_scale;
			GameManager.Instance.NotifyPlayerReward(reward);

			// false marks a kill, whereas UpdateMovement reports escapes with true.
			SpawnWaveManager.NotifyOnKilled(this, false);

			// Notify Kill to LevelManager
			LevelManager.NotifyKillReward(mCampaignScale, damage_type, mElementType, CreatureType);

			// A creature that dies while holding focus releases it and restores time scale 1.
			if (mDeathSequenceCreature == this)
			{
				SetDeathSequenceCreature(null, 1f);
			}
		}
		else
		{
			// Don't interrupt a jump attack
			if (mJumpAttackState > eJumpAttackState.None)
			{
				// Hits during any jump state neither interrupt the jump nor trigger revenge.
				return damage;
			}
			else if (IsPlayingAnimHit == false)
			{
				// Hit
				if (no_anim == false)
				{
					PlayAnimation(GetAnimHit);
				}

				if (no_sound == false)
				{
					AudioManager.PlayEffect(GetAudioHit, CalculateVolume(), false, true);
				}

				// Chance to taunt after taking a hit
				float move_speed_modifier = 1f;
				BuffManager.GetBuffValueByType(this, BuffManager.eBuffType.MoveSpeed, ref move_speed_modifier);
				// Taunts after a hit only when not fully slowed; kTauntAfterDamage is the chance,
				// 0.75 by default.
				if (move_speed_modifier > 0.0 && Random.Range(0f, 1f) < kTauntAfterDamage)
				{
					mTauntTimer = 0f;
				}
			}

			// If we've been damaged, we've been stomped on. Take revenge!
			if (mRunPastPlayer == false)
			{
				// Damage turns a passive creature into an attacker, unless it has already
				// committed to running past.
				mWillAttack = true;
			}
		}
		return damage;
	}
}
