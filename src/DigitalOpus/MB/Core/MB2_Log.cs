using UnityEngine;

namespace DigitalOpus.MB.Core
{
	/// <summary>
	/// Stand-in for Mesh Baker's logger: a message goes to the
	/// engine's log when its level is within the asked level; the formatted text is returned so
	/// that ObjectLog can keep it.
	/// </summary>
	public static class MB2_Log
	{
		public static void Log(MB2_LogLevel logLevel, string msg, MB2_LogLevel msgLevel)
		{
			if (msgLevel == MB2_LogLevel.none || msgLevel > logLevel)
			{
				return;
			}
			if (msgLevel == MB2_LogLevel.error)
			{
				Debug.LogError(msg);
			}
			else if (msgLevel == MB2_LogLevel.warn)
			{
				Debug.LogWarning(msg);
			}
			else
			{
				Debug.Log(msg);
			}
		}

		static string Write(MB2_LogLevel level, string format, object[] args)
		{
			string msg = string.Format("frame {0} {1}: {2}", Time.frameCount, level, string.Format(format, args));
			Log(level, msg, level);
			return msg;
		}

		public static string Error(string format, params object[] args) { return Write(MB2_LogLevel.error, format, args); }
		public static string Warn(string format, params object[] args) { return Write(MB2_LogLevel.warn, format, args); }
		public static string Info(string format, params object[] args) { return Write(MB2_LogLevel.info, format, args); }
		public static string LogDebug(string format, params object[] args) { return Write(MB2_LogLevel.debug, format, args); }
		public static string Trace(string format, params object[] args) { return Write(MB2_LogLevel.trace, format, args); }
	}
}
