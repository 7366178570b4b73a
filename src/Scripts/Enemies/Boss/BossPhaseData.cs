/*
 * Holds one boss phase's tuning values as a ScriptableObject asset: timings, speeds and damage for
 * the mouth projectile rounds and for each hand attack, plus general wait and laugh times. The
 * phase's weighted BossAttack list and two percentage values are grouped at the end. Nothing here
 * runs logic; it is read by whatever code drives the boss.
 */
using UnityEngine;

public class BossPhaseData : ScriptableObject {

    [Header("Mouth Variables")]
    public float timeBetweenShoots;
    public float timeBetweenRounds;
    public float timeBetweenInverseRounds;
    public int shootsInCircle;
    public float projectileSpeed;
    public int damageMouthProjectile;


    /// <summary>
    /// Unity attaches these stacked headers and the space to the next field, timeRandomMovement, so
    /// the inspector shows Hand Variables and then Movement above it.
    /// </summary>
    [Header("Hand Variables")]
    [Space(20)]


    [Header("Movement")]
    public float timeRandomMovement;
    public float speedGoingToTop;
    public float speedHorizontal;
    public float minTimeMovingHorizontal;
    public float maxTimeMovingHorizontal;

    [Header("Crushing")]
    public int repetitions;
    public float timeBeforeCrushing;
    public float distanceGoingUp;
    public float speedGoingDown;
    public float timeAfterCrushing;
    public float speedReturning;

    [Header("Groung fire")]
    public float speedGroundAttack;

    [Header("Invoke big fire")]
    public int bigFireDamage;
    public float timeCasting;
    public float timeWaitingAfterCast;
    public float speedBigFire;
    public float distanceCasting;

    [Header("Create Spawners - Canons")]
    public float speedGoingToCanons;
    public float timeInCanons;
    public int damageCanons;
    public float speedBulletCanon;

    [Header("Brofist")]
    public float timeGoingToSide;
    public float timeFollowingPlayer;
    public float speedFollowingPlayer;
    public float timeWaitingBroFist;
    public float speedBroFist;

    [Space(20)]
    [Header("General Variables")]
    public float waitTime;
    public float timeLaughing;

    [Space(20)]
    [Header("Attack Values")]
    public BossAttack[] attacks;
    /// <summary>
    /// Both percentages are limited in the inspector to the 0 to 100 range.
    /// </summary>
    [Range(0, 100)]
    public float percentajeDamage = 100f;
    [Range(0, 100)]
    public int percentajeLaugh = 50;

}
