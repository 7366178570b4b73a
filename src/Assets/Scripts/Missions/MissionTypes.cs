/// <summary>
/// Unity serializes enum fields by number, so reordering entries changes assigned values.
/// </summary>
public enum MissionType
{
    Kill,
    Destroy,
    Explore,
    GetGold,
    GetPower,
    OpenChest
}

// Which enemy a Kill mission counts; None for every other mission
public enum MissionInfo
{
    None,
    Zombie,
    RetardKnight,
    Knight,
    Archer,
    Spearman,
    Canon
}

public enum RewardType
{
    Gold,
    Gems
}
