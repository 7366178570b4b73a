/*
 * Collectable whose flashImage fades in and out through LeanTween tweens, which start on enable
 * and are cancelled on disable.
 */
using UnityEngine;

public class Potion : Collectable
{
    [Header("Game designer variables")]
    [Range(0.5f, 10.0f)]
    public float timeNormalColor = 1.0f;
    [Range(0.1f, 4.0f)]
    public float timeFlash = 0.3f;
    [Range(0, 1.0f)]
    public float flashAplha = 0.8f;


    public GameObject flashImage;
    private SpriteRenderer _spriteRender;

    public override void OnEnable()
    {
        base.OnEnable();
        // Fades to full alpha over timeFlash after a delay of timeNormalColor plus twice timeFlash
        // (1.6 s with defaults), then fades back to 0.
        LeanTween.alpha(flashImage, 1.0f, timeFlash).setDelay(timeNormalColor + timeFlash * 2).setLoopDelayed().setOnComplete( () => {
            LeanTween.alpha(flashImage, 0.0f, timeFlash);
        });
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Cancelling keeps tweens from continuing or piling up across re-enables.
        LeanTween.cancel(flashImage);
    }
}
