// Stand-in for UnityEngine: Screen and Resolution (a 1280x720 desktop by default; SetResolution stores the size).
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public sealed class Screen
	{
		internal const int DesktopWidth = 1280, DesktopHeight = 720;

		public static int width { get; private set; } = DesktopWidth;
		public static int height { get; private set; } = DesktopHeight;
		public static bool fullScreen { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution { width = DesktopWidth, height = DesktopHeight, refreshRate = 60 };
				if (fullScreen) { r.width = width; r.height = height; }
				return r;
			}
		}

		/// <summary>
		/// The new size takes effect at once; Unity switches resolution only when the current frame
		/// finishes.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			SetResolution(DesktopWidth, DesktopHeight, true);
			showCursor = true;
			lockCursor = false;
		}
	}
}
