// Stand-in for the Unity engine (Application, Screen, SystemInfo, iPhoneSettings, Debug): values the host sets, logs to standard output.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, Hungarian = 18, Unknown = 40
    }

    public static class Application
    {
        static string s_Persistent;
        /// <summary>
        /// internetReachability is settable here and starts at a fixed value, unlike Unity, where
        /// it is read-only and reports the device's actual network.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// isEditor is always false in this stub, while Unity's isEditor is true when the player
        /// runs inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string persistentDataPath
        {
            get
            {
                if (s_Persistent == null) s_Persistent = Path.Combine(Path.GetTempPath(), "CanKnockdown");
                Directory.CreateDirectory(s_Persistent);
                return s_Persistent;
            }
            set { s_Persistent = value; }
        }
        public static string loadedLevelName { get { return Engine.s_LoadedLevelName; } }
        public static void LoadLevel(int index) { Engine.RequestLoad(index, null); }
        public static void LoadLevel(string name) { int i = Engine.SceneIndex(name); if (i >= 0) Engine.RequestLoad(i, null); }
        public static AsyncOperation LoadLevelAsync(int index) { var op = new AsyncOperation(); Engine.RequestLoad(index, op); return op; }
        /// <summary>
        /// OpenURL only records and logs the URL here, whereas Unity's OpenURL hands it to the
        /// platform to open.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("[OpenURL] " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320f;
    }

    public static class SystemInfo
    {
        public static int processorCount { get; set; } = 4;
        public static int systemMemorySize { get; set; } = 2048;
        public static string graphicsDeviceName { get; set; } = "Stand-in GPU";
        public static string deviceModel { get; set; } = "Stand-in Android device";
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
    }

    public enum iPhoneGeneration { Unknown = 0, iPhone = 1, iPhone3G = 2, iPhone3GS = 3, iPodTouch1Gen = 4, iPodTouch2Gen = 5, iPodTouch3Gen = 6, iPad1Gen = 7, iPhone4 = 8, iPodTouch4Gen = 9, iPad2Gen = 10, iPhone4S = 11, iPad3Gen = 12, iPhone5 = 13 }

    public static class iPhoneSettings
    {
        public static string model { get { return SystemInfo.deviceModel; } }
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            if (!Host.Quiet) Console.WriteLine(level + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); Host.Errors.Add(message == null ? "Null" : message.ToString()); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); Host.Errors.Add(exception.ToString()); }
        /// <summary>
        /// DrawLine draws nothing in this stub, whereas Unity draws the line in the editor's Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void Break() { Write("", "[Debug.Break]"); }
        public static void DebugBreak() { Write("", "[Debug.DebugBreak]"); }
    }
}
