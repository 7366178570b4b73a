/*
 * Gives statue-type destructibles a fixed reward: they inherit the one-hit break from
 * Destructible, but Drop spawns exactly two pooled collectables chosen by the statue type instead
 * of rolling probabilities. The info vector accessors store and read the local scale, so scale is
 * the per-instance data passed through them.
 */
using UnityEngine;

public class Statue : Destructible
{
    public StatueType type;

    public override void Drop()
    {
        // Spawns one unit above the statue's pivot; both items of a pair use the same point.
        Vector3 realPosition = transform.position + new Vector3(0f, 1f, 0f);
        switch (type)
        {
            case StatueType.Arkanis:
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.ManaPotion, realPosition);
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.ManaPotion, realPosition);
                break;
            case StatueType.Sdruvie:
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.ManaPotion, realPosition);
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.CoinBag, realPosition);
                break;
            case StatueType.Ghalandar:
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.ManaPotion, realPosition);
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.HealthPotion, realPosition);
                break;
            case StatueType.Valquiria:
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.CoinBag, realPosition);
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.HealthPotion, realPosition);
                break;
            case StatueType.Arcode:
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.HealthPotion, realPosition);
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.HealthPotion, realPosition);
                break;
            case StatueType.Razor:
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.CoinBag, realPosition);
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.CoinBag, realPosition);
                break;
            // Any type not listed here drops nothing, though the break itself still happens in the
            // base class.
            default:
                break;
        }
    }

    public override void SetInfoVector(Vector3 infoVector)
    {
        // Overwrites the whole scale, so the vector must carry all three axes, including 1 for
        // unchanged ones.
        transform.localScale = infoVector;
    }

    public override Vector3 GetInfoVector()
    {
        return transform.localScale;
    }

}
