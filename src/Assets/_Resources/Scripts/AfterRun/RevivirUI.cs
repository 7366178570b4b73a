/*
 * Offers a revive after a run: on enable it fades an overlay in over the camera zoom time, then
 * pops in both buttons, each clickable only after its scale tween ends. Declining saves the run
 * and opens the end-game screen, while a watched rewarded video hides the panel, marks the revive
 * used, restores life and resumes play.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevivirUI : MonoBehaviour {
    public RectTransform fadeImage;
    public GameObject buttonOk;
    public GameObject buttonCancel;
    public CameraZoom cameraZoom;

    private void OnEnable() {
        buttonCancel.GetComponent<Button>().interactable = false;
        buttonOk.GetComponent<Button>().interactable = false;
        // Both buttons start disabled at zero scale, so neither can be pressed before EndFadeIn
        // grows it back to full size.
        buttonCancel.transform.localScale = buttonOk.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        LeanTween.alpha(fadeImage, 0.8f, cameraZoom.zoomTime)
            .setOnComplete( EndFadeIn );
    }

    void EndFadeIn() {
        transform.GetChild(1).gameObject.SetActive(true);
        Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
        LeanTween.scale(buttonCancel, scale, 0.2f)
            .setOnComplete(()=>{
                buttonCancel.GetComponent<Button>().interactable = true;
            });
        LeanTween.scale(buttonOk, scale, 0.2f)
            .setOnComplete(()=>{
                buttonOk.GetComponent<Button>().interactable = true;
            });
    }

    public void Dismiss() {
        SemiSingleton<GamePlayManager>.Instance.SaveRun();
        SemiSingleton<InGameUI>.Instance.OpenEndGame();
    }

    public void WatchAddForRevive() {
        AdManager.Instance.ShowRewardBasedVideo(
            WatchAddForRevive_OK, // OK
            WatchAddForRevive_FAIL, // ERRROR
            WatchAddForRevive_FAIL // SKIPED
        );
    }

    void WatchAddForRevive_OK() {
        gameObject.SetActive(false);
        cameraZoom.Reset();
        SemiSingleton<GamePlayManager>.Instance.SetHasUsedRevive(true);
        SemiSingleton<PlayerManager>.Instance.ResetLife();
        GameManager.Instance.InvokeOnGame();
    }

    /// <summary>
    /// Errors and skips both land here, which leaves the panel open.
    /// </summary>
    void WatchAddForRevive_FAIL() {

    }
}
