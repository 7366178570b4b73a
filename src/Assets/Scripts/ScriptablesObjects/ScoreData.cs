/*
 * Scoring asset with thresholds for a level's percent and time medals, the number of gold medals
 * that earns the level medal, and point values used for the final score. Nothing here makes the
 * bronze, silver and gold thresholds ascend, so their order depends on the values set in the
 * asset.
 */
using UnityEngine;


public class ScoreData : ScriptableObject
{
    [Header("Level score variables")]
    [Tooltip("Porcentaje mínimo para conseguir una medalla")]
    [Range(0.0f, 1.0f)]
    public float minPercentForMedal;
    [Tooltip("Porcentaje para conseguir una medalla de PLATA")]
    [Range(0.0f, 1.0f)]
    public float minPercentForSilver;
    [Tooltip("Porcentaje para conseguir una medalla de ORO")]
    [Range(0.0f, 1.0f)]
    public float minPercentForGold;
    [Tooltip("Tiempo mínimo para conseguir medalla de TIEMPO")]
    public float maxTimeForMedal;
    [Tooltip("Tiempo mínimo para conseguir medalla de TIEMPO de PLATA")]
    public float maxTimeForSilver;
    [Tooltip("Tiempo mínimo para conseguir medalla de TIEMPO de ORO")]
    public float maxTimeForGold;
    [Tooltip("Número mínimo de medallas de oro dentro del nivel para conseguir la del nivel global")]
    public int medalsForLevelMedal;

    [Space]
    [Header("Final score variables")]
    [Tooltip("Puntuación por enemigo matado")]
    public int scoreForEnemyKilled;
    [Tooltip("Puntuación por oro recogido")]
    public int scoreForCoin;
    [Tooltip("Puntuación por poder aprendido")]
    public int scoreForPower;
    [Tooltip("Puntuación por medalla de nivel")]
    public int scoreForLevelMedal;
    [Tooltip("Puntuación por derrotar al boss")]
    public int scoreForBoss;
}
