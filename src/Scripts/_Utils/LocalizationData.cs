using System;
using UnityEngine;

// The texts of one language (Resources/Localization/<language>)
public class LocalizationData : ScriptableObject
{
    public LocalizationItem[] items;
}

[Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}
