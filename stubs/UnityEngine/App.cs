// Stand-in for the Unity engine (UnityEngine): application, logging, time, screen and system facts.
// Only what the game's code calls, plus the host's hooks marked "Host hook".
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        LinuxPlayer = 13
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum ThreadPriority
    {
        Normal = 2,
        High = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback logCallback;

        /// <summary>Host hook: set once Quit has been called; the host ends its loop.</summary>
        public static bool QuitRequestedForHost { get; private set; }

        public static RuntimePlatform platform
        {
            get
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.MacOSX:
                        return RuntimePlatform.OSXPlayer;
                    case PlatformID.Unix:
                        return RuntimePlatform.LinuxPlayer;
                    default:
                        return RuntimePlatform.WindowsPlayer;
                }
            }
        }

        public static int targetFrameRate { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }

        /// <summary>The one handler that every Debug.Log line reaches (a new one replaces the old).</summary>
        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        public static void Quit() { QuitRequestedForHost = true; }

        /// <summary>Nothing is rendered, so there is no picture to save.</summary>
        public static void CaptureScreenshot(string filename) { }

        internal static void Log(string message, LogType type) { Log(message, new StackTrace(2, true).ToString(), type); }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(message);
            LogCallback handler = logCallback;
            if (handler != null)
                handler(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message == null ? "Null" : message.ToString(), LogType.Log); }

        /// <summary>Logs the exception's type and message, with its stack trace, as an Exception.</summary>
        public static void LogException(Exception exception) { Application.Log(exception.GetType().FullName + ": " + exception.Message, exception.StackTrace, LogType.Exception); }
    }

    /// <summary>Advanced by the host, once per frame.</summary>
    public static class Time
    {
        /// <summary>Seconds since start, at the beginning of this frame.</summary>
        public static float time { get; private set; }
        /// <summary>Seconds the last frame took.</summary>
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }

        /// <summary>Host hook: starts a new frame that follows one of the given length in seconds.</summary>
        public static void AdvanceFrameForHost(float seconds)
        {
            deltaTime = Math.Min(seconds, maximumDeltaTime);
            time += deltaTime;
            frameCount++;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    /// <summary>A virtual display of the size the host gives (1280 x 800 until then).</summary>
    public static class Screen
    {
        private static Resolution display = new Resolution { width = 1280, height = 800, refreshRate = 60 };

        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 800;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution { get { return display; } }
        public static Resolution[] resolutions { get { return new Resolution[] { display }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }

        /// <summary>Host hook: the size of the virtual display, and of the window on it.</summary>
        public static void SetDisplayForHost(int width, int height)
        {
            display = new Resolution { width = width, height = height, refreshRate = 60 };
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>Facts about this machine; there is no graphics device.</summary>
    public static class SystemInfo
    {
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "None (no rendering)"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsPixelFillrate { get { return 0; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "Unknown"; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsVertexPrograms { get { return false; } }
        public static int systemMemorySize { get { return 0; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}
