// Stand-in for UnityEngine: Debug logging, printed through the engine's output.
using UnityStub;

namespace UnityEngine
{
	public sealed class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Engine.Print(Text(message)); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + Text(message)); }
		public static void LogError(object message) { Engine.Print("Error: " + Text(message)); }
	}
}
