// The stand-in for Unity's engine: the player loop that runs the scripts frame by frame, and the few calls
// that the host (the example and the tests) makes in Unity's place: scenes, prefabs, keys, frames, the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        internal static List<(Object target, float time)> destroys = new List<(Object, float)>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<string> log = new List<string>();
        internal static string sceneToLoad;
        internal static int frameCount;

        public static string SceneName { get; private set; }
        public static bool Quit { get; internal set; }
        public static int Loads { get; private set; }

        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public float wake;
            public int frame;
            public bool stopped;
        }

        public static void AddScene(string name, Action build) => scenes[name] = build;
        public static void AddResource(string name, Object prefab) => resources[name] = prefab;

        // Takes a root object, with its children, out of the running scene: a prefab.
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            roots.Remove(go);
            return go;
        }

        public static string PrefsFile
        {
            set => PlayerPrefs.Open(value);
        }

        // These keys are held from the next frame on, pressed anew.
        public static void Hold(params KeyCode[] keys)
        {
            held = new HashSet<KeyCode>(keys);
            last.Clear();
        }

        public static void Reset()
        {
            Time.time = Time.fixedTime = 0;
            Time.timeScale = 1;
            Random.Seed();
            PlayerPrefs.Open(null);
            log.Clear();
            held.Clear();
            Quit = false;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in roots.ToArray())
            {
                go.DestroyNow();
            }
            roots.Clear();
            unstarted.Clear();
            destroys.Clear();
            routines.Clear();
            Physics.contacts.Clear();
            SceneName = name;
            Loads++;
            scenes[name]();
        }

        // The object at a path of names from a root object, inactive ones too.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject root = roots.Find(go => go.name == parts[0]);
            return parts.Length == 1 || root is null ? root : root.transform.Find(parts[1])?.gameObject;
        }

        public static void Log(string line) => log.Add(line);

        public static List<string> TakeLog()
        {
            var lines = new List<string>(log);
            log.Clear();
            return lines;
        }

        public static void Frame()
        {
            frameCount++;
            // Every frame lasts exactly one fixed step scaled by timeScale. With a fixedDeltaTime
            // of 0.02 and a timeScale of 0.5, time grows by 0.01 a frame. In Unity, deltaTime is
            // the measured frame time.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            down = new HashSet<KeyCode>(held.Except(last));
            last = new HashSet<KeyCode>(held);
            StartPending();
            if (Time.timeScale > 0)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                // This runs FixedUpdate and the physics step exactly once per frame whenever
                // timeScale is above zero, and fixedTime gains the unscaled step. At timeScale 0.5
                // and a step of 0.02, fixedTime gains 0.02 while time gains 0.01. Unity runs as
                // many fixed steps as scaled time needs (none, one or several) and keeps fixedTime
                // in step with scaled time.
                Call("FixedUpdate");
                Physics.Step();
            }
            StartPending();
            Call("Update");
            RunCoroutines();
            StartPending();
            Call("LateUpdate");
            foreach (var d in destroys.Where(d => d.time <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(d);
                d.target.DestroyNow();
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        internal static IEnumerable<GameObject> Active()
        {
            var stack = new Stack<GameObject>(roots.Where(go => go.activeSelf).Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--)
                {
                    if (go.transform.children[i].gameObject.activeSelf)
                    {
                        stack.Push(go.transform.children[i].gameObject);
                    }
                }
            }
        }

        internal static IEnumerable<T> ActiveComponents<T>() where T : Component => Active().SelectMany(go => go.components.OfType<T>()).ToList();

        internal static GameObject FindActive(Func<GameObject, bool> match) => Active().FirstOrDefault(match);

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                m = methods[(type, name)] = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name && x.DeclaringType != typeof(MonoBehaviour) && x.DeclaringType != typeof(Object) && x.DeclaringType != typeof(Component));
            }
            return m;
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object value)
        {
            try
            {
                ParameterInfo[] p = m.GetParameters();
                object[] args = p.Length == 0 ? null : new[] { value is IConvertible && p[0].ParameterType != value.GetType() && p[0].ParameterType.IsPrimitive ? Convert.ChangeType(value, p[0].ParameterType) : value };
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Log("Exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + b.GetType().Name + "." + m.Name + e.InnerException.StackTrace?.Split('\n').FirstOrDefault());
                return null;
            }
        }

        // Calls the method on every script of an active object, disabled ones too; an IEnumerator method starts as a coroutine.
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Method(b.GetType(), name);
                if (m != null && b.Alive)
                {
                    received = true;
                    if (m.ReturnType == typeof(IEnumerator))
                    {
                        StartCoroutine(b, name, value);
                    }
                    else
                    {
                        Invoke(b, m, value);
                    }
                }
            }
            return received;
        }

        static bool Runs(MonoBehaviour b) => b.Alive && b.enabled && b.gameObject.activeInHierarchy;

        static void StartPending()
        {
            while (unstarted.Any(Runs))
            {
                // Asked again of each in turn: a Start before it may have made its object inactive or it disabled.
                foreach (MonoBehaviour b in unstarted.ToList().Where(Runs))
                {
                    unstarted.Remove(b);
                    b.started = true;
                    MethodInfo m = Method(b.GetType(), "Start");
                    if (m != null)
                    {
                        Invoke(b, m, null);
                    }
                }
            }
            unstarted.RemoveAll(b => !b.Alive || Root(b.transform).gameObject.prefab);
        }

        static Transform Root(Transform t) => t.parent is null ? t : Root(t.parent);

        static void Call(string name)
        {
            foreach (MonoBehaviour b in ActiveComponents<MonoBehaviour>())
            {
                MethodInfo m = Method(b.GetType(), name);
                if (m != null && b.started && Runs(b))
                {
                    Invoke(b, m, null);
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, string name, object value)
        {
            MethodInfo m = Method(owner.GetType(), name);
            if (m == null || !owner.gameObject.activeInHierarchy)
            {
                Log("Error: Coroutine '" + name + "' couldn't be started on " + owner.name);
                return;
            }
            var r = new Routine { owner = owner, name = name, body = Invoke(owner, m, value) as IEnumerator };
            if (r.body != null && Step(r))
            {
                routines.Add(r);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines.Where(r => r.owner == owner && r.name == name))
            {
                r.stopped = true;
            }
        }

        // Runs a coroutine up to its next yield; false once it has ended.
        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Log("Exception: " + e.GetType().Name + ": " + e.Message + " in coroutine " + r.owner.GetType().Name + "." + r.name + e.StackTrace?.Split('\n').FirstOrDefault());
                return false;
            }
            r.frame = frameCount;
            // Only WaitForSeconds delays the next step here. Any other yielded value, including a
            // yielded coroutine or WaitForFixedUpdate, resumes on the next frame after Update.
            // Unity waits for a yielded coroutine to finish and resumes WaitForFixedUpdate after
            // the physics step.
            r.wake = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return !r.stopped;
        }

        static void RunCoroutines()
        {
            foreach (Routine r in routines.ToList())
            {
                if (r.stopped || !r.owner.Alive || !r.owner.gameObject.activeInHierarchy)
                {
                    r.stopped = true;
                }
                else if (r.frame < frameCount && Time.time >= r.wake - 1e-4f)
                {
                    r.stopped = !Step(r);
                }
            }
            routines.RemoveAll(r => r.stopped);
        }
    }
}
