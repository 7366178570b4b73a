/*
 * A ground enemy that wanders and charges horizontally at the player, built on the HumanoidEnemy
 * idle, move and attack hooks. CheckAttack is the shared decision point that every state calls. It
 * starts or keeps a charge when the player is inside a box of data.attackHalfWidth by
 * data.attackHalfHeight. If the player leaves that box mid-charge, a search period of searchTime
 * begins and the charge keeps going until it ends. In every state, a missing ledge or a wall on
 * the side of travel drops the enemy to idle or makes it re-pick a direction. Sprites advance
 * frame by frame from data's arrays, and the frame and timer reset on each state change.
 */
using UnityEngine;

public class Zombie : HumanoidEnemy
{
    /// <summary>
    /// Horizontal speed while charging.
    /// </summary>
    public float attackSpeed;
    /// <summary>
    /// Interval at which UpdateAttack re-runs CheckAttack to decide whether the charge continues.
    /// </summary>
    public float attackTime;

    private float _currentAttackTime;

    /// <summary>
    /// How long a charge continues after the player has left the attack box.
    /// </summary>
    public float searchTime;
    [SerializeField]
    private bool _searching;
    private float _currentSearchingTime;

    private void Start()
    {
        base.Start();
        // The attack reuses the movement sprites. Per-frame time is attAnimFirstTime split across
        // them, so 0.6 with 6 sprites gives 0.1 s.
        _totalFramesAttack = data.movementSprites.Length;
        _attackFirstFrameTime = data.attAnimFirstTime / _totalFramesAttack;

        InitIdle();
    }

    protected override void OnDie()
    {
        StatsManager.Instance.AddZombieKilled();
    }

    /// <summary>
    /// Returns true whenever a charge is started or kept going, even when InitAttack falls back to
    /// idle because the way is blocked. It has four outcomes: in the box it clears the search and
    /// aims a charge; out of the box while searching it re-aims the charge; out of the box
    /// mid-charge it starts searching; otherwise it returns false.
    /// </summary>
    protected override bool CheckAttack()
    {
        Vector3 distanceToPlayer = transform.position - _playerTransform.position;
        if (Mathf.Abs(distanceToPlayer.x) < data.attackHalfWidth && Mathf.Abs(distanceToPlayer.y) < data.attackHalfHeight)
        {
            _searching = false;
            InitAttack();
            return true;
        }
        else
        {
            if (_searching)
            {
                InitAttack();
                return true;
            }
            else if(_state == EnemyState.Attack)
            {
                if (!_searching)
                {
                    _searching = true;
                    _currentSearchingTime = 0f;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// _hit blocks idle and the end of a charge from starting movement.
    /// </summary>
    public void SetHit(bool value)
    {
        _hit = value;
    }

    protected override void InitAttack()
    {
        // The charge heads to the player's side. A ledge or wall on that side turns the sprite
        // toward the player but leaves the enemy idle.
        if (_playerTransform.position.x < transform.position.x)
        {
            if (!_groundedLeft || _leftSideCheck)
            {
                _spriteRenderer.flipX = true;
                InitIdle();
                return;
            }

            _rb.velocity = new Vector2(-attackSpeed, 0f);
            _spriteRenderer.flipX = true;
            _useRight = false;

        }
        else
        {
            if (!_groundedRight || _rightSideCheck)
            {
                _spriteRenderer.flipX = false;
                InitIdle ();
                return;
            }
            _rb.velocity = new Vector2(attackSpeed, 0f);
            _spriteRenderer.flipX = false;
            _useRight = true;
        }
        
        // Only the first entry into the attack state resets the sprite, the attack timer and the
        // animation. Repeated calls just re-aim the velocity.
        if (_state != EnemyState.Attack)
        {
            _state = EnemyState.Attack;
            _spriteRenderer.sprite = data.movementSprites[0];
            _currentAttackTime = 0f;

            _currentAnimationFrame = 0;
            _timeAnimation = 0f;
        }
    }

    protected override void UpdateAttack()
    {
        // Running out of ground or hitting a wall in the direction of travel ends the charge.
        if ((!_groundedLeft && _rb.velocity.x < 0f) ||
            (!_groundedRight && _rb.velocity.x > 0f))
        {
            EndAttack();
            InitIdle();
        }
        else if ((_rb.velocity.x > 0f && _rightSideCheck) ||
            (_rb.velocity.x < 0f && _leftSideCheck))
        {
            EndAttack();
            InitIdle();
        }

        // When the search period ends, the enemy switches to movement only if the player is still
        // outside the box on either axis.
        if (_searching)
        {
            _currentSearchingTime += Time.deltaTime;
            if(_currentSearchingTime > searchTime)
            {
                _searching = false;
                _currentSearchingTime = 0f;
                Vector3 distanceToPlayer = transform.position - _playerTransform.position;
                if (Mathf.Abs(distanceToPlayer.x) > data.attackHalfWidth || Mathf.Abs(distanceToPlayer.y) > data.attackHalfHeight)
                {
                    InitMovement();
                }
            }
        }

        //Animacion
        _timeAnimation += Time.deltaTime;
        if (_timeAnimation >= _attackFirstFrameTime)
        {
            _currentAnimationFrame++;

            if (_currentAnimationFrame >= _totalFramesAttack)
            {
                _currentAnimationFrame = 0;
            }

            _spriteRenderer.sprite = data.movementSprites[_currentAnimationFrame];
            _timeAnimation = 0f;
        }

        // A cheap re-check every tenth rendered frame keeps the aim and search state current
        // between attackTime checks.
        if (Time.frameCount % 10 == 0)
            CheckAttack();

        _currentAttackTime += Time.deltaTime;
        if (_currentAttackTime > attackTime)
        {
            _currentAttackTime = 0f;
            // With a positive idle time, a charge that ends goes to idle. Otherwise the enemy
            // faces the player and moves, unless it is hit.
            if (!CheckAttack())
            {
                if(_idleTime > 0)
                {
                    EndMovement();
                    InitIdle();
                }
                else
                {
                    LookAtPlayer();
                    if (!_hit)
                    {
                        InitMovement();
                    }
                }

            }
        }
    }

    protected override void EndAttack()
    {
    }

    protected override void InitMovement()
    {
        // Heads toward the player with probability goToPlayerPercentaje, so 0.7 means 70% toward
        // and 30% away. Because && binds tighter than ||, the first branch moves left.
        float beGoToPlayer = Random.Range(0f, 1f);
        _goingToPlayer = beGoToPlayer < data.goToPlayerPercentaje ? true : false;

        if (_goingToPlayer && _playerTransform.position.x < transform.position.x || !_goingToPlayer && _playerTransform.position.x > transform.position.x)
        {
            // When the chosen side is blocked, the enemy attacks if it can, otherwise it idles.
            if (!_groundedLeft || _leftSideCheck)
            {
                if (!CheckAttack())
                    InitIdle();
                return;
            }
            _rb.velocity = new Vector2(-_movementSpeed, 0f);
            _spriteRenderer.flipX = true;
            _useRight = false;
        }
        else
        {
            if (!_groundedRight || _rightSideCheck)
            {
                if (!CheckAttack())
                    InitIdle();

                return;
            }
            _rb.velocity = new Vector2(_movementSpeed, 0f);
            _spriteRenderer.flipX = false;
            _useRight = true;
        }

        if (_state != EnemyState.Move)
        {
            _state = EnemyState.Move;
            _spriteRenderer.sprite = data.movementSprites[0];
            _currentMovementTime = 0f;

            _currentAnimationFrame = 0;
            _timeAnimation = 0f;
        }
    }

    protected override void UpdateMovement()
    {
        
        // A missing ledge makes it re-roll the direction, while a wall makes it idle and stop this
        // update.
        if ((!_groundedLeft && _rb.velocity.x < 0f) ||
            (!_groundedRight && _rb.velocity.x > 0f))
        {

            EndMovement();
            InitMovement();
        }
        else if ((_rb.velocity.x > 0f && _rightSideCheck) ||
            (_rb.velocity.x < 0f && _leftSideCheck))
        {

            EndMovement();
            InitIdle();
            return;
        }

        //Animacion
        _timeAnimation += Time.deltaTime;
        if (_timeAnimation >= _movementFrameTime)
        {
            _currentAnimationFrame++;

            if (_currentAnimationFrame >= _totalFramesMovement)
            {
                _currentAnimationFrame = 0;
            }

            _spriteRenderer.sprite = data.movementSprites[_currentAnimationFrame];
            _timeAnimation = 0f;
            // CheckAttack runs on each frame change, so an attack can interrupt movement.
            if (CheckAttack())
                return;
        }

        _currentMovementTime += Time.deltaTime;
        if (_currentMovementTime > _movementTime)
        {
            _currentMovementTime = 0f;
            if (!CheckAttack())
            {
                // After _movementTime without an attack, there is an even chance to keep moving or
                // to idle.
                float decition = Random.Range(0f, 1f);
                if (decition < 0.5f)
                {
                    InitMovement();
                }
                else
                {
                    InitIdle();
                }
            }
        }
    }

    protected override void EndMovement()
    {
    }

    protected override void InitIdle()
    {
        // The guard keeps repeated calls from restarting the idle animation. Entering idle cancels
        // any search and stops the body.
        if (_state != EnemyState.Idle)
        {
            _searching = false;
            _state = EnemyState.Idle;
            _spriteRenderer.sprite = data.idleSprites[0];

            _currentAnimationFrame = 0;
            _timeAnimation = 0f;
            _rb.velocity = new Vector2(0f, 0f);
        }
    }

    protected override void UpdateIdle()
    {
        // This idle timer is reset only when it passes _idleTime, not when idle is entered.
        _currentIdleTime += Time.deltaTime;
      

        //Animacion
        _timeAnimation += Time.deltaTime;
        if (_timeAnimation >= _idleFrameTime)
        {
            _currentAnimationFrame++;

            if (_currentAnimationFrame >= _totalFramesIdle)
            {
                _currentAnimationFrame = 0;
            }

            _spriteRenderer.sprite = data.idleSprites[_currentAnimationFrame];
            _timeAnimation = 0f;
            if (CheckAttack())
                return;
        }


        if (_currentIdleTime >= _idleTime)
        {
            _currentIdleTime = 0f;
            // When idle time runs out, movement starts only if the enemy is not hit and no attack
            // begins.
            if (!_hit)
                if (!CheckAttack()) { 
                InitMovement(); }
        }
    }

    protected override void EndIdle()
    {
        
    }

}
