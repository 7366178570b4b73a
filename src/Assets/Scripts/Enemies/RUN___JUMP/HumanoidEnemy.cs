/*
 * Drives a ground-bound enemy through an Idle, Move and Attack cycle, playing sprite flipbooks
 * whose timings come from HumanoidEnemyData. Update runs the current state only while the game is
 * in the Game state and the enemy is not being pushed after a hit. FixedUpdate probes for ground
 * and walls with circle overlaps and writes the flags that InitMovement and UpdateMovement read to
 * stop at ledges and obstacles. Idle ends with a random choice to approach or retreat, movement
 * periodically rechecks the attack box, and an attack runs a prepare, hold and follow-through
 * sequence before returning to idle. Landing after a push clears the hit flag and restores the
 * velocity of the current state.
 */
using UnityEngine;

public class HumanoidEnemy : EnemyManager
{
    public HumanoidEnemyData data;

    /// <summary>
    /// Current state, read by Update to pick which update method runs. The Init methods change it
    /// only when it differs, so repeated calls do not restart animations.
    /// </summary>
    [SerializeField]
    protected EnemyState _state;

    #region Animation
    protected float _idleFrameTime;
    protected int _totalFramesIdle;

    protected float _movementFrameTime;
    protected int _totalFramesMovement;

    /// <summary>
    /// Splits the attack flipbook into Prepare (frames up to waitFrame), Wait (a hold on waitFrame)
    /// and Attack (the remaining frames), each with its own timing.
    /// </summary>
    protected AttackPhase _attackPhase;
    protected float _attackFirstFrameTime;
    protected float _attackSecondFrameTime;
    protected int _totalFramesAttack;

    protected float _timeAnimation;
    protected int _currentAnimationFrame;
    #endregion

    #region GroundCheck
    protected Rigidbody2D _rb;

    protected bool _isGrounded;
    protected bool _groundedLeft;
    protected bool _groundedRight;

    protected bool _leftSideCheck;
    protected bool _rightSideCheck;

    /// <summary>
    /// Records which way the last move went. FixedUpdate uses it to probe only the wall on that
    /// side.
    /// </summary>
    protected bool _useRight;
    #endregion

    #region Movement values
    [Header("Movement values")]
    protected float _movementSpeed;
    protected float _movementTime;
    protected float _currentMovementTime;

    protected float _idleTime;
    protected float _currentIdleTime;

    protected Vector3 _lastPos;

    #endregion

    /// <summary>
    /// True means the enemy walks toward the player. False means it walks away and the walk
    /// animation plays backwards.
    /// </summary>
    protected bool _goingToPlayer = true;

    #region Triggers
    [Header("Triggers")]
    public EnemyTouchTrigger touchTrigger;
    public EnemySwordTrigger swordTrigger;
    #endregion

    protected void Start()
    {
        base.Start();

        _rb = GetComponent<Rigidbody2D>();

        _totalFramesIdle = data.idleSprites.Length;
        _totalFramesMovement = data.movementSprites.Length;
        _totalFramesAttack = data.attackSprites.Length;

        // Example: 4 idle sprites over 1.0 s gives 0.25 s per frame.
        _idleFrameTime = data.idleAnimationTime / _totalFramesIdle;
        _movementFrameTime = data.movementAnimationTime / _totalFramesMovement;
        // Example with 8 attack sprites and waitFrame 3: Prepare steps through frames 1 to 3 at
        // attAnimFirstTime / 3 each. The follow-through covers 8 - 4 = 4 frames at
        // attAnimSecondTime / 4 each.
        _attackFirstFrameTime = data.attAnimFirstTime / data.waitFrame;
        _attackSecondFrameTime = data.attAnimSecondTime / (_totalFramesAttack - (data.waitFrame + 1));

        if (touchTrigger)
        {
            touchTrigger.touchDamage = data.touchDamage;
        }

        if (swordTrigger)
        {
            swordTrigger.damage = data.attackDamage;
        }

        // Each instance gets values between 80% and 120% of the data values, so a speed of 5
        // becomes something from 4 to 6. This keeps groups of the same enemy out of step.
        _movementSpeed = Random.Range(data.movementSpeed * 0.8f, data.movementSpeed * 1.2f);
        _movementTime = Random.Range(data.movementTime * 0.8f, data.movementTime * 1.2f);
        _idleTime = Random.Range(data.idleTime * 0.8f, data.idleTime * 1.2f);

        InitIdle();
    }

    protected void Update()
    {
        if(Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }

        // While knocked back, the push owns the motion. The state machine resumes after
        // FixedUpdate detects the landing and clears _hit.
        if(_hit && _pushForce.GetIsPushed())
        {
            return;
        }

        switch (_state)
        {
            case EnemyState.Idle:
                UpdateIdle();
                break;
            case EnemyState.Move:
                UpdateMovement();
                break;
            case EnemyState.Attack:
                UpdateAttack();
                break;
        }
    }

    #region UPDATES
    #region Update Attack
    /// <summary>
    /// Check if the player is in its attack range
    /// </summary>
    protected virtual bool CheckAttack()
    {
        // This is an axis-aligned box test around the enemy. A positive result also starts the
        // attack, so callers use the return value only to skip their fallback.
        Vector3 difference = transform.position - _playerTransform.position;

        if (Mathf.Abs(difference.x) < data.attackHalfWidth)
        {
            if (Mathf.Abs(difference.y) < data.attackHalfHeight)
            {
                InitAttack();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Start the attack state to the enemy
    /// </summary>
    protected virtual void InitAttack()
    {
        // Guarding on the state keeps repeated checks during an attack from restarting the
        // flipbook.
        if (_state != EnemyState.Attack)
        {
            _state = EnemyState.Attack;
            _attackPhase = AttackPhase.Prepare;
            _rb.velocity = new Vector2(0, 0);
            _spriteRenderer.sprite = data.attackSprites[0];
            _currentAnimationFrame = 0;
            _timeAnimation = 0;
        }
    }

    /// <summary>
    /// Update the attack state
    /// </summary>
    protected virtual void UpdateAttack()
    {
        _timeAnimation += Time.deltaTime;

        // The timer is reset at each frame change, so every threshold is measured from the
        // previous frame.
        switch (_attackPhase)
        {
            case AttackPhase.Prepare:
                if (_timeAnimation >= _attackFirstFrameTime)
                {
                    _currentAnimationFrame++;
                    // Reaching waitFrame switches to the hold, while the sprite still shows that
                    // frame.
                    if (_currentAnimationFrame >= data.waitFrame)
                    {
                        _attackPhase = AttackPhase.Wait;
                    }
                    _spriteRenderer.sprite = data.attackSprites[_currentAnimationFrame];
                    _timeAnimation = 0;
                    // The hit fires on the single frame equal to attackFrame, whichever phase
                    // reaches it.
                    if (_currentAnimationFrame == data.attackFrame)
                    {
                        Attack();
                    }
                }
                break;
            case AttackPhase.Wait:
                if (_timeAnimation >= data.attAnimWaitTime)
                {
                    _currentAnimationFrame++;
                    _attackPhase = AttackPhase.Attack;
                    // A zero follow-through time means the attack has no frames after the hold, so
                    // it ends as soon as the hold finishes.
                    if (data.attAnimSecondTime == 0f)
                    {
                        EndAttack();
                        InitIdle();
                    }
                    else
                    {
                        _spriteRenderer.sprite = data.attackSprites[_currentAnimationFrame];
                    }
                    _timeAnimation = 0;
                    if (_currentAnimationFrame == data.attackFrame)
                    {
                        Attack();
                    }
                }
                break;
            default:
                if (_timeAnimation >= _attackSecondFrameTime)
                {
                    _currentAnimationFrame++;
                    // Stepping past the last sprite ends the attack and returns to idle instead of
                    // indexing out of range.
                    if (_currentAnimationFrame >= _totalFramesAttack)
                    {
                        EndAttack();
                        InitIdle();
                    }
                    else
                    {
                        _spriteRenderer.sprite = data.attackSprites[_currentAnimationFrame];
                        _timeAnimation = 0;
                    }
                    if (_currentAnimationFrame == data.attackFrame)
                    {
                        Attack();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Resetting the phase here means the next attack starts from Prepare.
    /// </summary>
    protected virtual void EndAttack()
    {
        _attackPhase = AttackPhase.Prepare;
    }

    protected virtual void Attack()
    {

    }
    #endregion Update Attack

    #region Update Movement

    protected virtual void InitMovement()
    {
        // Move left when approaching a player on the left or fleeing a player on the right;
        // otherwise move right.
        if ((_goingToPlayer && _playerTransform.position.x < transform.position.x) || (!_goingToPlayer && _playerTransform.position.x > transform.position.x))
        {
            // With no ground ahead or a wall on that side, the enemy attacks if the player is in
            // range and otherwise stays idle.
            if (!_groundedLeft || _leftSideCheck)
            {
                if(!CheckAttack())
                {
                    InitIdle();
                }
                return;
            }
            _rb.velocity = new Vector2(-_movementSpeed, 0);
            _useRight = false;
        }
        else
        {
            if (!_groundedRight || _rightSideCheck)
            {
                if (!CheckAttack())
                {
                    InitIdle();
                }
                return;
            }
            _rb.velocity = new Vector2(_movementSpeed, 0);
            _useRight = true;
        }

        // Animation counters reset only when entering Move. Re-calling this while already moving
        // keeps the current walk frame.
        if(_state != EnemyState.Move)
        {
            _state = EnemyState.Move;
            _spriteRenderer.sprite = data.movementSprites[0];
            _currentMovementTime = 0;
            _currentAnimationFrame = 0;
            _timeAnimation = 0;
        }

    }


    protected virtual void UpdateMovement()
    {
        // This stops at a ledge or wall in the direction of the current velocity, using the flags
        // from the last FixedUpdate.
        if ((!_groundedLeft && _rb.velocity.x < 0) || (!_groundedRight && _rb.velocity.x > 0))
        {
            EndMovement();
            InitIdle();
            return;
        }
        else if((_rb.velocity.x > 0f && _rightSideCheck) || (_rb.velocity.x < 0f && _leftSideCheck))
        {
            EndMovement();
            InitIdle();
            return;
        }
        
        _timeAnimation += Time.deltaTime;

        if (_timeAnimation >= _movementFrameTime)
        {
            // Retreating plays the walk frames in reverse, wrapping from 0 to the last frame.
            if (_goingToPlayer)
            {
                _currentAnimationFrame++;
                if (_currentAnimationFrame >= _totalFramesMovement)
                {
                    _currentAnimationFrame = 0;
                }
            }
            else
            {
                _currentAnimationFrame--;
                if (_currentAnimationFrame < 0)
                {
                    _currentAnimationFrame = _totalFramesMovement - 1;
                }
            }
            _spriteRenderer.sprite = data.movementSprites[_currentAnimationFrame];
            _timeAnimation = 0;
        }

        _currentMovementTime += Time.deltaTime;
        // Once the randomized move time runs out, the enemy attacks if it can. Otherwise it rests,
        // or, with an idle time of zero, picks a direction again and keeps walking.
        if (_currentMovementTime > _movementTime)
        {
            _currentMovementTime = 0;
            if(!CheckAttack())
            {
                if (_idleTime > 0)
                {
                    EndMovement();
                    InitIdle();
                }
                else
                {
                    LookAtPlayer();
                    if(!_hit)
                    {
                        InitMovement();
                    }
                }
            }
        }
    }

    protected virtual void EndMovement()
    {

    }
    #endregion Update Movement

    #region Update Idle

    protected virtual void InitIdle()
    {
        // The idle timer is not reset here; UpdateIdle resets it only when the timer expires.
        if(_state != EnemyState.Idle)
        {
            _state = EnemyState.Idle;
            _spriteRenderer.sprite = data.idleSprites[0];
            _currentAnimationFrame = 0;
            _timeAnimation = 0;
            _rb.velocity = new Vector2(0, 0);
        }
    }

    protected virtual void UpdateIdle()
    {
        LookAtPlayer();

        _currentIdleTime += Time.deltaTime;

        _timeAnimation += Time.deltaTime;
        if (_timeAnimation >= _idleFrameTime)
        {
            _currentAnimationFrame++;
            if (_currentAnimationFrame >= _totalFramesIdle)
            {
                _currentAnimationFrame = 0;
            }
            _spriteRenderer.sprite = data.idleSprites[_currentAnimationFrame];
            _timeAnimation = 0;
        }

        // Example: with goToPlayerPercentaje at 0.7, a draw below 0.7 (about 70% of the time)
        // sends the enemy toward the player.
        if (_currentIdleTime >= _idleTime)
        {
            _currentIdleTime = 0;
            float randPlayer = Random.Range(0f, 1f);
            _goingToPlayer = (randPlayer < data.goToPlayerPercentaje) ? true : false;

            if (!_hit)
            {
                InitMovement();
            }
        }
    }

    protected virtual void EndIdle()
    {

    }
    #endregion Update Idle

    #region Update FixedUpdate
    private void FixedUpdate()
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }
        
        #region GroundCheck
        // Two ground probes, one at each foot offset. Losing one of them is what marks a ledge on
        // that side.
        _groundedRight = Physics2D.OverlapCircle(transform.position + data.groundCheckRight, data.groundCheckRadius, data.groundedMask);
        _groundedLeft = Physics2D.OverlapCircle(transform.position + data.groundCheckLeft, data.groundCheckRadius, data.groundedMask);
        // Only the side being walked toward is probed for a wall. The other flag is cleared so a
        // stale hit cannot stop the enemy.
        if (_useRight)
        {
            _leftSideCheck = false;
            _rightSideCheck = Physics2D.OverlapCircle(transform.position + data.rightSideCheck, data.groundCheckRadius, data.groundedMask);
        }
        else
        {
            _leftSideCheck = Physics2D.OverlapCircle(transform.position + data.leftSideCheck, data.groundCheckRadius, data.groundedMask);
            _rightSideCheck = false;
        }

        if (_groundedRight || _groundedLeft)
        {
            // This runs once per landing: the enemy must be on ground, not rising, and previously
            // airborne. ReceiveDamage clears _isGrounded after a push so the landing is detected
            // again.
            if (_rb.velocity.y <= 0 && !_isGrounded)
            {
                _isGrounded = true;
                _hit = false;
                if (_state != EnemyState.Idle)
                {
                    if (_state == EnemyState.Attack)
                    {
                        _rb.velocity = new Vector2(0, 0);
                    }
                    else
                    {
                        LookAtPlayer();
                        // Moving enemies resume at full speed using the same direction rule as
                        // InitMovement. Idle enemies only lose their horizontal drift.
                        if ((_goingToPlayer && _playerTransform.position.x < transform.position.x) || (!_goingToPlayer && _playerTransform.position.x > transform.position.x))
                        {
                            _rb.velocity = new Vector2(-_movementSpeed, 0);
                        }
                        else
                        {
                            _rb.velocity = new Vector2(_movementSpeed, 0);
                        }
                    }
                }
                else
                {
                    _rb.velocity = new Vector2(0, _rb.velocity.y);
                }
            }
        }
        else
        {
            _isGrounded = false;
        }
        #endregion GroundCheck
    }
    #endregion Update FixedUpdate

    #endregion UPDATES

    #region ENEMY FUNCTIONS
    /// <summary>
    /// Function to lower the life of the enemy, showing the damage pop-up and pushing it away while it is still alive
    /// </summary>
    /// <param name="damage">Value to subtract</param>
    public override void ReceiveDamage(int damage, int directionOfPlayer, float multiplicator = 1f, bool critical = false)
    {
        if (critical)
        {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.CRIT_EFFECT, transform.position, damage);
        }
        else
        {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.DAMAGE_EFFECT, transform.position, damage);
        }

        if (_hitController != null)
        {
            _hitController.ActivateHitEffect();
        }
        
        SubstractLife(damage);
        // _hit blocks Update during the push and stops idle or movement from starting a new move,
        // until the landing in FixedUpdate clears it.
        _hit = true;

        // Only a living enemy with a push component is knocked back.
        if (_pushForce && actualLife > 0)
        {
            _pushForce.Push(directionOfPlayer, multiplicator);
            _isGrounded = false;
        }
    }
    #endregion ENEMY FUNCTIONS
}
