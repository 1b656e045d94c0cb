/*
 * Holds the per-object state a scene entity shares with the game loop: an owner GameObject, an
 * element type, a hit box, collision exclusions and a list of buffs. Each fixed tick, FixedUpdate
 * advances any airborne arc started by InitializeAirTransition, shifts the recorded positions and
 * updates the buffs, and PostFixedUpdate then destroys the buffs that have expired. Subclasses
 * override the virtual damage, collision, death and movement hooks, which here do nothing or
 * return neutral values. Aim points for targeting are derived from the hit box and the active
 * camera's direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneObject
{
	public GameManager.eElementType mElementType;
	public GameObject mOwner;
	public int mObjectID;
	public bool mDisabled;
	public Vector3 mLastUpdatePosition;
	public Vector3 mPosition;
	public Vector3 mHitBox = Vector3.zero;
	public List<SceneObject> mExcludeCollisionList;
	public List<BuffManager.Buff> mBuffList;
	
	public SceneObject(GameObject owner, GameManager.eElementType element_type)
	{
		// Pre-increments the shared static counter, so the first object gets ID 1 and each later
		// one gets a new, larger ID.
		mObjectID = ++gObjectID;
		mOwner = owner;
		mElementType = element_type;
		mDisabled = false;
		mLastUpdatePosition = owner.transform.position;
		mExcludeCollisionList = new List<SceneObject>();
		mBuffList = new List<BuffManager.Buff>();
	}
	
	/// <summary>
	/// Counter shared by every SceneObject; it is only ever incremented, by the constructor.
	/// </summary>
	public static int 	gObjectID = 0;
	
	/// <summary>
	/// Only the horizontal screen coordinate is tested, so a point above, below or behind the
	/// camera can still count as on camera.
	/// </summary>
	public static bool PositionIsOnCamera(Vector3 pos)
	{
		Camera cam = GameManager.Instance.GetActiveCamera();
		Vector3 temp_pos = cam.WorldToScreenPoint(pos);
		
		bool on_camera = temp_pos.x >= 0 && temp_pos.x < Screen.width;
		return on_camera;
	}
	
	public bool IsOnCamera()
	{
		return PositionIsOnCamera(mOwner.transform.position);
	}
	
	public virtual void Destroy()
	{
		ClearBuffList();
	}
	
	public virtual float Damage { get { return 0; } }
	public virtual float OnDamage(GameManager.eElementType damage_type, float damage, bool no_sound=false, bool no_anim=false) { return damage; }
	
	public virtual bool OnCollision(SceneObject obj) { return false; }
	
	public virtual bool IsDead { get { return false; } }
	
	private int 	mTransitionID;
	private Vector3 mTransitionStartPos;
	private Vector3 mTransitionEndPos;
	private float 	mTransitionHeight;
	private float 	mTransitionPercent;
	private float 	mTransitionTimer;
	private float 	mTransitionDuration;
	
	/// <summary>
	/// Shared by all objects, so transition IDs do not repeat across objects; -1 is the value that
	/// means no transition.
	/// </summary>
	private static int mGlobalTransitionID;
	
	
	public Vector3 LastTargetPosition
	{
		get {
			
			// Height-to-width ratio clamped to 0.85..1.25, e.g. a hit box of (1, 2, 1) gives 2,
			// clamped to 1.25, so the aim point sits 2.5 units up.
			float height_ratio = Mathf.Max(0.85f, Mathf.Min(1.25f, mHitBox.y / mHitBox.x));
			
			// A zero last position means no earlier tick was recorded, so the current position is
			// stored and used instead.
			if (mLastUpdatePosition == Vector3.zero)
				mLastUpdatePosition = mOwner.transform.position;
			
			Vector3 cam_dir = GameManager.Instance.GetActiveCamera().transform.position - mOwner.transform.position;
			cam_dir.y = 0;
			cam_dir.Normalize();
	
			// Aims from the previous tick's position, raised by the scaled box height and pushed
			// half the box depth toward the camera on the ground plane.
			return mLastUpdatePosition +
				Vector3.up * mHitBox.y * height_ratio +
   			   cam_dir * mHitBox.z * 0.5f;
		}
	}
	
	public Vector3 TargetPosition
	{
		get {
			
			float height_ratio = Mathf.Max(0.85f, Mathf.Min(1.25f, mHitBox.y / mHitBox.x));
			
			Vector3 cam_dir = GameManager.Instance.GetActiveCamera().transform.position - mOwner.transform.position;
			cam_dir.y = 0;
			cam_dir.Normalize();
			
			// Same aim point as LastTargetPosition, but taken from the owner's current transform.
			return mOwner.transform.position +
				Vector3.up * mHitBox.y * height_ratio +
   			    cam_dir * mHitBox.z * 0.5f;
		}
	}
	
	public virtual Vector3 MoveDirection { get { return Vector3.zero; } }
	public virtual Vector3 ApplyMoveDirAdjust(Vector3 dir) { return dir; }
	
	public void UpdateBuffs()
	{
		foreach (BuffManager.Buff buff in mBuffList)
		{
			buff.FixedUpdate();
		}
	}
	
	public virtual void FixedUpdate()
	{
		UpdateAirTransition();
		NotifyUpdatePosition(mOwner.transform.position);
		UpdateBuffs();
	}
	
	/// <summary>
	/// Shifts the two-slot history, so after this call mLastUpdatePosition holds the position from
	/// the previous tick.
	/// </summary>
	public void NotifyUpdatePosition(Vector3 object_pos)
	{
		mLastUpdatePosition = mPosition;
		mPosition = object_pos;
	}
	
	public virtual void PostFixedUpdate()
	{
		// Expired buffs are gathered first and removed afterwards, because removing from mBuffList
		// inside its foreach would invalidate the enumerator.
		List<BuffManager.Buff> expired_list = new List<BuffManager.Buff>();
		
		foreach (BuffManager.Buff buff in mBuffList)
		{
			if (buff.mExpired)
				expired_list.Add(buff);
		}
		
		while (expired_list.Count > 0)
		{
			BuffManager.Buff buff = expired_list[0];
			mBuffList.Remove(buff);
			expired_list.Remove(buff);
			
			buff.Destroy();
		}
	}
	
	public void ClearBuffList()
	{
		// Each buff is removed from the list before it is destroyed.
		while (mBuffList.Count > 0)
		{
			BuffManager.Buff buff = mBuffList[0];
			mBuffList.Remove(buff);
			
			buff.Destroy();
		}
	}
	
	public int InitializeAirTransition(Vector3 dest_pos, float height, float duration)
	{
		// A zero or negative duration snaps to the destination and starts no transition.
		if (duration <= 0)
		{
			mOwner.transform.position = dest_pos;
			return -1;
		}
		
		if (GetType().IsSubclassOf(typeof(GameObjectCreature)))		// knockback
		{
			GameObjectCreature creature = (GameObjectCreature)this;
			if (creature.kDisableKnockback)
				return -1;
		}

		
		mTransitionID = ++mGlobalTransitionID;
		
		mTransitionStartPos = mOwner.transform.position;
		
		mTransitionEndPos = dest_pos;
		// When a ground position is found, the end point is lifted slightly above it.
		if (GameManager.GetGroundPosition(ref mTransitionEndPos))
			mTransitionEndPos.y += 0.05f;	// hack!
		
		mTransitionHeight = height;
		
		mTransitionPercent = 0;
		mTransitionTimer = duration;
		mTransitionDuration = duration;
		
		return mTransitionID;
	}
	
	public void UpdateAirTransition()
	{
		if (mTransitionTimer > 0)
		{
			// The timer runs on scaled game time, so a slower target time scale stretches the arc.
			mTransitionTimer -= Time.deltaTime * GameManager.GetTargetTimeScale();
			// Progress runs from 0 to 1, e.g. duration 1 and timer 0.5 give 0.5; once the timer
			// drops below zero the value clamps at 1.
			mTransitionPercent = Mathf.Min(1, 1 - (mTransitionTimer / mTransitionDuration));
			
			Vector3 pos = (mTransitionStartPos * (1 - mTransitionPercent)) +
				          (mTransitionEndPos   *     mTransitionPercent);
			
			// The sine arc reaches the full height at the halfway point (sin of pi/2 is 1) and
			// falls back to zero at both ends.
			float height = Mathf.Sin(mTransitionPercent * Mathf.PI) * mTransitionHeight;
			
			pos.y += height;
			
			mOwner.transform.position = pos;
			
			// After the final frame lands, the percent is set to -1 to mark that the transition
			// has finished.
			if (mTransitionPercent == 1)
				mTransitionPercent = -1;
		}
	}
	
	public float GetTransitionPercent()
	{
		return mTransitionPercent;
	}
	
	public int GetCurrentTransitionID()
	{
		if (mTransitionTimer > 0)
			return mTransitionID;
	
		return -1;	// none
	}
}
