/*
 * Restores player health on pickup, scaled by the potion upgrade stat, then plays a sound and
 * shows the health potion popup.
 */
using UnityEngine;

public class HealthPotion : Potion
{
    [Header("Game designer variables")]
    public int restoreHealth;

    public EnumAudios audioPickUp;

    #region Unity methods
    public override void Update()
    {
        base.Update();
    }
    #endregion

    /// <summary>
    /// Restaura la vida del player
    /// </summary>
    public override void PickUp()
    {
        // The cast truncates the scaled value; restoreHealth 25 with an upgrade of 1.5 gives 37.
        int amountHealth = (int)(restoreHealth * PlayerManager.Instance.statsTemp.potionsUpgrade);
        PlayerManager.Instance.AddLife(amountHealth);

        AudioPoolManager.Instance.PlayAudio(audioPickUp);
        PopUpEffectManager.Instance.PopUpPotion(PopUpEffectManager.PS_POTIONHEALT);
    }
}
