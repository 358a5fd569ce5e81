// Stand-in for the Unity engine (not rebuilt): Debug, writing the log to standard output.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static readonly object s_Lock = new object();

		public static bool isDebugBuild { get { return true; } }

		static void Write(LogType type, string text)
		{
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			lock (s_Lock) Console.Out.WriteLine(prefix + text);
		}

		static string Str(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Str(message)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, Str(message)); }
		public static void LogError(object message) { Write(LogType.Error, Str(message)); }
		public static void LogError(object message, Object context) { Write(LogType.Error, Str(message)); }

		public static void LogException(Exception exception) { LogException(exception, null); }

		public static void LogException(Exception exception, Object context)
		{
			// The trace ends where the host's reflection call into the game begins.
			string trace = exception.StackTrace ?? "";
			int cut = trace.IndexOf("   at InvokeStub_");
			if (cut < 0) cut = trace.IndexOf("   at System.Reflection.");
			if (cut > 0) trace = trace.Substring(0, cut).TrimEnd();
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + Environment.NewLine + trace);
		}

		// Pauses the editor; a player has no editor.
		public static void Break() { }
	}
}
