// Stand-in for the game engine (UnityEngine): immediate-mode GUI, input, screen, application, quality settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIContent
	{
		public string text;
		public GUIContent() { text = string.Empty; }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			alignment = other.alignment;
			normal.background = other.normal.background;
		}
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle();
	}

	/// <summary>One control drawn in a frame, as the host sees it.</summary>
	public class GUIControl
	{
		public string kind;
		public string caption;
		public Rect rect;
		public Color color;
		public override string ToString() { return kind + " \"" + caption + "\" " + rect + " " + color; }
	}

	public static class GUI
	{
		static List<GUIControl> s_drawing = new List<GUIControl>();
		static List<Vector2> s_scrollOffsets = new List<Vector2>();
		static int s_clickIndex = -1, s_typeIndex = -1;
		static string s_typed;
		internal static int s_pendingClick = -1, s_pendingType = -1;
		internal static string s_pendingText;

		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();

		/// <summary>The controls drawn in the last frame, in order.</summary>
		public static List<GUIControl> lastFrame = new List<GUIControl>();

		internal static void BeginFrame()
		{
			s_drawing = new List<GUIControl>();
			s_scrollOffsets.Clear();
			s_clickIndex = s_pendingClick; s_pendingClick = -1;
			s_typeIndex = s_pendingType; s_pendingType = -1;
			s_typed = s_pendingText;
			color = Color.white;
		}

		internal static void EndFrame() { lastFrame = s_drawing; }

		static int Add(string kind, string caption, Rect rect)
		{
			foreach (Vector2 o in s_scrollOffsets) { rect.x += o.x; rect.y += o.y; }
			GUIControl c = new GUIControl();
			c.kind = kind;
			c.caption = caption ?? string.Empty;
			c.rect = rect;
			c.color = color;
			s_drawing.Add(c);
			return s_drawing.Count - 1;
		}

		static bool Clicked(int index) { if (index != s_clickIndex) return false; s_clickIndex = -1; return true; }

		public static bool Button(Rect position, string text) { return Clicked(Add("Button", text, position)); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content.text); }
		/// <summary>
		/// The style is ignored, so it never affects the button here, unlike Unity, which draws and
		/// sizes the control with it.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, content.text); }

		public static void Label(Rect position, string text) { Add("Label", text, position); }
		public static void Label(Rect position, GUIContent content) { Label(position, content.text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Label(position, content.text); }

		public static void Box(Rect position, GUIContent content) { Add("Box", content.text, position); }

		public static string TextField(Rect position, string text)
		{
			int i = Add("TextField", text, position);
			if (i != s_typeIndex) return text;
			s_typeIndex = -1;
			s_drawing[i].caption = s_typed;
			return s_typed;
		}

		/// <summary>
		/// Every item is added with the same whole rect, so toolbar and grid items overlap; Unity
		/// divides the rect among the items.
		/// </summary>
		static int Items(string kind, Rect position, int selected, string[] texts)
		{
			int result = selected;
			for (int i = 0; i < texts.Length; i++)
				if (Clicked(Add(kind, texts[i], position))) result = i;
			return result;
		}

		public static int Toolbar(Rect position, int selected, string[] texts) { return Items("Toolbar", position, selected, texts); }
		/// <summary>
		/// xCount is ignored here; Unity lays the items out that many to a row.
		/// </summary>
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return Items("SelectionGrid", position, selected, texts); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Vector2 offset = new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y);
			foreach (Vector2 o in s_scrollOffsets) { offset.x -= o.x; offset.y -= o.y; }
			Add("ScrollView", string.Empty, position);
			s_scrollOffsets.Add(offset);
			return scrollPosition;
		}

		public static void EndScrollView() { if (s_scrollOffsets.Count > 0) s_scrollOffsets.RemoveAt(s_scrollOffsets.Count - 1); }
	}

	public static class Input
	{
		static HashSet<KeyCode> s_pending = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();
		internal static void Press(KeyCode key) { s_pending.Add(key); }
		internal static void BeginFrame() { s_down = s_pending; s_pending = new HashSet<KeyCode>(); }
		internal static void EndFrame() { s_down.Clear(); }
		/// <summary>True in the one frame after the host pressed the key.</summary>
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed and is never the window's, unlike Unity.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class QualitySettings
	{
		static int s_level = 3;
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int antiAliasing;
		public static int GetQualityLevel() { return s_level; }
		/// <summary>
		/// The flag is ignored by both level changes; in Unity it decides whether expensive changes
		/// such as anti-aliasing are applied.
		/// </summary>
		public static void IncreaseLevel(bool applyExpensiveChanges) { if (s_level < names.Length - 1) s_level++; }
		public static void DecreaseLevel(bool applyExpensiveChanges) { if (s_level > 0) s_level--; }
		internal static void Reset() { s_level = 3; antiAliasing = 0; }
	}

	public static class Application
	{
		static string s_pendingLevel;
		internal static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();

		/// <summary>URLs opened and scripts evaluated, in order (no browser here).</summary>
		public static List<string> opened = new List<string>();

		public static string loadedLevelName { get; private set; }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return true; } }

		public static void OpenURL(string url) { opened.Add(url); Console.WriteLine("[open] " + url); }
		public static void ExternalEval(string script) { opened.Add(script); Console.WriteLine("[eval] " + script); }

		/// <summary>The level loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { s_pendingLevel = name; }

		internal static void ProcessLevelLoad()
		{
			string name = s_pendingLevel;
			s_pendingLevel = null;
			if (name == null) return;
			Action build;
			if (!s_scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			Scene.Unload();
			loadedLevelName = name;
			build();
			Scene.SendToAll("OnLevelWasLoaded", 0);
		}

		internal static void Reset() { s_pendingLevel = null; loadedLevelName = null; opened.Clear(); }
	}
}
