/*
 * Awards gold when picked up, then shows gold particles at the coin and plays its pickup sound.
 */
using UnityEngine;

public class Coin : Gold
{
    [Header("Game designer variables")]
    public int amoutOfCoins;

    public EnumAudios audioPickUp;

    #region Unity methods
    public override void Update()
    {
        base.Update();
    }
    #endregion

    public override void PickUp()
    {
        // The amount is scaled by the gold earnings stat, and the cast truncates it; 5 coins at
        // 1.5 give 7, which becomes 14 once the treasurer item is bought.
        int amoutCoins = (int)(amoutOfCoins * PlayerManager.Instance.statsTemp.goldEarnings);

        if (SaveManager.Instance.saveData.TreasurerItemBought)
            amoutCoins *= 2;

        PlayerManager.Instance.AddGold(amoutCoins);

        PopUpEffectManager.Instance.PopUpParticleSystem(PopUpEffectManager.PS_GOLD, transform.position);
        AudioPoolManager.Instance.PlayAudio(audioPickUp);
    }
}
