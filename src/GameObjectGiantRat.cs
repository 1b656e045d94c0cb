/*
 * Describes a giant rat ground creature to the shared creature base class by supplying fixed
 * animation clip names, sound lists, scale, hitbox and movement limits. Run reuses the walk clip,
 * and hit and attack share the "idleBite" clip, so the matching IsPlaying checks report the same
 * clip for those pairs. LoadCreatureAudio collects the four sound lists and registers them with
 * AudioManager under the GiantRat type.
 */
using UnityEngine;

public class GameObjectGiantRat : GameObjectCreature
{ 
  public override GameManager.eCreatureType CreatureType { get { return( GameManager.eCreatureType.GiantRat ); } }

  public override string GetAnimIdle        { get { return( "idle"        ); } }
  public override string GetAnimWalk        { get { return( "walk"        ); } }
  /// <summary>
  /// Running plays the walk clip, so IsPlayingAnimRun is also true whenever the walk is playing.
  /// </summary>
  public override string GetAnimRun         { get { return( "walk"        ); } }
  public override string GetAnimJump        { get { return( "jumpBite"    ); } }
  public override string GetAnimTaunt       { get { return( "intimidate"  ); } }
  public override string GetAnimHit         { get { return( "idleBite"    ); } }
  public override string GetAnimAttack      { get { return( "idleBite"    ); } }
  public override string GetAnimDeath       { get { return( "death"       ); } }

  public override bool IsPlayingAnimIdle    { get { return( mOwner.GetComponent<Animation>().IsPlaying( "idle"        ) ); } }
  public override bool IsPlayingAnimWalk    { get { return( mOwner.GetComponent<Animation>().IsPlaying( "walk"        ) ); } }
  public override bool IsPlayingAnimRun     { get { return( mOwner.GetComponent<Animation>().IsPlaying( "walk"        ) ); } }
  public override bool IsPlayingAnimJump    { get { return( mOwner.GetComponent<Animation>().IsPlaying( "jumpBite"    ) ); } }
  public override bool IsPlayingAnimTaunt   { get { return( mOwner.GetComponent<Animation>().IsPlaying( "intimidate"  ) ); } }
  /// <summary>
  /// Hit and attack both check "idleBite", so each reports true while the other is playing.
  /// </summary>
  public override bool IsPlayingAnimHit     { get { return( mOwner.GetComponent<Animation>().IsPlaying( "idleBite"    ) ); } }
  public override bool IsPlayingAnimAttack  { get { return( mOwner.GetComponent<Animation>().IsPlaying( "idleBite"    ) ); } }
  public override bool IsPlayingAnimDeath   { get { return( mOwner.GetComponent<Animation>().IsPlaying( "death"       ) ); } }

  /// <summary>
  /// Sets the volume bounds through out parameters: 0.15 minimum and 1.0 maximum.
  /// </summary>
  public override void GetAudioVolumeRange( out float min, out float max ) { min = 0.15f; max = 1.0f; }

  public static AudioManager.eAudioID[] mAudioTauntList  = { AudioManager.eAudioID.Rat_Taunt  };
  public static AudioManager.eAudioID[] mAudioAttackList = { AudioManager.eAudioID.Rat_Attack1, AudioManager.eAudioID.Rat_Attack1  };
  public static AudioManager.eAudioID[] mAudioHitList    = { AudioManager.eAudioID.Rat_GetHit1, AudioManager.eAudioID.Rat_GetHit2  };
  public static AudioManager.eAudioID[] mAudioDeathList  = { AudioManager.eAudioID.Rat_Die1,    AudioManager.eAudioID.Rat_Die2     };

  public override AudioManager.eAudioID[] kAudioTauntList   { get{ return( mAudioTauntList  ); } }
  public override AudioManager.eAudioID[] kAudioAttackList  { get{ return( mAudioAttackList ); } }
  public override AudioManager.eAudioID[] kAudioHitList     { get{ return( mAudioHitList    ); } }
  public override AudioManager.eAudioID[] kAudioDeathList   { get{ return( mAudioDeathList  ); } }
  
  public static void LoadCreatureAudio()
  {
    // Builds the load list only the first time; later calls find the type already loaded and do
    // nothing.
    if( !AudioManager.IsCreatureLoaded( GameManager.eCreatureType.GiantRat ) )
    {
      System.Collections.Generic.List<AudioManager.eAudioID> list = new System.Collections.Generic.List<AudioManager.eAudioID>();

      list.AddRange( mAudioTauntList  );
      list.AddRange( mAudioAttackList );
      list.AddRange( mAudioHitList    );
      list.AddRange( mAudioDeathList  );
      
      AudioManager.LoadCreatureAudio( GameManager.eCreatureType.GiantRat, list );
    }
  }

  public override float kNormalizedScale      { get { return( 1.2f ); } }

  public override Vector3 kNormalizedHitBox   { get { return( new Vector3( 0.35f, 0.25f, 0.65f ) ); } }
  
  /// <summary>
  /// 1.2 * 0.75 gives a default animation speed of 0.9.
  /// </summary>
  public override float kAnimationDefaultSpeed  { get { return( kNormalizedScale * 0.75f ); } }

  public override float kRunSpeedThreshold    { get { return( 2.5f  ); } }
  /// <summary>
  /// Jump attacks are off, even though a jump clip name is supplied.
  /// </summary>
  public override bool  kAllowJumpAttack      { get { return( false ); } }
  public override float kMaxTilt              { get { return( 60.0f ); } }
  public override float kMaxGroundNormalTilt  { get { return( 0.5f  ); } }

  /// <summary>
  /// Adds no setup of its own; everything passes to the base creature constructor.
  /// </summary>
  public GameObjectGiantRat( GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent ) : base( owner, element_type, scale, attack_percent )
  {
  }

}
