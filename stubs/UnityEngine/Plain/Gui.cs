// Stand-in for the Unity engine (UnityEngine): plain immediate-mode GUI and editor gizmos.
// Nothing is drawn (the stand-in engine runs no OnGUI or OnDrawGizmos); values set are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[System.Flags]
	public enum EventModifiers { None = 0, CapsLock = 32 }

	public class GUIContent
	{
		public GUIContent(string text) { this.text = text; }
		public string text { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			alignment = other.alignment;
		}

		/// <summary>An estimate: each character is 0.6 of the font size wide, a line 1.2 high (default size 13).</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13;
			int length = content == null || content.text == null ? 0 : content.text.Length;
			return new Vector2(length * size * 0.6f, size * 1.2f);
		}
	}

	public class GUISkin
	{
		private readonly Dictionary<string, GUIStyle> mStyles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!mStyles.TryGetValue(styleName, out style)) mStyles[styleName] = style = new GUIStyle();
			return style;
		}
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();

		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
