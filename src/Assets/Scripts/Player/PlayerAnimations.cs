/*
 * Drives the player's sprite by hand each frame: Update reads the player, sword, spell and push
 * state and picks one pose in a fixed priority order: idle, pushed, sword swing, spell cast, jump,
 * fall, run. Each timed pose has a flag that marks it as current; the first tick in a pose clears
 * the other flags and resets the frame index and timer, which all poses share. Sprite sets come
 * from one of two data assets chosen by the save data's isSir flag, and a frame lasts the pose's
 * total time divided by its frame count.
 */
using UnityEngine;

public class PlayerAnimations : MonoBehaviour
{
    [Header("Programmer variables")]
    public PlayerAnimationsData animationsDataSir;
    public PlayerAnimationsData animationsDataLady;
    /// <summary>
    /// Active sprite set, one of the two assets above; every sprite lookup in Update goes through
    /// it.
    /// </summary>
    PlayerAnimationsData animationsData;
    private SpriteRenderer _spriteRenderer;
    private PlayerManager _player;
    private SpellManager _spellManager;
    private InventoryManager _inventory;

    /// <summary>
    /// Time since the current frame was shown; shared by all poses and zeroed on every pose change.
    /// </summary>
    private float _timeAnimation;
    private int _totalFramesRun;
    private int _totalFramesAttack;
    private int _totalFramesCastFireball;
    private int _totalFramesCastSpells;
    private int _totalFramesIdle;
    private int _currentAnimationFrame;
    private float _oneCicleTimeRun;
    private float _oneCicleTimeAttack;
    private float _oneCicleTimeCast;
    private float _oneCicleTimeIdle;

    private bool _running;
    private bool _attacking;
    private bool _jumping;
    /// <summary>
    /// Also keeps the cast pose running after the spell manager stops casting, until its animation
    /// reaches the last frame.
    /// </summary>
    private bool _casting;
    private bool _idleing;

    [Header("Game designer variables")]
    public float runAnimationTime = 1f;
    public float idleAnimationTime = 1f;

    void Start()
    {
        //Bajamos algunos componentes y variables necesarias para la animacion
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _player = SemiSingleton<PlayerManager>.Instance;
        _spellManager = _player.GetComponent<SpellManager>();
        _inventory = SemiSingleton<InventoryManager>.Instance;

        if (Singleton<SaveManager>.Instance.saveData.isSir)
        {
            animationsData = animationsDataSir;
        }
        else
        {
            animationsData = animationsDataLady;
        }

        // Start needs the save data and the data assets ready; frame counts and durations below
        // are taken from the set chosen here.
        _spriteRenderer.sprite = animationsData.idleSprites[0];

        // Variables necesarias para balancear la animacion
        _totalFramesRun = animationsData.runSprites.Length;
        _totalFramesAttack = animationsData.attackSprites.Length;
        _totalFramesCastFireball = animationsData.castFireballSprites.Length;
        _totalFramesCastSpells = animationsData.castSpellSprites.Length;
        _totalFramesIdle = animationsData.idleSprites.Length;

        _timeAnimation = 0;
        _currentAnimationFrame = 0;

        _oneCicleTimeRun = runAnimationTime / _totalFramesRun;
        // With an attack speed of 0.3 and 6 attack sprites each frame lasts 0.05 s, so the whole
        // swing animation spans one attack.
        _oneCicleTimeAttack = _player.sword.GetAttackSpeed() / _totalFramesAttack;
        // Cast frames run for twice the spell's cast time in total; this is recomputed on each
        // cast entry because the equipped spell can change.
        _oneCicleTimeCast = (_inventory.equippedSpell.timeToCast * 2f) / _totalFramesCastFireball;
        _oneCicleTimeIdle = idleAnimationTime / _totalFramesIdle;

    }

    /// <summary>
    /// Re-picks the sprite set from the save data each time the object is enabled, before Update
    /// uses it.
    /// </summary>
    private void OnEnable()
    {
        if (Singleton<SaveManager>.Instance.saveData.isSir)
        {
            animationsData = animationsDataSir;
        }
        else
        {
            animationsData = animationsDataLady;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Outside the Game state the sprite stays frozen on whatever frame it last showed.
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }
        // Animacion del idle del personaje
        if (!_player.GetIsRunning() && !_player.sword.GetIsSwinging() && !_player.GetIsJumping() && !_spellManager.GetIsCasting() && !_casting && _player.GetRigidBody().velocity.y >= 0 && _player.GetChecks() && !_player.GetComponent<PushForce>().GetIsPushed())
        {
            // Reaching here needs no run, swing, jump or cast, a non-negative vertical velocity,
            // GetChecks() true and no push; the !_casting test keeps idle from cutting a cast
            // animation short. Coming from run, swing or jump restarts idle at frame 0.
            if (_running)
            {
                _running = false;
                _currentAnimationFrame = 0;
                _spriteRenderer.sprite = animationsData.idleSprites[_currentAnimationFrame];
            }
            if (_attacking)
            {
                _attacking = false;
                _currentAnimationFrame = 0;
                _spriteRenderer.sprite = animationsData.idleSprites[_currentAnimationFrame];
            }
            if (_jumping )
            {
                _jumping = false;
                _currentAnimationFrame = 0;
                _spriteRenderer.sprite = animationsData.idleSprites[_currentAnimationFrame];
            }

            // Idle loops: after the last frame the index wraps to 0.
            if (_currentAnimationFrame < _totalFramesIdle - 1)
            {
                _timeAnimation += Time.deltaTime;
                if (_timeAnimation >= _oneCicleTimeIdle)
                {
                    _currentAnimationFrame++;
                    _spriteRenderer.sprite = animationsData.idleSprites[_currentAnimationFrame];
                    _timeAnimation = 0;
                }
            }
            else
            {
                _currentAnimationFrame = 0;
                _spriteRenderer.sprite = animationsData.idleSprites[_currentAnimationFrame];
            }
        }

        else if (_player.GetComponent<PushForce>().GetIsPushed())
        {
            // A push shows a single still sprite and leaves the flags and frame index untouched.
            _spriteRenderer.sprite = animationsData.pushedSprite;
        }
        else if (_player.sword.GetIsSwinging())
        {
            // Entering the swing refreshes the frame count and per-frame time, so a changed attack
            // speed applies from the next swing.
            if (!_attacking)
            {
                _running = false;
                _attacking = true;
                _jumping = false;
                _casting = false;

                _timeAnimation = 0;
                _totalFramesAttack = animationsData.attackSprites.Length;
                _currentAnimationFrame = 0;

                _oneCicleTimeAttack = _player.sword.GetAttackSpeed() / _totalFramesAttack;

                _spriteRenderer.sprite = animationsData.attackSprites[_currentAnimationFrame];
            }

            if (_currentAnimationFrame < _totalFramesAttack - 1)
            {
                _timeAnimation += Time.deltaTime;
                if (_timeAnimation >= _oneCicleTimeAttack)
                {
                    // Catches up on long ticks: with 0.05 s frames, a 0.12 s tick moves two frames
                    // and carries 0.02 s over; the clamp keeps the index on the last frame, where
                    // the pose holds until the sword stops swinging.
                    while (_timeAnimation >= _oneCicleTimeAttack)
                    {
                        _currentAnimationFrame++;
                        _timeAnimation = _timeAnimation - _oneCicleTimeAttack;
                    }

                    if (_currentAnimationFrame > _totalFramesAttack- 1)
                        _currentAnimationFrame = _totalFramesAttack - 1;

                    _spriteRenderer.sprite = animationsData.attackSprites[_currentAnimationFrame];
                }
            }
        }
        else if (_spellManager.GetIsCasting() || _casting)
        {
            // Fireball and FireballArc use the fireball frames; every other spell type uses the
            // generic cast frames.
            if (_inventory.equippedSpell.type == PowerType.Fireball || _inventory.equippedSpell.type == PowerType.FireballArc)
            {
                if (!_casting)
                {
                    _attacking = false;
                    _running = false;
                    _jumping = false;
                    _casting = true;

                    _timeAnimation = 0;
                    _currentAnimationFrame = 0;

                    _oneCicleTimeCast = (_inventory.equippedSpell.timeToCast * 2f) / _totalFramesCastFireball;

                    _spriteRenderer.sprite = animationsData.castFireballSprites[_currentAnimationFrame];

                }

                if (_currentAnimationFrame < _totalFramesCastFireball - 1)
                {
                    _timeAnimation += Time.deltaTime;
                    if (_timeAnimation >= _oneCicleTimeCast)
                    {
                        _currentAnimationFrame++;
                        _spriteRenderer.sprite = animationsData.castFireballSprites[_currentAnimationFrame];
                        _timeAnimation = 0;
                    }
                }
                else
                {
                    // Clearing _casting on the last frame ends the pose once the spell manager
                    // also reports no cast; while it still casts, this branch re-enters and
                    // restarts from frame 0.
                    _casting = false;
                }
            }
            else
            {
                if (!_casting)
                {
                    _attacking = false;
                    _running = false;
                    _jumping = false;
                    _casting = true;

                    _timeAnimation = 0;
                    _currentAnimationFrame = 0;

                    _oneCicleTimeCast = (_inventory.equippedSpell.timeToCast * 2f) / _totalFramesCastSpells;

                    _spriteRenderer.sprite = animationsData.castSpellSprites[_currentAnimationFrame];

                }

                if (_currentAnimationFrame < _totalFramesCastSpells - 1)
                {
                    _timeAnimation += Time.deltaTime;
                    if (_timeAnimation >= _oneCicleTimeCast)
                    {
                        _currentAnimationFrame++;
                        _spriteRenderer.sprite = animationsData.castSpellSprites[_currentAnimationFrame];
                        _timeAnimation = 0;
                    }
                }
                else
                {
                    _casting = false;
                }
            }


        }
        else if (_player.GetIsJumping())
        {
            if (!_jumping)
            {
                _attacking = false;
                _casting = false;
                _running = false;
                _jumping = true;

                _timeAnimation = 0;
                _currentAnimationFrame = 0;

                _spriteRenderer.sprite = animationsData.jumpSprites[0];

            }
            // Three jump sprites by vertical speed: rising above 0 shows sprite 0, from 0 down to
            // just above -1 shows sprite 1, and -1 or faster falling shows sprite 2.
            if (_player.GetRigidBody().velocity.y > 0)
            {
                _spriteRenderer.sprite = animationsData.jumpSprites[0];
            }
            else if (_player.GetRigidBody().velocity.y <= 0 && _player.GetRigidBody().velocity.y > -1)
            {
                _spriteRenderer.sprite = animationsData.jumpSprites[1];
            }
            else
            {
                _spriteRenderer.sprite = animationsData.jumpSprites[2];
            }
        }
        else if (_player.GetRigidBody().velocity.y < 0 && !_player.GetChecks())
        {
            // Falling without a jump and with GetChecks() false reuses the last jump sprite; no
            // flag changes here.
            _spriteRenderer.sprite = animationsData.jumpSprites[2];
        }
        else if (_player.GetIsRunning())
        {
            // Run restarts from frame 0 when entered and then loops like idle, with
            // runAnimationTime as the full cycle.
            if (!_running)
            {
                _attacking = false;
                _jumping = false;
                _casting = false;
                _running = true;

                _timeAnimation = 0;
                _currentAnimationFrame = 0;

                _oneCicleTimeRun = runAnimationTime / _totalFramesRun;

                _spriteRenderer.sprite = animationsData.runSprites[_currentAnimationFrame];

            }
            if (_currentAnimationFrame < _totalFramesRun- 1)
            {
                _timeAnimation += Time.deltaTime;
                if (_timeAnimation >= _oneCicleTimeRun)
                {
                    _currentAnimationFrame++;
                    _spriteRenderer.sprite = animationsData.runSprites[_currentAnimationFrame];
                    _timeAnimation = 0;
                }
            }
            else
            {
                _currentAnimationFrame = 0;
                _spriteRenderer.sprite = animationsData.runSprites[_currentAnimationFrame];
            }
        }
    }

    //Pone al player en la pose de Idle
    public void SetPlayerToIddle()
    {
        // Sets the sprite only; the next Update in the Game state may replace it.
        _spriteRenderer.sprite = animationsData.idleSprites[0];
    }

    public void SetPlayerDead()
    {
        _spriteRenderer.sprite = animationsData.deadSprite;
    }
}
