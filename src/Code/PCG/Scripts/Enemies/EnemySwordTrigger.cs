/*
 * Tracks whether a Player-layer collider is inside this trigger so an outside call to Hit can
 * damage the player, scaled through levelValues. FlipSword mirrors the sword's local x offset to
 * match the parent sprite's flipX, using the positions cached in Awake.
 */
using UnityEngine;

public class EnemySwordTrigger : MonoBehaviour
{
    public int damage;
    private SpriteRenderer _renderer;
    private Vector3 _position;
    private Vector3 _positionFlip;

    public EnemyLevelsData levelValues;

    private bool playerIn = false;

    private void Awake()
    {
        _position =  transform.localPosition;
        // Only x is mirrored: a local position of (0.5, 0.2, 0) becomes (-0.5, 0.2, 0).
        _positionFlip = new Vector3(-_position.x, _position.y, _position.z);
        _renderer = GetComponentInParent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            playerIn = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            playerIn = false;
        }
    }

    public void Hit()
    {
        if (playerIn && !PlayerManager.Instance.GetIsInvulnerable())
        {
            // The knockback sign follows the sprite's facing, not where the player stands:
            // unflipped gives 1, flipped gives -1.
            int directionOfPlayer = !_renderer.flipX ? 1 : -1;

            PlayerManager.Instance.ReceiveDamage(levelValues.CalculateDamage(damage), directionOfPlayer);
        }
    }

    public void FlipSword()
    {
        if (_renderer.flipX)
        {
            transform.localPosition = _positionFlip;
        }
        else
        {
            transform.localPosition = _position;
        }
    }
}
