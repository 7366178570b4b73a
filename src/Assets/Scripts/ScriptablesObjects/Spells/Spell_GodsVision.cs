/*
 * On cast, calls ShowAllMinimap on the shared MiniMapManager.
 */
using UnityEngine;

public class Spell_GodsVision : Spell
{
    public override void CastSpell()
    {
        SemiSingleton<MiniMapManager>.Instance.ShowAllMinimap();
    }
}
