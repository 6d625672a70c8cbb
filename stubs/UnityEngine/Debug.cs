// Stand-in for Unity's UnityEngine.Debug (the engine is not here); only what src/ calls.
// Messages go to the console (standard output; warnings and errors marked), as a development player's log does.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // The start plays a development player, so the project's debug-build logging is on.
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { Write("", message, null); }
        public static void Log(object message, Object context) { Write("", message, context); }
        public static void LogWarning(object message) { Write("Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args), null); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write("Warning: ", string.Format(format, args), context); }
        public static void LogError(object message) { Write("Error: ", message, null); }
        public static void LogError(object message, Object context) { Write("Error: ", message, context); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args), null); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write("Error: ", string.Format(format, args), context); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception, context); }

        // Pausing the editor: there is no editor here.
        public static void Break() { }
        public static void DebugBreak() { }

        static void Write(string kind, object message, Object context)
        {
            string text = kind + (message == null ? "Null" : message.ToString());
            if (!ReferenceEquals(context, null)) text += "  [" + context.name + "]";
            Console.Out.WriteLine(text);
            Console.Out.Flush();
        }
    }
}
