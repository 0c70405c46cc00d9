// Stand-in for Unity's engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform) and the inspector attributes. The life of objects (messages, destroy, copy) is in EngineHost.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class Object
    {
        static int lastId;
        internal readonly int instanceId = ++lastId; // creation order
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null and converts to false, as in Unity.
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool deadA = Dead(a), deadB = Dead(b);
            return deadA || deadB ? deadA && deadB : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !Dead(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Destruction happens at once in this stub, unlike Unity, where Destroy takes effect only
        /// after the current Update loop and the object stays usable until then.
        /// </summary>
        public static void Destroy(Object obj) => EngineCore.Destroy(obj);
        public static GameObject Instantiate(GameObject original) => EngineCore.Instantiate(original);
        public static T[] FindObjectsOfType<T>() where T : Object => EngineCore.FindAll<T>();
        public static T FindObjectOfType<T>() where T : Object
        {
            var all = EngineCore.FindAll<T>();
            return all.Length > 0 ? all[0] : null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        internal bool active = true;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            EngineCore.Register(this);
            tr = new Transform();
            EngineCore.Attach(this, tr);
        }

        public Transform transform => tr;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get => objectTag; set => objectTag = value; }
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (tr.parentT is null || tr.parentT.go.activeInHierarchy);

        public void SetActive(bool value) => EngineCore.SetActive(this, value);
        public T AddComponent<T>() where T : Component => (T)EngineCore.AddComponent(this, typeof(T));

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (!c.destroyed && c is T found) return found;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var g in EngineCore.Tree(this))
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (var c in g.components)
                    if (!c.destroyed && c is T found) list.Add(found);
            }
            return list.ToArray();
        }

        // First live, active object of that name, in creation order.
        public static GameObject Find(string name)
        {
            foreach (var g in EngineCore.LiveObjects())
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, running, started, startQueued; // running: OnEnable sent and OnDisable not since

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name
        {
            get => go is null ? base.name : go.name;
            set { if (go is null) base.name = value; else go.name = value; }
        }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; EngineCore.Sync(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);
    }

    // Positions are kept relative to the parent; the parents' rotation and scale are not applied to children.
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local;

        public Vector3 localPosition { get => local; set => local = value; }
        public Vector3 position
        {
            get => parentT is null ? local : parentT.position + local;
            set => local = parentT is null ? value : value - parentT.position;
        }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get => parentT; set => EngineCore.SetParent(this, value); }

        // Moves along the object's own axes, as Unity's Translate(Vector3) does.
        public void Translate(Vector3 translation) => position = position + rotation.Rotate(translation);
    }
}
