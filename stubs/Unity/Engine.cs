// Stands in for the Unity player that loads scenes and runs frames: the host-facing control of the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    public static partial class Engine
    {
        // Held touches turn Stationary after a frame, Ended ones go. In scene builders Awake/OnEnable wait until the builder returns.
        public const float FrameTime = 1f / 30f;

        static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        static float _fixedTime;

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) => _sceneBuilders[name] = build;

        public static GameObject Prefab(string name) => new GameObject(name) { _prefab = true };

        public static void DefineLayer(int index, string name) => _layers[index] = name;

        public static void IgnoreLayerCollision(int a, int b) => _layerIgnored[a, b] = _layerIgnored[b, a] = true;

        public static void SetOneWay(Collider2D c) => c._oneWay = true;

        public static void SetGravity(Rigidbody2D body, float scale) => body._gravityScale = scale;

        /// <summary>
        /// The same seed gives a System.Random sequence, not the numbers Unity's own generator
        /// would give for that seed.
        /// </summary>
        public static void Seed(int seed) => UnityEngine.Random._rng = new System.Random(seed);

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input._held.Add(key);
            else Input._held.Remove(key);
        }

        public static void Swipe(bool up)
        {
            Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f), step = new Vector2(0, up ? 150 : -150);
            SetTouches(new Touch { position = start, phase = TouchPhase.Began });
            Frame();
            SetTouches(new Touch { position = start + step, deltaPosition = step, phase = TouchPhase.Moved });
            Frame();
            SetTouches(new Touch { position = start + step * 2, deltaPosition = step, phase = TouchPhase.Ended });
            Frame();
        }

        internal static void SetTouches(params Touch[] touches) => Input._touches = touches;

        public static GameObject Find(string name)
        {
            foreach (GameObject g in _objects)
                if (g.IsLive && g.name == name) return g;
            return null;
        }

        public static IEnumerable<T> FindAll<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject g in _objects)
            {
                if (!g.IsLive) continue;
                foreach (Component c in g._components)
                    if (c is T t && !c._destroyed) list.Add(t);
            }
            return list;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime)
                Frame();
        }

        /// <summary>
        /// Time moves by the dt passed in (FrameTime by default), never by the wall clock, where
        /// the Unity player measures each frame's real length.
        /// </summary>
        public static void Frame(float dt = FrameTime)
        {
            Time._unscaledDeltaTime = dt;
            Time._deltaTime = dt * Time.timeScale;
            Time._time += Time._deltaTime;
            Time._realtime += dt;
            Time._frameCount++;
            LoadPendingScenes();
            StartNew();

            _fixedTime = Math.Min(_fixedTime + Time._deltaTime, 0.3334f);
            while (Time.fixedDeltaTime > 0 && _fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedTime -= Time.fixedDeltaTime;
                Time._inFixedStep = true;
                _boundsEpoch++;
                try
                {
                    Broadcast(0);
                    PhysicsStep(Time.fixedDeltaTime);
                }
                finally { Time._inFixedStep = false; }
            }

            Broadcast(1);
            RunCoroutines(false);
            RunInvokes();
            LeanTween.Tick();
            Broadcast(2);
            Broadcast(3);
            RunCoroutines(true);
            FlushDestroys();
            LoadPendingScenes();
            Compact();

            Input._before.Clear();
            Input._before.UnionWith(Input._held);
            List<Touch> held = new List<Touch>();
            foreach (Touch t in Input._touches)
                if (t.phase != TouchPhase.Ended)
                    held.Add(new Touch { position = t.position, phase = TouchPhase.Stationary });
            Input._touches = held.ToArray();
        }

        public static void Reset()
        {
            _pendingDestroys.Clear();
            // OnDisable/OnDestroy may make new objects (a singleton asked for): those go in the next pass.
            for (int pass = 0; pass < 4; pass++)
                foreach (GameObject g in _objects.ToArray())
                    if (!g._destroyed && g._transform._parent == null) DestroyNow(g);
            foreach (GameObject g in _objects)
            {
                foreach (Component c in g._components) Kill(c);
                g._destroyed = true;
            }
            _objects.Clear();
            _components.Clear();
            _colliders.Clear();
            _bodies.Clear();
            _cameras.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _pendingLoads.Clear();
            _loadedScenes.Clear();
            _contacts.Clear();
            _ignored.Clear();
            _boundsEpoch++;
            _activeScene = null;
            _deferDepth = 0;
            _fixedTime = 0;
            QuitRequested = false;
            ErrorCount = 0;
            SceneManager.ClearHandlers();
            Time.Clear();
            Input._held.Clear();
            Input._before.Clear();
            Input._touches = new Touch[0];
            LeanTween.cancelAll();
            ResetComponents();
        }

        static partial void ResetComponents();
    }
}
