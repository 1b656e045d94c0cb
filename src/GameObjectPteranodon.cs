/*
 * Describes the pteranodon as a GameObjectBird with fixed clip names, sounds and size, driven by a
 * Mecanim Animator instead of the legacy Animation component. The constructor tints the skinned
 * mesh by element, using materials that are loaded once and kept in static fields shared by every
 * pteranodon. PlayAnimation and IsPlayingAnim both read the layer-0 state, preferring the
 * transition target, and match it by tag against the clip name. Every IsPlayingAnim* property goes
 * through IsPlayingAnim. Audio is limited to hit, death and flap sounds, all registered by
 * LoadCreatureAudio.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPteranodon : GameObjectBird
{
    public GameObjectPteranodon(GameObject owner, GameManager.eElementType element_type, float scale, float attack_percent)
        : base(owner, element_type, scale, attack_percent)
    {
		// Only Ice, Lightning and Fire swap the material; any other element keeps the mesh's
		// existing material. Each branch loads its material on first use and stores it in a static
		// field, so later pteranodons reuse that asset.
		if(element_type == GameManager.eElementType.Ice) 
		{
			if(mBlueMaterialCache == null)
				mBlueMaterialCache = (Material)Resources.Load("Materials/PteranodonBlue", typeof(Material));
			mOwner.GetComponentInChildren<SkinnedMeshRenderer>().material = mBlueMaterialCache;
		}
		else if(element_type == GameManager.eElementType.Lightning) 
		{
			if(mGreenMaterialCache == null)
				mGreenMaterialCache = (Material)Resources.Load("Materials/PteranodonGreen", typeof(Material));
			mOwner.GetComponentInChildren<SkinnedMeshRenderer>().material = mGreenMaterialCache;
		}
		else if(element_type == GameManager.eElementType.Fire) 
		{
			if(mRedMaterialCache == null)
				mRedMaterialCache = (Material)Resources.Load("Materials/PteranodonRed", typeof(Material));
			mOwner.GetComponentInChildren<SkinnedMeshRenderer>().material = mRedMaterialCache;
		}

        // After the tint is chosen, mElementType is set to None and mFadeInPlayEffect to false,
        // overriding what the base constructor stored, so later reads of mElementType see None
        // even for an Ice, Lightning or Fire bird.
        mElementType = GameManager.eElementType.None;
        mFadeInPlayEffect = false;
    }

    /// <summary>
    /// Hit sounds are the four Pteranodon ids, while death reuses the four AncientBird ids.
    /// </summary>
    public static AudioManager.eAudioID[] mAudioHitList = 
    {
		AudioManager.eAudioID.Pteranodon_GetHit1,
		AudioManager.eAudioID.Pteranodon_GetHit2,
		AudioManager.eAudioID.Pteranodon_GetHit3,
		AudioManager.eAudioID.Pteranodon_GetHit4
    };
    public static AudioManager.eAudioID[] mAudioDeathList = 
    {
		AudioManager.eAudioID.AncientBird_Die1,
		AudioManager.eAudioID.AncientBird_Die2,
		AudioManager.eAudioID.AncientBird_Die3,
		AudioManager.eAudioID.AncientBird_Die4
    };
	
	// Cached materials.
	
	static Material mBlueMaterialCache = null;
	static Material mGreenMaterialCache = null;
	static Material mRedMaterialCache = null;

    // Properties

    public override GameManager.eCreatureType CreatureType
    {
        get { return GameManager.eCreatureType.Pteranodon; }
    }
    public override string GetAnimIdle
    {
        // Idle and walk are both "fly", so anim_name == GetAnimWalk in PlayAnimation is also true
        // when idle is played, and idle gets the walk speed.
        get { return "fly"; }
    }
    public override string GetAnimWalk
    {
        get { return "fly"; }
    }
    public override string GetAnimRun
    {
        get { return string.Empty; }
    }
    public override string GetAnimJump
    {
        get { return string.Empty; }
    }
    public override string GetAnimTaunt
    {
        get { return string.Empty; }
    }
    public override string GetAnimHit
    {
        // The hit reaction plays "takeOff".
        get { return "takeOff"; }
    }
    public override string GetAnimAttack
    {
        // There is no attack clip: PlayAnimation returns false for this name and
        // IsPlayingAnimAttack is fixed at false.
        get { return string.Empty; }
    }
    public override string GetAnimDeath
    {
        get { return "deadAndCrash"; }
    }

    public override bool IsPlayingAnimIdle
    {
        // dummy exists only to satisfy IsPlayingAnim's ref parameter; the normalized time it
        // receives is discarded.
        get { float dummy = -1; return IsPlayingAnim(GetAnimIdle, ref dummy); }
    }
    public override bool IsPlayingAnimWalk
    {
        // This tests GetAnimIdle rather than GetAnimWalk, but both are "fly", so the result is the
        // same.
        get { float dummy = -1; return IsPlayingAnim(GetAnimIdle, ref dummy); }
    }
    public override bool IsPlayingAnimRun
    {
        get { return false; }
    }
    public override bool IsPlayingAnimJump
    {
        get { return false; }
    }
    public override bool IsPlayingAnimTaunt
    {
        get { return false; }
    }
    public override bool IsPlayingAnimHit
    {
        get { float dummy = -1; return IsPlayingAnim(GetAnimHit, ref dummy); }
    }
    public override bool IsPlayingAnimAttack
    {
        get { return false; }
    }
    public override bool IsPlayingAnimDeath
    {
        get { float dummy = -1; return IsPlayingAnim(GetAnimDeath, ref dummy); }
    }
    public override string GetAnimFly
    {
        get { return "fly"; }
    }
    /// <summary>
    /// DeathFall and Falling share "dieAndFall", and Death and FallHitGround share "deadAndCrash",
    /// so the paired IsPlaying checks cannot tell those states apart.
    /// </summary>
    public override string GetAnimDeathFall
    {
        get { return "dieAndFall"; }
    }
    public override string GetAnimFalling
    {
        get { return "dieAndFall"; }
    }
    public override string GetAnimFallHitGround
    {
        get { return "deadAndCrash"; }
    }
    public override string GetAnimSoar
    {
        get { return "soar"; }
    }
    public override bool IsPlayingAnimDeathFall
    {
        get { float dummy = -1; return IsPlayingAnim(GetAnimDeathFall, ref dummy); }
    }
    public override bool IsPlayingAnimFalling
    {
        get { float dummy = -1; return IsPlayingAnim(GetAnimFalling, ref dummy); }
    }
    public override bool IsPlayingAnimFallHitGround
    {
        get { float dummy = -1; return IsPlayingAnim(GetAnimFallHitGround, ref dummy); }
    }
    public override bool IsPlayingAnimSoar
    {
        get { float dummy = -1; return IsPlayingAnim(GetAnimSoar, ref dummy); }
    }
    
    public override AudioManager.eAudioID[] kAudioHitList
    {
        get { return mAudioHitList; }
    }
    public override AudioManager.eAudioID[] kAudioDeathList
    {
        get { return mAudioDeathList; }
    }
    
    public static void LoadCreatureAudio()
    {
        if (!AudioManager.IsCreatureLoaded(GameManager.eCreatureType.Pteranodon))
        {
            List<AudioManager.eAudioID> id_list = new List<AudioManager.eAudioID>();
            id_list.AddRange(mAudioHitList);
            id_list.AddRange(mAudioDeathList);
            // The flap sound is added to the eight hit and death ids, for nine ids in all.
            id_list.Add(AudioManager.eAudioID.Monster_Flap);

            AudioManager.LoadCreatureAudio(GameManager.eCreatureType.Pteranodon, id_list);
        }
    }

    public override AudioManager.eAudioID GetAudioFlap(out float min_vol, out float max_vol)
    { 
        // Flap plays at a volume between 0 and 0.1.
        min_vol = 0.0f; max_vol = 0.1f; return AudioManager.eAudioID.Monster_Flap; 
    }

    // Overrides
    
    public override float kNormalizedScale { get { return 0.35f; } }
    public override Vector3 kNormalizedHitBox { get { return new Vector3(1.6f, 1.0f, 1.0f); } }
    /// <summary>
    /// Works out to 0.35 * 1.0 = 0.35.
    /// </summary>
    public override float kAnimationDefaultSpeed { get { return kNormalizedScale * 1.0f; } }
    public override float kAnimationFixedSpeed { get { return 1.5f; } }
    public override float kRunSpeedThreshold { get { return 2.5f; } }
    public override bool kAllowJumpAttack { get { return false; } }
    /// <summary>
    /// Both tilt limits are zero, so the bird is never tilted to match the ground.
    /// </summary>
    public override float kMaxTilt { get { return 0f; } }
    public override float kMaxGroundNormalTilt { get { return 0f; } }

    public override bool PlayAnimation(string anim_name)
    {
		// An empty name or a missing Animator returns false without touching the animator, so
		// callers can tell nothing was played.
		if(anim_name == string.Empty) 
			return false;
		
		Animator compAnimator = mOwner.GetComponent<Animator>();
		if(compAnimator == null)
			return false;

        // Avoid re-crossfading / resetting the animation to the beginning.
		AnimatorStateInfo state_info;
		// During a blend the next state is checked, so a crossfade already heading to anim_name is
		// not restarted each time this is called.
		if(compAnimator.IsInTransition(0)) {
			state_info = compAnimator.GetNextAnimatorStateInfo(0);
		}
		else {
			state_info = compAnimator.GetCurrentAnimatorStateInfo(0);
		}
		// IsTag compares the state's tag, not its name, so each Animator state must be tagged with
		// the same string this class passes in.
		if(state_info.IsTag(anim_name) == false) 
		{
			// The transition lasts 0.1 of the normalized duration on layer 0, and the target
			// starts from normalized time 0.
			compAnimator.CrossFade(anim_name, 0.1f, 0, 0.0f);
		}
		
		// Set the walk animation speed each time (since it can change).
		if(anim_name == GetAnimWalk) 
			compAnimator.speed = mWalkAnimationSpeed * GameManager.GetTargetTimeScale();
		else
			compAnimator.speed = GameManager.GetTargetTimeScale();

        return true;
    }

    /// <summary>
    /// Uses the same transition-first state choice as PlayAnimation, so a clip being faded to
    /// already counts as playing.
    /// </summary>
    public override bool IsPlayingAnim(string anim_name, ref float normalized_time)
    {
		  Animator compAnimator = mOwner.GetComponent<Animator>();
		  if(compAnimator == null)
		    return false;
		  
		  AnimatorStateInfo state_info;
		  if(compAnimator.IsInTransition(0)) {
			   state_info = compAnimator.GetNextAnimatorStateInfo(0);
		  }
		  else {
			   state_info = compAnimator.GetCurrentAnimatorStateInfo(0);
		  }
		  if(state_info.IsTag(anim_name)) 
		  {
			   normalized_time = state_info.normalizedTime;
			   // Strips whole loops from the normalized time: 2.3 becomes 0.3. Exact whole numbers
			   // such as 2.0 stop at 1.0, because the loop runs only while the value is above 1.
			   while(normalized_time > 1.0f) 
				    normalized_time -= 1f;
			   return true;
		  }
		  return false;
    }
}
