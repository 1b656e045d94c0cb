using UnityEngine;
using System.Collections.Generic;

// Class: SequenceDemo 
public class SequenceDemo 
{
	// Class: DemoEvent
	public class DemoEvent
	{
		public InputManager.eGestureType			mType;							// Demo Gesture
		public Vector3 								mStartPos;						// Start Position
		public float								mAngle;							// Angle of the line, or radius of the loop
		public float								mLength;						// Length of the line
		public float								mDuration;						// Duration of the event in Seconds
		public string								mText;							// Text to display during the Demo
		public bool									mToTarget;						// Swipe aimed at the target each run

		// Constructor: DemoEvent
		public DemoEvent(InputManager.eGestureType type, Vector3 start_pos, float angle, float length, float duration, string text)
		{
			mType = type;
			mStartPos = start_pos;
			// Degrees become radians here. AddEventSwipeToTarget passes -1 degrees, and Update
			// treats any swipe whose given angle is below zero as a swipe to the target, so
			// ordinary swipes must use angles of 0 or more (180 and 270 are used).
			mToTarget = (type == InputManager.eGestureType.eSwipe && angle < 0.0f);
			mAngle = angle * Mathf.Deg2Rad;
			mLength = length;
			mDuration = duration;
			mText = text;
		}
	}

	private int									mTextRequestID = -1;			// Active hint text request

	private int									mActiveIndex = -1;				// Curently Active Event Index
	private float 								mEventStartTime = 0.0f;			// Time of the start of the Current Event
	public List<DemoEvent>						mEventList = new List<DemoEvent>();

	public string 								mProjectileName;				// Projectile or Aspect to demo
	public tProjectileData						mProjectile = null;				// Actual projectile
	private GameObject							mScreenEffect = null;			// Screen Space Charge Effect
	private Vector3								mEffectPosition;				// Current Screen Space position of the 'finger'

	// Constructor - just save the name to create the references later
	public SequenceDemo(string name)
	{
		mProjectileName = name;
		mProjectile = null;
		mActiveIndex = -1;
		mTextRequestID = -1;
		mScreenEffect = null;
	}

	// Function: SetStartPosition
	// Setsthe start position of an event (used to set the start 0 or target event 1 positions)
	// Only needed for left versus right relative to the target
	public void SetStartPosition(int event_index, Vector3 start_pos)
	{
		// Indices outside the list are ignored without error.
		if(event_index >= 0 && event_index < mEventList.Count)
		{
			mEventList[event_index].mStartPos = start_pos;
		}
	}

	// Function: AddDemoEvent
	// Adds events to the Demo sequence
	public void AddDemoEvent(InputManager.eGestureType type, Vector3 start_pos, float angle, float length, float duration, string text)
	{
		mEventList.Add(new DemoEvent(type, start_pos, angle, length, duration, text));
	}

	// Wrapper function for adding events that don't have a start position (they are assumed to start where the last event left off)
	public void AddDemoEvent(InputManager.eGestureType type, float angle, float length, float duration, string text)
	{
		// The zero start is never read. Update replaces it with the previous event's end.
		mEventList.Add(new DemoEvent(type, Vector3.zero, angle, length, duration, text));
	}

	// Function: AddEventSwipeToTarget
	// Special event that assumes the Screen Position of the Target
	public void AddEventSwipeToTarget(float duration, string text)
	{
		// The -1 angle marks this event for target aiming. The -1 length is replaced in Update
		// before use.
		mEventList.Add(new DemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, -1.0f, -1.0f, duration, text));
	}

	// Function: IsActive
	// Returns TRUE while the demo is running
	public bool IsActive()
	{
		// mActiveIndex is -1 when idle. Activate sets it to 0, and Reset sets it back to -1.
		return (mActiveIndex >= 0);
	}

	// Function: Activate
	// Starts the demo - no return, but sets the flag
	public void Activate()
	{
		mActiveIndex = 0;
	}

	// Function: Initialize
	// Called on the first Update to find thenecessary references
	public bool Initialize()
	{
		// The projectile is looked up by the name given to the constructor. A null result, or an
		// empty event list, leaves the demo unable to start.
		mProjectile = ProjectileManager.FindProjectileType(mProjectileName);

		if(mProjectile != null && mEventList.Count != 0)
		{
			// Initialize the effect
			GameManager.eElementType element = mProjectile.mElementType;
			// These overrides replace the projectile's own element for the charge effect. If
			// several matched, the last one would win.
			if(mProjectile.mProjectileType == ProjectileManager.eProjectileType.Haste)			{ element = GameManager.eElementType.Lightning; }
			if(mProjectile.mProjectileType == ProjectileManager.eProjectileType.Projection)		{ element = GameManager.eElementType.Ice; }
			if(mProjectile.mProjectileType == ProjectileManager.eProjectileType.LastStand)		{ element = GameManager.eElementType.Ice; }

			mScreenEffect = GameManager.CreateChargingEffect(element);

			if(mScreenEffect == null)
			{
				return false;
			}

			mEventStartTime = Time.time;
			// The effect begins at the first event's start. This is the only event whose given
			// start position is kept.
			mEffectPosition = mEventList[0].mStartPos;
			return true;
		}

		return false;
	}

	// Function: Update
	// Executes the demo - returns TRUE when complete
	public bool Update()
	{
		if ((mActiveIndex >= 0) && (mActiveIndex < mEventList.Count))
		{
			// Initialize if we haven't
			if(mProjectile == null || mScreenEffect == null)
			{
				// Initialize returns false until the projectile type and the effect both exist,
				// and it is retried every frame while the demo is active.
				if(!Initialize() )
				{
					// Missing Prefix
					return false;
				}
			}

			// Test for end of event
			float cur_time = Time.time;
			float elapse_time = cur_time - mEventStartTime;

			// Test for End of Event
			if(elapse_time >= mEventList[mActiveIndex].mDuration)
			{
				// Next Event, Reset the time
				mActiveIndex ++;

				// Done!
				if(mActiveIndex == mEventList.Count)
				{
					// The projectile launches from the last effect position, which is the end of
					// the final event. Reset then destroys the effect, so the next run creates a
					// new one in Initialize.
					GameManager.LaunchProjectile(mProjectile, mEffectPosition, false);
					Reset();
					return true;
				}

				// Setup the next Event
				Vector3 start_pos = mEventList[mActiveIndex].mStartPos;
				// Every event after the first has its start replaced by where the previous event
				// ended. The original start is saved in start_pos first, because for a swipe to
				// the target it holds the target position set by SetStartPosition. The overwrite
				// persists in the event list.
				mEventList[mActiveIndex].mStartPos = mEffectPosition;	// mStartPos == Zero means carryover from end of last event
				
				// Special Event, Calculate Angle and Length to Target 
				if(mEventList[mActiveIndex].mType == InputManager.eGestureType.eSwipe &&
				   mEventList[mActiveIndex].mToTarget)
				{
					// start_pos is passed by ref and is the search origin. A return of 100000000
					// means no target was found, and the test below depends on that exact value.
					float test_dist = TutorialManager.GetClosestScreenTarget(ref start_pos, start_pos, Vector3.zero);
			
					// No Targets
					if(test_dist == 100000000.0f)
					{
						// With no target, the swipe continues away from the first event's start
						// for 10% of screen width. For example, on a 1000 px wide screen, an
						// effect that moved left ends 100 px further left.
						Vector3 away_dir = (mEffectPosition - mEventList[0].mStartPos).normalized;
						start_pos = mEffectPosition + away_dir * InputManager.WidthPercent(10.0f / 100.0f);
					}

					Vector3 offset = start_pos - mEffectPosition;
					// Atan2 returns radians in (-PI, PI], so the result is stored as is without
					// Deg2Rad. The length is the pixel distance to the target, so the swipe ends
					// exactly on it.
					mEventList[mActiveIndex].mAngle = Mathf.Atan2(offset.y, offset.x);
					mEventList[mActiveIndex].mLength = offset.magnitude;
				}

				// Reset
				mEventStartTime = Time.time;
				elapse_time = 0.0f;
			}

			// Act on the current event
			DemoEvent ev = mEventList[mActiveIndex];
			// A duration of zero or less gives percent 1, so the event shows its end position
			// straight away.
			float percent = (ev.mDuration > 0.0f) ? (elapse_time / ev.mDuration) : 1.0f;

			switch(ev.mType)
			{
			case InputManager.eGestureType.eTouchPosition:
			case InputManager.eGestureType.eHold:
				mEffectPosition = ev.mStartPos;
				break;

			case InputManager.eGestureType.eSwipe:
				// Swipe is a simple arc from the start position in the defined angle
				Vector3 direction = new Vector3(Mathf.Cos(ev.mAngle), Mathf.Sin(ev.mAngle), 0.0f);
				mEffectPosition = ev.mStartPos + (direction * percent * ev.mLength);
				break;

			case InputManager.eGestureType.eLoopClockwise:
				// Center point of the loop
				Vector3 center = new Vector3(Mathf.Cos(ev.mAngle), Mathf.Sin(ev.mAngle), 0.0f);
				// The circle's radius equals mLength, so the loop passes through the start
				// position and returns there at percent 1.
				Vector3 start_center = ev.mStartPos + (center * ev.mLength);

				// Percent along the clockwise circle (moves from SOUTH to NORTH)
				float loop_angle_cw = (ev.mAngle == Mathf.PI / 2.0f || ev.mAngle == (Mathf.PI * 1.5f)) ? ((Mathf.PI * 2.0f) - ev.mAngle - (percent * 2.0f * Mathf.PI)) : (Mathf.PI - ev.mAngle - (percent * 2.0f * Mathf.PI));
				Vector3 loop_cw = new Vector3(Mathf.Cos(loop_angle_cw), Mathf.Sin(loop_angle_cw), 0.0f) * ev.mLength;

				mEffectPosition = start_center + loop_cw;
				break;

			case InputManager.eGestureType.eLoopCCW:
				// Center point of the loop
				Vector3 center_ccw = new Vector3(Mathf.Cos(ev.mAngle), Mathf.Sin(ev.mAngle), 0.0f);
				Vector3 start_center_ccw = ev.mStartPos + (center_ccw * ev.mLength);
				
				// Percent along the counter-clockwise circle
				float loop_angle_ccw = (ev.mAngle == Mathf.PI / 2.0f || ev.mAngle == (Mathf.PI * 1.5f)) ? ((Mathf.PI * 2.0f) - ev.mAngle + (percent * 2.0f * Mathf.PI)) : (Mathf.PI - ev.mAngle + (percent * 2.0f * Mathf.PI));
				Vector3 loop_ccw = new Vector3(Mathf.Cos(loop_angle_ccw), Mathf.Sin(loop_angle_ccw), 0.0f) * ev.mLength;
				
				mEffectPosition = start_center_ccw + loop_ccw;
				break;
			}

			// Move the effect and text
			Camera cam = GameManager.Instance.GetActiveCamera();
			// mEffectPosition is in screen pixels. The ray turns it into a point one world unit in
			// front of the camera, so the effect stays fixed on screen at a constant scale.
			Ray ray = cam.ScreenPointToRay(mEffectPosition);
			Vector3 far_pos = ray.GetPoint(1.0f);

			mScreenEffect.transform.position = far_pos;
			mScreenEffect.transform.rotation = Quaternion.LookRotation(ray.direction);
			mScreenEffect.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

			// The hint text request is cancelled and re-issued every frame, so the text follows
			// the effect. It is dropped for events with no text.
			DebugDraw.CancelRequest(mTextRequestID);

			if(ev.mText != null && ev.mText != string.Empty)
			{
				// Text
				mTextRequestID = DebugDraw.WorldText(far_pos + Vector3.down * 0.1f, ev.mText, UIManager.mDefaultColor, 3.0f, 1.0f);
			}
		}

		return false;
	}

	// Function: Reset
	// Resets the demo
	public void Reset()
	{
		mActiveIndex = -1;

		if(mScreenEffect != null)
		{
			Object.Destroy(mScreenEffect);
			mScreenEffect = null;
		}
	}
}

// Class: TutorialDemo
// Base class of a demonstration after Introductory modal is Dismissed
public class TutorialDemo
{
	public string 								mName;							// Name
	public SequenceDemo							mLeftSequence;					// Left Sequence (Stellar can vary)
	public SequenceDemo							mRightSequence;					// Right Sequence

	public bool 								mActive;						// Active Flag

	public SequenceDemo							mSequence;						// Selected Sequence
	public bool 								mActiveIsLeft;					// Active Variation

	// Constructor
	public TutorialDemo(string name)
	{
		mName = name;
		mActive = false;
		mSequence = null;
		mActiveIsLeft = false;
	}

	// Function: InitializeLeftRight
	// Initializes the Left Right position variation based on the location of the children (abstract base)
	public virtual void InitializeLeftRight()
	{
	}

	// Function: InitLeftRights
	// Initializes the Left Right position variation based on the location of the children
	public void InitializeLeftRight(int target_event_index, Vector3 left_cast_pos, Vector3 left_target_pos, Vector3 right_cast_pos, Vector3 right_target_pos)
	{
		// Convert the target position to Screen Position
		float left_closest = TutorialManager.GetClosestScreenTarget(ref left_target_pos, left_cast_pos, new Vector3(-1.0f, 0.0f, 0.0f));
		float right_closest = TutorialManager.GetClosestScreenTarget(ref right_target_pos, right_cast_pos, new Vector3(1.0f, 0.0f, 0.0f));

		// Weight flip
		int wcoin = Random.Range(0, 100);
		// The coin is only used when neither side found a target, giving a 50/50 choice between
		// left and right.
		bool wflip = (left_closest == 100000000.0f && right_closest == 100000000.0f && wcoin < 50);
		bool wtails = (left_closest == 100000000.0f && right_closest == 100000000.0f && wcoin >= 50);

		// Left wins if there is no right sequence, if the coin says so, or if its target is
		// strictly closer. On a tie the right side is checked. If neither branch applies,
		// mSequence keeps its previous value.
		if(mLeftSequence != null && (mRightSequence == null || wflip || left_closest < right_closest))
		{
			// Select
			mSequence = mLeftSequence;

			// Arc from Off-Right in
			mSequence.SetStartPosition(0, new Vector3(InputManager.WidthPercent(80.0f / 100.0f), left_target_pos.y, 0.0f));

			// Left Event 4 is relative to the Target
			mSequence.SetStartPosition(target_event_index, left_target_pos);
		}
		else if(mRightSequence != null && (wtails || right_closest != 100000000.0f))
		{
			// Select
			mSequence = mRightSequence;

			// Arc from Off-Left in
			mSequence.SetStartPosition(0, new Vector3(InputManager.WidthPercent(40.0f / 100.0f), right_target_pos.y, 0.0f));

			// Right Event is relative to the Target
			mSequence.SetStartPosition(target_event_index, right_target_pos);
		}
	}

	// Function: InitializeDown
	// Same as LeftRight with Downward Gestures
	public void InitializeDown(int target_event_index, Vector3 left_cast_pos, Vector3 left_target_pos, Vector3 right_cast_pos, Vector3 right_target_pos)
	{
		// Convert the target position to Screen Position
		float left_closest = TutorialManager.GetClosestScreenTarget(ref left_target_pos, left_cast_pos, new Vector3(-1.0f, 0.0f, 0.0f));
		float right_closest = TutorialManager.GetClosestScreenTarget(ref right_target_pos, right_cast_pos, new Vector3(1.0f, 0.0f, 0.0f));
		
		// Weight flip
		int wcoin = Random.Range(0, 100);
		bool wflip = (left_closest == 100000000.0f && right_closest == 100000000.0f && wcoin < 50);
		bool wtails = (left_closest == 100000000.0f && right_closest == 100000000.0f && wcoin >= 50);
		
		if(mLeftSequence != null && (mRightSequence == null || wflip || left_closest < right_closest))
		{
			// Select
			mSequence = mLeftSequence;
			
			// Arc from Up-Right in
			mSequence.SetStartPosition(0, new Vector3(left_target_pos.x + InputManager.WidthPercent(2.0f / 100.0f), InputManager.HeightPercent(80.0f / 100.0f), 0.0f));
			
			// Left Event 4 is relative to the Target
			mSequence.SetStartPosition(target_event_index, left_target_pos);
		}
		else if(mRightSequence != null && (wtails || right_closest != 100000000.0f))
		{
			// Select
			mSequence = mRightSequence;
			
			// Arc from Up-Left in
			mSequence.SetStartPosition(0, new Vector3(right_target_pos.x - InputManager.WidthPercent(2.0f / 100.0f), InputManager.HeightPercent(80.0f / 100.0f), 0.0f));
			
			// Right Event is relative to the Target
			mSequence.SetStartPosition(target_event_index, right_target_pos);
		}
	}

	// Function: InitializeUp
	// Same as LeftRight with Upward Gestures
	public void InitializeUp(int target_event_index, Vector3 left_cast_pos, Vector3 left_target_pos, Vector3 right_cast_pos, Vector3 right_target_pos)
	{
		// Convert the target position to Screen Position
		float left_closest = TutorialManager.GetClosestScreenTarget(ref left_target_pos, left_cast_pos, new Vector3(-1.0f, 0.0f, 0.0f));
		float right_closest = TutorialManager.GetClosestScreenTarget(ref right_target_pos, right_cast_pos, new Vector3(1.0f, 0.0f, 0.0f));
		
		// Weight flip
		int wcoin = Random.Range(0, 100);
		bool wflip = (left_closest == 100000000.0f && right_closest == 100000000.0f && wcoin < 50);
		bool wtails = (left_closest == 100000000.0f && right_closest == 100000000.0f && wcoin >= 50);
		
		if(mLeftSequence != null && (mRightSequence == null || wflip || left_closest < right_closest))
		{
			// Select
			mSequence = mLeftSequence;
			
			// Arc from Down-Right in
			mSequence.SetStartPosition(0, new Vector3(left_target_pos.x + InputManager.WidthPercent(2.0f / 100.0f), InputManager.HeightPercent(20.0f / 100.0f), 0.0f));
			
			// Left Event 4 is relative to the Target
			mSequence.SetStartPosition(target_event_index, left_target_pos);
		}
		else if(mRightSequence != null && (wtails || right_closest != 100000000.0f))
		{
			// Select
			mSequence = mRightSequence;
			
			// Arc from Down-Left in
			mSequence.SetStartPosition(0, new Vector3(right_target_pos.x - InputManager.WidthPercent(2.0f / 100.0f), InputManager.HeightPercent(20.0f / 100.0f), 0.0f));
			
			// Right Event is relative to the Target
			mSequence.SetStartPosition(target_event_index, right_target_pos);
		}
	}

	// Function: Activate
	// Starts the demo
	public virtual void Activate()
	{
		mActive = true;
	}

	// Function: Deactivate
	// Ends the demo
	public virtual void Deactivate()
	{
		// Reset runs before clearing the flag, so the effect of a running sequence is destroyed.
		Reset();
		mActive = false;
	}

	// Function: Update
	// Executes the demo, but stops when complete
	public virtual void Update()
	{
		if(mSequence != null)
		{
			// The sequence only restarts when idle, so an active run is never rewound to its first
			// event.
			if(!mSequence.IsActive())
			{
				mSequence.Activate();
			}

			bool complete = mSequence.Update();

			if(complete)
			{
				// After completion the selection is dropped, so the demo does nothing more until a
				// side is chosen again.
				mSequence = null;
			}
		}
	}

	// Function: Reset
	// Ends the demo
	public virtual void Reset()
	{
		// Resetting the sequence destroys its screen effect. The selection is then cleared.
		if(mSequence != null)
		{
			mSequence.Reset();
			mSequence = null;
		}
	}
}

// Class: Tutorial_Snowball
public class Tutorial_Snowball : TutorialDemo
{
	public Tutorial_Snowball(string name) : base(name)
	{
		mLeftSequence = new SequenceDemo(mName);
		Vector3 hold_pos = InputManager.ScreenVector3(80.0f / 100.0f, 60.0f / 100.0f);
		// The first event fixes the start point. Later events start where the previous one ended.
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold_pos, 0.0f, 0.0f, 1.00f, "Swipe left to charge");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, 180.0f, InputManager.WidthPercent(20.0f / 100.0f), 1.00f, "Swipe left to charge");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 0.25f, "Swipe to target");
		mLeftSequence.AddEventSwipeToTarget(1.0f, "Swipe to target");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");

		mRightSequence = new SequenceDemo(mName);
		Vector3 hold2_pos = InputManager.ScreenVector3(40.0f / 100.0f, 60.0f / 100.0f);
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold2_pos, 0.0f, 0.0f, 1.00f, "Swipe right to charge");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, 0.0f, InputManager.WidthPercent(20.0f / 100.0f), 1.00f, "Swipe right to charge");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 0.25f, "Swipe to target");
		mRightSequence.AddEventSwipeToTarget(1.0f, "Swipe to target");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
	}

	// Function: InitLeftRight
	public override void InitializeLeftRight()
	{
		// First use the sequences to calculate the target position and attack direction relative to the projectile,
		// Then initialize LeftRight from those points

		// Hold: Actor Screen Position
		Vector3 left_cast = InputManager.ScreenVector3(60.0f / 100.0f, 50.0f / 100.0f);

		// HOLD 4: The Screen Space position of the Target 
		Vector3 left_target = InputManager.ScreenVector3(40.0f / 100.0f, 50.0f / 100.0f);

		// Hold: Projectile Screen Position
		Vector3 right_cast = InputManager.ScreenVector3(60.0f / 100.0f, 50.0f / 100.0f);

		// HOLD 4: The Screen Space position of the Target 
		Vector3 right_target = InputManager.ScreenVector3(80.0f / 100.0f, 50.0f / 100.0f);

		// Use the default
		InitializeLeftRight(3, left_cast, left_target, right_cast, right_target);
	}
}

// Class: Tutorial_IceLance
public class Tutorial_IceLance : TutorialDemo
{
	public Tutorial_IceLance(string name) : base(name)
	{
		mLeftSequence = new SequenceDemo(mName);
		Vector3 hold_pos = InputManager.ScreenVector3(80.0f / 100.0f, 60.0f / 100.0f);
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold_pos, 0.0f, 0.0f, 1.00f, "Swipe left to charge");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, 180.0f, InputManager.WidthPercent(30.0f / 100.0f), 1.00f, "Swipe left to charge");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 0.25f, "Swipe right to power");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, 0.0f, InputManager.WidthPercent(20.0f / 100.0f), 1.00f, "Swipe right to power");

		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 0.25f, "Swipe to target");
		mLeftSequence.AddEventSwipeToTarget(1.0f, "Swipe to target");

		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
		
		mRightSequence = new SequenceDemo(mName);
		Vector3 hold2_pos = InputManager.ScreenVector3(40.0f / 100.0f, 60.0f / 100.0f);
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold2_pos, 0.0f, 0.0f, 1.00f, "Swipe right to charge");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, 0.0f, InputManager.WidthPercent(30.0f / 100.0f), 1.00f, "Swipe right to charge");

		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 0.25f, "Swipe left to power");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, 180.0f, InputManager.WidthPercent(20.0f / 100.0f), 1.00f, "Swipe left to power");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 0.25f, "Swipe to target");
		mRightSequence.AddEventSwipeToTarget(1.0f, "Swipe to target");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
	}
	
	// Function: InitLeftRight
	public override void InitializeLeftRight()
	{
		// First use the sequences to calculate the target position and attack direction relative to the projectile,
		// Then initialize LeftRight from those points
		
		// Hold: Actor Screen Position
		Vector3 left_cast = InputManager.ScreenVector3(70.0f / 100.0f, 50.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 left_target = InputManager.ScreenVector3(40.0f / 100.0f, 50.0f / 100.0f);
		
		// Hold: Projectile Screen Position
		Vector3 right_cast = InputManager.ScreenVector3(50.0f / 100.0f, 50.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 right_target = InputManager.ScreenVector3(80.0f / 100.0f, 50.0f / 100.0f);
		
		// Use the default
		InitializeLeftRight(5, left_cast, left_target, right_cast, right_target);
	}
}

// Class: Tutorial_IceBomb
public class Tutorial_IceBomb : TutorialDemo
{
	public Tutorial_IceBomb(string name) : base(name)
	{
		mLeftSequence = new SequenceDemo(mName);
		Vector3 hold_pos = InputManager.ScreenVector3(80.0f / 100.0f, 60.0f / 100.0f);
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold_pos, 0.0f, 0.0f, 0.5f, "Swipe left to charge");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 180.0f, InputManager.WidthPercent(20.0f / 100.0f), 0.75f, "Swipe left to charge");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Loop to power");
		// At 90 degrees the loop centre is 15% of height above the point where the charge swipe
		// ended.
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopClockwise, Vector3.zero, 90.0f, InputManager.HeightPercent(15.0f / 100.0f), 1.5f, "Loop to power");

		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe to target");
		mLeftSequence.AddEventSwipeToTarget(1.0f, "Swipe to target");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
		
		mRightSequence = new SequenceDemo(mName);
		Vector3 hold2_pos = InputManager.ScreenVector3(40.0f / 100.0f, 60.0f / 100.0f);
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold2_pos, 0.0f, 0.0f, 0.5f, "Swipe right to charge");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 0.0f, InputManager.WidthPercent(20.0f / 100.0f), 0.75f, "Swipe right to charge");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Loop to power");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 90.0f, InputManager.HeightPercent(15.0f / 100.0f), 1.5f, "Loop to power");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe to target");
		mRightSequence.AddEventSwipeToTarget(1.0f, "Swipe to target");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
	}
	
	// Function: InitLeftRight
	public override void InitializeLeftRight()
	{
		// First use the sequences to calculate the target position and attack direction relative to the projectile,
		// Then initialize LeftRight from those points
		
		// Hold: Actor Screen Position
		Vector3 left_cast = InputManager.ScreenVector3(60.0f / 100.0f, 50.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 left_target = InputManager.ScreenVector3(40.0f / 100.0f, 50.0f / 100.0f);
		
		// Hold: Projectile Screen Position
		Vector3 right_cast = InputManager.ScreenVector3(60.0f / 100.0f, 50.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 right_target = InputManager.ScreenVector3(80.0f / 100.0f, 50.0f / 100.0f);
		
		// Use the default
		InitializeLeftRight(5, left_cast, left_target, right_cast, right_target);
	}
}

// Class: Tutorial_FrostSurge
public class Tutorial_FrostSurge : TutorialDemo
{
	public Tutorial_FrostSurge(string name) : base(name)
	{
		mLeftSequence = new SequenceDemo(mName);
		Vector3 hold_pos = InputManager.ScreenVector3(80.0f / 100.0f, 60.0f / 100.0f);
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold_pos, 0.0f, 0.0f, 0.5f, "Swipe left to charge");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 180.0f, InputManager.WidthPercent(20.0f / 100.0f), 0.75f, "Swipe left to charge");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Double-loop to power");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopClockwise, Vector3.zero, 90.0f, InputManager.HeightPercent(15.0f / 100.0f), 1.5f, "Double-loop to power");
		// The second loop uses 270 degrees, so its centre is below and it starts where the first
		// loop ended.
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 270.0f, InputManager.HeightPercent(15.0f / 100.0f), 1.5f, "Double-loop to power");

		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe to target");
		mLeftSequence.AddEventSwipeToTarget(1.0f, "Swipe to target");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
		
		mRightSequence = new SequenceDemo(mName);
		Vector3 hold2_pos = InputManager.ScreenVector3(40.0f / 100.0f, 60.0f / 100.0f);
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold2_pos, 0.0f, 0.0f, 0.5f, "Swipe right to charge");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 0.0f, InputManager.WidthPercent(20.0f / 100.0f), 0.75f, "Swipe right to charge");

		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Double-loop to power");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 90.0f, InputManager.HeightPercent(15.0f / 100.0f), 1.5f, "Double-loop to power");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopClockwise, Vector3.zero, 270.0f, InputManager.HeightPercent(15.0f / 100.0f), 1.5f, "Double-loop to power");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe to target");
		mRightSequence.AddEventSwipeToTarget(1.0f, "Swipe to target");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
	}
	
	// Function: InitLeftRight
	public override void InitializeLeftRight()
	{
		// First use the sequences to calculate the target position and attack direction relative to the projectile,
		// Then initialize LeftRight from those points
		
		// Hold: Actor Screen Position
		Vector3 left_cast = InputManager.ScreenVector3(60.0f / 100.0f, 50.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 left_target = InputManager.ScreenVector3(40.0f / 100.0f, 50.0f / 100.0f);
		
		// Hold: Projectile Screen Position
		Vector3 right_cast = InputManager.ScreenVector3(60.0f / 100.0f, 50.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 right_target = InputManager.ScreenVector3(80.0f / 100.0f, 50.0f / 100.0f);
		
		// Use the default
		InitializeLeftRight(6, left_cast, left_target, right_cast, right_target);
	}
}

// Class: Tutorial_LightningArc
public class Tutorial_LightningArc : TutorialDemo
{
	public Tutorial_LightningArc(string name) : base(name)
	{
		// Straight down the middle
		mLeftSequence = new SequenceDemo(mName);
		Vector3 hold_pos = InputManager.ScreenVector3(60.0f / 100.0f, 80.0f / 100.0f);
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold_pos, 0.0f, 0.0f, 0.5f, "Swipe down to charge");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270.0f, InputManager.HeightPercent(20.0f / 100.0f), 0.75f, "Swipe down to charge");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe to target");
		mLeftSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");

		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");

		// Both sides share one sequence, so choosing a side only changes its start positions.
		mRightSequence = mLeftSequence;
	}
	
	// Function: InitLeftRight
	public override void InitializeLeftRight()
	{
		// First use the sequences to calculate the target position and attack direction relative to the projectile,
		// Then initialize LeftRight from those points
		
		// Hold: Actor Screen Position
		Vector3 left_cast = InputManager.ScreenVector3(60.0f / 100.0f, 60.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 left_target = InputManager.ScreenVector3(40.0f / 100.0f, 50.0f / 100.0f);
		
		// Hold: Projectile Screen Position
		Vector3 right_cast = InputManager.ScreenVector3(60.0f / 100.0f, 60.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 right_target = InputManager.ScreenVector3(80.0f / 100.0f, 50.0f / 100.0f);
		
		// Use the default
		InitializeDown(3, left_cast, left_target, right_cast, right_target);
	}
}

// Class: Tutorial_LightningStrike
public class Tutorial_LightningStrike : TutorialDemo
{
	public Tutorial_LightningStrike(string name) : base(name)
	{
		// Straight down the middle
		mLeftSequence = new SequenceDemo(mName);
		Vector3 hold_pos = InputManager.ScreenVector3(60.0f / 100.0f, 80.0f / 100.0f);
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold_pos, 0.0f, 0.0f, 0.5f, "Swipe down to charge");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270.0f, InputManager.HeightPercent(20.0f / 100.0f), 0.75f, "Swipe down to charge");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe up to power");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 90.0f, InputManager.HeightPercent(20.0f / 100.0f), 0.75f, "Swipe up to power");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe to target");
		mLeftSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
		
		mRightSequence = mLeftSequence;
	}
	
	// Function: InitLeftRight
	public override void InitializeLeftRight()
	{
		// First use the sequences to calculate the target position and attack direction relative to the projectile,
		// Then initialize LeftRight from those points
		
		// Hold: Actor Screen Position
		Vector3 left_cast = InputManager.ScreenVector3(60.0f / 100.0f, 60.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 left_target = InputManager.ScreenVector3(40.0f / 100.0f, 50.0f / 100.0f);
		
		// Hold: Projectile Screen Position
		Vector3 right_cast = InputManager.ScreenVector3(60.0f / 100.0f, 60.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 right_target = InputManager.ScreenVector3(80.0f / 100.0f, 50.0f / 100.0f);
		
		// Use the default
		InitializeDown(5, left_cast, left_target, right_cast, right_target);
	}
}

// Class: Tutorial_LightningBall
public class Tutorial_LightningBall : TutorialDemo
{
	public Tutorial_LightningBall(string name) : base(name)
	{
		mLeftSequence = new SequenceDemo(mName);
		Vector3 hold_pos = InputManager.ScreenVector3(60.0f / 100.0f, 80.0f / 100.0f);
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold_pos, 0.0f, 0.0f, 0.5f, "Swipe down to charge");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270.0f, InputManager.HeightPercent(20.0f / 100.0f), 0.75f, "Swipe down to charge");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Loop to power");
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopClockwise, Vector3.zero, 90.0f, InputManager.HeightPercent(15.0f / 100.0f), 1.5f, "Loop to power");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe to target");
		mLeftSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
		
		mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
		
		mRightSequence = new SequenceDemo(mName);
		Vector3 hold2_pos = InputManager.ScreenVector3(40.0f / 100.0f, 80.0f / 100.0f);
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, hold2_pos, 0.0f, 0.0f, 0.5f, "Swipe down to charge");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270.0f, InputManager.HeightPercent(20.0f / 100.0f), 0.75f, "Swipe down to charge");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Loop to power");
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 90.0f, InputManager.HeightPercent(15.0f / 100.0f), 1.5f, "Loop to power");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0.0f, 0.0f, 0.05f, "Swipe to target");
		mRightSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
		
		mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0.0f, 0.0f, 1.00f, "Release");
	}
	
	// Function: InitLeftRight
	public override void InitializeLeftRight()
	{
		// First use the sequences to calculate the target position and attack direction relative to the projectile,
		// Then initialize LeftRight from those points
		
		// Hold: Actor Screen Position
		Vector3 left_cast = InputManager.ScreenVector3(60.0f / 100.0f, 60.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 left_target = InputManager.ScreenVector3(40.0f / 100.0f, 50.0f / 100.0f);
		
		// Hold: Projectile Screen Position
		Vector3 right_cast = InputManager.ScreenVector3(60.0f / 100.0f, 60.0f / 100.0f);
		
		// HOLD 4: The Screen Space position of the Target 
		Vector3 right_target = InputManager.ScreenVector3(80.0f / 100.0f, 50.0f / 100.0f);
		
		// Use the default
		InitializeDown(5, left_cast, left_target, right_cast, right_target);
	}
}
