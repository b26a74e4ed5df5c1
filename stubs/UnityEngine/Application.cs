// Stand-in for Unity's Application: Quit stops the player loop; data lives under the working folder or GAME_DATA_DIR.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, OSXPlayer, WindowsEditor, LinuxEditor, OSXEditor }

    public static class Application
    {
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool isBatchMode => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static string productName => "Game";
        public static string companyName => "Dravirel";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static event Action quitting;

        public static void Quit() => Quit(0);
        /// <summary>
        /// exitCode is ignored here, where Unity's player exits with it.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.QuitRequested = true;
            quitting?.Invoke();
        }

        /// <summary>
        /// This only logs the URL, while Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }
}
