// Stand-in for the Unity engine: the console log; the host keeps what is logged.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, whereas Unity gives true in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message)
        {
            UnityHost.Record(Text(message), false);
        }

        internal static void LogWarning(object message)
        {
            UnityHost.Record("Warning: " + Text(message), false);
        }

        public static void LogError(object message)
        {
            UnityHost.Record("Error: " + Text(message), true);
        }

        internal static void LogException(Exception exception)
        {
            UnityHost.Record("Exception: " + exception, true);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
