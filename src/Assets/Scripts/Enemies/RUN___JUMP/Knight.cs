/*
 * A melee HumanoidEnemy whose hit is delivered through its sword trigger. The sword flips whenever
 * the knight turns toward the player. Unlike the base, it checks its attack box on every idle
 * frame and on every walk animation step, so it strikes as soon as the player is in reach. On
 * death it adds to a kill counter chosen from its item ID.
 */
using UnityEngine;

public class Knight : HumanoidEnemy
{
    #region Attacks

    protected override void Attack()
    {
        swordTrigger.Hit();
    }

    #endregion Attacks

    #region Override
    protected override void OnDie()
    {
        // The SPEARMAN check comes first, so an ID containing both SPEARMAN and KNIGHT counts only
        // as a spearman. An ID containing neither adds to no counter.
        if (itemData.objID.Contains("SPEARMAN"))
        {
            SemiSingleton<StatsManager>.Instance.AddSpearmanKilled();
            return;
        }
        
        if (itemData.objID.Contains("KNIGHT"))
        {
            // Knight IDs that also contain RETARD go to that separate counter.
            if (itemData.objID.Contains("RETARD"))
            {
                SemiSingleton<StatsManager>.Instance.AddRetardKnightKilled();
            }
            else
            {
                SemiSingleton<StatsManager>.Instance.AddKnightKilled();
            }
            return;
        }
    }


    /// <summary>
    /// This turns to face the player before striking. Unlike the base, it leaves _attackPhase
    /// unchanged and relies on EndAttack having set it back to Prepare.
    /// </summary>
    protected override void InitAttack()
    {
        if (_state != EnemyState.Attack)
        {
            LookAtPlayer();
            _state = EnemyState.Attack;
            _rb.velocity = new Vector2(0, 0);
            _spriteRenderer.sprite = data.attackSprites[0];
            _currentAnimationFrame = 0;
            _timeAnimation = 0;
        }
    }
    #endregion Override

    #region Update
    /// <summary>
    /// Keeps the sword trigger on the side the knight faces.
    /// </summary>
    protected override void LookAtPlayer()
    {
        base.LookAtPlayer();
        swordTrigger.FlipSword();
    }
    protected override void UpdateIdle()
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
        // Runs after any move decision in this frame, so a player in range switches the state to
        // Attack even if InitMovement just started a walk.
        CheckAttack();
    }

    protected override void UpdateMovement()
    {
        if ((!_groundedLeft && _rb.velocity.x < 0) || (!_groundedRight && _rb.velocity.x > 0))
        {
            EndMovement();
            InitIdle();
            return;
        }
        else if ((_rb.velocity.x > 0f && _rightSideCheck) || (_rb.velocity.x < 0f && _leftSideCheck))
        {
            EndMovement();
            InitIdle();
            return;
        }

        _timeAnimation += Time.deltaTime;

        if (_timeAnimation >= _movementFrameTime)
        {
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

            // The attack box is checked on each walk frame change. When an attack starts, the move
            // timer is skipped for this frame.
            if (CheckAttack())
            {
                return;
            }
        }

        _currentMovementTime += Time.deltaTime;
        if (_currentMovementTime > _movementTime)
        {
            _currentMovementTime = 0;
            if (!CheckAttack())
            {
                if (_idleTime > 0)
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
        #endregion Update
    }
