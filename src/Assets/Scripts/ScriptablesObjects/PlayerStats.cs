/*
 * Serializable plain class, not an asset, that holds the player's stat values with their defaults.
 * Most float fields default to 1f, and resurrectionChance and resistance start at zero.
 */
using System;


[Serializable]
public class PlayerStats
{
    public int level = 2;
    public int maxLife = 100;
    public int maxMana = 30;

    public float spellPower = 1;

    public int attackDamage = 50;
    public float criticalDamage = 2f;
    public float attackSpeed = 1f;
    /// <summary>
    /// A default of 0.01f sits on a 0 to 1 scale, but nothing here clamps it.
    /// </summary>
    public float criticalChance = 0.01f;

    public int resistance;
    public float movementSpeed = 1f;
    public float goldEarnings = 1f;
    public float potionsUpgrade = 1f;
    public float invulnerabilityTime = 1f;
    public float manaCost = 1f;
    public float entryCost = 1f;
    public float resurrectionChance;
    public float dropChance = 0.4f; //PROBABILIDAD DE QUE UN ENEMIGO DROPEE
}
