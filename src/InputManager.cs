using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// @class InputManager
/// @brief Encapsulates functions to make input more responsive at the expense of some additional latency.
/// <ul>
/// <li> Gestures are detected using a state machine pattern. There are three input states: pressed, held and released.
/// </ul>
/// The gesture system allows for defining and detecting touch gestures. Each design gesture is implemented as a gesture
/// sequence that is composed of a list of touch states, as well as touch positions and swipe angles. The input manager detects
/// each state and invokes the sequence's completion delegate when the gesture sequence is completed. This allows views of the overall
/// input states (e.g. holding entity down and swiping) through gesture composition.
/// <br>
/// To enable the gesture sequence, the 'mDisabled' variable must be set to false. Sequences are disabled by default.
/// <br>
/// A gesture sequence requires that each state be completed before transitioning to the next since all gestures require that the player begin
/// by touching the screen. Optional taps between gestures allow ending a gesture and starting a new one (e.g. swipe, hold down and swipe).
/// There are three gesture states: touch, hold and swipe and loop clockwise and ccw. AddTouchPosition takes a screen position and min and max
/// radii that can be used to check the intended touch position. AddHold takes in min and max time bounds. AddSwipe has an angle in degrees and
/// min and max distance bounds  0 = right, 90 = up, 180 = left, 270 = down. The default angle tolerance bounds are +/-30 degrees and can
/// be configured to stricter values. AddLoopClockwise and AddLoopCCW use a minimum angular tolerance to detect that the loop was completed and
/// likewise angular tolerances are used to determine that the swipe angle is pure before classifying it as a swipe or potential loop.
/// <br>
/// @sa InputManager.GestureSequence for details on gesture sequence state machine (e.g. swipe, hold down and swipe).
/// @sa InputManager.InputContext for details on the input state machine (e.g. complex touch state)
/// </summary>
public class InputManager
{
    /// <summary>
    /// Distance of drag before the input state is the dragged state.
    /// </summary>
    public static float kMinInputDragDistance = 0.02f;
    /// <summary>
    /// Minimum time after which the state transitions from the dragged state to the held state when the finger holds still.
    /// </summary>
    public static float kMinInputDragTime = 0.25f;
    private static Vector3 mLastTouchPosition = new Vector3(0,0,0);

    /// <summary>
    /// Input states tracked by the input context.
    /// </summary>
    public enum eInputState
    {
        eNone,
        ePressed,
        eHeld,
        eDragged,
        eReleased,
    };

    /// <summary>
    /// Input context struct that tracks input state, time, drag distance and angle, and handling touch release.
    /// </summary>
    public class InputContext
    {
        /// <summary>
        /// Current start position of the input state.
        /// </summary>
        public Vector3 mInputStartPosition = new Vector3(0,0,0);
        /// <summary>
        /// Gets or sets the input position.
        /// </summary>
        /// <value>The input position.</value>
        public Vector3 mInputPosition = new Vector3(0,0,0);
        /// <summary>
        /// The time of the last drag movement.
        /// </summary>
        public float mInputDragTime;
        public float mInputStateTime;
        /// <summary>
        /// Total distance of the last swipe.
        /// </summary>
        public float mInputDistance;
        /// <summary>
        /// The angle of the swipe 0 to 360 degrees.
        /// </summary>
        public float mInputAngle;
        /// <summary>
        /// The delta angle of the recent swipe to detect looping input.
        /// </summary>
        public float mInputDeltaAngle;
        /// <summary>
        /// Current input state (e.g. held down).
        /// </summary>
        public eInputState mInputState;
        /// <summary>
        /// The last detected gesture type.
        /// </summary>
        public InputManager.eGestureType mLastGestureType = InputManager.eGestureType.eNone;
        /// <summary>
        /// The gesture loop miss count used to downgrade loop gestures to swipes.
        /// </summary>
        public int mGestureLoopMissCount;

        /// <summary>
        /// Sets the state of the input and resets the values.
        /// </summary>
        /// <param name="state">State.</param>
        public void SetInputState(eInputState state)
        {
            mInputState = state;
            mInputStateTime = Time.time;
            // The start position is re-read from the touch, or kept from the last touch after
            // release, each time the state changes. Distance and angle are then measured from that
            // point.
            mInputStartPosition = InputManager.TouchPosition(false);
            mInputPosition = mInputStartPosition;
            mInputDistance = 0;
            mInputAngle = 0;
            mInputDeltaAngle = 0;
        }
        
        /// <summary>
        /// Updates the input state using a mix of touch and mouse input.
        /// Determine touch press vs. mouse button press.
        /// Determine touch/mouse hold.
        /// Determine touch/mouse drag.
        /// Determine touch/mouse release.
        /// Note that this implementation uses a lot of repeat code in each state.
        /// This is intentional to aid performance of input gestures on mobile devices.
        /// </summary>
        public void UpdateInputState()
        {
            Vector3 new_position = TouchPosition(false);
            float time = Time.time;
            switch(mInputState)
            {
            case eInputState.eNone:
            {
                Vector3 touch_position;
                if(TouchDown(false, out touch_position))
                {
                    SetInputState(eInputState.ePressed);
                }
                break;
            }
            case eInputState.ePressed:
            {
                Vector3 touch_position;
                if(!TouchDown(false, out touch_position))
                {
                    SetInputState(eInputState.eReleased);
                }
                else
                {
                    // Pressed lasts a single update. A finger still down on the next update
                    // becomes held, and one already lifted goes straight to released.
                    SetInputState(eInputState.eHeld);
                }
                break;
            }
            case eInputState.eHeld:
            {
                Vector3 touch_position;
                if(!TouchDown(false, out touch_position))
                {
                    SetInputState(eInputState.eReleased);
                }
                else
                {
                    // In the held state the drag is measured from where the held state began. The
                    // threshold is 2% of the short screen side.
                    Vector3 delta = new_position - mInputPosition;
                    float new_dist = delta.magnitude;
                    if(new_dist > InputManager.ScreenDist(InputManager.kMinInputDragDistance))
                    {
                        SetInputState(eInputState.eDragged);
                        // This is set after SetInputState, which clears the distance, so the first
                        // drag segment is kept.
                        mInputDragTime = Time.time;
                        mInputDistance = new_dist;
                        mInputAngle = Mathf.Atan2(delta.y, delta.x)*Mathf.Rad2Deg;
                        if(mInputAngle < 0)
                        {
                            mInputAngle += 360.0f;
                        }
                    }
                }
                break;
            }
            case eInputState.eDragged:
            {
                Vector3 touch_position;
                if(!TouchDown(false, out touch_position))
                {
                    SetInputState(eInputState.eReleased);
                }
                else
                {
                    Vector3 delta = new_position - mInputPosition;
                    float new_dist = delta.magnitude;
                    // Each movement beyond the threshold starts a new segment. Total distance adds
                    // up along the path, and the delta angle compares consecutive segment
                    // headings; that difference is how loops are detected.
                    if(new_dist > InputManager.ScreenDist(InputManager.kMinInputDragDistance))
                    {
                        mInputDragTime = Time.time;
                        mInputPosition = new_position;
                        mInputDistance += new_dist;
                        float angle = Mathf.Atan2(delta.y, delta.x)*Mathf.Rad2Deg;
                        if(angle < 0)
                        {
                            angle += 360.0f;
                        }
                        mInputDeltaAngle = InputManager.AngleDiff(angle, mInputAngle);
                        mInputAngle = angle;
                    }
                    else if(time - mInputDragTime > kMinInputDragTime)
                    {
                        SetInputState(eInputState.eHeld);
                    }
                }
                break;
            }
            case eInputState.eReleased:
            {
                // Released lasts a single update so callers can see it before the state returns to
                // none.
                SetInputState(eInputState.eNone);
                break;
            }
            }
        }
    }
    
    /// <summary>
    /// Input gesture types using bitwise flags to describe compound input. For example:
    /// After detecting a down press, the input type is eDown
    /// After detecting a hold, the input type is eHold | eDown
    /// After detecting a swipe while holding, the input type is eSwipe | eHold | eDown
    /// </summary>
    public enum eGestureType
    {
        /// <summary>
        /// These are bit flags so a single reading can match more than one expected type. For
        /// example, a press reports hold and touch position together.
        /// </summary>
        eNone = 1 << 0,
        eInProgress = 1 << 1,
        eTouchPosition = 1 << 2,
        eHold = 1 << 4,
        eSwipe = 1 << 5,
        eLoopClockwise = 1 << 6,
        eLoopCCW = 1 << 7,
    };

    /// <summary>
    /// The delegate called when a sequence completes.
    /// </summary>
    public delegate void OnCompleteDelegate(string sequence_name, bool exclusive, Vector3 completed_pos);

    /// <summary>
    /// Gesture sequence defines the timing and angle constraints for matching and rejecting continuous input.
    /// </summary>
    public class GestureSequence
    {
        /// <summary>
        /// Gesture event defines the gesture the user will perform as well as completed values for proceeding gestures in the sequence.
        /// </summary>
        public class GestureEvent
        {
            /// <summary>
            /// Gesture type to detect: eHold, eSwipe, eLoopClockwise, eLoopCCW.
            /// </summary>
            public eGestureType mType;
            /// <summary>
            /// Min gesture for hold (required b/c user must press and hold).
            /// </summary>
            public float mMinTime;
            /// <summary>
            /// Max time for hold beyond which the gesture sequence will fail.
            /// </summary>
            public float mMaxTime;
            /// <summary>
            /// Min swpie distance before failing
            /// </summary>
            public float mMinDist;
            /// <summary>
            /// Max swipe distance, beyond which the touch gesture will fail.
            /// </summary>
            public float mMaxDist;
            /// <summary>
            /// Swipe angle in degrees 0 to 360, negative for any angle.
            /// </summary>
            public float mAngle;
            /// <summary>
            /// Touch position.
            /// </summary>
            public Vector3 mPosition;
            /// <summary>
            /// Number of touch positions, used to calculate average position for validation of touch position.
            /// </summary>
            public int mPositionCount;
            /// <summary>
            /// The average touch position.
            /// </summary>
            public Vector3 mAveragePosition;
            /// <summary>
            /// The maximum distances from the average.
            /// </summary>
            public Vector3 mMaxXYDistances;
            /// <summary>
            /// Completed time to advance to the next gesture in the sequence.
            /// </summary>
            /// <value>The time.</value>
            public float mCompletedTime;
            /// <summary>
            /// Completed distance.
            /// </summary>
            public float mCompletedDistance;
            /// <summary>
            /// Last completed touch position.
            /// </summary>
            public Vector3 mCompletedPosition;
            
            public GestureEvent(eGestureType type, float min_time, float max_time, float min_dist, float max_dist, float angle)
            {
                mType = type;
                mMinTime = min_time;
                mMaxTime = max_time;
                mMinDist = min_dist;
                mMaxDist = max_dist;
                mAngle = angle;
                // The 1e8 coordinates mark that no position was given. ValidateType compares x
                // against this same value to skip the position check.
                mPosition = new Vector3(100000000f, 100000000f, 100000000f);
            }

            public GestureEvent(eGestureType type, Vector3 position, float min_dist, float max_dist)
            {
                mType = type;
                // Negative bounds mean unbounded. The time and distance checks treat any negative
                // min or max as passing at once.
                mMinTime = -1;
                mMaxTime = -1;
                mMinDist = min_dist;
                mMaxDist = max_dist;
                mAngle = -1;
                mPosition = position;
                mPositionCount = 0;
            }

            /// <summary>
            /// Reset this instance.
            /// </summary>
            public void Reset()
            {
                mPositionCount = 0;
                mMaxXYDistances = Vector3.zero;
                mAveragePosition = Vector3.zero;
                // A negative completed distance marks a loop event that has not completed yet.
                // ValidateGestureDistance only runs the spread check while this is still negative.
                mCompletedDistance = -1;
            }
            
            /// <summary>
            /// Updates the average position.
            /// </summary>
            /// <param name="cur_pos">Current touch position.</param>
            public void UpdateAveragePosition(Vector3 cur_pos)
            {
                // Running mean with equal weight per sample. With count n, the old average keeps
                // n/(n+1) and the new point gets 1/(n+1). Example: averaging points 0, 10 and 20
                // in turn gives 0, then 5, then 10.
                float total_weight = (float)mPositionCount / (float)(mPositionCount + 1);
                mAveragePosition = total_weight*mAveragePosition + (1.0f - total_weight)*cur_pos;
                mPositionCount++;
                // The spread is measured against the average after the new sample is folded in, so
                // the first sample always yields a spread of 0.
                mMaxXYDistances.x = Mathf.Max(mMaxXYDistances.x, Mathf.Abs(cur_pos.x - mAveragePosition.x));
                mMaxXYDistances.y = Mathf.Max(mMaxXYDistances.y, Mathf.Abs(cur_pos.y - mAveragePosition.y));
            }
            
            /// <summary>
            /// Validates that the input position stays sufficiently close to the average inside the loop.
            /// If the user lifts at the end of the loop, the math shows that the distances will remain at the full
            /// amount indicating the user has completed a loop.
            /// If the user lifts in the middle, the max distance will the half the track size indicating the user has not
            /// completed the loop.
            /// </summary>
            public bool ValidateLoopDistances()
            {
                // use 5% bounds for loops
                float bounds_pct = 0.05f;
                // A loop only counts when the finger has swept at least 5% of the short screen
                // side away from the running average on both axes. A straight drag leaves one axis
                // near zero and is rejected.
                float bounds = InputManager.ScreenDist(bounds_pct);
                // check x dist to see if sweep count was completed
                if(mMaxXYDistances.x < bounds)
                {
                    return false;
                }
                // check y dist to see if sweep count was completed
                if(mMaxXYDistances.y < bounds)
                {
                    return false;
                }
                return true;
            }
        }

        public enum eStatus
        {
            eNone,
            eInvalid,
            eInProgress,
            eCompleted,
            eFailed,
        };
        /// <summary>
        /// The delegate called when this sequence completes.
        /// </summary>
        public OnCompleteDelegate mOnComplete;
        /// <summary>
        /// List of gestures in the sequence that must be completed in order (e.g. touch, eHold, swipe)
        /// </summary>
        public List<GestureEvent> mGestureList = new List<GestureEvent>();
        /// <summary>
        /// The index of the next gesture event to be completed.
        /// </summary>
        public int mIndex;
        /// <summary>
        /// The input context used to validate timing and completed times before advancing to the next gesture event.
        /// </summary>
        public InputContext mInputContext = new InputContext();
        /// <summary>
        /// The status of the gesture sequence once completed.
        /// </summary>
        public eStatus mStatus;
        /// <summary>
        /// The name of the gesture.
        /// </summary>
        public string mName = string.Empty;
        /// <summary>
        /// Disables gesture sequence detection.
        /// </summary>
        public bool mDisabled;

        public GestureSequence(string name)
        {
            mName = name;
            mOnComplete = null;
            // disable gestures by default.
            mDisabled = true;
        }

        /// <summary>
        /// Adds the gesture with timing bounds.
        /// </summary>
        /// <param name="type">Type of gesture: hold or swipe.</param>
        /// <param name="min_time">Minimum time.</param>
        /// <param name="max_time">Max time.</param>
        public void AddGesture(eGestureType type, float min_time, float max_time)
        {
            mGestureList.Add(new GestureEvent(type, min_time, max_time, -1, -1, -1));
            mIndex = 0;
        }

        /// <summary>
        /// Adds the none gesture event, used to end gesture sequences (e.g. in a menu tap to exit the menu.
        /// </summary>
        public void AddNone(float max_time)
        {
            mGestureList.Add(new GestureEvent(eGestureType.eNone, 0, max_time, -1, -1, -1));
            mIndex = 0;
        }

        /// <summary>
        /// Adds a transition event where the input moves from one gesture type to another (e.g. hold-down
        /// swipe to swipe-hold-down swipe). Any hold, swipe or loop input matches the transition.
        /// </summary>
        /// <param name="max_time">Max time.</param>
        public void AddTransition(float max_time)
        {
            eGestureType type = eGestureType.eHold | eGestureType.eSwipe | eGestureType.eLoopClockwise | eGestureType.eLoopCCW;
            mGestureList.Add(new GestureEvent(type, 0, max_time, -1, -1, -1));
            mIndex = 0;
        }
        
        /// <summary>
        /// Adds a touch position event with min and max distances from the position.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="min_dist">Minimum distance to have touched the position.</param>
        /// <param name="max_dist">Max dist.</param>
        public void AddTouchPosition(Vector3 position, float min_dist, float max_dist)
        {
            mGestureList.Add(new GestureEvent(eGestureType.eTouchPosition, position, min_dist, max_dist));
            mIndex = 0;
        }

        /// <summary>
        /// Adds a gesture to detect short and long press holds.
        /// </summary>
        /// <param name="min_time">Minimum time to hold..</param>
        /// <param name="max_time">Max time to hold.</param>
        public void AddHold(float min_time, float max_time)
        {
            mGestureList.Add(new GestureEvent(eGestureType.eHold, min_time, max_time, 0, ScreenDist(kTouchThreshold), -1));
            mIndex = 0;
        }
        
        /// <summary>
        /// Adds a swipe gesture.
        /// </summary>
        /// <param name="min_dist">Min dist for a swipe.</param>
        /// <param name="max_dist">Max distance for a swipe.</param>
        /// <param name="angle">Angle; left out or negative, any angle.</param>
        public void AddSwipe(float min_dist, float max_dist, float angle = -1)
        {
            mGestureList.Add(new GestureEvent(eGestureType.eSwipe, kGestureSwipeMinTime, kGestureSwipeMaxTime, min_dist, max_dist, angle));
            mIndex = 0;
        }
        
        /// <summary>
        /// Adds the clockwise loop.
        /// </summary>
        /// <param name="min_dist">Min dist to complete the loop.</param>
        /// <param name="max_dist">Max dist to count as a valid sweep.</param>
        public void AddLoopClockwise(float min_dist, float max_dist)
        {
            mGestureList.Add(new GestureEvent(eGestureType.eLoopClockwise, kGestureLoopMinTime, kGestureLoopMaxTime, min_dist, max_dist, -1));
            mIndex = 0;
        }
        
        /// <summary>
        /// Adds the counter clockwise loop.
        /// </summary>
        /// <param name="min_dist">Min dist to complete the loop.</param>
        /// <param name="max_dist">Max dist to count as a valid sweep.</param>
        public void AddLoopCCW(float min_dist, float max_dist)
        {
            mGestureList.Add(new GestureEvent(eGestureType.eLoopCCW, kGestureLoopMinTime, kGestureLoopMaxTime, min_dist, max_dist, -1));
            mIndex = 0;
        }

        /// <summary>
        /// Gets the input position from the context.
        /// </summary>
        /// <returns>The input position.</returns>
        public Vector3 GetInputPosition()
        {
            return mInputContext.mInputPosition;
        }
        
        /// <summary>
        /// Resets the sequence to the beginning.
        /// </summary>
        public void Reset()
        {
            mIndex = 0;
            mStatus = eStatus.eNone;
            foreach(GestureEvent g in mGestureList)
            {
                g.Reset();
            }
        }

        /// <summary>
        /// Gets the first swipe angle and validates that the user is doing a swipe first.
        /// </summary>
        /// <returns>The first swipe angle.</returns>
        /// <param name="swipe_angle">Swipe angle.</param>
        public int GetFirstSwipeAngle(ref float swipe_angle)
        {
            int i = 0;
            swipe_angle = -1;
            foreach(GestureEvent g in mGestureList)
            {
                if(g.mType == eGestureType.eSwipe)
                {
                    if(g.mAngle >= 0)
                    {
                        swipe_angle = g.mAngle;
                    }
                    break;
                }
                i++;
            }
            // Returns the index of the first swipe event, but only when it has a fixed angle. A
            // sequence whose first swipe accepts any angle returns -1.
            return swipe_angle >= 0 ? i : -1;
        }

        /// <summary>
        /// Gets the type of the gesture based on the current input state.
        /// </summary>
        /// <returns>The gesture type.</returns>
        /// <param name="out_duration">Out duration.</param>
        public eGestureType GetGestureType(ref float out_duration)
        {
            // update the finite state machine.
            // derive the time and state of input
            // order matters here. dragged is  a special case for swipe/loop detection (handle last).
            mInputContext.UpdateInputState();
            float time = Time.time;
            out_duration = time - mInputContext.mInputStateTime;
            eGestureType new_gesture;
            switch(mInputContext.mInputState)
            {
            default:
            case eInputState.eNone:
            case eInputState.eReleased:
                new_gesture = eGestureType.eNone;
                break;
            case eInputState.ePressed:
                new_gesture = eGestureType.eHold | eGestureType.eTouchPosition;
                break;
            case eInputState.eHeld:
                new_gesture = eGestureType.eHold;
                break;
            case eInputState.eDragged:
                new_gesture = eGestureType.eSwipe;
                // This branch leaves the type unchanged. Loop flags are added only when the
                // per-segment turn is between 8 and 60 degrees. A positive turn is
                // counter-clockwise, because the y axis points up.
                if(Mathf.Abs(mInputContext.mInputDeltaAngle) < kGestureSwipeAngleTolerance)
                {
                    new_gesture = eGestureType.eSwipe;
                }
                if(mInputContext.mInputDeltaAngle > kGestureLoopAngleMinTolerance &&
                    mInputContext.mInputDeltaAngle < kGestureLoopAngleMaxTolerance)
                {
                    new_gesture |= eGestureType.eLoopCCW;
                }
                else if(mInputContext.mInputDeltaAngle < -kGestureLoopAngleMinTolerance &&
                        mInputContext.mInputDeltaAngle > -kGestureLoopAngleMaxTolerance)
                {
                    new_gesture |= eGestureType.eLoopClockwise;
                }
                break;
            }

            // once we got a loop, we have to track the underlying swipe delta angle getting close to 0
            // don't want to assume circle like behaviour from the full angle (e.g. add to 360).
            if((mInputContext.mLastGestureType & eGestureType.eLoopClockwise) != 0)
            {
                // found the swipe
                if((new_gesture & eGestureType.eLoopClockwise) != 0)
                {
                    // reset miss count
                    mInputContext.mGestureLoopMissCount = 0;
                }
                // drop to swipe for a while, if angle gets low enough, stay swipe
                else if(new_gesture == eGestureType.eSwipe &&
                   mInputContext.mInputDeltaAngle < kGestureLoopAngleMinTolerance*0.5f &&
                   mInputContext.mInputDeltaAngle > -kGestureLoopAngleMaxTolerance)
                {
                    mInputContext.mGestureLoopMissCount++;
                    if(mInputContext.mGestureLoopMissCount < kGestureLoopMissTolerance)
                    {
                        new_gesture = eGestureType.eSwipe | eGestureType.eLoopClockwise;
                    }
                }
            }
            else if((mInputContext.mLastGestureType & eGestureType.eLoopCCW) != 0)
            {
                if((new_gesture & eGestureType.eLoopCCW) != 0)
                {
                    // reset miss count
                    mInputContext.mGestureLoopMissCount = 0;
                }
                else if(new_gesture == eGestureType.eSwipe &&
                        mInputContext.mInputDeltaAngle > -kGestureLoopAngleMinTolerance*0.5f &&
                        mInputContext.mInputDeltaAngle < kGestureLoopAngleMaxTolerance)
                {
                    // drop to swipe for a while, if angle gets low enough, stay swipe
                    mInputContext.mGestureLoopMissCount++;
                    if(mInputContext.mGestureLoopMissCount < kGestureLoopMissTolerance)
                    {
                        new_gesture = eGestureType.eSwipe | eGestureType.eLoopCCW;
                    }
                }
            }
            mInputContext.mLastGestureType = new_gesture;
            return mInputContext.mLastGestureType;
        }

        /// <summary>
        /// Sets the gesture event completed time and advances to the next.
        /// </summary>
        /// <param name="gesture_event">Gesture event.</param>
        public void GestureEventCompleted(ref GestureEvent gesture_event)
        {
            // The time spent in this event is recorded so the next event can still check the
            // previous event's max time using the sum of both durations.
            gesture_event.mCompletedTime = Time.time - mInputContext.mInputStateTime;
            gesture_event.mCompletedDistance = mInputContext.mInputDistance;
            gesture_event.mCompletedPosition = mInputContext.mInputPosition;
            // advance gesture
            mInputContext.mInputStateTime = Time.time;
            mInputContext.mInputDragTime = Time.time;
            mInputContext.mInputDistance = 0;
            mInputContext.mInputStartPosition = InputManager.TouchPosition(false);
            mInputContext.mInputPosition = mInputContext.mInputStartPosition;
            // after a completed loop, continue tracking the input as a swipe.
            if(gesture_event.mType == eGestureType.eLoopClockwise ||
               gesture_event.mType == eGestureType.eLoopCCW)
            {
                // The loop hysteresis is cleared after a completed loop, so a second loop must be
                // detected from scratch.
                mInputContext.mLastGestureType = eGestureType.eSwipe;
            }
        }

        /// <summary>
        /// Notifies the sequence completed, sets the sequence status to complete and resets sequences if the sequence ends
        /// with a none gesture event.
        /// </summary>
        /// <returns><c>true</c>, if gestures completed was notifyed, <c>false</c> otherwise.</returns>
        /// <param name="exclusive">If set to <c>true</c> exclusive.</param>
        public bool NotifyCompleted(bool exclusive)
        {
            bool error = false;
            if(exclusive)
            {
                // won the exclusivity battle, notify the delegate
                mInputContext.mInputStateTime = Time.time;
                mStatus = eStatus.eCompleted;
                if(mOnComplete != null)
                {
                    mOnComplete(mName, exclusive, mInputContext.mInputPosition);
                    if(mGestureList.Count > 0 &&
                       mGestureList[mGestureList.Count - 1].mType == eGestureType.eNone)
                    {
                        // A sequence ending in a none event resets every sequence, itself
                        // included, after its callback has run. This only happens when a callback
                        // is set.
                        InputManager.ResetAllSequences(null);
                    }
                }
            }
            else
            {
                Vector3 completed_pos = mInputContext.mInputPosition;
                if(mOnComplete != null)
                {
                    mOnComplete(mName, exclusive, completed_pos);
                }
            }
            return error;
        }
        
        /// <summary>
        /// This method verifies that the gesture event in a given position of the gesture sequence matches the 
        /// pair of gesture type and swipe angle (if a swipe).
        /// </summary>
        /// <returns><c>true</c>, if type was validated, <c>false</c> otherwise.</returns>
        /// <param name="type">Type.</param>
        /// <param name="gesture_index">Gesture that is currently being tested.</param>
        public bool ValidateType(eGestureType type, int gesture_index)
        {
            // valid index, sequences need to be greater than 1 to be valid
            if(gesture_index < 0  || gesture_index >= mGestureList.Count)
            {
                return false;
            }
            // none type is a special case, if we have a none, then we should only check none.
            if(mGestureList[gesture_index].mType == eGestureType.eNone && type != eGestureType.eNone)
            {
                return false;
            }
            // types do not match, transition has to match type exactly.
            if(mGestureList[gesture_index].mType != eGestureType.eNone && ((type & mGestureList[gesture_index].mType) == 0))
            {
                return false;
            }
            // Swipe angle tolerance to verify swipe angle is close to what we need. +/- 30 degrees
            if((type & eGestureType.eSwipe) != 0 &&
               mGestureList[gesture_index].mAngle >= 0 &&
               Mathf.Abs(AngleDiff(mInputContext.mInputAngle, mGestureList[gesture_index].mAngle)) > kGestureSwipeAngleTolerance)
            {
                return false;
            }
            // if we specified a position, verify that the position remains close.
            // 1e8 is the default for each x, y, z when no position was specified.
            if((type & eGestureType.eTouchPosition) != 0 && mGestureList[gesture_index].mPosition.x != 100000000f)
            {
                float delta_distance = (mInputContext.mInputPosition - mGestureList[gesture_index].mPosition).magnitude;
                if(delta_distance < InputManager.ScreenDist(mGestureList[gesture_index].mMinDist) ||
                   delta_distance > InputManager.ScreenDist(mGestureList[gesture_index].mMaxDist))
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Validates the gestures based on time.
        /// </summary>
        /// <returns>The gestures.</returns>
        /// <param name="type">Type of gesture to check.</param>
        /// <param name="duration">Duration of the gesture.</param>
        public eStatus ValidateGestureTime(eGestureType type, float duration)
        {
            if(mGestureList.Count <= 1)
            {
                return eStatus.eNone;
            }
            // test current gesture by type and duration bounds.
            if(ValidateType(type, mIndex))
            {
                // if no time bounds, the first is valid.
                if(mGestureList[mIndex].mMinTime < 0 ||
                   mGestureList[mIndex].mMaxTime < 0)
                {
                    return eStatus.eCompleted;
                }
                else if(duration >= mGestureList[mIndex].mMinTime)
                {
                    // time has been satisify, in range, completed, but do not update since we're in same index.
                    if(duration <= mGestureList[mIndex].mMaxTime)
                    {
                        return eStatus.eCompleted;
                    }
                    // gesture bounds not met, invalid, damn.
                    else 
                    {
                        return eStatus.eInvalid;
                    }
                }
                // minimum time not met yet, in progress once past the first gestures.
                else if(mIndex > 1)
                {
                    return eStatus.eInProgress;
                }
                return eStatus.eNone;
            }
            // if not, test the last gesture for proper timing. e.g. for swipe hold swipe, testing for hold/swipe
            else if(mIndex > 0 && ValidateType(type, mIndex - 1))
            {
                // last gesture has no bounds, we're valid.
                if(mGestureList[mIndex - 1].mMinTime < 0 ||
                   mGestureList[mIndex - 1].mMaxTime < 0)
                {
                    return eStatus.eInProgress;
                }
                // if below max time, we're valid, otherwise, bail out.
                else if(duration + mGestureList[mIndex - 1].mCompletedTime <= mGestureList[mIndex - 1].mMaxTime)
                {
                    if(mIndex > 1)
                    {
                        return eStatus.eInProgress;
                    }
                    else
                    {
                        return eStatus.eNone;
                    }
                }
                // last gesture didn't make it either.
                else
                {
                    if(mIndex > 1)
                    {
                        return eStatus.eInvalid;
                    }
                    else
                    {
                        return eStatus.eNone;
                    }
                }
            }
            // no valid entries, we're eNone
            else if(mIndex > 1)
            {
                return eStatus.eInvalid;
            }
            return eStatus.eNone;
            
        }
        
        /// <summary>
        /// Validates the gestures based on distance.
        /// </summary>
        /// <returns>The gesture distance.</returns>
        /// <param name="type">Type.</param>
        public eStatus ValidateGestureDistance(eGestureType type)
        {
            if(mGestureList.Count <= 1)
            {
                return eStatus.eNone;
            }
            // test current gesture by type and duration bounds.
            Vector3 position = mInputContext.mInputPosition;
            if(ValidateType(type, mIndex))
            {
                // if no distance bounds, the first is valid.
                if(mGestureList[mIndex].mMinDist < 0 ||
                   mGestureList[mIndex].mMaxDist < 0)
                {
                    return eStatus.eCompleted;
                }
                // if distance is strickly greater min dist, check max dist
                else if(mInputContext.mInputDistance >= InputManager.ScreenDist(mGestureList[mIndex].mMinDist))
                {
                    // distance bounded within min/max. 
                    if(mInputContext.mInputDistance <= InputManager.ScreenDist(mGestureList[mIndex].mMaxDist))
                    {
                        // Samples go into the running average only while the distance lies within
                        // bounds. Loops use these samples for the spread check.
                        mGestureList[mIndex].UpdateAveragePosition(position);
                        // Only bind loops to one completion. The position is used to determine the number of loops
                        // completed around the track.
                        if(mGestureList[mIndex].mType == eGestureType.eLoopCCW || 
                           mGestureList[mIndex].mType == eGestureType.eLoopClockwise)
                        {
                            // only first completion in proper distance range sets the value here, everything else is done
                            // by position validation.
                            if(mGestureList[mIndex].mCompletedDistance < 0)
                            {
                                if(mGestureList[mIndex].ValidateLoopDistances())
                                {
                                    return eStatus.eCompleted;
                                }
                                return eStatus.eInProgress;
                            }
                        }
                        return eStatus.eCompleted;
                    }
                    // distance bounds exceeding, bail out.
                    else
                    {
                        // Called only for the side effect of updating the loop state; the result
                        // is ignored, since the event has already failed on distance.
                        mGestureList[mIndex].ValidateLoopDistances();
                        return eStatus.eInvalid;
                    }
                }
                // min distance not met
                else
                {
                    if(mIndex > 1)
                    {
                        mGestureList[mIndex].UpdateAveragePosition(position);
                        return eStatus.eInProgress;
                    }
                    return eStatus.eNone;
                }
            }
            else if(mIndex > 0 && ValidateType(type, mIndex - 1))
            {
                // if no distance bounds, the first is valid.
                if(mGestureList[mIndex - 1].mMinDist < 0 ||
                   mGestureList[mIndex - 1].mMaxDist < 0)
                {
                    mGestureList[mIndex - 1].UpdateAveragePosition(position);
                    return eStatus.eInProgress;
                }
                // The previous event's completed distance is added to the current distance, so
                // continuing a swipe cannot go past that swipe's max.
                if(mInputContext.mInputDistance + mGestureList[mIndex - 1].mCompletedDistance <= 
                   InputManager.ScreenDist(mGestureList[mIndex - 1].mMaxDist))
                {
                    if(mIndex > 1)
                    {
                        mGestureList[mIndex - 1].UpdateAveragePosition(position);
                        return eStatus.eInProgress;
                    }
                    return eStatus.eNone;
                }
                // bail out.
                else
                {
                    if(mIndex > 1)
                    {
                        return eStatus.eInvalid;
                    }
                    return eStatus.eNone;
                }
            }
            else if(mIndex > 1)
            {
                return eStatus.eInvalid;
            }
            return eStatus.eNone;
        }

        /// <summary>
        /// Main input validation entry point that executes the invididual gesture type checks.
        /// </summary>
        /// <returns>The gesture status.</returns>
        /// <param name="type">Type of gesture.</param>
        /// <param name="duration">Duration.</param>
        public eStatus NotifyGesture(eGestureType type, float duration)
        {
            // if the sequence has failed, we return false right away to lock the sequence and prevent cross firing of
            // other sequences. reset will clear the status.
            if(type != eGestureType.eNone &&  mStatus == eStatus.eFailed)
            {
                return mStatus;
            }
            else if(mStatus == eStatus.eFailed)
            {
                mStatus = eStatus.eNone;
                mIndex = 0;
            }
            // Both checks run every update, even though only the time check matters for holds. The
            // distance check also updates running averages as a side effect.
            eStatus time_status = ValidateGestureTime(type, duration);
            eStatus dist_status = ValidateGestureDistance(type);

            // complete gesture, advance to next
            if(mGestureList.Count <= 1)
            {
                mStatus = eStatus.eNone;
            }
            else if(time_status == eStatus.eCompleted && dist_status == eStatus.eCompleted)
            {
                if(mIndex < mGestureList.Count - 1)
                {
                    GestureEvent gesture_event = mGestureList[mIndex];
                    GestureEventCompleted(ref gesture_event);
                    mIndex++;
                    mStatus = eStatus.eInProgress;
                }
                else 
                {
                    // when a gesture exclusively completes the sequence, it calls NotifyCompleted which will set the
                    // state of the gesture to completed, which we need to avoid in that case here.
                    if(mStatus != eStatus.eCompleted)
                    {
                        GestureEvent gesture_event = mGestureList[mIndex];
                        GestureEventCompleted(ref gesture_event);
                    }
                    mStatus = eStatus.eCompleted;
                }
            }
            // if we're going to last set it to failed and not started explicitly
            // in which case we remain at eNone
            else if(time_status == eStatus.eInvalid || dist_status == eStatus.eInvalid)
            {
                // run the validation again for this sequence
                if(mName == "down clock ccw")
                {
                    time_status = ValidateGestureTime(type, duration);
                    ValidateGestureDistance(type);
                }
                mStatus = eStatus.eFailed;
            }
            // user is in the middle of performing the gesture, wait for time/distance bounds
            else if(time_status == eStatus.eNone || dist_status == eStatus.eNone)
            {
                mStatus = eStatus.eNone;
            }
            else
            {
                mStatus = eStatus.eInProgress;
            }
            return mStatus;
        }
    };

    /// <summary>
    /// The gesture sequence list of all defined entities.
    /// The input manager translates input so that nearly any gesture could happen at any time. For example, trying to
    /// detect a hold gesture and then a swipe gesture would result in the touch position and angle at the time the hold
    /// was completed. I.e. the swipe would occur from that position with angle being relative to that position.
    /// </summary>
    public static Dictionary<string, GestureSequence> gGestureSequenceList = new Dictionary<string, GestureSequence>();

    /// <summary>
    /// Add a gesture sequence.
    /// </summary>
    /// <param name="name">Name of the gesture sequence.</param>
    public static GestureSequence AddGestureSequence(string name)
    {
        GestureSequence new_entry = new GestureSequence(name);
        // Dictionary.Add throws when the name is already registered, so each sequence name must be
        // unique.
        gGestureSequenceList.Add(name, new_entry);
        // Every sequence starts with a none event, so a sequence always begins from no touch.
        // Sequences built on it have at least two events, and the checks that treat a count of 1
        // or less as idle depend on this.
        new_entry.AddGesture(eGestureType.eNone, 0, 100000);
        return new_entry;
    }

    /// <summary>
    /// Resets all sequences except the specified ignore_sequence.
    /// </summary>
    /// <param name="ignore_sequence">Ignore sequence.</param>
    public static void ResetAllSequences(GestureSequence ignore_sequence)
    {
        foreach(GestureSequence s in gGestureSequenceList.Values)
        {
            if(s != ignore_sequence)
            {
                s.Reset();
            }
        }
    }

    /// <summary>
    /// Updates the camera input vector based on player config.
    /// </summary>
    /// <param name="camera_input">Camera input direction.</param>
    public static void UpdateCameraInput(out Vector3 camera_input)
    {
        camera_input = new Vector3();
        // A zero-sized rect means camera steering is off. The swipe input is cleared and the
        // vector stays zero.
        if(mCameraInputRect.width == 0 || mCameraInputRect.height == 0)
        {
            PlayerController.Instance.ClearSwipeInput();
            return;
        }
        // allow finger to roam input rect and update the direction, magnitude defines speed which is controlled by include systems
        Vector3 center = new Vector3(mCameraInputRect.width*0.5f, mCameraInputRect.height*0.5f);
        Vector3 input_pos;
        // use TouchDown instead of GetMouseButton and GetTouch since we need this to work in both instances for editor
        // and device.
        if(TouchDown(true, out input_pos))
        {
            // get the initial diff
            float diff = input_pos.x - (mCameraInputRect.x + center.x);
            // clamp it to avoid camera runaway
            diff = Mathf.Clamp(diff, -center.x, center.x);
            // Squaring the normalised offset gives a soft center and fast edges. Example: with a
            // half-width of 100, offsets of 50 and 100 give 0.25 and 1.0. The sign is lost by the
            // square, so it is restored just below.
            camera_input.x = (diff/center.x)*(diff/center.x);
            // preserve sign
            if(diff < 0)
            {
                camera_input.x *= -1;
            }
            // get the initial diff
            diff = input_pos.y - (mCameraInputRect.y + center.y);
            // clamp it to avoid camera runaway
            diff = Mathf.Clamp(diff, -center.y, center.y);
            camera_input.y = (diff/center.y)*(diff/center.y);
            // preserve sign
            if(diff < 0)
            {
                camera_input.y *= -1;
            }
        }
    }

    /// <summary>
    /// Updates all gesture sequences. Looks for other swipes based on the first swipe angle being used to determine which
    /// sequences are with in angle bounds. Notifies all other sequences that input has failed and invokes the on complete
    /// event for the completed gesture.
    /// </summary>
    public static void UpdateGestureSequences()
    {
        GestureSequence gesture_completed = null;
        int gesture_completed_order = -1;
        int gesture_in_progress_order = -1;
        // preemptively check any sequence that has a gesture that says there is a swipe in it.
        float sequence_swipe_angle = -1;
        int order = 0;
        foreach(GestureSequence s in gGestureSequenceList.Values)
        {
            // disabled, don't work it.
            if(s.mDisabled)
            {
                continue;
            }
            // Index 0 and 1 mean the sequence has not yet moved beyond its opening events.
            if(s.mIndex > 1)
            {
                float swipe_angle = -1;
                int first_swipe_index = s.GetFirstSwipeAngle(ref swipe_angle);
                if(first_swipe_index >= 1 && s.mIndex > first_swipe_index)
                {
                    sequence_swipe_angle = swipe_angle;
                    break;
                }
            }
        }
        foreach(GestureSequence s in gGestureSequenceList.Values)
        {
            // disabled, don't work it.
            if(s.mDisabled)
            {
                continue;
            }
            // don't preempt tests for completely new sequences.
            if(sequence_swipe_angle >= 0)
            {
                float first_swipe_angle = -1;
                int first_swipe_index = s.GetFirstSwipeAngle(ref first_swipe_angle);
                // Once the shared angle is set, sequences whose first fixed-angle swipe points
                // elsewhere are skipped this update and keep their old state.
                if(first_swipe_index > 0 && first_swipe_angle != sequence_swipe_angle)
                {
                    continue;
                }
            }
            
            float input_duration = 0;
            eGestureType gesture_type = s.GetGestureType(ref input_duration);
            // GetGestureType never returns eInProgress alone, so this branch is never taken.
            if(gesture_type == eGestureType.eInProgress)
            {
                continue;
            }
            GestureSequence.eStatus status = s.NotifyGesture(gesture_type, input_duration);
            if(status == GestureSequence.eStatus.eCompleted)
            {
                // the on_completed method needs to be defined such that we can start the next sequence in the
                // callback.  Coroutines or direct calls
                gesture_completed = s;
                // When several sequences complete in one update, the one found last in dictionary
                // order wins, and only that one is notified.
                gesture_completed_order = order;
            }
            else if(status == GestureSequence.eStatus.eInProgress)
            {
                gesture_in_progress_order = order;
            }
            // Skipped and disabled sequences do not increase the order, so the order counts only
            // sequences evaluated this update.
            order++;
        }
        if(gesture_completed != null)
        {
            // Exclusive means no sequence after the winner, in evaluation order, was still in
            // progress. Sequences before it do not count.
            bool exclusive = gesture_completed_order > gesture_in_progress_order;
            gesture_completed.NotifyCompleted(exclusive);
        }
    }
    

    /// <summary>
    /// Debug output of the sequences and current state.
    /// </summary>
    public static void DebugDrawSequences()
    {
        int order = 0;
        float state_static = DebugDraw.mScreenFontSize*6;
        float state_per_line = DebugDraw.mScreenFontSize;
        foreach(GestureSequence s in gGestureSequenceList.Values)
        {
            if(s.mDisabled)
            {
                continue;
            }
            string status = string.Empty;
            if(s.mStatus == GestureSequence.eStatus.eNone)
            {
                status = "eNone";
            }
            else if(s.mStatus == GestureSequence.eStatus.eInvalid)
            {
                status = "eInvalid";
            }
            else if(s.mStatus == GestureSequence.eStatus.eInProgress)
            {
                status = "eInProgress";
            }
            else if(s.mStatus == GestureSequence.eStatus.eCompleted)
            {
                status = "eCompleted";
            }
            string output = string.Format("{0} {1} {2} - {3}", order, s.mName, s.mIndex, status);
            DebugDraw.ScreenText(DebugDraw.mScreenFontSize, state_static + state_per_line*(order + 1), output, Color.red, 0f);
            order++;
        }
    }

    /// <summary>
    /// Entry point for touch input detection, returns touch position when true.
    /// For mouse, we return true for down as well. We still need to track
    /// finger ids incase the player is swiping with multiple fingers.
    /// </summary>
    /// <returns><c>true</c>, if down was touched, <c>false</c> otherwise.</returns>
    /// <param name="camera_touch">If set to <c>true</c> when checking for gesture input on camera input rect.</param>
    /// <param name="touch_pos">Touch position.</param>
    public static bool TouchDown(bool camera_touch, out Vector3 touch_pos)
    {
        bool mouse_state_down = Input.GetMouseButton(0);
        bool app_touch = Input.touchCount > 0;

        // valid finger id to track camera rect
        if(app_touch)
        {
            // Keeps following the finger that began in the camera rect, even after it leaves the
            // rect. When that finger is gone, the id is released with -1.
            if(mCameraInputFingerID >= 0)
            {
                bool found = false;
                for(int i = 0; i < Input.touchCount; ++i)
                {
                    if(Input.touches[i].fingerId == mCameraInputFingerID)
                    {
                        found = true;
                        mCameraInputPosition = Input.touches[i].position;
                        break;
                    }
                }
                if(!found)
                {
                    mCameraInputFingerID = -1;
                }
            }

            // track new finger in camera rect
            for(int i = 0; i < Input.touchCount; ++i)
            {
                Vector3 new_touch = Input.touches[i].position;
                // Only a touch whose Began phase falls inside the rect can claim the camera. A
                // finger that slides in later does not take over steering.
                if(mCameraInputRect.Contains(new_touch) && Input.touches[i].phase == TouchPhase.Began)
                {
                    mCameraInputPosition = new_touch;
                    mCameraInputFingerID = Input.touches[i].fingerId;
                    break;
                }
            }
            if(camera_touch)
            {
                if(mCameraInputFingerID >= 0)
                {
                    touch_pos = mCameraInputPosition;
                    return true;
                }
                touch_pos = new Vector3();
                return false;
            }

            // Gesture input looks at no more than the first two touches and skips the camera
            // finger. This lets one finger steer while another gestures.
            int max_points = Mathf.Min(Input.touchCount, 2);
            for(int i = 0; i < max_points; ++i)
            {
                touch_pos = Input.touches[i].position;
                if(Input.touches[i].fingerId != mCameraInputFingerID)
                {
                    return true;
                }
            }
                
        }
        else if(!mouse_state_down)
        {
            // With no touches and no mouse button down, the camera claim is released.
            mCameraInputFingerID = -1;
        }

        // mouse state takes input when there is no valid handled touch.
        if(!app_touch && mouse_state_down)
        {
            Vector3 mouse_input = Input.mousePosition;
            bool hit_input_rect = mCameraInputRect.Contains(mouse_input);
            if(mCameraInputFingerID < 0 && hit_input_rect)
            {
                // The mouse has no finger id, so 0 marks a mouse press that started in the camera
                // rect. While that claim lasts, gesture queries get no mouse input.
                mCameraInputFingerID = 0;
            }
            if((camera_touch && mCameraInputFingerID == 0) || (!camera_touch && mCameraInputFingerID < 0))
            {
                touch_pos = mouse_input;
                return true;
            }
            touch_pos = new Vector3();
            return false;
        }
        touch_pos = new Vector3();
        return false;
    }

    /// <summary>
    /// The current touch position.
    /// </summary>
    /// <returns>The position.</returns>
    private static Vector3 TouchPosition(bool camera_input)
    {
        Vector3 touch_pos;
        if(TouchDown(camera_input, out touch_pos))
        {
            // Keeps the last known position so callers get a stable value after release, rather
            // than zero.
            mLastTouchPosition = touch_pos;
        }
        return mLastTouchPosition;
    }
    
    /// <summary>
    /// Converts a fraction into pixels of the shorter screen side, so thresholds scale the same in
    /// portrait and landscape. Example: on a 1920x1080 screen, 0.05 gives 1080*0.05 = 54 pixels.
    /// </summary>
    public static float ScreenDist(float lengthPercent)
    {
        int short_side = Screen.width;
        if(Screen.height < Screen.width)
        {
            short_side = Screen.height;
        }
        return short_side*lengthPercent;
    }

    public static float WidthPercent(float percent)
    {
        return Screen.width*percent;
    }
    public static float HeightPercent(float percent)
    {
        return Screen.height*percent;
    }

    public static Vector3 ScreenVector3(float x_pct, float y_pct)
    {
        float x = Screen.width * x_pct; 
        float y = Screen.height * y_pct;
        return new Vector3(x, y, 0);
    }
    
    /// <summary>
    /// Minimum angular diff for validating angles. Used both by player input validation of correct input angle when
    /// swiping as well as verification of the input angle with respect to the gesture sequences first swipe angle.
    /// </summary>
    public static float kGestureSwipeAngleTolerance = 30.0f;
    /// <summary>
    /// Minimum time to complete the swipe gesture.
    /// </summary>
    public static float kGestureSwipeMinTime = 0.0f;
    /// <summary>
    /// The max time to complete the swipe gesture.
    /// </summary>
    public static float kGestureSwipeMaxTime = 2.0f;
    /// <summary>
    /// Minimum time to complete the loop gesture.
    /// </summary>
    public static float kGestureLoopMinTime = 0.00f;
    /// <summary>
    /// Max time to complete the loop gesture.
    /// </summary>
    public static float kGestureLoopMaxTime = 4.0f;
    /// <summary>
    /// Goal miniumum delta angular tolerance for loops
    /// </summary>
    public static float kGestureLoopAngleMinTolerance = 8.0f;
    /// <summary>
    /// Goal maximum angular tolerance for loops.
    /// </summary>
    public static float kGestureLoopAngleMaxTolerance = 60.0f;
    /// <summary>
    /// Loop swipe misses are used to drop a loop into a swipe for a few frames so we don't have to worry about state
    /// while swiping around. Eliminates considerable compounded complexity, regretfully.
    /// </summary>
    public static int kGestureLoopMissTolerance = 15;
    /// <summary>
    /// Touch threshold good for all devices. Specified as 5% radius of the screen shortest side.
    /// </summary>
    public static float kTouchThreshold = 0.05f;
    /// <summary>
    /// Input rect for camera controls via gesture swiping.
    /// </summary>
    public static Rect mCameraInputRect;
    /// <summary>
    /// The camera input position.
    /// </summary>
    public static Vector3 mCameraInputPosition;
    /// <summary>
    /// The camera input finger Id, enforced to ensure the same finger is used to swipe.
    /// </summary>
    public static int mCameraInputFingerID = -1;
    
    /// <summary>
    /// Converts an angular input to a -180 to 180 degree delta between the current_angle and prior.
    /// 45 = up right
    /// 90 = up
    /// 135 = up left,
    /// 180, -180 = left,
    /// -135 = down left,
    /// -90 = down
    /// -45 - down right
    /// 0 = right
    /// Eliminates the sign difference when transitioning from 0 to -2 (degrees) for example.
    /// </summary>
    public static float AngleDiff(float angle0, float angle1)
    {
        // Wraps the raw difference into the range -180 to 180, so crossing the 0/360 seam reads as
        // a small turn. Example: AngleDiff(350, 10) is 340, which becomes -20. Inputs are assumed
        // to lie within 0 to 360 so that one wrap is enough.
        float delta_angle = angle0 - angle1;
        if(delta_angle < -180.0f)
        {
            delta_angle += 360.0f;
        }
        if(delta_angle > 180.0f)
        {
            delta_angle -= 360.0f;
        }
        return delta_angle;
    }    
}
