// Stand-in for UnityEngine: Application (level loading through the host's scene set-ups, paths, quit) and Caching.
using System;
using UnityStub;

namespace UnityEngine
{
	public sealed class Application
	{
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>
		/// Sets the pending level without checking the name, while Unity logs an error for a level
		/// that is not in the build.
		/// </summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void LoadLevel(int index)
		{
			if (index >= 0 && index < Engine.SceneNames.Count) LoadLevel(Engine.SceneNames[index]);
			else Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
		}
		public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.SceneNames.Contains(levelName); }
		public static float GetStreamProgressForLevel(string levelName) { return CanStreamedLevelBeLoaded(levelName) ? 1f : 0f; }
		public static void Quit() { Engine.Quit(); }
		public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }
	}

	public sealed class Caching
	{
		public static bool enabled { get; set; } = true;
		public static bool ready { get { return true; } }
	}
}
