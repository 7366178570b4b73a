/*
 * Builds a three-fireball volley when cast. It scales damageDone by the player's current spell
 * power and gets three fireballs from ObjectPoolManager. They all start from the same offset and
 * move at movementSpeed, one straight ahead, one at +angle and one at -angle. Nothing is launched
 * if objectPrefab is unset.
 */
using UnityEngine;

public class Spell_FireBallArc : Spell
{
    public float movementSpeed;
    public int damageDone;
    public Vector3 initialPositionFromPlayer;
    public float angle;

    [Header("Programer variables")]
    public GameObject objectPrefab;

    public override void CastSpell()
    {
        // Rounding up gives any positive product at least 1 damage, e.g. 5 × 1.1 = 5.5 becomes 6.
        int damageInt = Mathf.CeilToInt(damageDone * SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower);

        if (objectPrefab)
        {
            //CREAR TRES FIREBALLS
            GameObject[] fireballs = new GameObject[3];
            fireballs[0] = SemiSingleton<ObjectPoolManager>.Instance.ActivatePlayerFireBall();
            fireballs[0].GetComponent<FireBall>().InitWithDirection(movementSpeed, damageInt, initialPositionFromPlayer, 0.0f);

            fireballs[1] = SemiSingleton<ObjectPoolManager>.Instance.ActivatePlayerFireBall();
            fireballs[1].GetComponent<FireBall>().InitWithDirection(movementSpeed, damageInt, initialPositionFromPlayer, angle);

            fireballs[2] = SemiSingleton<ObjectPoolManager>.Instance.ActivatePlayerFireBall();
            fireballs[2].GetComponent<FireBall>().InitWithDirection(movementSpeed, damageInt, initialPositionFromPlayer, -angle);
        }
    }
}
