using UnityEngine;
using UnityEngine.UI;

public class FinalBoss : EnemyManager {
    // [Game designer variables]
    [Header("References")]
    public GameObject leftHand;
    HandManager _leftHandManager;
    public GameObject rightHand;
    HandManager _rightHandManager;
    public GameObject mouth;
    Animator _animatorMouth;
    MouthSpawner _mouthSpawner;
    public GameObject glow;
    public ParticleSystem ps_Crush;
    public ParticleSystem ps_ChangePhase;
    public RectTransform fadePhase2;
    public Material material;
    public CanvasGroup cnvBoss;

    [Header("Phases Data")]
    public BossPhaseData firstPhaseData;
    public BossPhaseData secondPhaseData;
    BossPhaseData _phaseData;
    [Range(0, 1)]
    public float percentajeChangePhase; // [0-1] percentage of hp when phase change

    // weights of each phase
    int _firstPhaseWeight;
    int _secondPhaseWeight;
    [SerializeField]
    int _currentPhaseWeight;
    int _currentPhase = 1;

    bool _initPhaseTwo;
    // [Private variables]
    [Header("Private Variables")]
    [SerializeField]
    BossState _state;
    [SerializeField]
    float _currentTime;
    ShaderHitController[] _shaderHits; // list of every ShaderHiController
    // attacks in cool down
    System.Collections.Generic.List<BossAttack> coolDownAttacks;

    // Random values variables
    int _mayLaughAcumulative;
    float _waitTime;
    // amount of hands created
    int contHands;

    AudioSource a_Laugh;

    // [Init second phase variables]
    [Header("Init Second Phase Variables")]
    public GameObject[] objectsToActivate;
    public MonoBehaviour[] monobehavioursToActivate;

    // hands and mouth states
    bool leftHandFree;
    bool rightHandFree;
    bool mouthFree;

    new void Start() {
        base.Start();
        _animatorMouth = mouth.GetComponent<Animator>();
        _mouthSpawner = mouth.GetComponent<MouthSpawner>();
        _leftHandManager = leftHand.GetComponent<HandManager>();
        _rightHandManager = rightHand.GetComponent<HandManager>();
        a_Laugh = GetComponent<AudioSource>();

        coolDownAttacks = new System.Collections.Generic.List<BossAttack>();

        // combine the shaderhitcontrollers of the bosses + hands effects
        ShaderHitController[] handsControllers = transform.GetComponentsInChildren<ShaderHitController>();
        _shaderHits = new ShaderHitController[handsControllers.Length + 2];
        for (int i = 0; i < handsControllers.Length; i++) {
            _shaderHits[i] = handsControllers[i];
        }
        _shaderHits[_shaderHits.Length - 2] = _leftHandManager.GetComponent<ShaderHitController>();
        _shaderHits[_shaderHits.Length - 1] = _rightHandManager.GetComponent<ShaderHitController>();

        // calculate the total sum of weights and set
        // all attacks to availables
        for (int i = 0; i < firstPhaseData.attacks.Length; i++) {
            _firstPhaseWeight += firstPhaseData.attacks[i].weight;
            firstPhaseData.attacks[i].available = true;
        }
        for (int i = 0; i < secondPhaseData.attacks.Length; i++) {
            _secondPhaseWeight += secondPhaseData.attacks[i].weight;
            secondPhaseData.attacks[i].available = true;
        }

        _currentPhaseWeight = _firstPhaseWeight;
        _phaseData = firstPhaseData;
        _mayLaughAcumulative = _phaseData.percentajeLaugh;
        _waitTime = 0f;
        LoadData();

        LeanTween.alpha(glow, 0.8f, 0.2f).setLoopType(LeanTweenType.pingPong);
        LeanTween.alphaCanvas(cnvBoss, 1f, 1f).setDelay(1f);
        // Setup Shader For initial state
        material.SetFloat(Shader.PropertyToID("_Hit"), 0);

        StartLaugh(5f);
    }

    // Load data from scriptable object _phaseData
    // to specific attributes
    void LoadData() {

        // mouthSpawner class
        _mouthSpawner.timeBetweenShoots = _phaseData.timeBetweenShoots;
        _mouthSpawner.timeBetweenRounds = _phaseData.timeBetweenRounds;
        _mouthSpawner.timeBetweenInverseRounds = _phaseData.timeBetweenInverseRounds;
        _mouthSpawner.shootsInCircle = _phaseData.shootsInCircle;
        _mouthSpawner.shootsInCircle = _phaseData.shootsInCircle;
        _mouthSpawner.projectileSpeed = _phaseData.projectileSpeed;
        _mouthSpawner.damageMouthProjectile = _phaseData.damageMouthProjectile;

        //  LEFT HAND
        _leftHandManager.timeRandomMovement = _phaseData.timeRandomMovement;
        _leftHandManager.speedGoingToTop = _phaseData.speedGoingToTop;
        _leftHandManager.speedHorizontal = _phaseData.speedHorizontal;
        _leftHandManager.minTimeMovingHorizontal = _phaseData.minTimeMovingHorizontal;
        _leftHandManager.maxTimeMovingHorizontal = _phaseData.maxTimeMovingHorizontal;
        _leftHandManager.repetitions = _phaseData.repetitions;
        // smash attack
        _leftHandManager.timeBeforeCrushing = _phaseData.timeBeforeCrushing;
        _leftHandManager.distanceGoingUp = _phaseData.distanceGoingUp;
        _leftHandManager.speedGoingDown = _phaseData.speedGoingDown;
        _leftHandManager.timeAfterCrushing = _phaseData.timeAfterCrushing;
        _leftHandManager.speedReturning = _phaseData.speedReturning;
        // ground fire attack
        _leftHandManager.speedGroundAttack = _phaseData.speedGroundAttack;
        // big fire attack
        _leftHandManager.bigFireDamage = _phaseData.bigFireDamage;
        _leftHandManager.timeCasting = _phaseData.timeCasting;
        _leftHandManager.timeWaitingAfterCast = _phaseData.timeWaitingAfterCast;
        _leftHandManager.speedBigFire = _phaseData.speedBigFire;
        _leftHandManager.distanceCasting = _phaseData.distanceCasting;
        // canons attack
        _leftHandManager.speedGoingToCanons = _phaseData.speedGoingToCanons;
        _leftHandManager.timeInCanons = _phaseData.timeInCanons;
        _leftHandManager.timeGoingToSide = _phaseData.timeGoingToSide;
        _leftHandManager.timeFollowingPlayer = _phaseData.timeFollowingPlayer;
        _leftHandManager.speedFollowingPlayer = _phaseData.speedFollowingPlayer;
        _leftHandManager.timeWaitingBroFist = _phaseData.timeWaitingBroFist;
        _leftHandManager.speedBroFist = _phaseData.speedBroFist;
        _leftHandManager.timeLaughing = _phaseData.timeLaughing;
        _leftHandManager.damageCanons = _phaseData.damageCanons;
        _leftHandManager.speedBulletCanons = _phaseData.speedBulletCanon;

        // RIGHT HAND
        _rightHandManager.timeRandomMovement = _phaseData.timeRandomMovement;
        _rightHandManager.speedGoingToTop = _phaseData.speedGoingToTop;
        _rightHandManager.speedHorizontal = _phaseData.speedHorizontal;
        _rightHandManager.minTimeMovingHorizontal = _phaseData.minTimeMovingHorizontal;
        _rightHandManager.maxTimeMovingHorizontal = _phaseData.maxTimeMovingHorizontal;
        _rightHandManager.repetitions = _phaseData.repetitions;
        // smash attack
        _rightHandManager.timeBeforeCrushing = _phaseData.timeBeforeCrushing;
        _rightHandManager.distanceGoingUp = _phaseData.distanceGoingUp;
        _rightHandManager.speedGoingDown = _phaseData.speedGoingDown;
        _rightHandManager.timeAfterCrushing = _phaseData.timeAfterCrushing;
        _rightHandManager.speedReturning = _phaseData.speedReturning;
        // ground fire attack
        _rightHandManager.speedGroundAttack = _phaseData.speedGroundAttack;
        // big fire attack
        _rightHandManager.timeCasting = _phaseData.timeCasting;
        _rightHandManager.timeWaitingAfterCast = _phaseData.timeWaitingAfterCast;
        _rightHandManager.speedBigFire = _phaseData.speedBigFire;
        _rightHandManager.distanceCasting = _phaseData.distanceCasting;
        // canons attack
        _rightHandManager.speedGoingToCanons = _phaseData.speedGoingToCanons;
        _rightHandManager.timeInCanons = _phaseData.timeInCanons;
        _rightHandManager.timeGoingToSide = _phaseData.timeGoingToSide;
        _rightHandManager.timeFollowingPlayer = _phaseData.timeFollowingPlayer;
        _rightHandManager.speedFollowingPlayer = _phaseData.speedFollowingPlayer;
        _rightHandManager.damageCanons = _phaseData.damageCanons;
        _rightHandManager.speedBulletCanons = _phaseData.speedBulletCanon;
        // bro fist
        _rightHandManager.timeWaitingBroFist = _phaseData.timeWaitingBroFist;
        _rightHandManager.speedBroFist = _phaseData.speedBroFist;

        // laughing time
        _rightHandManager.timeLaughing = _phaseData.timeLaughing;
    }

    // Update is called once per frame
    void Update() {
        if (GameManager.Instance.GetState() != State.Game) {
            return;
        }
        switch (_state) {
            case BossState.Laughing:
                break;
            case BossState.Attacking:
                AttackingUpdate();
                break;
            case BossState.Waiting:
                WaitingUpdate();
                break;
        }

        // cooldowns
        if (coolDownAttacks.Count > 0) {
            for (int i = 0; i < coolDownAttacks.Count; i++) {
                bool ready = coolDownAttacks[i].ElapseTime(Time.deltaTime);
                if (ready) {
                    coolDownAttacks.Remove(coolDownAttacks[i]);
                    i--;
                }
            }
        }

#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            InitPhaseTwo();
        }
#endif
    }

    // change the state to inmutliness
    void StartLaugh(float time = 5f) {
        _state = BossState.Laughing;

        Laugh(time);

        if (a_Laugh) {
            a_Laugh.Play();
        }

        // code to init phase two laughing with the mouth opened
        // so we can shoot projectiles while laughing
        if (_initPhaseTwo) {
            _initPhaseTwo = false;
            InitPhaseTwo();
        }
    }

    // Called from laughing animation
    public void EndLaugh() {
        mouthFree = true;

        if (_waitTime > 0) {
            StartWaiting(_waitTime);
        } else {
            StartAttacking();
        }
    }

    void StartAttacking() {
        if (_state == BossState.Attacking) {
            return;
        }
        _state = BossState.Attacking;
        // CHOOSE AND ATTACK!!!
        // random weighted value
        int randomValue = Random.Range(0, _currentPhaseWeight);
        int attackChoosed = -1;
        for (int i = 0; i < _phaseData.attacks.Length; i++) {
            if (randomValue < _phaseData.attacks[i].weight) {
                if (_phaseData.attacks[i].available) {
                    attackChoosed = i;
                    break;
                } else { // if not available, decrese the random value with the actual weight
                    randomValue -= _phaseData.attacks[i].weight;
                }
            } else {
                randomValue -= _phaseData.attacks[i].weight;
            }
        }
        if (attackChoosed == -1) {
            attackChoosed = Random.Range(0, _phaseData.attacks.Length - 1); // choose a random one, never the last one on the list.
        }

        // make sure that the attack is valid
        if (attackChoosed != -1) {
            // use the attack, this will set the inmutable time of this specific attack
            _phaseData.attacks[attackChoosed].UseAttack();
            // set to the list of cooldown attacks
            coolDownAttacks.Add(_phaseData.attacks[attackChoosed]);

            switch (_phaseData.attacks[attackChoosed].type) {
                case AttackType.MouthFireBall:
                    CreatBall();
                    break;
                case AttackType.LeftSmash:
                    LeftSmash();
                    break;
                case AttackType.RightSmash:
                    RightSmash();
                    break;
                case AttackType.LeftGroundFire:
                    LeftGroundFire();
                    break;
                case AttackType.RightGroundFire:
                    RightGroundFire();
                    break;
                case AttackType.DoubleGroundFire:
                    DoubleGroundFire();
                    break;
                case AttackType.BigFireBall:
                    CreateBigFireBall();
                    break;
                case AttackType.SpawnCanons:
                    SpawnCanons();
                    break;
                case AttackType.BroFist:
                    BroFist();
                    break;
            }
        }
    }
    void AttackingUpdate() {

    }

    // Called from leftHand, rightHand, mouth when they finish
    // thier attack
    public void EndAttack() {
        MayLaugh();
    }

    void MayLaugh() {
        int max = (100 / _phaseData.percentajeLaugh) * _phaseData.percentajeLaugh; // 100 / 30 -> 3 * 30 = 90
        int randomValue = Random.Range(0, max);
        if (randomValue <= _mayLaughAcumulative) {
            _mayLaughAcumulative = _phaseData.percentajeLaugh;
            _waitTime = (_phaseData.waitTime - _phaseData.timeLaughing);

            if (_waitTime < 0) {
                _waitTime = 0;
            }

            StartLaugh(_phaseData.timeLaughing);
        } else {
            _mayLaughAcumulative += _phaseData.percentajeLaugh;
            StartWaiting(_phaseData.waitTime);
        }
    }

    void StartWaiting(float time) {
        _state = BossState.Waiting;
        _currentTime = 0f;
        _waitTime = time;

        if (_initPhaseTwo) {
            _initPhaseTwo = false;
            InitPhaseTwo();
        }
    }
    void WaitingUpdate() {
        _currentTime += Time.deltaTime;
        if (_currentTime > _waitTime) {
            EndWait();
            return;
        }
    }

    void EndWait() {
        StartAttacking();
    }

    //-----------------------------||Damage System||---------------------//

    // Receive damage scaled by the damage percentage of the current phase
    public override void ReceiveDamage(int damage, int directionOfPlayer, float multiplicator = 1, bool critical = false) {
        int displayedDamage = (int)(damage * (_phaseData.percentajeDamage / 100f));
        if (critical) {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.CRIT_EFFECT, transform.position, displayedDamage);
        } else {
            SemiSingleton<PopUpEffectManager>.Instance.PopUpEffect(PopUpEffectManager.DAMAGE_EFFECT, transform.position, displayedDamage);
        }
        // activate shaders effects
        HitEffect();
        SubstractLife(displayedDamage);
        _hit = true;
    }

    public void HitEffect() {
        if (_hitController != null) {
            _hitController.ActivateHitEffect();

            // activate shaders of the boss parts
            if (_shaderHits != null && _shaderHits.Length > 1) {
                for (int i = 0; i < _shaderHits.Length; i++) {
                    _shaderHits[i].ActivateHitEffect();
                }
            }
        }
    }

    public override void SubstractLife(int substract) {
        actualLife -= substract;

        UpdateLifeSlider();

        AudioPoolManager.Instance.PlayAudio(damageAudio);

        float actualPercentajeLife = actualLife / maxLife;

        // phases
        // when life reaches the change percentage & it is the first
        // phase, change to second phase
        if (actualPercentajeLife <= percentajeChangePhase
            && _currentPhase == 1) {
            _initPhaseTwo = true;
        }

        if (actualLife <= 0 && !isDeath) {
            isDeath = true;
            // from phase two (last phase)
            // disable ui
            cnvBoss.gameObject.SetActive(false);
            SemiSingleton<PlayerManager>.Instance.LevelBossCompleted();
            _animatorMouth.enabled = false;
            _leftHandManager.DisableAnimationHand();
            _rightHandManager.DisableAnimationHand();

            LeanTween.alpha(fadePhase2, 0.7f, 1f);
            LeanTween.moveLocalY(this.transform.parent.gameObject, -17f, 3f).setEaseInBack().setOnComplete(() => {
                GamePlayManager.Instance.LevelBossCompleted();
                this.gameObject.SetActive(false);
                leftHand.SetActive(false);
                rightHand.SetActive(false);
            });
        }
    }

    protected override void UpdateLifeSlider() {
        sldLife.value = actualLife / maxLife;
    }

    void InitPhaseTwo() {
        BossState previousState = _state;
        _state = BossState.ChangingPhase;

        _currentPhase = 2;
        _currentPhaseWeight = _secondPhaseWeight;
        _phaseData = secondPhaseData;
        LoadData();

        // shake cam!
        _cameraController.Shake(0.2f, 0.4f);

        LeanTween.alpha(fadePhase2, 1f, 0.2f).setOnComplete(() => {
            LeanTween.alpha(fadePhase2, 0f, 0.2f).setOnComplete(() => {
                // activate objects from second phase !
                for (int i = 0; i < objectsToActivate.Length; i++) {
                    objectsToActivate[i].SetActive(true);
                }

                for (int i = 0; i < monobehavioursToActivate.Length; i++) {
                    monobehavioursToActivate[i].enabled = true;
                }

                ps_ChangePhase.Play();
                _state = previousState;
            });
        });
    }

    //------------------------| Attacks |-----------------------------//
    // Called from animator parameter
    public void StartMouthLaughAnimation() {
        _animatorMouth.SetTrigger("Laugh");
    }

    public void StopLaughAnimation() {
        _animatorMouth.SetTrigger("Idle");
    }

    public void Laugh(float timeLaughing = 0) {
        mouthFree = false;
        leftHandFree = false;
        rightHandFree = false;

        _leftHandManager.StartLaughing(timeLaughing);
        _rightHandManager.StartLaughing(timeLaughing);

        _animatorMouth.SetTrigger("Laugh");
    }

    public void CreatBall() {
        mouthFree = false;

        _animatorMouth.SetTrigger("CreateBall");
    }

    public void LeftSmash() {
        leftHandFree = false;

        _leftHandManager.InitGoingTopAnimation();
    }

    public void RightSmash() {
        rightHandFree = false;

        _rightHandManager.InitGoingTopAnimation();
    }

    public void LeftGroundFire() {
        leftHandFree = false;
        _leftHandManager.StartGroundFireAttack();
        _leftHandManager.StartFireEffect();
    }

    public void RightGroundFire() {
        rightHandFree = false;
        _rightHandManager.StartGroundFireAttack();
        _rightHandManager.StartFireEffect();
    }

    public void DoubleGroundFire() {
        leftHandFree = false;
        rightHandFree = false;
        _leftHandManager.StartGroundFireAttack();
        _rightHandManager.StartGroundFireAttack();
        _leftHandManager.StartFireEffect();
        _rightHandManager.StartFireEffect();
    }

    public void CreateBigFireBall() {
        mouthFree = false;
        leftHandFree = false;
        rightHandFree = false;
        _leftHandManager.StartInvokeBigFire();
        _rightHandManager.StartInvokeBigFire();
        _leftHandManager.StartFireEffect();
        _rightHandManager.StartFireEffect();
    }

    public void SpawnCanons() {
        leftHandFree = false;
        rightHandFree = false;
        _leftHandManager.StartSpawnCanons();
        _rightHandManager.StartSpawnCanons();
        _leftHandManager.StartFireEffect();
        _rightHandManager.StartFireEffect();
    }

    public void BroFist() {
        leftHandFree = false;
        rightHandFree = false;
        _leftHandManager.StartBroFist();
        _rightHandManager.StartBroFist();
    }

    //---------------------------------||Hands and mouth states||-------//

    public void SetLeftHandFree() {
        leftHandFree = true;
    }

    public void SetRightHandFree() {
        rightHandFree = true;
    }

    public void SetMouthFree() {
        mouthFree = true;
    }

    public void BroFristEffect(Vector3 pos) {
        ps_Crush.transform.position = pos;
        ps_Crush.Play();
    }

    public bool IsChangingPhase() {
        if (_state == BossState.ChangingPhase) {
            return true;
        }
        return false;
    }
}
