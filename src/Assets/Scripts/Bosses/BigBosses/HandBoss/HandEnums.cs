// Side of a boss hand
public enum Hand
{
    LEFT,
    RIGHT
}

// State machine of a boss hand
public enum HandState
{
    Idle,
    GoingToTop,
    MovingHorizontal,
    Crushing,
    Returning,
    GroundFireAttack,
    InvokeBigFire,
    SpawnCanons,
    BroFist,
    Laughing,
    Waiting
}

// Steps of the hand's SpawnCanons attack
public enum SpawnCanonsState
{
    GoingToTopCanon,
    SpawningTopCanon,
    GoingToBottomCanon,
    SpawningBottomCanon
}

// Steps of the hand's BroFist attack
public enum BroFistState
{
    GoingToSide,
    FollowingPlayer,
    Waiting,
    Attacking
}
