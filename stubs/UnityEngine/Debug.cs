// Stand-in for the Unity engine: Debug, the log (written to standard error).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			Write("Log", message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write("Log", string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception", exception);
		}

		// Pauses the editor; a player has nothing to pause.
		public static void Break()
		{
		}

		static void Write(string level, object message)
		{
			Console.Error.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
		}
	}
}
