// Stands in for the TextMeshPro package (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Extends Graphic here; the package's TMP_Text extends MaskableGraphic.
    /// </summary>
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
