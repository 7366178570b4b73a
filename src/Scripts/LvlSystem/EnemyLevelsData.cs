using UnityEngine;

/// <summary>
/// Field names read level_L_S, where L is the level within stage S. CalculateDamage picks one of
/// them as the damage multiplier.
/// </summary>
public class EnemyLevelsData : ScriptableObject {
    [Header("Multiplicadores por niveles")]
    [Space]
    [Header("Stage 1")]
    public float level_1_1; // multiplicador para el ataque de los enemigos, nivel 1 del stage 1
    public float level_2_1; // multiplicador para el ataque de los enemigos, nivel 2 del stage 1
    public float level_3_1; // multiplicador para el ataque de los enemigos, nivel 3 del stage 1
    [Header("Stage 2")]
    public float level_1_2; // multiplicador para el ataque de los enemigos, nivel 1 del stage 2
    public float level_2_2; // multiplicador para el ataque de los enemigos, nivel 2 del stage 2
    public float level_3_2; // multiplicador para el ataque de los enemigos, nivel 3 del stage 2
    [Header("Stage 3")]
    public float level_1_3; // multiplicador para el ataque de los enemigos, nivel 1 del stage 3
    public float level_2_3; // multiplicador para el ataque de los enemigos, nivel 2 del stage 3
    public float level_3_3; // multiplicador para el ataque de los enemigos, nivel 3 del stage 3

    public int CalculateDamage(int damage) {
        int damageApplied = 0;
        int level = SemiSingleton<GamePlayManager>.Instance.GetLvl();
        int stage = SemiSingleton<GamePlayManager>.Instance.GetStage();

        // Stage and level are flattened into 1 to 9, three levels per stage: stage 2, level 3
        // gives 6, which uses level_3_2. Anything past 9 reuses level_3_3, and results below 1
        // fall to default and yield 0 damage.
        int overallLevel = Mathf.Min(level + 3 * (stage - 1), 9);
        float damageFloat = damage;
        switch (overallLevel) {
            case 1:
                // RoundToInt sends halves to the even integer: 5 × 1.5 = 7.5 gives 8, but 3 × 1.5
                // = 4.5 gives 4.
                damageApplied = Mathf.RoundToInt(damageFloat * level_1_1);
                break;
            case 2:
                damageApplied = Mathf.RoundToInt(damageFloat * level_2_1);
                break;
            case 3:
                damageApplied = Mathf.RoundToInt(damageFloat * level_3_1);
                break;
            case 4:
                damageApplied = Mathf.RoundToInt(damageFloat * level_1_2);
                break;
            case 5:
                damageApplied = Mathf.RoundToInt(damageFloat * level_2_2);
                break;
            case 6:
                damageApplied = Mathf.RoundToInt(damageFloat * level_3_2);
                break;
            case 7:
                damageApplied = Mathf.RoundToInt(damageFloat * level_1_3);
                break;
            case 8:
                damageApplied = Mathf.RoundToInt(damageFloat * level_2_3);
                break;
            case 9:
                damageApplied = Mathf.RoundToInt(damageFloat * level_3_3);
                break;
            default:
                break;
        }
        return damageApplied;
    }
}
