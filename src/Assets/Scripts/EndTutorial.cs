/*
 * Bobs the hand sprite in a looping tween; when the Player enters the trigger, disables it, hides
 * the player, shows the tutorial canvas and switches to the menu state.
 */
using UnityEngine;

public class EndTutorial : MonoBehaviour {

    public GameObject cnvTutorial;
    public GameObject sprHandDown;
	// Use this for initialization
	void Start () {
        LeanTween.moveLocalY(sprHandDown, -2.36f, 1.2f).setEase(LeanTweenType.easeInOutQuad).setLoopType(LeanTweenType.linear);
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.CompareTag("Player"))
        {
            GetComponent<BoxCollider2D>().enabled = false;
            other.gameObject.SetActive(false);
            cnvTutorial.SetActive(true);
            Singleton<GameManager>.Instance.SetState(State.Menu);
        }
	}
}
