// Pattern of the boss mouth's projectile rounds
public enum SpawnType
{
    Circle,
    Spiral,
    CircleInverse
}
