// The host example: plays Unity's part and no more. It puts SplashObject on an empty GameObject, as the
// boot scene would, runs the engine stand-in's player loop and feeds it the events of a file.
//   dotnet run --project host -- [--seconds S] [--events FILE]
// Events, one a line: <time> click <UIManager method> [int] | set <object path> <value> |
//   swipe x1 y1 x2 y2 [secs] | tap x y | key <KeyCode> | state | show <object path> (a Text's text, a Slider's
//   value, a Toggle's state, a Camera's field of view, or whether the object is active) | show <Class.member>
//   (a public static of the game)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GameHost
{
  public const float kFrameTime = 1.0f / 30.0f;
  readonly List<string[]> mEvents = new List<string[]>();
  public readonly List<string> mOutput = new List<string>();
  readonly Queue<Vector3> mMouseMoves = new Queue<Vector3>();
  readonly Queue<KeyCode> mKeysUp = new Queue<KeyCode>();
  /// <summary>A button handler's exception is logged and the run goes on (the host run); tests leave it off and fail.</summary>
  public bool mLogExceptions;

  /// <summary>A new run of the game: the scene and the engine's clock start again, and SplashObject boots.</summary>
  public GameHost()
  {
    EngineLoop.Reset();
    PlayerPrefs.Reload();
    new GameObject("SplashObject").AddComponent<SplashObject>();
  }

  public void AddEvents(IEnumerable<string> lines)
  {
    foreach (string line in lines)
    {
      string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
      if (parts.Length >= 2 && !parts[0].StartsWith("#")) mEvents.Add(parts);
    }
    mEvents.Sort((a, b) => Num(a[0]).CompareTo(Num(b[0])));
  }

  /// <summary>Fires one event now (an events-file line without its time), then runs the given seconds.</summary>
  public void Do(string line, float seconds = 0.5f)
  {
    AddEvents(new[] { Time.realtimeSinceStartup.ToString(CultureInfo.InvariantCulture) + " " + line });
    Run(seconds);
  }
  public void Run(float seconds) { RunUntil(Time.realtimeSinceStartup + seconds); }

  /// <summary>Runs the player loop until the game clock reaches the given seconds, firing the events that fall due.</summary>
  public void RunUntil(float seconds)
  {
    while (Time.realtimeSinceStartup < seconds - 1e-4f)
    {
      if (mMouseMoves.Count > 0)
      {
        Vector3 m = mMouseMoves.Dequeue();
        Input.SimulateMouse(new Vector3(m.x, m.y, 0), m.z > 0);
      }
      while (mKeysUp.Count > 0 && !Input.GetKeyDown(mKeysUp.Peek())) Input.SimulateKey(mKeysUp.Dequeue(), false);
      while (mEvents.Count > 0 && Num(mEvents[0][0]) <= Time.realtimeSinceStartup + 1e-4f && mMouseMoves.Count == 0)
      {
        string[] e = mEvents[0];
        mEvents.RemoveAt(0);
        Fire(e);
      }
      EngineLoop.Frame(kFrameTime);
    }
  }

  void Fire(string[] e)
  {
    string verb = e[1];
    if (verb == "click")
    {
      UIManager ui = GameObject.Find("UIManager").GetComponent<UIManager>();
      MethodInfo m = typeof(UIManager).GetMethods().First(mi => mi.Name == e[2] && mi.GetParameters().Length == (e.Length > 3 ? 1 : 0));
      try
      {
        m.Invoke(ui, e.Length > 3 ? new object[] { int.Parse(e[3], CultureInfo.InvariantCulture) } : null);
      }
      catch (TargetInvocationException ex) when (mLogExceptions)
      {
        // as in Unity, an exception thrown by a button's handler is logged and the game goes on
        Print("exception: " + ex.InnerException.GetType().FullName + ": " + ex.InnerException.Message);
      }
    }
    else if (verb == "set")
    {
      GameObject go = GameObject.Find(e[2]);
      string value = string.Join(" ", e.Skip(3));
      UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
      UnityEngine.UI.Slider slider = go.GetComponent<UnityEngine.UI.Slider>();
      UnityEngine.UI.Toggle toggle = go.GetComponent<UnityEngine.UI.Toggle>();
      if (text != null) text.text = value;
      else if (slider != null) slider.value = Num(value);
      else if (toggle != null) toggle.isOn = bool.Parse(value);
    }
    else if (verb == "swipe" || verb == "tap")
    {
      Vector2 a = Pixel(e[2], e[3]);
      Vector2 b = verb == "swipe" ? Pixel(e[4], e[5]) : a;
      int steps = verb == "swipe" ? Math.Max(2, (int)Math.Round((e.Length > 6 ? Num(e[6]) : 0.2f) / kFrameTime)) : 1;
      for (int i = 0; i <= steps; i++)
      {
        Vector2 p = Vector2.Lerp(a, b, (float)i / steps);
        mMouseMoves.Enqueue(new Vector3(p.x, p.y, 1));
      }
      mMouseMoves.Enqueue(new Vector3(b.x, b.y, 0));
    }
    else if (verb == "key")
    {
      KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), e[2]);
      Input.SimulateKey(key, true);
      mKeysUp.Enqueue(key);
    }
    else if (verb == "show" && e[2].Contains('.') && !e[2].Contains('/'))
    {
      // a public static of the game: Class.member
      string[] member = e[2].Split('.');
      Type type = typeof(UIManager).Assembly.GetType(member[0]);
      MemberInfo info = type.GetMember(member[1], BindingFlags.Public | BindingFlags.Static)[0];
      Print("show: " + e[2] + " = " + (info is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)info).GetValue(null)));
    }
    else if (verb == "show")
    {
      GameObject go = GameObject.Find(e[2]);
      UnityEngine.UI.Text text = go == null ? null : go.GetComponent<UnityEngine.UI.Text>();
      UnityEngine.UI.Slider slider = go == null ? null : go.GetComponent<UnityEngine.UI.Slider>();
      UnityEngine.UI.Toggle toggle = go == null ? null : go.GetComponent<UnityEngine.UI.Toggle>();
      Camera camera = go == null ? null : go.GetComponent<Camera>();
      Print("show: " + e[2] + " = " + (go == null ? "(not active)" : text != null ? text.text : slider != null ? slider.value.ToString(CultureInfo.InvariantCulture) :
        toggle != null ? toggle.isOn.ToString() : camera != null ? "fieldOfView " + camera.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture) : "active").Replace("\n", " "));
    }
    else if (verb == "state")
    {
      Print(StateLine());
    }
  }

  static Vector2 Pixel(string x, string y) { return new Vector2(Num(x) * Screen.width, Num(y) * Screen.height); }
  static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

  public void Print(string line)
  {
    mOutput.Add(line);
    Console.WriteLine(line);
  }

  /// <summary>The state line, read from the game's public statics.</summary>
  public static string StateLine()
  {
    ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
    GameManager game = GameManager.Instance;
    object health = game == null ? null : typeof(GameManager).GetField("mPlayerHealth", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
    string dialog = "";
    GameObject ui = GameObject.Find("UIManager");
    Transform content = ui == null ? null : ui.transform.Find("MessageDialogGroup/MessageContent");
    if (content != null && content.gameObject.activeInHierarchy)
    {
      dialog = content.Find("Message/MessageType").GetComponent<UnityEngine.UI.Text>().text + ": " +
        content.Find("Message/Description").GetComponent<UnityEngine.UI.Text>().text;
    }
    return string.Format(CultureInfo.InvariantCulture,
      "state: t={0:0.00} level={1} profile={2} etherium={3} crystals={4} xp={5:0.##} player_level={6} health={7:0.#} focus={8:0.#} kills={9} alive={10} dialog={11}",
      Time.realtimeSinceStartup, Application.loadedLevelName, profile == null ? "" : profile.mName,
      profile == null ? 0 : ProfileManager.GetCurrency(), profile == null ? 0 : ProfileManager.GetCrystals(),
      profile == null ? 0 : profile.mPlayerXP, LevelManager.PlayerLevel, health ?? 0, game == null ? 0 : game.mPlayerFocus,
      SpawnWaveManager.mTotalKillCount, game == null || game.mTargetList == null ? 0 : game.mTargetList.Count, dialog);
  }

  public static int Main(string[] args)
  {
    float seconds = 10.0f;
    string events = null;
    for (int i = 0; i + 1 < args.Length; i += 2)
    {
      if (args[i] == "--seconds") seconds = Num(args[i + 1]);
      else if (args[i] == "--events") events = args[i + 1];
    }
    GameHost host = new GameHost { mLogExceptions = true };
    if (events != null) host.AddEvents(File.ReadAllLines(events));
    host.RunUntil(seconds);
    host.Print(StateLine());
    EngineLoop.Quit();
    return 0;
  }
}
