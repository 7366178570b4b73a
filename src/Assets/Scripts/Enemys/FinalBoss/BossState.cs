// Top-level state of the final boss
public enum BossState
{
    Laughing,
    Attacking,
    Waiting,
    ChangingPhase
}
