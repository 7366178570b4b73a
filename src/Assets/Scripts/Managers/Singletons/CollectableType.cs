// Drops that ObjectPoolManager.ActivateCollectable takes from its pools
public enum CollectableType
{
    Coin,
    CoinBag,
    HealthPotion,
    ManaPotion
}
