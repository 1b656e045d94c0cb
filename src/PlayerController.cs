/*
 * Keeps a single lazily created controller that registers a fixed set of touch gesture sequences
 * with InputManager, turns per-frame camera input into horizontal and vertical swipe values, and
 * shows the last completed gesture as a button. Call Initialize first: it builds the instance (and
 * with it every sequence) once, and resets all sequences on every call. After that the owner calls
 * FrameUpdate each frame. FrameUpdate advances the gestures, then reads camera input, and the
 * getters hand those values out, decaying them on every read. While SplashObject.mDebugEnabled is
 * set, keyboard hotkeys also change the time scale and act on the nearest live target to the
 * camera.
 */
using UnityEngine;
using System;

public class PlayerController
{
    /// <summary>
    /// Stays null until Initialize runs, so any use of Instance before then dereferences null.
    /// </summary>
    public static PlayerController Instance = null;
    
    /// <summary>
    /// Private so that Initialize is the only way to build the controller, which means the
    /// sequences below are registered once, when the first instance is made.
    /// </summary>
    private PlayerController()
    {
        // private ctor

        CreateInputSequences();
    }
    
    /// <summary>
    /// An empty string means there is nothing to show. OnGUI draws a button while this is non-empty
    /// and clears it when the button is clicked.
    /// </summary>
    public static string gGestureCompleted = "";        // the last gesture completed
    
    /// <summary>
    /// Safe to call repeatedly: only the first call creates the instance, but every call resets the
    /// gesture sequences.
    /// </summary>
    public static void Initialize()
    {
        if (Instance == null)
        {
            Instance = new PlayerController();
        }

        // Runs even when the instance already exists, so calling Initialize again discards any
        // partly matched gesture.
        InputManager.ResetAllSequences( null );
    }

    /// <summary>
    /// Reading is destructive. The stored value is returned and then scaled by 0.9, so a swipe
    /// stored as 5.0 reads as 5.0, then 4.5, then 4.05. A second reader in the same frame therefore
    /// sees a smaller value.
    /// </summary>
    public float GetHorizontal()
    {
        float value = mSwipeHDirection;
        mSwipeHDirection *= 0.9f;
        return value;
    }

    /// <summary>
    /// Same decay-on-read rule as GetHorizontal, applied to the vertical swipe value.
    /// </summary>
    public float GetVertical()
    {
        float value = mSwipeVDirection;
        mSwipeVDirection *= 0.9f;
        return value;
    }

    /// <summary>
    /// Zeroes both swipe values at once instead of letting them fade out through repeated reads.
    /// </summary>
    public void ClearSwipeInput()
    {
        mSwipeHDirection    = 0.0f;
        mSwipeVDirection    = 0.0f;
    }

    /// <summary>
    /// One-shot flag: the value is returned and then cleared, so a true result reaches only the
    /// first caller.
    /// </summary>
    public bool GetJump()
    {
        bool value      = mControlJump;
        mControlJump    = false;
        return value;
    }

    /// <summary>
    /// The name of the gesture sequence in progress past its first swipe, judged as
    /// InputManager.UpdateGestureSequences does, and its input position. With none, an empty
    /// string (never null, since the caller uses it as a dictionary key) and Vector3.zero.
    /// </summary>
    public string GetSequenceInProgress( out Vector3 screen_pos )
    {
        // Returns the first match in the collection's enumeration order, so when several sequences
        // qualify only one name comes back.
        foreach ( InputManager.GestureSequence s in InputManager.gGestureSequenceList.Values )
        {
            // Disabled sequences are skipped, as are those still at index 0 or 1.
            if ( s.mDisabled || s.mIndex <= 1 ) continue;

            // Starts at -1 and is passed by ref to GetFirstSwipeAngle. Only the returned index is
            // used here.
            float swipe_angle = -1;
            int first_swipe_index = s.GetFirstSwipeAngle( ref swipe_angle );
            // A returned index below 1 rejects the sequence. Otherwise the sequence counts only
            // once its current index has moved beyond that swipe step.
            if ( first_swipe_index >= 1 && s.mIndex > first_swipe_index )
            {
                screen_pos = s.GetInputPosition();
                return s.mName;
            }
        }

        screen_pos = Vector3.zero;
        return string.Empty;
    }

    void Start()
    {
    }

    /// <summary>
    /// Names that were never registered are ignored silently. The enabled flag is stored inverted
    /// as mDisabled, and the callback replaces any earlier one on every call, including calls that
    /// disable the sequence.
    /// </summary>
    public void EnableInputSequence( string name, bool enabled, InputManager.OnCompleteDelegate callback )
    {
        if ( InputManager.gGestureSequenceList.ContainsKey( name ) == false ) return;

        InputManager.gGestureSequenceList[name].mDisabled   = enabled == false;
        InputManager.gGestureSequenceList[name].mOnComplete = callback;
    }

    /// <summary>
    /// Sets the camera input rectangle near the top-left or top-right of the screen, depending on
    /// the player profile. The name is exposed to script through the ScriptFunction attribute.
    /// </summary>
    [ScriptFunction("DrawCameraRect")]
    public static void DrawCameraRect()
    {
        // Aspect ratio, used to stretch the vertical terms. For example, 1920x1080 gives about
        // 1.78, so the vertical offset becomes 0.089 and the height 0.267 before ScreenVector3
        // converts them.
        float screenMod = ((float)Screen.width / (float)Screen.height);

        bool leftSystem = ProfileManager.PlayerProfile.GetCameraLeftEnabled();

        // The left-hand setting places the corner at 0.05 across and the other setting at 0.8; the
        // vertical offset is the same in both cases.
        Vector3 v0 = InputManager.ScreenVector3( leftSystem == true ? 0.05f : 0.8f, 0.05f*screenMod );
        Vector3 v1 = InputManager.ScreenVector3( 0.15f, 0.15f*screenMod );

        // v1 is used as width and height, not as a second corner, because Rect takes (x, y, width,
        // height).
        InputManager.mCameraInputRect = new Rect( v0.x, v0.y, v1.x, v1.y );
    }

    /// <summary>
    /// Replaces the camera input rectangle with an empty one at the origin.
    /// </summary>
    public static void DisableCameraRect()
    {
        InputManager.mCameraInputRect   = new Rect( 0, 0, 0, 0 );
    }

    /// <summary>
    /// Each block registers one named sequence by adding its steps in the order they must be
    /// matched. Every sequence ends with AddNone(0.1f).
    /// </summary>
    void CreateInputSequences()
    {
        {
            // Pattern shared by the single-direction gestures: a short hold, a swipe at the angle
            // that matches the name (270 here, 180 for left, 0 for right, 90 for up), a
            // transition, a final swipe with no angle, then none.
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "down" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 270.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            // Two directed swipes, each followed by a transition, come before the final swipe with
            // no angle.
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "down up" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 270.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 1.5f, 90.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            // After the opening hold and swipe, a loop step stands in for the second directed
            // swipe.
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "down clock" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 270.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "down ccw" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 270.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            // This sequence and the other two-loop, "right ccw" and "left clock" sequences start
            // directly with the swipe and have no leading hold.
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "down clock ccw" );
            gs.AddSwipe( 0.075f, 1.5f, 270.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "down ccw clock" );
            gs.AddSwipe( 0.075f, 1.5f, 270.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "left" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 180.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "right" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 0.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "left right left" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 180.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 1.5f, 0.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "right left right" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 0.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 1.5f, 180.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "right ccw" );
            gs.AddSwipe( 0.075f, 1.5f, 0.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "left clock" );
            gs.AddSwipe( 0.075f, 1.5f, 180.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "left clock ccw" );
            gs.AddSwipe( 0.075f, 1.5f, 180.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "right ccw clock" );
            gs.AddSwipe( 0.075f, 1.5f, 0.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "up" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 90.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "up down" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 90.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 1.5f, 270.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "up clock" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.5f, 90.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "up ccw" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 1.0f, 90.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "up ccw clock" );
            gs.AddSwipe( 0.075f, 1.5f, 90.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "up clock ccw" );
            gs.AddSwipe( 0.075f, 1.5f, 90.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopClockwise( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddLoopCCW( 0.75f, 2.0f );
            gs.AddTransition( 0.5f );
            gs.AddSwipe( 0.075f, 2.0f );
            gs.AddNone( 0.1f );
        }

        {
            // The double-tap sequences are a hold, a gap, a second hold, then a single directed
            // swipe, with no transition step in between.
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "doubletap up" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddNone( 0.1f );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 2.0f, 90.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "doubletap down" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddNone( 0.1f );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 2.0f, 270.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "doubletap left" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddNone( 0.1f );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 2.0f, 180.0f );
            gs.AddNone( 0.1f );
        }

        {
            InputManager.GestureSequence gs = InputManager.AddGestureSequence( "doubletap right" );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddNone( 0.1f );
            gs.AddHold( 0.0f, 0.2f );
            gs.AddSwipe( 0.075f, 2.0f, 0.0f );
            gs.AddNone( 0.1f );
        }
    }

    /// <summary>
    /// Call once per frame. Hotkeys run before the gesture update, and the camera input is read
    /// after it.
    /// </summary>
    public void FrameUpdate()
    {
        if ( SplashObject.mDebugEnabled ) UpdateHotkeys();

        InputManager.UpdateGestureSequences();

        Vector3 vDir    = Vector3.zero;
        InputManager.UpdateCameraInput( out vDir );

        // Each axis is scaled by 10, so 0.3 becomes 3.0. It is overwritten only when that axis is
        // non-zero, so a still frame leaves the old value to keep fading through reads.
        if ( vDir.x != 0.0f ) mSwipeHDirection   = vDir.x * 10.0f;
        if ( vDir.y != 0.0f ) mSwipeVDirection   = vDir.y * 10.0f;
    }

    /// <summary>
    /// PlayerController is not a MonoBehaviour, so this runs only when its owner forwards the call.
    /// </summary>
    public void OnGUI()
    {
        if ( gGestureCompleted != "" )
        {
            GUI.skin.button.fontSize    = DebugDraw.mScreenFontSize;

            // The button is a square of 0.6 in ScreenDist units, centred on the screen and
            // labelled with the gesture name.
            float w = InputManager.ScreenDist( 0.6f );
            float h = InputManager.ScreenDist( 0.6f );

            if ( GUI.Button( new Rect( (Screen.width/2) - (w/2), (Screen.height/2) - (h/2), w, h ), gGestureCompleted ) )
            {
                gGestureCompleted   = "";
                // Clicking hides the button and restarts gMoveVertical at 0.75.
                gMoveVertical       = 0.75f;
            }
        } 

        // Grows by 2% on every call, whether or not the button is shown. From 0.75 it passes 1.0
        // after 15 calls (0.75 × 1.02^15 ≈ 1.01), and it stays 0 if it starts at 0.
        gMoveVertical *= 1.02f;
    }

    /// <summary>
    /// Returns the nearest target that is not dead, or null if there is none.
    /// </summary>
    SceneObject GetCameraTarget()
    {
        SceneObject targetObject = null;
        Camera cam      = GameManager.Instance.GetActiveCamera();
        Vector3 vCenter = GameManager.Instance.GetCameraTerrainPosition();
        // Distances are measured from the camera transform's position.
        vCenter         = cam.transform.position;

        // Compares squared distances against 225, which is 15 squared, so targets farther than 15
        // units are never chosen. Because the test is strictly less-than, the earlier target in
        // the list wins a tie.
        float dist      = 225.0f;
        foreach ( SceneObject pTarget in GameManager.Instance.mTargetList )
        {
            if ( pTarget.IsDead ) continue;

            float magnitude = (pTarget.mPosition - vCenter).sqrMagnitude;
            if ( magnitude < dist )
            {
                dist    = magnitude;
                targetObject    = pTarget;
            }
        }

        return targetObject;
    }                          

    /// <summary>
    /// Moves the owner transform of the nearest camera target onto the camera's position. Targets
    /// whose type derives from GameObjectCreature then get ResetPath.
    /// </summary>
    void SnapTargetToCamera()
    {
        SceneObject pTargetObject = GetCameraTarget();

        if ( pTargetObject != null )
        {
            Camera cam      = GameManager.Instance.GetActiveCamera();
            pTargetObject.mOwner.transform.position    = cam.transform.position;

            if ( pTargetObject.GetType().IsSubclassOf( typeof( GameObjectCreature ) ) )
            {
                ((GameObjectCreature)pTargetObject).ResetPath();    
            }
        } 
    }

    /// <summary>
    /// Flips mDisabled on the nearest camera target; nothing happens if there is none.
    /// </summary>
    void ToggleDisableCameraTarget()
    {
        SceneObject pTargetObject = GetCameraTarget();

        if ( pTargetObject != null )
        {
            pTargetObject.mDisabled = pTargetObject.mDisabled == false;
        }
    }

    /// <summary>
    /// Clears mDisabled first, then applies 10000 damage with element None to the nearest camera
    /// target.
    /// </summary>
    void KillCameraTarget()
    {
        SceneObject pTargetObject = GetCameraTarget();

        if ( pTargetObject != null )
        {
            pTargetObject.mDisabled     = false;
            GameManager.ApplyDamage( GameManager.eElementType.None, pTargetObject, 10000, false, false, false );
        }
    }

    /// <summary>
    /// Keypad 1 halves the time scale, and at or below 0.125 it drops to 0, so 1 goes to 0.5, 0.25,
    /// 0.125 and then 0. Keypad 3 doubles it with no upper limit, and from 0 it jumps to 0.125.
    /// Keypad 2 sets any value other than 1 back to 1, and sets 1 to 0.
    /// </summary>
    void UpdateHotkeys()
    {
        if ( Input.GetKeyDown( KeyCode.Keypad1 ) )
        {
            if ( Time.timeScale <= 0.125f )
            {
                Time.timeScale    = 0.0f;
            }
            else
            {
                Time.timeScale   *= 0.5f;
            }

            // Cancels the previous time readout before storing the new request id, so only one
            // readout is on screen at a time.
            DebugDraw.CancelRequest( mDebugTimeScaleID );
            mDebugTimeScaleID   = DebugDraw.ScreenText( InputManager.WidthPercent( 0.8f ), InputManager.HeightPercent( 0.9f ), String.Format("Time: {0:f2}", Time.timeScale), Color.grey, 5.0f );
        }

        if ( Input.GetKeyDown( KeyCode.Keypad3 ) )
        {
            if ( Time.timeScale == 0.0f )
            {
                Time.timeScale  = 0.125f;
            }
            else
            {
                Time.timeScale *= 2.0f;
            }

            DebugDraw.CancelRequest( mDebugTimeScaleID );
            mDebugTimeScaleID   = DebugDraw.ScreenText( InputManager.WidthPercent( 0.8f ), InputManager.HeightPercent( 0.9f ), String.Format("Time: {0:f2}", Time.timeScale), Color.grey, 5.0f );
        }

        if ( Input.GetKeyDown( KeyCode.Keypad2 ) )
        {
            if ( Time.timeScale != 1.0f )
            {
                Time.timeScale    = 1.0f;
            }
            else
            {
                Time.timeScale    = 0.0f;
            }

            DebugDraw.CancelRequest( mDebugTimeScaleID );
            mDebugTimeScaleID   = DebugDraw.ScreenText( InputManager.WidthPercent( 0.8f ), InputManager.HeightPercent( 0.9f ), String.Format("Time: {0:f2}", Time.timeScale), Color.grey, 5.0f );
        }

        // Keypad 4 to 6 act on the target GetCameraTarget returns, and do nothing when it returns
        // null.
        if ( Input.GetKeyDown( KeyCode.Keypad4 ) )
        {
            SnapTargetToCamera();
        }

        if ( Input.GetKeyDown( KeyCode.Keypad5 ) )
        {
            ToggleDisableCameraTarget();
        }

        if ( Input.GetKeyDown( KeyCode.Keypad6 ) )
        {
            KillCameraTarget();
        }

        if ( Input.GetKeyDown( KeyCode.Keypad7 ) )
        {
            GameManager.Instance.TogglePlayerInvulnerable();
        }

        if ( Input.GetKeyDown( KeyCode.Keypad9 ) )
        {
            GameManager.Instance.ResetAllCooldowns();
        }

        // The number-row keys 1 to 5 drive MainGameCamera debug and HUD toggles, and key 6 recasts
        // the last spell.
        if ( Input.GetKeyDown( KeyCode.Alpha1 ) )
        {
            MainGameCamera.ToggleDebugCamera();
        }

        if ( Input.GetKeyDown( KeyCode.Alpha2 ) )
        {
            MainGameCamera.ToggleDebugCameraMovement();
        }

        if ( Input.GetKeyDown( KeyCode.Alpha3 ) )
        {
            MainGameCamera.DebugCameraAdjustHeight(  0.1f );
        }

        if ( Input.GetKeyDown( KeyCode.Alpha4 ) )
        {
            MainGameCamera.DebugCameraAdjustHeight( -0.1f );
        }

        if ( Input.GetKeyDown( KeyCode.Alpha5 ) )
        {
            MainGameCamera.ToggleHUD();
        }

        if ( Input.GetKeyDown( KeyCode.Alpha6 ) )
        {
            GameManager.Instance.RecastLastSpell();
        }
    }
    
    /// <summary>
    /// Scaled camera input written by FrameUpdate. It decays by 10% each time a getter reads it.
    /// </summary>
    private float mSwipeHDirection  = 0;
    private float mSwipeVDirection  = 0;

    private bool mControlJump       = false;
    
    /// <summary>
    /// Restarted at 0.75 when the gesture button is clicked, and multiplied by 1.02 on every OnGUI
    /// call.
    /// </summary>
    public static float gMoveVertical  = 0;
    
    /// <summary>
    /// -1 until the first time readout is shown. This value is passed to DebugDraw.CancelRequest on
    /// the first hotkey press.
    /// </summary>
    private int mDebugTimeScaleID       = -1;
}
