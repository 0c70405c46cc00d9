// Stand-in for Unity's engine: the player loop and the life of objects. EngineHost is the host's side (scenes,
// frames, input, pause, quit); EngineCore sends the messages (found by name through reflection, as Unity does),
// destroys and copies objects and tests contacts between box colliders; SceneManager loads the host's scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs the engine only when the host calls Frame or Run, unlike Unity, which drives its own
    /// player loop. Run takes fixed steps of one over the target frame rate, or 60 when none is
    /// set, so Run(0.5f) at 60 gives 30 frames. Each frame runs pending Start calls, contact
    /// messages, Update and OnGUI, and never FixedUpdate or LateUpdate, which Unity also sends.
    /// </summary>
    public static class EngineHost
    {
        public static void RegisterScene(string name, Action build) => EngineCore.scenes[name] = build;
        public static void Frame(float seconds) => EngineCore.Frame(seconds);

        public static void Run(float seconds)
        {
            int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            int frames = (int)Math.Ceiling(seconds * rate - 1e-3);
            for (int i = 0; i < frames; i++) EngineCore.Frame(1f / rate);
        }

        public static void PressKey(KeyCode key) => Input.Queue(key, 0, Vector3.zero);
        public static void MouseDown(Vector3 screenPosition) => Input.Queue(KeyCode.None, 1, screenPosition);
        public static void MouseUp(Vector3 screenPosition) => Input.Queue(KeyCode.None, 2, screenPosition);

        public static void ApplicationPause(bool paused) => EngineCore.Broadcast("OnApplicationPause", paused);

        public static void Quit()
        {
            EngineCore.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static void Reset() => EngineCore.Reset();
    }

    internal static class EngineCore
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();     // creation order
        static readonly List<Component> components = new List<Component>();   // creation order
        static readonly List<Component> pendingStarts = new List<Component>();
        static Dictionary<(int, int), bool> touching = new Dictionary<(int, int), bool>(); // collider pair -> was a trigger contact
        static bool building, inFrame, anyDestroyed;
        static string pendingScene;

        // ---- registry ----

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            components.Add(c);
        }

        static void Compact()
        {
            if (!anyDestroyed) return;
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            anyDestroyed = false;
        }

        internal static List<GameObject> LiveObjects() { Compact(); return objects; }
        internal static List<Component> LiveComponents() { Compact(); return components; }

        // The object and its descendants, parents first.
        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g) { list.Add(g); foreach (var t in g.tr.children.ToArray()) Walk(t.go); }
            Walk(root);
            return list;
        }

        internal static T[] FindAll<T>() where T : Object
        {
            var found = new List<T>();
            if (typeof(T).IsAssignableFrom(typeof(GameObject)))
                foreach (var g in LiveObjects()) if (g.activeInHierarchy && g is T t) found.Add(t);
            foreach (var c in LiveComponents()) if (c is T t && c.go.activeInHierarchy) found.Add(t);
            return found.ToArray();
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            Type wanted = name switch
            {
                "OnTriggerEnter" => typeof(Collider),
                "OnCollisionEnter" => typeof(Collision),
                "OnApplicationPause" => typeof(bool),
                _ => null
            };
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    // A message that takes an argument is found only when it declares exactly that
                    // one parameter, so an OnCollisionEnter with no parameter is never called
                    // here, though Unity calls it without the Collision argument.
                    if (wanted == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == wanted) { found = m; break; }
                }
            methods[(type, name)] = found;
            return found;
        }

        // An exception in a message is written out and the loop goes on, as in Unity.
        internal static void Send(Component c, string name, object arg = null)
        {
            if (c.destroyed || !(c is MonoBehaviour)) return;
            var m = Method(c.GetType(), name);
            if (m == null) return;
            // The returned value is dropped, so a Start declared as returning IEnumerator runs
            // none of its body here, unlike Unity, which runs such a Start as a coroutine.
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException ?? e;
                Console.WriteLine(inner.GetType().Name + ": " + inner.Message + " (in " + c.GetType().Name + "." + name + ")\n" + inner.StackTrace);
            }
        }

        internal static void Broadcast(string name, object arg)
        {
            foreach (var c in LiveComponents().ToArray())
                if (c.awoken && !c.destroyed && c.go.activeInHierarchy) Send(c, name, arg);
        }

        // Brings a component in line with its object's state: Awake the first time it is on an active object,
        // OnEnable when it becomes enabled there (Start is then due), OnDisable when it stops being so.
        internal static void Sync(Component c)
        {
            if (building || c.destroyed || c.go is null) return;
            bool enabled = !(c is Behaviour b) || b.enabledFlag;
            if (c.go.activeInHierarchy)
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                    if (c.destroyed || !c.go.activeInHierarchy) return;
                    enabled = !(c is Behaviour b2) || b2.enabledFlag;
                }
                if (enabled && !c.running)
                {
                    c.running = true;
                    Send(c, "OnEnable");
                    if (!c.started && !c.startQueued && c is MonoBehaviour)
                    {
                        c.startQueued = true;
                        pendingStarts.Add(c);
                    }
                }
                else if (!enabled && c.running) Disable(c);
            }
            else if (c.running) Disable(c);
        }

        static void Disable(Component c)
        {
            c.running = false;
            Send(c, "OnDisable");
        }

        static void SyncTree(IEnumerable<GameObject> tree)
        {
            if (building) return;
            foreach (var g in tree)
                foreach (var c in g.components.ToArray()) Sync(c);
        }

        // ---- object life ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.tr;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            Sync(c);
            return c;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.destroyed || go.active == value) return;
            var tree = Tree(go);
            go.active = value;
            SyncTree(tree);
        }

        internal static void SetParent(Transform t, Transform parent)
        {
            if (ReferenceEquals(t.parentT, parent)) return;
            for (var p = parent; p is not null; p = p.parentT)
                if (ReferenceEquals(p, t)) { Debug.LogError("A transform cannot be the parent of its own parent."); return; }
            var world = t.position;
            t.parentT?.children.RemoveAll(x => ReferenceEquals(x, t));
            t.parentT = parent;
            parent?.children.Add(t);
            t.position = world; // the world position stays
            SyncTree(Tree(t.go));
        }

        // At once: OnDisable (if it was enabled on an active object), then OnDestroy; a GameObject takes its
        // components and children with it.
        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c.running && !c.destroyed) Disable(c);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                    {
                        if (c.destroyed) continue;
                        if (c.awoken) Send(c, "OnDestroy");
                        c.destroyed = true;
                    }
                foreach (var g in tree) g.destroyed = true;
                go.tr.parentT?.children.RemoveAll(x => ReferenceEquals(x, go.tr));
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (comp.running) Disable(comp);
                if (comp.awoken) Send(comp, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.RemoveAll(x => ReferenceEquals(x, comp));
            }
            else obj.destroyed = true;
            anyDestroyed = true;
        }

        // A copy of the object with its children and components. The fields Unity copies (public or
        // [SerializeField], of a type it serializes) are copied; references into the original's hierarchy point to
        // the copy's counterparts; other fields keep the values of a fresh component.
        internal static GameObject Instantiate(GameObject original)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var root = CloneTree(original, null, map, pairs);
            root.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map, 0);
                if (from is Behaviour fb) ((Behaviour)to).enabledFlag = fb.enabledFlag;
            }
            SyncTree(Tree(root));
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.active = src.active;
            var t = go.tr;
            t.localPosition = parent is null ? src.tr.position : src.tr.localPosition;
            t.rotation = src.tr.rotation;
            t.localScale = src.tr.localScale;
            if (parent is not null) { t.parentT = parent; parent.children.Add(t); }
            map[src] = go;
            map[src.tr] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.tr.children.ToArray()) CloneTree(child.go, t, map, pairs);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)) break;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!Serialized(f.FieldType, false)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        static bool Serialized(Type t, bool inCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !inCollection && t.GetArrayRank() == 1 && Serialized(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !inCollection && Serialized(t.GetGenericArguments()[0], true);
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is null) return null;
            if (value is Object o) return map.TryGetValue(o, out var counterpart) ? counterpart : o;
            var t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is System.Collections.IList list)
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth >= 7) return null; // Unity stops nesting plain classes too
            var plain = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, plain, map, depth + 1);
            return plain;
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            // Outside a frame the scene is built at once, unlike Unity, where
            // SceneManager.LoadScene completes only in the next frame.
            if (inFrame) pendingScene = name;
            else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            DestroyAll();
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var c in LiveComponents().ToArray()) Sync(c);
        }

        static void DestroyAll()
        {
            for (int round = 0; round < 10; round++)
            {
                var roots = LiveObjects().Where(g => g.tr.parentT is null).ToArray();
                if (roots.Length == 0) break;
                foreach (var g in roots) Destroy(g);
            }
        }

        internal static void Reset()
        {
            pendingScene = null;
            building = inFrame = false;
            DestroyAll();
            pendingStarts.Clear();
            touching.Clear();
            Input.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Application.targetFrameRate = -1;
            GUI.lastLabel = null;
        }

        // ---- frames ----

        internal static void Frame(float seconds)
        {
            inFrame = true;
            try
            {
                Time.unscaledDeltaTime = seconds;
                Time.deltaTime = seconds * Time.timeScale;
                Time.time += Time.deltaTime;
                Input.BeginFrame();
                RunStarts();
                Contacts();
                foreach (var c in LiveComponents().ToArray()) if (Ready(c)) Send(c, "Update");
                foreach (var c in LiveComponents().ToArray()) if (Ready(c)) Send(c, "OnGUI");
                Input.EndFrame();
            }
            finally { inFrame = false; }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        static bool Ready(Component c) => c.running && c.started && !c.destroyed && c.go.activeInHierarchy;

        // Start once, before the first Update, in creation order; behaviours enabled during Start start too.
        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.OrderBy(c => c.instanceId).ToArray();
                pendingStarts.Clear();
                foreach (var c in batch)
                {
                    c.startQueued = false;
                    if (c.destroyed || !c.running || c.started) continue;
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        // Enabled colliders on active objects as axis-aligned boxes; a pair that begins to overlap enters, as a
        // trigger if either is one, else as a collision; a trigger pair that turns solid while overlapping enters
        // as a collision then. Pairs that part, or lose a collider, can enter again later.
        static void Contacts()
        {
            // Contacts need no Rigidbody here, unlike Unity, which sends these messages only when
            // one of the pair has a Rigidbody. Only the enter messages exist, with no Stay or Exit
            // ones as Unity has.
            var colliders = LiveComponents().OfType<Collider>().Where(c => c.enabled && c.go.activeInHierarchy).ToArray();
            var centres = new Vector3[colliders.Length];
            var sizes = new Vector3[colliders.Length];
            for (int i = 0; i < colliders.Length; i++) colliders[i].Box(out centres[i], out sizes[i]);

            var now = new Dictionary<(int, int), bool>();
            var enters = new List<(Collider a, Collider b, bool trigger, Vector3 point)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (ReferenceEquals(a.go, b.go) || !Overlap(centres[i], sizes[i], centres[j], sizes[j])) continue;
                    var key = (a.instanceId, b.instanceId);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!touching.TryGetValue(key, out bool wasTrigger) || (wasTrigger && !trigger))
                        enters.Add((a, b, trigger, (centres[i] + centres[j]) * 0.5f));
                    now[key] = trigger;
                }
            touching = now;

            foreach (var (a, b, trigger, point) in enters)
            {
                if (trigger)
                {
                    Deliver(a.go, "OnTriggerEnter", b);
                    Deliver(b.go, "OnTriggerEnter", a);
                }
                else
                {
                    var contact = new[] { new ContactPoint { point = point } };
                    Deliver(a.go, "OnCollisionEnter", new Collision { gameObject = b.go, contacts = contact });
                    Deliver(b.go, "OnCollisionEnter", new Collision { gameObject = a.go, contacts = contact });
                }
            }
        }

        static bool Overlap(Vector3 ca, Vector3 sa, Vector3 cb, Vector3 sb) =>
            Math.Abs(ca.x - cb.x) * 2f < sa.x + sb.x && Math.Abs(ca.y - cb.y) * 2f < sa.y + sb.y && Math.Abs(ca.z - cb.z) * 2f < sa.z + sb.z;

        static void Deliver(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Send(c, message, arg);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads the scene the host registered under that name: at the end of the frame when asked during one,
        // else at once.
        public static void LoadScene(string sceneName) => EngineCore.LoadScene(sceneName);
    }
}
