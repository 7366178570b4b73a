/*
 * Tracks an enemy's health and handles sword hits. CollidedWithSword shakes the camera and, unless
 * invincible is set, passes the hit to ReceiveDamage, which shows a damage or critical popup,
 * flashes the hit shader, subtracts life and pushes the enemy back if it is still alive.
 * SubstractLife refreshes the slider, plays the damage sound and calls Die at zero or less. Die
 * drops collectables, hides the slider and the object, spawns smoke and then calls the OnDie hook.
 * OnEnable and Reset refill life to maxLife.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyManager : Activable {
    [Header("Game designer variables")]
    public float maxLife = 100f;
    public bool invincible;
    protected float actualLife;

    [Tooltip("girar el sprite eje X")]
    public bool lookAtPlayer;
    public Slider sldLife;
    public DestructibleValues values;
    public EnumAudios damageAudio;

    public EnemyLevelsData levelValues;

    protected bool _hit;
    protected PushForce _pushForce;
    protected SpriteRenderer _spriteRenderer;
    protected Transform _playerTransform;
    protected CameraController _cameraController;
    protected ShaderHitController _hitController;
    protected Vector3 _startPosition;
    private GamePlayManager _gamePlay;

    /// <summary>
    /// Components and singletons are cached once. PushForce, ShaderHitController and the camera
    /// controller may be missing, so later code checks them for null. _startPosition is the
    /// position Reset returns to.
    /// </summary>
    protected void Start() {
        _pushForce = GetComponent<PushForce>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _hitController = GetComponent<ShaderHitController>();
        _playerTransform = SemiSingleton<PlayerManager>.Instance.transform;
        _cameraController = Camera.main.GetComponent<CameraController>();
        _startPosition = transform.position;
        _gamePlay = SemiSingleton<GamePlayManager>.Instance;
    }

    /// <summary>
    /// Runs on every activation, including when Reset re-enables an enemy after Die. Each time,
    /// life is refilled and the player transform is fetched again.
    /// </summary>
    protected void OnEnable() {
        _playerTransform = SemiSingleton<PlayerManager>.Instance.transform;
        actualLife = maxLife;
        isDeath = false;
        UpdateLifeSlider();
    }

    public void Reset() {
        actualLife = maxLife;
        transform.position = _startPosition;
        this.gameObject.SetActive(true);
        UpdateLifeSlider();
    }

    /// <summary>
    /// The sprite is flipped only when lookAtPlayer is set and the player is to the left. In every
    /// other case it keeps its default facing.
    /// </summary>
    protected virtual void LookAtPlayer() {
        if (lookAtPlayer && _playerTransform.position.x < transform.position.x) {
            _spriteRenderer.flipX = true;
        }
        else {
            _spriteRenderer.flipX = false;
        }
    }

    void Update() {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
            return;
    }

    /// <summary>
    /// Returns true only when this hit brings life to zero or below. An invincible enemy still
    /// shakes the camera, but it takes no damage and returns false.
    /// </summary>
    public override bool CollidedWithSword(int damage, int directionOfPlayer, bool critical = false) {
        if (_cameraController != null)
            _cameraController.Shake(0.35f, 0.1f);

        if (invincible)
            return false;

        ReceiveDamage(damage, directionOfPlayer, 1f, critical);

        if (actualLife <= 0f)
            return true;
        //si murió tiene q devolver el true sino no
        return false;
    }

    //damage viene de la espada
    public virtual void ReceiveDamage(int damage, int directionOfPlayer, float multiplicator = 1f, bool critical = false) {
        if (critical) {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.CRIT_EFFECT,
                                                                   transform.position,
                                                                   damage
                                                                   );
        }
        else {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(
                PopUpEffectManager.DAMAGE_EFFECT,
                transform.position,
                damage
                );
        }

        if (_hitController != null)
            _hitController.ActivateHitEffect();

        SubstractLife(damage);

        _hit = true;
        // No push is applied on a killing blow, because by then SubstractLife has already run Die
        // and deactivated the object.
        if (_pushForce && actualLife > 0)
            _pushForce.Push(directionOfPlayer, multiplicator);
    }

    public virtual void SubstractLife(int substract) {
        // Life can go negative. For example, 10 life minus 25 damage gives -15, which still
        // reaches Die.
        actualLife -= substract;
        UpdateLifeSlider();

        Singleton<AudioPoolManager>.Instance.PlayAudio(damageAudio);
        if (actualLife <= 0)
            Die();
    }

    public void AddLife(int add) {
        actualLife += add;
        UpdateLifeSlider();
    }

    protected void Die() {
        Drop();

        if (sldLife != null)
            sldLife.gameObject.SetActive(false);

        isDeath = true;
        itemData.destroyed = true;
        // The object is deactivated first, so the smoke appears at its last position and OnDie
        // overrides run while the object is inactive.
        this.gameObject.SetActive(false);
        SemiSingleton<PopUpEffectManager>.Instance.PopUpParticleSystem(PopUpEffectManager.PS_SMOKE,
                                                                       transform.position,
                                                                       random: false
                                                                       );
        OnDie();
    }

    public void Drop() {
        SemiSingleton<DropCollectablesManager>.Instance.TryToDropWithValues(
            transform.position,
            values.probabilityMainDrop,
            values.probabilityPotion,
            values.probabilityPotionHealth,
            values.probabilityOneCoin,
            values.probabilityTwoCoins,
            values.probabilityThreeCoins,
            values.stageOneCoinsMultiplier,
            values.stageTwoCoinsMultiplier,
            values.stageThreeCoinsMultiplier,
            values.stageOnePotionsMultiplier,
            values.stageTwoPotionsMultiplier,
            values.stageThreePotionsMultiplier
            );
    }

    protected virtual void OnDie() {

    }

    protected virtual void UpdateLifeSlider() {
        if (sldLife != null) {
            // The slider is hidden at full health, which includes right after OnEnable or Reset.
            // Below full health it shows the remaining fraction; for example, 40 out of 100 gives
            // 0.4.
            if (actualLife >= maxLife) {
                sldLife.gameObject.SetActive(false);
            }
            else {
                if (!sldLife.gameObject.activeInHierarchy)
                    sldLife.gameObject.SetActive(true);
                sldLife.value = actualLife / maxLife;
            }
        }
    }
}
