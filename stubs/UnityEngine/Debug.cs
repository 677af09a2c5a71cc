// Stand-in for the Unity engine (UnityEngine.dll): Debug, writing the log to standard output. Warnings, errors and
// exceptions are prefixed ("WARNING: ", "ERROR: ", "EXCEPTION: ") so that they can be told apart.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public sealed partial class Debug
    {
        static readonly object s_Lock = new object();

        /// <summary>
        /// Always true in this stub; in Unity it is false in player builds made without the
        /// development option.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            string prefix = type == LogType.Warning ? "WARNING: " : type == LogType.Error ? "ERROR: "
                : type == LogType.Exception ? "EXCEPTION: " : type == LogType.Assert ? "ASSERT: " : "";
            lock (s_Lock)
            {
                Console.Out.WriteLine(prefix + message);
                Console.Out.Flush();
            }
            Application.DispatchLog(message, stackTrace ?? "", type);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Text(message), null); }
        /// <summary>
        /// The context object is dropped in this stub; Unity uses it to highlight that object in
        /// the editor when the message is selected.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "");
            // The stub prints the trace a second time, on its own line after the prefixed message,
            // while Write passes it only to the log handlers.
            Console.Out.WriteLine(exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Text(message), null); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }

        /// <summary>
        /// Does nothing in this stub; in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }
        public static void ClearDeveloperConsole() { }

        // Drawing in the editor's scene view: nothing to draw here.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }
}
