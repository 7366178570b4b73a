/*
 * Holds one character's sprite sets for PlayerAnimations as a ScriptableObject asset; jumpSprites
 * needs at least three entries.
 */
using UnityEngine;

public class PlayerAnimationsData : ScriptableObject
{
    public Sprite[] runSprites;

    public Sprite[] attackSprites;

    public Sprite[] jumpSprites;

    public Sprite[] castFireballSprites;
    public Sprite[] castSpellSprites;

    public Sprite[] idleSprites;

    public Sprite pushedSprite;
    public Sprite deadSprite;
}
