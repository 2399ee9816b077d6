// Stand-in for the engine: the player's frame loop and the global settings (Application, Time,
// QualitySettings, Shader, Screen, Debug). Player is the stand-in's own API for the host program
// and the tests: it registers and loads scenes, runs frames and delivers input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Component> pendingAwake = new List<Component>();
        internal static bool loading;

        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly HashSet<Component> _awoken = new HashSet<Component>(), _started = new HashSet<Component>();
        private static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        private static string _levelToLoad;

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool quit { get; private set; }

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        /// <summary>Replaces the scene with the one that build makes: the old scene's scripts get OnDestroy,
        /// the new one's Awake once the whole scene exists.</summary>
        public static void LoadScene(Action build)
        {
            foreach (Component c in _awoken.ToList()) Call(c, "OnDestroy");
            foreach (Object o in scene.SelectMany(g => g.components.Prepend<Object>(g.transform).Prepend(g)))
                Object.all.Remove(o);
            scene.Clear();
            _awoken.Clear();
            _started.Clear();
            loading = true;
            try { build(); }
            finally { loading = false; }
            List<Component> pending = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Component c in pending)
                if (c.gameObject.active) Wake(c);
        }

        /// <summary>An empty scene and the engine's settings as at start-up.</summary>
        public static void Reset()
        {
            LoadScene(() => { });
            Object.all.Clear();
            _scenes.Clear();
            _levelToLoad = null;
            quit = false;
            Time.Reset();
            QualitySettings.Reset();
            Shader.globalMaximumLOD = int.MaxValue;
            Screen.Reset();
            GL.quads.Clear();
        }

        /// <summary>Runs an action on the loop's thread at the start of the next frame; any thread may call it.</summary>
        public static void Post(Action action) { _posted.Enqueue(action); }

        /// <summary>Runs frames at about 60 a second, measured by the real clock, until Application.Quit.</summary>
        public static void Run()
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!quit)
            {
                Thread.Sleep(Math.Max(0, (int)(1000.0 / 60 - (clock.Elapsed.TotalMilliseconds - last * 1000))));
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)(now - last));
                last = now;
            }
        }

        /// <summary>One frame: posted input, Start, Update, animation, then each enabled camera's
        /// OnPostRender and OnRenderImage; a level asked for is loaded at the end.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            GL.quads.Clear();
            while (_posted.TryDequeue(out Action action)) action();

            foreach (Behaviour b in Live<Behaviour>().ToList())
                if (b.enabled && _started.Add(b)) Call(b, "Start");
            foreach (Behaviour b in Live<Behaviour>().ToList())
                if (b.enabled && _started.Contains(b)) Call(b, "Update");
            foreach (Animation a in Live<Animation>().ToList())
                a.Advance(deltaTime);

            foreach (Camera cam in Live<Camera>().Where(c => c.enabled).ToList())
            {
                GL.modelview = cam.worldToCameraMatrix;
                List<Behaviour> own = cam.gameObject.components.OfType<Behaviour>().ToList();
                foreach (Behaviour b in own)
                    if (b.enabled) Call(b, "OnPostRender");
                var source = new RenderTexture(Screen.width, Screen.height, 24);
                foreach (Behaviour b in own)
                    if (b.enabled) Call(b, "OnRenderImage", source, cam.targetTexture);
            }

            if (_levelToLoad != null)
            {
                Action build = _scenes[_levelToLoad];
                _levelToLoad = null;
                LoadScene(build);
            }
        }

        /// <summary>Delivers one input event to OnGUI, with Event.current set.</summary>
        public static void SendEvent(Event e)
        {
            Event.current = e;
            foreach (Behaviour b in Live<Behaviour>().ToList())
                if (b.enabled) Call(b, "OnGUI");
            Event.current = null;
        }

        public static void Pause(bool pause)
        {
            foreach (Behaviour b in Live<Behaviour>().ToList()) Call(b, "OnApplicationPause", pause);
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return scene.Where(g => g.active).SelectMany(g => g.components.OfType<T>());
        }

        internal static void Wake(Component c)
        {
            if (_awoken.Add(c)) Call(c, "Awake");
        }

        internal static void Toggled(Behaviour b)
        {
            if (_awoken.Contains(b) && b.gameObject.active) Call(b, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void LoadLevel(string name)
        {
            if (!_scenes.ContainsKey(name)) throw new ArgumentException("no scene registered as " + name);
            _levelToLoad = name;
        }

        internal static void Quit() { quit = true; }

        /// <summary>Calls a script's callback, if it has one; an exception is logged and the loop goes on.</summary>
        private static void Call(Component target, string callback, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(callback, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }

    public static class Application
    {
        public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Data"); } }

        /// <summary>Replaces the scene with the one registered under name, at the end of the frame.</summary>
        public static void LoadLevel(string name) { Player.LoadLevel(name); }
        public static void Quit() { Player.Quit(); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float timeScale { get { return 1f; } }

        internal static void Advance(float dt)
        {
            time += dt;
            deltaTime = dt;
            smoothDeltaTime = smoothDeltaTime == 0f ? dt : smoothDeltaTime + (dt - smoothDeltaTime) * 0.2f;
        }

        internal static void Reset() { time = deltaTime = smoothDeltaTime = 0f; }
    }

    public static class QualitySettings
    {
        private const int Highest = 5;
        private static int _level = Highest;

        public static int vSyncCount { get; set; }

        public static int GetQualityLevel() { return _level; }
        public static void SetQualityLevel(int index) { _level = Math.Clamp(index, 0, Highest); }
        public static void IncreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(_level + 1); }
        public static void DecreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(_level - 1); }

        internal static void Reset() { _level = Highest; vSyncCount = 0; }
    }

    public static class Shader
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
    }

    public struct Resolution
    {
        public int width, height;
    }

    /// <summary>A fixed desktop of 1920 x 1080.</summary>
    public static class Screen
    {
        private const int DesktopWidth = 1920, DesktopHeight = 1080;

        public static int width { get; private set; } = DesktopWidth;
        public static int height { get; private set; } = DesktopHeight;
        public static Resolution currentResolution { get; private set; } = new Resolution { width = DesktopWidth, height = DesktopHeight };
        public static bool showCursor { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            currentResolution = new Resolution { width = width, height = height };
        }

        internal static void Reset() { SetResolution(DesktopWidth, DesktopHeight, true); showCursor = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}
