/*
 * Stores tuning for a humanoid enemy as a ScriptableObject asset: sprite sets and timings for the
 * idle, movement and attack animations, damage values, the attack frame and hitbox half-extents,
 * movement speed, and offsets, radius and layer mask for ground and side checks.
 */
using UnityEngine;

public class HumanoidEnemyData : ScriptableObject {
    [Header("Animations")]
    public Sprite[] idleSprites;
    public Sprite[] movementSprites;
    public Sprite[] attackSprites;
    public float idleTime = 1f;
    public float movementTime = 1f;
    public float idleAnimationTime;
    public float movementAnimationTime;
    [Header("Attack animation values")]
    public int waitFrame;
    public float attAnimFirstTime;
    public float attAnimWaitTime;
    public float attAnimSecondTime;
    [Header("Attack values")]
    public int attackDamage;
    public int touchDamage;
    public int attackFrame;
    public float attackHalfHeight = 2f;
    public float attackHalfWidth = 2f;
    [Header("Movement values")]
    public float movementSpeed;
    /// <summary>
    /// The inspector keeps goToPlayerPercentaje between 0 and 1, not between 0 and 100.
    /// </summary>
    [Range(0, 1)]
    public float goToPlayerPercentaje;
    [Header("Ground Variables")]
    public LayerMask groundedMask;
    public Vector3 groundCheckLeft;
    public Vector3 groundCheckRight;
    public Vector3 leftSideCheck;
    public Vector3 rightSideCheck;
    public float groundCheckRadius;
}
