/*
 * Plays a level intro banner each time the object is enabled. The content panel drops in from 1080
 * units above, the player marker animates, then the panel slides back up and the object disables
 * itself. _level counts completed showings on this instance, starting at 1, and picks the marker
 * animation. Marker moves are relative to its current local position, so they accumulate from one
 * showing to the next.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressUI : MonoBehaviour
{
    public GameObject content;
    public GameObject imgPlayer;
    public TextMeshProUGUI txtLevel;

    private bool _init = false;

    private int _level = 1;

    [Header("Open Animation")]
    public float timeToStart = 1f;
    public float timeWaiting = 1f;
    public float timeOpening = .5f;
    public float playerAnimTime = .5f;
    public LeanTweenType openingEase = LeanTweenType.easeOutBack;
    public float playerScaleInit = 3f; // 3
    public float playerScaleTime = .2f; 
    public LeanTweenType playerScaleEase = LeanTweenType.easeOutBack;
    public float playerXMovement = 1;
    public float playerYMovement = 1;
    public float playerMovementTime = .5f;

    private void OnEnable()
    {
        AnimateOpenProgress();
    }

    /// <summary>
    /// Stops pending tweens on this object and on the marker when the banner is hidden.
    /// </summary>
    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
        LeanTween.cancel(imgPlayer);
    }

    public void AnimateOpenProgress()
    {
        //first position
        content.transform.localPosition = new Vector3(0, 1080f,0);
        
        // On the first showing the marker starts hidden, enlarged to playerScaleInit and fully
        // transparent, ready to pop in.
        if (_level == 1)
        {
            imgPlayer.SetActive(false);
            //player 
            imgPlayer.transform.localScale = new Vector3(playerScaleInit, playerScaleInit, playerScaleInit);
            imgPlayer.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }

        //text
        txtLevel.text = string.Empty + Singleton<LocalizationManager>.Instance.GetLocalizedValue("level") + " " + SemiSingleton<GamePlayManager>.Instance.GetStage() + "-" + SemiSingleton<GamePlayManager>.Instance.GetLvl();

        //Slide Down
        LeanTween.moveLocalY(content, 0, timeOpening).setEase(openingEase).setDelay(timeToStart).setOnComplete(() => 
        {
            if (_level == 1)
            {
                imgPlayer.SetActive(true);

                //zoom player
                LeanTween.scale(imgPlayer,Vector3.one,playerScaleTime).setEase(playerScaleEase).setDelay(timeWaiting);
                LeanTween.alpha(imgPlayer.GetComponent<RectTransform>(), 1, playerScaleTime).setDelay(timeWaiting).setOnComplete(CloseAnimation);
            }
            else if(_level < 4 || (_level > 7 && _level < 10))
            {
                LeanTween.moveLocalX(imgPlayer, imgPlayer.transform.localPosition.x + playerXMovement, playerMovementTime).setDelay(timeWaiting).setOnComplete(CloseAnimation);
            }
            else if (_level > 4 && _level < 7)
            {
                LeanTween.moveLocalX(imgPlayer, imgPlayer.transform.localPosition.x - playerXMovement, playerMovementTime).setDelay(timeWaiting).setOnComplete(CloseAnimation);
            }
            else if (_level < 10)
            {
                LeanTween.moveLocalY(imgPlayer, imgPlayer.transform.localPosition.y - playerYMovement, playerMovementTime).setDelay(timeWaiting).setOnComplete(CloseAnimation);
            }
            else
            {
                // Both tweens share duration and delay, and only the Y tween calls CloseAnimation,
                // so the closing slide starts once.
                LeanTween.moveLocalX(imgPlayer, imgPlayer.transform.localPosition.x - playerXMovement, playerMovementTime).setDelay(timeWaiting);
                LeanTween.moveLocalY(imgPlayer, imgPlayer.transform.localPosition.y - playerYMovement, playerMovementTime).setDelay(timeWaiting).setOnComplete(CloseAnimation);
            }
        });
    }

    public void CloseAnimation()
    {
        //Slide up and Close
        LeanTween.moveLocalY(content, 1080, timeOpening).setEase(openingEase).setDelay(timeWaiting).setOnComplete(() => 
        {
            // The counter advances only after the closing slide finishes, just before the object
            // is deactivated.
            _level++;
            gameObject.SetActive(false);
        });
    }

}
