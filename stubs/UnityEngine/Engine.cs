// Part of a stand-in for the Unity engine: camera, immediate-mode GUI, physics ray casts, animation,
// audio, renderers, nav mesh and system queries, with only the members the game's scripts use.
// Nothing is drawn or heard; what the scripts set is kept and read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    // ---------------------------------------------------------------- Camera

    /// <summary>Perspective camera. Screen space: pixels, origin bottom-left, z = distance along forward.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float HalfHeight() { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float x = Vector3.Dot(d, t.right);
            float y = Vector3.Dot(d, t.up);
            float z = Vector3.Dot(d, t.forward);
            float h = HalfHeight();
            return new Vector3((x / (z * h * aspect) + 1f) * 0.5f * Screen.width,
                               (y / (z * h) + 1f) * 0.5f * Screen.height, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = HalfHeight();
            float x = (position.x / Screen.width * 2f - 1f) * h * aspect * position.z;
            float y = (position.y / Screen.height * 2f - 1f) * h * position.z;
            return t.position + t.right * x + t.up * y + t.forward * position.z;
        }

        /// <summary>The ray starts on the near plane and points away from the camera through the pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, (origin - transform.position).normalized);
        }
    }

    // ---------------------------------------------------------------- Immediate-mode GUI

    public enum TextAnchor { MiddleLeft = 3, MiddleCenter }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            normal.textColor = other.normal.textColor;
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle();
    }

    /// <summary>Draws nothing. A Button reports a click when the mouse is released inside its rect
    /// (GUI coordinates: y down from the top of the screen).</summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        public static void Label(Rect position, string text, GUIStyle style) { }

        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // Unlike Unity, which reports a click only when the press also started on this button,
            // any mouse release inside the rect counts here. It does not matter where the button
            // went down.
            if (!Input.GetMouseButtonUp(0))
                return false;
            float x = Input.mousePosition.x;
            float y = Screen.height - Input.mousePosition.y;
            return x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
        }
    }

    /// <summary>Low-level drawing: accepted and ignored.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadIdentity() { }
    }

    // ---------------------------------------------------------------- Physics

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    /// <summary>Ray casts against the colliders on active objects in the scene.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit hit in Cast(ray, maxDistance))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return Cast(ray, maxDistance).ToArray();
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in EngineLoop.FindAll<Collider>())
            {
                RaycastHit hit;
                if (collider.Raycast(ray, out hit, maxDistance))
                    hits.Add(hit);
            }
            return hits;
        }
    }

    /// <summary>A collider is hit from outside only: a ray starting inside it does not hit it (as in Unity).</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = ray.direction.normalized;
            float t;
            Vector3 normal;
            if (!enabled || !Intersect(ray.origin, dir, out t, out normal) || t > maxDistance)
                return false;
            hitInfo.point = ray.origin + dir * t;
            hitInfo.normal = normal;
            hitInfo.distance = t;
            hitInfo.collider = this;
            return true;
        }

        /// <summary>
        /// The base collider is never hit in this stub, and only a BoxCollider reports hits. In
        /// Unity, each collider type is hit by its own shape.
        /// </summary>
        internal virtual bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            return false;
        }

        /// <summary>World scale of the transform (the product of the local scales up the hierarchy).</summary>
        internal float[] WorldScale()
        {
            float[] s = { 1f, 1f, 1f };
            for (Transform t = transform; t != null; t = t.parent)
            {
                s[0] *= t.localScale.x;
                s[1] *= t.localScale.y;
                s[2] *= t.localScale.z;
            }
            return s;
        }

        internal Vector3[] Axes()
        {
            return new Vector3[] { transform.right, transform.up, transform.forward };
        }

        internal Vector3 WorldCenter(Vector3 center, float[] s, Vector3[] axes)
        {
            return transform.position + axes[0] * (center.x * s[0]) + axes[1] * (center.y * s[1]) + axes[2] * (center.z * s[2]);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            float[] s = WorldScale();
            Vector3[] axes = Axes();
            Vector3 m = o - WorldCenter(center, s, axes);
            float[] half = { Math.Abs(size.x * s[0]) * 0.5f, Math.Abs(size.y * s[1]) * 0.5f, Math.Abs(size.z * s[2]) * 0.5f };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            t = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; ++i)
            {
                float lo = Vector3.Dot(m, axes[i]);
                float ld = Vector3.Dot(d, axes[i]);
                if (Math.Abs(ld) < 1e-8f)
                {
                    if (lo < -half[i] || lo > half[i])
                        return false;
                    continue;
                }
                float t1 = (-half[i] - lo) / ld;
                float t2 = (half[i] - lo) / ld;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; axis = i; side = ld > 0f ? -1f : 1f; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax)
                    return false;
            }
            if (axis < 0 || tmin < 0f)
                return false;
            t = tmin;
            normal = axes[axis] * side;
            return true;
        }
    }

    // ---------------------------------------------------------------- Legacy animation

    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    /// <summary>One clip of an Animation. time advances with Time.deltaTime * speed while enabled (playing).</summary>
    public class AnimationState
    {
        public string name;
        public bool enabled;
        public float time;
        public float speed = 1f;
        public float weight;
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Default;

        internal float mFadeTarget;
        internal float mFadeRate;

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal bool Ends { get { return wrapMode == WrapMode.Default || wrapMode == WrapMode.Once; } }

        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }

        internal void Stop()
        {
            enabled = false;
            time = 0f;
            weight = 0f;
        }
    }

    /// <summary>
    /// Legacy animation player. Its clips come from the prefab line, e.g.
    /// <c>Animation(idle:2:loop, walk:1:loop, attack:1.5)</c>: a clip name, then optionally a length in
    /// seconds (default 1) and a WrapMode (default: plays once). A clip that is played but not listed
    /// is added then with the defaults; the indexer returns null for a clip that does not exist yet.
    /// A clip that plays once stops after its length, so IsPlaying turns false.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> mStates = new List<AnimationState>();

        public AnimationState this[string name] { get { return mStates.Find(s => s.name == name); } }

        public IEnumerator GetEnumerator() { return mStates.GetEnumerator(); }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        /// <summary>
        /// In Unity, Play returns false when the animation has no such clip. This stub adds the
        /// missing clip and always returns true.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = GetOrAdd(animation);
            foreach (AnimationState other in mStates)
            {
                if (other != state)
                    other.Stop();
            }
            if (!state.enabled)
                state.time = 0f;
            state.enabled = true;
            state.weight = 1f;
            state.mFadeTarget = 1f;
            state.mFadeRate = 0f;
            return true;
        }

        /// <summary>Fades the clip in and every other playing clip out over fadeLength seconds.</summary>
        public void CrossFade(string animation, float fadeLength)
        {
            AnimationState state = GetOrAdd(animation);
            foreach (AnimationState other in mStates)
            {
                if (other != state && other.enabled)
                {
                    other.mFadeTarget = 0f;
                    other.mFadeRate = fadeLength > 0f ? other.weight / fadeLength : 0f;
                }
            }
            if (!state.enabled)
            {
                state.enabled = true;
                state.time = 0f;
                state.weight = 0f;
            }
            state.mFadeTarget = 1f;
            state.mFadeRate = fadeLength > 0f ? 1f / fadeLength : 0f;
        }

        AnimationState GetOrAdd(string name)
        {
            AnimationState state = this[name];
            if (state == null)
            {
                state = new AnimationState { name = name };
                mStates.Add(state);
            }
            return state;
        }

        internal override void InitFromPrefab(string args)
        {
            foreach (string arg in args.Split(','))
            {
                string[] parts = arg.Trim().Split(':');
                if (parts[0].Length == 0)
                    continue;
                AnimationState state = GetOrAdd(parts[0].Trim());
                for (int i = 1; i < parts.Length; ++i)
                {
                    string p = parts[i].Trim();
                    float length;
                    WrapMode mode;
                    if (float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out length))
                        state.length = length;
                    else if (Enum.TryParse(p, true, out mode))
                        state.wrapMode = mode;
                }
            }
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState state in mStates)
            {
                if (!state.enabled)
                    continue;
                state.time += dt * state.speed;
                if (state.mFadeRate <= 0f)
                    state.weight = state.mFadeTarget;
                else if (state.weight < state.mFadeTarget)
                    state.weight = Math.Min(state.mFadeTarget, state.weight + state.mFadeRate * dt);
                else
                    state.weight = Math.Max(state.mFadeTarget, state.weight - state.mFadeRate * dt);
                if ((state.mFadeTarget == 0f && state.weight <= 0f) || (state.Ends && state.time >= state.length))
                    state.Stop();
            }
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            mStates = mStates.ConvertAll(s => s.Copy());
        }
    }

    // ---------------------------------------------------------------- Mecanim animator

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int shortNameHash;
        public int tagHash;
        public float normalizedTime;
        public float length;
        public bool loop;

        public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagHash; }
    }

    /// <summary>
    /// Layer 0 of an animator, without a controller graph. The states come from the prefab line, e.g.
    /// <c>Animator(idle_1:IdleRest:2:loop, victory_idle_1:Victory:1.8)</c>: a state name, then optionally a
    /// tag (default: the state name), a length in seconds (default 1) and "loop". A state that is entered
    /// but not listed is added then with the defaults. What stands in for the controller's transitions:
    /// CrossFade/Play enter the given state; setting a bool whose name is a state's tag enters that state;
    /// a state that does not loop returns to the default state (the first listed, else the first entered)
    /// when it ends. normalizedTime advances with Time.deltaTime * speed.
    /// </summary>
    public class Animator : Behaviour
    {
        class StateDef
        {
            public string name;
            public int hash;
            public int tagHash;
            public float length = 1f;
            public bool loop;
        }

        class Playing
        {
            public StateDef def;
            public float time;
        }

        public float speed = 1f;

        Dictionary<int, StateDef> mStates = new Dictionary<int, StateDef>();
        List<StateDef> mListed = new List<StateDef>();
        Dictionary<int, bool> mBools = new Dictionary<int, bool>();
        StateDef mDefault;
        Playing mCurrent;
        Playing mNext;
        float mFadeLeft;

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; ++k)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CrossFade(StringToHash(stateName), transitionDuration, layer, normalizedTime, stateName);
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CrossFade(stateNameHash, transitionDuration, layer, normalizedTime, null);
        }

        void CrossFade(int hash, float transitionDuration, int layer, float normalizedTime, string name)
        {
            StateDef def = GetState(hash, name);
            Playing entered = new Playing { def = def, time = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * def.length };
            if (mCurrent == null || transitionDuration <= 0f)
            {
                mCurrent = entered;
                mNext = null;
                return;
            }
            mNext = entered;
            mFadeLeft = transitionDuration * mCurrent.def.length;
        }

        public bool IsInTransition(int layerIndex) { return mNext != null; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(mCurrent); }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return Info(mNext); }

        public bool GetBool(int id)
        {
            bool value;
            return mBools.TryGetValue(id, out value) && value;
        }

        public void SetBool(int id, bool value)
        {
            mBools[id] = value;
            if (!value)
                return;
            StateDef target = mListed.Find(s => s.tagHash == id);
            Playing active = mNext ?? mCurrent;
            if (target != null && (active == null || active.def.tagHash != id))
                CrossFade(target.hash, 0.1f, 0, 0f, null);
        }

        StateDef GetState(int hash, string name)
        {
            StateDef def;
            if (!mStates.TryGetValue(hash, out def))
            {
                def = new StateDef { name = name, hash = hash, tagHash = hash };
                mStates[hash] = def;
            }
            if (mDefault == null)
                mDefault = def;
            return def;
        }

        static AnimatorStateInfo Info(Playing p)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (p == null)
                return info;
            info.shortNameHash = p.def.hash;
            info.fullPathHash = p.def.name != null ? StringToHash("Base Layer." + p.def.name) : p.def.hash;
            info.tagHash = p.def.tagHash;
            info.length = p.def.length;
            info.loop = p.def.loop;
            info.normalizedTime = p.def.length > 0f ? p.time / p.def.length : 0f;
            return info;
        }

        internal override void InitFromPrefab(string args)
        {
            foreach (string arg in args.Split(','))
            {
                string[] parts = arg.Trim().Split(':');
                string name = parts[0].Trim();
                if (name.Length == 0)
                    continue;
                StateDef def = GetState(StringToHash(name), name);
                for (int i = 1; i < parts.Length; ++i)
                {
                    string p = parts[i].Trim();
                    float length;
                    if (float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out length))
                        def.length = length;
                    else if (p.Equals("loop", StringComparison.OrdinalIgnoreCase))
                        def.loop = true;
                    else if (p.Length > 0)
                        def.tagHash = StringToHash(p);
                }
                mListed.Add(def);
            }
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime * speed;
            if (mCurrent != null)
                mCurrent.time += dt;
            if (mNext != null)
            {
                mNext.time += dt;
                mFadeLeft -= dt;
                if (mFadeLeft <= 0f)
                {
                    mCurrent = mNext;
                    mNext = null;
                }
            }
            if (mNext == null && mCurrent != null && !mCurrent.def.loop && mCurrent.def != mDefault && mCurrent.time >= mCurrent.def.length)
                mCurrent = new Playing { def = mDefault };
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            mStates = new Dictionary<int, StateDef>(mStates);
            mListed = new List<StateDef>(mListed);
            mBools = new Dictionary<int, bool>(mBools);
            if (mCurrent != null)
                mCurrent = new Playing { def = mCurrent.def, time = mCurrent.time };
            if (mNext != null)
                mNext = new Playing { def = mNext.def, time = mNext.time };
        }
    }

    // ---------------------------------------------------------------- Audio

    /// <summary>A blank placeholder clip: it lasts one second.</summary>
    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    /// <summary>Plays nothing. isPlaying is true from Play until Stop, or until the clip's length has
    /// passed (real time, scaled by pitch) when not looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        bool mPlaying;
        float mTime;

        public bool isPlaying { get { return mPlaying && clip != null; } }

        public void Play()
        {
            mPlaying = true;
            mTime = 0f;
        }

        public void Stop()
        {
            mPlaying = false;
            mTime = 0f;
        }

        internal override void EngineUpdate()
        {
            if (!mPlaying || clip == null || loop)
                return;
            mTime += Time.unscaledDeltaTime * Math.Abs(pitch);
            if (mTime >= clip.length)
                mPlaying = false;
        }
    }

    // ---------------------------------------------------------------- Effects and renderers

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public float startSpeed = 5f;
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        /// <summary>
        /// The shader source passed in is ignored here. In Unity, this constructor builds the
        /// material from that shader text.
        /// </summary>
        public Material(string contents) { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        /// <summary>
        /// This always returns true. In Unity, SetPass can return false when the pass cannot be
        /// used, and nothing should then be drawn.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool mOwnMaterial;

        /// <summary>This renderer's own copy of the material: made on first read, or when one is assigned.</summary>
        public Material material
        {
            get
            {
                if (!mOwnMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    mOwnMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value != null ? new Material(value) : null;
                mOwnMaterial = value != null;
            }
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            mOwnMaterial = false;
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class Sprite : Object { }

    public class Font : Object { }

    // ---------------------------------------------------------------- Navigation (no baked mesh)

    public enum NavMeshPathStatus { PathComplete, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public class NavMeshPath
    {
        Vector3[] mCorners = new Vector3[0];

        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners { get { return mCorners; } }

        public void ClearCorners() { mCorners = new Vector3[0]; }
    }

    /// <summary>No nav mesh is baked: sampling finds nothing and every path is invalid.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default(NavMeshHit);
            return false;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.ClearCorners();
            path.status = NavMeshPathStatus.PathInvalid;
            return false;
        }
    }

    // ---------------------------------------------------------------- Device and settings

    public static class SystemInfo
    {
        static string mDeviceId;

        /// <summary>A stable id for this machine: the SHA-1 (hex) of /etc/machine-id, or of the machine name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (mDeviceId == null)
                {
                    string source = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                    if (source.Length == 0)
                        source = Environment.MachineName;
                    mDeviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
                }
                return mDeviceId;
            }
        }

        public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
    }

    public static class QualitySettings
    {
        static int mLevel;

        public static void SetQualityLevel(int index) { mLevel = index; }

        public static int GetQualityLevel() { return mLevel; }
    }

    public static class Handheld
    {
        /// <summary>
        /// This has an empty body. In Unity, it vibrates the device on handheld platforms.
        /// </summary>
        public static void Vibrate() { }
    }
}
