/*
 * Restores player mana on pickup, scaled by the potion upgrade stat, then plays a sound and shows
 * the mana potion popup.
 */
using UnityEngine;

public class ManaPotion : Potion
{
    [Header("Game designer variables")]
    public int restoreMana;

    public EnumAudios audioPickUp;

    #region Unity methods
    public override void Update()
    {
        base.Update();
    }
    #endregion

    /// <summary>
    /// Restaura el mana del player
    /// </summary>
    public override void PickUp()
    {
        // The cast truncates the scaled value; restoreMana 25 with an upgrade of 1.5 gives 37.
        int amoutMana = (int)(restoreMana * PlayerManager.Instance.statsTemp.potionsUpgrade);
        PlayerManager.Instance.AddMana(amoutMana);

        AudioPoolManager.Instance.PlayAudio(audioPickUp);
        PopUpEffectManager.Instance.PopUpPotion(PopUpEffectManager.PS_POTIONMANA);
    }
}
