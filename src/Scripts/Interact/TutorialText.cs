using TMPro;
using UnityEngine;

// A help text of the tutorial in the world, in the player's language
public class TutorialText : MonoBehaviour
{
    public string key;

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(key))
            GetComponent<TextMeshPro>().text = LocalizationManager.Instance.GetLocalizedValue(key);
    }
}
