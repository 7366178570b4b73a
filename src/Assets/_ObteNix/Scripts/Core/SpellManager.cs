/*
 * Runs a three-phase spell cycle each frame: idle waits for the L key or a Right action, casting
 * waits out the equipped spell's cast time, and cooldown waits out its cooldown time. Both timed
 * phases share one timer, which is reset at each phase change. When the cast time ends, mana and
 * life are charged, with arcane sacrifice adjustments when active, and the spell is cast. Getters
 * expose the phase to other components.
 */
using UnityEngine;

public class SpellManager : MonoBehaviour
{
    [Header("Game Design variables")]
    public EnumAudios castFireballAudio;
    public EnumAudios castSpellAudio;

    [Header("Programer variables")]
    public ParticleSystem ps_magic;

    private bool _isCasting;
    private bool _isInCooldown;

    /// <summary>
    /// Shared by the casting and cooldown phases; each phase resets it to 0 when it ends.
    /// </summary>
    private float _timerSpell;

    private PlayerManager _player;
    private InventoryManager _inventory;

    private CameraController cameraController;

    private void Start()
    {
        _timerSpell = 0;
        _isInCooldown = false;
        _isCasting = false;

        _player = SemiSingleton<PlayerManager>.Instance;
        _inventory = SemiSingleton<InventoryManager>.Instance;

        cameraController = Camera.main.GetComponent<CameraController>();
    }

    private void Update()
    {
        // The if/else-if order keeps the phases exclusive, and input is read only when neither
        // timed phase is active.
        if(_isCasting == true)
        {
            _timerSpell += Time.deltaTime;

            if (_timerSpell >= _inventory.equippedSpell.timeToCast)
            {
                _timerSpell = 0;
                // Clearing _isCasting below while this is set makes the next frame enter the
                // cooldown branch.
                _isInCooldown = true;

                if (_inventory.GetArcaneSacrificeActive() == true)
                {
                    // Example: manaCost 10 × statsTemp.manaCost 1.5 floors to 15;
                    // manaPercToDecrease 0.2 gives Ceil(3) = 3, so 12 mana is charged.
                    int manaCost = Mathf.FloorToInt(_inventory.equippedSpell.manaCost * _player.statsTemp.manaCost);
                    manaCost -= Mathf.CeilToInt(_inventory.GetArcaneSacrifice().manaPercToDecrease * manaCost);
                    _player.SubstractMana(manaCost);
                    
                    int lifeCost = _inventory.equippedSpell.lifeCost;
                    // Example: lifeCost 5 with lifePercToIncrease 0.5 adds Floor(2.5) = 2, so 7
                    // life is charged.
                    lifeCost += Mathf.FloorToInt(_inventory.equippedSpell.lifeCost * _inventory.GetArcaneSacrifice().lifePercToIncrease);
                    _player.SubstractLife(lifeCost, true);
                }
                else
                {
                    _player.SubstractMana(Mathf.FloorToInt(_inventory.equippedSpell.manaCost * _player.statsTemp.manaCost));
                    _player.SubstractLife(_inventory.equippedSpell.lifeCost, true);
                }

                _inventory.equippedSpell.CastSpell();
                _isCasting = false;
            }
        }
        else if(_isInCooldown == true)
        {
            _timerSpell += Time.deltaTime;

            if (_timerSpell >= _inventory.equippedSpell.timeCooldown)
            {
                _timerSpell = 0;
                _isInCooldown = false;
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.L) || _player.actionControl.actualAction == Action.Right)
            {
                // A cast is refused while the sword is swinging or the spell's own check fails.
                if (_player.sword.GetIsSwinging() == false && _inventory.equippedSpell.CanCastSpell())
                {
                    _player.actionControl.CheckToReset();

                    ps_magic.Play();
                    _isCasting = true;

                    _player.actionControl.StartCoolDownMagic();

                    SemiSingleton<StatsManager>.Instance.AddSpellCast();

                    // Shake is skipped when the main camera has no CameraController.
                    if (cameraController)
                    {
                        cameraController.Shake(0.15f, 0.1f);
                    }

                    if (_inventory.equippedSpell.type == PowerType.Fireball || _inventory.equippedSpell.type == PowerType.FireballArc)
                    {
                        Singleton<AudioPoolManager>.Instance.PlayAudio(castFireballAudio);
                    }
                    else
                    {
                        Singleton<AudioPoolManager>.Instance.PlayAudio(castSpellAudio);
                    }
                }
            }
        }
    }

    public bool GetIsInCooldown()
    {
        return _isInCooldown;
    }

    public bool GetIsCasting()
    {
        return _isCasting;
    }
}
