// Stand-in only, not a Unity API: the host program's side of the engine stand-in (scenes and resources it registers,
// input it feeds, frames it runs, device settings it decides, what it reads back).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime = 1f / 60f;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static bool Quiet;
        public static event Action Resetting;
        static readonly Queue<Action> s_InputFrames = new Queue<Action>();

        public static void RegisterScene(int index, string name, Action build)
        {
            Engine.s_Scenes[index] = new KeyValuePair<string, Action>(name, build);
            Engine.s_SceneIndex[name] = index;
        }
        public static void RegisterResource(string path, Object asset) { Resources.s_Assets[path] = asset; }
        // A prefab: kept outside the scene (no callbacks, not found, not unloaded), cloned by Instantiate.
        public static GameObject MakeAsset(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants()) t.gameObject.m_IsAsset = true;
            return go;
        }
        // Builds objects the way a scene file holds them: Awake and OnEnable run once all of them exist.
        public static void Build(Action build)
        {
            Engine.BeginDefer();
            try { build(); } finally { Engine.EndDefer(); }
        }
        public static void Post(Action action) { Engine.s_Posted.Enqueue(action); }

        public static void Frame() { Frame(FrameTime); }
        public static void Frame(float dt)
        {
            Input.BeginFrame();
            if (s_InputFrames.Count > 0) s_InputFrames.Dequeue()();
            Engine.Frame(dt);
        }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Run(float seconds) { Frames(Math.Max(1, (int)Math.Round(seconds / FrameTime))); }
        // Runs frames until the queued input has been played out.
        public static void PlayInput() { while (s_InputFrames.Count > 0) Frame(); Frame(); }

        public static void Tap(float x, float y)
        {
            var p = new Vector2(x, y);
            s_InputFrames.Enqueue(() => Input.Feed(TouchPhase.Began, p, p));
            s_InputFrames.Enqueue(() => Input.Feed(TouchPhase.Ended, p, p));
        }
        public static void Swipe(float x1, float y1, float x2, float y2, float seconds)
        {
            var a = new Vector2(x1, y1); var b = new Vector2(x2, y2);
            int n = Math.Max(2, (int)Math.Round(seconds / FrameTime));
            Vector2 prev = a;
            s_InputFrames.Enqueue(() => Input.Feed(TouchPhase.Began, a, a));
            for (int i = 1; i < n; i++)
            {
                Vector2 p = Vector2.Lerp(a, b, (float)i / n), last = prev;
                s_InputFrames.Enqueue(() => Input.Feed(TouchPhase.Moved, p, last));
                prev = p;
            }
            Vector2 before = prev;
            s_InputFrames.Enqueue(() => Input.Feed(TouchPhase.Moved, b, before));
            s_InputFrames.Enqueue(() => Input.Feed(TouchPhase.Ended, b, b));
        }
        public static void Key(KeyCode key)
        {
            s_InputFrames.Enqueue(() => Input.FeedKey(key, true));
            s_InputFrames.Enqueue(() => Input.FeedKey(key, false));
        }

        // The app goes to the background (true) or comes back (false): OnApplicationPause to every active script.
        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }

        // Starts the program: scene 0, then its first frame.
        public static void Boot() { Application.LoadLevel(0); Frame(); }
        public static string LoadedScene { get { return Application.loadedLevelName; } }

        public static IEnumerable<GameObject> Objects { get { return Engine.SceneObjects(); } }

        // Ends everything (tests): objects, scenes, time, input, prefs in a fresh folder.
        public static void Reset(string persistentDataPath)
        {
            Engine.Reset();
            Resetting?.Invoke();
            s_InputFrames.Clear(); Input.Clear(); Resources.s_Assets.Clear();
            OpenedUrls.Clear(); Errors.Clear();
            Time.Reset();
            Application.persistentDataPath = persistentDataPath;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.systemLanguage = SystemLanguage.English;
            PlayerPrefs.Reload();
        }
    }
}
