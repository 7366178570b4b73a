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
