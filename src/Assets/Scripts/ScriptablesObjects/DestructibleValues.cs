/*
 * Destructible drop table: a main drop chance, a split between potion and gold, a health-or-mana
 * split, four gold outcomes, and per-stage multipliers for coin and potion values. If the chances
 * are applied in the nested order the tooltips describe, the defaults give a health potion 0.4 ×
 * 0.3 × 0.5 = 0.06 of the time.
 */
using UnityEngine;

public class DestructibleValues : ScriptableObject
{
    [Tooltip("Probabilidad de dropear.")]
    [Range(0f, 1f)]
    public float probabilityMainDrop = 0.4f;

    [Tooltip("Probabilidad de dropear pocion. La parte restante dropeara oro")]
    [Range(0f, 1f)]
    public float probabilityPotion = 0.3f;
    [Tooltip("Si es drop de pocion, probabilidad de dropear health. La parte restante es mana")]
    [Range(0f, 1f)]
    public float probabilityPotionHealth = 0.5f;

    [Tooltip("Si es drop de oro, probabilidad de dropear una monedas")]
    [Range(0f, 1f)]
    public float probabilityOneCoin = 0.7f;
    [Tooltip("Si es drop de oro, probabilidad de dropear dos monedas")]
    [Range(0f, 1f)]
    public float probabilityTwoCoins = 0.2f;
    [Tooltip("Si es drop de oro, probabilidad de dropear tres monedas")]
    [Range(0f, 1f)]
    public float probabilityThreeCoins = 0.07f;
    [Tooltip("Si es drop de oro, probabilidad de dropear una bolsa y una moneda")]
    [Range(0f, 1f)]
    public float probabilityOneBagOneCoin = 0.03f;

    [Tooltip("Multiplicador de los valores de monedas en el STAGE 1")]
    public int stageOneCoinsMultiplier = 1;
    [Tooltip("Multiplicador de los valores de monedas en el STAGE 2")]
    public int stageTwoCoinsMultiplier = 3;
    [Tooltip("Multiplicador de los valores de monedas en el STAGE 3")]
    public int stageThreeCoinsMultiplier = 7;

    [Tooltip("Multiplicador de los valores de pociones en el STAGE 1")]
    public int stageOnePotionsMultiplier = 1;
    [Tooltip("Multiplicador de los valores de pociones en el STAGE 2")]
    public int stageTwoPotionsMultiplier = 2;
    [Tooltip("Multiplicador de los valores de pociones en el STAGE 3")]
    public int stageThreePotionsMultiplier = 3;
}
