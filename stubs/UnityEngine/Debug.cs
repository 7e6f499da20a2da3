// Stand-in for the Unity engine's Debug: logging (quiet unless the host turns printing on; errors are
// always kept in Engine.Errors and written to standard error); Break is a no-op.
using System;

namespace UnityEngine {
	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) { }
	}

	public static class Debug {
		public static void Log(object message) { Write(message); }
		public static void Log(object message, Object context) { Write(message); }
		public static void LogWarning(object message) { Write(message); }
		public static void LogWarning(object message, Object context) { Write(message); }
		public static void LogError(object message) { Error(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Error(exception.ToString()); }
		public static void Break() { }

		static void Write(object message) {
			if (Engine.PrintLog) Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		static void Error(string text) {
			if (Engine.Errors.Count < 1000) Engine.Errors.Add(text);
			Console.Error.WriteLine(text);
		}
	}
}
