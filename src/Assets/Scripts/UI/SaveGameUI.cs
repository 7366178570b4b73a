/*
 * Animates a panel in by shrinking it from an enlarged scale to 1 while fading it up from
 * transparent, on first start and on each re-enable; disabling cancels its tweens and hides it.
 */
using UnityEngine;

public class SaveGameUI : MonoBehaviour
{
    public GameObject pnlMain;

    private bool _init = false;

    public float pnlScaleInit = 5f;
    public float pnlAnimTime = 0.2f;
    public LeanTweenType pnlEase = LeanTweenType.easeOutBack;

    private void Start()
    {
        pnlMain.gameObject.SetActive(false);
        AnimateOpen();

        _init = true;
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first activation, so this guard leaves that first opening
        // to Start and avoids animating twice.
        if(_init)
        {
            AnimateOpen();
        }
    }

    private void OnDisable()
    {
        LeanTween.cancel(pnlMain.gameObject);
        pnlMain.gameObject.SetActive(false);
    }

    public void AnimateOpen()
    {
        pnlMain.transform.localScale = new Vector3(pnlScaleInit, pnlScaleInit, pnlScaleInit);
        pnlMain.GetComponent<CanvasGroup>().alpha = 0f;

        pnlMain.gameObject.SetActive(true);

        LeanTween.scale(pnlMain.gameObject, Vector3.one, pnlAnimTime).setEase(pnlEase);
        LeanTween.alphaCanvas(pnlMain.GetComponent<CanvasGroup>(), 1f, pnlAnimTime);
    }
}
