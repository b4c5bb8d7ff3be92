// Stand-in for the Unity engine: objects, components, messages, frames and scenes.
// Not Unity: a plain host that lets the game's scripts run. Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = !a, bGone = !b;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        internal Object Clone() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            return Engine.Copy(original, go => { go.transform.position = position; go.transform.rotation = rotation; go.transform.parent = parent; });
        }

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        public static void DestroyImmediate(Object obj) => Engine.Remove(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            // Marks the root of the hierarchy as kept, so the whole tree survives loads, unlike
            // Unity, which keeps only root objects and warns when given a child.
            go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, asset, persistent;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            asset = Engine.assetDepth > 0;
            transform = new Transform();
            Attach(transform);
            if (!asset)
                Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (!asset && !Engine.building)
                Engine.Wake(new Component[] { c });
            return c;
        }

        /// <summary>
        /// Activating only sends Awake to components not yet woken, and deactivating sends nothing.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value && !asset && !Engine.building)
                Engine.Wake(Engine.Tree(this).SelectMany(o => o.components).ToList());
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && c)
                    return t;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default;
            T mine = GetComponent<T>();
            if (mine != null)
                return mine;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in components.ToList())
                received |= Engine.Send(c, methodName);
            if (!received)
                Engine.Error("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>
        /// Matches the exact name only, while Unity also accepts a path such as "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal bool awoken, started;
        internal Dictionary<string, Action> messages = new Dictionary<string, Action>();

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // A copy made by Instantiate gets its own state where Unity gives it one
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: switching it sends no OnEnable or OnDisable, and this stub never sends
        /// either, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.Schedule(this, time, 0, methodName);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Schedule(this, time, repeatRate, methodName);
        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == (Component)this && t.method == methodName);
        /// <summary>
        /// Returns nothing, unlike Unity, which gives a Coroutine that can be stopped or yielded;
        /// this stub has no StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is fixed at FrameTime and time just counts frames, so neither follows
        /// timeScale, unlike Unity, where both are scaled by it.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)(Engine.frame * (double)Engine.FrameTime);
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool runInBackground;
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The host registers what a path holds
        public static void Register(string path, Object asset) => assets[path] = asset;
        public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;
        public static Object Load(string path, Type type) => Load(path) is Object asset && type.IsInstanceOfType(asset) ? asset : null;
    }

    // The host's side: scene builders, frames, errors
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static readonly List<string> errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static bool building;
        internal static int assetDepth, frame;
        internal static string activeScene, pendingScene;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        internal class Timer
        {
            public Component owner;
            public float due, rate;
            public int frame;
            public string method;
            public IEnumerator routine;
            public Action action;
        }

        public static void Register(string scene, Action build) => builders[scene] = build;

        // Objects made inside make are assets (prefabs): outside the scene, never woken
        public static GameObject Asset(Func<GameObject> make)
        {
            assetDepth++;
            try { return make(); } finally { assetDepth--; }
        }

        // Clears every object and timer, then loads the scene
        public static void Start(string scene)
        {
            foreach (GameObject go in objects)
                go.persistent = false;
            timers.Clear();
            doomed.Clear();
            frame = 0;
            errors.Clear();
            pendingScene = scene;
            LoadPending();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            List<Component> all = StartDue(), behaviours = all.Where(c => c is MonoBehaviour && c.started).ToList();
            // FixedUpdate runs once per frame, unlike Unity, where it runs as many times as fixed
            // steps have elapsed, possibly none.
            Broadcast(behaviours, "FixedUpdate");
            Broadcast(behaviours, "Update");
            GUI.drawn.Clear();
            Broadcast(behaviours, "OnGUI");
            RunTimers();
            foreach (UnityEngine.AI.NavMeshAgent agent in all.OfType<UnityEngine.AI.NavMeshAgent>().Where(Running))
                agent.Step();
            foreach (Object o in doomed.ToList())
                Remove(o);
            doomed.Clear();
            Input.EndFrame();
            LoadPending();
        }

        // Awake for what became active, then Start before the first Update
        static List<Component> StartDue()
        {
            List<Component> all = Components();
            Wake(all);
            foreach (Component c in all)
                if (!c.started && c.awoken && Running(c))
                {
                    c.started = true;
                    Send(c, "Start");
                }
            return all;
        }

        internal static List<Component> Components() => objects.SelectMany(o => o.components).ToList();

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(t => Tree(t.gameObject)));

        static bool Running(Component c) => c && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void Broadcast(List<Component> behaviours, string message)
        {
            foreach (Component c in behaviours)
                if (Running(c))
                    Send(c, message);
        }

        internal static void Wake(IList<Component> list)
        {
            foreach (Component c in list)
                if (!c.awoken && c && !c.gameObject.asset && c.gameObject.activeInHierarchy)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
        }

        // Calls a message by name, private ones too; false when the component has none
        internal static bool Send(Component c, string name)
        {
            if (!(c is MonoBehaviour))
                return false;
            if (!c.messages.TryGetValue(name, out Action call))
            {
                MethodInfo m = null;
                for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                c.messages[name] = call = m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), c, m);
            }
            if (call == null)
                return false;
            try { call(); }
            catch (Exception e) { Error(e.ToString()); }
            return true;
        }

        internal static void Error(string message)
        {
            errors.Add(message);
            Console.Error.WriteLine(message);
        }

        internal static void Schedule(Component owner, float time, float rate, string method) =>
            timers.Add(new Timer { owner = owner, due = Time.time + time, rate = rate, frame = frame + 1, method = method });

        internal static void After(Component owner, float time, Action action) =>
            timers.Add(new Timer { owner = owner, due = Time.time + time, frame = frame + 1, action = action });

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds game time
        internal static void Step(Component owner, IEnumerator routine)
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Error(e.ToString()); return; }
            // Any yielded value but WaitForSeconds waits one frame; unlike Unity, yielding a
            // nested IEnumerator or Coroutine does not wait for it to finish.
            if (more)
                timers.Add(new Timer { owner = owner, routine = routine, frame = frame + 1,
                    due = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0) });
        }

        static void RunTimers()
        {
            List<Timer> due = timers.Where(t => t.frame <= frame && t.due <= Time.time + FrameTime / 2).OrderBy(t => t.due).ToList();
            foreach (Timer t in due)
            {
                if (!timers.Contains(t))
                    continue;
                if (t.rate > 0 && t.owner)
                    t.due += t.rate;
                else
                    timers.Remove(t);
                if (!(t.owner is null) && !t.owner)
                    continue;
                // A coroutine keeps running while its object is inactive, unlike Unity, which
                // stops coroutines when their object is deactivated.
                if (t.routine != null)
                    Step(t.owner, t.routine);
                else if (t.action != null)
                    t.action();
                else
                    Send(t.owner, t.method);
            }
            timers.RemoveAll(t => !(t.owner is null) && !t.owner);
        }

        /// <summary>
        /// Destroying sends no OnDisable or OnDestroy, unlike Unity.
        /// </summary>
        internal static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject part in Tree(go).ToList())
                {
                    part.destroyed = true;
                    part.components.ForEach(c => c.destroyed = true);
                    objects.Remove(part);
                }
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void LoadPending()
        {
            if (pendingScene == null)
                return;
            string scene = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(scene, out Action build))
            {
                Error("Scene '" + scene + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in objects.Where(o => !o.transform.root.gameObject.persistent).ToList())
                Remove(go);
            activeScene = scene;
            building = true;
            try { build(); } finally { building = false; }
            StartDue();
        }

        // Instantiate: copies the tree; fields that point inside it point at the copies
        internal static GameObject Copy(GameObject original, Action<GameObject> place)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(original, null, map);
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
                        else if (value is Object[] array && array.Any(a => a != null && map.ContainsKey(a)))
                        {
                            Array copy = (Array)array.Clone();
                            for (int i = 0; i < array.Length; i++)
                                if (array[i] != null && map.TryGetValue(array[i], out Object m))
                                    copy.SetValue(m, i);
                            f.SetValue(c, copy);
                        }
                    }
                c.Cloned();
            }
            place(root);
            if (!root.asset && !building)
                Wake(Tree(root).SelectMany(o => o.components).ToList());
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, while Unity appends "(Clone)" to the root copy's
            // name.
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, private and unserialized ones too, and the
                // copy shares lists and other non-Object references with the original; Unity
                // clones through serialization, so copies get their own serialized lists and
                // default unserialized fields.
                Component copy = (Component)c.Clone();
                copy.awoken = copy.started = false;
                copy.messages = new Dictionary<string, Action>();
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
