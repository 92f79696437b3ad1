// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum SystemLanguage { English = 10 }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static string dataPath;

        public static event LogCallback logMessageReceived;
        internal static void Raise(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
        internal static void Reset() { logMessageReceived = null; dataPath = null; targetFrameRate = -1; }

        /// <summary>
        /// Always Android here, so platform checks in game code only ever take the Android branch;
        /// Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return EngineHost.Identifier; } }
        public static string version { get { return EngineHost.Version; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }
        public static int targetFrameRate { get; set; } = -1;

        // UNITY_PERSISTENT_DATA_PATH, else a folder under the user's local application data.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", identifier);
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        /// <summary>
        /// Only writes the URL to EngineHost.Log; Unity opens it in the device's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Log?.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// Only sets a flag, which the next Engine.Frame turns into OnApplicationQuit messages; in
        /// a built player Unity quits the application.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float time { get { return Engine.time; } }
        public static float realtimeSinceStartup { get { return Engine.realtime; } }
    }

    public static class Debug
    {
        static bool inHandler;

        public static void Log(object message) { Emit(Text(message), new StackTrace(1, false).ToString(), LogType.Log); }
        public static void LogError(object message) { Emit(Text(message), new StackTrace(1, true).ToString(), LogType.Error); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        // Written to EngineHost.Log, then handed to Application.logMessageReceived (a throwing handler is ignored, as in Unity).
        internal static void Emit(string condition, string stackTrace, LogType type)
        {
            EngineHost.Log?.WriteLine(type == LogType.Log ? condition : type + ": " + condition + (type == LogType.Exception ? "\n" + stackTrace : ""));
            if (inHandler) return;
            inHandler = true;
            try { Application.Raise(condition, stackTrace, type); }
            catch (Exception) { }
            finally { inHandler = false; }
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1920 by 1080 here, as is currentResolution; Unity reports the
        /// real display.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return EngineHost.DeviceId; } }
        public static int systemMemorySize { get { return 4096; } }
    }
}
