// Stands in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;
        internal readonly int _id = ++_lastId;
        internal bool _destroyed;
        private string _name;

        public string name
        {
            get { return this is Component c && c._go != null ? c._go.name : _name ?? ""; }
            set { if (this is Component c && c._go != null) c._go.name = value; else _name = value; }
        }

        internal static bool IsNull(Object o) => (object)o == null || o._destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Engine.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);
        public static void DestroyObject(Object obj) => Engine.Destroy(obj, false);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target is Component c ? c._go : target as GameObject;
            if (IsNull(g)) return;
            if (g._transform._parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            g._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine._objects)
            {
                if (!g.IsLive || !g.activeInHierarchy) continue;
                if (g is T tg) return tg;
                foreach (Component c in g._components)
                    if (c is T t && !c._destroyed) return t;
            }
            return null;
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _active = true, _prefab, _dontDestroy;
        private string _tag = "Untagged";

        public int layer;
        /// <summary>
        /// Any string is accepted and null becomes "Untagged"; Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (_transform._parent == null || _transform._parent._go.activeInHierarchy);

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine._objects.Add(this);
            if (withTransform) Attach(new Transform());
        }

        internal void Attach(Component c)
        {
            c._go = this;
            if (c is Transform t) { _transform = t; _components.Insert(0, t); }
            else _components.Add(c);
            Engine._components.Add(c);
            if (c is Collider2D col) Engine._colliders.Add(col);
            if (c is Rigidbody2D body) Engine._bodies.Add(body);
            if (c is Camera cam) Engine._cameras.Add(cam);
        }

        internal GameObject Root { get { Transform t = _transform; while (t._parent != null) t = t._parent; return t._go; } }
        internal bool IsLive => !_destroyed && !Root._prefab;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Engine.SyncTree(this);
        }

        /// <summary>
        /// This is a plain string compare; Unity logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => _tag == tag;

        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T)))
            {
                if (_transform is T existing) return existing;
                return (T)(Component)Engine.ReplaceTransform(this, (Transform)Activator.CreateInstance(typeof(T), true));
            }
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t && !c._destroyed) return t;
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in _transform._children)
            {
                found = child._go.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in _components)
                if (c is T t && !c._destroyed) list.Add(t);
            foreach (Transform child in _transform._children)
                child._go.Collect(list, includeInactive);
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!t._go.activeInHierarchy) continue;
                T found = t._go.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// An unknown tag just gives an empty array here, while Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in Engine._objects)
                if (g.IsLive && g.activeInHierarchy && g._tag == tag) list.Add(g);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awoken, _onEnabled, _started;
        internal System.Reflection.MethodInfo[] _frameMethods;

        public GameObject gameObject => _go;
        public Transform transform => _go._transform;
        public string tag => _go.tag;

        public bool CompareTag(string tag) => _go.CompareTag(tag);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; Engine.Sync(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine, null);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, null, routine);
        public void Invoke(string methodName, float time) => Engine._invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time._time + time });
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _frame;
        internal bool _atEndOfFrame, _done;
        internal float _until;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float _seconds;
        public WaitForSecondsRealtime(float time) { _seconds = time; }
    }

    public sealed class WaitForEndOfFrame { }

    public class AsyncOperation { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        /// <summary>
        /// Each error is also counted in Engine.ErrorCount, which Unity's Debug does not have.
        /// </summary>
        public static void LogError(object message) { Engine.ErrorCount++; Console.WriteLine("Error: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)] internal class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
