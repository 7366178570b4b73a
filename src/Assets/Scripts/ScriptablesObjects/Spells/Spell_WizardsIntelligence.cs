/*
 * Adds the rounded-up value of powerToAdd times spellPower back onto spellPower, so 1 with
 * spellPower 1.2 gives 3.2.
 */
using UnityEngine;


public class Spell_WizardsIntelligence : Spell
{
    [Tooltip("Suma de poder")]
    public int powerToAdd;

    public override void CastSpell()
    {
        int addInt = Mathf.CeilToInt(powerToAdd * SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower);

        SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower += addInt;
    }
}
