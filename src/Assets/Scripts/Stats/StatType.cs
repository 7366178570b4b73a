// The 16 permanent stats; the value is the index in SaveData.statsData
public enum StatType
{
    /// <summary>
    /// Order matters: inserting or moving a stat shifts saved stats to other indices.
    /// </summary>
    Life,
    Mana,
    Resistance,
    SpellPower,
    AttackDamage,
    AttackSpeed,
    CriticalChance,
    CriticalDamage,
    GoldEarnings,
    PotionsUpgrade,
    InvulnerabilityTime,
    ManaCost,
    EntryCost,
    ResurrectionChance,
    DropChance,
    MovementSpeed
}
