// Stand-in for UnityEngine (the Unity engine runtime): EngineHost is not Unity API but the
// boundary to the host that plays the role of the Unity player: it registers scenes and bundles,
// runs frames on a deterministic clock, feeds keys and OnGUI taps, and quits.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> bundles = new Dictionary<string, Func<GameObject>>();
        static List<Action> posted = new List<Action>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly List<string> tapsNext = new List<string>();
        internal static readonly List<string> taps = new List<string>();

        public static float FrameTime { get; set; } = 1f / 30f;
        public static int ScreenWidth { get; set; } = 960;
        public static int ScreenHeight { get; set; } = 640;
        public static string SaveDirectory { get; set; } = Path.Combine(AppContext.BaseDirectory, "Save");

        // What OnGUI drew in the last frame: "label: ...", "button: ...", "toggle: ... (on)", "window: ...".
        public static List<string> GUIDrawn { get; private set; } = new List<string>();

        // How many times the game made the device vibrate (Handheld.Vibrate).
        public static int Vibrations { get; internal set; }

        // True once Quit (or Application.Quit) has run.
        public static bool QuitRequested { get; private set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // A bundle whose bytes are the UTF-8 text `name`; `build` makes its main asset.
        public static void RegisterBundle(string name, Func<GameObject> build) => bundles[name] = build;
        public static GameObject[] RootObjects() => Engine.roots.FindAll(go => !go.destroyed).ToArray();
        public static void Post(Action action) => posted.Add(action);
        public static void PressKey(KeyCode key) => keysNext.Add(key);
        public static void TapGUI(string text) => tapsNext.Add(text);
        internal static bool HasScene(string name) => scenes.ContainsKey(name);

        internal static void UnknownScene(string name)
        {
            Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
        }

        // Application.LoadLevelAsync: the load happens at the start of the next frame.
        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        // Loads the scene now: every root not kept by DontDestroyOnLoad is destroyed, then the
        // scene's build runs; its scripts get Awake/OnEnable once the whole build is done.
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                UnknownScene(name);
                return;
            }
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (!root.keepOnLoad)
                    Engine.Kill(root);
            }
            Time.levelLoadTime = Time.time;
            Engine.suspended++;
            Run(build);
            Engine.suspended--;
            foreach (GameObject root in Engine.roots.ToArray())
                Engine.RefreshTree(root);
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        // One frame: posted actions, a requested level load, Start, Update, coroutines, Invokes,
        // LateUpdate, Destroy, OnGUI, end-of-frame coroutines, Destroy, then the clock moves on.
        public static void Frame()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();
            taps.Clear();
            taps.AddRange(tapsNext);
            tapsNext.Clear();

            List<Action> actions = posted;
            posted = new List<Action>();
            foreach (Action action in actions)
                Run(action);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation operation = pendingOperation;
                pendingScene = null;
                LoadScene(scene);
                operation.progress = 1f;
                operation.isDone = true;
            }
            Engine.RunStarts();
            Engine.Broadcast("Update", true);
            Coroutines.Resume(false);
            Engine.RunDueInvokes();
            Engine.Broadcast("LateUpdate", true);
            Engine.ProcessDestroyQueue();   // destroyed objects are gone before rendering and OnGUI
            GUIDrawn = new List<string>();
            Engine.Broadcast("OnGUI", true);
            Coroutines.Resume(true);
            Engine.ProcessDestroyQueue();

            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        // OnApplicationQuit to every live script, then PlayerPrefs are saved. Runs once.
        public static void Quit()
        {
            if (QuitRequested)
                return;
            QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit", false);
            PlayerPrefs.Save();
        }
    }
}
