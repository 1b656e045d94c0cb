// Part of a stand-in for the Unity engine: only what the game's scripts call. It renders nothing;
// what the scripts read back is real. This file: objects and their hierarchy, behaviours and their
// messages, the player loop, time, input, screen, resources, player prefs, debug and application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    public string name = "";
    internal bool mDestroyed;

    public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }
    public static bool operator ==(Object a, Object b)
    {
      bool a_null = ReferenceEquals(a, null) || a.mDestroyed;
      bool b_null = ReferenceEquals(b, null) || b.mDestroyed;
      if (a_null || b_null) return a_null && b_null;
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !this); }
    public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
    public override string ToString() { return name + " (" + GetType().Name + ")"; }

    // Components are copied member by member; a component that keeps mutable collections copies them here.
    protected internal virtual void OnCloned() { }

    public static Object Instantiate(Object original) { return Instantiate(original, null); }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
      Object o = Instantiate(original, null);
      Transform t = o is GameObject go ? go.transform : ((Component)o).gameObject.transform;
      t.position = position;
      t.rotation = rotation;
      return o;
    }
    public static Object Instantiate(Object original, Transform parent)
    {
      if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
      GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
      GameObject clone = GameObject.CloneTree(source, parent);
      if (original is GameObject) return clone;
      int index = source.mComponents.IndexOf((Component)original);
      return clone.mComponents[index];
    }

    public static void Destroy(Object obj) { Destroy(obj, 0.0f); }
    public static void Destroy(Object obj, float t)
    {
      if (obj == null) return;
      // Assets are queued like scene objects, so a loaded prefab passed here is destroyed too;
      // Unity refuses to destroy an asset through Destroy and logs an error instead.
      EngineLoop.mDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
    }
    public static void DestroyObject(Object obj) { Destroy(obj); }

    public static void DontDestroyOnLoad(Object target)
    {
      GameObject go = target is GameObject g ? g : (target as Component)?.gameObject;
      // Called on a child, this keeps the child's whole root hierarchy across level loads; Unity
      // applies DontDestroyOnLoad only to root objects and logs a warning for a child.
      if (go != null) go.transform.root.gameObject.mPersistent = true;
    }
  }

  public sealed class GameObject : Object
  {
    internal List<Component> mComponents = new List<Component>();
    internal Transform mTransform;
    internal bool mActiveSelf = true;
    internal bool mIsAsset;
    internal bool mPersistent;
    public string tag = "Untagged";
    public int layer;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false) { }
    internal GameObject(string name, bool asset, bool rect = false)
    {
      this.name = name;
      mIsAsset = asset;
      mTransform = rect ? new RectTransform() : new Transform();
      mTransform.mGameObject = this;
      mComponents.Add(mTransform);
      if (!asset) EngineLoop.mRoots.Add(this);
    }

    public Transform transform { get { return mTransform; } }
    public bool activeSelf { get { return mActiveSelf; } }
    public bool activeInHierarchy
    {
      get
      {
        if (mDestroyed || !mActiveSelf) return false;
        Transform p = mTransform.mParent;
        return p == null || p.mGameObject.activeInHierarchy;
      }
    }
    internal bool InScene { get { return !mIsAsset; } }

    public void SetActive(bool value)
    {
      if (value == mActiveSelf) return;
      bool was = activeInHierarchy;
      mActiveSelf = value;
      if (InScene && was != activeInHierarchy) EngineLoop.NotifyActiveChanged(this, !was);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    public Component AddComponent(Type type)
    {
      if (type == typeof(RectTransform) || type == typeof(Transform))
      {
        if (type == typeof(RectTransform) && !(mTransform is RectTransform)) SwapToRectTransform();
        return mTransform;
      }
      // No RequireComponent attribute is read here, so required components are not added alongside
      // this one as Unity adds them, and a second component of a DisallowMultipleComponent type is
      // not refused as it is in Unity.
      Component c = (Component)Activator.CreateInstance(type);
      c.mGameObject = this;
      mComponents.Add(c);
      if (InScene) EngineLoop.NotifyAdded(c);
      return c;
    }
    void SwapToRectTransform()
    {
      Transform old = mTransform;
      RectTransform rt = new RectTransform();
      rt.mGameObject = this;
      rt.mParent = old.mParent;
      rt.mChildren = old.mChildren;
      rt.mLocalPosition = old.mLocalPosition;
      rt.mLocalRotation = old.mLocalRotation;
      rt.mLocalScale = old.mLocalScale;
      foreach (Transform c in rt.mChildren) c.mParent = rt;
      if (old.mParent != null) old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = rt;
      mComponents[mComponents.IndexOf(old)] = rt;
      mTransform = rt;
    }

    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    public Component GetComponent(Type type)
    {
      foreach (Component c in mComponents)
        if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
      return null;
    }
    public T GetComponentInChildren<T>()
    {
      if (!activeInHierarchy && !mIsAsset) return default(T);
      foreach (Component c in mComponents)
        if (!c.mDestroyed && c is T t) return t;
      foreach (Transform child in mTransform.mChildren)
      {
        T found = child.mGameObject.GetComponentInChildren<T>();
        if (found != null) return found;
      }
      return default(T);
    }

    /// <summary>Finds an active object by name, or by an 'a/b/c' path from a root object ('/a/b' from a root only).</summary>
    public static GameObject Find(string name)
    {
      if (string.IsNullOrEmpty(name)) return null;
      bool rooted = name.StartsWith("/");
      string path = rooted ? name.Substring(1) : name;
      string[] parts = path.Split('/');
      foreach (GameObject go in EngineLoop.AllObjects())
      {
        if (go.name != parts[0] || !go.activeInHierarchy) continue;
        if (rooted && go.mTransform.mParent != null) continue;
        if (parts.Length == 1) return go;
        Transform t = go.mTransform.Find(path.Substring(parts[0].Length + 1));
        if (t != null && t.mGameObject.activeInHierarchy) return t.mGameObject;
      }
      return null;
    }

    internal static GameObject CloneTree(GameObject source, Transform parent)
    {
      Dictionary<Object, Object> map = new Dictionary<Object, Object>();
      GameObject clone = CloneObject(source, map);
      clone.name = source.name + "(Clone)";
      foreach (KeyValuePair<Object, Object> pair in map)
      {
        if (!(pair.Value is Component comp) || comp is Transform) continue;
        for (Type t = comp.GetType(); t != null && t != typeof(Component); t = t.BaseType)
        {
          foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          {
            // Only fields typed as an Object are redirected to the clone's copies; arrays and
            // lists of Objects keep pointing into the source tree, whereas Unity also remaps
            // references held inside serialized arrays and lists.
            if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
            Object value = f.GetValue(comp) as Object;
            if (!ReferenceEquals(value, null) && map.TryGetValue(value, out Object mapped)) f.SetValue(comp, mapped);
          }
        }
        comp.OnCloned();
      }
      if (parent != null) clone.mTransform.SetParent(parent, false);
      foreach (GameObject go in Flatten(clone)) EngineLoop.NotifyCreated(go);
      return clone;
    }
    static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
    {
      GameObject go = new GameObject(source.name, false, source.mTransform is RectTransform);
      EngineLoop.mRoots.Remove(go);
      go.mActiveSelf = source.mActiveSelf;
      go.tag = source.tag;
      go.layer = source.layer;
      map[source] = go;
      Transform st = source.mTransform;
      Transform t = go.mTransform;
      t.CopyFrom(st);
      map[st] = t;
      foreach (Component c in source.mComponents)
      {
        if (c is Transform || c.mDestroyed) continue;
        // This is a shallow member-by-member copy, so private and non-serialized fields carry over
        // and collections stay shared with the source unless OnCloned replaces them; Unity's
        // Instantiate copies serialized fields only and leaves the others at their initial values.
        Component copy = c.CloneComponent();
        copy.mGameObject = go;
        go.mComponents.Add(copy);
        map[c] = copy;
      }
      foreach (Transform child in st.mChildren)
      {
        GameObject cc = CloneObject(child.mGameObject, map);
        cc.mTransform.mParent = t;
        t.mChildren.Add(cc.mTransform);
      }
      return go;
    }
    internal static IEnumerable<GameObject> Flatten(GameObject go)
    {
      yield return go;
      foreach (Transform child in go.mTransform.mChildren.ToArray())
        foreach (GameObject g in Flatten(child.mGameObject))
          yield return g;
    }
  }

  public class Component : Object
  {
    internal GameObject mGameObject;
    public GameObject gameObject { get { return mGameObject; } }
    public Transform transform { get { return mGameObject.mTransform; } }
    public new string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

    internal Component CloneComponent() { return (Component)MemberwiseClone(); }
    internal virtual void EngineUpdate() { }
    internal virtual void InitFromPrefab(string args) { }

    public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
    public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
  }

  public class Behaviour : Component
  {
    internal bool mEnabled = true;
    public bool enabled
    {
      get { return mEnabled; }
      set
      {
        if (mEnabled == value) return;
        mEnabled = value;
        if (mGameObject != null && mGameObject.InScene && mGameObject.activeInHierarchy && this is MonoBehaviour mb)
          EngineLoop.SendEnable(mb, value);
      }
    }
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool mAwoken;
    internal bool mStarted;
    internal List<Coroutine> mCoroutines = new List<Coroutine>();

    protected internal override void OnCloned()
    {
      mAwoken = false;
      mStarted = false;
      mCoroutines = new List<Coroutine>();
    }

    /// <summary>
    /// The first step runs at once even when the object is inactive; Unity refuses to start a
    /// coroutine on an inactive object and logs an error.
    /// </summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
      Coroutine co = new Coroutine(routine);
      mCoroutines.Add(co);
      co.Step();
      return co;
    }
  }

  public class YieldInstruction { }
  public class WaitForSeconds : YieldInstruction
  {
    internal float mSeconds;
    public WaitForSeconds(float seconds) { mSeconds = seconds; }
  }
  public sealed class Coroutine : YieldInstruction
  {
    readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
    float mWakeTime;
    internal bool mDone;
    internal Coroutine(IEnumerator routine) { mStack.Push(routine); }
    internal void Step()
    {
      if (Time.time < mWakeTime) return;
      while (mStack.Count > 0)
      {
        IEnumerator top = mStack.Peek();
        if (!top.MoveNext()) { mStack.Pop(); continue; }
        object y = top.Current;
        // Any other yielded value, a Coroutine included, waits only until the next frame's step;
        // Unity waits for a yielded Coroutine to run to its end.
        if (y is WaitForSeconds w) mWakeTime = Time.time + w.mSeconds;
        else if (y is IEnumerator nested) { mStack.Push(nested); continue; }
        return;
      }
      mDone = true;
    }
  }

  public class Transform : Component, IEnumerable
  {
    internal Transform mParent;
    internal List<Transform> mChildren = new List<Transform>();
    internal Vector3 mLocalPosition = Vector3.zero;
    internal Quaternion mLocalRotation = Quaternion.identity;
    internal Vector3 mLocalScale = Vector3.one;

    internal void CopyFrom(Transform t)
    {
      mLocalPosition = t.mLocalPosition;
      mLocalRotation = t.mLocalRotation;
      mLocalScale = t.mLocalScale;
      if (this is RectTransform a && t is RectTransform b) a.CopyRect(b);
    }

    public Transform parent
    {
      get { return mParent; }
      set { SetParent(value, true); }
    }
    public void SetParent(Transform p, bool worldPositionStays)
    {
      Vector3 pos = position;
      Quaternion rot = rotation;
      Vector3 scale = lossyScale;
      bool was = mGameObject.activeInHierarchy;
      if (mParent != null) mParent.mChildren.Remove(this);
      else EngineLoop.mRoots.Remove(mGameObject);
      mParent = p;
      if (p != null)
      {
        p.mChildren.Add(this);
        if (p.mGameObject.mPersistent) mGameObject.mPersistent = true;
      }
      else if (mGameObject.InScene) EngineLoop.mRoots.Add(mGameObject);
      if (worldPositionStays)
      {
        position = pos;
        rotation = rot;
        Vector3 ps = p == null ? Vector3.one : p.lossyScale;
        mLocalScale = new Vector3(ps.x != 0 ? scale.x / ps.x : scale.x, ps.y != 0 ? scale.y / ps.y : scale.y, ps.z != 0 ? scale.z / ps.z : scale.z);
      }
      if (mGameObject.InScene && was != mGameObject.activeInHierarchy) EngineLoop.NotifyActiveChanged(mGameObject, !was);
    }
    public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
    public int childCount { get { return mChildren.Count; } }
    public Transform GetChild(int index) { return mChildren[index]; }
    public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

    /// <summary>Finds a child by name, or by an 'a/b' path below this transform; inactive children are found too.</summary>
    public Transform Find(string path)
    {
      Transform t = this;
      foreach (string part in path.Split('/'))
      {
        if (part.Length == 0) continue;
        Transform next = null;
        foreach (Transform c in t.mChildren)
          if (c.mGameObject.name == part && !c.mGameObject.mDestroyed) { next = c; break; }
        if (next == null) return null;
        t = next;
      }
      return t;
    }
    public Transform FindChild(string path) { return Find(path); }

    public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
    public Vector3 position
    {
      get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
      set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
    }
    public Quaternion rotation
    {
      get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
      set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
    }
    public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }
    public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
    public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
    public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

    public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
      Vector3 s = lossyScale;
      Vector3 local = Quaternion.Inverse(rotation) * (p - position);
      return new Vector3(s.x != 0 ? local.x / s.x : 0, s.y != 0 ? local.y / s.y : 0, s.z != 0 ? local.z / s.z : 0);
    }
  }

  public class RectTransform : Transform
  {
    public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    // Anchors at the parent's centre (the default): the anchored position is the local position's x, y.
    public Vector2 anchoredPosition
    {
      get { return new Vector2(mLocalPosition.x, mLocalPosition.y); }
      set { mLocalPosition.x = value.x; mLocalPosition.y = value.y; }
    }
    public Vector2 sizeDelta = new Vector2(100, 100);
    // A prefab line "RectTransform(w, h)" gives the size.
    internal override void InitFromPrefab(string args)
    {
      string[] wh = args.Split(',');
      sizeDelta = new Vector2(float.Parse(wh[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(wh[1], System.Globalization.CultureInfo.InvariantCulture));
    }
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
    internal void CopyRect(RectTransform r)
    {
      anchorMin = r.anchorMin; anchorMax = r.anchorMax; anchoredPosition = r.anchoredPosition; sizeDelta = r.sizeDelta; pivot = r.pivot;
    }
    /// <summary>
    /// The size is sizeDelta alone and the anchors are never read; Unity adds the parent's size
    /// times (anchorMax - anchorMin), so the two agree only while both anchors are the same point.
    /// </summary>
    public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    public Vector2 offsetMax
    {
      get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
      set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
    }
  }

  /// <summary>
  /// The player loop: what Unity runs each frame. The host and the tests call Frame to advance the game.
  /// Order: Start for new behaviours, fixed steps at Time.fixedDeltaTime, Update and coroutines, LateUpdate,
  /// the engine components' own update, OnGUI, then the destroys requested this frame.
  /// </summary>
  public static class EngineLoop
  {
    internal static List<GameObject> mRoots = new List<GameObject>();
    internal static List<MonoBehaviour> mBehaviours = new List<MonoBehaviour>();
    internal static List<KeyValuePair<Object, float>> mDestroyQueue = new List<KeyValuePair<Object, float>>();
    static float mFixedAccumulator;
    static readonly Dictionary<Type, Dictionary<string, MethodInfo>> mMessages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

    internal static IEnumerable<GameObject> AllObjects()
    {
      foreach (GameObject root in mRoots.ToArray())
        foreach (GameObject go in GameObject.Flatten(root))
          if (!go.mDestroyed) yield return go;
    }
    internal static IEnumerable<T> FindAll<T>()
    {
      foreach (GameObject go in AllObjects())
      {
        if (!go.activeInHierarchy) continue;
        foreach (Component c in go.mComponents.ToArray())
          if (!c.mDestroyed && c is T t) yield return t;
      }
    }

    /// <summary>Ends the scene: every object is destroyed and time starts again (a new run of the game).</summary>
    public static void Reset()
    {
      foreach (GameObject root in mRoots.ToArray()) DestroyNow(root);
      mRoots.Clear();
      mBehaviours.Clear();
      mDestroyQueue.Clear();
      mFixedAccumulator = 0;
      Time.Reset();
      Input.Reset();
      Screen.SetResolution(1280, 720, true);
      Application.mLoadedLevelName = "";
    }

    public static void Frame(float dt = 1.0f / 30.0f)
    {
      Time.BeginFrame(dt);
      RunStarts();
      mFixedAccumulator += Time.deltaTime;
      float frame_delta = Time.deltaTime;
      // Every fixed step that the elapsed time covers runs, with no cap such as Unity's
      // Time.maximumDeltaTime. For example, Frame(0.1f) at the default 0.02 calls FixedUpdate five
      // times, and the 1e-6 slack keeps float rounding from dropping the fifth call.
      while (Time.fixedDeltaTime > 0 && mFixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
      {
        mFixedAccumulator -= Time.fixedDeltaTime;
        Time.mDeltaTime = Time.fixedDeltaTime;
        Send("FixedUpdate");
      }
      Time.mDeltaTime = frame_delta;
      RunStarts();
      Send("Update");
      // Coroutines step only for enabled behaviours on active objects, and they pause rather than
      // end otherwise. In Unity, a disabled behaviour's coroutines keep running, and deactivating
      // the object stops them for good.
      foreach (MonoBehaviour mb in Live())
        foreach (Coroutine co in mb.mCoroutines.ToArray()) { co.Step(); if (co.mDone) mb.mCoroutines.Remove(co); }
      Send("LateUpdate");
      foreach (Component c in FindAll<Component>().ToArray())
        if (!(c is Behaviour b) || b.enabled) c.EngineUpdate();
      Send("OnGUI");
      ProcessDestroys(false);
      Input.EndFrame();
    }

    /// <summary>The application quits: OnApplicationQuit to every behaviour, and the player prefs are written.</summary>
    public static void Quit()
    {
      Send("OnApplicationQuit");
      PlayerPrefs.Save();
    }

    static IEnumerable<MonoBehaviour> Live()
    {
      foreach (MonoBehaviour mb in mBehaviours.ToArray())
        if (!mb.mDestroyed && mb.mEnabled && mb.mGameObject.activeInHierarchy) yield return mb;
    }
    static void RunStarts()
    {
      foreach (MonoBehaviour mb in Live())
      {
        if (mb.mStarted || !mb.mAwoken) continue;
        mb.mStarted = true;
        Call(mb, "Start");
      }
    }
    static void Send(string message)
    {
      foreach (MonoBehaviour mb in Live())
      {
        if (!mb.mStarted && message != "OnApplicationQuit") continue;
        if (mb.mDestroyed || !mb.mEnabled || !mb.mGameObject.activeInHierarchy) continue;
        Call(mb, message);
      }
    }
    internal static void Call(MonoBehaviour mb, string message)
    {
      Type type = mb.GetType();
      if (!mMessages.TryGetValue(type, out Dictionary<string, MethodInfo> table))
        mMessages[type] = table = new Dictionary<string, MethodInfo>();
      if (!table.TryGetValue(message, out MethodInfo m))
      {
        for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
          m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        table[message] = m;
      }
      if (m == null) return;
      try
      {
        object r = m.Invoke(mb, null);
        if (r is IEnumerator routine) mb.StartCoroutine(routine);
      }
      catch (TargetInvocationException e)
      {
        // An exception thrown by a message leaves Frame at once, which skips the remaining
        // behaviours and every later phase; Unity logs such an exception and carries on with the
        // other scripts.
        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
      }
    }

    internal static void NotifyCreated(GameObject go)
    {
      if (go.mTransform.mParent == null && !mRoots.Contains(go)) mRoots.Add(go);
      foreach (Component c in go.mComponents.ToArray())
        if (c is MonoBehaviour mb) Register(mb);
      foreach (Component c in go.mComponents.ToArray())
        if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
    }
    internal static void NotifyAdded(Component c)
    {
      if (!(c is MonoBehaviour mb)) return;
      Register(mb);
      if (mb.mGameObject.activeInHierarchy) Wake(mb);
    }
    static void Register(MonoBehaviour mb) { if (!mBehaviours.Contains(mb)) mBehaviours.Add(mb); }
    static void Wake(MonoBehaviour mb)
    {
      if (!mb.mAwoken)
      {
        mb.mAwoken = true;
        Call(mb, "Awake");
      }
      if (mb.mEnabled && !mb.mDestroyed && mb.mGameObject.activeInHierarchy) Call(mb, "OnEnable");
    }
    internal static void SendEnable(MonoBehaviour mb, bool on)
    {
      if (on) Wake(mb);
      else Call(mb, "OnDisable");
    }
    internal static void NotifyActiveChanged(GameObject go, bool now_active)
    {
      foreach (GameObject g in GameObject.Flatten(go))
      {
        if (g != go && !g.mActiveSelf) continue;
        foreach (Component c in g.mComponents.ToArray())
        {
          if (!(c is MonoBehaviour mb) || mb.mDestroyed) continue;
          if (now_active) Wake(mb);
          else if (mb.mEnabled) Call(mb, "OnDisable");
        }
      }
    }

    static void ProcessDestroys(bool all)
    {
      foreach (KeyValuePair<Object, float> pair in mDestroyQueue.ToArray())
      {
        if (!all && pair.Value > Time.time) continue;
        mDestroyQueue.Remove(pair);
        DestroyNow(pair.Key);
      }
    }
    internal static void DestroyNow(Object obj)
    {
      if (ReferenceEquals(obj, null) || obj.mDestroyed) return;
      // A Transform passed in takes its whole object with it; Unity refuses to destroy a Transform
      // and logs an error instead.
      if (obj is GameObject go)
      {
        foreach (Transform child in go.mTransform.mChildren.ToArray()) DestroyNow(child.mGameObject);
        bool active = go.activeInHierarchy;
        foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c, active);
        go.mDestroyed = true;
        if (go.mTransform.mParent != null) go.mTransform.mParent.mChildren.Remove(go.mTransform);
        mRoots.Remove(go);
      }
      else if (obj is Transform t) DestroyNow(t.mGameObject);
      else if (obj is Component c)
      {
        DestroyComponent(c, c.mGameObject.activeInHierarchy);
        c.mGameObject.mComponents.Remove(c);
      }
      else obj.mDestroyed = true;
    }
    static void DestroyComponent(Component c, bool active)
    {
      if (c.mDestroyed) return;
      if (c is MonoBehaviour mb && !mb.mGameObject.mIsAsset)
      {
        if (active && mb.mEnabled) Call(mb, "OnDisable");
        if (mb.mAwoken) Call(mb, "OnDestroy");
        mBehaviours.Remove(mb);
      }
      c.mDestroyed = true;
    }

    /// <summary>A level load with no scene content: every object not kept by DontDestroyOnLoad goes.</summary>
    internal static void UnloadScene()
    {
      foreach (GameObject root in mRoots.ToArray())
        if (!root.mPersistent) DestroyNow(root);
    }
  }

  public static class Time
  {
    internal static float mDeltaTime;
    public static float deltaTime { get { return mDeltaTime; } }
    public static float unscaledDeltaTime { get; private set; }
    public static float fixedDeltaTime = 0.02f;
    public static float time { get; private set; }
    public static float realtimeSinceStartup { get; private set; }
    public static float timeScale = 1.0f;
    public static int frameCount { get; private set; }
    internal static void BeginFrame(float dt)
    {
      unscaledDeltaTime = dt;
      // This advances by the frame's dt rather than by the wall clock, so it stays in step with
      // simulated frames; in Unity it is real time and grows however long a frame actually takes.
      realtimeSinceStartup += dt;
      mDeltaTime = dt * timeScale;
      time += mDeltaTime;
      frameCount++;
    }
    internal static void Reset()
    {
      // time is not set back: a new run in the same process keeps the game's statics, and the times
      // they hold (gesture sequence states, the cast timestamp) must not lie in the new run's future.
      mDeltaTime = 0; unscaledDeltaTime = 0; realtimeSinceStartup = 0; frameCount = 0;
      timeScale = 1.0f; fixedDeltaTime = 0.02f;
    }
  }

  public static class Screen
  {
    public static int width { get; private set; } = 1280;
    public static int height { get; private set; } = 720;
    public static bool fullScreen = true;
    /// <summary>
    /// Width and height change at once here; Unity applies a resolution change only at the end of
    /// the frame.
    /// </summary>
    public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
  }

  public enum TouchPhase { Began }
  public struct Touch
  {
    public int fingerId;
    public Vector2 position;
    public TouchPhase phase;
  }

  public enum KeyCode
  {
    Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6,
    Keypad1 = 257, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad9 = 265,
  }

  /// <summary>Input as the host or a test sets it: the mouse and keys, with per-frame edges; no touches.</summary>
  public static class Input
  {
    static Vector3 mMousePosition;
    static readonly bool[] mButtons = new bool[3];
    static readonly bool[] mButtonsUp = new bool[3];
    static readonly HashSet<KeyCode> mKeys = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> mKeysDown = new HashSet<KeyCode>();
    static Touch[] mTouches = new Touch[0];

    public static Vector3 mousePosition { get { return mMousePosition; } }
    public static bool GetMouseButton(int button) { return mButtons[button]; }
    public static bool GetMouseButtonUp(int button) { return mButtonsUp[button]; }
    public static bool GetKeyDown(KeyCode key) { return mKeysDown.Contains(key); }
    public static Touch[] touches { get { return (Touch[])mTouches.Clone(); } }
    public static int touchCount { get { return mTouches.Length; } }

    /// <summary>Moves the mouse to a pixel position (y up from the bottom) with the left button held or not.</summary>
    public static void SimulateMouse(Vector3 position, bool down)
    {
      mMousePosition = position;
      if (!down && mButtons[0]) mButtonsUp[0] = true;
      mButtons[0] = down;
    }
    public static void SimulateKey(KeyCode key, bool down)
    {
      if (down && mKeys.Add(key)) mKeysDown.Add(key);
      if (!down) mKeys.Remove(key);
    }
    internal static void EndFrame()
    {
      Array.Clear(mButtonsUp, 0, 3);
      mKeysDown.Clear();
    }
    internal static void Reset()
    {
      EndFrame();
      Array.Clear(mButtons, 0, 3);
      mKeys.Clear();
      mTouches = new Touch[0];
      mMousePosition = Vector3.zero;
    }
  }

  public class TextAsset : Object
  {
    public string text { get; internal set; } = "";
  }

  /// <summary>
  /// Assets under Resources/ beside the program: .txt is a TextAsset, .prefab a placeholder prefab (one line an
  /// object, "path : Component, Component(args)"), art a blank asset of its type. No file: null.
  /// </summary>
  public static class Resources
  {
    static readonly Dictionary<string, Object> mCache = new Dictionary<string, Object>();
    static readonly Dictionary<string, string> mArtTypes = new Dictionary<string, string>
    {
      { ".wav", "AudioClip" }, { ".mp3", "AudioClip" }, { ".ogg", "AudioClip" },
      { ".png", "Texture2D" }, { ".jpg", "Texture2D" }, { ".tga", "Texture2D" }, { ".psd", "Texture2D" },
      { ".ttf", "Font" }, { ".otf", "Font" }, { ".mat", "Material" }, { ".fbx", "Mesh" }, { ".anim", "AnimationClip" },
      { ".controller", "RuntimeAnimatorController" }, { ".shader", "Shader" },
    };

    public static string RootPath
    {
      get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
    }

    public static Object Load(string path) { return Load(path, typeof(Object)); }
    public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    public static Object Load(string path, Type type)
    {
      string key = path + "|" + type.FullName;
      if (mCache.TryGetValue(key, out Object cached) && cached) return cached;
      string full = Path.Combine(RootPath, path);
      string dir = Path.GetDirectoryName(full);
      if (!Directory.Exists(dir)) return null;
      foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
      {
        if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(full)) continue;
        Object asset = LoadFile(file, Path.GetFileName(full), type);
        if (asset == null || !type.IsInstanceOfType(asset)) continue;
        mCache[key] = asset;
        return asset;
      }
      return null;
    }

    static Object LoadFile(string file, string name, Type type)
    {
      string ext = Path.GetExtension(file).ToLowerInvariant();
      if (ext == ".txt" || ext == ".json" || ext == ".xml" || ext == ".bytes")
        return new TextAsset { name = name, text = File.ReadAllText(file) };
      if (ext == ".prefab") return LoadPrefab(file, name);
      if (!mArtTypes.TryGetValue(ext, out string art)) return null;
      Type art_type = FindType(art);
      if (type != typeof(Object) && type.IsSubclassOf(typeof(Object)) && !type.IsAbstract && (art_type == null || !type.IsAssignableFrom(art_type)))
        art_type = type;   // a sprite or texture asked of an image file, as Unity's import settings decide
      if (art_type == null) return null;
      Object o = (Object)Activator.CreateInstance(art_type);
      o.name = name;
      return o;
    }

    static GameObject LoadPrefab(string file, string name)
    {
      GameObject root = null;
      foreach (string raw in File.ReadAllLines(file))
      {
        string line = raw;
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        line = line.Trim();
        if (line.Length == 0) continue;
        int colon = line.IndexOf(':');
        string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
        string comps = colon < 0 ? "" : line.Substring(colon + 1);
        List<KeyValuePair<string, string>> list = SplitComponents(comps);
        bool rect = list.Any(p => p.Key == "RectTransform");
        GameObject go;
        if (path == ".")
        {
          go = root = new GameObject(name, true, rect);
        }
        else
        {
          if (root == null) root = new GameObject(name, true);
          int slash = path.LastIndexOf('/');
          Transform parent = slash < 0 ? root.transform : root.transform.Find(path.Substring(0, slash));
          if (parent == null) throw new InvalidDataException(file + ": no parent for " + path);
          go = new GameObject(path.Substring(slash + 1), true, rect);
          go.mTransform.mParent = parent;
          parent.mChildren.Add(go.mTransform);
        }
        foreach (KeyValuePair<string, string> comp in list)
        {
          if (comp.Key == "RectTransform" || comp.Key == "Transform") { if (comp.Value != null) go.mTransform.InitFromPrefab(comp.Value); continue; }
          if (comp.Key == "inactive") { go.mActiveSelf = false; continue; }
          Type t = FindType(comp.Key);
          if (t == null) throw new InvalidDataException(file + ": no component type " + comp.Key);
          Component c = go.AddComponent(t);
          if (comp.Value != null) c.InitFromPrefab(comp.Value);
        }
      }
      return root ?? new GameObject(name, true);
    }

    static List<KeyValuePair<string, string>> SplitComponents(string s)
    {
      List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
      int i = 0;
      while (i < s.Length)
      {
        int comma = s.IndexOf(',', i), paren = s.IndexOf('(', i);
        if (paren >= 0 && (comma < 0 || paren < comma))
        {
          int close = s.IndexOf(')', paren);
          list.Add(new KeyValuePair<string, string>(s.Substring(i, paren - i).Trim(), s.Substring(paren + 1, close - paren - 1)));
          comma = s.IndexOf(',', close);
        }
        else
        {
          string n = (comma < 0 ? s.Substring(i) : s.Substring(i, comma - i)).Trim();
          if (n.Length > 0) list.Add(new KeyValuePair<string, string>(n, null));
        }
        if (comma < 0) break;
        i = comma + 1;
      }
      return list;
    }

    static readonly Dictionary<string, Type> mTypes = new Dictionary<string, Type>();
    internal static Type FindType(string name)
    {
      if (mTypes.TryGetValue(name, out Type found)) return found;
      foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
      {
        foreach (Type t in SafeTypes(a))
        {
          if ((t.Name == name || t.FullName == name) && typeof(Object).IsAssignableFrom(t)) { found = t; break; }
        }
        if (found != null) break;
      }
      mTypes[name] = found;
      return found;
    }
    static Type[] SafeTypes(Assembly a)
    {
      try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
    }
  }

  /// <summary>Player prefs kept in a file (GAME_PREFS, default ./prefs.txt), so a profile outlives the run.</summary>
  public static class PlayerPrefs
  {
    static Dictionary<string, string> mValues;

    static string FilePath { get { return Environment.GetEnvironmentVariable("GAME_PREFS") ?? "prefs.txt"; } }

    static Dictionary<string, string> Values
    {
      get
      {
        if (mValues != null) return mValues;
        mValues = new Dictionary<string, string>();
        if (File.Exists(FilePath))
        {
          foreach (string line in File.ReadAllLines(FilePath))
          {
            int tab = line.IndexOf('\t');
            if (tab > 0) mValues[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
          }
        }
        return mValues;
      }
    }
    static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
    static string Unescape(string s)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      for (int i = 0; i < s.Length; i++)
      {
        if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
        char c = s[++i];
        sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
      }
      return sb.ToString();
    }

    /// <summary>Forgets what was read, so the next call reads the file again (a new run of the program).</summary>
    public static void Reload() { mValues = null; }

    public static void SetString(string key, string value) { Values[key] = "s" + value; }
    public static int GetInt(string key, int defaultValue)
    {
      return Values.TryGetValue(key, out string v) && v.StartsWith("i") && int.TryParse(v.Substring(1), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
    }
    public static float GetFloat(string key, float defaultValue)
    {
      return Values.TryGetValue(key, out string v) && v.StartsWith("f") && float.TryParse(v.Substring(1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
    }
    public static string GetString(string key, string defaultValue)
    {
      return Values.TryGetValue(key, out string v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
    }
    public static void Save()
    {
      if (mValues == null) return;
      string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
      Directory.CreateDirectory(dir);
      File.WriteAllLines(FilePath, mValues.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
    }
  }

  public static class Debug
  {
    /// <summary>Every message logged this run, oldest first.</summary>
    public static readonly List<string> mLogHistory = new List<string>();
    public static bool mEcho = true;
    public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
    static void Write(string s)
    {
      mLogHistory.Add(s);
      if (mEcho) Console.Error.WriteLine(s);
    }
  }

  public static class Application
  {
    internal static string mLoadedLevelName = "";
    public static string loadedLevelName { get { return mLoadedLevelName; } }
    /// <summary>Loads a level: this game's scenes hold no objects, so loading one leaves only what DontDestroyOnLoad keeps.</summary>
    public static void LoadLevel(string name)
    {
      // Objects go at once and no OnLevelWasLoaded message is sent. In Unity, a LoadLevel takes
      // effect only after the calling frame, so the rest of that frame still sees the old scene,
      // and scripts then get OnLevelWasLoaded.
      EngineLoop.UnloadScene();
      mLoadedLevelName = name;
    }
  }
}
