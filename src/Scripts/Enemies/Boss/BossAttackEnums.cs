// Part of the final boss that performs an attack
public enum AttackSource
{
    Mouth,
    LeftHand,
    RightHand
}

// Attacks of the final boss (FinalBoss handles each)
public enum AttackType
{
    MouthFireBall,
    LeftSmash,
    RightSmash,
    LeftGroundFire,
    RightGroundFire,
    DoubleGroundFire,
    BigFireBall,
    SpawnCanons,
    BroFist
}
