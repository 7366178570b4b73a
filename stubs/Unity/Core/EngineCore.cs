// Stands in for the Unity player loop: object lifetime, messages, coroutines, Invoke, Instantiate and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static partial class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due; }

        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Component> _components = new List<Component>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> _invokes = new List<Invocation>();
        internal static readonly List<(string, LoadSceneMode)> _pendingLoads = new List<(string, LoadSceneMode)>();
        internal static readonly List<string> _loadedScenes = new List<string>();
        internal static readonly string[] _layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };
        internal static string _activeScene;
        public static int ErrorCount { get; internal set; }
        static readonly List<Object> _pendingDestroys = new List<Object>();
        static int _deferDepth;
        static bool _inEndOfFrame;

        // ---- messages ----

        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived method of that name taking the argument (or, failing that, nothing).
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (_methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (int n = args; n >= 0 && found == null; n--)
                for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == n && !m.IsGenericMethod) found = m;
            return _methods[(type, name, args)] = found;
        }

        // Calls a message on one component, as Unity does: public or not, an exception is logged and the caller goes on.
        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return;
            object result;
            try { result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return; }
            catch (ArgumentException e) { LogException(e); return; }
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        internal static void LogException(Exception e) => Debug.LogError(e.ToString());

        // The per-frame messages of each type, looked up once.
        internal static readonly string[] FrameMessages = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
        static readonly Dictionary<Type, MethodInfo[]> _frameMethods = new Dictionary<Type, MethodInfo[]>();

        static void Broadcast(int message)
        {
            foreach (Component c in _components.ToArray())
            {
                if (!c._onEnabled || !c._started || c._destroyed) continue;
                if (c._frameMethods == null && !_frameMethods.TryGetValue(c.GetType(), out c._frameMethods))
                    _frameMethods[c.GetType()] = c._frameMethods = Array.ConvertAll(FrameMessages, m => FindMethod(c.GetType(), m, 0));
                if (c._frameMethods[message] != null) Send(c, FrameMessages[message]);
            }
        }

        static void StartNew()
        {
            foreach (Component c in _components.ToArray())
                if (c._onEnabled && !c._started && !c._destroyed)
                {
                    c._started = true;
                    Send(c, "Start");
                }
        }

        // ---- activation: Awake, OnEnable, OnDisable ----

        internal static void Sync(Component c)
        {
            if (c._destroyed || _deferDepth > 0) return;
            GameObject g = c._go;
            if (!g.IsLive || !g.activeInHierarchy)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb, null, null);
                if (c._onEnabled)
                {
                    c._onEnabled = false;
                    Send(c, "OnDisable");
                }
                return;
            }
            if (!c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake");
                if (c._destroyed || !g.activeInHierarchy || c._onEnabled) return;
            }
            bool enabled = !(c is Behaviour b) || b._enabled;
            if (enabled == c._onEnabled) return;
            c._onEnabled = enabled;
            Send(c, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void SyncTree(GameObject g)
        {
            if (_deferDepth > 0 || g._destroyed) return;
            foreach (Component c in g._components.ToArray()) Sync(c);
            foreach (Transform child in g._transform._children.ToArray()) SyncTree(child._go);
        }

        static void SyncAll()
        {
            foreach (GameObject g in _objects.ToArray())
                foreach (Component c in g._components.ToArray()) Sync(c);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner._go.IsLive || !owner._go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { _owner = owner, _root = routine };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine co in _coroutines)
                if (co._owner == owner && (routine == null && coroutine == null || co._root == routine || co == coroutine)) co._done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co._done = true; return; }
                if (co._done) return;
                if (!more)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._wait = y;
                co._frame = Time._frameCount;
                co._atEndOfFrame = _inEndOfFrame;
                if (y is WaitForSeconds w)
                {
                    // as Unity's delayed calls: waits that end in the same frame resume in the order they began
                    co._until = Time._time + w._seconds;
                    _coroutines.Remove(co);
                    _coroutines.Add(co);
                }
                else if (y is WaitForSecondsRealtime r) co._until = Time._realtime + r._seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co._wait;
            if (y is WaitForEndOfFrame) return endOfFrame && (co._frame < Time._frameCount || !co._atEndOfFrame);
            if (endOfFrame || co._frame >= Time._frameCount) return false;
            switch (y)
            {
                case WaitForSeconds _: return Time._time >= co._until;
                case WaitForSecondsRealtime _: return Time._realtime >= co._until;
                case Coroutine other: return other._done;
                case WWW www: return !www.KeepWaiting;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            _inEndOfFrame = endOfFrame;
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (Object.IsNull(co._owner)) co._done = true;
                else if (Ready(co, endOfFrame)) Step(co);
            }
            _inEndOfFrame = false;
            _coroutines.RemoveAll(co => co._done);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in _invokes.ToArray())
            {
                if (inv.due > Time._time) continue;
                _invokes.Remove(inv);
                if (!Object.IsNull(inv.owner)) Send(inv.owner, inv.method);
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, bool immediate)
        {
            if (Object.IsNull(obj)) return;
            if (immediate) DestroyNow(obj);
            else if (!_pendingDestroys.Contains(obj)) _pendingDestroys.Add(obj);
        }

        static void FlushDestroys()
        {
            while (_pendingDestroys.Count > 0)
            {
                Object obj = _pendingDestroys[0];
                _pendingDestroys.RemoveAt(0);
                if (!Object.IsNull(obj)) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (obj is Component comp)
            {
                if (comp._onEnabled) { comp._onEnabled = false; Send(comp, "OnDisable"); }
                if (comp._awoken) Send(comp, "OnDestroy");
                Kill(comp);
                comp._go._components.Remove(comp);
                return;
            }
            // Other objects, such as a ScriptableObject, are only marked destroyed here, while
            // Unity would also send them OnDisable and OnDestroy.
            if (!(obj is GameObject g)) { obj._destroyed = true; return; }
            List<GameObject> tree = new List<GameObject>();
            Collect(g, tree);
            foreach (GameObject x in tree)
                foreach (Component c in x._components.ToArray())
                    if (c._onEnabled && !c._destroyed) { c._onEnabled = false; Send(c, "OnDisable"); }
            foreach (GameObject x in tree)
                foreach (Component c in x._components.ToArray())
                    if (c._awoken && !c._destroyed) Send(c, "OnDestroy");
            foreach (GameObject x in tree)
            {
                foreach (Component c in x._components) Kill(c);
                x._destroyed = true;
            }
            g._transform._parent?._children.Remove(g._transform);
        }

        static void Collect(GameObject g, List<GameObject> tree)
        {
            tree.Add(g);
            foreach (Transform child in g._transform._children) Collect(child._go, tree);
        }

        static void Kill(Component c)
        {
            c._destroyed = true;
            c._onEnabled = false;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null, null);
                _invokes.RemoveAll(i => i.owner == mb);
            }
        }

        static void Compact()
        {
            _objects.RemoveAll(g => g._destroyed);
            _components.RemoveAll(c => c._destroyed);
            _colliders.RemoveAll(c => c._destroyed);
            _bodies.RemoveAll(b => b._destroyed);
            _cameras.RemoveAll(c => c._destroyed);
        }

        // ---- scenes ----

        static void LoadPendingScenes()
        {
            while (_pendingLoads.Count > 0)
            {
                (string name, LoadSceneMode mode) = _pendingLoads[0];
                _pendingLoads.RemoveAt(0);
                if (!_sceneBuilders.TryGetValue(name, out Action build))
                {
                    Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered.");
                    continue;
                }
                if (mode == LoadSceneMode.Single)
                {
                    FlushDestroys();
                    foreach (GameObject g in _objects.ToArray())
                        if (!g._destroyed && g._transform._parent == null && !g._prefab && !g._dontDestroy) DestroyNow(g);
                    _loadedScenes.Clear();
                    _contacts.Clear();
                    Time._levelLoadTime = Time._time;
                }
                _loadedScenes.Add(name);
                string active = _activeScene;
                _activeScene = name;
                _deferDepth++;
                try { build(); }
                catch (Exception e) { LogException(e); }
                finally { _deferDepth--; }
                if (mode == LoadSceneMode.Additive && active != null) _activeScene = active;
                SyncAll();
                try { SceneManager.RaiseLoaded(name, mode); }
                catch (Exception e) { LogException(e); }
            }
        }

        // ---- Instantiate ----

        static readonly Assembly _engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static Transform ReplaceTransform(GameObject g, Transform t)
        {
            Transform old = g._transform;
            t._go = g;
            t._localPosition = old._localPosition;
            t._localRotation = old._localRotation;
            t._localScale = old._localScale;
            t._parent = old._parent;
            t._children = old._children;
            foreach (Transform child in t._children) child._parent = t;
            if (t._parent != null) t._parent._children[t._parent._children.IndexOf(old)] = t;
            g._transform = t;
            g._components[0] = t;
            _components.Add(t);
            old._destroyed = true;
            return t;
        }

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?._go;
            if (source == null)
            {
                Object copy = (Object)New(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
            root.name = source.name + "(Clone)";
            Transform t = root._transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            else if (!placed)
            {
                t._localPosition = source._transform.position;
                t._localRotation = source._transform.rotation;
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            SyncTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.name, false) { layer = source.layer, tag = source.tag, _active = source._active };
            map[source] = g;
            foreach (Component c in source._components)
            {
                if (c._destroyed) continue;
                Component n = (Component)New(c.GetType());
                map[c] = n;
                g.Attach(n);
                if (n is Behaviour b) b._enabled = ((Behaviour)c)._enabled;
                if (n is Transform t)
                {
                    Transform s = (Transform)c;
                    t._localPosition = s._localPosition;
                    t._localRotation = s._localRotation;
                    t._localScale = s._localScale;
                }
            }
            foreach (Transform child in source._transform._children)
            {
                GameObject cg = CopyTree(child._go, map);
                cg._transform._parent = g._transform;
                g._transform._children.Add(cg._transform);
            }
            return g;
        }

        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // The fields Unity would carry over: every field of the engine's own types; public or [SerializeField] ones of the game's.
        static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == _engine || !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        list.Add(f);
            return _fields[type] = list.ToArray();
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
                f.SetValue(target, DeepCopy(f.GetValue(source), map, depth + 1));
        }

        static object DeepCopy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || depth > 10) return v;
            // Unity does not serialize delegate fields, so they are not carried over to its
            // clones. This stub carries them over, rebinding a single-target delegate whose target
            // was cloned to that clone.
            if (v is Delegate d)
                return d.Target != null && d.GetInvocationList().Length == 1 && map.TryGetValue(d.Target, out object target)
                    ? Delegate.CreateDelegate(t, target, d.Method) : d;
            if (v is Array a && a.Rank == 1)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(DeepCopy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(DeepCopy(e, map, depth + 1));
                return nl;
            }
            // Unity does not serialize dictionaries, so a clone would not get this content there.
            // This stub copies the entries into a new dictionary and shares the keys.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) nd[e.Key] = DeepCopy(e.Value, map, depth + 1);
                return nd;
            }
            // Other System types, and game classes without [Serializable], reach the clone as the
            // same instance. In Unity they are not serialized, so the clone keeps its own initial
            // value.
            if (t.Namespace != null && t.Namespace.StartsWith("System") || !(t.Assembly == _engine || t.IsDefined(typeof(SerializableAttribute), false))) return v;
            if (t.IsValueType && t.Assembly == _engine) return v;
            object n = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : New(t);
            CopyFields(v, n, map, depth);
            return n;
        }
    }
}
