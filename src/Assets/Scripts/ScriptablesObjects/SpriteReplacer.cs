/*
 * Turns the current stage into an index from 0 to 2, and uses it to pick a sprite from
 * data.spStages or one of the data's three animation frame sets.
 */
using UnityEngine;

// Re-skins a prefab for the current stage from its SpriteReplacerData
public class SpriteReplacer : MonoBehaviour
{
    public SpriteReplacerData data;

    public void Change()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
            spriteRenderer.sprite = data.spStages[GetStageIndex()];
    }

    public Sprite[] ChangeAnimation()
    {
        switch (GetStageIndex())
        {
            case 0:
                return data.anim_stage1;
            case 1:
                return data.anim_stage2;
            default:
                return data.anim_stage3;
        }
    }

    private int GetStageIndex()
    {
        // This is the stage minus one, clamped: stage 1 gives 0, and stage 4 or above gives 2.
        return Mathf.Min(Mathf.Max(SemiSingleton<GamePlayManager>.Instance.GetStage() - 1, 0), 2);
    }
}
