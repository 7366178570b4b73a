/*
 * Drives the player character: Update turns keyboard and touch-control input into flags, and
 * FixedUpdate turns those flags into running, ground checks, dropping through walls and
 * variable-height jumps on the Rigidbody2D. The public stat methods track life, mana and gold for
 * the run. Start must run before the other methods, because it caches the components and
 * singletons they use and works out real resistance and speed from the stat levels. Damage passes
 * from ReceiveDamage to SubstractLife to Die, which either resurrects on a chance roll or zooms
 * the camera and opens the revive or end-game screen. The GameManager calls InitRun at each start
 * of play to reactivate and reset the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : SemiSingleton<PlayerManager>
{
    [Header("Game designer variables")]
    [Tooltip("Velocidad de movimiento mínima")]
    public float movementSpeedMin;
    [Tooltip("Velocidad de movimiento máxima")]
    public float movementSpeedMax;
    [Tooltip("Resistencia del jugador mínima")]
    public float resistanceMin;
    [Tooltip("Resistencia del jugador máxima")]
    public float resistanceMax=30f;
    [Tooltip("Altura del salto")]
    public float jumpHeight;
    [Tooltip("Velocidad que se anyade en vertical (hacia arriba) para saltar mas alto. POR CADA FRAME"), Range(0.1f, 1f)]
    public float bigJumpAdd;
    [Tooltip("Tiempo minimo que tiene que pasar para que se active el hold del salto"), Range(0f, 0.8f)]
    public float minTimeToBigJump;
    [Tooltip("Tiempo de invulnerabilidad en despues de revivir"), Range(0f, 6f)]
    public float timeRespawnGod=2f;
    /// <summary>
    /// When set, ReceiveDamage passes zero to SubstractLife, so no life is lost, but knockback,
    /// turning and Sangreal coins still happen.
    /// </summary>
    public bool inmortal=false;
    public EnumAudios stepsAudio;
    public EnumAudios receiveDamageAudio;
    public EnumAudios jumpAudio;

    [Header("Programer variables")]
    public bool inTutorial;
    /// <summary>
    /// Stats for the current run; Start fills it from the saved permanent stats, or replaces it
    /// with a fresh PlayerStats in the tutorial.
    /// </summary>
    public PlayerStats statsTemp;

    public Sword sword;
    public ParticleSystem ps_hitFloor;
    public ParticleSystem ps_Revive;
    public Stat resistanceStat;
    public Stat movementSpeedStat;
    public GoldEffect goldEffect;
    public LayerMask groundedMask;
    /// <summary>
    /// Offsets added to the local position for the two ground circles, each of radius
    /// groundCheckRadius, tested against groundedMask.
    /// </summary>
    public Vector3 groundCheckLeft;
    public Vector3 groundCheckRight;
    public float groundCheckRadius;
    public MovementControl movementControl;
    public ActionControl actionControl;

    private Rigidbody2D _rb;
    private PushForce _pushForce;
    private SpriteRenderer _spriteRender;
    private BoxCollider2D _collider;
    private SaveManager _saveManager;
    private CameraController cameraController;
    private AudioPoolManager _audioPool;
    private InvulnerableAnimation _invulnerable;
    /// <summary>
    /// 1 for right and -1 for left; ResetVariables leaves it at 0, so the first move always counts
    /// as a change and flips the sprite.
    /// </summary>
    private int _direction;
    private bool _holdingJump;
    private float _timerHoldJump;
    private int _actualLife;
    private int _actualMana;
    private int _nGold;
    private bool _isRunning;
    private bool _isJumping;
    private bool _isGrounded;
    private bool _groundedLeft;
    private bool _groundedRight;
    private bool _dead;
    private bool _keySpace;
    /// <summary>
    /// True once the jump input has been released; a jump uses it up, so holding the input through
    /// a landing does not jump again.
    /// </summary>
    private bool _keySpaceRelease;
    private bool _keyA;
    private bool _keyD;
    private bool _keyS;
    /// <summary>
    /// True when the current jump press came from the keyboard rather than the action control;
    /// Update uses it to choose how the release is detected.
    /// </summary>
    private bool _onPC;
    public LayerMask maskWithPlayer;
    public LayerMask maskWithoutPlayer;
    /// <summary>
    /// Drop-through wall colliders whose collision with the player is being ignored; they are
    /// restored and removed on the next landing.
    /// </summary>
    private List<Collider2D> contacts;
   

    //STATS
    private float realResistance;
    /// <summary>
    /// Both are derived once in Start from the stat levels; realResistance is kept as a fraction
    /// (percent divided by 100).
    /// </summary>
    private float realMovementSpeed;


    #region UNITY
    private void Start()
    {
        // Registers InitRun so that every start of play reactivates and resets the player;
        // OnDestroy removes it again.
        Singleton<GameManager>.Instance.AddOnGameFunction(new ListenerFunction(InitRun));
        _rb = this.GetComponent<Rigidbody2D>();
        _pushForce = this.GetComponent<PushForce>();
        _spriteRender = this.GetComponent<SpriteRenderer>();
        _invulnerable = this.GetComponent<InvulnerableAnimation>();
        _collider = this.GetComponent<BoxCollider2D>();
        contacts = new List<Collider2D>();
        _saveManager = Singleton<SaveManager>.Instance;
        cameraController = Camera.main.GetComponent<CameraController>();
        _audioPool = Singleton<AudioPoolManager>.Instance;

        //Si estamos en la tutorial, cargamos unas stats fijas
        //Si no, cargamos decuelta de datosPermanentes
        if (inTutorial)
        {
            resistanceStat.Start();
            movementSpeedStat.Start();
            LoadTutorialStats();
        }
        else
        {
            DropPermanentStatsToTemporary();
        }

        // Must follow the GetComponent calls above, because it uses _rb and, through
        // ChangeDirection, the sword.
        ResetVariables();

        //2ª Vez que juegas, desactivamos el player para que siga el path de niveles
        if (_saveManager.saveData.HasPlayTutorial)
        {
            // This only disables the object: the stat calculation below still runs, and InitRun
            // reactivates the object when play starts.
            gameObject.SetActive(false);
        }

        //Calculamos la resistencia real que hay. Depende de las estadísticas de Resistencia
        float lvl = resistanceStat.GetActualLevel();
        // Linear interpolation over the stat's levels, then scaled to a fraction: with min 0, max
        // 30, 10 levels and level 5, the gain per level is 3, resistance is 15 and realResistance
        // is 0.15.
        float gainPerLevel = ((resistanceMax - resistanceMin) / resistanceStat.maxLevels);
        realResistance = resistanceMin + (lvl * gainPerLevel);
        realResistance = realResistance / 100;

        //Calculamos la velocidad de movimiento real que hay
        lvl = movementSpeedStat.GetActualLevel();
        gainPerLevel = ((movementSpeedMax - movementSpeedMin) / movementSpeedStat.maxLevels);
        // Same interpolation without the scaling: min 4, max 8, 4 levels and level 2 give a speed
        // of 6.
        realMovementSpeed = movementSpeedMin + (lvl * gainPerLevel);
    }

    public void OnDestroy()
    {
        Singleton<GameManager>.Instance.RemoveOnGameFunction(new ListenerFunction(InitRun));
    }

    /// <summary>
    /// Clears leftover input and jump state and the hits the sword has recorded, so a new run
    /// starts clean.
    /// </summary>
    private void InitRun()
    {
        this.gameObject.SetActive(true);
        ResetVariables();
        sword.CleanHits();
    }

    private void ResetVariables()
    {
        // Faces right first, then sets _direction to 0 so the next ChangeDirection of either sign
        // is seen as a change and applies its flip.
        ChangeDirection(1);
        _direction = 0;
        _timerHoldJump = 0;
        _isJumping = _isRunning = _holdingJump = _dead = false;
        _isGrounded = _groundedLeft = _groundedRight = true;
        // Starts as released, so the first jump press is accepted.
        _keySpaceRelease = true;
        _rb.simulated = true;
        _keyA = _keyD = _keyS = _keySpace = false;
    }

    /// <summary>
    /// Refills life and mana from statsTemp and grants timeRespawnGod seconds of invulnerability;
    /// Die uses it for the chance resurrection.
    /// </summary>
    public void ResetLife()
    {
        _actualMana = statsTemp.maxMana;
        _actualLife = statsTemp.maxLife;
        _dead=false;
        _invulnerable.MakeInvulnerable(timeRespawnGod);
        if(ps_Revive!=null)
            ps_Revive.Play();
    }

    //Todas las stats permanentes, las copiamos a las stats temporales de la partida
    private void DropPermanentStatsToTemporary()
    {
        // Copies field by field, so a field added to the stats needs a line here too; at the end,
        // life and mana are filled to the new maxima.
        statsTemp.level = _saveManager.saveData.statsPermanents.level;
        statsTemp.maxLife = _saveManager.saveData.statsPermanents.maxLife;
        statsTemp.maxMana = _saveManager.saveData.statsPermanents.maxMana;
        statsTemp.movementSpeed = _saveManager.saveData.statsPermanents.movementSpeed;
        statsTemp.resistance = _saveManager.saveData.statsPermanents.resistance;

        statsTemp.spellPower = _saveManager.saveData.statsPermanents.spellPower;
        statsTemp.criticalDamage = _saveManager.saveData.statsPermanents.criticalDamage;
        statsTemp.criticalChance = _saveManager.saveData.statsPermanents.criticalChance;
        statsTemp.attackSpeed = _saveManager.saveData.statsPermanents.attackSpeed;
        statsTemp.attackDamage = _saveManager.saveData.statsPermanents.attackDamage;

        statsTemp.goldEarnings = _saveManager.saveData.statsPermanents.goldEarnings;
        statsTemp.potionsUpgrade = _saveManager.saveData.statsPermanents.potionsUpgrade;
        statsTemp.invulnerabilityTime = _saveManager.saveData.statsPermanents.invulnerabilityTime;
        statsTemp.manaCost = _saveManager.saveData.statsPermanents.manaCost;
        statsTemp.entryCost = _saveManager.saveData.statsPermanents.entryCost;
        statsTemp.resurrectionChance = _saveManager.saveData.statsPermanents.resurrectionChance;
        statsTemp.dropChance = _saveManager.saveData.statsPermanents.dropChance;

        _actualMana = statsTemp.maxMana;
        _actualLife = statsTemp.maxLife;
    }

    //Cargamos unas stats ultra definidas para la tutorial. Ya que al tocar stats en 
    //el juego real, afecta al tutorial y por tanto a su balance
    private void LoadTutorialStats()
    {
        // Every field not set below keeps its PlayerStats default, including maxLife and maxMana,
        // which are used to fill life and mana.
        statsTemp = new PlayerStats();
        statsTemp.spellPower = 5;
        statsTemp.attackDamage = 200;
        statsTemp.manaCost = 0;
        _actualMana = statsTemp.maxMana;
        _actualLife = statsTemp.maxLife;
    }


    private void FixedUpdate()
    {
        // Runs only while the GameManager reports State.Game; Die switches the state to EndGame,
        // which stops this.
        if(Singleton<GameManager>.Instance.GetState() != State.Game)
            return;

        //Si no estoy siendo empujado (aplastado) por un enemigo,
        //me puedo mover.
        if (!_pushForce.GetIsPushed())
        {
            // The A key is checked before D, so holding both moves left; with no direction,
            // horizontal velocity is zeroed and vertical motion is kept.
            if (_keyA || movementControl.actualDirection==Direction.Left)
            {
                ChangeDirection(-1);
                Run();
            }
            else if (_keyD || movementControl.actualDirection == Direction.Right)
            {
                ChangeDirection(1);
                Run();
            }
            else
            {
                _isRunning = false;
                _rb.velocity = new Vector2(0, _rb.velocity.y);
               _audioPool.StopAudio(stepsAudio);
            }
        }

        //Miramos si estoy sobre el suelo, usando 2 checkPointes situados bajo los pies del personaje
        _groundedRight =  Physics2D.OverlapCircle(transform.localPosition + groundCheckRight, groundCheckRadius, groundedMask);

        //Si en el check de la derecha no hay suelo, miramos el de la izquierda
        if(!_groundedRight)
            _groundedLeft = Physics2D.OverlapCircle(transform.localPosition + groundCheckLeft, groundCheckRadius, groundedMask);

        // The left circle is tested only when the right one misses, so _groundedLeft may keep an
        // old value, but the OR is still correct on every step.
        if (_groundedRight||_groundedLeft)
        {
            // A landing is registered only on the step where the player goes from airborne to
            // grounded while not rising, so touching ground on the way up does not cancel a jump.
            if (_rb.velocity.y <= 0 && !_isGrounded)
            {
                _isJumping = false;
                _isGrounded = true;
                _timerHoldJump = 0;
                _holdingJump = false;
                ps_hitFloor.Play();

                if (_pushForce.GetIsPushed())
                {
                    _pushForce.ReachedGround();
                }

                if (contacts.Count > 0)
                {
                    // Walks backwards so RemoveAt does not shift entries not yet visited; each
                    // drop-through wall collides with the player again after landing.
                    for (int i = contacts.Count - 1; i >= 0; i--)
                    {
                        Physics2D.IgnoreCollision(contacts[i], _collider, false);
                        contacts.RemoveAt(i);
                    }
                }
            }
            //Detectamos paredes atravesables (SPIKES)
            if (_keyS || TouchScreen.Instance.IsSwipingDown() || actionControl.actualAction == Action.Down || movementControl.actualDirection == Direction.Bottom)
            {
                // On down input while grounded, up to three current contacts are read, and those
                // on the ParedAtravesable layer stop colliding with the player so it falls through
                // them.
                Collider2D[] cols = new Collider2D[3];
                int contactCount = _collider.GetContacts(cols);
                for (int i = 0; i < contactCount; i++)
                {
                    if(cols[i].gameObject.layer==LayerMask.NameToLayer("ParedAtravesable"))
                    {
                        contacts.Add(cols[i]);
                        Physics2D.IgnoreCollision(cols[i], _collider);
                    }        
                }
            }
        }
        else
        {
            _isGrounded = false;
        }

        //Si no estoy siendo empujado (aplastado) por un enemigo,
        //y no me estoy moviendo me puedo mover.
        if (!_pushForce.GetIsPushed())
        {
            
            // A jump needs no jump in progress and the input held after a release; Jump itself
            // also requires the player to be grounded.
            if (!_isJumping && _keySpace && _keySpaceRelease)
            {
                _holdingJump = true;
                Jump();
            }

            if (_isJumping && _holdingJump)
            {
                if (_rb.velocity.y > 0)
                {
                    // The hold timer advances only while rising: with fixedDeltaTime 0.02 and
                    // minTimeToBigJump 0.2, the extra lift starts after about ten steps and lasts
                    // until release or the top of the jump.
                    _timerHoldJump += Time.fixedDeltaTime;
                    if (_timerHoldJump > minTimeToBigJump)
                    {
                        _rb.velocity = new Vector2(_rb.velocity.x, _rb.velocity.y + bigJumpAdd);
                    }

                }

            }
        }
    }

    private void Update()
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
            return;

        // Touch (action Up) and the Space key both set the jump flag; _onPC is true only for a
        // press made while the action is None, that is, from the keyboard.
        if (Input.GetKeyDown(KeyCode.Space) || actionControl.actualAction==Action.Up)
        {
            _keySpace = true;
            if(actionControl.actualAction==Action.None)
                _onPC=true;
            else
                _onPC=false;
        }
        else if (Input.GetKeyUp(KeyCode.Space) || (!_onPC && actionControl.actualAction==Action.None))
        {
            // A keyboard press ends on Space key-up, a touch press when the action returns to
            // None; either way the boost stops at once and _keySpaceRelease allows the next jump.
            _keySpace = false;
            _holdingJump = false;
            _timerHoldJump = 0;
            _onPC=false;
            _keySpaceRelease=true;
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            _keyA = true;
        }
        else if (Input.GetKeyUp(KeyCode.A))
        {
            _keyA = false;
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            _keyD = true;
        }
        else if (Input.GetKeyUp(KeyCode.D))
        {
            _keyD = false;
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            _keyS = true;
        }
        else if (Input.GetKeyUp(KeyCode.S))
        {
            _keyS = false;
        }

        if(Input.GetKeyDown(KeyCode.V))
        {
            // The V key deals 25 direct damage through SubstractLife, skipping the resistance
            // reduction in ReceiveDamage.
            SubstractLife(25);
        }
    }
    #endregion

    #region PLAYER MOVEMENT

    /// <summary>
    /// Sets vertical velocity to jumpHeight, so it works as a launch speed rather than a height in
    /// units; the steps sound is swapped for the jump sound.
    /// </summary>
    private void Jump()
    {
        if (_isGrounded && _keySpaceRelease)
        {
            _audioPool.StopAudio(stepsAudio);
            _audioPool.PlayAudio(jumpAudio);
            _isJumping = true;
            _keySpaceRelease = false;
            _rb.velocity = new Vector2(_rb.velocity.x, jumpHeight);
        }
    }

    private void Run()
    {
        _isRunning = true;
        // Velocity is overwritten, so horizontal speed is exactly realMovementSpeed in the facing
        // direction; the steps sound plays only while not jumping.
        _rb.velocity = new Vector2(realMovementSpeed * _direction, _rb.velocity.y);
        if(!_isJumping)
            _audioPool.PlayAudio(stepsAudio);
    }

    private void ChangeDirection(int newDirection)
    {
        // Acts only on a real change; during a sword swing, the flip is handed to the sword to
        // apply when the swing ends.
        if (_direction != newDirection)
        {
            _direction = newDirection;
            if (!sword.GetIsSwinging())
            {
                FlipSprite(_direction);
            }
            else
            {
                sword.SetDirectionWhenEnded(_direction);
            }
        }
    }

    public void FlipSprite(int newDirection)
    {
        // Uses the current _direction: 1 shows the sprite unflipped, any other value flipped, and
        // the sword is turned to match.
        if (_direction == 1)
        {
            _spriteRender.flipX = false;
        }
        else
        {
            _spriteRender.flipX = true;
        }

        sword.ChangeDirection(_direction);
    }
    #endregion

    #region STATS MANAGEMENT
    public void ReceiveDamage(int damage, int direction)
    {
        // Respawn invulnerability from InvulnerableAnimation blocks the whole hit, knockback
        // included.
        if (_invulnerable.GetIsInvulnerable())
            return;

        // Resistance removes a rounded-up share: with realResistance 0.15, a 20-damage hit loses 3
        // and a 10-damage hit loses 2 (the ceiling of 1.5).
        damage -= Mathf.CeilToInt(damage * realResistance);

        bool died;
        if(inmortal)
            died = SubstractLife(0);
        else
            died = SubstractLife(damage);
        if (!died)
        {
            // Only a player who survives is pushed in the hit direction and turned to face the
            // opposite way.
            _pushForce.Push(direction, 1);

            ChangeDirection(-direction);

            //Si tenemos la talent de sangreal, soltamos monedas
            if(SemiSingleton<InventoryManager>.Instance.GetSangrealActive())
            {
                Talent_Sangreal sangreal=SemiSingleton<InventoryManager>.Instance.GetSangreal();

                // The coin count grows linearly between the talent's damage bounds: bounds 10 and
                // 50 with 1 to 5 coins give 0.1 coins per damage point, so 25 damage drops 1 +
                // ceil(1.5) = 3 coins.
                int numCoins=sangreal.minCoinsToSpawn;
                if(damage<=sangreal.minDamageToSpawn)
                    numCoins=sangreal.minCoinsToSpawn;
                else if(damage>=sangreal.maxDamageToSpawn)
                    numCoins=sangreal.maxCoinsToSpawn;
                else
                {
                    float coinsPerDamage = sangreal.maxCoinsToSpawn-sangreal.minCoinsToSpawn;
                    coinsPerDamage = coinsPerDamage/(sangreal.maxDamageToSpawn-sangreal.minDamageToSpawn);
                    numCoins= sangreal.minCoinsToSpawn + Mathf.CeilToInt((damage-sangreal.minDamageToSpawn)*coinsPerDamage);
                }

                Vector3 point = new Vector3(transform.position.x, transform.position.y+SemiSingleton<InventoryManager>.Instance.GetSangreal().heightToSpawn, 0);

                SemiSingleton<DropCollectablesManager>.Instance.DropGold(numCoins, 0,point);
            }

            _audioPool.PlayAudio(receiveDamageAudio);
        }


    }

    /// <summary>
    /// Ignores zero or negative amounts; each gain notifies listeners, shows the gold effect if one
    /// is assigned and counts towards gold missions.
    /// </summary>
    public void AddGold(int add)
    {
        if (add > 0)
        {
            _nGold += add;
            Singleton<EventManager>.Instance.OnGoldChanged();

            if (goldEffect != null)
            {
                goldEffect.gameObject.SetActive(true);
                goldEffect.StartEffect(add);
            }
            Singleton<MissionManager>.Instance.AddToMission(MissionType.GetGold, MissionInfo.None, add);
        }
    }

    /// <summary>
    /// Ignores non-positive amounts; unlike AddGold, it shows no effect and adds nothing to
    /// missions.
    /// </summary>
    public void SubstractGold(int subs)
    {
        if (subs > 0)
        {
            _nGold -= subs;
            Singleton<EventManager>.Instance.OnGoldChanged();
        }
    }

    /// <summary>
    /// Sets the count directly without raising OnGoldChanged.
    /// </summary>
    public void SetGold(int gold)
    {
        _nGold = gold;
    }

    /// <summary>
    /// Does nothing and returns false in god mode, in the tutorial, for a non-positive amount, or
    /// when life is already 0. Otherwise it shows a damage popup, lowers life and, at 0 or below,
    /// clamps and calls Die (life 30, hit 40: life 0, returns true), or else shakes the camera if
    /// shake is set; stats listeners are told either way.
    /// </summary>
    public bool SubstractLife(int substract, bool shake=true)
    {
        if (_pushForce.GetIsInGodMode()==false && inTutorial == false && substract > 0 && _actualLife>0)
        {
            bool died = false;
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.DAMAGE_EFFECT, transform.position, substract);
            _actualLife -= substract;
            if (_actualLife <= 0)
            {
                _actualLife = 0;
                Die();
                died = true;
            }
            else
            {
                if (shake)
                {
                    if (cameraController!=null)
                        cameraController.Shake(0.3f, 0.1f);
                }
            }

            Singleton<EventManager>.Instance.OnStatsChanged();

            return died;
        }
        return false;
    }

    /// <summary>
    /// Caps life at statsTemp.maxLife, but the heal popup still shows the full amount requested.
    /// </summary>
    public void AddLife(int add)
    {
        if (_actualLife + add > statsTemp.maxLife)
        {
            _actualLife = statsTemp.maxLife;
        }
        else
        {
            _actualLife += add;
        }

        SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.HEAL_EFFECT, transform.position, add);
        Singleton<EventManager>.Instance.OnStatsChanged();
    }

    /// <summary>
    /// Sets life with no clamping and no stats event; SetMana works the same way.
    /// </summary>
    public void SetLife(int life)
    {
        _actualLife = life;
    }

    /// <summary>
    /// Switches the game to EndGame and plays the death animation before the outcome is decided.
    /// </summary>
    private void Die()
    {
        _dead = true;
        _audioPool.StopAudio(stepsAudio);
        Singleton<GameManager>.Instance.SetState(State.EndGame);
        GetComponent<PlayerAnimations>().SetPlayerDead();
       
       if(statsTemp.resurrectionChance>0)
       {
            // Random.value lies between 0 and 1, so a resurrectionChance of 0.25 revives about a
            // quarter of deaths; a revive refills life and mana and asks the GameManager to resume
            // play.
            float random = Random.value;

            if(random<=statsTemp.resurrectionChance)
            {
                ResetLife();
                Singleton<GameManager>.Instance.InvokeOnGame();
                _dead=false;
            }
            else
            {
                // The zoom takes EndDieAnimation as its callback; a player who has already used
                // the revive gets the end screen and the run is saved, otherwise the revive offer
                // opens.
                cameraController.GetComponent<CameraZoom>().Zoom(EndDieAnimation);
                if(SemiSingleton<GamePlayManager>.Instance.GetHasUsedRevive())
                {
                    SemiSingleton<InGameUI>.Instance.OpenEndGame();
                    SemiSingleton<GamePlayManager>.Instance.SaveRun();
                }
                else
                {
                    SemiSingleton<InGameUI>.Instance.OpenRevive();
                }
            }
       }
       else
       {
             // Without a resurrection chance, the outcome is the same as a failed roll.
             if(SemiSingleton<GamePlayManager>.Instance.GetHasUsedRevive())
            {
                cameraController.GetComponent<CameraZoom>().Zoom(EndDieAnimation);
                SemiSingleton<InGameUI>.Instance.OpenEndGame();
                SemiSingleton<GamePlayManager>.Instance.SaveRun();
            }
            else
            {
                cameraController.GetComponent<CameraZoom>().Zoom(EndDieAnimation); 
                SemiSingleton<InGameUI>.Instance.OpenRevive();
            }
       }
    }

    /// <summary>
    /// Runs after the death zoom; turning off simulation stops the body from moving or colliding
    /// before the end-game event is raised.
    /// </summary>
    private void EndDieAnimation()
    {
        _rb.velocity = new Vector2(0, 0);
        _rb.simulated = false;
        Singleton<GameManager>.Instance.InvokeOnEndGame();
    }

    /// <summary>
    /// Freezes the player at the end of a boss level and hides the sword after clearing its hits.
    /// </summary>
    public void LevelBossCompleted()
    {
        _audioPool.StopAudio(stepsAudio);
        _rb.velocity = new Vector2(0, 0);
        _rb.simulated = false;
        sword.CleanHits();
        sword.gameObject.SetActive(false);
    }
    #endregion

    #region MANA MANAGEMENT

    /// <summary>
    /// Clamps at 0, so spending more than is left just empties the mana.
    /// </summary>
    public void SubstractMana(int substract)
    {
        _actualMana -= substract;
        if(_actualMana<0)
            _actualMana = 0;
        Singleton<EventManager>.Instance.OnStatsChanged();
    }

    public void AddMana(int add)
    {
        if (_actualMana + add > statsTemp.maxMana)
        {
            _actualMana = statsTemp.maxMana;
        }
        else
        {
            _actualMana += add;
        }
        Singleton<EventManager>.Instance.OnStatsChanged();
    }

    public void SetMana(int mana)
    {
        _actualMana = mana;
    }
    #endregion

    public int GetDirection()
    {
        return _direction;
    }

    public int GetLife()
    {
        return _actualLife;
    }

    public int GetMana()
    {
        return _actualMana;
    }

    /// <summary>
    /// Reports the PushForce god mode, which SubstractLife checks, not the respawn invulnerability
    /// that ReceiveDamage checks.
    /// </summary>
    public bool GetIsInvulnerable()
    {
        return _pushForce.GetIsInGodMode();
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public bool GetIsRunning()
    {
        return _isRunning;
    }

    public int GetNGold()
    {
        return _nGold;
    }

    public bool GetIsJumping()
    {
        return _isJumping;
    }

    public bool GetIsGrounded()
    {
        return _isGrounded;
    }

    /// <summary>
    /// True when either foot circle found ground in the last FixedUpdate, independent of the
    /// landing logic that sets _isGrounded.
    /// </summary>
    public bool GetChecks()
    {
        return _groundedLeft || _groundedRight;
    }

    public Rigidbody2D GetRigidBody()
    {
        return _rb;
    }

    public bool GetIsDead()
    {
        return _dead;
    }

    /// <summary>
    /// Zeroes both velocity components and forces the idle animation; _isRunning is left as it is.
    /// </summary>
    public void StopRunning()
    {
        _rb.velocity = new Vector2(0, 0);
        this.GetComponent<PlayerAnimations>().SetPlayerToIddle();
    }
}
