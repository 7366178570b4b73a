using TMPro;
using UnityEngine;

// Shows the text of its key when enabled; whoever changes the key sets the text too
public class LocalizedTextMeshProUGUI : MonoBehaviour
{
    public string key;

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(key))
            GetComponent<TextMeshProUGUI>().text = LocalizationManager.Instance.GetLocalizedValue(key);
    }
}
