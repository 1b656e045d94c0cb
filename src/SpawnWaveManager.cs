using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * \brief This class manages one or more spawn wave objects.
 * 
 * It is a singleton that serves as a layer between the GameManager level logic and the spawn wave objects themselves.
 * Each kind, or "wave", of creatures is represented by a SpawnWave object. When a wave is triggered, it begins the process
 * of spawning new endless in a semi-random manner. When enough have been killed, the overall spawn process completes,
 * the level is ultimately won by the player, and the campaign advances.
 * 
 */
public class SpawnWaveManager
{
    // The identifiers of spawn points are defined in the level creation tool only. This just keeps references to the
    // actual spawn points in the scene, hooked into the appropriate sets.
    public static Dictionary<string, List<Vector3>> mSpawnPointSets = null;
    // The wave definitions are defined in the level creation tool only.
    // The object list keeps track of all the creatures that have been instantiated by all the waves in play.
    public static Dictionary<string, SpawnWave> mSpawnWaveList = null;
	// Remember when the win condition of the level has been met.
	static bool mSpawnWavesComplete = false;
	
	// For survival levels only - the level completes on reaching this many total kills.
	static int mTotalKillLimit = -1;
	public static int mTotalKillCount = 0;
	public static int mTotalSpawnCount = 0;
	
	// The level ends after this many seconds, regardless of kills.
	static float mSpawnWaveTimer = -1;
	
	// Set by the level definition - remember if this is a survival level, and if we can therefore use campaign-based scaling.
	static bool mIsSurvivalLevel = false;
	
	static public bool IsSurvivalLevel
	{
	    get { return mIsSurvivalLevel; }
	}

	// Return whether any wave is still active.
	static public bool HasActiveSpawnWave()
	{
        // The list is null until Initialize runs, in which case no wave counts as active.
        if (mSpawnWaveList != null)
        {
            foreach (SpawnWave current_wave in mSpawnWaveList.Values)
            {
                if (current_wave.mActive)
                {
                    return true;
                }
            }
        }
		return false;
	}
	
	/**
	 * \brief Maintain a reasonable framerate.
	 * 
	 * This SpawnWaveManager implementation keeps the level running at (hopefully) a reasonable speed/framerate by
	 * a) killing off creatures randomly when the framerate becomes untenable, so there are not too many on-screen, and
	 * b) periodically spawning more immediately while the framerate is high, since otherwise there would be no way to reach
	 * the (campaign-scaled) quota of creatures for the level. The spawnning can't just wait - it has to observe a cooldown.
	 * 
	 */
    public static int mDelayedSpawnCount = 0;
    
	// Frame rate variables.
	static int fps_request_id = 0;
	static int fps_creature_id = 0;
	static float fps_frame_time = 0.0f;
	static float[] fps_deltas = new float[30];
	static int fps_delta_index = 0;
    
	public static float mAverageFPS = 0.0f;
	static int mAverageFPSIndex = 0;
    static float mAverageFPSTimestamp = 0.0f;
    static float[] mAverages = new float[10];
    public static float mOverallAverageFPS = 0.0f;
    public static float mLastDeltaFPS = 0.0f;    
    public static float mLastSpawnTime = 0.0f;
    
    public static bool IsFPSCritical(out bool wait_for_spawn)
    {
        // If this was deemed to be critical and we spawned some new ones recently, don't spawn/kill again
        // until we get the chance to test the FPS. We can do this with or without a level kill count limit.
        float TIME_UNTIL_NEXT_FPS_TEST = 2.0f;
        
        float time_since_spawn = DebugDraw.GetSystemTime() - mLastSpawnTime;
        // Within 2 seconds of a spawn this reports critical and sets wait_for_spawn. Callers can
        // then hold off both spawning and killing until the FPS has had time to reflect the new
        // creatures.
        wait_for_spawn = (time_since_spawn < TIME_UNTIL_NEXT_FPS_TEST);
        if(wait_for_spawn == true)
        {
            return true;
        }
        
        // This is critical below 45 overall, or below 55 while the last per-second sample fell.
        if ((mOverallAverageFPS < 45.0f) ||
            ((mLastDeltaFPS < 0) && (mOverallAverageFPS < 55.0f)))
        {
           return true;
        }
        
        return false;
    }
    
    public static float GetFPSSpeedModifier()
    {
        // For every permanent spawn that we hurry along, increase speed slightly.
        return Mathf.Min(1.0f + SpawnWaveManager.mDelayedSpawnCount * 0.1f, 1.4f);
    }
    public static float GetFPSDamageModifier()
    {
        // For every permanent spawn that we hurry along, decrease score slightly.
        return Mathf.Max(1.0f - SpawnWaveManager.mDelayedSpawnCount * 0.05f, 0.8f);
    }
    
    // This is used by the campaign levels that have a kill limit, to inhibit natural FPS creature killing.
    public static void ForceLevelComplete()
    {
        mSpawnWavesComplete = true;
    }
    
    // This is used by the campaign levels that have a kill limit, to recycle in the background.
    public static void RecycleFPSCreature()
    {
        float FARTHEST_RADIUS = 15.0f;
        
        Vector3 camera_position = GameManager.Instance.GetActiveCamera().transform.position;
        
        // The search starts at the radius, so only off-camera creatures farther than 15 units
        // (squared 225) can qualify. The farthest of them is chosen.
        float farthest_sqr_distance = FARTHEST_RADIUS * FARTHEST_RADIUS;
        SceneObject farthest_off_camera = null;
        SpawnWave  farthest_wave = null;
        
        // Look through the spawn wave objects and find one that hasn't been killed.
        foreach (SpawnWave current_wave in mSpawnWaveList.Values)
        {
            // Never kill off the last spawned creature for a wave.
            if (current_wave.mSpawnedList.Count <= 1)
                continue;

            foreach (SceneObject sceneobj in current_wave.mSpawnedList)
            {
                // Instead of getting hit by the most laggy creature, try to recycle something that's off screen.
                if (sceneobj.IsOnCamera())
                    continue;
                    
                // Ignore any SceneObject's that don't derive from Creature.
                if (!sceneobj.GetType().IsSubclassOf(typeof(GameObjectCreature)))
                    continue;

                // If it has already been hit by a player, don't recycle it.
                float health = LevelManager.GetLevelBaseHealth(LevelManager.PlayerLevel, true, false) * ((GameObjectCreature)sceneobj).CampaignScale;
                // Only creatures still at full scaled health are recycled. The 0.99 factor allows
                // for float error, so a creature at 99.5 of 100 still counts as untouched.
                if (((GameObjectCreature)sceneobj).Health < health * 0.99f)   // Floats have rounding problems.
                    continue;
                    
                float distance = (sceneobj.mOwner.transform.position - camera_position).sqrMagnitude;
                if (distance > farthest_sqr_distance)
                {
                    farthest_sqr_distance = distance;
                    farthest_off_camera = sceneobj;
                    farthest_wave = current_wave;
                }
            }
        }

        if (farthest_off_camera != null)
        {
            GameManager.Instance.DestroyObject(farthest_off_camera);
            // Giving the spawn back to the wave keeps its quota intact, so the recycled creature
            // is spawned again later.
            farthest_wave.mRemainingSpawnCount++;
        }
    }
    
	public static void UpdateFPS()
	{
        // Calculate the current FPS.
	    // Every frame, this code sees the time passed since the last frame (delta.)  It shifts new deltas into a
	    // circular queue, recalculates the average, and inverts it to find the average number of frames per second.
	    float current_time = DebugDraw.GetSystemTime();
		// The first call measures from time zero, so one large delta sits in the 30-frame window
		// until it is overwritten.
		float delta = (current_time - fps_frame_time);
		fps_frame_time = current_time;
		fps_deltas[fps_delta_index] = delta;
		// This is a circular index over the last 30 frame deltas.
		fps_delta_index = (fps_delta_index + 1) % fps_deltas.Length;
		
		float total = 0;
		for(int delta_idx = 0; delta_idx < fps_deltas.Length; delta_idx++)
			total += fps_deltas[delta_idx];
		float average = total / fps_deltas.Length;
        
		// The FPS is the inverse of the mean delta. For example, a mean of 0.02 s gives 50 fps. A
		// zero mean reports 1 so there is no division by zero.
		mAverageFPS = average > 0 ? ((1f / average) * 1f) : 1.0f;
        
        // Every second, we trap the FPS value and calculate an overall moving average.
        float mAverageFPSSampleTime = 1.0f;
        float time = (current_time - mAverageFPSTimestamp);
        // One sample is taken per second into a 10-slot ring. The slots start at zero, so the
        // overall average ramps up over the first 10 seconds.
        if (time > mAverageFPSSampleTime)
        {
            mAverageFPSTimestamp = current_time;
            
            mAverages[mAverageFPSIndex] = mAverageFPS;
            
            // This is the slot written one second earlier. A negative mLastDeltaFPS means the
            // frame rate is falling, which IsFPSCritical uses.
            int last_index = (mAverageFPSIndex + mAverages.Length - 1) % mAverages.Length;
            mLastDeltaFPS = mAverageFPS - mAverages[last_index];
            
            mAverageFPSIndex = (mAverageFPSIndex + 1) % mAverages.Length;
            
            float fpsTotal = 0;
            for(int i = 0; i < mAverages.Length; i++)
            {
                fpsTotal += mAverages[i];
            }
            mOverallAverageFPS = fpsTotal / mAverages.Length;

            // Only need to test checking and smart reduce when we have
            // something alive to kill. Must do this before the FPS test block so
            // that we have valid numbers.
            int mCreatureCount = GameManager.Instance.mTargetList.Count;
            // The index advances before this test, so the check runs on every second sample,
            // roughly every 2 seconds, and only below 30 overall.
            if ((mCreatureCount > 0) && (mAverageFPSIndex%2 == 0) && (mOverallAverageFPS < 30.0f))
            {
                // Not eligible to die in every single frame. Bad FPS is often caused by transients (i.e. new
                // death effects.) Only respond to a drop in FPS every few seconds.
                OptionsMenuObject.NotifyFPSCritical();            
            }
        }
        
        // This is really only for debugging, unless we want to start displaying the framerate real-time to the player.
        if (SplashObject.mDebugFPSEnabled == true)
        {
            // The previous request is cancelled first so the readouts are replaced each frame
            // instead of stacking.
            DebugDraw.CancelRequest(fps_request_id);
            // A fixed delta of 0.02 gives a target of 50.
            int target_fps = (int)(1/OptionsMenuObject.mCurrentFixedDeltaTime);
            fps_request_id = DebugDraw.ScreenText( InputManager.WidthPercent(0.70f), InputManager.HeightPercent(0.02f), string.Format("[{0}] fps: [{1:f1}] {2:f1}", target_fps, mOverallAverageFPS, mAverageFPS), mOverallAverageFPS >= 30.0f ? Color.green : ( mOverallAverageFPS >= 22.0f ? Color.yellow : Color.red ), 5.0f);

            DebugDraw.CancelRequest(fps_creature_id);
            int fps_target_list_count = GameManager.Instance.mTargetList.Count;
            int fps_scene_object_list_count = GameManager.Instance.mSceneObjectList.Count;
            fps_creature_id = DebugDraw.ScreenText( InputManager.WidthPercent(0.70f), InputManager.HeightPercent(0.07f), string.Format("counts: -{0} [{1}] {2}", mDelayedSpawnCount, fps_target_list_count, fps_scene_object_list_count), Color.green, 5.0f);
        }
        // Once no active wave has spawns pending, the delayed count returns to 0, and the speed
        // and damage modifiers return to 1.
        if(GetTotalSpawnsRemaining() <= 0)
        {
            // Don't want to double up on who the game released to spawn.
            mDelayedSpawnCount = 0;
        }
	}
	
	/// <summary>
	/// This must run before Update, NotifyOnKilled or any script function, because those index the
	/// dictionaries without null checks.
	/// </summary>
	public static void Initialize()
	{
        // Allocate but clear each of the important dictionaries that we maintain.
        if (mSpawnWaveList == null)
        {
            mSpawnWaveList = new Dictionary<string, SpawnWave>();
        }
        if (mSpawnPointSets == null)
        {
            mSpawnPointSets = new Dictionary<string, List<Vector3>>();
        }
        if (mJumpEdgeSets == null )
        {
                mJumpEdgeSets = new List<List<Vector3>>();
        }

        // Clearing precedes repopulating from the scene so that a new level never inherits points,
        // edges or waves from the previous one.
        mSpawnWaveList.Clear();
        mSpawnPointSets.Clear();
        mJumpEdgeSets.Clear();
        PopulateSpawnPointSets();
        PopulateJumpEdgeSets();		
		mSpawnWavesComplete = false;
		
		// Configure any survival-level specific components back to their uninitialized state.
		mTotalKillLimit = -1;
		mTotalKillCount = 0;
		mTotalSpawnCount = 0;
		mSpawnWaveTimer = -1;
		mIsSurvivalLevel = false;
		mDelayedSpawnCount = 0;
		
		// Initialize the two HUD items - kills and time left. Nothing to display any more.
		UIManager.HUDSetTimeKills(-1f, -1, false);

	}
	
	public static List<Vector3> FindSpawnPointSet(string spawn_point_set)
	{
		// Look up a list of points by the name given in the level definition.
		if(mSpawnPointSets.ContainsKey(spawn_point_set) == true)
		{
			return mSpawnPointSets[spawn_point_set];
		}
		
		return null;
	}
	
	public static SpawnWave FindSpawnWave(string spawn_wave_name)
	{
		if((mSpawnWaveList != null) && (mSpawnWaveList.ContainsKey(spawn_wave_name) == true))
		{
			return mSpawnWaveList[spawn_wave_name];
		}
		
		return null;
	}

    /**
     * \brief Update the state (mostly spawns) of every spawn wave that is not complete.
     * \return bool whether the level is complete. The completion may be success or failure.
     */
    public static bool Update(ref bool level_success, bool initial_spawn = false)
	{
		level_success = false;
		// A win that was already reached is returned before the timer runs, so a late time-out
		// cannot turn it into a loss.
		if(mSpawnWavesComplete)
		{
			level_success = true;
			return true;
		}
		
		// Update every active wave.
        foreach (SpawnWave current_wave in mSpawnWaveList.Values)
        {
            if (current_wave.mActive == true)
            {
                current_wave.Update(initial_spawn);
            }
        }
		
		// If this level has a time limit, then check that too.
		if(mSpawnWaveTimer > 0)
		{
			// Clamping to 0 lets the exact equality test below fire on the frame the time runs
			// out.
			mSpawnWaveTimer = Mathf.Max(0, mSpawnWaveTimer - Time.deltaTime);
			// With a kill limit the HUD shows the kills remaining. Otherwise it shows the kills so
			// far.
			UIManager.HUDSetTimeKills(mSpawnWaveTimer, mTotalKillLimit > 0 ? mTotalKillLimit - mTotalKillCount : mTotalKillCount, mTotalKillLimit > 0 ? true : false);
			
			if(mSpawnWaveTimer == 0)
			{
                // In a time-limited level, on time-out always take the player to the loss screen.
                level_success = false;
                return true;
			}
		}
		else
		{
			UIManager.HUDSetTimeKills(-1f, mTotalKillLimit > 0 ? mTotalKillLimit - mTotalKillCount : mTotalKillCount, mTotalKillLimit > 0 ? true : false);
		}
        
		if(mSpawnWavesComplete == true)
		{
		    level_success = true;
		}
		
		return mSpawnWavesComplete;
	}

	static SpawnWave GetSpawnWave(SceneObject creature)
	{
		if(creature == null)
		{
			return null;
		}

		foreach (SpawnWave current_wave in mSpawnWaveList.Values)
		{
			if(current_wave.mSpawnedList.Contains(creature) == true)
			{
				return current_wave;
			}
		}

		return null;
	}
	
	// Count the spawns still pending in all active waves.
	static int GetTotalSpawnsRemaining()
	{
		int total_spawns_left = 0;
        foreach (SpawnWave current_wave in mSpawnWaveList.Values)
        {
            if(current_wave.mActive == true)
			{
				total_spawns_left += current_wave.mRemainingSpawnCount;
			}
        }
		
		return total_spawns_left;
	}

	/**
	 * \brief Register that a specific creature was killed.
     * \param off_camera Called with true only in the case that the game engine is recycling the object 
     *      from off-camera, rather than the player killing it normally. This is dangerous - it means we can't
     *      guarantee to be meeting the total kill count in a survival level!
	 */
	public static void NotifyOnKilled(SceneObject creature, bool off_camera)
	{
		// At this point, if the kill was real, then either the creature was already damaged
        // or the creature hit the edge of the screen and was considered dead.
		if((off_camera == false) && (GetSpawnWave(creature) != null) &&
		    (GetSpawnWave(creature).mIgnoreKillCount == false))
		{
			// Good kill as far as finishing the level is concerned.
			mTotalKillCount++;
		}
        
		// Notify the waves until one reports it is done.
        foreach (SpawnWave current_wave in mSpawnWaveList.Values)
        {
            // Only the first wave reporting done gets to chain its next wave, because the loop
            // stops there.
            bool done = current_wave.NotifyOnKilled(creature, off_camera);
            if (done == true)
            {
                string next_wave = current_wave.mNextWave;
                if ((next_wave != null) && (next_wave != string.Empty))
                {
                    // A next wave name that was never added is ignored silently.
                    if (mSpawnWaveList.ContainsKey(next_wave) == true)
                    {
                        mSpawnWaveList[next_wave].Activate(false);
                    }
                }

                break;
            }
        }

        // Check if all the conditions to win have been met.
		if((mTotalKillLimit > 0) && (mTotalKillCount >= mTotalKillLimit))
		{
			// Reaching a positive kill limit wins regardless of how many waves are still
			// incomplete.
			mSpawnWavesComplete = true;
		}
		else
		{
			// You win only if all waves are complete - if there are some pending waves, then don't end the level.
			mSpawnWavesComplete = true;
			foreach (SpawnWave current_wave in mSpawnWaveList.Values)
			{
				if(current_wave.IsComplete() == false)
				{
					mSpawnWavesComplete = false;
					break;
				}
			}
		}
	}
	
	// This script function is a convenience for creating a spawn wave 
	// and setting the essential survival parameters all at once.
	[ScriptFunction("AddSpawnWave")]
	public static void AddSpawnWave(string wave_name, string prefab_name, string element_type,
	                                string spawn_point_set, int spawn_count, int respawn_count, int completion_count, string next_wave)
	{
        if ((wave_name == null) || (wave_name == string.Empty))
        {
            return;
        }
        // A duplicate name is ignored, so the first definition of a wave is kept.
        if (mSpawnWaveList.ContainsKey(wave_name) == true)
        {
            return;
        }

		
		// Add a new spawn wave with the given set of parameters.
		SpawnWave wave = new SpawnWave(wave_name, prefab_name, element_type, spawn_point_set, spawn_count, respawn_count, completion_count, next_wave);
        mSpawnWaveList.Add(wave_name, wave);
	}

    // This script function is a convenience for setting optional parameters for a spawn wave object.
    [ScriptFunction("SetSpawnWaveDetails")]
    public static void SetSpawnWaveDetails(string wave_name, float min_scale, float max_scale,
        float attack_percent, float campaign_scale, bool spawn_with_meteor, bool ignore_kill_count)
    {
        // Look up the wave by the indicated name, and set all the optional parameters at once.
        if (mSpawnWaveList.ContainsKey(wave_name) == true)
        {
            // An unknown wave name leaves every wave unchanged.
            mSpawnWaveList[wave_name].SetSpawnWaveDetails(min_scale, max_scale, attack_percent, campaign_scale, spawn_with_meteor, ignore_kill_count);
        }
    }

    [ScriptFunction("PopulateSpawnPointSets")]
    public static void PopulateSpawnPointSets()
    {
        GameObject spawns_owner = GameObject.Find("Spawns");
        if ((spawns_owner == null) || (spawns_owner.transform.childCount == 0))
            return;
        // Only the first child of "Spawns" is read. Its children are the sets and their children
        // are the points. Empty sets are skipped, and a repeated set name keeps the first set
        // found.
        Transform spawns_transform = spawns_owner.transform.GetChild(0);
        
        for (int transform_idx = 0, transform_count = spawns_transform.transform.childCount; transform_idx < transform_count; transform_idx++)
        {
            Transform set_transform = spawns_transform.transform.GetChild(transform_idx);
            if (set_transform.childCount > 0)
            {
                string spawn_set = set_transform.name;
                if (mSpawnPointSets.ContainsKey(spawn_set) == true)
                    continue;

                List<Vector3> new_positions = new List<Vector3>();
                mSpawnPointSets.Add(spawn_set, new_positions);

                for (int positions_idx = 0; positions_idx < set_transform.childCount; positions_idx++)
                {
                    Transform position_transform = set_transform.transform.GetChild(positions_idx);
                    new_positions.Add(position_transform.position);
                }
            }
        }
    }

	// Re-make a spawn set from a position/array reconstructed in code or data (since currently this data can be created in the level creation tool.)
	// First, only create one instance of the list, no matter how many times the script calls us back.
    [ScriptFunction("AddSpawnPointSet")]
    public static void AddSpawnPointSet(string set_name)
    {
        if ((set_name == null) || (set_name == string.Empty))
        {
            return;
        }
        if (mSpawnPointSets.ContainsKey(set_name) == true)
        {
            return;
        }

        List<Vector3> new_set = new List<Vector3>();
        mSpawnPointSets.Add(set_name, new_set);
	}

	[ScriptFunction("AddSpawnPoint")]
	public static void AddSpawnPoint(string set_name, float x, float y, float z)
	{
        if ((set_name == null) || (set_name == string.Empty))
        {
            return;
        }
        // Points for a set that was not created with AddSpawnPointSet are dropped, so that call
        // must come first.
        if (mSpawnPointSets.ContainsKey(set_name) == false)
        {
            return;
        }
        mSpawnPointSets[set_name].Add(new Vector3(x, y, z));
	}

	// This feature allows the script itself to start a wave timer, defferring spawns until later rather than starting with the level.
	[ScriptFunction("ActivateSpawnWave")]
	public static void ActivateSpawnWave(string wave_name, bool spawn_on_level_start)
	{
        if ((wave_name == null) || (wave_name == string.Empty))
        {
            return;
        }
        if (mSpawnWaveList.ContainsKey(wave_name) == false)
        {
            return;
        }
		mSpawnWaveList[wave_name].Activate(spawn_on_level_start);
	}
	
	// Total kill limit and max timer only apply to survival levels, when the user can replay indefinitely - these 
	// features support limiting the playtime.
	[ScriptFunction("TotalKillLimit")]
	public static void TotalKillLimit(int kill_limit)
	{
		// A limit of zero or less leaves the kill-limit win condition off.
		mTotalKillLimit = kill_limit;
	}
	
	[ScriptFunction("TimeLimit")]
	public static void TimeLimit(float time_limit)
	{
		mSpawnWaveTimer = time_limit;
	}
	
	[ScriptFunction("SetSurvivalLevel")]
	public static void SetSurvivalLevel()
	{
		mIsSurvivalLevel = true;
	}
	
	static public List<List<Vector3>> mJumpEdgeSets = null;
    [ScriptFunction("PopulateJumpEdgeSets")]
    public static void PopulateJumpEdgeSets()
    {
        // Edge sets use the same layout as spawns under "JumpEdgeSets", but they are unnamed, so
        // repeated calls append duplicates.
        GameObject edge_owner = GameObject.Find("JumpEdgeSets");
        if ((edge_owner == null) || (edge_owner.transform.childCount == 0))
            return;
        Transform edge_transform = edge_owner.transform.GetChild(0);

        for (int transform_idx = 0, transform_count = edge_transform.transform.childCount; transform_idx < transform_count; transform_idx++)
        {
            Transform set_transform = edge_transform.transform.GetChild(transform_idx);
            if (set_transform.childCount > 0)
            {
                List<Vector3> new_positions = new List<Vector3>();
                mJumpEdgeSets.Add(new_positions);

                for (int positions_idx = 0; positions_idx < set_transform.childCount; positions_idx++)
                {
                    Transform position_transform = set_transform.transform.GetChild(positions_idx);
                    new_positions.Add(position_transform.position);
                }
            }
        }
    }

	public static Vector3 ApplyJumpEdge(SceneObject scene_object)
	{
		// Apply every edge regardless, since one creature could encounter multiple edges while jumping.
		foreach(List<Vector3> edge in mJumpEdgeSets)
		{
			Vector3 edge_start = Vector3.zero;
			foreach(Vector3 edge_point in edge)
			{
				// Vector3.zero marks "no segment start yet". A point lying exactly at the world
				// origin is taken as a new start, not as the end of a segment.
				if(edge_start == Vector3.zero)
				{
					edge_start = edge_point;
				}
				else
				{
					// Compare the creature to an actual edge segment, not a line.
					Vector3 line_segment_point = GameManager.FindClosestPointOnLine(scene_object.mPosition, edge_start, edge_point);
					Vector3 difference_from_segment = scene_object.mPosition - line_segment_point;
					float height_difference = Mathf.Abs(difference_from_segment.y);
					difference_from_segment.y = 0;
					float distance_from_segment = difference_from_segment.sqrMagnitude;

					// Both sides are squared. The creature must be horizontally within half its
					// hit box depth of the segment and within 2 units vertically. For example,
					// mHitBox.z = 2 gives a threshold of 2*2*0.25 = 1, which is a 1 unit radius.
					if((distance_from_segment < (scene_object.mHitBox.z * scene_object.mHitBox.z * 0.25f)) && (height_difference < 2.0f))
					{	
						// Find the horizontal direction perpendicular to the edge.
						Vector3 edge_vector = edge_point - edge_start;
						edge_vector.y = 0;
						edge_vector.Normalize();
						// Crossing the flattened edge with up gives a horizontal perpendicular.
						// Its side depends on point order: an edge running along +x gives +z.
						// Reordering the points in the scene flips which way creatures are tossed.
						Vector3 toss_direction = Vector3.Cross(edge_vector, Vector3.up);
						
						// Move the point away from the edge along that direction and drop it onto the ground.
						Vector3 toss_position = line_segment_point + toss_direction * 10.0f;
						GameManager.GetGroundPosition(ref toss_position);						
						
						// Only apply this toss to one of several colliding edges.
						return toss_position;
					}

					edge_start = edge_point;
				}
			}
		}
		
		// Vector3.zero means no edge was touched, so callers have to treat zero as "no jump".
		return Vector3.zero;
	}
}
