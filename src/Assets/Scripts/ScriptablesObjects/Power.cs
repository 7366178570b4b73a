using UnityEngine;

/// ////////////////////////////////////////////////////////////////
/// DO NOT ADD ANY MORE VARIABLES^4, IT AFFECTS THE POWERS PREFABS
/// ////////////////////////////////////////////////////////////////
public class Power : ScriptableObject
{
    [Header("Programer variables")]
    public Sprite iconSprite;
    public bool isSpell;
    public PowerType type;

    public string nameKey;
    public string descriptionKey;
}
