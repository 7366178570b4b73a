using System.Collections;
using UnityEngine;

// The player's fire ball (pool PLAYER_FIREBALL): flies from the player, hurts what it hits as the sword does,
// and goes back to its pool on a hit, on a wall or after its time
public class FireBall : MonoBehaviour
{
    public float timeToDestroy = 2;
    public EnumAudios explosionAudio;

    private int _damage;
    private int _direction;

    private void OnEnable()
    {
        StartCoroutine(WaitAndDestroy());
    }

    public void Init(float speed, int damage, Vector3 offsetFromPlayer)
    {
        InitWithDirection(speed, damage, offsetFromPlayer, 0.0f);
    }

    // angle in degrees, upwards from the direction the player faces
    public void InitWithDirection(float speed, int damage, Vector3 offsetFromPlayer, float angle)
    {
        PlayerManager player = SemiSingleton<PlayerManager>.Instance;
        // 0 until the hero first moves: it faces right then
        _direction = player.GetDirection() == -1 ? -1 : 1;
        _damage = damage;

        transform.position = player.transform.position + new Vector3(offsetFromPlayer.x * _direction, offsetFromPlayer.y, offsetFromPlayer.z);
        transform.rotation = Quaternion.Euler(0, 0, _direction == 1 ? angle : 180 - angle);

        float radians = angle / Mathf.Rad2Deg;
        GetComponent<Rigidbody2D>().velocity = new Vector2(System.MathF.Cos(radians) * _direction * speed, System.MathF.Sin(radians) * speed);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Activable target = other.GetComponent<Activable>();

        if (target && !target.isDeath)
        {
            if (target.CollidedWithSword(_damage, _direction, false))
            {
                PopUpEffectManager.Instance.PopUpParticleSystem(PopUpEffectManager.PS_DESTROYHIT, target.transform.position);
                target.isDeath = true;
            }
            Singleton<AudioPoolManager>.Instance.PlayAudio(explosionAudio);
            Explode();
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Pared"))
        {
            Singleton<AudioPoolManager>.Instance.PlayAudio(explosionAudio);
            Explode();
        }
    }

    private void Explode()
    {
        PopUpEffectManager.Instance.PopUpParticleSystem(PopUpEffectManager.PS_BALL_EXPLOSION, transform.position);
        gameObject.SetActive(false);
    }

    IEnumerator WaitAndDestroy()
    {
        yield return new WaitForSeconds(timeToDestroy);

        Explode();
    }
}
