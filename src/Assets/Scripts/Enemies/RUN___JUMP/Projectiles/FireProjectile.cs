/*
 * A pooled enemy projectile that deals damage to the player on contact. When enabled it starts a
 * timer that plays its effect and deactivates it after timeToDestroy seconds. Init sets its
 * position, velocity and damage. Ghost projectiles disappear only on hitting the player, while
 * every other type disappears on any trigger contact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireProjectile : MonoBehaviour
{
    public TypeProjectile type;

    public EnumAudios explosionAudio;

    private int damageDone;

    private int dir;  //1 = right  -1 = left
    public float timeToDestroy = 2;

    private void OnEnable()
    {
        // Each time the projectile is taken from the pool it gets a fresh lifetime. Deactivating
        // the object stops this coroutine, so an early hit cancels the pending timeout.
        StartCoroutine(WaitAndDestroy());
    }

    public void Init(Vector2 direction, float speed, int damage, Vector3 initialPos)
    {
        this.damageDone = damage;
        this.transform.position = initialPos;
        GetComponent<Rigidbody2D>().velocity = direction * speed;
        // The sign of the x component is passed to the player as the hit direction. Straight up or
        // down (x = 0) counts as right.
        dir = (direction.x >= 0) ? 1 : -1;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            SemiSingleton<PlayerManager>.Instance.ReceiveDamage(damageDone, dir);
            if (type == TypeProjectile.Ghost)
            {
                PlayEffect();
                gameObject.SetActive(false);
                Singleton<AudioPoolManager>.Instance.PlayAudio(explosionAudio);
            }
        }

        // Non-ghost types are removed by any trigger, including the player after the damage above.
        // Ghosts pass through everything else.
        if(type != TypeProjectile.Ghost)
        {
            PlayEffect();
            gameObject.SetActive(false);
            Singleton<AudioPoolManager>.Instance.PlayAudio(explosionAudio);
        }
    }

    private void PlayEffect()
    {
        if(type == TypeProjectile.Ghost)
        {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpParticleSystem(PopUpEffectManager.PS_BALLGHOST_EXPLOSION, gameObject.transform.position, false);
        }
        else if(type == TypeProjectile.Fireball)
        {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpParticleSystem(PopUpEffectManager.PS_BALL_EXPLOSION, gameObject.transform.position, false);
        }
        else
        {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpParticleSystem(PopUpEffectManager.PS_ARROWHIT, gameObject.transform.position, false);
        }
    }

    IEnumerator WaitAndDestroy()
    {
        yield return new WaitForSeconds(timeToDestroy);

        PlayEffect();

        // Timing out plays the visual effect but no explosion sound.
        gameObject.SetActive(false);
    }

}
