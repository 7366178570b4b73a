/*
 * Runs the final boss's mouth projectile attacks from a spawn point: a full ring repeated several
 * times, a ring that alternates between odd and even directions, or a spiral that fires one
 * projectile at a time. A Start method (or RandomAttack) sets the pattern and counters and turns
 * on _activated. Update then advances the chosen pattern on a timer until its count runs out. Each
 * step shrinks the spawn point in proportion to the progress made. At the end the sprite is hidden
 * and, 1.5 s later, the boss is told the attack is over.
 */
using UnityEngine;

public class MouthSpawner : MonoBehaviour
{

    public Transform spawnPoint;

    public FinalBoss finalBoss;

    public float timeBetweenShoots;

    public float timeBetweenRounds;

    public float timeBetweenInverseRounds;

    public int damageMouthProjectile;

    /// <summary>
    /// Seconds since the last round or shot; reset to zero on each firing and whenever an attack
    /// starts.
    /// </summary>
    private float _currentTime;

    /// <summary>
    /// Number of evenly spaced directions. It is read once in Start to derive the angular step, so
    /// changing it afterwards does not change the spacing.
    /// </summary>
    public int shootsInCircle;

    private int _numberOfRounds;

    private int _numberOfShoots;

    private float _angleBetweenShoots;

    private int _currentRound;

    private int _currentShoot;

    public float projectileSpeed;

    private SpawnType _spawnType;

    private bool _activated;

    /// <summary>
    /// Selects which half of the ring the next inverse round fires. No Start method resets it, so
    /// an attack begins from wherever the previous one left it.
    /// </summary>
    private bool _odd;

    // Start is called before the first frame update
    void Start()
    {
        _currentTime = 0;
        // For example, 16 shots gives 360 / 16 = 22.5 degrees between neighbouring directions.
        _angleBetweenShoots = 360f / shootsInCircle;
    }

    // Update is called once per frame
    void Update()
    {
        if (_activated)
        {
            // Only one pattern runs at a time. Finishing a pattern clears _activated, so Update
            // does nothing until the next Start call.
            switch (_spawnType)
            {
                case SpawnType.Circle:
                    UpdateCircle();
                    break;
                case SpawnType.Spiral:
                    UpdateSpiral();
                    break;
                case SpawnType.CircleInverse:
                    UpdateCircleInverse();
                    break;
            }
        }
    }

    private void UpdateCircle()
    {
        _currentTime += Time.deltaTime;
        // The first round fires only after a full interval has passed, because starting an attack
        // resets the timer to zero.
        if(_currentTime > timeBetweenRounds)
        {
            _currentTime = 0;

            SpawnCircle();

            _currentRound++;
            // Example with 5 rounds: after rounds 1 to 4 the scale is 0.8, 0.6, 0.4 and 0.2. Round
            // 5 reaches the count and sets the scale to zero instead.
            if(_currentRound >= _numberOfRounds)
            {
                _activated = false;
                spawnPoint.localScale = new Vector3(0, 0, 0);
                spawnPoint.GetComponent<SpriteRenderer>().enabled = false;
                // Invoke looks the method up by its name string, so this text must match EndAttack
                // exactly.
                Invoke("EndAttack", 1.5f);
            }
            else
            {
                float scale = (float)_currentRound / _numberOfRounds;
                scale = 1 - scale;
                spawnPoint.localScale = new Vector3(scale, scale, 1);
            }
        }
    }

    private void UpdateCircleInverse()
    {
        _currentTime += Time.deltaTime;
        if (_currentTime > timeBetweenInverseRounds)
        {
            _currentTime = 0;

            // Alternating parity makes consecutive rounds fire the directions in between each
            // other's directions. Which half comes first depends on the carried-over _odd value.
            if (_odd)
            {
                SpawnCircleInverse(0);
                _odd = false;
            }
            else
            {
                SpawnCircleInverse(1);
                _odd = true;
            }

            _currentRound++;
            if (_currentRound >= _numberOfRounds)
            {
                _activated = false;
                spawnPoint.localScale = new Vector3(0, 0, 0);
                spawnPoint.GetComponent<SpriteRenderer>().enabled = false;
                Invoke("EndAttack", 1.5f);
            }
            else
            {
                float scale = (float)_currentRound / _numberOfRounds;
                scale = 1 - scale;
                spawnPoint.localScale = new Vector3(scale, scale, 1);
            }
        }
    }

    private void UpdateSpiral()
    {
        _currentTime += Time.deltaTime;
        if(_currentTime > timeBetweenShoots)
        {
            _currentTime = 0;

            // The angle keeps growing past 360 degrees. With 16 directions, RandomAttack's 32
            // shots sweep two full turns.
            float angle = _currentShoot * _angleBetweenShoots;
            Quaternion bulletRotation = Quaternion.Euler(0, 0, angle);
            Quaternion spriteRotation = Quaternion.Euler(0, 0, angle + 90);
            // Rotating the up vector by the angle gives the travel direction: 0 degrees points up
            // and 90 degrees points left. The sprite is turned a further 90 degrees.
            Vector3 direction = bulletRotation * new Vector3(0, 1);
            // The projectile comes from the pool, and Init places it at the spawn point and sets
            // its velocity and damage.
            GameObject mouthProj = SemiSingleton<ObjectPoolManager>.Instance.ActivateFireBallBoss(spawnPoint.position, spriteRotation);
            mouthProj.GetComponent<FireProjectile>().Init(direction, projectileSpeed, damageMouthProjectile, spawnPoint.position);

            _currentShoot++;
            if (_currentShoot >= _numberOfShoots)
            {
                _activated = false;
                spawnPoint.localScale = new Vector3(0, 0, 0);
                spawnPoint.GetComponent<SpriteRenderer>().enabled = false;
                Invoke("EndAttack", 1.5f);
            }
            else
            {
                float scale = (float)_currentShoot / _numberOfShoots;
                scale = 1 - scale;
                spawnPoint.localScale = new Vector3(scale, scale, 1);
            }
        }
    }

    public void StartSpawnCircle(int rounds)
    {
        _numberOfRounds = rounds;
        _spawnType = SpawnType.Circle;
        _currentRound = 0;
        _activated = true;
        _currentTime = 0;
    }

    public void StartSpawnCircleInverse(int rounds)
    {
        _numberOfRounds = rounds;
        _spawnType = SpawnType.CircleInverse;
        _currentRound = 0;
        _activated = true;
        _currentTime = 0;
    }

    public void StartSpawnSpiral(int shoots)
    {
        _numberOfShoots = shoots;
        _spawnType = SpawnType.Spiral;
        _currentShoot = 0;
        _activated = true;
        _currentTime = 0;
    }

    /// <summary>
    /// Fires one projectile in every direction of the ring during the same frame.
    /// </summary>
    private void SpawnCircle()
    {
        for (int i=0; i<shootsInCircle; i++)
        {
            float angle = i * _angleBetweenShoots;
            Quaternion bulletRotation = Quaternion.Euler(0, 0, angle);
            Quaternion spriteRotation = Quaternion.Euler(0, 0, angle + 90);
            Vector3 direction = bulletRotation * new Vector3(0, 1);
            GameObject mouthProj = SemiSingleton<ObjectPoolManager>.Instance.ActivateFireBallBoss(spawnPoint.position, spriteRotation);
            mouthProj.GetComponent<FireProjectile>().Init(direction, projectileSpeed, damageMouthProjectile, spawnPoint.position);
        }
    }

    private void SpawnCircleInverse(int parity)
    {
        for (int i=0; i<shootsInCircle; i++)
        {
            // Parity 0 fires indices 0, 2, 4 and so on, and parity 1 fires 1, 3, 5 and so on. That
            // is half of the ring each round.
            if(i%2 == parity)
            {
                float angle = i * _angleBetweenShoots;
                Quaternion bulletRotation = Quaternion.Euler(0, 0, angle);
                Quaternion spriteRotation = Quaternion.Euler(0, 0, angle + 90);
                Vector3 direction = bulletRotation * new Vector3(0, 1);
                GameObject mouthProj = SemiSingleton<ObjectPoolManager>.Instance.ActivateFireBallBoss(spawnPoint.position, spriteRotation);
                mouthProj.GetComponent<FireProjectile>().Init(direction, projectileSpeed, damageMouthProjectile, spawnPoint.position);
            }
        }
    }

    public void RandomAttack()
    {
        // The integer overload excludes its upper bound, so 0, 1 and 2 are equally likely. Each
        // value maps to one pattern with a fixed count.
        int rand = Random.Range(0, 3);
        if(rand == 0)
        {
            StartSpawnCircle(5);
            return;
        }
        if(rand == 1)
        {
            StartSpawnCircleInverse(8);
            return;
        }
        StartSpawnSpiral(32);
    }

    /// <summary>
    /// Runs 1.5 s after the last shot and returns control to the boss.
    /// </summary>
    private void EndAttack()
    {
        finalBoss.EndAttack();
        finalBoss.StopLaughAnimation();
    }

    /// <summary>
    /// Tweens the spawn point scale over 1.66 s. The pattern updates also write localScale
    /// directly, so the two can overlap if both run during an attack.
    /// </summary>
    public void ScaleMouthUp()
    {
        LeanTween.scale(spawnPoint.gameObject, new Vector3(1, 1, 1), 1.66f);
    }

    public void ScaleMouthDown()
    {
        LeanTween.scale(spawnPoint.gameObject, new Vector3(0, 0, 0), 1.66f);
    }
}
