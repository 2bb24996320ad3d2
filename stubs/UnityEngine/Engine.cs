// Stand-in for the Unity engine, so that the game's scripts run outside it: the frames, scene
// loading and the services the scripts read. The host program drives it through Engine and the
// settable values of Time, Screen, Input and Application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static string s_sceneToLoad;

        /// <summary>
        /// Registers how the scene of that name is built, as a scene file would.
        /// </summary>
        public static void AddScene(string sceneName, Action build)
        {
            s_scenes[sceneName] = build;
        }

        /// <summary>
        /// One frame: Awake and Start where not yet run, Update on every enabled behaviour of an
        /// active object, the waiting coroutines, then a scene load asked for during the frame.
        /// </summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.m_destroyed && !b.m_started))
            {
                Awaken(behaviour);
                behaviour.m_started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy))
                Call(behaviour, "Update");

            foreach (Coroutine coroutine in s_coroutines.ToList())
            {
                // One stopped earlier in this frame is not resumed.
                if (!s_coroutines.Contains(coroutine) || coroutine.m_owner.m_destroyed || !Step(coroutine))
                    s_coroutines.Remove(coroutine);
            }

            if (s_sceneToLoad != null)
            {
                foreach (GameObject gameObject in s_objects.Where(o => !o.m_kept).ToList())
                    Object.Destroy(gameObject);
                string sceneName = s_sceneToLoad;
                s_sceneToLoad = null;
                s_scenes[sceneName]();
            }
        }

        /// <summary>
        /// Ends every object, kept ones too, every stored preference and the host's settings, for a new
        /// run.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in s_objects.ToList())
                Object.Destroy(gameObject);
            s_coroutines.Clear();
            s_sceneToLoad = null;
            PlayerPrefs.s_values.Clear();
            Application.hasQuit = false;
            Application.openedURL = null;
            Application.streamingAssetsPath = Application.SHIPPED_ASSETS;
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (behaviour.m_awoken)
                return;
            behaviour.m_awoken = true;
            Call(behaviour, "Awake");
        }

        /// <summary>
        /// Resumes the routine up to its next yield; false once it has ended. As in the engine, an
        /// exception is printed and ends only that routine.
        /// </summary>
        internal static bool Step(Coroutine coroutine)
        {
            try
            {
                return coroutine.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
        }

        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The StreamingAssets folder beside the built program, unless the host points it elsewhere.
        /// </summary>
        internal static readonly string SHIPPED_ASSETS = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string streamingAssetsPath { get; set; } = SHIPPED_ASSETS;

        public static bool hasQuit { get; internal set; }

        public static string openedURL { get; internal set; }

        public static void Quit()
        {
            hasQuit = true;
        }

        /// <summary>
        /// There is no browser: the address is printed and kept.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURL = url;
            Console.WriteLine("open " + url);
        }
    }

    /// <summary>
    /// Values kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();

        public static bool HasKey(string key)
        {
            return s_values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return s_values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            s_values[key] = value;
        }

        public static void Save()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame every object not kept by DontDestroyOnLoad goes and the named
        /// scene is built.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.s_sceneToLoad = sceneName;
        }
    }
}
