/*
 * Makes one random roll when cast, against duplicateChance scaled by the player's spell power. On
 * success, it spawns another coin or coin bag at the position of each one currently active.
 */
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

        // Random.value lies in [0, 1], so a scaled chance of 1 or more always succeeds; e.g. 0.3 ×
        // 2 = 0.6 passes on rolls up to 0.6.
        if(randomNumber <= chanceToPerform)
        {
            List<Transform> droppedCoins = SemiSingleton<ObjectPoolManager>.Instance.GetActiveCoins();
            List<Transform> droppedBags = SemiSingleton<ObjectPoolManager>.Instance.GetActiveBags();

            for (int i = 0; i < droppedCoins.Count; i++)
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.Coin, droppedCoins[i].position);
            for (int i = 0; i < droppedBags.Count; i++)
                SemiSingleton<ObjectPoolManager>.Instance.ActivateCollectable(CollectableType.CoinBag, droppedBags[i].position);
        }
    }
}
