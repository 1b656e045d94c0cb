/*
 * Collects timed debug drawing requests in static lists and draws them each time Update is called.
 * These include screen and world text, lines, rectangles, wire cubes and floating text. Update
 * also ages each request by the time since its previous call and drops any whose duration has run
 * out. Initialize must run first: it builds the line material and text style and creates the lists
 * that the request methods add to. Every request takes its ID from one shared counter, so
 * CancelRequest can search all lists for it. Floating text moves by issuing a new short world text
 * request each frame and cancelling the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugDraw
{
	/// <summary>
	/// Built in Initialize from inline shader source; Update sets its pass before any GL lines or
	/// rects are drawn.
	/// </summary>
	public static Material mLineMaterial;

	/// <summary>
	/// Fixed label box, in pixels, used for every text request; only the font size changes with
	/// screen width and size scalar.
	/// </summary>
	public static int kScreenTextWidth = 200;
	public static int kScreenTextHeight = 20;

	/// <summary>
	/// Null until Initialize runs; ScreenText checks for that, but the other request methods add to
	/// the lists directly.
	/// </summary>
	private static List <DebugTextInfo> mDebugTextList;
	private static List <DebugLineInfo> mDebugLineList;
	private static List <DebugRectInfo> mDebugRectList;
	public static List <DebugFloatingText> mDebugFloatingTextList;

	/// <summary>
	/// Only one message is held: a later Assert replaces one not yet dismissed, and Update clears
	/// it when its button is clicked.
	/// </summary>
	public static string mAssertMsg = null;

	/// <summary>
	/// Reused by DrawDebugText for each label; the shadow rect is the draw rect shifted one pixel
	/// right and down.
	/// </summary>
	public static Rect mShadowRect = new Rect();
	public static Rect mDrawRect = new Rect();
	/// <summary>
	/// Shared by all text requests, so DrawDebugText sets fontSize and textColor again before each
	/// label.
	/// </summary>
	public static GUIStyle mColorStyle = new GUIStyle();
	
	/// <summary>
	/// Set from the screen width in Initialize; a 1920-pixel-wide screen gives 48 for screen text
	/// and 38 for world text.
	/// </summary>
	public static int mScreenFontSize = 0;
	public static int mWorldFontSize = 0;

	/// <summary>
	/// Time.time at the last Update; the gap to the current time is what each request's duration
	/// loses per Update.
	/// </summary>
	public static float mUpdateTime = 0.0f;
	/// <summary>
	/// Zero means unset; Initialize stores the current clock only then, so GetSystemTime keeps
	/// counting from the first initialization.
	/// </summary>
	public static System.DateTime mSystemTime = new System.DateTime(0);

	/// <summary>
	/// Shared by all four request types and pre-incremented, so IDs start at 1 and are unique
	/// across the lists; -1 never matches one.
	/// </summary>
	public static int gDebugEventID = 0;

	public static void Initialize()
	{
		string shaderText = "Shader \"Lines/Colored Blended\" {SubShader {	Pass {		Blend SrcAlpha OneMinusSrcAlpha		ZWrite Off Cull Off Fog { Mode Off }		BindChannels { Bind \"vertex\", vertex Bind \"color\", color }	}}}";
		mLineMaterial = new Material(shaderText);
		mScreenFontSize = (int)(Screen.width * 0.025f);
		mWorldFontSize = (int)(Screen.width * 0.02f);
		mColorStyle.fontSize = mScreenFontSize;
		mColorStyle.font = Resources.Load("UI/BLKCHCRY") as Font;
		mUpdateTime = Time.time;
		
		if (mSystemTime == new System.DateTime(0))
		{
			mSystemTime = System.DateTime.Now;
		}

		// Calling Initialize again replaces the lists and drops any pending requests.
		mDebugTextList = new List <DebugTextInfo>();
		mDebugLineList = new List <DebugLineInfo>();
		mDebugRectList = new List <DebugRectInfo>();
		mDebugFloatingTextList = new List <DebugFloatingText>();

		mAssertMsg = null;
	}

	public static float GetSystemTime()
	{
		System.DateTime time = System.DateTime.Now;
		System.TimeSpan diff = time - mSystemTime;
		// Seconds since mSystemTime built from the hour, minute, second and millisecond parts; 1 h
		// 2 min 3.5 s gives 3600 + 120 + 3 + 0.5 = 3723.5.
		return diff.Hours*60*60 + diff.Minutes*60 + diff.Seconds + diff.Milliseconds/1000.0f;
	}

	/// <summary>
	/// One text request; mPosition is a GUI pixel position for screen text or a world point for
	/// world text, and mDuration counts down in Update.
	/// </summary>
	public class DebugTextInfo
	{
		public int mID;
		public bool mIsWorld;
		public Vector3 mPosition;
		public string mText;
		public Color mColor;
		public float mDuration;
		public float mSizeScalar;
	
		
		public DebugTextInfo(bool is_world, Vector3 pos, string text, Color color, float duration, float size_scalar = 1.0f)
		{
			mID = ++gDebugEventID;
			mIsWorld = is_world;
			mPosition = pos;
			mText = text;
			mColor = color;
			mDuration = duration;
			mSizeScalar = size_scalar;

		}
		
	};

	public class DebugLineInfo
	{
		public int mID;
		public bool mIsWorld;
		public Vector3 mStartPos;
		public Vector3 mEndPos;
		public Color mColor;
		public float mDuration;

		public DebugLineInfo(bool is_world, Vector3 start, Vector3 end, Color color, float duration)
		{
			mID = ++gDebugEventID;
			mIsWorld = is_world;
			mStartPos = start;
			mEndPos = end;
			mColor = color;
			mDuration = duration;
		}
	};

	public class DebugRectInfo
	{
		/// <summary>
		/// Selects which routine DrawDebugRect calls; None is stored but draws nothing.
		/// </summary>
		public enum eRectType
		{
			None = 0,
			ScreenRectWire,
			ScreenRectSolid,
			WorldRectWire,
			WorldRectSolid,
			WorldCube
		};

		public int mID;
		public eRectType mRectType;
		public Vector3 mPosition;
		/// <summary>
		/// Screen rects read x,y as width and height; world rects run x along camera right and y
		/// downward; cubes use all three as full extents around mPosition.
		/// </summary>
		public Vector3 mSize;
		public Color mColor;
		public float mDuration;

		public DebugRectInfo(eRectType rect_type, Vector3 pos, Vector3 width_height, Color color, float duration)
		{
			mID = ++gDebugEventID;
			mRectType = rect_type;
			mPosition = pos;
			mSize = width_height;
			mColor = color;
			mDuration = duration;
		}	
	};
	
	/// <summary>
	/// Text that rises and sways from a world point and fades in its last second, drawn by issuing
	/// a new world text request from Update each frame.
	/// </summary>
	public class DebugFloatingText
	{
		public const float kFloatSpeed = 0.5f;
		public const float kFloatHorisontalDist = 0.25f;
		public int mID;
		/// <summary>
		/// ID of the world text request issued on the previous update, or -1 before the first; it
		/// is cancelled before a new one is issued.
		/// </summary>
		public int mWorldTextID;
		public string mText;
		public Vector3 mStartPos;
		public float mStartTime;
		public Color mColor;
		public float mDuration;
		public float mSizeScalar;
		
		public DebugFloatingText(Vector3 world_pos, string text, Color color, float duration, float size_scalar = 1.0f)
		{
			mID = ++gDebugEventID;
			mWorldTextID = -1;
			mText = text;
			mStartPos = world_pos;
			mStartTime = Time.time;
			mColor = color;
			mDuration = duration;
			mSizeScalar = size_scalar;
		}

		public bool Update()
		{
			// Removes the previous label first so only one copy exists; on the first call -1
			// matches nothing.
			DebugDraw.CancelRequest(mWorldTextID);
			float life_time = (Time.time - mStartTime);
			// Returning here without issuing a new label leaves nothing behind, since the previous
			// one was just cancelled.
			if (life_time >= mDuration)
			{
				return true;
			}

			Vector3 draw_pos = mStartPos;
			// Rises kFloatSpeed units per second, e.g. 0.5 units after one second.
			draw_pos.y += kFloatSpeed * life_time;

			// The same offset goes to x and z, so the sway runs diagonally; sin(life_time*pi)
			// peaks at 0.25 when life_time is 0.5 s and is back to zero at 1 s.
			float offset = Mathf.Sin(life_time*Mathf.PI) * kFloatHorisontalDist;
			draw_pos.x = mStartPos.x + offset;
			draw_pos.z = mStartPos.z + offset;
			
			// The alpha multiplier stays 1 until less than one second remains, then equals the
			// remaining time: duration 3 at life 2.5 gives 0.5.
			float fade_mult = mDuration-life_time > 1.0f ? 1.0f : mDuration-life_time;
			
			Color color = new Color(mColor.r, mColor.g, mColor.b, mColor.a*fade_mult);
			// Three frames' worth of duration keeps the label alive until the next Update replaces
			// it, even if frame time varies somewhat.
			mWorldTextID = DebugDraw.WorldText(draw_pos, mText, color, Time.deltaTime*3.0f, mSizeScalar);

			return false;
		}
	};




	public static void CancelRequest(int request_id)
	{
		// Removing and then returning at once keeps the foreach from continuing over a changed
		// list; the lists are searched in order: text, lines, rects, floating text.
		foreach (DebugTextInfo request in mDebugTextList)
		{
			if (request.mID == request_id)
			{
				mDebugTextList.Remove(request);
				return;
			}
		}
		foreach (DebugLineInfo request in mDebugLineList)
		{
			if (request.mID == request_id)
			{
				mDebugLineList.Remove(request);
				return;
			}
		}
		foreach (DebugRectInfo request in mDebugRectList)
		{
			if (request.mID == request_id)
			{
				mDebugRectList.Remove(request);
				return;
			}
		}
		foreach (DebugFloatingText request in mDebugFloatingTextList)
		{
			if (request.mID == request_id)
			{
				// Also drops the floating text's current world label, which would otherwise linger
				// until its short duration runs out.
				CancelRequest(request.mWorldTextID);
				mDebugFloatingTextList.Remove(request);
				return;
			}
		}
	}

	/// <summary>
	/// Uses GUI.Button and GUI.Label, so it has to be called during an OnGUI pass, and only after
	/// Initialize.
	/// </summary>
	public static void Update()
	{
		float time = Time.time;
		// Measured against the previous call, so a second call within the same frame sees an
		// unchanged Time.time and ages nothing.
		float delta_time = time - mUpdateTime;
		mUpdateTime = time;

		if (mAssertMsg != null)
		{
			float aspect = (float)Screen.width/Screen.height;
			Vector3 pos = InputManager.ScreenVector3(0.3f, 0.1f*aspect);
			Vector3 size = InputManager.ScreenVector3(0.4f, 0.4f*aspect);
			GUIStyle msg_style = new GUIStyle(GUI.skin.button);
			msg_style.fontSize = (int)InputManager.ScreenDist(0.04f);
			msg_style.alignment = TextAnchor.MiddleCenter;
			msg_style.wordWrap = true;
			// Clicking the box clears the message, which dismisses it.
			if (GUI.Button(new Rect(pos.x, pos.y, size.x, size.y), mAssertMsg, msg_style))
			{
				mAssertMsg = null;
			}
		}

		//floating text
		List <DebugFloatingText> finished_list = new List <DebugFloatingText>();
		// Floating text runs first so the world text requests it issues are already in
		// mDebugTextList and get drawn in this same call.
		foreach (DebugFloatingText request in mDebugFloatingTextList)
		{
			bool finished = request.Update();
			if (finished)
			{
				// Finished items are collected and removed after the loop because changing a List
				// during foreach throws.
				finished_list.Add(request);
			}
		}
		while (finished_list.Count > 0)
		{
			mDebugFloatingTextList.Remove(finished_list[0]);
			finished_list.RemoveAt(0);
		}

		//debug screen text
		List <DebugTextInfo> text_finished_list = new List <DebugTextInfo>();
		foreach (DebugTextInfo request in mDebugTextList)
		{
			DrawDebugText(request);
			// Decremented after drawing, so even a zero-duration request is drawn once before
			// removal.
			request.mDuration -= delta_time;
			if (request.mDuration <= 0)
			{
				text_finished_list.Add(request);
			}
		}
		while (text_finished_list.Count > 0)
		{
			mDebugTextList.Remove(text_finished_list[0]);
			text_finished_list.RemoveAt(0);
		}


		//debug lines
		mLineMaterial.SetPass(0);
		List <DebugLineInfo> line_finished_list = new List <DebugLineInfo>();
		foreach (DebugLineInfo request in mDebugLineList)
		{
			DrawDebugLine(request);
			request.mDuration -= delta_time;
			if (request.mDuration <= 0)
			{
				line_finished_list.Add(request);
			}
		}
		while (line_finished_list.Count > 0)
		{
			mDebugLineList.Remove(line_finished_list[0]);
			line_finished_list.RemoveAt(0);
		}

		//debug rects
		List <DebugRectInfo> rect_finished_list = new List <DebugRectInfo>();
		foreach (DebugRectInfo request in mDebugRectList)
		{
			DrawDebugRect(request);
			request.mDuration -= delta_time;
			if (request.mDuration <= 0)
			{
				rect_finished_list.Add(request);
			}
		}
		while (rect_finished_list.Count > 0)
		{
			mDebugRectList.Remove(rect_finished_list[0]);
			rect_finished_list.RemoveAt(0);
		}
	}

	public static void Assert(string msg)
	{
		mAssertMsg = msg;
	}

	public static int ScreenText(float x, float y, string text, UnityEngine.Color color, float duration)
	{
		if (mDebugTextList == null)
		{
			// Returned when Initialize hasn't run yet.
			return -1;
		}
		DebugTextInfo request = new DebugTextInfo(false, new Vector3(x, y), text, color, duration);
		mDebugTextList.Add(request);
		return request.mID;
	}

	public static int ScreenLine(float x0, float y0, float x1, float y1, UnityEngine.Color color, float duration)
	{
		// Coordinates share the y-down pixel space that DrawDebugLine produces for world lines.
		DebugLineInfo request = new DebugLineInfo(false, new Vector3(x0, y0), new Vector3(x1, y1), color, duration);
		mDebugLineList.Add(request);
		return request.mID;
	}

	public static int ScreenRectWire(float x, float y, float width, float height, UnityEngine.Color color, float duration)
	{
		DebugRectInfo request = new DebugRectInfo(DebugRectInfo.eRectType.ScreenRectWire, new Vector3(x, y), new Vector3(width, height), color, duration);
		mDebugRectList.Add(request);
		return request.mID;
	}

	public static int ScreenRect(float x, float y, float width, float height, UnityEngine.Color color, float duration)
	{
		DebugRectInfo request = new DebugRectInfo(DebugRectInfo.eRectType.ScreenRectSolid, new Vector3(x, y), new Vector3(width, height), color, duration);
		mDebugRectList.Add(request);
		return request.mID;
	}

	//3D

	public static int WorldText(Vector3 pos, string text, UnityEngine.Color color, float duration, float size_scalar = 1.0f)
	{
		DebugTextInfo request = new DebugTextInfo(true, pos, text, color, duration, size_scalar);
		mDebugTextList.Add(request);
		return request.mID;
	}

	public static int WorldLine(Vector3 start_pos, Vector3 end_pos, UnityEngine.Color color, float duration)
	{

		DebugLineInfo request = new DebugLineInfo(true, start_pos, end_pos, color, duration);
		mDebugLineList.Add(request);
		return request.mID;
	}

	public static int WorldRect(bool solid, Vector3 start_pos, Vector3 size, UnityEngine.Color color, float duration)
	{
		DebugRectInfo.eRectType rect_type = (solid == true) ? DebugRectInfo.eRectType.WorldRectSolid : DebugRectInfo.eRectType.WorldRectWire;
		DebugRectInfo request = new DebugRectInfo(rect_type, start_pos, size, color, duration);
		mDebugRectList.Add(request);
		return request.mID;
	}

	/// <summary>
	/// Unlike WorldRect, start_pos is the cube's center and size its full extents.
	/// </summary>
	public static int WorldCube(Vector3 start_pos, Vector3 size, UnityEngine.Color color, float duration)
	{
		DebugRectInfo request = new DebugRectInfo(DebugRectInfo.eRectType.WorldCube, start_pos, size, color, duration);
		mDebugRectList.Add(request);
		return request.mID;
	}

	public static int FloatingText(Vector3 pos, string text, UnityEngine.Color color, float duration, float size_scalar = 1.0f)
	{
		// Timing starts at Time.time now; the label itself appears from the next Update on.
		DebugFloatingText request = new DebugFloatingText(pos, text, color, duration, size_scalar);
		mDebugFloatingTextList.Add(request);
		return request.mID;
	}

	public static void DrawDebugText(DebugTextInfo request) 
	{
		Vector3 pos = request.mPosition;
		if (request.mIsWorld == true)
		{
			// Every world request relies on GameManager.Instance returning an active camera.
			Camera camera = GameManager.Instance.GetActiveCamera();
			pos = camera.WorldToScreenPoint( request.mPosition );
			// WorldToScreenPoint measures y up from the bottom while GUI measures down from the
			// top, hence the flip; every world draw routine repeats it.
			pos.y = Screen.height - pos.y;
			// Font size is set on each call because the style is shared; a scalar of 1.5 at world
			// size 38 gives 57.
			mColorStyle.fontSize = (int)(mWorldFontSize * request.mSizeScalar);
		}
		else
		{
			mColorStyle.fontSize = (int)(mScreenFontSize * request.mSizeScalar);
		}
		mDrawRect = new Rect(pos.x, pos.y, kScreenTextWidth, kScreenTextHeight);
		mShadowRect = new Rect(pos.x+1, pos.y+1, kScreenTextWidth, kScreenTextHeight);
		// The shadow is drawn first in black with the request's alpha, and the colored text then
		// lands one pixel up and left of it.
		mColorStyle.normal.textColor = new UnityEngine.Color(0.0f, 0.0f, 0.0f, request.mColor.a);
		GUI.Label(mShadowRect, request.mText, mColorStyle);
		mColorStyle.normal.textColor = request.mColor;
		GUI.Label(mDrawRect, request.mText, mColorStyle);

	}

	public static void DrawDebugLine(DebugLineInfo request)
	{
		GL.Begin(GL.LINES);
		GL.Color(request.mColor);
		
		if (request.mIsWorld == false)
		{
			// Screen lines use their x,y as given, with z set to 0.
			GL.Vertex( new Vector3(request.mStartPos.x, request.mStartPos.y, 0) );
			GL.Vertex( new Vector3(request.mEndPos.x, request.mEndPos.y, 0) );
		}
		else
		{
			Camera camera = GameManager.Instance.GetActiveCamera();
			Vector3 pos0 = camera.WorldToScreenPoint( request.mStartPos );
			Vector3 pos1 = camera.WorldToScreenPoint( request.mEndPos );
			GL.Vertex( new Vector3(pos0.x, Screen.height - pos0.y, 0) );
			GL.Vertex( new Vector3(pos1.x, Screen.height - pos1.y, 0) );
		}

		GL.End();
	}

	public static void DrawDebugRect(DebugRectInfo request)
	{
		switch (request.mRectType)
		{
		case DebugRectInfo.eRectType.ScreenRectWire:
			DrawScreenRectWire(request);
			break;
		case DebugRectInfo.eRectType.ScreenRectSolid:
			DrawScreenRectSolid(request);
			break;
		case DebugRectInfo.eRectType.WorldRectWire:
			DrawWorldRectWire(request);
			break;
		case DebugRectInfo.eRectType.WorldRectSolid:
			DrawWorldRectSolid(request);
			break;
		case DebugRectInfo.eRectType.WorldCube:
			DrawWorldCubeWire(request);
			break;
		case DebugRectInfo.eRectType.None:
			break;
		// Unknown types draw nothing but still age out in Update.
		default:
			break;
		}
	}

	private static void DrawWorldRectSolid(DebugRectInfo request)
	{
		Camera camera = GameManager.Instance.GetActiveCamera();
		// The rect lies in the plane facing the camera: the x extent runs along camera right and
		// the y extent runs straight down from mPosition. Like lines and cubes, the corners are
		// projected and flipped into GUI pixel space before they are passed to GL.
		Vector3 right = Vector3.Cross(camera.transform.forward, Vector3.down);
		// Corners run around the rect: origin, along right, then down, then back; with camera
		// forward (0,0,1), right is (1,0,0). If the camera looks straight down, right is zero and
		// the rect collapses to its vertical edge.
		List <Vector3> corners = new List <Vector3>();
		corners.Add(request.mPosition);
		corners.Add(request.mPosition + right * request.mSize.x);
		corners.Add(request.mPosition + right * request.mSize.x + Vector3.down * request.mSize.y);
		corners.Add(request.mPosition + Vector3.down * request.mSize.y);

		GL.Begin(GL.QUADS);
		GL.Color(request.mColor);
		for (int i = 0; i < 4; ++i)
		{
			Vector3 screen_pos = camera.WorldToScreenPoint( corners[i] );
			GL.Vertex( new Vector3(screen_pos.x, Screen.height - screen_pos.y, 0) );
		}
		GL.End();
	}

	private static void DrawWorldRectWire(DebugRectInfo request)
	{
		Camera camera = GameManager.Instance.GetActiveCamera();
		// Same corners as DrawWorldRectSolid, drawn here as four separate edges.
		Vector3 right = Vector3.Cross(camera.transform.forward, Vector3.down);
		List <Vector3> corners = new List <Vector3>();
		corners.Add(request.mPosition);
		corners.Add(request.mPosition + right * request.mSize.x);
		corners.Add(request.mPosition + right * request.mSize.x + Vector3.down * request.mSize.y);
		corners.Add(request.mPosition + Vector3.down * request.mSize.y);

		for (int i = 0; i < 4; ++i)
		{
			Vector3 start_pos = camera.WorldToScreenPoint( corners[i] );
			// (i+1)%4 closes the outline from corner 3 back to corner 0.
			Vector3 end_pos = camera.WorldToScreenPoint( corners[(i+1)%4] );
			//Draw Wire
			GL.Begin(GL.LINES);
			GL.Color(request.mColor);
			GL.Vertex( new Vector3(start_pos.x, Screen.height - start_pos.y, 0) );
			GL.Vertex( new Vector3(end_pos.x, Screen.height - end_pos.y, 0) );
			GL.End();
		}
	}

	private static void DrawWorldCubeWire(DebugRectInfo request)
	{
		Vector3 pos = request.mPosition;
		// mPosition is the center, so each corner sits half an extent away from it.
		float x_half = request.mSize.x*0.5f;
		float y_half = request.mSize.y*0.5f;
		float z_half = request.mSize.z*0.5f;
		List <Vector3> corners = new List <Vector3>();
		for (int i = 0; i < 4; ++i)
		{
			// i = 0..3 gives (-x,+z), (-x,-z), (+x,-z), (+x,+z), walking around the top face at y
			// plus half the height.
			float x_scalar = (i < 2) ? -1.0f : 1.0f;
			float z_scalar = (i == 1 || i == 2) ? -1.0f : 1.0f;
			corners.Add( new Vector3(pos.x + x_half*x_scalar, pos.y + y_half, pos.z + z_half*z_scalar) );
		}

		Camera camera = GameManager.Instance.GetActiveCamera();
		for (int i = 0; i < 4; ++i)
		{
			// Draw top 
			GL.Begin(GL.LINES);
			GL.Color(request.mColor);
			Vector3 start_pos = camera.WorldToScreenPoint( corners[i] );
			Vector3 end_pos = camera.WorldToScreenPoint( corners[(i+1)%4] );
			GL.Vertex( new Vector3(start_pos.x, Screen.height - start_pos.y, 0) );
			GL.Vertex( new Vector3(end_pos.x, Screen.height - end_pos.y, 0) );
			GL.End();

			// Draw base
			GL.Begin(GL.LINES);
			GL.Color(request.mColor);
			// Base edges repeat the top edges shifted down by the full height.
			start_pos = camera.WorldToScreenPoint( corners[i] + Vector3.down*y_half*2 );
			end_pos = camera.WorldToScreenPoint( corners[(i+1)%4] + Vector3.down*y_half*2);
			GL.Vertex( new Vector3(start_pos.x, Screen.height - start_pos.y, 0) );
			GL.Vertex( new Vector3(end_pos.x, Screen.height - end_pos.y, 0) );
			GL.End();
			
			// Draw connection
			GL.Begin(GL.LINES);
			GL.Color(request.mColor);
			// A vertical edge from each top corner to the base corner under it, making 12 edges in
			// all.
			start_pos = camera.WorldToScreenPoint(corners[i]);
			end_pos = camera.WorldToScreenPoint(corners[i] + Vector3.down*y_half*2);
			GL.Vertex( new Vector3(start_pos.x, Screen.height - start_pos.y, 0) );
			GL.Vertex( new Vector3(end_pos.x, Screen.height - end_pos.y, 0) );
			GL.End();
		}
	}

	private static void DrawScreenRectWire(DebugRectInfo request)
	{
		List <Vector3> corners = new List <Vector3>();
		for (int i = 0; i < 4; ++i)
		{
			// Corners go (x,y), (x+w,y), (x+w,y+h), (x,y+h), so each consecutive pair is an edge.
			float width_scalar = (i == 0 || i == 3) ? 0.0f : 1.0f;
			float height_scalar = (i < 2) ? 0.0f : 1.0f;
			corners.Add( new Vector3(request.mPosition.x + request.mSize.x*width_scalar, request.mPosition.y + request.mSize.y*height_scalar, 0) );
		}
		// Identity model-view for the raw corner vertices; PopMatrix restores the previous matrix
		// afterward.
		GL.PushMatrix();
        GL.LoadIdentity();
		for (int i = 0; i < 4; ++i)
		{
			//Draw Wire
			GL.Begin(GL.LINES);
			GL.Color(request.mColor);
			GL.Vertex( corners[i] );
			GL.Vertex( corners[(i+1)%4] );
			GL.End();
		}
		GL.PopMatrix();
	}

	private static void DrawScreenRectSolid(DebugRectInfo request)
	{
		List <Vector3> corners = new List <Vector3>();
		for (int i = 0; i < 4; ++i)
		{
			float width_scalar = (i == 0 || i == 3) ? 0.0f : 1.0f;
			float height_scalar = (i < 2) ? 0.0f : 1.0f;
			corners.Add( new Vector3(request.mPosition.x + request.mSize.x*width_scalar, request.mPosition.y + request.mSize.y*height_scalar, 0) );
		}
		GL.PushMatrix();
        GL.LoadIdentity();

		// Uses the same corner order as DrawScreenRectWire, since QUADS needs its vertices in
		// order around the outline.
		GL.Begin(GL.QUADS);
		GL.Color(request.mColor);
		for (int i = 0; i < 4; ++i)
		{
			GL.Vertex( corners[i] );
		}
		GL.End();
		GL.PopMatrix();
	}
}
