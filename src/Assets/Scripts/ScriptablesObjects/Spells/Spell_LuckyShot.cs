using System.Collections.Generic;
using UnityEngine;


public class Spell_LuckyShot : Spell
{
    [Tooltip("Probabilidad de duplicar los objetos dropeados de oro")]
    [Range(0f, 1f)]
    public float duplicateChance;

    public Vector3 dropPositionFromParent;


    public override void CastSpell()
    {
        float chanceToPerform = duplicateChance * SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower;

        float randomNumber = Random.value;

        if(randomNumber <= chanceToPerform)
        {
            List<Transform> newCoins = SemiSingleton<ObjectPoolManager>.Instance.GetActiveCoins();
            List<Transform> newBags = SemiSingleton<ObjectPoolManager>.Instance.GetActiveBags();

            for (int i = 0; i < newCoins.Count; i++)
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.Coin, newCoins[i].position);
            for (int i = 0; i < newBags.Count; i++)
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.CoinBag, newBags[i].position);
        }
    }
}
