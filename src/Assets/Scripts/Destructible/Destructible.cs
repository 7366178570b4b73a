/*
 * Makes a one-hit breakable object: any sword hit, whatever its damage, plays the break sound,
 * drops loot, marks itself destroyed, hides the object and counts it in stats. Drop is virtual so
 * subclasses can replace the random drop table.
 */
using UnityEngine;

public class Destructible : Activable
{
    public EnumAudios audiodestruido;

    [Header("Programer variables")]
    public DestructibleValues values;
    protected GamePlayManager _gamePlay;

    protected void Start()
    {
        _gamePlay = SemiSingleton<GamePlayManager>.Instance;
    }

    public override bool CollidedWithSword(int damage, int directionOfPlayer = 0, bool critical = false)
    {
        Singleton<AudioPoolManager>.Instance.PlayAudio(audiodestruido);
        // Drop runs before SetActive(false) and reads transform.position for the spawn point.
        Drop();
        isDeath = true;
        itemData.destroyed = true;
        gameObject.SetActive(false);
        SemiSingleton<StatsManager>.Instance.AddDestructibleKilled();
        return true;

    }

    public virtual void Drop()
    {
        SemiSingleton<DropCollectablesManager>.Instance.TryToDropWithValues(transform.position, values.probabilityMainDrop, values.probabilityPotion,
            values.probabilityPotionHealth, values.probabilityOneCoin, values.probabilityTwoCoins, values.probabilityThreeCoins,
            values.stageOneCoinsMultiplier, values.stageTwoCoinsMultiplier, values.stageThreeCoinsMultiplier, values.stageOnePotionsMultiplier,
            values.stageTwoPotionsMultiplier, values.stageThreePotionsMultiplier);
    }
}
