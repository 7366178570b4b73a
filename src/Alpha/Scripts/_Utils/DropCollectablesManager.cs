/*
 * Decides at random whether anything drops at a position and, if so, what. A chain of rolls picks
 * drop or not, then potion or gold, then health or mana, or how much gold. The current stage from
 * GamePlayManager selects one of three multipliers for the count. Every item is activated through
 * ObjectPoolManager at the given position. TryToDrop uses the Inspector chances with every
 * multiplier set to 1.
 */
using UnityEngine;

public class DropCollectablesManager : SemiSingleton<DropCollectablesManager>
{
    [Header("Programer variables")]
    public GameObject healthPotion;
    public GameObject manaPotion;
    public GameObject coin;
    public GameObject bag;
    [Header("Game designer variables")]
    [Tooltip("Probabilidad de dropear.")] [Range(0f, 1f)] public float probability_maindrop = 0.4f;
    [Tooltip("Probabilidad de dropear pocion. La parte restante dropeara oro")] [Range(0f, 1f)] public float probability_potion = 0.3f;
    [Tooltip("Si es drop de pocion, probabilidad de dropear health. La parte restante es mana")] [Range(0f, 1f)] public float probability_potionHealth = 0.5f;
    [Tooltip("Si es drop de oro, probabilidad de dropear una monedas")] [Range(0f, 1f)] public float probability_OneCoin = 0.7f;
    [Tooltip("Si es drop de oro, probabilidad de dropear dos monedas")] [Range(0f, 1f)] public float probability_TwoCoins = 0.2f;
    [Tooltip("Si es drop de oro, probabilidad de dropear tres monedas")] [Range(0f, 1f)] public float probability_ThreeCoins = 0.07f;

    void Start()
    {
        // The main drop chance comes from the player's stats at Start, replacing the Inspector
        // value.
        probability_maindrop = PlayerManager.Instance.statsTemp.dropChance;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Pressing Q rolls a drop 3 units above the player.
            TryToDrop(PlayerManager.Instance.transform.position + new Vector3(0, 3, 0));
        } 
    }

    public void TryToDrop(Vector3 positionToDrop)
    {
        // Every multiplier is 1, so the stage makes no difference to the counts here.
        TryToDropWithValues(positionToDrop, probability_maindrop, probability_potion, probability_potionHealth, probability_OneCoin, probability_TwoCoins, probability_ThreeCoins, 1, 1,1,1,1,1);
    }

    public void TryToDropWithValues(Vector3 positionToDrop, float mainDrop, float potionDrop, float healthPotionDrop, float oneCoinDrop, float twoCoinsDrop, float threeCoinsDrop, 
        int coinsMultiplier1, int coinsMultiplier2, int coinsMultiplier3, int potisMultiplier1, int potisMultiplier2, int potisMultiplier3)
    {
        // Drop Main
        float drop_random = Random.Range(0f, 1f);
        
        // Each level draws a fresh roll in [0, 1], so chances multiply: with 0.4, 0.3 and 0.5, a
        // health potion drops 0.4 × 0.3 × 0.5 = 6% of the time and gold 0.4 × 0.7 = 28%. A chance
        // of 1 always passes because the roll never exceeds 1.
        if (drop_random <= mainDrop)
        {
            // Drop Potion
            drop_random = Random.Range(0f, 1f);
            if (drop_random <= potionDrop)
            {
                // Drop Health
                drop_random = Random.Range(0f, 1f);
                if (drop_random <= healthPotionDrop)
                {
                    // Stages 1 to 3 select a multiplier; any other stage value drops nothing here
                    // or in the other branches, since none of these switches has a default.
                    switch (GamePlayManager.Instance.GetStage())
                    {
                        case 1:
                            DropHealthPotion(potisMultiplier1,positionToDrop);
                            break;
                        case 2:
                            DropHealthPotion(potisMultiplier2, positionToDrop);
                            break;
                        case 3:
                            DropHealthPotion(potisMultiplier3, positionToDrop);
                            break;
                    }
                }
                // Drop Mana
                else
                {
                    switch (GamePlayManager.Instance.GetStage())
                    {
                        case 1:
                            DropManaPotion(potisMultiplier1, positionToDrop);
                            break;
                        case 2:
                            DropManaPotion(potisMultiplier2, positionToDrop);
                            break;
                        case 3:
                            DropManaPotion(potisMultiplier3, positionToDrop);
                            break;
                    }
                }

            }
            // Drop Gold
            else  
            {
                // Drop 1 Coin
                drop_random = Random.Range(0f, 1f);
                // Coin thresholds are cumulative on a single roll: with 0.7, 0.2 and 0.07, rolls
                // up to 0.7 give one coin, up to 0.9 two, up to 0.97 three, and the remaining 0.03
                // gives a bag.
                if (drop_random <= oneCoinDrop)
                {
                    switch (GamePlayManager.Instance.GetStage())
                    {
                        case 1:
                            DropGold(coinsMultiplier1, 0, positionToDrop);
                            break;
                        case 2:
                            DropGold(coinsMultiplier2, 0, positionToDrop);
                            break;
                        case 3:
                            DropGold(coinsMultiplier3, 0, positionToDrop);
                            break;
                    }
                }
                // Drop 2 Coins
                else if (drop_random <= oneCoinDrop + twoCoinsDrop)  
                {
                    switch (GamePlayManager.Instance.GetStage())
                    {
                        case 1:
                            DropGold(2*coinsMultiplier1, 0, positionToDrop);
                            break;
                        case 2:
                            DropGold(2*coinsMultiplier2, 0, positionToDrop);
                            break;
                        case 3:
                            DropGold(2*coinsMultiplier3, 0, positionToDrop);
                            break;
                    }
                }
                // Drop 3 Coins
                else if (drop_random <= threeCoinsDrop + twoCoinsDrop + oneCoinDrop) 
                {
                    switch (GamePlayManager.Instance.GetStage())
                    {
                        case 1:
                            DropGold(3 * coinsMultiplier1, 0, positionToDrop);
                            break;
                        case 2:
                            DropGold(3 * coinsMultiplier2, 0, positionToDrop);
                            break;
                        case 3:
                            DropGold(3 * coinsMultiplier3, 0, positionToDrop);
                            break;
                    }
                }
                // Drop Bag
                else
                {
                    // The bag case drops the multiplier count of both coins and bags, e.g. stage 2
                    // with coinsMultiplier2 of 2 gives two coins and two bags.
                    switch (GamePlayManager.Instance.GetStage())
                    {
                        case 1:
                            DropGold(coinsMultiplier1, coinsMultiplier1, positionToDrop);
                            break;
                        case 2:
                            DropGold(coinsMultiplier2, coinsMultiplier2, positionToDrop);
                            break;
                        case 3:
                            DropGold(coinsMultiplier3, coinsMultiplier3, positionToDrop);
                            break;
                    }
                }
            }
        }
    }

    public void DropHealthPotion(int nPotis, Vector3 positionToDrop)
    {
        // A count of zero or less activates nothing.
        for (int i = 0; i < nPotis; i++)
        {
            ObjectPoolManager.Instance.ActivateCollectable(CollectableType.HealthPotion, positionToDrop);
        }
    }

    public void DropManaPotion(int nPotis, Vector3 positionToDrop)
    {
        for (int i = 0; i < nPotis; i++)
        {
            ObjectPoolManager.Instance.ActivateCollectable(CollectableType.ManaPotion, positionToDrop);
        }
    }

    /// <summary>
    /// Coins are activated before bags, each as a separate pooled collectable at the same position.
    /// </summary>
    public void DropGold(int nCoins, int nBags, Vector3 positionToDrop)
    {
        for (int i = 0; i < nCoins; i++)
        {
            ObjectPoolManager.Instance.ActivateCollectable(CollectableType.Coin, positionToDrop);
        }
        for (int i = 0; i < nBags; i++)
        {
            ObjectPoolManager.Instance.ActivateCollectable(CollectableType.CoinBag, positionToDrop);
        }
    }
}
