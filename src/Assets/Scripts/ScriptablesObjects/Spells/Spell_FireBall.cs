/*
 * Fireball spell that scales its damage by spellPower, rounds it up, and sets up a fireball taken
 * from the object pool.
 */
using UnityEngine;


public class Spell_FireBall : Spell
{
    public float movementSpeed;
    public int damageDone;
    public Vector3 initialPositionFromPlayer;

    [Header("Programer variables")]
    public GameObject objectPrefab;

    public override void CastSpell()
    {
        // The cast goes ahead only if objectPrefab is assigned. The object itself comes from the
        // pool, not from this prefab.
        if (objectPrefab)
        {
            int damageInt = Mathf.CeilToInt(damageDone * SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower);
            
            GameObject go = SemiSingleton<ObjectPoolManager>.Instance.ActivatePlayerFireBall();

            go.GetComponent<FireBall>().Init(movementSpeed, damageInt, initialPositionFromPlayer);
        }
    }
}
