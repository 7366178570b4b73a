using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swing state machine: a swing lasts the attack speed, and the hit fires once when the activation
/// share has passed.
/// </summary>
public class Sword : MonoBehaviour
{
    [Header("Percentages")]
    [Range(0, 100)] public float activatePercentaje = 50;
    [Range(0, 100)] public float atackPercentaje = 10;


    [Header("Programer variables")]
    private PlayerManager _player;
    private BoxCollider2D _collider;
    private CameraController _cameraController;
    public EnumAudios audioSwing;
    public EnumAudios audioHit;
    public Stat attackSpeedStat;

    private Vector3 _localPositionRight;
    private Vector3 _localPositionRLeft;

    private bool _isSwinging;
    private bool _isAttacking;
    private float _timerSwing;
    private float _timerAttack;
    private float _timeAttack;
    private float _timeToActivate;
    private int _directionWhenEnded;

    private int _directionSwordHit;

    private List<Activable> posibleHits = new List<Activable>();

    private int _enemiesLayer;

    private bool _keyK;

    private float _realAttackSpeed;

    public Vector3 posPS_hit;
    public Vector3 posPS_destroy;

    [Header("Game designer variables")]
    public float attackSpeedMin = 0.5f;
    public float attackSpeedMax = 1.0f;
    #region Unity methods
    private void Awake()
    {
        _localPositionRight = transform.localPosition;
        // The local position captured in Awake is taken as the right-facing one; left mirrors its
        // x.
        _localPositionRLeft = new Vector3(-_localPositionRight.x, _localPositionRight.y, _localPositionRight.z);
    }
    private void Start()
    {
        _player = SemiSingleton<PlayerManager>.Instance;
        _collider = GetComponent<BoxCollider2D>();

        _timerSwing = _timerAttack = 0.0f;
        _isSwinging = _isAttacking = false;

        _enemiesLayer = LayerMask.NameToLayer("Enemigos");

        _cameraController = Camera.main.GetComponent<CameraController>();

        if (_player.inTutorial)
            attackSpeedStat.Start();

        float actualLevel = attackSpeedStat.GetActualLevel();
        // Example: min 0.5, max 1.0 and 5 levels give 0.1 per level, so level 0 swings in 1.0 s
        // and level 5 in 0.5 s. At 1.0 s the hit lands at 0.5 s (50%) and the attack window is 0.1
        // s (10%).
        float speedPerLevel = (attackSpeedMax - attackSpeedMin) / attackSpeedStat.maxLevels;

        _realAttackSpeed = attackSpeedMax - (actualLevel * speedPerLevel);
        _timeAttack = _realAttackSpeed * (atackPercentaje / 100.0f);
        _timeToActivate = _realAttackSpeed * (activatePercentaje / 100.0f);
    }

    private void Update()
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
            return;

        if (_isSwinging)
        {
            _timerSwing += Time.deltaTime;

            if (_timerSwing >= _realAttackSpeed)
                Reset();
            else if(_timerSwing >= _timeToActivate)
            {
                if(!_isAttacking)
                    Attack();
            }
        } 
        else if (_isAttacking)
        {
            _timerAttack += Time.deltaTime;

            if (_timerAttack >= _timeAttack)
                _isAttacking = false;
        } 
        else if (Input.GetKeyDown(KeyCode.K) || _player.actionControl.actualAction == Action.Left)
        {
            _player.actionControl.CheckToReset();
            Swing();
        }

    }

    /// <summary>
    /// Cuando la espada impacta en el colider busca si hay algun collider hit con el que impactar y si es asi,
    /// le aplica el efecto.
    /// </summary>
    private void Hit()
    {
        bool shouldRemove = false;

        // Counted once per hit, even if every entry turns out dead.
        if(posibleHits.Count > 0)
        {
            SemiSingleton<StatsManager>.Instance.AddSuccessfulSlash();
        }

        // i-- after a removal keeps the next element at the same index.
        for (int i = 0; i >= 0 && i < posibleHits.Count; i++)
        {
            if (posibleHits[i].isDeath)
                shouldRemove = true;
            else
            {
                float randomVal = UnityEngine.Random.value;
                int amout;
                bool critical = false;

                if (randomVal <= _player.statsTemp.criticalChance)
                {
                    // Example: damage 10 with multiplier 1.25 gives 12.5 -> 13.
                    amout = Mathf.CeilToInt(_player.statsTemp.attackDamage * _player.statsTemp.criticalDamage);
                    critical = true;
                    SemiSingleton<StatsManager>.Instance.UpdateMaxCritical(amout);
                }
                else
                    amout = _player.statsTemp.attackDamage;

                shouldRemove = posibleHits[i].CollidedWithSword(amout, _directionSwordHit, critical);

                AudioPoolManager.Instance.PlayAudio(audioHit);
                // The call above can leave the list empty; indexing it afterwards would throw.
                if (posibleHits.Count == 0)
                    break;

                if (posibleHits[i].gameObject.layer == _enemiesLayer)
                {
                    if (SemiSingleton<InventoryManager>.Instance.GetVampirismActive())
                    {
                        // Rounded up, so maxLife 100 at 0.025 gives 3. Applies to each enemy hit,
                        // not once per swing.
                        int addLife = Mathf.CeilToInt(_player.statsTemp.maxLife * SemiSingleton<InventoryManager>.Instance.GetVampirism().lifeRecoveryPercOnHit);
                        _player.AddLife(addLife);
                    }

                    if (SemiSingleton<InventoryManager>.Instance.GetBloodsuckerActive())
                    {
                        int addLife = Mathf.CeilToInt(_player.statsTemp.maxLife * SemiSingleton<InventoryManager>.Instance.GetBloodsucker().lifeRecoveryPercOnHit);
                        _player.AddLife(addLife);
                    }

                    if (SemiSingleton<InventoryManager>.Instance.GetSoulsuckerActive())
                    {
                        int addMana = Mathf.CeilToInt(_player.statsTemp.maxMana * SemiSingleton<InventoryManager>.Instance.GetSoulsucker().manaRecoveryPercOnHit);
                        _player.AddMana(addMana);
                    }
                }
            }

            // Dead targets get the destroy effect and leave the list; survivors get the small hit
            // effect.
            if (shouldRemove)
            {
                PopUpEffectManager.Instance.PopUpParticleSystem(PopUpEffectManager.PS_DESTROYHIT, posibleHits[i].gameObject.transform.position);
                posibleHits[i].isDeath = true;
                posibleHits.RemoveAt(i);
                i--;
            } 
            else
                PopUpEffectManager.Instance.PopUpParticleSystem(PopUpEffectManager.PS_SMALLHIT, posibleHits[i].gameObject.transform.position, true);
        }

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Activable otherBox = other.GetComponent<Activable>();

        //Añadir elemento a la lista de posibles impactos
        if (otherBox && !otherBox.isDeath)
            posibleHits.Add(otherBox);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        Activable otherBox = other.GetComponent<Activable>();

        //Quitar el elemento del impacto
        if (otherBox && posibleHits.Count > 0 && !otherBox.isDeath)
            posibleHits.Remove(otherBox);
    }
    #endregion

    /// <summary>
    /// Esta método sirve para limpiar los posibles impactos en caso de que tengamos alguno sin salida de trigger
    /// Por ejemplo, un enemigo se muere justo al hacerle un hit y se le destruye el gameObject y por lo tanto no
    /// sale de nuestro trigger de la espada y se queda en la lista
    /// </summary>
    public void CleanHits()
    {
        posibleHits.Clear();
    }

    /// <summary>
    /// Cambia la posición local de la espada acorde a la dirección del player
    /// </summary>
    /// <param name="direction"> Izquierda o derecha. -1 | 1 </param>
    public void ChangeDirection(int direction)
    {
        // Any value other than 1 is treated as left.
        if (direction == 1)
            transform.localPosition = _localPositionRight;
        else
            transform.localPosition = _localPositionRLeft;
    }

    /// <summary>
    /// Activa el estado de balanceo de la espada.
    /// Este estado es un estado previo al ataque, que puede darse un quick attack en el que se ataque inmediatamente o uno charged attack
    /// en el que se ataca en un momento del balanceo.
    /// </summary>
    private void Swing()
    {
        SemiSingleton<StatsManager>.Instance.AddPerformSlash();
        _isSwinging = true; 
        // The direction is fixed at swing start and used for every hit of this swing.
        _directionSwordHit = _player.GetDirection();
        
        AudioPoolManager.Instance.PlayAudio(audioSwing);
    }

    /// <summary>
    /// Reset de todas las variables, sacar la espada del estado de balanceo y reset de la zona de impacto
    /// </summary>
    private void Reset()
    {
        _isSwinging = false;
        _isAttacking = false;

        _timerSwing = 0.0f;
        _timerAttack = 0.0f;

        // 0 means no pending turn; a turn requested during the swing is applied only when it ends.
        if(_directionWhenEnded != 0)
            _player.FlipSprite(_directionWhenEnded);

        _directionWhenEnded = 0;
    }

    /// <summary>
    /// Activa el estado de ataque afectando a las variables correspondientes y encendiendo el colider de impacto con sus respectivos
    /// objetos
    /// </summary>
    private void Attack()
    {
        _isAttacking = true;
        Hit();

        if (_cameraController)
        {
            // A light shake; Shake ignores it while a stronger one is running.
            _cameraController.Shake(0.07f, 0.05f);
        }
    }

    public bool GetIsSwinging()
    {
        return _isSwinging;
    }

    public float GetAttackSpeed()
    {
        return _realAttackSpeed;
    }

    public void SetDirectionWhenEnded(int direction)
    {
        _directionWhenEnded = direction;
    }
}
