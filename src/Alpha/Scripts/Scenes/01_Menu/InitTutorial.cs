/*
 * Runs a timed intro, each step started by the previous one's completion: it fades the text group
 * in over 2 seconds, holds for 3 seconds, fades the whole canvas group out over 2 seconds, then
 * deactivates it.
 */
using UnityEngine;

public class InitTutorial : MonoBehaviour
{
    [SerializeField] public CanvasGroup canvasGroup;
    [SerializeField] public CanvasGroup text;

    // Start is called before the first frame update
    void Start()
    {
        LeanTween.alphaCanvas(text, 1, 2).setOnComplete(OnCompleteInitFade);
    }

    void OnCompleteInitFade()
    { 
        // Invoke finds the method by its name string, so renaming InitFadeOut breaks this step.
        Invoke("InitFadeOut", 3);
    }

    void InitFadeOut()
    {
        LeanTween.alphaCanvas(canvasGroup, 0, 2).setOnComplete(OnCompleteFadeOut);  
    }
    
    void OnCompleteFadeOut()
    {
        canvasGroup.gameObject.SetActive(false);
    }
}
