// Stand-in for the Unity engine, written for this project: application, time, random, screen and log.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer,
        Android,
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception,
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        private static string s_StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Raised for every message that reaches the log.
        /// </summary>
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// False in edit mode, until EngineLoop.EnterPlayMode.
        /// </summary>
        public static bool isPlaying { get; internal set; }

        /// <summary>
        /// The stand-in is a player, never the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                    return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS())
                    return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// StreamingAssets beside the built program; the stand-in lets a test point it elsewhere.
        /// </summary>
        public static string streamingAssetsPath
        {
            get { return s_StreamingAssetsPath; }
            set { s_StreamingAssetsPath = value; }
        }

        /// <summary>
        /// The version of the program that runs the engine.
        /// </summary>
        public static string version
        {
            get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); }
        }

        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            LogCallback callback = logMessageReceived;
            if (callback != null)
                callback(condition, stackTrace, type);
        }
    }

    public static class Time
    {
        public static float timeSinceLevelLoad { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        /// <summary>
        /// An int from minInclusive up to but not including maxExclusive.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return System.Random.Shared.Next(minInclusive, maxExclusive);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    /// <summary>
    /// The log of the stand-in's player: each message is written to the console and handed to
    /// Application.logMessageReceived. The context object is not shown.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message, null);
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message, null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine("[" + type + "] " + text);
            Application.CallLogCallback(text, stackTrace ?? "", type);
        }
    }
}
