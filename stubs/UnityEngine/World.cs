// Stand-in for the Unity engine: the world's life cycle (scenes, frames, messages, coroutines) in
// simulated time, run by the host through EngineHost. Awake is not held back for inactive objects,
// and a script's exception is written to standard error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The host's side: what the engine's player loop and editor do.
    public static class EngineHost
    {
        // A scene is built by code that the host registers under its name.
        public static void RegisterScene(string name, Action build) => World.scenes[name] = build;

        // Takes an object that a scene only hands to Instantiate out of the world: it gets no
        // message and is not found; its copies are.
        public static GameObject Prefab(GameObject prefab)
        {
            foreach (var t in prefab.transform.GetComponentsInChildren<Transform>())
            {
                World.objects.Remove(t.gameObject);
                World.loading?.Remove(t.gameObject);
            }
            return prefab;
        }

        public static void Hold(params string[] buttons) => Input.held = new HashSet<string>(buttons);

        // Advances the world frame by frame, without sleeping.
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds * World.FramesPerSecond); n > 0; n--) World.Frame();
        }

        // Empties the world (objects, input, time), so that a test starts afresh.
        public static void Reset()
        {
            foreach (var go in World.objects.ToArray()) World.Destroy(go);
            World.coroutines.Clear();
            World.frame = World.fixedSteps = 0;
            World.activeScene = null;
            Time.time = Time.deltaTime = 0;
            Input.held.Clear();
            Input.NextFrame();
            Random.generator = new System.Random(1);
        }
    }

    static class World
    {
        internal const int FramesPerSecond = 60;
        const float FixedStep = 0.02f;
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> loading;
        internal static string activeScene, sceneLoading;
        internal static int frame, fixedSteps;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Add(GameObject go)
        {
            go.scene = sceneLoading ?? activeScene;
            objects.Add(go);
            loading?.Add(go);
        }

        internal static void Destroy(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
            go.destroyed = true;
            go.transform.parent = null;
            objects.Remove(go);
        }

        // Objects of a scene get Awake only once the whole scene is built.
        internal static void Load(string name)
        {
            loading = new List<GameObject>();
            sceneLoading = name;
            scenes[name]();
            var built = loading;
            loading = null;
            sceneLoading = null;
            Console.WriteLine("Scene loaded: " + name);
            Awaken(built);
        }

        internal static void Unload(Func<GameObject, bool> leaving)
        {
            foreach (var go in objects.Where(o => o.transform.parent is null && !o.kept && leaving(o)).ToArray()) Destroy(go);
        }

        internal static void Awaken(IEnumerable<GameObject> gameObjects)
        {
            foreach (var b in gameObjects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray())
                if (b.Alive) Send(b, "Awake");
        }

        // Messages are found by name whatever their access; an exception is logged and the frame
        // goes on.
        internal static void Send(Component target, string message)
        {
            if (!(target is MonoBehaviour)) return;
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            try { method?.Invoke(target, null); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        static void Log(Exception e) => Console.Error.WriteLine(e);

        internal static void Frame()
        {
            frame++;
            Input.NextFrame();
            Time.time = (float)frame / FramesPerSecond;
            while ((fixedSteps + 1) * FixedStep <= Time.time + 1e-5f)
            {
                fixedSteps++;
                Time.deltaTime = FixedStep;
                Resume(c => c.routine.Current is WaitForFixedUpdate);
            }
            Time.deltaTime = 1f / FramesPerSecond;
            foreach (var b in Behaviours().Where(b => !b.started))
                if (b.Alive)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (var b in Behaviours())
                if (b.Alive && b.gameObject.activeInHierarchy) Send(b, "Update");
            Resume(c => c.frame < frame && !(c.routine.Current is WaitForFixedUpdate || c.routine.Current is WaitForEndOfFrame)
                && Time.time + 1e-4f >= c.until);
            Resume(c => c.routine.Current is WaitForEndOfFrame);
        }

        static MonoBehaviour[] Behaviours() =>
            objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();

        // Runs the body up to its next yield.
        static bool Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Log(e);
                return false;
            }
            c.frame = frame;
            c.until = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Step(c)) coroutines.Add(c);
            return c;
        }

        // Coroutines stop when their object is destroyed or inactive.
        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.owner.Alive || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (due(c) && !Step(c)) coroutines.Remove(c);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = World.activeScene };

        // Single: every object not kept by DontDestroyOnLoad is destroyed, then the scene is built.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                World.Unload(go => true);
                World.activeScene = sceneName;
            }
            World.Load(sceneName);
        }

        public static void UnloadSceneAsync(string sceneName)
        {
            World.Unload(go => go.scene == sceneName);
            Console.WriteLine("Scene unloaded: " + sceneName);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get; private set; }

        void Awake() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        public float fillAmount = 1;

        public RectTransform rectTransform => transform as RectTransform;
    }
}
