/*
 * Damages the player on contact with this trigger, scaling touchDamage through levelValues and
 * pushing the player away from the enemy.
 */
using UnityEngine;

public class EnemyTouchTrigger : MonoBehaviour
{
    public int touchDamage;

    public EnemyLevelsData levelValues;

    /// Funcion que lanza si colisiona el player con el trigger del enemigo
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!PlayerManager.Instance.GetIsInvulnerable() && other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // This is 1 when the player is to the right of the enemy, otherwise -1, including when
            // both have equal x.
            int directionOfPlayer = transform.position.x < PlayerManager.Instance.transform.position.x ? 1 : -1;

            PlayerManager.Instance.ReceiveDamage(levelValues.CalculateDamage(touchDamage), directionOfPlayer);
        }
    }

    /// <summary>
    /// Repeats the same check while the player stays inside, so damage lands again whenever
    /// invulnerability is not set.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (!PlayerManager.Instance.GetIsInvulnerable() && other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            int directionOfPlayer = transform.position.x < PlayerManager.Instance.transform.position.x ? 1 : -1;

            PlayerManager.Instance.ReceiveDamage(levelValues.CalculateDamage(touchDamage), directionOfPlayer);
        }
    }
}
