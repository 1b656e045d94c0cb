/*
 * Runs a gargoyle enemy that either fights on the ground or flies up to a perch to heal, driven by
 * its own state machine layered over the bird base class. FixedUpdate advances that state machine
 * each physics step. OnDamage starts flights: ice damage sends it to a perch, fire damage brings
 * it back down. InitializeTakeOff and InitializeLanding build the Bezier flights between ground
 * and perch points taken from the "GargoyleLeft" and "GargoyleRight" curves. All gargoyles share a
 * static list plus left and right path claims, so they can count how many are perched and avoid
 * landing on the same spot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectGargoyle : GameObjectBird
{
  /// <summary>
  /// Gargoyle-level states that sit on top of the base bird state; FixedUpdate sets the base mState
  /// to match each one. Count equals the number of real states and is not a state itself.
  /// </summary>
  public enum eGargoyleState
  {
    None        = 0,
    OnGround    = 1,
    TakeOff     = 2,
    Flying      = 3,
    Retreat     = 4,
    FlyToAttack = 5,

    Count       = 6,
  }

  public static float kDamageSpeedIncrease = 1.5f;
  public static float kDamageScalar        = 0.75f;
  public static float kMaxHideDuration     = 15.0f;
  public static float kMinAwakeTime        = 4.0f;
  public static float kBeginHidingTime     = 6.0f;

  public static float kWalkAcceleration = 0.15f;
  /// <summary>
  /// Incoming damage is multiplied by this before the base class applies it; for example, 100
  /// damage becomes 65.
  /// </summary>
  private const float kGargoyleDamageScalar = 0.65f;
  /// <summary>
  /// The fraction of MaxHealth regained per second while perched in Retreat; with MaxHealth 200
  /// that is 6 health per second.
  /// </summary>
  private const float kGargoyleHealScalar   = 0.03f;

  /// <summary>
  /// Multiplies the initial walk speed during flights, and is also used as the run-speed threshold.
  /// </summary>
  private const float kFlyingSpeedModifier  = 2.5f;

  /// <summary>
  /// Every gargoyle built while a level is active, shared by all instances; it is added to in the
  /// constructor and removed from in Destroy, and drives the retreat count and the perch occupancy
  /// tests.
  /// </summary>
  private static List<GameObjectGargoyle> mActiveGargoyleList = new List<GameObjectGargoyle>();

  public eGargoyleState mGargoyleState = eGargoyleState.None;
  /// <summary>
  /// The state entered when the current flight reaches its end; it is None when no flight is
  /// pending.
  /// </summary>
  private eGargoyleState mNextGargoyleState = eGargoyleState.None;
  public float mStateTimer = 0.0f;

  /// <summary>
  /// The walk speed captured at construction; flights scale it by kFlyingSpeedModifier and landing
  /// restores it.
  /// </summary>
  private float mInitialWalkSpeed = 0.0f;
  /// <summary>
  /// Vector3.zero means no landing is in progress; otherwise it holds the ground point this
  /// gargoyle is flying to, so others treat that point as taken.
  /// </summary>
  public Vector3 mLandingPosition = Vector3.zero;

  /// <summary>
  /// Which gargoyle last took off along each named curve; InitializeTakeOff uses these claims to
  /// pick a free side, and ReleasePerchClaim clears them.
  /// </summary>
  private static GameObjectGargoyle mGargoylePathLeft  = null;
  private static GameObjectGargoyle mGargoylePathRight = null;
  public override GameManager.eCreatureType CreatureType { get { return GameManager.eCreatureType.Gargoyle; } }

  //--------------------------------------------------------------
  public override bool HasGroundAttacks { get { return true; } }

  //-------------------------------------------------------------
  public override string GetAnimFly            { get { return( "fly"         ); } }
  public override string GetAnimDeathFall      { get { return( String.Empty  ); } }
  public override string GetAnimFalling        { get { return( String.Empty  ); } }
  public override string GetAnimFallHitGround  { get { return( String.Empty  ); } }
  public override string GetAnimSoar           { get { return( String.Empty  ); } }
  public override string GetAnimTakeOff        { get { return( "goToAir"     ); } }

  //-------------------------------------------------------------
  public override bool IsPlayingAnimDeathFall           { get { return( false ); } }
  public override bool IsPlayingAnimFalling             { get { return( false ); } }
  public override bool IsPlayingAnimFallHitGround       { get { return( false ); } }
  public override bool IsPlayingAnimSoar                { get { return( false ); } }
  public override bool IsPlayingAnimTakeOff             { get { return( mOwner.GetComponent<Animation>().IsPlaying( GetAnimTakeOff ) ); } }
  
  //-------------------------------------------------------------
  public override string GetAnimIdle           { get { return( mGargoyleState == eGargoyleState.OnGround ? "idleBreathe" : "fly" ); } }
  public override string GetAnimWalk           { get { return( mGargoyleState == eGargoyleState.OnGround ? "walk"        : "fly" ); } }
  public override string GetAnimRun            { get { return( mGargoyleState == eGargoyleState.OnGround ? "run"         : "fly" ); } }
  public override string GetAnimJump           { get { return( mGargoyleState == eGargoyleState.OnGround ? "jumpAttack"  : String.Empty ); } }
  public override string GetAnimTaunt          { get { return( mGargoyleState == eGargoyleState.OnGround ? "roar"        : String.Empty ); } }

  public override string GetAnimHit            
  { 
    get 
    { 
      // Picks a light or heavy hit clip with equal odds on each call; every state other than
      // OnGround gets an empty string.
      int val = UnityEngine.Random.Range ( 0, 100 );
      return( mGargoyleState == eGargoyleState.OnGround ? ( val < 50 ? "getHitLight" : "getHitHeavy" ) : String.Empty ); }
    }

  public override string GetAnimAttack         
  { 
    get 
    {
      // Rolls 0 to 99 and splits it into thirds; only OnGround returns a clip.
      int val = UnityEngine.Random.Range ( 0, 100 );
      if( mGargoyleState == eGargoyleState.OnGround )
      {
        if( val < 33 )
        {
          return( "attack1" );
        }
        else if( val < 66 )
        {
          return( "attack2" );
        }
        else
        {
          return( "attack2" );
        }
      }
      return( String.Empty ); 
    }
  }
  public override string GetAnimDeath          { get { return( "death" ); } }

  //-------------------------------------------------------------
  public override bool IsPlayingAnimIdle       { get { return( mOwner.GetComponent<Animation>().IsPlaying( "idleBreathe" ) || mOwner.GetComponent<Animation>().IsPlaying( "fly" ) ); } }
  public override bool IsPlayingAnimWalk       { get { return( mOwner.GetComponent<Animation>().IsPlaying( "walk" ) || mOwner.GetComponent<Animation>().IsPlaying( "fly" )); } }
  public override bool IsPlayingAnimRun        { get { return( mOwner.GetComponent<Animation>().IsPlaying( "run" ) ); } }
  public override bool IsPlayingAnimJump       { get { return( mOwner.GetComponent<Animation>().IsPlaying( "jumpAttack" ) ); } }
  public override bool IsPlayingAnimTaunt      { get { return( mOwner.GetComponent<Animation>().IsPlaying( "roar" ) ); } }
  public override bool IsPlayingAnimHit        { get { return( mOwner.GetComponent<Animation>().IsPlaying( "getHitLight" ) || mOwner.GetComponent<Animation>().IsPlaying( "getHitHeavy" )  ); } }
  public override bool IsPlayingAnimAttack     { get { return( mOwner.GetComponent<Animation>().IsPlaying( "attack1" ) || mOwner.GetComponent<Animation>().IsPlaying( "attack2" ) || mOwner.GetComponent<Animation>().IsPlaying( "attack3" ) ); } }
  public override bool IsPlayingAnimDeath      { get { return( mOwner.GetComponent<Animation>().IsPlaying( "death" ) ); } }

  //-------------------------------------------------------------
  public override AudioManager.eAudioID[] kAudioIdleList   { get { return( GameObjectGolem.mAudioIdleList   ); } }
  public override AudioManager.eAudioID[] kAudioTauntList  { get { return( GameObjectGolem.mAudioTauntList  ); } }
  public override AudioManager.eAudioID[] kAudioAttackList { get { return( GameObjectGolem.mAudioAttackList ); } }
  public override AudioManager.eAudioID[] kAudioHitList    { get { return( GameObjectGolem.mAudioHitList    ); } }
  public override AudioManager.eAudioID[] kAudioDeathList  { get { return( GameObjectGolem.mAudioDeathList  ); } }

  //------------------------------------------------------
  public static void LoadCreatureAudio()
  {
    // Loads the five golem lists plus the flap sound under the Gargoyle type, and only once per
    // creature type.
    if( !AudioManager.IsCreatureLoaded( GameManager.eCreatureType.Gargoyle ) )
    {
      List<AudioManager.eAudioID> list = new List<AudioManager.eAudioID>();

      list.AddRange( GameObjectGolem.mAudioIdleList );
      list.AddRange( GameObjectGolem.mAudioTauntList );
      list.AddRange( GameObjectGolem.mAudioAttackList );
      list.AddRange( GameObjectGolem.mAudioHitList );
      list.AddRange( GameObjectGolem.mAudioDeathList );
      list.Add( AudioManager.eAudioID.Monster_Flap );

      AudioManager.LoadCreatureAudio( GameManager.eCreatureType.Gargoyle, list );
    }
  }

  //-------------------------------------------------------------
  public override AudioManager.eAudioID  GetAudioFlap( out float min_vol, out float max_vol )
  {
    min_vol = 0.45f;
    max_vol = 0.65f;
    return( AudioManager.eAudioID.Monster_Flap );
  }

  public override float kNormalizedScale          { get { return( 0.5f ); } }

  public override Vector3 kNormalizedHitBox       { get { return( new Vector3( 1.25f, 1.40f, 1.0f ) ); } }

  /// <summary>
  /// 0.5 * 3.0 gives an animation speed of 1.5.
  /// </summary>
  public override float kAnimationDefaultSpeed    { get { return( kNormalizedScale * 3.0f ); } }

  public override float kRunSpeedThreshold        { get { return( kFlyingSpeedModifier ); } }
  public override bool  kAllowJumpAttack          { get { return( true ); } }

  public override float kTauntAfterDamage     { get { return( 0.0f                ); } }
  public override bool  kDisableRunPast       { get { return( true                ); } }
  /// <summary>
  /// Knockback is turned off while perched, taking off, flying or retreating, and allowed only on
  /// the ground.
  /// </summary>
  public override bool  kDisableKnockback     { get { return( mGargoyleState != eGargoyleState.OnGround ); } }
  public override float kMaxTilt              { get { return( 0.0f );  } }
  public override float kMaxGroundNormalTilt  { get { return( 0.0f ); } }
  public override bool  DeleteOnPathEnd       { get { return( false               ); } }

  public GameObjectGargoyle( GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent ) : base( owner, element_type, scale, attack_percent )
  {
    mElementType = GameManager.eElementType.Fire;
    mElementType = GameManager.eElementType.None;
    // Inside an active level, a new gargoyle joins the shared list and starts perched in Retreat
    // with a 1 to 2 second wake timer, facing the avatar horizontally; otherwise it starts
    // OnGround and stays out of the list.
    bool pending = false;
    if( GameManager.Instance.GameLevelIsActive( out pending ) )
    {
      mActiveGargoyleList.Add( this );
      mGargoyleState = eGargoyleState.Retreat;
      mStateTimer = UnityEngine.Random.Range( 1.0f, 2.0f );
      UIManager.HUDSetWorldHealthAlpha( mWorldHealthBar, 1.0f, 0.0f );

      Vector3 rot = MainGameCamera.AvatarGetPosition() - mOwner.transform.position;
      rot.y = 0.0f;
      rot.Normalize();

      mOwner.transform.rotation = Quaternion.LookRotation( rot );
    }
    else
    {
      mGargoyleState = eGargoyleState.OnGround;
    }
    
    mNextGargoyleState   = eGargoyleState.None;
    // Read after the base constructor runs, so it captures the walk speed that constructor set.
    mInitialWalkSpeed    = mWalkSpeed;
    mLandingPosition     = Vector3.zero;
  }

  //-------------------------------------------------------------
  // Returns the number of gargoyles that are retreating or about to retreat.
  private static int GetGaragoyleRetreatCount()
  {
    // Counts the gargoyles neither in Retreat nor heading to it, then subtracts that from the
    // total; with three active and one flying to its perch, the result is 3 - 2 = 1.
    if( mActiveGargoyleList == null || mActiveGargoyleList.Count == 0 )
    {
      return( 0 );
    }

    int count = 0;
    foreach( GameObjectGargoyle gargoyle in mActiveGargoyleList )
    {
      if( gargoyle.mGargoyleState != eGargoyleState.Retreat &&
          gargoyle.mNextGargoyleState != eGargoyleState.Retreat )
      {
        count++;
      }
    }

    return( mActiveGargoyleList.Count - count );
  }

  //-------------------------------------------------------------
  private static bool IsPositionOccupied( bool right, bool top )
  {
    // "top" tests the perch end of a curve (control point 3, where take-off flights finish);
    // otherwise it tests the ground end (point 0). Any gargoyle within 4 units, or landing within
    // 4 units, marks the spot occupied; a squared distance under 16 means a distance under 4.
    BezierPathManager.BezierPath path = ( right ? BezierPathManager.GetCurve( "GargoyleRight" ) : BezierPathManager.GetCurve( "GargoyleLeft" ) );
    Vector3 position = top ? path.mControlPoints[3] : path.mControlPoints[0];
    bool occupied = false;

    foreach( GameObjectGargoyle gargoyle in mActiveGargoyleList )
    {
      if( ( gargoyle.mOwner.transform.position - position ).sqrMagnitude < 16.0f )
      {
        occupied = true;
      }
      else if( gargoyle.mLandingPosition != Vector3.zero )
      {
        if( ( gargoyle.mLandingPosition - position ).sqrMagnitude < 16.0f )
        {
          occupied = true;
        }
      }
    }

    return( occupied );
  }

  //-------------------------------------------------------------
  public override void Destroy()
  {
    // Leaves the shared list and gives up any path claim before base teardown, so the counts and
    // claims held by other gargoyles stop including it.
    if( mActiveGargoyleList.Contains( this ) )
    {
      mActiveGargoyleList.Remove( this );
    }
    ReleasePerchClaim();
    base.Destroy();
  }

  private void ReleasePerchClaim()
  {
    if( mGargoylePathLeft == this )
    {
      mGargoylePathLeft = null;
    }
    else if( mGargoylePathRight == this )
    {
      mGargoylePathRight = null;
    }
  }

  //-------------------------------------------------------------
  public override void FixedUpdate()
  {
    // Briefing-room, dead and zero-health cases go straight to the base update and skip the
    // gargoyle state machine.
    if( mBriefingRoomState != BriefingRoomObject.eCreatureState.None ||
        mState == eBirdState.Dead ||
        Health <= 0.0f )
    {
      base.FixedUpdate();
      return;
    }

    UpdateAudioIdle();

    // The horizontal unit direction toward the avatar, used for facing in the Flying and Retreat
    // states.
    Vector3 rot = MainGameCamera.AvatarGetPosition() - mOwner.transform.position;
    rot.y = 0.0f;
    rot.Normalize();

    switch( mGargoyleState )
    {
      case eGargoyleState.OnGround:
      {
        mState = eBirdState.OnGround;

        BezierPathManager.BezierPath pathLeft  = BezierPathManager.GetCurve( "GargoyleLeft"  );
        BezierPathManager.BezierPath pathRight = BezierPathManager.GetCurve( "GargoyleRight" );

        Vector3 pointLeft  = pathLeft.mControlPoints[0];
        Vector3 pointRight = pathRight.mControlPoints[0];

        Vector3 avatarPos = MainGameCamera.AvatarGetPosition();

        Vector3 dir    = Vector3.zero;
        Vector3 dirCross = Vector3.zero;

        // When another gargoyle sits on the left perch (checked first) or else the right one, this
        // one steers to a point beside the avatar on that side, 90 degrees off the line from the
        // avatar to the curve's ground point.
        if( IsPositionOccupied(false, true) == true )
        {
          dir = pointLeft - avatarPos;
          dirCross = Vector3.Cross( dir, -Vector3.up );
        }
        else if( IsPositionOccupied( true, true ) == true )
        {
          dir = pointRight - avatarPos;
          dirCross = Vector3.Cross( dir, Vector3.up );
        }
        
        if( dirCross != Vector3.zero )
        {
          dir.y = 0.0f;
          dir.Normalize();

          dirCross.y = 0.0f;
          dirCross.Normalize();

          // check to see if we are roughly in the correct direction of the call...
          Vector3 toV = mOwner.transform.position - avatarPos;
          toV.y = 0.0f;
          toV.Normalize();

          // Only steers when this gargoyle is within 70 degrees of that line as seen from the
          // avatar (a dot product above about 0.342); otherwise normal movement resumes.
          if( Vector3.Dot( toV, dir ) > Mathf.Cos( Mathf.Deg2Rad * 70.0f ) )
          {
            // The side point lies three hitbox depths from the avatar and is snapped to the ground
            // before use.
            Vector3 manualPosition = avatarPos + ( dirCross * ( mHitBox.z * 3.0f ) );
            GameManager.GetGroundPosition( ref manualPosition );
            SetManualDestination( manualPosition );
          }
          else
          {
            ClearManualDestination();
          }
        }
        else
        {
          ClearManualDestination();
        }

        base.FixedUpdate();
        
        break;
      }
      case eGargoyleState.TakeOff:
      {
        mState = eBirdState.OnGround;

        // Holds take-off until attack, hit, taunt and "awakening" clips have finished, then starts
        // the take-off clip and moves on to Flying in the same step.
        if( !IsPlayingAnimAttack &&
            !IsPlayingAnimHit &&
            !IsPlayingAnimTaunt &&
            !mOwner.GetComponent<Animation>().IsPlaying( "awakening" ) )
        {
          PlayAnimation( GetAnimTakeOff );
          mGargoyleState = eGargoyleState.Flying;
        }
        break;
      }

      case eGargoyleState.Flying:
      {
        CancelJump();
        mState = eBirdState.InFlight;

        base.FixedUpdate();

        // The fraction of the flight completed, computed after the base update has advanced
        // mFlightPathElapsed.
        float tDelta = mFlightPathElapsed / mFlightPathDuration;

        if( tDelta <= 0.1f || 
            tDelta >  0.9f )
        {
          float delta = 1.0f;
          if( tDelta < 0.1f)
          {
            // Near the start, facing eases toward the avatar; at tDelta 0.05, delta is 1 - 0.5 =
            // 0.5, sin(pi/4) is about 0.707, so the new facing is about 71% avatar direction and
            // 29% current forward.
            delta = 1.0f - Mathf.Min( 1.0f, tDelta / 0.1f );
          }
          else
          {
            delta = Mathf.Min( tDelta - 0.9f, tDelta / 0.1f );
          }

          delta = Mathf.Max( 0.0f, Mathf.Min( 1.0f, Mathf.Sin( Mathf.PI * 0.5f * delta ) ) );
          Vector3 toV = ( ( delta ) * ( rot ) ) + ( ( 1.0f - delta ) * ( mOwner.transform.forward ) );
          mOwner.transform.rotation = Quaternion.LookRotation( toV );
        }

        // When the flight ends, the pending state takes over and the speed is restored. Clearing
        // mLandingPosition frees the reserved ground point for others. A timer of -1 means a
        // gargoyle that lands in Retreat will not count down while others are active.
        if( tDelta >= 1.0f )
        {
          mState = eBirdState.OnGround;
          mGargoyleState = mNextGargoyleState;
          mNextGargoyleState = eGargoyleState.None;
          mWalkSpeed = mInitialWalkSpeed;
          if( mGargoyleState == eGargoyleState.Retreat )
          {
            PlayAnimation( "goBackToSleep" );
          }
          mStateTimer = -1.0f;
          mLandingPosition = Vector3.zero;
          UpdateOrientToGround( true );
        }
        break;
      }


      case eGargoyleState.Retreat:
      {
        mOwner.transform.rotation = Quaternion.LookRotation( rot );

        if( !mOwner.GetComponent<Animation>().IsPlaying( "goBackToSleep" ) )
        {
          // Healing runs only once the "goBackToSleep" clip has finished, scaled by frame time.
          float heal = MaxHealth * kGargoyleHealScalar;
          AddHealth( heal * Time.deltaTime );

          // The wake timer ticks only while positive, or when this is the only active gargoyle;
          // otherwise only fire damage wakes it.
          if( mStateTimer > 0.0f || mActiveGargoyleList.Count == 1 )
          {
            mStateTimer = Mathf.Max( 0.0f, mStateTimer - Time.deltaTime );

	          if( mStateTimer <= 0.0f )
	          {
	            // Wakes when exactly two gargoyles are retreating or this one is alone; for
	            // example, two gargoyles spawned perched both wake once their 1 to 2 second timers
	            // run out.
	            if( GetGaragoyleRetreatCount() == 2 || mActiveGargoyleList.Count == 1 )
	            {
	              InitializeLanding();
	              PlayAnimation( "awakening" );
	              AudioManager.PlayEffect( GetAudioTaunt, 1.0f, false , true );
	              mGargoyleState = eGargoyleState.TakeOff;
	              mNextGargoyleState = eGargoyleState.OnGround;
	            }
	          }
          }
        }
        break;
      }
    }

    // Off the ground, the world health bar's value follows health, and its images are set to
    // fade 0.
    if( mGargoyleState != eGargoyleState.OnGround )
    {
      float health_percent = Health / MaxHealth;
      UIManager.HUDSetWorldHealthAlpha( mWorldHealthBar, health_percent, 0.0f );
      NotifyUpdatePosition( mOwner.transform.position );
    }
  }

  public override float OnDamage( GameManager.eElementType damage_type, float damage, bool no_sound = false, bool no_anim = false )
  {
    // The scalar is applied before the base call, so the value returned is whatever the base
    // reports for the reduced amount.
    damage *= kGargoyleDamageScalar;
    damage = base.OnDamage( damage_type, damage, no_sound, no_anim );

    // A gargoyle on the ground that takes positive ice damage flies off to retreat, but only when
    // more than one is active and none is already retreating, so at most one perches this way at a
    // time.
    bool retreatOthers = ( mActiveGargoyleList.Count > 1 && GetGaragoyleRetreatCount() == 0 );
    if( !IsDead && mGargoyleState == eGargoyleState.OnGround && retreatOthers && damage > 0.0f && damage_type == GameManager.eElementType.Ice )
    {
      InitializeTakeOff();
      mGargoyleState = eGargoyleState.TakeOff;
      mNextGargoyleState = eGargoyleState.Retreat;
    }

    // Positive fire damage while perched in Retreat sends it to land and rejoin the ground fight.
    if( !IsDead && mGargoyleState == eGargoyleState.Retreat && damage > 0.0f && damage_type == GameManager.eElementType.Fire )
    {
      InitializeLanding();
      PlayAnimation( "awakening" );
      mGargoyleState = eGargoyleState.TakeOff;
      mNextGargoyleState = eGargoyleState.OnGround;
    }

    return( damage );
  }

  public void InitializeTakeOff()
  {
    bool left = false;

    // With both sides unclaimed the side is a coin flip; otherwise left is used only when its
    // claim is free.
    if( mGargoylePathLeft == null && mGargoylePathRight == null )
    {
      left = UnityEngine.Random.Range( 0, 100 ) < 50;
      
    }
    else
    {
      left = ( mGargoylePathLeft == null );
    }

    BezierPathManager.BezierPath path;
    if( left )
    {
      path = BezierPathManager.GetCurve( "GargoyleLeft" );
      mGargoylePathLeft = this;
    }
    else
    {
      path = BezierPathManager.GetCurve( "GargoyleRight" );
      mGargoylePathRight = this;
    }

    // The flight starts at the current position and follows the curve's points 1 to 3, ending on
    // the perch point that IsPositionOccupied calls "top".
    List<Vector3> points = new List<Vector3>();
    points.Add( mOwner.transform.position );
    points.Add( path.mControlPoints[1] );
    points.Add( path.mControlPoints[2] );
    points.Add( path.mControlPoints[3] );

    mWalkSpeed = mInitialWalkSpeed * kFlyingSpeedModifier;

    mFlightPath = new BezierPathManager.BezierPath( points, false );
    // Flight time is path length over flying speed; a 20-unit path at an initial speed of 2 flies
    // at 5 and takes 4 seconds.
    mFlightPathDuration = mFlightPath.mLength / mWalkSpeed;
    mFlightPathElapsed = 0.0f;

    mFlightDirection = 1.0f;
  }

  public void InitializeLanding()
  {
    BezierPathManager.BezierPath pathLeft  = BezierPathManager.GetCurve( "GargoyleLeft"  );
    BezierPathManager.BezierPath pathRight = BezierPathManager.GetCurve( "GargoyleRight" );

    Vector3 pointLeft  = pathLeft.mControlPoints[0];
    Vector3 pointRight = pathRight.mControlPoints[0];

    // Landing treats a ground point as taken when any gargoyle is, or is landing, within 5 units
    // (a squared distance of 25), a wider radius than the 4 units in IsPositionOccupied.
    bool leftOccupied = false;
    foreach( GameObjectGargoyle gargoyle in mActiveGargoyleList )
    {
      if( ( gargoyle.mOwner.transform.position - pointLeft ).sqrMagnitude < 25.0f )
      {
        leftOccupied = true;
      }
      else if( gargoyle.mLandingPosition != Vector3.zero )
      {
        if( ( gargoyle.mLandingPosition - pointLeft ).sqrMagnitude < 25.0f )
        {
          leftOccupied = true;
        }
      }
    }

    bool rightOccupied = false;
    foreach( GameObjectGargoyle gargoyle in mActiveGargoyleList )
    {
      if( ( gargoyle.mOwner.transform.position - pointRight ).sqrMagnitude < 25.0f )
      {
        rightOccupied = true;
      }
      if( gargoyle.mLandingPosition != Vector3.zero )
      {
        if( ( gargoyle.mLandingPosition - pointRight ).sqrMagnitude < 25.0f )
        {
          rightOccupied = true;
        }
      }
    }
    
    BezierPathManager.BezierPath path;
    if( !leftOccupied && !rightOccupied )
    {
      path = ( UnityEngine.Random.Range( 0, 100 ) < 50 ? pathLeft : pathRight );
    }
    else
    {
      // If either point is taken, the left curve is used whenever it is free; otherwise the right
      // one is used.
      path = ( !leftOccupied ? pathLeft : pathRight );
    }

    List<Vector3> points = new List<Vector3>();
    points.Add( mOwner.transform.position );
    // The curve's points are used in reverse, so the flight runs from the current position back
    // down to ground point 0.
    points.Add( path.mControlPoints[2] );
    points.Add( path.mControlPoints[1] );
    points.Add( path.mControlPoints[0] );

    ReleasePerchClaim();

    // Reserves the chosen ground point until the flight completes in FixedUpdate.
    mLandingPosition = path.mControlPoints[0];

    mWalkSpeed = mInitialWalkSpeed * kFlyingSpeedModifier;

    mFlightPath = new BezierPathManager.BezierPath( points, false );
    mFlightPathDuration = mFlightPath.mLength / mWalkSpeed;
    mFlightPathElapsed = 0.0f;

    mFlightDirection = 1.0f;
  }
}
