/*
 * Tweens this UI element's alpha to destination over time seconds, then deactivates its parent
 * object.
 */
using UnityEngine;

public class FadeStart : MonoBehaviour
{
    public float destination;
    public float time;

    private void Start()
    {
        LeanTween.alpha(GetComponent<RectTransform>(), destination, time).setOnComplete(()=> { transform.parent.gameObject.SetActive(false); });
    }

}
