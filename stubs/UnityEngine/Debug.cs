// Stand-in for Unity's Debug: logs go to standard error.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity gives true only in the editor and development builds.
		/// </summary>
		public static bool isDebugBuild => true;
		public static void Log(object message, Object context = null) => Console.Error.WriteLine(message);
		public static void LogWarning(object message, Object context = null) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message, Object context = null) => Console.Error.WriteLine("Error: " + message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception exception, Object context = null) => Console.Error.WriteLine("Exception: " + exception);
	}
}
