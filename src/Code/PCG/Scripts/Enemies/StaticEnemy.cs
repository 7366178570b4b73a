/*
 * A stationary shooting enemy. Each frame, while the game is in State.Game, it can turn toward the
 * player, count down an initial delay, then move through three phases: ready, attack animation and
 * reload wait. A single shared timer, currentTime, runs through all three. When the attack
 * animation reaches shootFrame, SpawnFireProjectile takes projectiles from ObjectPoolManager and
 * gives them a direction, speed and level-scaled damage. Burst mode plays the attack several times
 * with short gaps before reloading. SetInfoVector and GetInfoVector exchange the initial wait,
 * reload time and burst length as one Vector3, where (-1,-1,-1) means the prefab defaults are
 * used.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaticEnemy : EnemyManager
{
    /// <summary>
    /// Enabled again in OnEnable and disabled in OnDie; may be left null.
    /// </summary>
    public Collider2D touchTrigger;
    /// <summary>
    /// When true, Update turns the transform toward the player on every fifth counted frame, and
    /// shots take their angle from that rotation.
    /// </summary>
    public bool followPlayer = false;

    [Range(0, 360)]
    public float initAngle;
    /// <summary>
    /// Delay before the first shot. Zero skips the delay; otherwise currentTime counts it down to
    /// zero.
    /// </summary>
    public float initWaitingTime = 0f;
    private bool _waited = false;
    public float reloadTime;
    /// <summary>
    /// Shared timer. It counts down during the initial wait and counts up in every other phase,
    /// wrapping to 0 each time it passes reloadTime.
    /// </summary>
    private float currentTime = 0f;
    /// <summary>
    /// Zero or less means the enemy fires at any distance; otherwise the player must be strictly
    /// closer than this.
    /// </summary>
    public float activationDistance;
    /// <summary>
    /// Set once an attack or a burst has been started. While it is set and no animation is playing,
    /// Update only advances currentTime until the reload ends.
    /// </summary>
    private bool waiting = false;

    [Header("Burst")]
    public bool useBurst = false;
    /// <summary>
    /// Burst state: currentBurstCount holds the shots still to start, and currentTimeBurst measures
    /// the gap since the last one.
    /// </summary>
    private bool shootingBurst = false;
    private int currentBurstCount = 0;
    private float currentTimeBurst = 0f;

    [Header("Multiple Shoot")]
    public bool useMultiShoot = false;

    private Transform objective;

    /// <summary>
    /// Counts frames that reach the end of Update. Frames cut short by the state check or the
    /// initial wait are not counted, so the every-fifth-frame turn skips them.
    /// </summary>
    private int cont = 0;

    private float angle = 0f; //angulo actual al que rota el zapador

    [Header("Shoot Type")]
    public ShootType shootType;
    public EnumAudios projectileAudio;

    [Header("Animation")]
    private bool _attacking = false;
    private bool _attackDone = false;
    /// <summary>
    /// numFrames and frameDuration are derived from this array in Start. For example,
    /// animationDuration 1 with 4 sprites gives 0.25 s per frame.
    /// </summary>
    public Sprite[] animationSprites;
    private int numFrames;
    public float animationDuration;
    private float frameDuration;
    /// <summary>
    /// Index of the animation frame on which the projectile is spawned. A shot fires only if this
    /// is a valid frame index below numFrames.
    /// </summary>
    public int shootFrame;
    private float currentAttackTime = 0f;
    private int currentFrame = 0;

    /// <summary>
    /// Distance along the shot direction from the enemy's position at which each projectile
    /// appears.
    /// </summary>
    public float projectileInitDistance;

    /// <summary>
    /// When false, every projectile sprite gets an identity rotation, whatever its flight
    /// direction.
    /// </summary>
    public bool rotableBullets = false;

    /// <summary>
    /// Both damage values pass through levelValues.CalculateDamage before use.
    /// </summary>
    public int shootDamage = 10;
    public int touchDamage = 5;

    [Header("Main Properties")]
    public bool usePrefabDefaultValues = true;
    public float speed = 3f;
    public int burstLenght = 3;
    public float timeBetweenBurstShoots = 0.3f;

    /// <summary>
    /// Extra shots fanned on each side of the main shot, each step angleShoots degrees further out.
    /// With top 2, bottom 1, angleShoots 30 and a fixed initAngle 0, shots go at 30, 60, -30 and
    /// the main 0.
    /// </summary>
    public int multiShootsTop = 1;
    public int multiShootsBottom = 1;

    public float angleShoots = 30f;

    /// <summary>
    /// Facing vector. Start rotates it into world space, followPlayer overwrites it with the
    /// unnormalized vector to the player, and SpawnFireProjectile overwrites it on its other
    /// branches. It is normalized wherever it is used.
    /// </summary>
    private Vector3 direction = new Vector3(0f, 1f, 0f); //Vector hacia el que mira el zapador

    private void Start()
    {
        // The player transform is cached here, and the local up vector is turned by the spawn
        // rotation to give the initial facing.
        base.Start();
        objective = PlayerManager.Instance.transform;
        direction = transform.rotation * direction;

        // Per-frame time is the whole animation length split evenly across the sprites.
        numFrames = animationSprites.Length;
        frameDuration = animationDuration / numFrames;

        if (initWaitingTime == 0f)
        {
            _waited = true;
        }
        else
        {
            currentTime = initWaitingTime;
        }
    }

    /// <summary>
    /// OnEnable runs before Start on first activation, so the player transform is fetched here if
    /// it is not cached yet. Life, death flag, trigger and initial wait are reset so a re-enabled
    /// enemy starts over.
    /// </summary>
    private void OnEnable()
    {
        if(objective == null)
        {
            objective = PlayerManager.Instance.transform;
        }

        actualLife = maxLife;
        isDeath = false;

        UpdateLifeSlider();

        if (touchTrigger != null)
        {
            touchTrigger.enabled = true;
        }

        if (initWaitingTime == 0f)
        {
            _waited = true;
        }
        else
        {
            _waited = false;
            currentTime = initWaitingTime;
        }
    }

    /// <summary>
    /// Rota hacia el player (si enabled) y gestiona la cadencia de disparo
    /// </summary>
    private void Update()
    {
        // Outside State.Game nothing advances, including cont and all timers.
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }

        if (lookAtPlayer)
            LookAtPlayer();

        if (followPlayer && cont % 5 == 0)
        {
            direction = objective.position - transform.position; // no lleva la división entre la norma del vector porque no es necesario normalizar para calcular el ángulo

            // Vector3.Angle gives an unsigned 0–180 angle from up, so the sign is chosen by side.
            // A player directly to the right gives 90, and the rotation z becomes -90, which turns
            // up toward +x.
            angle = Vector3.Angle(new Vector3(0, 1, 0), direction);

            if (objective.position.x > transform.position.x)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, -angle);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0f, 0f, angle);
            }
        }

        // During the initial delay the method returns early, so no attack or reload logic runs.
        if (!_waited)
        {
            currentTime -= Time.deltaTime;

            if (currentTime <= 0f)
            {
                currentTime = 0f;
                _waited = true;
            }

            return;
        }

        // The attack animation takes priority over the ready and waiting branches, but the shared
        // timer still advances and wraps meanwhile.
        if (_attacking)
        {
            currentTime += Time.deltaTime;
            if (currentTime > reloadTime)
            {
                currentTime = 0f;
                currentAttackTime = 0f;
            }

            // _attackDone ensures only one shot per animation, even if currentFrame stays on
            // shootFrame for several frames.
            if (!_attackDone && currentFrame == shootFrame)
            {
                _attackDone = true;
                SpawnFireProjectile();
            }

            currentAttackTime += Time.deltaTime;

            if (currentAttackTime > frameDuration)
            {
                currentAttackTime = 0f;

                currentFrame++;

                // After the last frame the index wraps to 0 and the attack ends. The sprite is
                // then set back to the first frame.
                if (currentFrame >= numFrames)
                {
                    currentFrame = 0;
                    _attacking = false;
                }

                _spriteRenderer.sprite = animationSprites[currentFrame];
            }
        }
        else if (!waiting)
        {
            currentTime += Time.deltaTime;
            if (currentTime > reloadTime)
            {
                currentTime = 0f;
            }

            // Without burst, one attack is started and waiting is set at the same time, so the
            // reload wait follows as soon as the animation ends.
            if (!useBurst)
            {
                if ((activationDistance <= 0f || activationDistance > Vector3.Distance(objective.position, transform.position)))
                {
                    _attackDone = false;
                    _attacking = true;
                    waiting = true;
                }
            }
            else
            {
                if ((activationDistance <= 0f || activationDistance > Vector3.Distance(objective.position, transform.position)) && !shootingBurst)
                {
                    shootingBurst = true;
                    currentBurstCount = burstLenght;
                    // The gap timer starts already full, so the first shot of the burst starts on
                    // this same frame.
                    currentTimeBurst = timeBetweenBurstShoots;
                }

                if (shootingBurst)
                {
                    // This gap timer only advances while no animation is playing. For example,
                    // burstLenght 3 gives three animations with timeBetweenBurstShoots pauses
                    // between them, then the reload.
                    currentTimeBurst += Time.deltaTime;
                    if (currentTimeBurst > timeBetweenBurstShoots)
                    {
                        currentTimeBurst = 0f;
                        currentBurstCount--;
                        _attackDone = false;
                        _attacking = true;
                    }

                    // The last decrement sets waiting on the same frame that starts the final
                    // attack, so that animation plays before the reload wait begins.
                    if (currentBurstCount <= 0)
                    {
                        waiting = true;
                        shootingBurst = false;
                    }
                }
            }
        }
        else
        {
            // The pause ends when the shared currentTime, which kept running through the attack,
            // next passes reloadTime.
            currentTime += Time.deltaTime;

            if (currentTime > reloadTime)
            {
                currentTime = 0f;
                waiting = false;
            }
        }
        cont++;
    }

    /// <summary>
    /// Spawns the optional fan of extra shots and then always the main shot. The projectile sound
    /// plays once per call, however many projectiles are spawned.
    /// </summary>
    private void SpawnFireProjectile()
    {
        GameObject fireBullet = null;

        if (useMultiShoot)
        {
            float ang;
            Quaternion bulletRotation, spriteRotation;

            for (int i = 0; i < multiShootsTop; ++i)
            {
                if (lookAtPlayer)
                {
                    if (_playerTransform.position.x < transform.position.x)
                    {
                        // With lookAtPlayer, the fan angles are mirrored by the player's side. The
                        // sprite rotation is the bullet angle plus 90 degrees.
                        spriteRotation = Quaternion.Euler(0f, 0f, -initAngle + 90f - ((i + 1) * angleShoots));
                        bulletRotation = Quaternion.Euler(0f, 0f, -initAngle - ((i + 1) * angleShoots));
                    }
                    else
                    {
                        spriteRotation = Quaternion.Euler(0f, 0f, initAngle + 90f + ((i + 1) * angleShoots));
                        bulletRotation = Quaternion.Euler(0f, 0f, initAngle + ((i + 1) * angleShoots));
                    }
                }
                else
                {
                    if (followPlayer)
                    {
                        // With followPlayer, the fan is measured from the current z rotation set
                        // in Update; otherwise it is measured from initAngle.
                        ang = transform.rotation.eulerAngles.z + ((i + 1) * angleShoots);
                    }
                    else
                    {
                        ang = initAngle + ((i + 1) * angleShoots);
                    }

                    bulletRotation = Quaternion.Euler(0f, 0f, ang);
                    spriteRotation = Quaternion.Euler(0f, 0f, ang + 90f);
                }

                if (!rotableBullets)
                    spriteRotation = Quaternion.identity;

                // This local direction hides the field of the same name and is already unit
                // length, since it is up rotated.
                Vector3 direction = bulletRotation * new Vector3(0, 1, 0);

                if (shootType == ShootType.FIRE)
                    fireBullet = ObjectPoolManager.Instance.ActivateCanonShot(transform.position + (projectileInitDistance * direction), spriteRotation);
                else
                    fireBullet = ObjectPoolManager.Instance.ActivateGhostCanonShot(transform.position + (projectileInitDistance * direction), spriteRotation);

                fireBullet.GetComponent<FireProjectile>().Init(direction, speed, levelValues.CalculateDamage(shootDamage), transform.position + (projectileInitDistance * direction));
            }

            // Bottom shots mirror the top loop, stepping the angle the other way.
            for (int i = 0; i < multiShootsBottom; ++i)
            {
                if (lookAtPlayer)
                {
                    if (_playerTransform.position.x < transform.position.x)
                    {
                        spriteRotation = Quaternion.Euler(0f, 0f, -initAngle + 90f + ((i + 1) * angleShoots));
                        bulletRotation = Quaternion.Euler(0f, 0f, -initAngle + ((i + 1) * angleShoots));
                    }
                    else
                    {
                        spriteRotation = Quaternion.Euler(0f, 0f, initAngle + 90f - ((i + 1) * angleShoots));
                        bulletRotation = Quaternion.Euler(0f, 0f, initAngle - ((i + 1) * angleShoots));
                    }
                }
                else
                {
                    if (followPlayer)
                    {
                        ang = transform.rotation.eulerAngles.z - ((i + 1) * angleShoots);
                    }
                    else
                    {
                        ang = initAngle - ((i + 1) * angleShoots);
                    }

                    bulletRotation = Quaternion.Euler(0f, 0f, ang);
                    spriteRotation = Quaternion.Euler(0f, 0f, ang + 90f);
                }

                if (!rotableBullets)
                    spriteRotation = Quaternion.identity;

                Vector3 direction = bulletRotation * new Vector3(0, 1, 0);

                if (shootType == ShootType.FIRE)
                    fireBullet = ObjectPoolManager.Instance.ActivateCanonShot(transform.position + (projectileInitDistance * direction), spriteRotation);
                else
                    fireBullet = ObjectPoolManager.Instance.ActivateGhostCanonShot(transform.position + (projectileInitDistance * direction), spriteRotation);

                fireBullet.GetComponent<FireProjectile>().Init(direction, speed, levelValues.CalculateDamage(shootDamage), transform.position + (projectileInitDistance * direction));
            }
        }

        Quaternion rot;

        // The main shot repeats the mirrored or fixed initAngle logic. In the followPlayer branch,
        // direction keeps the vector last set in Update.
        if (lookAtPlayer)
        {
            if (_playerTransform.position.x < transform.position.x)
            {
                rot = Quaternion.Euler(0f, 0f, -initAngle + 90f);
                direction = Quaternion.Euler(0f, 0f, -initAngle) * new Vector3(0, 1, 0);
            }
            else
            {
                rot = Quaternion.Euler(0f, 0f, initAngle + 90f);
                direction = Quaternion.Euler(0f, 0f, initAngle) * new Vector3(0, 1, 0);
            }
        }
        else if (followPlayer)
        {
            rot = Quaternion.Euler(0f, 0f, 90f + transform.rotation.eulerAngles.z);
        }
        else
        {
            rot = Quaternion.Euler(0f, 0f, 90f + initAngle);
            direction = Quaternion.Euler(0f, 0f, initAngle) * new Vector3(0, 1, 0);
        }

        if (!rotableBullets)
            rot = Quaternion.identity;

        // direction may be the unnormalized vector to the player, so it is normalized for both the
        // spawn offset and the flight direction.
        if (shootType == ShootType.FIRE)
            fireBullet = ObjectPoolManager.Instance.ActivateCanonShot(transform.position + (projectileInitDistance * direction.normalized), rot);
        else
            fireBullet = ObjectPoolManager.Instance.ActivateGhostCanonShot(transform.position + (projectileInitDistance * direction.normalized), rot);

        fireBullet.GetComponent<FireProjectile>().Init(direction.normalized, speed, levelValues.CalculateDamage(shootDamage), transform.position + (projectileInitDistance * direction.normalized));
        AudioPoolManager.Instance.PlayAudio(projectileAudio);
    }

    protected override void OnDie()
    {
        if (touchTrigger != null)
        {
            touchTrigger.enabled = false;
        }

        // Kills are only counted when the enemy is not invincible.
        if (!invincible)
            StatsManager.Instance.AddCanonKilled();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // +1 when the player is to the right of the enemy, otherwise -1. This side is passed
            // with the touch damage.
            int directionOfPlayer = transform.position.x < collision.transform.position.x ? 1 : -1;

            PlayerManager.Instance.ReceiveDamage(levelValues.CalculateDamage(touchDamage), directionOfPlayer);
        }
    }

    public override void SetInfoVector(Vector3 infoVector)
    {
        // (-1,-1,-1) means keep the prefab's own values.
        if (infoVector.Equals(new Vector3(-1f, -1f, -1f)))
        {
            usePrefabDefaultValues = true;
        }
        else
        {
            usePrefabDefaultValues = false;

            initWaitingTime = infoVector.x;

            // A zero y leaves the current reloadTime unchanged.
            if (infoVector.y != 0f)
            {
                reloadTime = infoVector.y;
            }

            // z is truncated to the burst length, so 3.7 gives 3. Any z of 1 or less turns burst
            // off.
            if (infoVector.z > 1f)
            {
                burstLenght = (int)infoVector.z;
                useBurst = true;
            }
            else
            {
                useBurst = false;
            }

            // The initial wait state is reset to match the new initWaitingTime, so a value of (2,
            // 0, 1) gives a 2 s delay, the same reload and no burst.
            if (initWaitingTime == 0f)
            {
                _waited = true;
            }
            else
            {
                _waited = false;
                currentTime = initWaitingTime;
            }
        }
    }

    public override Vector3 GetInfoVector()
    {
        if (usePrefabDefaultValues)
        {
            return new Vector3(-1f, -1f, -1f);
        }
        else
        {
            // Returns the same three values SetInfoVector reads, with burstLenght converted to
            // float.
            return new Vector3(initWaitingTime, reloadTime, burstLenght);
        }
    }
}
