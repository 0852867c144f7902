// Stand-in for Unity's player loop: lifecycle messages, coroutines, Invoke, deferred Destroy,
// Instantiate and level loading. Host is the side a scene, a prefab and the engine play: tests
// and the example build objects, register levels and assets, and step frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public bool done;
            public Coroutine handle;
        }

        internal class Invocation
        {
            public string name;
            public float due;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static List<KeyValuePair<string, bool>> loadsNow = new List<KeyValuePair<string, bool>>();
        internal static List<KeyValuePair<string, bool>> loadsNext = new List<KeyValuePair<string, bool>>();
        internal static bool buildingAsset;
        internal static bool deferAwake;
        internal static bool endOfFrame;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static List<GameObject> SceneObjects()
        {
            return objects.FindAll(o => !o.destroyed);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name) { m = candidate; break; }
            methods[key] = m;
            return m;
        }

        // Calls a message on one behaviour as Unity would: found by name, errors logged.
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null || c.destroyed) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator && c is MonoBehaviour) StartRoutine((MonoBehaviour)c, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.awoken) return;
            b.awoken = true;
            Send(c, "Awake");
            if (b.enabledFlag && !b.destroyed && b.go.activeInHierarchy) SetLive(b, true);
        }

        // OnEnable and OnDisable, each once per change.
        internal static void SetLive(Behaviour b, bool live)
        {
            if (b.live == live) return;
            b.live = live;
            Send(b, live ? "OnEnable" : "OnDisable");
        }

        internal static void ActivateTree(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null) continue;
                if (!b.awoken) Activate(b);
                else if (b.enabledFlag && t.gameObject.activeInHierarchy) SetLive(b, true);
            }
            foreach (Transform child in t.children.ToArray()) ActivateTree(child);
        }

        internal static void DeactivateTree(Transform t)
        {
            foreach (Component c in t.gameObject.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || !b.awoken) continue;
                if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
                SetLive(b, false);
            }
            foreach (Transform child in t.children.ToArray())
                if (child.gameObject.activeSelf) DeactivateTree(child);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body, handle = new Coroutine() };
            owner.routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static void Advance(Routine r)
        {
            try
            {
                if (r.done || !r.body.MoveNext()) { Finish(r); return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(r);
                return;
            }
            r.wait = r.body.Current;
            if (r.wait is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)r.wait).seconds;
        }

        static void Finish(Routine r)
        {
            r.done = true;
            r.handle.done = true;
            r.owner.routines.Remove(r);
        }

        static bool Ready(Routine r, bool frameEnd)
        {
            if (r.wait is WaitForEndOfFrame) return frameEnd;
            if (frameEnd) return false;
            if (r.wait is WaitForSeconds) return Time.time >= r.until;
            if (r.wait is Coroutine) return ((Coroutine)r.wait).done;
            if (r.wait is AsyncOperation) return ((AsyncOperation)r.wait).isDone;
            return true;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else DestroyComponent((Component)obj);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.awoken && c.go.inScene)
            {
                b.StopAllCoroutines();
                b.invokes.Clear();
                SetLive(b, false);
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
            return list;
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabledFlag && b.go.activeInHierarchy;
        }

        internal static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, just before Update, using the frame's
            // own dt. Unity instead runs it on its fixed timestep, which can mean zero calls or
            // several calls in a single frame.
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour b in Behaviours())
                    if (Live(b) && b.started) Send(b, message);
            foreach (MonoBehaviour b in Behaviours())
            {
                foreach (Invocation i in b.invokes.ToArray())
                    if (Time.time >= i.due && b.invokes.Remove(i)) Send(b, i.name);
                RunRoutines(b, false);
            }
            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && b.started) Send(b, "LateUpdate");
            endOfFrame = true;
            foreach (MonoBehaviour b in Behaviours()) RunRoutines(b, true);
            endOfFrame = false;
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
            List<KeyValuePair<string, bool>> loads = new List<KeyValuePair<string, bool>>(loadsNow);
            loadsNow.Clear();
            loadsNow.AddRange(loadsNext);
            loadsNext.Clear();
            foreach (KeyValuePair<string, bool> load in loads) LoadNow(load.Key, load.Value);
        }

        static void RunRoutines(MonoBehaviour b, bool frameEnd)
        {
            foreach (Routine r in b.routines.ToArray())
                if (!r.done && !b.destroyed && Ready(r, frameEnd)) Advance(r);
        }

        internal static void Load(string name, bool additive, AsyncOperation op)
        {
            (op == null ? loadsNow : loadsNext).Add(new KeyValuePair<string, bool>(name, additive));
            if (op != null) op.level = name;
        }

        static void LoadNow(string name, bool additive)
        {
            Action builder;
            if (!levels.TryGetValue(name, out builder))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
                foreach (GameObject go in SceneObjects())
                    if (go.transform.parent == null && !go.keep) DestroyNow(go);
            Application.loadedLevelName = name;
            Host.levelsLoaded.Add(name);
            Build(builder);
            AsyncOperation.Finished(name);
        }

        // Builds objects as a scene or prefab would hold them: Awake and OnEnable come once all
        // of them exist, as when Unity loads a level.
        internal static void Build(Action builder)
        {
            bool was = deferAwake;
            int first = objects.Count;
            deferAwake = true;
            try { builder(); }
            finally { deferAwake = was; }
            if (was) return;
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                if (!go.destroyed && go.transform.parent == null && go.activeInHierarchy) ActivateTree(go.transform);
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            bool was = buildingAsset;
            buildingAsset = false;
            GameObject copy;
            try { copy = CopyTree(source, null, map); }
            finally { buildingAsset = was; }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (!deferAwake && copy.activeInHierarchy) ActivateTree(copy.transform);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.tag = source.tag;
            if (parent != null) { copy.transform.parent = parent; }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For user components, fields declared by types in the engine's own assembly
                    // are skipped, so no engine-side state of the base classes reaches the clone.
                    // Unity's Instantiate does carry over, for example, a behaviour's enabled
                    // state.
                    if (f.DeclaringType.Assembly == typeof(Engine).Assembly && !engine) continue;
                    // Only public fields of user components are copied, so a private field marked
                    // [SerializeField] keeps its constructor value in the clone. Unity's
                    // Instantiate copies such fields as well.
                    if (!engine && !f.IsPublic) continue;
                    if (f.FieldType == typeof(List<Routine>) || f.FieldType == typeof(List<Invocation>)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array a = value as Array;
            if (a != null)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference value, such as an instance of a serializable class or a
            // dictionary, is shared with the original. Unity gives the clone its own copy of
            // serialized nested objects and leaves unserialized ones, such as dictionaries, at
            // their initial values.
            return value;
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            public static ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }

    /// <summary>The host's side: what Unity, the scenes and the prefabs would do.</summary>
    public static class Host
    {
        public static List<string> log = new List<string>();
        public static List<string> levelsLoaded = new List<string>();

        public static void Reset()
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            Engine.objects.Clear();
            Engine.toDestroy.Clear();
            Engine.levels.Clear();
            Engine.assets.Clear();
            Engine.loadsNow.Clear();
            Engine.loadsNext.Clear();
            Engine.deferAwake = false;
            Engine.buildingAsset = false;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            PlayerPrefs.values.Clear();
            Input.Reset();
            Screen.width = 1024;
            Screen.height = 768;
            log.Clear();
            levelsLoaded.Clear();
            AndroidJavaObject.calls.Clear();
            Application.loadedLevelName = string.Empty;
        }

        public static void Step(float dt = 1f / 30f) { Engine.Frame(dt); }

        public static void Run(int frames, float dt = 1f / 30f)
        {
            for (int i = 0; i < frames; i++) Engine.Frame(dt);
        }

        /// <summary>Runs frames of dt until the seconds of game time have passed.</summary>
        public static void RunFor(float seconds, float dt = 1f / 30f)
        {
            Run((int)Math.Ceiling(seconds / dt - 1e-3), dt);
        }

        public static void RegisterLevel(string name, Action builder) { Engine.levels[name] = builder; }

        public static void RegisterAsset(string path, Object asset) { Engine.assets[path] = asset; }

        /// <summary>Builds scene objects; their Awake and OnEnable run once the builder is done.</summary>
        public static void Build(Action builder) { Engine.Build(builder); }

        /// <summary>Builds a prefab: outside the scene, no lifecycle, registered under its path.</summary>
        public static GameObject Prefab(string path, Func<GameObject> builder)
        {
            bool was = Engine.buildingAsset;
            Engine.buildingAsset = true;
            GameObject go;
            try { go = builder(); }
            finally { Engine.buildingAsset = was; }
            if (path != null) RegisterAsset(path, go);
            return go;
        }

        /// <summary>Sends a message (trigger, collision, animation event) to a GameObject's behaviours.</summary>
        public static void Send(GameObject target, string message, params object[] args)
        {
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Engine.Send(c, message, args);
        }

        public static void SetTag(GameObject go, string tag) { go.tag = tag; }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static bool LogContains(string text) { return log.Exists(l => l.Contains(text)); }

        public static string LevelName { get { return Application.loadedLevelName; } }

        public static List<string> AndroidCalls { get { return AndroidJavaObject.calls; } }
    }
}
