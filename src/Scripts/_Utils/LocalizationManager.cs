/*
 * Keeps one language's texts as a key-to-text dictionary. LoadLocalizedText refills it from a
 * Resources asset, and GetLocalizedValue looks keys up, falling back to the key itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
    private Dictionary<string, string> _localizedText = new Dictionary<string, string>();

    // Reads the key/text table of Resources/Localization/<language>
    public void LoadLocalizedText(string language)
    {
        // Cleared first, so a missing asset leaves no texts and every lookup returns its key.
        _localizedText.Clear();

        LocalizationData data = Resources.Load<LocalizationData>("Localization/" + language);
        if (data == null || data.items == null)
        {
            Debug.LogWarning("Localization not found: " + language);
            return;
        }

        for (int i = 0; i < data.items.Length; i++)
        {
            // The indexer, not Add, so a duplicate key keeps its last text instead of throwing.
            _localizedText[data.items[i].key] = data.items[i].value;
        }
    }

    // A key without a text answers the key itself
    public string GetLocalizedValue(string key)
    {
        string value;
        if (key != null && _localizedText.TryGetValue(key, out value))
            return value;

        return key;
    }
}
