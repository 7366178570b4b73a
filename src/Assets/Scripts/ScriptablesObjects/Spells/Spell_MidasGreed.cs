/*
 * Drops coinsToSpawn times spellPower gold coins, rounded up, at the player's position raised by
 * heightToSpawn on the y axis.
 */
using UnityEngine;

public class Spell_MidasGreed : Spell
{
    public int coinsToSpawn;
    public float heightToSpawn;
    
    public override void CastSpell()
    {
        PlayerManager player = SemiSingleton<PlayerManager>.Instance;
        int coinsInt = Mathf.CeilToInt(coinsToSpawn * player.statsTemp.spellPower);
        Vector3 posToSpawn = new Vector3(player.GetPosition().x, player.GetPosition().y + heightToSpawn, player.GetPosition().z);
        // The second argument is passed as a literal 0.
        SemiSingleton<DropCollectablesManager>.Instance.DropGold(coinsInt, 0, posToSpawn);
    }
}
