/*
 * Describes one spawn wave: which creature and element to spawn, at which points, how many at a
 * time and how many kills finish it. Once Activate has been called, Update is called repeatedly
 * and spawns on a random timer, refills the batch when enough of it has died, and puts spawning
 * off while SpawnWaveManager reports a low frame rate. Spawn chooses a point away from live
 * creatures of every active wave and creates either a creature or a meteor that brings one.
 * NotifyOnKilled counts kills and deactivates the wave once the completion count is reached, and
 * the next wave's name is exposed through GetNextWave.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SpawnWave
{
	public string mName;
	
	public GameManager.eCreatureType mCreatureType;
	public GameManager.eElementType mElementType;
	public List<Vector3> mSpawnPoints;
	public List<SceneObject> mSpawnedList;
	public int mCompletionCount;
	public float mSpawnTimer;
	
	public string mNextWave;
	
	public bool mActive;
	public bool mSpawnOnLevelStart;
	public int mKillCount;
	public int mSpawnCount;
	public int mRespawnCount;
	public int mRemainingSpawnCount;
	
	public float mMinScale;
	public float mMaxScale;
	public float mAttackPercent;
	public float mCampaignScale;
	
	public bool mSpawnWithMeteor;
	
	public bool mIgnoreKillCount;
	
	public SpawnWave(	string name,
						string creature_type,
						string element_type,
						string spawn_point_set,
						int spawn_count,
						int respawn_count,
						int completion_count,
						string next_wave
		)
	{
		mName = name;
		
		// Names are matched against every creature value and every element value. An unmatched
		// name leaves the field at its default, value 0.
		for (int i = 0; i < (int)GameManager.eCreatureType.Count; ++i)
		{
			if (creature_type == ((GameManager.eCreatureType)i).ToString())
			{
				mCreatureType = (GameManager.eCreatureType)i;
				break;
			}
		}
		
		for (int i = 0; i < (int)GameManager.eElementType.Count; ++i)
		{
			if (element_type == ((GameManager.eElementType)i).ToString())
			{
				mElementType = (GameManager.eElementType)i;
				break;
			}
		}
		
		// The manager's point list is stored directly, so AddSpawnPosition adds points to that
		// same list.
		mSpawnPoints = SpawnWaveManager.FindSpawnPointSet(spawn_point_set);
		mSpawnedList = new List<SceneObject>();
		
		mSpawnCount = spawn_count;
		mRespawnCount = respawn_count;
		mCompletionCount = completion_count;
		
		mRemainingSpawnCount = spawn_count;
		mNextWave = next_wave;
		
		mActive = false;
		
		mKillCount = 0;
		
		// A random initial delay of 1 to 3 seconds, so waves that start together do not spawn on
		// the same frame.
		mSpawnTimer = UnityEngine.Random.Range(1.0f, 3.0f);
		
		mMinScale = 1;
		mMaxScale = 1;
		
		mAttackPercent = 1;
		mCampaignScale = 1;
		
		mSpawnWithMeteor = false;
	}
	
	public void SetSpawnWaveDetails(float min_size, float max_size, float attack_percent, float campaign_scale, bool spawn_with_meteor, bool ignore_kill_count)
	{
		mMinScale = min_size;
		mMaxScale = max_size;
		mAttackPercent = attack_percent;
		mCampaignScale = campaign_scale;
		
		mSpawnWithMeteor = spawn_with_meteor;
		mIgnoreKillCount = ignore_kill_count;
	}
	
	public void AddSpawnPosition(Vector3 pos)
	{
		mSpawnPoints.Add(pos);
	}
	
	public void Activate(bool spawn_on_level_start)
	{
		mActive = true;
		mSpawnOnLevelStart = spawn_on_level_start;
		
		mKillCount = 0;
	}
	
	public void Update(bool initial_spawn)
	{
		if (!mActive)
			return;
		
		// The very first update of a wave flagged for level start skips the timer and spawns at
		// once.
		if (!initial_spawn || !mSpawnOnLevelStart)
		{
			mSpawnTimer = Mathf.Max(0, mSpawnTimer - Time.deltaTime);
			if (mSpawnTimer > 0)
				return;
		}
		
		// Refills the batch once it has all spawned and the live count has fallen to the respawn
		// count, e.g. spawn 5 and respawn 2 start a new batch of 5 when only 2 are left alive.
		if (mRemainingSpawnCount == 0 && mSpawnedList.Count <= mRespawnCount)
		{
			mRemainingSpawnCount = mSpawnCount;
		}
		
		if (mRemainingSpawnCount <= 0)
			return;
		
		bool critical;
		// Level-start spawns ignore the frame-rate check. Otherwise a low frame rate postpones
		// spawning by 3 to 6 seconds, and the non-critical case raises the shared delayed count,
		// capped at 6.
		if (!mSpawnOnLevelStart && SpawnWaveManager.IsFPSCritical(out critical))
		{
			if (!critical)
			{
				if (SpawnWaveManager.mDelayedSpawnCount < 6)
					SpawnWaveManager.mDelayedSpawnCount++;
			}
				
			mSpawnTimer = UnityEngine.Random.Range(3.0f, 6.0f);
			return;
		}
		
		while (mRemainingSpawnCount > 0)
		{
			bool spawned = Spawn(initial_spawn && mSpawnOnLevelStart);
			if (spawned)
			{
				mRemainingSpawnCount--;
				SpawnWaveManager.mLastSpawnTime = DebugDraw.GetSystemTime();
				if (SpawnWaveManager.mDelayedSpawnCount > 0)
					SpawnWaveManager.mDelayedSpawnCount--;
				
				SpawnWaveManager.mTotalSpawnCount++;
			}
			
			mSpawnTimer = UnityEngine.Random.Range(2.0f, 5.0f);

			// hack!  Only spawn once when spawning on level start
			if (!initial_spawn || !mSpawnOnLevelStart || !spawned)
				break;
		}
		
		// Cleared after the first pass, so every later update waits on the timer.
		mSpawnOnLevelStart = false;
	}
	
	public string GetNextWave()
	{
		return mNextWave;
	}
	
	public bool Spawn(bool disable_fade)
	{
		// After the assert, execution continues into the loop below, which reads mSpawnPoints.
		if (mSpawnPoints == null)
		{
			DebugDraw.Assert("Spawn Set not found for wave: " + mName);
		}
		
		Vector3 min_pos = new Vector3(1e+8f, 0f, 1e+8f);
		Vector3 max_pos = new Vector3(-1e+8f, 0f, -1e+8f);
		
		foreach (Vector3 pos in mSpawnPoints)
		{
			min_pos.x = Mathf.Min(min_pos.x, pos.x);
			min_pos.z = Mathf.Min(min_pos.z, pos.z);
			max_pos.x = Mathf.Max(max_pos.x, pos.x);
			max_pos.z = Mathf.Max(max_pos.z, pos.z);
		}
		
		// Diagonal of the points' bounding box on the ground plane; points spanning 20 by 15 give
		// 25, so points within 7.5 of a live creature become second choice.
		float max_dist = (max_pos - min_pos).magnitude;
		
		float min_spawn_distance = max_dist * 0.3f;
		
		
		ProjectileManager.ProjectileStats proj_stats 	 = ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.IceLance];
		ProfileManager.SpellProfile       spell_profile = ProfileManager.GetSpellProfile(proj_stats);
		bool spell_unlocked = spell_profile.mSpellUnlocked > 0;
		
		List<Vector3> temp_list = new List<Vector3>();
		List<Vector3> valid_list = new List<Vector3>();
		
		foreach (Vector3 pos in mSpawnPoints)
		{
			bool valid_spawn_dist  = true;
			bool reject_spawn_dist = false;
			
			foreach (SpawnWave wave in SpawnWaveManager.mSpawnWaveList.Values)
			{
				if (!wave.mActive)
					continue;
				
				foreach (SceneObject spawn in wave.mSpawnedList)
				{
					float dist = (spawn.mOwner.transform.position - pos).magnitude;
					// A point within 8 hit-box widths of any live creature from an active wave is
					// dropped entirely.
					if (dist < spawn.mHitBox.x * 8)
					{
						reject_spawn_dist = true;
						break;
					}
					
					if (dist < min_spawn_distance)
					{
						valid_spawn_dist = false;
					}
				}
			}
			
			// Until the IceLance spell is unlocked, points that are off camera become second
			// choice.
			if (valid_spawn_dist && !spell_unlocked && !SceneObject.PositionIsOnCamera(pos))
			{
				valid_spawn_dist = false;
			}

			if (!reject_spawn_dist)
			{
				temp_list.Add(pos);
				
				if (valid_spawn_dist)
				{
					valid_list.Add(pos);
				}
			}
		}
		
		// Points that are not rejected but fall short of the distance rules are used only when no
		// point meets them all; Spawn returns false only when every point was rejected.
		if (temp_list.Count > 0)
		{
			Vector3 spawn_point;
			
			if (valid_list.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, valid_list.Count);
				spawn_point = valid_list[index];
			}
			else
			{
				int index = UnityEngine.Random.Range(0, temp_list.Count);
				spawn_point = temp_list[index];
			}
			
			// A minimum scale of 0 or less disables random sizing and uses 1.
			float scale = mMinScale > 0 ? UnityEngine.Random.Range(mMinScale, mMaxScale) : 1;
			
			float campaign_scale = mCampaignScale;
			if (MainMenuObject.mCurrentCampaignProfile != null &&
				MainMenuObject.mCurrentCampaignProfile.mMissionType == CampaignManager.eMissionType.Survival)
			{
				// In Survival missions each spawn so far adds 2.5%, e.g. 40 total spawns doubles
				// the campaign scale.
				campaign_scale *= (1.0f + (SpawnWaveManager.mTotalSpawnCount * 0.025f));
			}
			
			
			// The meteor is listed as this wave's spawn until NotifyProjectileSpawn swaps in the
			// creature it produces.
			if (mSpawnWithMeteor)
			{
				SceneObject spawn = ProjectileManager.CreateBlackMeteorSpawn(mCreatureType, mElementType, spawn_point, 6, scale, mAttackPercent, campaign_scale, this);
				GameManager.Instance.AddNewSceneObject(spawn);
				mSpawnedList.Add(spawn);
				
				return true;
			}
			
			Vector3 dir = MainGameCamera.AvatarIsVisible() ? (MainGameCamera.AvatarGetPosition() - spawn_point) :
														     (GameManager.Instance.GetActiveCamera().transform.position - spawn_point);
			
			// Atan2(x, z) gives the yaw from +Z, which turns the creature to face the avatar, or
			// the camera when the avatar is not visible.
			float angle = (Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg);
			
			SceneObject creature = GameManager.Instance.CreateCreature(mCreatureType, mElementType, spawn_point, Quaternion.AngleAxis(angle, Vector3.up), scale, mAttackPercent);
			
			if (creature != null)
			{
				((GameObjectCreature)creature).CampaignScale = campaign_scale;
				
				mSpawnedList.Add(creature);
				
				if (disable_fade)
					((GameObjectCreature)creature).CancelFade();
			}
			
			// Returns true even if CreateCreature returned null, so the remaining count still goes
			// down.
			return true;
		}
		
		return false;
	}
	
	public void NotifyProjectileSpawn(SceneObject spawning_projectile, SceneObject spawned_creature)
	{
		mSpawnedList.Remove(spawning_projectile);
		mSpawnedList.Add(spawned_creature);
	}
	
	public bool NotifyOnKilled(SceneObject creature, bool off_camera)
	{
		if (!mActive)
			return false;
		
		if (mSpawnedList.Contains(creature))
		{
			// Off-camera deaths and waves set to ignore kills are removed without counting toward
			// completion.
			if (!off_camera && !mIgnoreKillCount)
				mKillCount++;
			
			mSpawnedList.Remove(creature);
			
			mSpawnTimer = UnityEngine.Random.Range(2.0f, 5.0f);
			
			// Reaching the completion count deactivates the wave; true tells the caller it has
			// just finished.
			if (mKillCount >= mCompletionCount)
			{
				mActive = false;
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsComplete()
	{
		return mKillCount >= mCompletionCount;
	}
}
