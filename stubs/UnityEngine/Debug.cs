// Stand-in for the Unity engine (UnityEngine.Debug): log text goes to StandIn.Log (stdout by default); drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(null, message); }
		public static void Log(object message, Object context) { Write(null, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where it pauses the editor.
		/// </summary>
		public static void Break() { }

		private static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Action<string> log = StandIn.Log;
			if (log != null) log(prefix == null ? text : prefix + text);
		}
	}
}
