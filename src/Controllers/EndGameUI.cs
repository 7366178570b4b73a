/*
 * Plays the end-of-run sequence: it fades an overlay to 0.8 alpha, pops the title and image in,
 * waits, shrinks them again, then shows an interstitial or skips it before opening run stats. Each
 * step starts from the previous tween's completion callback or the coroutine, so the stages run
 * strictly in order.
 */
using UnityEngine;

public class EndGameUI : MonoBehaviour
{
    [SerializeField] public GameObject mainTittle;
    [SerializeField] public GameObject mainImage;
    [SerializeField] public RectTransform fadeImage;
    [SerializeField] public float timeToWait = 3f;

    void Start()
    {
        // Zero scale hides both elements until the fade finishes.
        mainTittle.transform.localScale = new Vector3(0, 0, 0);
        mainImage.transform.localScale = new Vector3(0, 0, 0);

        LeanTween.alpha(fadeImage, 0.8f, 1f).setOnComplete(EndFadeIn);
    }

    void EndFadeIn()
    {
        // The cnvRevivir panel is hidden before the title appears.
        if (SemiSingleton<InGameUI>.Instance.cnvRevivir.activeInHierarchy) SemiSingleton<InGameUI>.Instance.cnvRevivir.SetActive(false);

        LeanTween.scale(mainTittle, new Vector3(1, 1, 1), 0.2f).setEase(LeanTweenType.easeInOutBack);
        LeanTween.scale(mainImage, new Vector3(1, 1, 1), 0.2f).setEase(LeanTweenType.easeInOutBack);
        StartCoroutine(WaitForTime());
    }

    System.Collections.IEnumerator WaitForTime()
    {
        yield return new WaitForSecondsRealtime(timeToWait); //TimeScale to 0 doesn't let us use the normal Wait for seconds

        LeanTween.scale(mainImage, new Vector3(0, 0, 0), 0.2f).setEase(LeanTweenType.easeInOutBack);
        LeanTween.scale(mainTittle, new Vector3(0, 0, 0), 0.2f).setEase(LeanTweenType.easeInOutBack).setOnComplete(ShowCompulsoryAd);
    }

    void ShowCompulsoryAd()
    {
        // With VisionaryItemBought set, no interstitial is shown.
        if (Singleton<SaveManager>.Instance.saveData.VisionaryItemBought)
        {
            CompulsoryAd_OK();
        }
        else
        {
            Singleton<AdManager>.Instance.ShowInterstitial(CompulsoryAd_OK, CompulsoryAd_FAIL);
        }
    }

    void CompulsoryAd_OK()
    {
        SemiSingleton<InGameUI>.Instance.OpenRunStats();
    }

    void CompulsoryAd_FAIL()
    {
        // A failed ad still opens run stats, so the sequence ends the same either way.
        SemiSingleton<InGameUI>.Instance.OpenRunStats();
    }
}
