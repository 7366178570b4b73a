/*
 * Ends the level when the player, standing inside the door's trigger, presses H or swipes up. The
 * trigger callbacks toggle _isActive, and Update polls input only while it is set. Completion sets
 * the game state, stops the player, swings the door open with a sound and notifies
 * GamePlayManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndLevelDoor : MonoBehaviour
{
    [Header("Designer variables")]
    public float timeAnimation = 1.0f;

    [Header("Programer variables")]
    public TutorialText txtHelp;
    public GameObject sprHandUp;
    public GameObject sprDoor;
    private Image fadeImage;

    private bool _isActive;

    void Start()
    {
        // Loops the hand sprite's local Y toward 0.83 as an on-screen prompt.
        LeanTween.moveLocalY(sprHandUp, 0.83f, 1.2f).setEase(LeanTweenType.easeInOutQuad).setLoopType(LeanTweenType.linear);
        
    }

    void Update()
    {
        if (_isActive)
        {
            if (Input.GetKeyDown(KeyCode.H) || SemiSingleton<TouchScreen>.Instance.IsSwipingUp())
            {
                // Cleared first so completion runs only once, even if the player stays inside the
                // trigger.
                _isActive = false;
                Singleton<GameManager>.Instance.SetState(State.LevelCompleted);
                SemiSingleton<PlayerManager>.Instance.StopRunning();
                // Turns the door to -90 degrees on Y over timeAnimation seconds; the AudioSource
                // on this object plays when the tween starts.
                LeanTween.rotateY(sprDoor, -90, timeAnimation).setOnStart(() => {
                    gameObject.GetComponent<AudioSource>().Play();
                });

                // Called right away, without waiting for the door tween to finish.
                SemiSingleton<GamePlayManager>.Instance.LevelCompleted();
            }
        }
    }

    void EndAnimation()
    {
        // Sets the fade image's alpha to zero and hides it before reporting completion.
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0.0f);
        fadeImage.gameObject.SetActive(false);

        SemiSingleton<GamePlayManager>.Instance.LevelCompleted();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
            _isActive = true;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
            _isActive = false;
    }
}
