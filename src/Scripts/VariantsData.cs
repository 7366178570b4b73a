using UnityEngine;

// Content variant that this room instance shows for each layer: of its NestedPrefab children,
// only those of the current stage and of the chosen variant of their layer stay active.
public class VariantsData : MonoBehaviour
{
    private int[] _variants = new int[System.Enum.GetValues(typeof(NestedType)).Length];

    private void Awake()
    {
        NestedPrefab[] nested = gameObject.GetComponentsInChildren<NestedPrefab>(true);
        if (nested.Length == 0)
            return;

        int[] count = new int[_variants.Length];
        for (int i = 0; i < nested.Length; i++)
        {
            for (int j = 0; nested[i].variant != null && j < nested[i].variant.Length; j++)
            {
                count[(int)nested[i].type] = Mathf.Max(count[(int)nested[i].type], nested[i].variant[j] + 1);
            }
        }

        for (int i = 0; i < _variants.Length; i++)
        {
            _variants[i] = Random.Range(0, count[i]);
        }

        int stage = SemiSingleton<GamePlayManager>.Instance.GetStage();
        for (int i = 0; i < nested.Length; i++)
        {
            nested[i].gameObject.SetActive(Contains(nested[i].stage, stage) && Contains(nested[i].variant, _variants[(int)nested[i].type]));
        }
    }

    // The first time the player is in the room, what it shows is found: the level's medals count kills and breaks against it
    private void Start()
    {
        StatsManager stats = SemiSingleton<StatsManager>.Instance;
        foreach (EnemyManager enemy in GetComponentsInChildren<EnemyManager>())
        {
            if (enemy is Zombie) stats.AddZombieFound();
            else if (enemy is StaticEnemy) stats.AddCanonFound();
            else if (enemy is RetardArcher) stats.AddArcherFound();
            else if (enemy is RetardKnight || enemy.itemData.objID.Contains("RETARD")) stats.AddRetardKnightFound();
            else if (enemy.itemData.objID.Contains("SPEARMAN")) stats.AddSpearmanFound();
            else stats.AddKnightFound();
        }
        stats.AddDestructibleFound(GetComponentsInChildren<Destructible>().Length);
        foreach (Chest chest in GetComponentsInChildren<Chest>())
            stats.AddChestsFound();
    }

    // No list means every stage / variant
    private bool Contains(int[] values, int value)
    {
        if (values == null || values.Length == 0)
            return true;

        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == value)
                return true;
        }
        return false;
    }

    public string GetVariantsString()
    {
        string result = "";
        for (int i = 0; i < _variants.Length; i++)
        {
            result += (i > 0 ? " " : "") + (NestedType)i + " " + _variants[i];
        }
        return result;
    }
}
