/*
 * Shows a random localized tip for the current stage and level on a child TextMeshPro, and bobs
 * the object up and down. GetSentence writes the text and also returns it.
 */
using UnityEngine;
using TMPro;

public class SpectrumAdvice : MonoBehaviour
{
    public float moveTo;
    public float timeMove;
    private TextMeshPro txt;

    private int maxNumAdvicePerLvl = 3;

    void Start()
    {
        // Expects the text on the first child of the first child; GetSentence needs this cached
        // first.
        txt = transform.GetChild(0).GetChild(0).GetComponent<TextMeshPro>();
        GetSentence();

        // Ping-pongs the local Y position toward moveTo, taking timeMove seconds per leg.
        LeanTween.moveLocalY(gameObject, moveTo, timeMove).setLoopPingPong();
    }

    public string GetSentence()
    {
        string sentence = string.Empty;

        // The integer Range excludes its upper bound, so the index is 0 to 2; stage 1, level 2 and
        // index 0 give the key advice_1_2_0.
        int randomSentence = Random.Range(0, maxNumAdvicePerLvl);

        sentence = "advice_" + SemiSingleton<GamePlayManager>.Instance.GetStage()
            + "_" + SemiSingleton<GamePlayManager>.Instance.GetLvl()
            + "_" + randomSentence;

        sentence = LocalizationManager.Instance.GetLocalizedValue(sentence);

        txt.text = sentence;

        return sentence;
    }
}
