/*
 * Gives a UI button a press-and-release bounce. Pressing plays a click sound and tweens the button
 * down from unit scale. Releasing jumps it up by onReleaseScale and tweens it back to one, while
 * an optional aura image grows, fades and hides. When an UpgradeStat is on the same object, its
 * four child transforms copy the button's scale every frame until the release tween ends, and they
 * are reset on completion or disable. If the grandparent has a ScrollbarScript, presses are
 * ignored and releases are dropped while it reports scrolling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnClickAnimation : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public GameObject imgAura;

    public float onClickScale = 0.1f;
    public float onClickScaleTime = 0.05f;

    public float onReleaseScale = 0.1f;
    public float onReleaseScaleTime = 0.2f;

    public float onReleaseAuraTime = 0.2f;
    public float onReleaseAuraScaleInit = 1f;
    public float onReleaseAuraScale = 0.2f;
    public LeanTweenType easeType = LeanTweenType.easeInOutSine;
    public EnumAudios clickAudio = EnumAudios.A_UI_Click;

    UpgradeStat stats;
    Transform txtLevel, imgFrame, imgIcon, imgFront;
    /// <summary>
    /// This is true from OnRelease until OnScaleComplete or OnDisable, and it gates the per-frame
    /// scale copy in Update.
    /// </summary>
    bool scaling;

    void Start()
    {
        stats = GetComponent<UpgradeStat>();

        if (stats != null)
        {
            // This replaces any aura assigned in the Inspector with the one referenced by
            // UpgradeStat.
            imgAura = stats.aura.gameObject;

            txtLevel = stats.text.transform;
            imgFrame = stats.frame.transform;
            imgIcon = stats.icon.transform;
            imgFront = stats.front.transform;
        }
    }

    private void OnDisable()
    {
        // Cancelling first stops a running tween from rewriting the scale or calling
        // OnScaleComplete after the reset below.
        LeanTween.cancel(gameObject);
        gameObject.transform.localScale = Vector3.one;

        if (stats != null)
        {
            txtLevel.localScale = Vector3.one;
            imgFrame.localScale = Vector3.one;
            imgIcon.localScale = Vector3.one;
            imgFront.localScale = Vector3.one;
        }

        scaling = false;
    }

    private void Update()
    {
        if (scaling && stats != null)
        {
            Vector3 scale = gameObject.transform.localScale;
            txtLevel.localScale = scale;
            imgFrame.localScale = scale;
            imgIcon.localScale = scale;
            imgFront.localScale = scale;
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        // Under a ScrollbarScript a press never shrinks the button, so a drag that starts on it
        // stays still.
        if (gameObject.GetComponent<Button>().interactable && transform.parent != null && transform.parent.parent != null && transform.parent.parent.GetComponent<ScrollbarScript>() != null) return;

        if (gameObject.GetComponent<Button>().interactable)
        {
            OnClick();
        }

    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        if (gameObject.GetComponent<Button>().interactable && transform.parent != null && transform.parent.parent != null && transform.parent.parent.GetComponent<ScrollbarScript>() != null)
        {
            // A release during scrolling is skipped, so a scroll gesture does not bounce the
            // button.
            if (transform.parent.parent.GetComponent<ScrollbarScript>().GetIsScrolling()) return;
        }

        if (gameObject.GetComponent<Button>().interactable)
        {
            OnRelease();
        }

    }

    public void OnClick()
    {
        Singleton<AudioPoolManager>.Instance.PlayAudio(clickAudio);

        // Resetting first makes the press target fixed, for example 0.9, 0.9, 1 with the defaults,
        // whatever scale an earlier tween left.
        gameObject.transform.localScale = Vector3.one;

        LeanTween.scale(gameObject, new Vector3(gameObject.transform.localScale.x - onClickScale, gameObject.transform.localScale.y - onClickScale, gameObject.transform.localScale.z), onClickScaleTime);
    }

    private void OnScaleComplete()
    {
        if (stats != null)
        {
            txtLevel.localScale = Vector3.one;
            imgFrame.localScale = Vector3.one;
            imgIcon.localScale = Vector3.one;
            imgFront.localScale = Vector3.one;
        }

        scaling = false;
    }

    public void OnRelease()
    {
        // Stops the press tween where it is, so the jump below starts from that partial scale.
        LeanTween.cancel(gameObject);

        {
            // The jump is taken from the current scale. For example, 0.9 becomes 1.0, while a
            // press cut off at 0.95 becomes 1.05 before shrinking back to one.
            gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + onReleaseScale, gameObject.transform.localScale.y + onReleaseScale, 1f);

            LeanTween.scale(gameObject, Vector3.one, onReleaseScaleTime).setOnComplete(OnScaleComplete);

            scaling = true;

            if (imgAura != null)
            {
                imgAura.transform.localScale = new Vector3(onReleaseAuraScaleInit, onReleaseAuraScaleInit, onReleaseAuraScaleInit);
                imgAura.SetActive(true);
                // One ping-pong loop grows the aura to onReleaseAuraScaleInit plus
                // onReleaseAuraScale, which is 1.2 with the defaults, and then returns it.
                LeanTween.scale(imgAura, new Vector3(imgAura.transform.localScale.x + onReleaseAuraScale, imgAura.transform.localScale.y + onReleaseAuraScale, imgAura.transform.localScale.z), onReleaseAuraTime).setEase(easeType).setLoopPingPong(1);
                // After the fade, the aura is hidden and its alpha is restored to 0.6, so the next
                // release starts visible.
                LeanTween.alpha(imgAura.GetComponent<RectTransform>(), 0f, onReleaseAuraTime).setOnComplete(() => { imgAura.SetActive(false); imgAura.GetComponent<Image>().color = new Color(imgAura.GetComponent<Image>().color.r, imgAura.GetComponent<Image>().color.g, imgAura.GetComponent<Image>().color.b, 0.6f); });
            }
        }
    }
}
