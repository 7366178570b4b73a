/*
 * Draws a full-screen texture tinted with fadingColor whose alpha moves toward 0 or 1 each GUI
 * pass once BeginFade starts it.
 */
using UnityEngine;

public class Fading : MonoBehaviour
{
    public Texture2D fadingTexture;
    public float fadeSpeed = 0.8f;
    public Color fadingColor;
    private bool _fade;

    private int _drawDepth = -1000; //texture order in hierarchy
    private float _alpha = 1.0f; //texture visibility
    private int _fadeDir = -1; //direction of the fade: in = -1, out = 1


    // Use this for initialization
    void Start()
    {
        _fade = false;
    }

    void OnGUI()
    {
        if (_fade)
        {
            // With fadeSpeed 0.8 and direction 1, alpha climbs from 0 and is clamped at 1 after
            // about 1.25 seconds.
            _alpha += _fadeDir * fadeSpeed * Time.deltaTime;
            _alpha = Mathf.Clamp01(_alpha);

            GUI.color = new Color(fadingColor.r, fadingColor.g, fadingColor.b, _alpha);
            // A very low depth keeps the overlay above other GUI.
            GUI.depth = _drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadingTexture);
        }
    }

    public float BeginFade(int direction)
    {
        _fade = true;
        _fadeDir = direction;
        // Returns the speed, not a duration.
        return (fadeSpeed);
    }
}
