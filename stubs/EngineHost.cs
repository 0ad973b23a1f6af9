/*
 * Stand-in for the game engine's player loop: not the engine itself. The host's part, which no
 * script calls: register the scenes in build order with the code that builds each, run one frame,
 * press a key for the next frame, make a GameObject a prefab. A frame is 0.02 s times timeScale:
 * Start, FixedUpdate and trigger overlaps (not while timeScale is 0), Update, coroutines, end of
 * frame, then destroyed objects and a pending scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static List<Action> later = new List<Action>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        internal static int current = -1;
        internal static int? pendingLoad;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        internal static string SceneName => current < 0 ? "" : scenes[current].name;

        internal static int SceneIndex(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
            return i;
        }

        /// <summary>Registers a scene at the end of the build order, or replaces the one of that name.</summary>
        public static void AddScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) scenes.Add((name, build));
            else scenes[i] = (name, build);
        }

        /// <summary>Loads a scene now: the old scene's objects are destroyed, the new one built, awoken and started.</summary>
        public static void Load(string name) => Load(SceneIndex(name));

        public static void Load(int index)
        {
            pendingLoad = null;
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            // Prefabs from MakePrefab are forgotten on every load, so each scene's build has to
            // register its own again, while Unity's Resources assets outlive scene changes.
            prefabs.Clear();
            coroutines.Clear();
            touching.Clear();
            current = index;
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (var go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToList()) Wake(c);
            StartPending();
        }

        /// <summary>The key reads as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) => keysNext.Add(key);

        /// <summary>Takes the object and its children out of the scene: never awake, found by Resources.Load.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.parent = null;
            foreach (var t in go.GetComponentsInChildren<Transform>())
            {
                t.gameObject.prefab = true;
                objects.Remove(t.gameObject);
            }
            prefabs[go.name] = go;
            return go;
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / 0.02f); n > 0 && !QuitRequested; n--) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.clock += Time.deltaTime;
            Time.unscaledClock += 0.02;
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();
            StartPending();
            var now = later;
            later = new List<Action>();
            foreach (var a in now) a();
            // FixedUpdate runs exactly once per frame here, and not at all while timeScale is 0,
            // while Unity runs it on its own fixed step, zero or more times per frame.
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Triggers();
                StartPending();
            }
            Broadcast("Update");
            foreach (var c in coroutines.ToList())
                if (!c.endOfFrame && (c.frame > 0 ? Time.frameCount >= c.frame : Time.clock + 1e-6 >= c.until)) Step(c);
            foreach (var c in coroutines.ToList())
                if (c.endOfFrame) Step(c);
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component comp && comp) DestroyComponent(comp);
            }
            if (pendingLoad is int index) Load(index);
        }

        /// <summary>Runs the action at the start of the next frame.</summary>
        internal static void Later(Action action) => later.Add(action);

        internal static IEnumerable<GameObject> ActiveObjects() => objects.Where(g => g.activeInHierarchy);

        static IEnumerable<Behaviour> Running() => ActiveObjects().ToList()
            .SelectMany(g => g.components.OfType<Behaviour>().ToList());

        /// <summary>Start for each behaviour that has not had it, including those that a Start made.</summary>
        static void StartPending()
        {
            List<Behaviour> pending;
            while ((pending = Running().Where(b => b.awake && b.enabled && !b.started).ToList()).Count > 0)
                foreach (var b in pending)
                    if (b && b.enabled && b.gameObject.activeInHierarchy && !b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Running().ToList())
                if (b.started && b.enabled && b && b.gameObject.activeInHierarchy) Call(b, message);
        }

        /// <summary>
        /// Overlap is only a distance test between transformed centers against the sum of the
        /// radii, with no Rigidbody or trigger flag needed, and only OnTriggerEnter is sent, once
        /// when a pair starts touching; a pair that separates is dropped from touching and fires
        /// again when it meets. Unity needs a Rigidbody and a trigger collider, uses each
        /// collider's real shape, and also sends Stay and Exit messages.
        /// </summary>
        static void Triggers()
        {
            var colliders = Running().OfType<Collider>().Where(c => c.enabled).ToList();
            var centers = colliders.Select(c => c.transform.TransformPoint(c.center)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (Vector3.Distance(centers[i], centers[j]) > a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    SendTrigger(a, b);
                    SendTrigger(b, a);
                }
            touching = now;
        }

        static void SendTrigger(Collider self, Collider other)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            foreach (var b in self.gameObject.components.OfType<Behaviour>().ToList())
                if (b.enabled && b.awake) Call(b, "OnTriggerEnter", other);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls the message on the component where it has it; an exception is printed, as the engine does.</summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg };
            if (ps.Length == 1 && arg is string s && ps[0].ParameterType != typeof(string))
                args[0] = Convert.ChangeType(s, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static void Wake(Component c)
        {
            if (c.awake) return;
            c.awake = true;
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            Call(b, "OnDisable");
            coroutines.RemoveAll(c => c.owner == (object)b);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (building || was == now) return;
            foreach (var t in Subtree(go))
            {
                foreach (var c in t.gameObject.components.ToList())
                {
                    if (now)
                    {
                        if (!c.awake) Wake(c);
                        else if (c is Behaviour b && b.enabled) Call(b, "OnEnable");
                    }
                    else if (c.awake && c is Behaviour b && b.enabled) Disable(b);
                }
            }
        }

        static IEnumerable<Transform> Subtree(GameObject go)
        {
            yield return go.transform;
            foreach (var child in go.transform.children.ToList())
            {
                if (!child.gameObject.activeSelf) continue;
                foreach (var t in Subtree(child.gameObject)) yield return t;
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var t in go.transform.children.ToList()) DestroyNow(t.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (active && c.awake && c is Behaviour b && b.enabled) Disable(b);
                if (c.awake) Call(c, "OnDestroy");
                c.destroyed = true;
            }
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.awake && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Disable(b);
            if (c.awake) Call(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!coroutines.Contains(c)) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            var y = c.routine.Current;
            c.endOfFrame = y is WaitForEndOfFrame;
            // Any other yielded value, including a nested IEnumerator or a Coroutine, resumes on
            // the next frame in this stub, while Unity waits for a yielded Coroutine or nested
            // enumerator to finish first.
            c.frame = y is WaitForSeconds ? 0 : Time.frameCount + 1;
            if (y is WaitForSeconds w) c.until = Time.clock + w.seconds;
        }

        /// <summary>Instantiate: copies the hierarchy with its components' serialized fields; references
        /// into the original point at the copy.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var root = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = CopyTree(root, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { building = wasBuilding; }
            copy.name = root.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent);
            if (position is Vector3 p) copy.transform.position = p;
            if (rotation is Quaternion r) copy.transform.rotation = r;
            if (!building && copy.activeInHierarchy)
                foreach (var t in Subtree(copy))
                    foreach (var c in t.gameObject.components.ToList()) Wake(c);
            return map[original];
        }

        static GameObject CopyTree(GameObject from, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name) { tag = from.tag };
            if (!from.activeSelf) go.SetActive(false);
            map[from] = go;
            go.transform.localPosition = from.transform.localPosition;
            go.transform.localRotation = from.transform.localRotation;
            go.transform.localScale = from.transform.localScale;
            map[from.transform] = go.transform;
            foreach (var c in from.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc.gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).enabledRaw = b.enabledRaw;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in from.transform.children)
                CopyTree(child.gameObject, map).transform.Link(go.transform);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            var stubs = typeof(EngineHost).Assembly;
            for (var t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (t.Assembly != stubs && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), map), i);
                    return na;
                case IList list when value.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) nl.Add(CopyValue(item, map));
                    return nl;
                default:
                    return value;
            }
        }
    }
}
