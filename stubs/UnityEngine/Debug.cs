// Part of the stand-in for Unity: Debug (logs go to the console).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		internal static void LogException(Exception e) => Console.Out.WriteLine("Exception: " + e);
		/// <summary>
		/// Draws nothing here, while Unity shows the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}
