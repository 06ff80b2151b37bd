// Stand-in for the Unity engine, which can't run here: only the members the game's scripts and the
// host (example/) call, and Engine, the frame loop that the host drives in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class GameObject
    {
        readonly List<Component> components = new List<Component>();
        bool active = true;
        public string name;
        public string tag;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// In this stub, changing the active state calls no OnEnable or OnDisable and doesn't stop
        /// coroutines. Unity does both.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.made.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToList())
                Engine.Call(component, methodName);
        }

        /// <summary>
        /// When no object has the tag, First throws, and inactive objects match too. Unity returns
        /// only an active object, or null.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.First(o => o.tag == tag);
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent = newParent;
            // The child isn't removed from its old parent's list, and a null parent throws. Unity
            // moves the child and accepts null for the root.
            newParent.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { routine = routine });
        public static void print(object message) => Console.WriteLine(message);
    }

    // The frame loop: Awake for behaviours made since the last frame, in the order made, then Start
    // before a behaviour's first Update, Update on enabled behaviours of active objects, then coroutines.
    public static class Engine
    {
        public class Routine
        {
            public IEnumerator routine;
            public float wait;
        }

        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> made = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Routine> routines = new List<Routine>();

        public static void Clear()
        {
            objects.Clear();
            made.Clear();
            behaviours.Clear();
            routines.Clear();
        }

        public static void Frame()
        {
            // Frame time is fixed at timeScale / targetFrameRate, whereas Unity measures the real
            // time between frames.
            Time.deltaTime = Time.timeScale / Application.targetFrameRate;
            // Coroutines started in this frame resume from the next one.
            List<Routine> waiting = routines;
            routines = new List<Routine>();
            foreach (MonoBehaviour behaviour in made.ToList())
            {
                made.Remove(behaviour);
                behaviours.Add(behaviour);
                // Awake runs here even for behaviours on inactive objects, which Unity doesn't
                // wake until they are activated.
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
                    continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                Call(behaviour, "Update");
            }
            foreach (Routine r in waiting)
            {
                if ((r.wait -= Time.deltaTime) > 0)
                    routines.Add(r);
                else
                    Step(r);
            }
            Input.pressed.Clear();
        }

        // Runs a coroutine up to its next yield: 0 or an AsyncOperation resume next frame,
        // WaitForSeconds once that much scaled time has passed.
        internal static void Step(Routine r)
        {
            if (!r.routine.MoveNext())
                return;
            r.wait = r.routine.Current is WaitForSeconds w ? w.seconds : 0;
            routines.Add(r);
        }

        // Finds a method by name, private too, as Unity does for messages.
        public static object Call(object target, string methodName)
        {
            MethodInfo method = target.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                return method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    // Kept in memory, and in the file that the host names.
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, string> prefs = new Dictionary<string, string>();

        public static void Open(string file)
        {
            path = file;
            prefs = file != null && File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out string value) ? int.Parse(value) : 0;
        public static string GetString(string key) => prefs.TryGetValue(key, out string value) ? value : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
            if (path != null)
                File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor, LinuxPlayer }
    public enum KeyCode { Escape }

    public static class Application
    {
        /// <summary>
        /// Unity's default here is -1, meaning the platform's default rate.
        /// </summary>
        public static int targetFrameRate = 60;
        /// <summary>
        /// The reachability is fixed, while Unity reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int loadedLevel;
        public static bool quit;
        // The build list and the scene loader: both are the host's.
        public static string[] levels;
        public static Action<string> loader;

        public static void LoadLevel(int index) => LoadLevel(levels[index]);

        public static void LoadLevel(string name)
        {
            loadedLevel = Array.IndexOf(levels, name);
            loader(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            return new AsyncOperation();
        }

        /// <summary>
        /// Only a flag is set, which the host's loop checks.
        /// </summary>
        public static void Quit() => quit = true;
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    public class AsyncOperation
    {
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Input
    {
        public static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// The maximum is never returned here. Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // There is no sound device: Play marks the source as playing and logs the play.
    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public void Play()
        {
            // Nothing sets this back to false, while Unity clears it when the clip ends.
            isPlaying = true;
            Console.WriteLine("play " + name);
        }
    }
}
