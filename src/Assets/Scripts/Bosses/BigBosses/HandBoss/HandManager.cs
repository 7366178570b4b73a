/*
 * Drives one of the final boss's two hands as a per-frame state machine. Update runs only in the
 * Game state and hands the frame to the Update method for _currentState. Each attack's Start
 * method sets _currentPos, _finalPos and a duration equal to distance divided by speed. Its Update
 * method interpolates between them with _currentTime, and its End method moves on, usually to
 * StartReturning, which glides back to the Awake position, restarts idle and calls
 * finalBoss.EndAttack. In Waiting nothing moves until an outside call such as StartGoingToTop
 * resumes the hand. Damage is scaled and passed to finalBoss.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// Both hands use this class. handSide mirrors the target positions and picks which way fires are
/// lit by x comparison. Only the LEFT hand drives the big fire, the bro-fist effect and some
/// finalBoss laugh calls.
/// </summary>
public class HandManager : EnemyManager
{
    [Header("General Variables")]
    public Hand handSide;
    /// <summary>
    /// Gets hand-free notices, laugh animation calls, attack-end notices and all life the hand
    /// loses.
    /// </summary>
    public FinalBoss finalBoss;
    /// <summary>
    /// The code reads indexes 0 to 5, so the array needs at least six sprites; index 0 is set back
    /// as attacks finish.
    /// </summary>
    public Sprite[] handSprites;
    public ParticleSystem ps_Crash;
    public ParticleSystem ps_Fire;

    /// <summary>
    /// Local position captured in Awake; StartReturning always aims back at it, relative to the
    /// parent.
    /// </summary>
    private Vector3 _initPos;
    private Transform _player;
    /// <summary>
    /// _currentPos and _finalPos are the start and end of the current interpolation. Some phases
    /// store local coordinates and others world ones, so each phase writes the matching transform
    /// property.
    /// </summary>
    private Vector3 _currentPos;
    private Vector3 _finalPos;
    /// <summary>
    /// Timer shared by whichever phase is active; each Start method resets it.
    /// </summary>
    private float _currentTime;
    private Animator _animator;
    private Transform _cameraTransform;
    private SpriteRenderer _renderer;

    /// <summary>
    /// Read by Update's switch every frame; Waiting leaves the hand where it is.
    /// </summary>
    [SerializeField] private HandState _currentState;

    [Header("Random Movement")]
    public float timeRandomMovement;

    [Header("Going To Top")]
    public int repetitions;
    /// <summary>
    /// Counts finished crushes in one sequence and goes back to 0 when it reaches repetitions.
    /// </summary>
    private int _currentRepetition;
    /// <summary>
    /// Only its local x is read, as the bro-fist side position; the right hand uses the negated x.
    /// </summary>
    public Transform topLeftPosition;
    public float speedGoingToTop;
    private float _timeGoingToTop;

    [Header("Moving Horizontal")]
    public float speedHorizontal;
    public float minTimeMovingHorizontal;
    public float maxTimeMovingHorizontal;
    /// <summary>
    /// _timeLerpMovingHorizontal is the length of one tracking leg, _timeMovingHorizontal the
    /// random total for the phase, and _currentTimeMovingHorizontal the elapsed total.
    /// </summary>
    private float _timeLerpMovingHorizontal;
    private float _timeMovingHorizontal;
    private float _currentTimeMovingHorizontal;

    [Header("Crushing")]
    public Transform bottomPosition;
    public float timeBeforeCrushing;
    public float distanceGoingUp;
    public float speedGoingDown;
    public float timeAfterCrushing;
    /// <summary>
    /// Crush sub-phases: _beforeCrush is true while rising, both flags are false while dropping,
    /// and _afterCrush is true while resting on the ground.
    /// </summary>
    private float _timeCrushing;
    private bool _beforeCrush;
    private bool _afterCrush;

    [Header("Returning")]
    public float speedReturning;
    private float _timeReturning;

    [Header("Ground Fire Attack")]
    public GameObject[] fires;
    /// <summary>
    /// Filled from fires when the ground attack starts; each entry is removed as soon as it is lit.
    /// </summary>
    private List<GameObject> _firesToLight;
    public float speedGroundAttack;
    private float _timeGroundAttack;

    [Header("Invoke Big Fire")]
    public int bigFireDamage;
    public float timeCasting;
    public float timeWaitingAfterCast;
    public float speedBigFire;
    public float distanceCasting;
    public Transform bigFire;
    /// <summary>
    /// True while the big fire grows and the hand pulls back; false during the wait before launch.
    /// </summary>
    private bool _casting;
    /// <summary>
    /// World position recorded in Awake; the left hand puts bigFire back here before each cast.
    /// </summary>
    private Vector3 _initPosBigFire;

    [Header("Create Spawners")]
    public BossCanon bossCanonTop;
    public BossCanon bossCanonBottom;
    public float speedGoingToCanons;
    private float _timeGoingToCanons;
    public float timeInCanons;
    public int damageCanons;
    public float speedBulletCanons;
    /// <summary>
    /// Which of the four move and spawn steps the canon attack is in.
    /// </summary>
    private SpawnCanonsState _spawnCanonState;

    [Header("BroFist")]
    public float timeGoingToSide;
    public float timeFollowingPlayer;
    public float speedFollowingPlayer;
    /// <summary>
    /// Leg duration and leg timer for the repeated vertical tracking inside FollowingPlayer.
    /// </summary>
    private float _timeLoopFollowingPlayer;
    private float _currentTimeLoop;
    public float timeWaitingBroFist;
    public float speedBroFist;
    private float _timeBroFist;
    public float offsetBroFist;
    /// <summary>
    /// Step of the bro-fist sequence: GoingToSide, FollowingPlayer, Waiting, Attacking.
    /// </summary>
    private BroFistState _broFistState;

    [Header("Laughing")]
    public float timeLaughing;
    /// <summary>
    /// Inspector value of timeLaughing, kept so StartLaughing can go back to it after a custom
    /// duration.
    /// </summary>
    private float _normalTimeLaughing;

    /// <summary>
    /// Share of incoming damage, in percent, that is passed on to the boss.
    /// </summary>
    [Range(0, 100)] public float percentajeDamage = 50f;

    private void Awake()
    {
        // Camera.main must have a CameraController; _cameraController is inherited and later used
        // for shakes.
        _cameraController = Camera.main.GetComponent<CameraController>();
        _cameraTransform = _cameraController.transform;
        // Stored in local space so the return point moves with the parent.
        _initPos = transform.localPosition;
        _initPosBigFire = bigFire.transform.position;
        _player = SemiSingleton<PlayerManager>.Instance.transform;
        _animator = GetComponent<Animator>();
        _renderer = GetComponent<SpriteRenderer>();
        _firesToLight = new List<GameObject>();
        _normalTimeLaughing = timeLaughing;
        // Must come after the GetComponent calls, because StartIdle uses _animator.
        StartIdle();
    }

    private void Start()
    {
        // Fades the first child's alpha toward 0.8 over 0.2 s and back, forever; the hand needs at
        // least one child.
        LeanTween.alpha(transform.GetChild(0).gameObject, 0.8f, 0.2f).setLoopType(LeanTweenType.pingPong);
    }

    void Update()
    {
        // Outside the Game state no Update method runs, so every phase timer stays frozen.
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }

        switch (_currentState)
        {
            case HandState.Idle:
                UpdateIdle();
                break;
            case HandState.GoingToTop:
                UpdateGoingToTop();
                break;
            case HandState.MovingHorizontal:
                UpdateMovingHorizontal();
                break;
            case HandState.Crushing:
                UpdateCrushing();
                break;
            case HandState.Returning:
                UpdateReturning();
                break;
            case HandState.GroundFireAttack:
                UpdateGroundFireAttack();
                break;
            case HandState.InvokeBigFire:
                UpdateInvokeBigFire();
                break;
            case HandState.SpawnCanons:
                UpdateSpawnCanons();
                break;
            case HandState.BroFist:
                UpdateBroFist();
                break;
            case HandState.Laughing:
                UpdateLaughing();
                break;
            // Waiting: nothing advances until a public method sets a new state.
            case HandState.Waiting:
                break;
        }
    }

    /// <summary>
    /// Hands control back to the animator and tells finalBoss that this side is free.
    /// </summary>
    private void StartIdle()
    {
        _currentState = HandState.Idle;
        // Kept current so a later phase that reads _currentPos starts from where idle left the
        // hand.
        _currentPos = transform.localPosition;

        _animator.enabled = true;
        if (handSide == Hand.LEFT)
        {
            finalBoss.SetLeftHandFree();
            _animator.Play("IdleHandLeft", -1, 0f);
        }
        else
        {
            finalBoss.SetRightHandFree();
            _animator.Play("IdleHandRight", -1, 0f);
        }
    }

    /// <summary>
    /// Only cycles the timer back to 0 every timeRandomMovement seconds; the motion here comes from
    /// the idle animation.
    /// </summary>
    private void UpdateIdle()
    {
        _currentTime += Time.deltaTime;

        if (_currentTime > timeRandomMovement)
        {
            _currentTime = 0;
        }
    }

    public void EndIdle()
    {

    }

    /// <summary>
    /// Starts the exit animation and parks in Waiting; the crush sequence only begins once
    /// StartGoingToTop is called.
    /// </summary>
    public void InitGoingTopAnimation()
    {
        _animator.SetTrigger("Exit");
        _currentState = HandState.Waiting;
        _currentTime = 0;
    }

    /// <summary>
    /// Turns the animator off so it no longer drives the transform. The target is the player's x
    /// and 2 units below the top of the orthographic view; with camera y 0 and size 5 that is y 3.
    /// </summary>
    public void StartGoingToTop()
    {
        _animator.enabled = false;
        _currentState = HandState.GoingToTop;
        _currentPos = transform.position;
        _finalPos = new Vector3(_player.position.x, _cameraTransform.position.y + Camera.main.orthographicSize - 2, 0);
        // Duration is fixed from the first distance; for example 6 units at speed 3 gives 2 s.
        _timeGoingToTop = Vector3.Distance(_currentPos, _finalPos) / speedGoingToTop;
        _renderer.sprite = handSprites[1];
    }

    private void UpdateGoingToTop()
    {
        _currentTime += Time.deltaTime;
        if (_currentTime > _timeGoingToTop)
        {
            _currentTime = 0;
            EndGoingToTop();
        }
        else
        {
            // The target is refreshed each frame to follow the player, but the duration stays
            // fixed. The hand therefore reaches the moving target exactly when time runs out.
            _finalPos = new Vector3(_player.position.x, _cameraTransform.position.y + Camera.main.orthographicSize - 2, 0);
            transform.position = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTime / _timeGoingToTop);
        }
    }

    private void EndGoingToTop()
    {
        transform.position = _finalPos;
        StartMovingHorizontal();
    }

    /// <summary>
    /// Entered from EndGoingToTop and again after each crush that is not the last one.
    /// </summary>
    private void StartMovingHorizontal()
    {
        _currentState = HandState.MovingHorizontal;
        _currentPos = transform.position;
        _finalPos = new Vector3(_player.position.x, _cameraTransform.position.y + Camera.main.orthographicSize - 2, 0); 
        // Total tracking time is picked anew on each entry.
        _timeMovingHorizontal = Random.Range(minTimeMovingHorizontal, maxTimeMovingHorizontal);
        _timeLerpMovingHorizontal = Vector3.Distance(_currentPos, _finalPos) / speedHorizontal;
        _currentTime = 0;
        _renderer.sprite = handSprites[0];
    }

    /// <summary>
    /// Works in legs. Each leg lerps toward the player's x over distance divided by
    /// speedHorizontal, for example 8 units at speed 4 gives 2 s. When a leg ends, a new one starts
    /// from the current position. The total time is checked only at the end of a leg, so the phase
    /// can run past _timeMovingHorizontal by up to one leg.
    /// </summary>
    private void UpdateMovingHorizontal()
    {
        _currentTimeMovingHorizontal += Time.deltaTime;
        _currentTime += Time.deltaTime;

        if (_currentTime < _timeLerpMovingHorizontal)
        {
            transform.position = Vector3.LerpUnclamped( _currentPos, _finalPos, _currentTime / _timeLerpMovingHorizontal);
            _finalPos = new Vector3(_player.position.x, _cameraTransform.position.y + Camera.main.orthographicSize - 2, 0);
        }
        else
        {
            _currentTime = 0;
            _currentPos = transform.position;
            _finalPos = new Vector3(_player.position.x, _cameraTransform.position.y + Camera.main.orthographicSize - 2, 0);
            _timeLerpMovingHorizontal = Vector3.Distance(_currentPos, _finalPos) / speedHorizontal;

            if (_currentTimeMovingHorizontal > _timeMovingHorizontal)
            {
                _currentTimeMovingHorizontal = 0;
                EndMovingHorizontal();
            }
        }
    }

    private void EndMovingHorizontal()
    {
        StartCrushing();
    }

    /// <summary>
    /// The wind-up rises straight up by distanceGoingUp from where tracking stopped, while the
    /// boss's mouth laughs.
    /// </summary>
    private void StartCrushing()
    {
        _currentState = HandState.Crushing;
        _currentPos = transform.position;
        _finalPos = new Vector3(_currentPos.x, _currentPos.y + distanceGoingUp, 0);
        _currentTime = 0;
        _beforeCrush = true;
        _afterCrush = false;
        finalBoss.StartMouthLaughAnimation();
        _renderer.sprite = handSprites[1];
    }

    /// <summary>
    /// Runs three sub-phases in order, chosen by the two flags: rise over timeBeforeCrushing, drop
    /// to bottomPosition, rest for timeAfterCrushing.
    /// </summary>
    private void UpdateCrushing()
    {
        if (_beforeCrush)
        {
            _currentTime += Time.deltaTime;
            if (_currentTime < timeBeforeCrushing)
            {
                transform.position = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTime / timeBeforeCrushing);
            }
            else
            {
                // Snaps to the top of the rise, then aims straight down to bottomPosition's y at
                // the same x.
                transform.position = _finalPos;
                _currentPos = transform.position;
                _finalPos = new Vector3(_currentPos.x, bottomPosition.position.y, 0);
                // For example, rising to y 5 with bottom at -3 and speedGoingDown 16 gives a 0.5 s
                // drop.
                _timeCrushing = Vector3.Distance(_currentPos, _finalPos) / speedGoingDown;
                _beforeCrush = false;
                _currentTime = 0;
                _renderer.sprite = handSprites[0];
            }
        } 
        else if (_afterCrush)
        {
            // Kept pinned to the impact point during the rest.
            transform.position = _finalPos;
            _currentTime += Time.deltaTime;
            if (_currentTime > timeAfterCrushing)
            {
                _currentTime = 0;
                EndCrushing();
            }
        }
        else
        {
            _currentTime += Time.deltaTime;
            if (_currentTime < _timeCrushing)
            {
                transform.position = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTime / _timeCrushing);
            }
            else
            {
                transform.position = _finalPos;
                _afterCrush = true;

                // Restarts the crash particles so each impact plays from the start. They move to
                // the hand's x but keep their own y and z.
                if (ps_Crash.isPlaying)
                {
                    ps_Crash.Stop();
                }
                ps_Crash.transform.position = new Vector3(transform.position.x, ps_Crash.transform.position.y, ps_Crash.transform.position.z);
                ps_Crash.Play();
                _currentTime = 0;
                _cameraController.Shake(0.4f, 0.15f);
            }
        }
    }

    /// <summary>
    /// With repetitions 3 the hand crushes three times and then returns; a value of 1 or less gives
    /// one crush.
    /// </summary>
    private void EndCrushing()
    {
        finalBoss.StopLaughAnimation();
        _currentRepetition++;
        if (_currentRepetition < repetitions)
        {
            StartMovingHorizontal();
        }
        else
        {
            _currentRepetition = 0;
            StartReturning();
        }
    }

    /// <summary>
    /// Works in local space, so _initPos from Awake is a valid target. Every attack except laughing
    /// ends here.
    /// </summary>
    private void StartReturning()
    {
        _currentState = HandState.Returning;
        _currentPos = transform.localPosition;
        _finalPos = _initPos;
        _timeReturning = Vector3.Distance(_currentPos, _finalPos) / speedReturning;
        _currentTime = 0;
    }

    private void UpdateReturning()
    {
        _currentTime += Time.deltaTime;
        if (_currentTime < _timeReturning)
        {
            transform.localPosition = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTime / _timeReturning);
        }
        else
        {
            transform.localPosition = _finalPos;
            EndReturning();
        }
    }

    /// <summary>
    /// Idle is restarted, with its hand-free notice, before finalBoss hears that the attack ended.
    /// </summary>
    private void EndReturning()
    {
        StartIdle();
        finalBoss.EndAttack();
    }

    /// <summary>
    /// The animation plays first; the hand waits until EndGroundFireMoveAnimation takes over.
    /// </summary>
    public void StartGroundFireAttack()
    {
        _animator.SetTrigger("GroundFire");
        _currentState = HandState.Waiting;
    }

    /// <summary>
    /// Mirrors x across 0.5 in local space, final x = 1 - x; starting at x -6 the hand sweeps to 7.
    /// Every fire is queued to be lit on the way.
    /// </summary>
    public void EndGroundFireMoveAnimation()
    {
        _animator.enabled = false;
        _currentState = HandState.GroundFireAttack;
        _currentPos = transform.localPosition;
        _finalPos = new Vector3(-(_currentPos.x - 1), _currentPos.y, _currentPos.z);
        _timeGroundAttack = Vector3.Distance(_currentPos, _finalPos) / speedGroundAttack;

        for (int i = 0; i < fires.Length; i++)
        {
            _firesToLight.Add(fires[i]);
        }
        _currentTime = 0;
        _renderer.sprite = handSprites[3];
    }

    private void UpdateGroundFireAttack()
    {
        _currentTime += Time.deltaTime;
        if (_currentTime < _timeGroundAttack)
        {
            transform.localPosition = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTime / _timeGroundAttack);

            // Iterates backwards so RemoveAt does not skip the next entry. A fire lights once the
            // hand's world x has passed it: smaller x for the left hand, larger x for the right.
            for (int i = _firesToLight.Count - 1; i >= 0; i--)
            {
                if (handSide == Hand.LEFT)
                {
                    if (_firesToLight[i].transform.position.x < transform.position.x)
                    {
                        _firesToLight[i].SetActive(true);
                        _firesToLight.RemoveAt(i);
                    }
                }
                else
                {
                    if (_firesToLight[i].transform.position.x > transform.position.x)
                    {
                        _firesToLight[i].SetActive(true);
                        _firesToLight.RemoveAt(i);
                    }
                }
            }
        }
        else
        {
            transform.localPosition = _finalPos;
            EndGroundFireAttack();
        }
    }

    private void EndGroundFireAttack()
    {
        _renderer.sprite = handSprites[0];
        StartReturning();
    }

    /// <summary>
    /// Shows the casting sprite and centres the hand by animation; EndInvokeBigFireAnimation then
    /// takes over.
    /// </summary>
    public void StartInvokeBigFire()
    {
        _renderer.sprite = handSprites[2];
        _animator.SetTrigger("CenterHand");
        _currentState = HandState.Waiting;
    }

    /// <summary>
    /// The left hand pulls back toward -x and the right toward +x by distanceCasting. Only the left
    /// hand resets the shared bigFire: zero velocity, start position and zero scale.
    /// </summary>
    public void EndInvokeBigFireAnimation()
    {
        _animator.enabled = false;
        _currentState = HandState.InvokeBigFire;
        _casting = true;
        _currentPos = transform.position;

        if (handSide == Hand.LEFT)
        {
            _finalPos = _currentPos - (new Vector3(1f, 0, 0) * distanceCasting);
            bigFire.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            // Turning the object off and on runs its disable and enable callbacks before it is
            // reused.
            bigFire.gameObject.SetActive(false);
            bigFire.gameObject.SetActive(true);
            bigFire.position = _initPosBigFire;
            bigFire.localScale = new Vector3(0f, 0f, 1);
        }
        else
        {
            _finalPos = _currentPos + (new Vector3(1f, 0, 0) * distanceCasting);
        }

        _currentTime = 0;
    }

    /// <summary>
    /// Casting runs for timeCasting. Then the timer restarts and the hand waits
    /// timeWaitingAfterCast before launching.
    /// </summary>
    private void UpdateInvokeBigFire()
    {
        _currentTime += Time.deltaTime;
        if (_casting)
        {
            if (_currentTime < timeCasting)
            {
                float lerpValue = _currentTime / timeCasting;
                transform.position = Vector3.LerpUnclamped(_currentPos, _finalPos, lerpValue);

                if (handSide == Hand.LEFT)
                {
                    // The fire grows from 0 to 1 with the cast; with timeCasting 2 it is at scale
                    // 0.25 after 0.5 s.
                    bigFire.localScale = new Vector3(lerpValue, lerpValue, lerpValue);
                }
            }
            else
            {
                _currentTime = 0;
                transform.position = _finalPos;
                if (handSide == Hand.LEFT)
                {
                    bigFire.localScale = new Vector3(1, 1, 1);
                }
                _casting = false;
            }
        }
        else if (_currentTime > timeWaitingAfterCast)
        {
            EndInvokeBigFire();
        }
    }

    /// <summary>
    /// Aims from the fire's current position toward the player. Only the left hand launches it, but
    /// both hands return.
    /// </summary>
    private void EndInvokeBigFire()
    {
        _renderer.sprite = handSprites[0];
        Vector3 direction = (_player.position - bigFire.transform.position).normalized;
        if (handSide == Hand.LEFT)
        {
            bigFire.GetComponent<FireProjectile>().Init(direction, speedBigFire, bigFireDamage, bigFire.position);
        }
        StartReturning();
    }

    /// <summary>
    /// Passes bullet speed and damage to both canons and shows them at zero scale. The hand moves
    /// to 1.5 units below the top canon while turning 90 degrees (left) or -90 (right) over the
    /// same travel time.
    /// </summary>
    public void StartSpawnCanons()
    {
        _animator.enabled = false;
        _currentState = HandState.SpawnCanons;
        _spawnCanonState = SpawnCanonsState.GoingToTopCanon;

        bossCanonTop.speedCanon = speedBulletCanons;
        bossCanonTop.damage = damageCanons;
        bossCanonBottom.speedCanon = speedBulletCanons;
        bossCanonBottom.damage = damageCanons;

        _currentPos = transform.position;
        if (handSide == Hand.LEFT)
        {
            _finalPos = bossCanonTop.transform.position + new Vector3(0, -1.5f, 0);
        }
        else
        {
            _finalPos = bossCanonTop.transform.position + new Vector3(0, -1.5f, 0);
        }
       
        _timeGoingToCanons = Vector3.Distance(_currentPos, _finalPos) / speedGoingToCanons;

        if (handSide == Hand.LEFT)
        {
            LeanTween.rotate(gameObject, new Vector3(0, 0, 90), _timeGoingToCanons);
        }
        else
        {
            LeanTween.rotate(gameObject, new Vector3(0, 0, -90), _timeGoingToCanons);
        }

        bossCanonTop.gameObject.SetActive(true);
        bossCanonTop.transform.localScale = new Vector3(0, 0, 1);
        bossCanonBottom.gameObject.SetActive(true);
        bossCanonBottom.transform.localScale = new Vector3(0, 0, 1);

        _currentTime = 0;
        _renderer.sprite = handSprites[2];
    }

    /// <summary>
    /// Steps through GoingToTopCanon, SpawningTopCanon, GoingToBottomCanon and SpawningBottomCanon.
    /// Each spawning step grows its canon from 0 to full scale over timeInCanons, then the attack
    /// ends.
    /// </summary>
    private void UpdateSpawnCanons()
    {
        _currentTime += Time.deltaTime;
        if (_spawnCanonState == SpawnCanonsState.GoingToTopCanon || _spawnCanonState == SpawnCanonsState.GoingToBottomCanon)
        {
            if (_currentTime < _timeGoingToCanons)
            {
                transform.position = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTime / _timeGoingToCanons);
            }
            else
            {
                if (_spawnCanonState == SpawnCanonsState.GoingToTopCanon)
                {
                    _spawnCanonState = SpawnCanonsState.SpawningTopCanon;
                }
                else
                {
                    _spawnCanonState = SpawnCanonsState.SpawningBottomCanon;
                }
              
                _currentTime = 0;
                transform.position = _finalPos;
                _casting = false;
            }
        }
        else if (_spawnCanonState == SpawnCanonsState.SpawningTopCanon || _spawnCanonState == SpawnCanonsState.SpawningBottomCanon)
        {
            if (_currentTime < timeInCanons)
            {
                float lerpValue = _currentTime / timeInCanons;
                if (_spawnCanonState == SpawnCanonsState.SpawningTopCanon)
                {
                    bossCanonTop.transform.localScale = new Vector3(lerpValue, lerpValue, 1);
                }
                else
                {
                    bossCanonBottom.transform.localScale = new Vector3(lerpValue, lerpValue, 1);
                }
            }
            else
            {
                if (_spawnCanonState == SpawnCanonsState.SpawningTopCanon)
                {
                    _spawnCanonState = SpawnCanonsState.GoingToBottomCanon;
                    bossCanonTop.transform.localScale = new Vector3(1, 1, 1);
                    if (handSide == Hand.LEFT)
                    {
                        _finalPos = bossCanonBottom.transform.position + new Vector3(0, 1.5f, 0);
                    }
                    else
                    {
                        _finalPos = bossCanonBottom.transform.position + new Vector3(0, 1.5f, 0);
                    }

                    // Timed from the hand's position at this moment; _currentPos is set to the
                    // same point below, after this branch.
                    _timeGoingToCanons = Vector3.Distance(transform.position, _finalPos) / speedGoingToCanons;

                    if (handSide == Hand.LEFT)
                    {
                        // The hand turns to the opposite side while it moves down to the bottom
                        // canon, which it approaches from above.
                        LeanTween.rotate(gameObject, new Vector3(0, 0, -89), _timeGoingToCanons);
                    }
                    else
                    {
                        LeanTween.rotate(gameObject, new Vector3(0, 0, 89), _timeGoingToCanons);
                    }
                }
                else
                {
                    bossCanonBottom.transform.localScale = new Vector3(1, 1, 1);
                    EndSpawnCanons();
                    // Returns early so the reset below cannot overwrite the values StartReturning
                    // just set.
                    return;
                }
                _currentTime = 0;
                _currentPos = transform.position;
            }


        }
    }

    /// <summary>
    /// Turns back to 0 degrees over 1 s while returning. Invoke runs ActivateCanons by name 1 s
    /// later, so the string must match that method.
    /// </summary>
    private void EndSpawnCanons()
    {
        _currentTime = 0;
        _currentPos = transform.localPosition;
        LeanTween.rotate(gameObject, new Vector3(0, 0, 0), 1);
        _renderer.sprite = handSprites[0];
        Invoke("ActivateCanons", 1);
        StartReturning();
    }

    /// <summary>
    /// Sets both canons' active flags once the delay has passed.
    /// </summary>
    void ActivateCanons()
    {
        bossCanonTop.active = true;
        bossCanonBottom.active = true;
    }

    /// <summary>
    /// Moves sideways to the mirrored topLeftPosition x at its current height, in local space.
    /// </summary>
    public void StartBroFist()
    {
        _animator.enabled = false;
        _currentState = HandState.BroFist;
        _broFistState = BroFistState.GoingToSide;
        _currentPos = transform.localPosition;
        if (handSide == Hand.LEFT)
        {
            _finalPos = new Vector3(topLeftPosition.localPosition.x, _currentPos.y, _currentPos.z);
        }
        else
        {
            _finalPos = new Vector3(-topLeftPosition.localPosition.x, _currentPos.y, _currentPos.z);
        }

        _currentTime = 0;
        _currentTimeLoop = 0;
        _renderer.sprite = handSprites[4];
    }

    /// <summary>
    /// Each sub-state resets _currentTime when it ends. Only FollowingPlayer uses the second timer,
    /// for repeated tracking legs.
    /// </summary>
    private void UpdateBroFist()
    {
        _currentTime += Time.deltaTime;
        if (_broFistState == BroFistState.GoingToSide)
        {
            if (_currentTime >= timeGoingToSide)
            {
                _currentTime = 0;
                transform.localPosition = _finalPos;
                _currentPos = _finalPos;
                // Turns the player's world y into an offset from the parent, to match
                // localPosition. x stays at the side position.
                _finalPos = new Vector3(_finalPos.x, _player.position.y - transform.parent.position.y, _finalPos.z);
                _timeLoopFollowingPlayer = Vector3.Distance(_currentPos, _finalPos) / speedFollowingPlayer;
                _broFistState = BroFistState.FollowingPlayer;
                _renderer.sprite = handSprites[4];
            }
            else
            {
                transform.localPosition = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTime / timeGoingToSide);
            }
        }
        else if (_broFistState == BroFistState.FollowingPlayer)
        {
            // Tracking stops after timeFollowingPlayer in total however many legs ran; the boss's
            // mouth laughs during the wait.
            if (_currentTime >= timeFollowingPlayer)
            {
                _currentTime = 0;
                _broFistState = BroFistState.Waiting;
                finalBoss.StartMouthLaughAnimation();
            }
            else
            {
                _currentTimeLoop += Time.deltaTime;
                if (_currentTimeLoop < _timeLoopFollowingPlayer)
                {
                    transform.localPosition = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTimeLoop / _timeLoopFollowingPlayer);
                }
                else
                {
                    transform.localPosition = _finalPos;
                    _currentPos = _finalPos;
                    _finalPos = new Vector3(_finalPos.x, _player.position.y - transform.parent.position.y, _finalPos.z);
                    _timeLoopFollowingPlayer = Vector3.Distance(_currentPos, _finalPos) / speedFollowingPlayer;
                    _currentTimeLoop = 0;
                }
            }
        }
        else if (_broFistState == BroFistState.Waiting)
        {
            // On leaving, the hand snaps to the last leg's target even if it was mid-leg. It then
            // strikes horizontally to local x offsetBroFist at that height.
            if (_currentTime >= timeWaitingBroFist)
            {
                _currentTime = 0;
                transform.localPosition = _finalPos;
                _currentPos = _finalPos;
                _finalPos = new Vector3(offsetBroFist, _currentPos.y, _currentPos.z);
                _timeBroFist = Vector3.Distance(_currentPos, _finalPos) / speedBroFist;
                _broFistState = BroFistState.Attacking;
            }
        }
        else if (_broFistState == BroFistState.Attacking)
        {
            if (_currentTime >= _timeBroFist)
            {
                _currentTime = 0;
                transform.localPosition = _finalPos;
                if (handSide == Hand.LEFT)
                {
                    // Only the left hand asks for the effect, 2 world units to its right.
                    finalBoss.BroFristEffect(transform.position + new Vector3(2f, 0f, 0f));
                }
                EndBroFist();
            }
            else
            {
                transform.localPosition = Vector3.LerpUnclamped(_currentPos, _finalPos, _currentTime / _timeBroFist);
            }
        }
    }

    private void EndBroFist()
    {
        _cameraController.Shake(0.4f, 0.15f);
        _renderer.sprite = handSprites[0];
        finalBoss.StopLaughAnimation();
        StartReturning();
    }

    /// <summary>
    /// Passing 0 or nothing uses the stored default. StartLaughing(3) laughs for 3 s, and that
    /// value stays in timeLaughing until the next call.
    /// </summary>
    public void StartLaughing(float time = 0)
    {
        timeLaughing = time != 0 ? time : _normalTimeLaughing;
        _animator.enabled = true;
        _animator.SetTrigger("Laugh");
        _currentState = HandState.Laughing;
        _currentTime = 0;
        _renderer.sprite = handSprites[5];
    }

    /// <summary>
    /// After timeLaughing the hand parks in Waiting and sets ExitLaughAnim; EndLaughing clears the
    /// bool and restarts idle.
    /// </summary>
    private void UpdateLaughing()
    {
        _currentTime += Time.deltaTime;
        if (_currentTime >= timeLaughing)
        {
            _currentTime = 0;
            _currentState = HandState.Waiting;
            if (handSide == Hand.LEFT)
            {
                finalBoss.StopLaughAnimation();
            }
            _animator.SetBool("ExitLaughAnim", true);
        }
    }

    public void EndLaughing()
    {
        _animator.SetBool("ExitLaughAnim", false);
        _renderer.sprite = handSprites[0];
        StartIdle();
        if (handSide == Hand.LEFT)
        {
            finalBoss.EndLaugh();
        }
    }

    /// <summary>
    /// The hand has no life of its own here; all loss goes to the boss.
    /// </summary>
    public override void SubstractLife(int substract)
    {
        finalBoss.SubstractLife(substract);
    }

    public override void ReceiveDamage(int damage, int directionOfPlayer, float multiplicator = 1.0f, bool critical = false)
    {
        // Scales and truncates toward zero: damage 15 at 50 percent gives 7.5, which becomes 7.
        // Damage 1 at 50 percent gives 0.
        int newDamage = (int)(damage * (percentajeDamage / 100));
        if (critical)
        {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.CRIT_EFFECT, transform.position, newDamage);
        }
        else
        {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.DAMAGE_EFFECT, transform.position, newDamage);
        }
        finalBoss.HitEffect();
        SubstractLife(newDamage);
        // Sets the inherited hit flag after the damage is applied.
        _hit = true;
    }

    /// <summary>
    /// Plays only if a particle system is assigned.
    /// </summary>
    public void StartFireEffect()
    {
        if (ps_Fire)
        {
            ps_Fire.Play();
        }
    }

    /// <summary>
    /// Lets an outside caller stop the animator from driving the hand.
    /// </summary>
    public void DisableAnimationHand()
    {
        _animator.enabled = false;
    }
}
