// Stand-in for UnityEngine: immediate-mode GUI (records the text drawn into UnityStub.Engine.GuiLines) and the legacy GUIText/GUITexture elements.
using UnityStub;

namespace UnityEngine
{
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		internal const float CharWidth = 8f, LineHeight = 16f;

		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Vector2 pixelOffset { get; set; }
		public TextAlignment alignment { get; set; }

		public Rect GetScreenRect()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = System.Math.Max(longest, l.Length);
			float w = longest * CharWidth, h = lines.Length * LineHeight;
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x, top = p.y * Screen.height + pixelOffset.y;
			if (alignment == TextAlignment.Center) x -= w / 2f;
			else if (alignment == TextAlignment.Right) x -= w;
			return new Rect(x, top - h, w, h);
		}
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
	}

	public sealed class GUISkin : Object { }

	public class GUIContent
	{
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { text = ""; this.image = image; }

		public string text { get; set; }
		public Texture image { get; set; }
	}

	public sealed class GUIStyle
	{
		public string name { get; set; } = "";

		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; set; }

		internal static void Draw(string text)
		{
			if (!string.IsNullOrEmpty(text)) Engine.GuiLines.Add(text);
		}

		public static void Label(Rect position, Texture image) { if (image != null && !string.IsNullOrEmpty(image.name)) Draw("[" + image.name + "]"); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw(text); }
	}

	public class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUI.Draw(text);
			if (func != null) func(id);
			return screenRect;
		}
		/// <summary>
		/// Empty here, whereas Unity opens a horizontal layout group that EndHorizontal closes.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}

	public class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";

		/// <summary>
		/// Does nothing here, whereas Unity rotates the GUI matrix around the pivot.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public class TextEditor
	{
		public GUIContent content = new GUIContent();

		/// <summary>
		/// Replaces the whole text with the clipboard, whereas Unity inserts it at the cursor, over
		/// any selection.
		/// </summary>
		public void Paste() { content.text = GUIUtility.systemCopyBuffer ?? ""; }
	}
}
