/*
 * Adds mana equal to manaToTransfer times spellPower, rounded up, so 7 × 1.5 gives 11.
 */
using UnityEngine;

public class Spell_ManaTransfusion : Spell
{
    public int manaToTransfer;

    public override void CastSpell()
    {
        int manaInt = Mathf.CeilToInt(manaToTransfer * SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower);

        SemiSingleton<PlayerManager>.Instance.AddMana(manaInt);
    }
}
