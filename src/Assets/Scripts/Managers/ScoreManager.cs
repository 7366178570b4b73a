/*
 * Turns run statistics into medals and scores: times and completion ratios become medals against
 * the ScoreData thresholds. The final score adds kills, gold, powers, medals and a boss bonus,
 * then scales the total by how far the run got. StatsManager is cached in Start, so the score
 * methods must not be called before then.
 */
using UnityEngine;

public class ScoreManager : SemiSingleton<ScoreManager>
{
    public ScoreData scoreData;

    private StatsManager _stats;

    #region UNITY
    private void Start()
    {
        _stats=SemiSingleton<StatsManager>.Instance;
    }
    #endregion

    /// <summary>
    /// Expects maxTimeForGold &lt;= maxTimeForSilver &lt;= maxTimeForMedal: with 60, 90 and 120, a
    /// time of 75 earns Silver and 130 earns None.
    /// </summary>
    public MedalType CalculateTimeMedal(float time)
    {
        MedalType toReturn = MedalType.None;
        if (time <= scoreData.maxTimeForMedal)
        {
            if(time<=scoreData.maxTimeForGold)
            {
                toReturn = MedalType.Gold;
            }
            else if(time<=scoreData.maxTimeForSilver)
            {
                toReturn = MedalType.Silver;
            }
            else
            {
                toReturn = MedalType.Bronze;
            }
        }

        return toReturn;
    }

    public MedalType CalculateMedalWithValues(int done, int max)
    {
        MedalType toReturn = MedalType.None;

        // Converted to float so the ratio is not an integer division; a max of 0 gives infinity
        // (Gold) for any positive done, and NaN (None) when done is also 0.
        float doneF = done;
        float maxF = max;

        float percent = doneF/maxF;

        if (percent >= scoreData.minPercentForMedal)
        {
            if (percent >= scoreData.minPercentForGold)
            {
                toReturn = MedalType.Gold;
            }
            else if (percent >= scoreData.minPercentForSilver)
            {
                toReturn = MedalType.Silver;
            }
            else
            {
                toReturn = MedalType.Bronze;
            }
        }

        return toReturn;
    }

    public int CalculateFinalScore()
    {
        int toReturn = 0;
        int enemyScore = _stats.GetEnemiesKilled() * scoreData.scoreForEnemyKilled;
        int coinScore = SemiSingleton<PlayerManager>.Instance.GetNGold() * scoreData.scoreForCoin;
        // The power count is reduced by one before scoring.
        int powersScore = (SemiSingleton<InventoryManager>.Instance.GetAllPowers().Length - 1) * scoreData.scoreForPower;
        int medalScore = _stats.GetMedals() * scoreData.scoreForLevelMedal;


        //multiplicador de que tan avanzado eres
        int lvl = SemiSingleton<GamePlayManager>.Instance.GetLvl();
        int stage = SemiSingleton<GamePlayManager>.Instance.GetStage();

        // Flattens stage and level into a zero-based index with three levels per stage, adding 0.3
        // per step: stage 2, level 1 gives index 3 and a multiplier of 1.9, while stage 1, level 1
        // gives 1.
        int ajustedLvl = lvl + 3*(stage-1)-1;
        float multLvl = 1 + (ajustedLvl * 0.3f);

        int bossScore=0;
        // The boss bonus counts only on a boss level the player survived.
        if (SemiSingleton<GamePlayManager>.Instance.GetIsBossLvl() && SemiSingleton<PlayerManager>.Instance.GetIsDead()==false)
        {
            bossScore = scoreData.scoreForBoss;
        }

        // The scaled sum is truncated to int.
        toReturn = (int)((enemyScore+coinScore+powersScore+medalScore+bossScore)*multLvl);
        return toReturn;
    }

    /// <summary>
    /// Raw total of kills, gold and boss bonus, without powers, medals or the level multiplier.
    /// </summary>
    public int CalculateNumbersFinalScore()
    {
        int toReturn = 0;
        int enemyScore = _stats.GetEnemiesKilled() * scoreData.scoreForEnemyKilled;
        int coinScore = SemiSingleton<PlayerManager>.Instance.GetNGold() * scoreData.scoreForCoin;

        int bossScore=0;
        if (SemiSingleton<GamePlayManager>.Instance.GetIsBossLvl() && SemiSingleton<PlayerManager>.Instance.GetIsDead()==false)
        {
            bossScore = scoreData.scoreForBoss;
        }

        toReturn = enemyScore + coinScore + bossScore;
        return toReturn;
    }

    /// <summary>
    /// Returns the same multiplier that CalculateFinalScore applies.
    /// </summary>
    public float CalculateLevelScore()
    {
        int lvl = SemiSingleton<GamePlayManager>.Instance.GetLvl();
        int stage = SemiSingleton<GamePlayManager>.Instance.GetStage();

        int ajustedLvl = lvl + 3 * (stage - 1)-1;
        return 1 + (ajustedLvl * 0.3f);
    }

    public LevelMedal[] GetLevelMedals()
    {
        int lvl = SemiSingleton<GamePlayManager>.Instance.GetLvl();
        int stage = SemiSingleton<GamePlayManager>.Instance.GetStage();

        // No minus one here, so there is one entry per level reached: stage 2, level 1 gives 4
        // entries.
        int ajustedLvl = lvl + 3 * (stage - 1);
        LevelMedal[] toReturn= new LevelMedal[ajustedLvl];

        for(int i=0; i<ajustedLvl; i+=1)
        {
            // The last entry is marked Dead when the player died, but only in runs of under 10
            // levels; the other entries look up medals by 1-based level number.
            if(i==ajustedLvl-1 && SemiSingleton<PlayerManager>.Instance.GetIsDead() && ajustedLvl<10)
            {
                toReturn[i] = LevelMedal.Dead;
            }
            else if (LevelHasMedal(i+1))
            {
                toReturn[i] = LevelMedal.Medal;
            }
            else
            {
                toReturn[i] = LevelMedal.None;
            }
        }

        return toReturn;
    }

    private bool LevelHasMedal(int level)
    {
        // Linear search of the levels that StatsManager reports as having a medal.
        int[] levelsWithMedals = _stats.GetLevelsWithMedals();

        for(int i=0; i<levelsWithMedals.Length; i+=1)
        {
            if(level == levelsWithMedals[i])
            {
                return true;
            }
        }

        return false;
    }

    public ScoreData GetScoreData()
    {
        return scoreData;
    }
}
