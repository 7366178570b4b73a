// State machine of the walking enemies (HumanoidEnemy and its kinds, Zombie)
public enum EnemyState
{
    Idle,
    Move,
    Attack
}

// Steps of a HumanoidEnemy attack: wind-up, held frame, hit
public enum AttackPhase
{
    Prepare,
    Wait,
    Attack
}
