using UnityEngine;

/// <summary>
/// The boot object. It waits for the expansion file check, then creates the persistent objects
/// that the scripts find by name, initializes the managers and loads the login level.
/// </summary>
public class SplashObject : MonoBehaviour
{
    // Outside release builds DownloadObbExample marks the expansion file as present at once.
    public const bool   kReleaseBuild = false;

    public static bool  mOBBDownloaded = false;

    //
    // Debug switches (all off by default)
    //
    public static bool  mDebugEnabled = false;
    public static bool  mDebugCreaturesUnlocked = false;
    public static bool  mDebugDamageEnabled = false;
    public static bool  mDebugDisplayHitBox = false;
    public static bool  mDebugFPSEnabled = false;
    public static bool  mDebugInvulnerable = false;
    public static bool  mDebugPortalsEnabled = false;
    public static bool  mDebugSmokeTest = false;
    /// <summary>
    /// Used in place of the options' fixed time step only while mDebugFPSEnabled is set and this is
    /// above zero.
    /// </summary>
    public static float mDebugFixedDeltaTime = 0f;
    public static float mDebugSmokeTestTimer = 0f;
    /// <summary>
    /// Cooldowns are divided by it and walk speed and focus recharge are multiplied by it, so it
    /// must stay 1 for normal play.
    /// </summary>
    public static float mDebugGameTimeScale = 1f;
    /// <summary>
    /// Percent taken off the creatures' speed while mDebugEnabled is set; 0 leaves it alone.
    /// </summary>
    public static int   mDebugSpeedScalar = 0;

    private bool        mStarted = false;

    void Start()
    {
        gameObject.AddComponent<DownloadObbExample>();
    }

    void Update()
    {
        if (mStarted || !mOBBDownloaded)
        {
            return;
        }
        mStarted = true;

        // The UI root comes first: the managers and rooms look its groups up by name.
        CreatePersistentObject("Prefabs/UIManager", "UIManager");

        // The managers are initialized before the camera rig is created, so MainGameCamera.Awake
        // finds the GameManager and does not initialize them a second time.
        LevelManager.Initialize();

        // The rig root is "MainGameObject" and its child camera is "MainGameCamera"
        // (GameManager.GetActiveCamera finds the camera by that name).
        CreatePersistentObject("Prefabs/MainGameCamera", "MainGameObject");

        LevelManager.LoadLevel("fe_login");
    }

    private static void CreatePersistentObject(string prefab_name, string object_name)
    {
        Object      prefab = Resources.Load(prefab_name);
        GameObject  obj = Instantiate(prefab) as GameObject;
        obj.name = object_name;
        DontDestroyOnLoad(obj);
    }
}
