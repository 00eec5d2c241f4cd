// Stand-in for the engine: the player loop, scene loading, cloning, Time and PlayerPrefs. Not the
// engine: a plain loop that calls the scripts' messages by name, written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the host drives: the scene builders, the frames, the input and the prefab assets.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static string pendingScene;
        internal static string activeScene = "";
        static int frameCount;
        static double fixedTime;

        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public float at;

            public Call(MonoBehaviour owner, string method, float at) { this.owner = owner; this.method = method; this.at = at; }
        }

        /// <summary>
        /// A fresh engine: every object destroyed, clocks, input, physics and ads back to their start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go, false);
            }
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            doomed.Clear();
            scenes.Clear();
            pendingScene = null;
            activeScene = "";
            building = false;
            fixedTime = 0;
            Time.Reset();
            Input.keys.Clear();
            Input.mouse = false;
            Physics2D.Reset();
            SceneManager.Reset();
            Advertisements.Advertisement.Reset();
        }

        public static void PressMouse() { Input.mouse = true; }
        public static void PressKey(KeyCode key) { Input.keys.Add(key); }

        /// <summary>
        /// Takes a built object out of the scene: an asset that never runs, only its clones do.
        /// </summary>
        public static void Prefab(GameObject root)
        {
            foreach (GameObject go in Tree(root))
            {
                go.asset = true;
                objects.Remove(go);
            }
        }

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            pendingScene = name;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent is null && !go.kept)
                {
                    DestroyNow(go, true);
                }
            }
            activeScene = name;
            int first = objects.Count;
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                if (go.activeInHierarchy)
                {
                    Wake(go);
                }
            }
            SceneManager.Loaded(name);
        }

        /// <summary>
        /// Runs one frame of the given length: fixed steps with physics, Update, coroutines, due
        /// Invokes, LateUpdate, then the deferred Destroys.
        /// </summary>
        public static void Frame(float seconds)
        {
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
            frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.unscaledTime += seconds;
            float delta = seconds * Time.timeScale;
            Time.time += delta;
            foreach (MonoBehaviour mb in Running())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // The fixed steps catch up to Time.time however long the frame is, so a 1-second frame
            // runs 50 FixedUpdates. Unity caps each frame's catch-up at Time.maximumDeltaTime,
            // which is a third of a second by default.
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = delta;
            SendAll("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.stopped && c.startFrame != frameCount && c.resumeAt <= Time.time && !c.owner.destroyed)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.stopped || c.owner.destroyed);
            foreach (Call call in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed && call.owner.gameObject.activeInHierarchy)
                {
                    Send(call.owner, call.method);
                }
            }
            SendAll("LateUpdate");
            foreach (Object o in doomed.ToArray())
            {
                if (o is GameObject go)
                {
                    DestroyNow(go, true);
                }
                else
                {
                    RemoveComponent((Component)o);
                }
            }
            doomed.Clear();
            Input.keys.Clear();
            Input.mouse = false;
        }

        static List<MonoBehaviour> Running()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started && Runs(mb))
                {
                    Send(mb, message);
                }
            }
        }

        /// <summary>
        /// Calls the named message, private ones included; an exception is logged as the engine does.
        /// </summary>
        internal static void Send(Component target, string message, object argument = null)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + type.Name + "." + message);
            }
        }

        internal static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.started && Runs(mb))
                {
                    Send(mb, message, argument);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, startFrame = frameCount };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.stopped = true;
                return;
            }
            // Only WaitForSeconds delays a coroutine here. Any other yield resumes it on the next
            // frame: null, WaitForEndOfFrame, WaitForFixedUpdate, WaitForSecondsRealtime, or
            // another coroutine or IEnumerator. Unity, unlike this stub, waits for a yielded
            // coroutine or IEnumerator to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly = false)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                if (!activeOnly || child.gameObject.activeSelf)
                {
                    foreach (GameObject go in Tree(child.gameObject, activeOnly))
                    {
                        yield return go;
                    }
                }
            }
        }

        /// <summary>
        /// Awake for the components that have not woken yet, each followed by OnEnable; with
        /// reenable, OnEnable also for those that had.
        /// </summary>
        static void Wake(GameObject go, bool reenable = false)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                bool woke = !mb.awoken;
                if (woke)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if ((woke || reenable) && mb.enabled && go.activeInHierarchy)
                {
                    Send(mb, "OnEnable");
                }
            }
        }

        static bool Live(GameObject go) { return !building && !go.asset && !go.destroyed; }

        internal static void ActivationChanged(GameObject root, bool active)
        {
            if (!Live(root))
            {
                return;
            }
            foreach (GameObject go in Tree(root, true).ToList())
            {
                if (active)
                {
                    Wake(go, true);
                    continue;
                }
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.awoken && mb.enabled)
                    {
                        Send(mb, "OnDisable");
                    }
                    coroutines.ForEach(c => c.stopped |= c.owner == mb);
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour && Live(c.gameObject) && c.gameObject.activeInHierarchy)
            {
                Wake(c.gameObject);
            }
        }

        internal static void Destroy(Object o) { doomed.Add(o); }

        static void DestroyNow(GameObject root, bool disable)
        {
            if (root.destroyed)
            {
                return;
            }
            List<GameObject> tree = Tree(root).ToList();
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToList())
                {
                    if (disable && c is MonoBehaviour mb && mb.awoken && mb.enabled && go.activeInHierarchy)
                    {
                        Send(mb, "OnDisable");
                    }
                    // Scripts get OnDisable here but never OnDestroy, whether they are destroyed
                    // by Destroy or by a scene load. Unity sends OnDestroy to each awoken script
                    // it destroys.
                    c.destroyed = true;
                }
            }
            root.transform.Link(null);
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                objects.Remove(go);
            }
        }

        static void RemoveComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy)
            {
                Send(mb, "OnDisable");
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        internal static GameObject Find(Func<GameObject, bool> match)
        {
            return objects.FirstOrDefault(go => go.activeInHierarchy && match(go));
        }

        internal static GameObject[] FindAll(Func<GameObject, bool> match)
        {
            return objects.Where(go => go.activeInHierarchy && match(go)).ToArray();
        }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Copies a hierarchy with its components' fields; references into the original's hierarchy
        /// point at the copy's counterparts.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every instance field that is not marked NonSerialized is copied, private
                        // ones included. Unity's Instantiate copies only serialized fields, which
                        // are public or SerializeField ones; the clone's other private fields keep
                        // their initial values.
                        if (!f.IsNotSerialized)
                        {
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.Link(parent);
            if (!building)
            {
                foreach (GameObject go in Tree(copy).Where(g => g.activeInHierarchy).ToList())
                {
                    Wake(go);
                }
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source);
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            objects.Add(copy);
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.Link(copy.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is Events.UnityEvent e)
            {
                return e.Copy();
            }
            // Lists, dictionaries and plain class instances are not copied, so the clone shares
            // them with the original. In Unity a clone gets its own copy of each serialized list
            // and serializable object.
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time, unscaledTime;
        public static float timeScale = 1;
        /// <summary>
        /// Unity's Time.fixedDeltaTime can be set; here it stays at 0.02 seconds.
        /// </summary>
        public static readonly float fixedDeltaTime = 0.02f;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            timeScale = 1;
        }
    }

    /// <summary>
    /// Kept in a file whose path is a setting; every change is written at once.
    /// </summary>
    public static class PlayerPrefs
    {
        static string path;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string FilePath
        {
            get { return path; }
            set
            {
                path = value;
                values.Clear();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Every value is stored as text. So GetInt reads a key set by SetString when its text is a
        /// number and throws a FormatException when it is not, and GetString returns the digits of
        /// a key set by SetInt. Unity keeps the types apart and gives the default value instead.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void Save()
        {
            if (path != null)
            {
                File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }

        internal static void Loaded(string name) { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }
        internal static void Reset() { sceneLoaded = null; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>
    /// Levels_GameManager has a using of this namespace; nothing in it is called.
    /// </summary>
    internal static class Namespace { }
}
