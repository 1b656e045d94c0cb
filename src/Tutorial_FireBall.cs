/*
 * Sets up the on-screen gesture demos for a group of spells, each a TutorialDemo subclass. Each
 * constructor fills mLeftSequence, and sometimes a separate mRightSequence, with timed demo
 * events. Each event gets a gesture type, a start position from ScreenVector3, an angle, a length
 * from HeightPercent, a duration and a caption. InitializeLeftRight then picks and places the
 * sequence to play: the charge-and-target spells pass start and end points, plus the index of
 * their swipe-to-target event, to InitializeUp, while the tap-and-swipe spells set mSequence
 * directly and move event 0 with SetStartPosition. Event order matters, because that index counts
 * positions in the list.
 */
using UnityEngine;

  /// <summary>
  /// FireBall is the shortest charge demo: hold, swipe up, short hold, swipe to target and a final
  /// hold, five events indexed 0 to 4.
  /// </summary>
  public class Tutorial_FireBall : TutorialDemo {
    public Tutorial_FireBall(string name) : base(name) {
      mLeftSequence = new SequenceDemo(mName);
      Vector3 start_pos = InputManager.ScreenVector3(0.6f, 0.2f);
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 0.5f, "Swipe up to charge");
      // Angle 90 goes with the "Swipe up" caption and the length is 0.2 of the screen height
      // through HeightPercent; Vector3.zero is passed where event 0 took its start point.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 90, InputManager.HeightPercent(0.2f), 0.75f, "Swipe up to charge");
      // A 0.05 hold separates the two gestures and brings in the next caption before the target
      // swipe.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe to target");
      // AddEventSwipeToTarget takes no angle or length, only a duration and a caption; counted
      // from 0, this is event 3.
      mLeftSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
      // This overload takes no position argument; the durations in the sequence add up to 0.5 +
      // 0.75 + 0.05 + 0.75 + 1.0 = 3.05.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1.0f, "Release");
      // No mirrored right-hand sequence is built here; mRightSequence is given the left events,
      // starting at (0.6, 0.2).
      mRightSequence = mLeftSequence;
    }

    /// <summary>
    /// Both sides start at (0.6, 0.4) and differ only in the end point: x moves 0.2 left to 0.4 or
    /// 0.2 right to 0.8, both at height 0.5.
    /// </summary>
    public override void InitializeLeftRight() {
      Vector3 left_start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      Vector3 left_end_pos = InputManager.ScreenVector3(0.4f, 0.5f);
      Vector3 right_start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      Vector3 right_end_pos = InputManager.ScreenVector3(0.8f, 0.5f);
      // The index of the swipe to the target: 3 here, 5 for FireBolt and FireStorm, 6 for FireMeteor.
      InitializeUp(3, left_start_pos, left_end_pos, right_start_pos, right_end_pos);
    }
  }

  /// <summary>
  /// FireBolt puts a swipe down between charge and target, which moves the target swipe from index
  /// 3 to 5.
  /// </summary>
  public class Tutorial_FireBolt : TutorialDemo {
    public Tutorial_FireBolt(string name) : base(name) {
      mLeftSequence = new SequenceDemo(mName);
      Vector3 start_pos = InputManager.ScreenVector3(0.6f, 0.2f);
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 0.5f, "Swipe up to charge");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 90, InputManager.HeightPercent(0.2f), 0.75f, "Swipe up to charge");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe down to power");
      // Angle 270 goes with the "Swipe down" caption, opposite the 90 of the charge swipe, and
      // uses the same 0.2-height length.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270, InputManager.HeightPercent(0.2f), 0.75f, "Swipe down to power");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe to target");
      mLeftSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1.0f, "Release");
      mRightSequence = mLeftSequence;
    }

    public override void InitializeLeftRight() {
      Vector3 left_start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      Vector3 left_end_pos = InputManager.ScreenVector3(0.4f, 0.5f);
      Vector3 right_start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      Vector3 right_end_pos = InputManager.ScreenVector3(0.8f, 0.5f);
      // Index 5 counts hold, swipe up, hold, swipe down and hold before the target swipe.
      InitializeUp(5, left_start_pos, left_end_pos, right_start_pos, right_end_pos);
    }
  }

  /// <summary>
  /// FireStorm builds two separate sequences, and the only difference between them is the start x:
  /// 0.6 on the left and 0.4 on the right.
  /// </summary>
  public class Tutorial_FireStorm : TutorialDemo {
    public Tutorial_FireStorm(string name) : base(name) {
      mLeftSequence = new SequenceDemo(mName);
      Vector3 start_pos = InputManager.ScreenVector3(0.6f, 0.2f);
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 0.5f, "Swipe up to charge");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 90, InputManager.HeightPercent(0.2f), 0.75f, "Swipe up to charge");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Loop to power");
      // A counter-clockwise loop 0.15 of the screen height across, lasting 1.5, twice a swipe's
      // 0.75; 270 is its angle argument.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 270, InputManager.HeightPercent(0.15f), 1.5f, "Loop to power");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe to target");
      mLeftSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1.0f, "Release");
      // Unlike FireBall, the right side gets its own new sequence instead of being assigned the
      // left one.
      mRightSequence = new SequenceDemo(mName);
      start_pos = InputManager.ScreenVector3(0.4f, 0.2f);
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 0.5f, "Swipe up to charge");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 90, InputManager.HeightPercent(0.2f), 0.75f, "Swipe up to charge");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Loop to power");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 270, InputManager.HeightPercent(0.15f), 1.5f, "Loop to power");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe to target");
      mRightSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1.0f, "Release");
    }

    public override void InitializeLeftRight() {
      Vector3 left_start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      Vector3 left_end_pos = InputManager.ScreenVector3(0.4f, 0.5f);
      Vector3 right_start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      Vector3 right_end_pos = InputManager.ScreenVector3(0.8f, 0.5f);
      // Index 5 here too, because the single loop takes the place of FireBolt's swipe down.
      InitializeUp(5, left_start_pos, left_end_pos, right_start_pos, right_end_pos);
    }
  }

  /// <summary>
  /// FireMeteor adds a second loop, so its target swipe sits at index 6 and its events run from 0
  /// to 7.
  /// </summary>
  public class Tutorial_FireMeteor : TutorialDemo {
    public Tutorial_FireMeteor(string name) : base(name) {
      mLeftSequence = new SequenceDemo(mName);
      Vector3 start_pos = InputManager.ScreenVector3(0.6f, 0.2f);
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 0.5f, "Swipe up to charge");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 90, InputManager.HeightPercent(0.2f), 0.75f, "Swipe up to charge");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Double-Loop to power");
      // The left side draws clockwise at angle 0, then counter-clockwise at 180.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopClockwise, Vector3.zero, 0, InputManager.HeightPercent(0.15f), 1.5f, "Double-loop to power");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 180, InputManager.HeightPercent(0.15f), 1.5f, "Double-loop to power");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe to target");
      mLeftSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1.0f, "Release");
      mRightSequence = new SequenceDemo(mName);
      start_pos = InputManager.ScreenVector3(0.4f, 0.2f);
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 0.5f, "Swipe up to charge");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 90, InputManager.HeightPercent(0.2f), 0.75f, "Swipe up to charge");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Double-Loop to power");
      // The right side reverses that order: counter-clockwise at 180 first, then clockwise at 0.
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopCCW, Vector3.zero, 180, InputManager.HeightPercent(0.15f), 1.5f, "Double-Loop to power");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eLoopClockwise, Vector3.zero, 0, InputManager.HeightPercent(0.15f), 1.5f, "Double-Loop to power");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, Vector3.zero, 0, 0, 0.05f, "Swipe to target");
      mRightSequence.AddEventSwipeToTarget(0.75f, "Swipe to target");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1.0f, "Release");
    }

    public override void InitializeLeftRight() {
      Vector3 left_start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      Vector3 left_end_pos = InputManager.ScreenVector3(0.4f, 0.5f);
      Vector3 right_start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      Vector3 right_end_pos = InputManager.ScreenVector3(0.8f, 0.5f);
      // Six counts hold, swipe, hold, two loops and hold before the target swipe.
      InitializeUp(6, left_start_pos, left_end_pos, right_start_pos, right_end_pos);
    }
  }

  /// <summary>
  /// Haste has a single sequence with no target swipe, and its InitializeLeftRight does not call
  /// InitializeUp.
  /// </summary>
  public class Tutorial_Haste : TutorialDemo {
    public Tutorial_Haste(string name) : base(name) {
      mLeftSequence = new SequenceDemo(mName);
      Vector3 start_pos = InputManager.ScreenVector3(0.4f, 0.5f);
      // A 1.5 hold goes with the double-tap caption; the next hold stays at the same point for 1
      // while showing the swipe caption.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 1.5f, "Double-tap");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 1f, "Swipe right");
      // Angle 0 goes with the "Swipe right" caption.
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 0, InputManager.HeightPercent(0.2f), 0.75f, "Swipe right");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1f, "Release");
      mRightSequence = mLeftSequence;
    }

    public override void InitializeLeftRight() {
      // Always plays the left sequence and sets event 0 to (0.4, 0.5), the same point the
      // constructor gave it.
      mSequence = mLeftSequence;
      mSequence.SetStartPosition(0, InputManager.ScreenVector3(0.4f, 0.5f));
    }
  }

  public class Tutorial_Projection : TutorialDemo {
    public Tutorial_Projection(string name) : base(name) {
      mLeftSequence = new SequenceDemo(mName);
      // The left side starts at x 0.4 and the right at 0.6; both swipe down at 270.
      Vector3 start_pos = InputManager.ScreenVector3(0.4f, 0.4f);
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 1.5f, "Double-tap");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 1f, "Swipe down to location");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270, InputManager.HeightPercent(0.2f), 0.75f, "Swipe down to location");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1f, "Release");
      mRightSequence = new SequenceDemo(mName);
      start_pos = InputManager.ScreenVector3(0.6f, 0.4f);
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 1.5f, "Double-tap");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 1f, "Swipe down to location");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 270, InputManager.HeightPercent(0.2f), 0.75f, "Swipe down to location");
      mRightSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1f, "Release");
    }

    public override void InitializeLeftRight() {
      // Random.Range with integer arguments leaves out the upper bound, so it gives 0 to 99;
      // values 0 to 49 pick left, which is 50 of the 100 values, an even chance.
      if (Random.Range(0, 100) < 50) {
        mSequence = mLeftSequence;
        // Event 0 is given the mStartPos already stored in the chosen sequence's own first event.
        mSequence.SetStartPosition(0, mLeftSequence.mEventList[0].mStartPos);
      } else {
        mSequence = mRightSequence;
        mSequence.SetStartPosition(0, mRightSequence.mEventList[0].mStartPos);
      }
    }
  }

  /// <summary>
  /// LastStand has the same shape as Haste, but it starts at x 0.5, height 0.4, and swipes up at
  /// 90.
  /// </summary>
  public class Tutorial_LastStand : TutorialDemo {
    public Tutorial_LastStand(string name) : base(name) {
      mLeftSequence = new SequenceDemo(mName);
      Vector3 start_pos = InputManager.ScreenVector3(0.5f, 0.4f);
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 1.5f, "Double-tap");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, start_pos, 0, 0, 1f, "Swipe up");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eSwipe, Vector3.zero, 90, InputManager.HeightPercent(0.2f), 0.75f, "Swipe up");
      mLeftSequence.AddDemoEvent(InputManager.eGestureType.eHold, 0, 0, 1f, "Release");
      mRightSequence = mLeftSequence;
    }

    public override void InitializeLeftRight() {
      // Always the left sequence; event 0 is set to (0.5, 0.4), the constructor's point.
      mSequence = mLeftSequence;
      mSequence.SetStartPosition(0, InputManager.ScreenVector3(0.5f, 0.4f));
    }
  }
