/*
 * Sets up the lightning storm demo, the downward counterpart of the fire charge demos: it starts
 * high, at height 0.8, swipes down at 270 to charge, draws two loops and then swipes to a target.
 * The left and right sequences start at x 0.6 and 0.4 and draw the loops in opposite order.
 * InitializeLeftRight passes both sides' start and end points, with the target swipe index, to
 * InitializeDown.
 */
using UnityEngine;

  public class Tutorial_LightningStorm : TutorialDemo {
    public Tutorial_LightningStorm(string name) : base(name) {
      mLeftSequence = new SequenceDemo(mName);
      Vector3 start_pos = InputManager.ScreenVector3(0.6f, 0.8f);
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 0.5f, "Swipe down to charge");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270, InputManager.HeightPercent(0.2f), 0.75f, "Swipe down to charge");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Double-loop to power");
      // The left side draws counter-clockwise at 0, then clockwise at 180, the reverse of
      // FireMeteor's left side.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 0, InputManager.HeightPercent(0.15f), 1.5f, "Double-loop to power");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopClockwise, Vector3.zero, 180, InputManager.HeightPercent(0.15f), 1.5f, "Double-loop to power");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe to target");
      mLeftSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1.0f, "Release");
      mRightSequence = new SequenceDemo(mName);
      start_pos = InputManager.ScreenVector3(0.4f, 0.8f);
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 0.5f, "Swipe down to charge");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270, InputManager.HeightPercent(0.2f), 0.75f, "Swipe down to charge");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Double-loop to power");
      // The right side swaps the loop order: clockwise at 180 first, then counter-clockwise at 0.
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopClockwise, Vector3.zero, 180, InputManager.HeightPercent(0.15f), 1.5f, "Double-loop to power");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 0, InputManager.HeightPercent(0.15f), 1.5f, "Double-loop to power");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe to target");
      mRightSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1.0f, "Release");
    }

    public override void InitializeLeftRight() {
      // Both sides start at (0.6, 0.6), above the end height of 0.5, and end 0.2 to the left or
      // right, at x 0.4 or 0.8.
      Vector3 left_start_pos = InputManager.ScreenVector3(0.6f, 0.6f);
      Vector3 left_end_pos = InputManager.ScreenVector3(0.4f, 0.5f);
      Vector3 right_start_pos = InputManager.ScreenVector3(0.6f, 0.6f);
      Vector3 right_end_pos = InputManager.ScreenVector3(0.8f, 0.5f);
      // Event 6 is the swipe to the target, after the double loop.
      InitializeDown(6, left_start_pos, left_end_pos, right_start_pos, right_end_pos);
    }
  }
