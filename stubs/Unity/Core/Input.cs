// Stands in for the Unity engine's time, input, screen and camera (Time, Input, Touch, KeyCode, Screen, Camera, RectTransformUtility).
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static float _time, _deltaTime, _unscaledDeltaTime, _realtime, _levelLoadTime;
        internal static int _frameCount;
        internal static bool _inFixedStep;
        private static float _timeScale = 1;

        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
        public static float unscaledDeltaTime => _unscaledDeltaTime;
        public static float realtimeSinceStartup => _realtime;
        public static int frameCount => _frameCount;
        public static float timeSinceLevelLoad => _time - _levelLoadTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => _timeScale; set => _timeScale = value < 0 ? 0 : value; }

        internal static void Clear()
        {
            _time = _deltaTime = _unscaledDeltaTime = _realtime = _levelLoadTime = 0;
            _frameCount = 0;
            _timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    /// <summary>
    /// Only a few keys, numbered from zero, unlike Unity's KeyCode, whose values follow character
    /// codes (Space is 32).
    /// </summary>
    public enum KeyCode { None, Escape, Space, Comma, Period, Alpha0, Alpha1, Alpha2, Alpha3, Alpha9, A, D, G, H, K, L, M, N, O, Q, S, V, Z }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _before = new HashSet<KeyCode>();
        internal static Touch[] _touches = new Touch[0];

        public static bool GetKeyDown(KeyCode key) => _held.Contains(key) && !_before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !_held.Contains(key) && _before.Contains(key);
        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static Touch GetTouch(int index) => _touches[index];
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine._cameras)
                    if (c._onEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which renders the camera's view.
        /// </summary>
        public void Render() { }

        internal float HalfWidth => orthographicSize * Screen.width / Screen.height;

        internal Vector2 WorldToScreen(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector2((p.x - c.x) / HalfWidth * Screen.width / 2 + Screen.width / 2f,
                               (p.y - c.y) / orthographicSize * Screen.height / 2 + Screen.height / 2f);
        }

        internal Vector3 ScreenToWorld(Vector2 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth,
                               c.y + (s.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize, 0);
        }
    }

    // Without a camera the canvas is taken as overlay: its world units are screen pixels.
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : cam.WorldToScreen(worldPoint);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorld(screenPoint);
            world.z = rect.position.z;
            localPoint = rect.InverseTransformPoint(world);
            // Always true in this stub, while Unity returns false when the point cannot be
            // projected onto the rectangle's plane.
            return true;
        }
    }
}
