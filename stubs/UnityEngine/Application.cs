// Stand-in for UnityEngine.Application, Screen, QualitySettings, Handheld and Debug (Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static string version = "1.0";
        /// <summary>
        /// Here this is a folder under the user's home; Unity picks a folder per platform, named
        /// after the company and product.
        /// </summary>
        public static string persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cosmobot");
        public static int targetFrameRate = -1;
        /// <summary>
        /// It is always true here, while in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
    }

    public enum SystemLanguage { English, French }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Handheld
    {
        public static bool ActivityIndicator { get; private set; }
        public static void StartActivityIndicator() { ActivityIndicator = true; }
        public static void StopActivityIndicator() { ActivityIndicator = false; }
    }

    public static class Debug
    {
        /// Where the console lines go (the host's standard output by default).
        public static Action<string> Sink = Console.WriteLine;
        public static void Log(object message) { Sink(Convert.ToString(message)); }
        public static void LogWarning(object message) { Sink("Warning: " + message); }
        public static void LogError(object message) { Sink("Error: " + message); }
        public static void LogException(Exception e) { Sink(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }
}
