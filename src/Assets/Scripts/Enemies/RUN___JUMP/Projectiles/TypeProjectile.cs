// Kind of an enemy projectile: its explosion effect, and a ghost only breaks on the player
public enum TypeProjectile
{
    Fireball,
    Ghost,
    Arrow
}
