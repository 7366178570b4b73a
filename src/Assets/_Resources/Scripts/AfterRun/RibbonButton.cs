/*
 * Runs a repeating attention animation on a button while it is enabled. After a delay the ribbon
 * slides to its mirrored position, and the text swells to 110% and then shrinks back. Disabling
 * cancels both tweens and restores the starting pose.
 */
using UnityEngine;

public class RibbonButton : MonoBehaviour {
    public GameObject btRibbon;
    public GameObject btText;
    public float _delay = 4.0f;
    public float _time = 0.3f;

    private Vector3 posRibbonStart;
    private Vector3 posRibbonEnd;
    private bool _isActive = false;

    private void OnEnable() {
        StartAnimation();
    }

    private void OnDisable() {
        StopAnimation();
    }

    public void StartAnimation() {
        posRibbonStart = btRibbon.transform.localPosition;
        // The end point mirrors the start through the parent's origin, so (-120, 40, z) becomes
        // (120, -40, 0).
        posRibbonEnd = new Vector3(-posRibbonStart.x, -posRibbonStart.y, 0.0f);

        // The _isActive flag keeps a second call from stacking duplicate tweens until
        // StopAnimation clears it.
        if (btRibbon != null && btText != null && !_isActive) {
            _isActive = true;
            Vector3 scaleTextEnd = new Vector3(1.1f, 1.1f, 1.0f);
            Vector3 scaleTextInit = new Vector3(1.0f, 1.0f, 1.0f);

            LeanTween
               .moveLocal(btRibbon, posRibbonEnd, _time)
               .setDelay(_delay)
               .setLoopDelayed()
               .setOnComplete(() => {
                   btRibbon.transform.localPosition = posRibbonStart;
               });

            LeanTween
                .scale(btText, scaleTextEnd, _time)
                .setDelay(_delay)
                .setLoopDelayed()
                .setOnComplete(() => {
                    LeanTween.scale(btText, scaleTextInit, _time);
                });
        }
    }

    public void StopAnimation() {
        LeanTween.cancel(btRibbon);
        LeanTween.cancel(btText);
        btRibbon.transform.localPosition = posRibbonStart;
        btText.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        _isActive = false;
    }
}
