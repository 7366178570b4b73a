/*
 * Asset with one sprite slot per stage, three by default, and an animation flag with frame arrays
 * for each stage.
 */
using UnityEngine;

[System.Serializable]
public class SpriteReplacerData : ScriptableObject
{
    public bool hasAnimation;
    public Sprite[] spStages = new Sprite[3];
    public Sprite[] anim_stage1;
    public Sprite[] anim_stage2;
    public Sprite[] anim_stage3;
}
