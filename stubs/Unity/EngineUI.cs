// Stands in for the Unity player's screen and the player's fingers on it: the host-facing taps, presses, screen text and animator controllers.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static partial class Engine
    {
        private class HeldPress
        {
            public string name;
            public GameObject target;
            public PointerEventData data;
        }

        private static readonly List<HeldPress> _presses = new List<HeldPress>();
        private static int _nextPointerId;

        // Called from Reset: assets and prefs are read afresh afterwards.
        static partial void ResetComponents()
        {
            Resources.ResetCache();
            PlayerPrefs.ResetPrefs();
            JsonUtility.ResetWritten();
            _presses.Clear();
            _nextPointerId = 0;
        }

        public static bool Tap(string name)
        {
            foreach (GameObject g in _objects.ToArray())
            {
                if (!g.IsLive || !g.activeInHierarchy || g.name != name)
                    continue;
                Button button = g.GetComponent<Button>();
                Toggle toggle = g.GetComponent<Toggle>();
                if (button != null && (!button.enabled || !button.interactable))
                    button = null;
                if (toggle != null && (!toggle.enabled || !toggle.interactable))
                    toggle = null;
                if (button == null && toggle == null)
                    continue;
                // A finger goes down and up on it, then the click.
                PointerEventData data = new PointerEventData { position = g.transform.position, pointerId = _nextPointerId++ };
                SendPointer<IPointerDownHandler>(g, h => h.OnPointerDown(data));
                SendPointer<IPointerUpHandler>(g, h => h.OnPointerUp(data));
                // The click is the Button's onClick or the Toggle flip, called directly.
                // IPointerClickHandler receivers get nothing, unlike a click in Unity's event
                // system.
                try
                {
                    if (button != null && button.interactable)
                        button.onClick.Invoke();
                    else if (toggle != null && toggle.interactable)
                        toggle.isOn = !toggle.isOn;
                }
                catch (System.Exception e)
                {
                    LogException(e);
                }
                return true;
            }
            return false;
        }

        public static bool Press(string name)
        {
            GameObject g = FindActive(name);
            if (g == null)
                return false;
            // The pointer sits at the object's world position. This matches Unity's screen pixels
            // only on a canvas whose world units are screen pixels.
            PointerEventData data = new PointerEventData { position = g.transform.position, pointerId = _nextPointerId++ };
            _presses.Add(new HeldPress { name = name, target = g, data = data });
            List<Touch> touches = new List<Touch>(Input._touches) { new Touch { position = data.position, phase = TouchPhase.Began } };
            SetTouches(touches.ToArray());
            return SendPointer<IPointerDownHandler>(g, h => h.OnPointerDown(data));
        }

        public static bool Release(string name)
        {
            HeldPress press = _presses.Find(p => p.name == name);
            if (press == null)
                return false;
            _presses.Remove(press);
            Touch[] touches = Input._touches;
            for (int i = 0; i < touches.Length; i++)
            {
                if (touches[i].position.Equals(press.data.position) && touches[i].phase != TouchPhase.Ended)
                {
                    touches[i].phase = TouchPhase.Ended;
                    break;
                }
            }
            SetTouches(touches);
            if (press.target == null)
                return false;
            return SendPointer<IPointerUpHandler>(press.target, h => h.OnPointerUp(press.data));
        }

        // The scene's wiring of an input field's On Value Changed: TypeText calls it when the text changes.
        public static void WhenTyped(InputField field, System.Action call) => field._onTyped += call;

        // The player types into the active input field of that name: its whole text becomes the given one.
        public static bool TypeText(string name, string text)
        {
            GameObject g = FindActive(name);
            InputField field = g == null ? null : g.GetComponent<InputField>();
            if (field == null || !field.enabled || !field.interactable)
                return false;
            if (field.text == text)
                return true;
            // The whole text arrives in one step, so the typed callback runs once, where typing in
            // Unity changes the text a character at a time.
            field.text = text;
            try
            {
                field._onTyped?.Invoke();
            }
            catch (System.Exception e)
            {
                LogException(e);
            }
            return true;
        }

        public static void UseController(Animator animator, string resourcePath)
        {
            string path = resourcePath.EndsWith(".json") ? resourcePath.Substring(0, resourcePath.Length - 5) : resourcePath;
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
                throw new FileNotFoundException("No animator controller in Resources: " + resourcePath);
            animator.UseController(asset.text);
        }

        public static string Describe()
        {
            StringBuilder screen = new StringBuilder();
            List<GameObject> world = new List<GameObject>();
            foreach (GameObject g in _objects)
            {
                if (!g.IsLive || !g.activeInHierarchy)
                    continue;
                if (g.transform is RectTransform)
                {
                    string parts = DescribeUI(g);
                    if (parts.Length > 0 && Opacity(g) > 0.01f)
                        screen.Append("[ui] ").Append(PathOf(g)).Append(": ").Append(parts).Append('\n');
                }
                else if (InView(g))
                    world.Add(g);
            }
            foreach (GameObject g in world)
            {
                Vector3 p = g.transform.position;
                TMP_Text text = g.GetComponent<TMP_Text>();
                string shown = text != null && text.enabled && text.text.Length > 0 && text.color.a > 0.01f ? ": " + Quote(text.text) : "";
                screen.Append(string.Format(CultureInfo.InvariantCulture, "[world] {0} ({1:0.0}, {2:0.0}){3}\n", g.name, p.x, p.y, shown));
            }
            return screen.ToString();
        }

        private static GameObject FindActive(string name)
        {
            foreach (GameObject g in _objects)
            {
                if (g.IsLive && g.activeInHierarchy && g.name == name)
                    return g;
            }
            return null;
        }

        // As Unity's event system: the first object from the target up its parents that has such a handler gets the event.
        private static bool SendPointer<T>(GameObject target, System.Action<T> send) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject._components)
                {
                    if (c is T handler && !c._destroyed && (!(c is Behaviour b) || b.enabled))
                        handlers.Add(handler);
                }
                // A Selectable (Button, Toggle...) takes the pointer itself, so the event goes no higher.
                Selectable selectable = t.gameObject.GetComponent<Selectable>();
                if (handlers.Count == 0 && (selectable == null || !selectable.enabled))
                    continue;
                foreach (T handler in handlers)
                {
                    try
                    {
                        send(handler);
                    }
                    catch (System.Exception e)
                    {
                        LogException(e);
                    }
                }
                return handlers.Count > 0;
            }
            return false;
        }

        private static string DescribeUI(GameObject g)
        {
            List<string> parts = new List<string>();
            foreach (Component c in g._components)
            {
                if (c._destroyed || (c is Behaviour b && !b.enabled))
                    continue;
                if (c is TMP_Text tmp && tmp.text.Length > 0 && tmp.color.a > 0.01f)
                    parts.Add(Quote(tmp.text));
                else if (c is Text text && text.text.Length > 0 && text.color.a > 0.01f)
                    parts.Add(Quote(text.text));
                else if (c is Button button)
                    parts.Add(button.interactable ? "button" : "button (disabled)");
                else if (c is Toggle toggle)
                    parts.Add(toggle.isOn ? "toggle on" : "toggle off");
                else if (c is Slider slider)
                    parts.Add(string.Format(CultureInfo.InvariantCulture, "slider {0:0.00}", slider.value));
                else if (c is Image image && DescribeImage(image).Length > 0)
                    parts.Add(DescribeImage(image));
                else if (c is InputField input)
                    parts.Add("input " + Quote(input.text));
            }
            return string.Join(", ", parts);
        }

        // what a player tells apart on an image: how full it is, a colour other than white, a sprite the code put over its own
        private static string DescribeImage(Image image)
        {
            List<string> parts = new List<string>();
            if (image.fillAmount < 1)
                parts.Add(string.Format(CultureInfo.InvariantCulture, "fill {0:0.00}", image.fillAmount));
            if (image.color.r + image.color.g + image.color.b < 3)
                parts.Add(string.Format("tint #{0:X2}{1:X2}{2:X2}", (int)(image.color.r * 255), (int)(image.color.g * 255), (int)(image.color.b * 255)));
            if (image.overrideSprite != image.sprite && image.overrideSprite != null)
                parts.Add("sprite " + image.overrideSprite.name);
            return string.Join(", ", parts);
        }

        private static string Quote(string text)
        {
            return "\"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        private static float Opacity(GameObject g)
        {
            float alpha = 1;
            // Every enabled CanvasGroup up the chain multiplies in. ignoreParentGroups is not
            // looked at, where Unity stops at a group that sets it.
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                    alpha *= group.alpha;
            }
            return alpha;
        }

        private static string PathOf(GameObject g)
        {
            string path = g.name;
            for (Transform t = g.transform.parent; t != null; t = t.parent)
                path = t.gameObject.name + "/" + path;
            return path;
        }

        private static bool InView(GameObject g)
        {
            SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
            Collider2D collider = g.GetComponent<Collider2D>();
            TMP_Text text = g.GetComponent<TMP_Text>();
            // sprites, colliders and world texts (damage numbers) are what shows in the world
            if ((sprite == null || !sprite.enabled) && (collider == null || !collider.enabled) && (text == null || text.text.Length == 0))
                return false;
            Camera camera = Camera.main;
            if (camera == null)
                return true;
            Vector3 p = g.transform.position, c = camera.transform.position;
            // Whatever the camera's projection, the view is the orthographic box of Camera.main
            // around its position. Only the object's pivot point is tested, not its bounds, so a
            // sprite partly on screen in Unity can count as out of view here.
            return System.Math.Abs(p.x - c.x) <= camera.HalfWidth && System.Math.Abs(p.y - c.y) <= camera.orthographicSize;
        }
    }
}
