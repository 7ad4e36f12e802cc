// Stand-in for the Unity engine: facts about the running player, set by the host.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The platform is WindowsPlayer unless s_Platform is set, and Quit only counts calls where
    /// Unity would close the player.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13
    }

    public static class Application
    {
        internal const string DefaultProductName = "Merchants of the Caribbean";

        internal static string s_StreamingAssetsPath;
        internal static string s_ProductName;
        internal static RuntimePlatform s_Platform;
        internal static int s_QuitCount;

        static Application()
        {
            Reset();
        }

        public static string streamingAssetsPath => s_StreamingAssetsPath;

        public static string productName => s_ProductName;

        public static RuntimePlatform platform => s_Platform;

        public static bool isPlaying => true;

        public static void Quit()
        {
            s_QuitCount++;
        }

        internal static string DefaultStreamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        internal static void Reset()
        {
            s_StreamingAssetsPath = DefaultStreamingAssetsPath;
            s_ProductName = DefaultProductName;
            s_Platform = RuntimePlatform.WindowsPlayer;
            s_QuitCount = 0;
        }
    }
}
