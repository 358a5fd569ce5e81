// Stand-in for the Unity engine (not rebuilt): the immediate-mode GUI. Nothing is drawn; styles and the skin keep their
// settings. The engine calls OnGUI once a frame; a button is clicked, or a text field typed into, on the pass after the
// device asked (Host.ClickGui, Host.TypeGui: a field is named by the label drawn before it); else a button gives false
// and a field gives back its value.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		MiddleLeft = 3,
		MiddleCenter = 4,
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public sealed class GUIStyle
	{
		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			normal = new GUIStyleState { textColor = other.normal.textColor };
		}

		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState { textColor = Color.white };
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle button { get; set; } = new GUIStyle { alignment = TextAnchor.MiddleCenter };
		public GUIStyle label { get; set; } = new GUIStyle { wordWrap = true };
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle { wordWrap = true };
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		internal static string s_Click;                      // the button text the device clicks on this pass
		internal static string s_TypeAfter, s_Typed;         // the label before the field typed into, and the text
		static string s_LastLabel;

		public static bool Button(Rect position, string text) => Clicked(text);
		public static bool Button(Rect position, string text, GUIStyle style) => Clicked(text);
		public static void Label(Rect position, string text) { s_LastLabel = text; }
		public static void Label(Rect position, string text, GUIStyle style) { s_LastLabel = text; }
		public static string TextField(Rect position, string text) => Typed(text);
		public static string TextField(Rect position, string text, GUIStyle style) => Typed(text);
		public static string TextArea(Rect position, string text) => text;
		public static string TextArea(Rect position, string text, GUIStyle style) => text;
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => value;
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static void EndScrollView() { }

		static bool Clicked(string text)
		{
			if (s_Click != text) return false;
			s_Click = null;
			return true;
		}

		static string Typed(string text)
		{
			if (s_TypeAfter == null || s_TypeAfter != s_LastLabel) return text;
			s_TypeAfter = null;
			return s_Typed;
		}

		// After a pass: what the device asked for and nothing drew is dropped, with a line saying so.
		internal static void EndPass()
		{
			if (s_Click != null) Debug.LogError("gui " + s_Click + ": no such button shown");
			if (s_TypeAfter != null) Debug.LogError("guitype " + s_TypeAfter + ": no field shown after that label");
			s_Click = s_TypeAfter = s_Typed = s_LastLabel = null;
		}
	}

	public static class GUIUtility
	{
		// Internal in this Unity version: the game reaches it by reflection.
		internal static string systemCopyBuffer { get; set; } = "";
	}
}
