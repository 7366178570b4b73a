// Stands in for Unity's UnityEngine.UI package (Graphic, Image, Text, Selectable, Button, Toggle, Slider, InputField, ScrollRect).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps UI state in plain fields and properties with no drawing or input handling, and of
    /// these classes only Toggle raises an event.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = new Color(1, 1, 1, 1);
        [SerializeField] private Material _material;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public RectTransform rectTransform => GetComponent<RectTransform>();

        /// <summary>
        /// Unity returns the default material when none is set, but this stub creates and keeps a
        /// new Material instead.
        /// </summary>
        public Material material => _material ??= new Material();

        // Fades the canvas renderer, not the colour, as Unity does: nothing visible here.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1;
        private Sprite _overrideSprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : _sprite; }
            set { _overrideSprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public enum ToggleTransition { None }

        public ToggleTransition toggleTransition;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField] private bool _isOn = true;

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float _value;

        public float value
        {
            get { return _value; }
            // This stub always clamps to 0..1 and raises no event, whereas Unity clamps to
            // minValue..maxValue and raises onValueChanged.
            set { _value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string _text = "";
        internal System.Action _onTyped;

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private float _verticalNormalizedPosition = 1;

        public float verticalNormalizedPosition
        {
            get { return _verticalNormalizedPosition; }
            set { _verticalNormalizedPosition = Mathf.Clamp01(value); }
        }
    }
}
