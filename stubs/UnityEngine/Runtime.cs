// Stand-in for UnityEngine (the Unity engine runtime): the static services (Time from the frame
// clock, Application, Screen, Input, Debug to the console, Handheld, Profiler, SystemInfo, the
// on-screen keyboard).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        internal static float levelLoadTime;

        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;

        // Scaled time since start (Unity's Time.time) and the number of frames run.
        internal static float time { get; set; }
        internal static int frameCount { get; set; }
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath => EngineHost.SaveDirectory;
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => EngineHost.Quit();

        // The level loads at the start of the next frame; then the operation is done.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            if (EngineHost.HasScene(name))
                EngineHost.RequestScene(name, operation);
            else
            {
                EngineHost.UnknownScene(name);
                operation.isDone = true;
            }
            return operation;
        }
    }

    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        // True during the frame after EngineHost.PressKey(key).
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class Handheld
    {
        // No motor here: the host counts the requests (EngineHost.Vibrations).
        public static void Vibrate() => EngineHost.Vibrations++;
    }

    public static class Profiler
    {
        public static uint usedHeapSize => (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);

        // Textures count 4 bytes a pixel; other objects have no native memory here.
        public static int GetRuntimeMemorySize(Object o) => o is Texture t ? t.width * t.height * 4 : 0;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Headless host";
        public static int graphicsDeviceID => 0;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public enum TouchScreenKeyboardType
    {
        Default
    }

    // There is no on-screen keyboard: it is finished at once with the text it was given.
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return new TouchScreenKeyboard { text = text, done = true };
        }

        public bool done { get; private set; }
        public string text { get; private set; }
    }
}
