// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent) and the old screen
// elements (GUIElement, GUITexture). Nothing is drawn; the loop calls OnGUI once a frame, and a click that
// StandIn.ClickGui (at a place) or StandIn.ClickGuiButton (by label, as GUILayout places the buttons where the
// stand-in draws nothing) set presses the first button of that frame's OnGUI that it falls on.
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText; }
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class GUIContent
	{
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public string text { get; set; }
		public Texture image { get; set; }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		// the click waiting for this frame's OnGUI: by a button's label, or at a point
		internal static string s_ClickLabel;
		internal static Vector2? s_ClickPoint;

		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static bool enabled { get; set; } = true;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return Pressed(position, text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(position, text); }

		internal static bool Pressed(Rect? position, string text)
		{
			if (!enabled) return false;
			if (s_ClickLabel != null && s_ClickLabel == text) { s_ClickLabel = null; return true; }
			if (s_ClickPoint.HasValue && position.HasValue && position.Value.Contains(s_ClickPoint.Value)) { s_ClickPoint = null; return true; }
			return false;
		}

		// a click that fell on no button of the frame's OnGUI presses nothing
		internal static void EndFrame()
		{
			s_ClickLabel = null;
			s_ClickPoint = null;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(null, text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(null, text); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
	}
}
