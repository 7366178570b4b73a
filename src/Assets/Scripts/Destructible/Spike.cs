/*
 * Damages players and enemies that touch the spike, through both collision and trigger contacts.
 * Damage is scaled by levelValues.CalculateDamage. The Stay callbacks reuse the Enter handlers, so
 * a hit is attempted every physics step while contact lasts; repeat hits on the player are blocked
 * only while GetIsInvulnerable is true. The spike's rotation is exposed as its Parseable info
 * vector.
 */
using UnityEngine;

public class Spike : Parseable
{
    public EnemyLevelsData levelValues;
    [Header("Game designer variables")]
    public int damage = 2;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }
        // While this item is active, the spike is harmless to both players and enemies, because
        // the method returns before either damage branch.
        if(SemiSingleton<InventoryManager>.Instance.GetAsLightAsAFeatherActive())
        {
            return;
        }

        if (collision.gameObject.GetComponent<PlayerManager>())
        {
            PlayerManager player = collision.gameObject.GetComponent<PlayerManager>();

            if (!player.GetIsInvulnerable())
            {
                // Comprobamos el sentido en el que nos dan para revotar
                int direction = 1;
                // Uses the first contact point relative to the spike's centre. For example,
                // contact x 3 and spike x 5 gives -1.
                if (collision.contacts[0].point.x - transform.position.x < 0)
                {
                    direction = -1;
                }

                player.ReceiveDamage(levelValues.CalculateDamage(damage), direction);
            }
            
        }

        EnemyManager enemy = collision.gameObject.GetComponent<EnemyManager>();

        if (enemy != null)
        {

            // Enemies get their direction from their own position, not the contact point: an enemy
            // right of the spike gets 1.
            enemy.ReceiveDamage(levelValues.CalculateDamage(damage), enemy.transform.position.x > transform.position.x ? 1 : -1, 0.25f, false);
            
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }
        OnCollisionEnter2D(collision);
    }

    /// <summary>
    /// Trigger contacts check only the game state, then hurt only a player. The direction comes
    /// from the player's position rather than a contact point.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }

        if (collider.gameObject.GetComponent<PlayerManager>())
        {
            PlayerManager player = collider.gameObject.GetComponent<PlayerManager>();

            if (!player.GetIsInvulnerable())
            {

                // Comprobamos el sentido en el que nos dan para revotar
                int direction = 1;
                if (collider.transform.position.x - transform.position.x < 0)
                {
                    direction = -1;
                }

                player.ReceiveDamage(levelValues.CalculateDamage(damage), direction);
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }
        OnTriggerEnter2D(collider);
    }

    /// <summary>
    /// The vector is read as Euler angles in degrees, which makes it the inverse of GetInfoVector.
    /// </summary>
    public override void SetInfoVector(Vector3 infoVector)
    {
        transform.rotation = Quaternion.Euler(infoVector);

    }

    public override Vector3 GetInfoVector()
    {
        return transform.rotation.eulerAngles;
    }
}
