/*
 * Serializable record of one stat's current level, unlock state and cost.
 */
using UnityEngine;

[System.Serializable]
public class StatData
{
    public StatType statType;
    public int actualLevel;
    public bool unlocked;
    public int actualCost;
}
