/*
 * Fires a fixed number of projectiles at the player, one per interval, once something else sets
 * active to true. Start and OnEnable cache the player transform and reset the counters. Update
 * counts time only during the Game state. It shrinks the cannon after each shot and deactivates it
 * after the last one.
 */
using UnityEngine;

public class BossCanon : MonoBehaviour {
    public bool active;
    public int numberOfShoots;
    private int _currentNumberOfShoots;
    public float timeBetweenShoots;
    float _currentTime;
    Transform _objective;

    [Header("Main Properties")]
    public float speedCanon = 3;
    public int damage = 10;

    Vector3 _direction = new Vector3(0, 1, 0);
    void Start() {
        _objective = SemiSingleton<PlayerManager>.Instance.transform;
        _direction = transform.rotation * _direction;

        active = false;
    }

    private void OnEnable() {
        // OnEnable can run before Start, so the player lookup is repeated when it is still
        // missing.
        if (_objective == null)
            _objective = SemiSingleton<PlayerManager>.Instance.transform;

        _currentNumberOfShoots = 0;
        _currentTime = 0;
        // Each re-enable leaves the cannon idle until active is set again.
        active = false;
    }

    // Update is called once per frame
    void Update() {
        if (Singleton<GameManager>.Instance.GetState() != State.Game || !active)
            return;

        _currentTime += Time.deltaTime;
        // Leftover time past the interval is dropped, not carried over.
        if (_currentTime > timeBetweenShoots) {
            _currentTime = 0;
            _currentNumberOfShoots++;
            SpawnFireProjectile();

            if (_currentNumberOfShoots >= numberOfShoots)
                this.gameObject.SetActive(false);
            else {
                // With numberOfShoots 4, the scale goes 0.75, 0.5, 0.25, and the fourth shot
                // disables the cannon.
                float scale = 1f - ((float)_currentNumberOfShoots / numberOfShoots);
                transform.localScale = new Vector3(scale, scale, 1);
            }
        }
    }

    /// <summary>
    /// Method <c>SpawnFireProjectile</c> Shoots
    /// </summary>
    void SpawnFireProjectile() {
        GameObject fireProject = null;
        _direction = (_objective.position - transform.position).normalized;
        // This is the angle from the +x axis, applied as a z rotation so the fireball faces the
        // player.
        float angle = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg;
        Quaternion angleQ = Quaternion.Euler(0, 0, angle);
        fireProject = SemiSingleton<ObjectPoolManager>.Instance.ActivateFireBallBoss(transform.position, angleQ);

        fireProject.GetComponent<FireProjectile>().Init(
            _direction.normalized,
            speedCanon,
            damage,
            transform.position
            );
    }
}
