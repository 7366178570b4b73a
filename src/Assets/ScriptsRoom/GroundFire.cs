/*
 * Damages the player on contact while the game state is Game, and turns its own object off once
 * timeAlive seconds pass.
 */
using UnityEngine;

public class GroundFire : MonoBehaviour {
    [Header("Game designer variables")]
    public int damage = 2;
    public float timeAlive = 5;
    float _currentTime;

    /// <summary>
    /// Reset on every enable so a reactivated fire gets its full lifetime.
    /// </summary>
    void OnEnable() {
        _currentTime = 0f;
    }

    // Update is called once per frame
    void Update() {
        _currentTime += Time.deltaTime;
        if (_currentTime > timeAlive) {
            _currentTime = 0f;
            gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (GameManager.Instance.GetState() != State.Game) {
            return;
        }
        if (SemiSingleton<InventoryManager>.Instance.GetAsLightAsAFeatherActive()) {
            return;
        }
        if (collision.gameObject.GetComponent<PlayerManager>() != null) {
            PlayerManager player = collision.gameObject.GetComponent<PlayerManager>();
            if (!player.GetIsInvulnerable()) {
                int playerKnockbackDirection = 1;
                // Knockback points away from the fire: contact at x=3 with the fire at x=5 gives
                // -1.
                if (collision.GetContact(0).point.x - transform.position.x < 0f) {
                    playerKnockbackDirection = -1;
                }
                player.ReceiveDamage(damage, playerKnockbackDirection);
            }
        }
    }

    void OnCollisionStay2D(Collision2D collision) {
        if (GameManager.Instance.GetState() != State.Game) {
            return;
        }
        // Repeats the contact damage every physics step while touching, limited only by the
        // player's invulnerability.
        OnCollisionEnter2D(collision);
    }
}
