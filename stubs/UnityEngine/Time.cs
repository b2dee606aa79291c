// Stand-in for UnityEngine: Time, driven by the engine's fixed frame step.
using UnityStub;

namespace UnityEngine
{
	public sealed class Time
	{
		public static float time { get { return (float)Engine.time; } }
		/// <summary>
		/// Outside fixed steps: a constant step times timeScale; Unity measures each frame.
		/// </summary>
		public static float deltaTime { get { return Engine.inFixed ? Engine.fixedDeltaTime : Engine.FrameStep * Engine.timeScale; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value < 0f ? 0f : value; } }
		public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
		public static int frameCount { get { return Engine.frame; } }
	}
}
