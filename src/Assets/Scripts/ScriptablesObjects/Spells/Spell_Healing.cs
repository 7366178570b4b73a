/*
 * Heals the player by lifeToHeal times spellPower, rounded up, so 10 × 1.15 gives 12.
 */
using UnityEngine;

public class Spell_Healing : Spell
{
    public int lifeToHeal;

    public override void CastSpell()
    {
        int lifeInt = Mathf.CeilToInt(lifeToHeal * SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower);

        SemiSingleton<PlayerManager>.Instance.AddLife(lifeInt);
    }
}
