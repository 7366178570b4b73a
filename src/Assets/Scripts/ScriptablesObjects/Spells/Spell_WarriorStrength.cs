/*
 * Permanently raises statsTemp.attackDamage by damageToAdd times spellPower, rounded up, so 10 ×
 * 1.25 adds 13.
 */
using UnityEngine;


public class Spell_WarriorStrength : Spell
{
    [Tooltip("Suma de daño")]
    public int damageToAdd;

    public override void CastSpell()
    {
        int addInt = Mathf.CeilToInt(damageToAdd * SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower);
        SemiSingleton<PlayerManager>.Instance.statsTemp.attackDamage += addInt;
    }
}
