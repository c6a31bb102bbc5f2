// Stand-in for the Unity engine's Debug: each call prints one line on standard output.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Log("Error: " + message); }

		public static void LogException(Exception exception)
		{
			StackFrame frame = new StackTrace(exception).GetFrame(0);
			System.Reflection.MethodBase at = frame == null ? null : frame.GetMethod();
			Log("Exception: " + exception.GetType().Name + ": " + exception.Message +
				(at == null ? "" : " (at " + at.DeclaringType?.Name + "." + at.Name + ")"));
		}
	}
}
