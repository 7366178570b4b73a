/*
 * Tracks the player's acquired spells and talents, the equipped spell, and the timed effects of
 * certain talents. Start builds the combined _powers list from the inspector-assigned spells and
 * talents. AddSpell and AddTalent later grow both the typed arrays and _powers, then refresh
 * in-game UI panels. Talent state lives in paired flag and reference fields set through the
 * Set...Active methods, which Update reads each frame to regenerate life or mana, or to drain
 * life, on a timer. GetNewRandomPower offers three random unowned powers loaded from Resources,
 * and SetAllPowers replaces the whole inventory by replaying AddSpell and AddTalent.
 */
using UnityEngine;

public class InventoryManager : SemiSingleton<InventoryManager>
{
    #region Variables

    public Spell equippedSpell;
    public Spell[] acquiredSpells;
    public Talent[] acquiredTalents;

    /// <summary>
    /// Every spell and talent held, in the order they were added; it is rebuilt from scratch in
    /// Start and SetAllPowers and returned directly by GetAllPowers.
    /// </summary>
    private Power[] _powers;
    private PlayerManager _player;

    #region Special

    /// <summary>
    /// Each talent below has a flag telling whether its effect is on and a reference to the talent
    /// asset holding its numbers; the timer floats accumulate seconds between ticks for the
    /// periodic effects.
    /// </summary>
    private bool _advancedMedicineActive;
    private Talent_AdvancedMedicine _advancedMedicine;
    private float timeToRegenerateLife;

    private bool _arcaneRecoveryActive;
    private Talent_ArcaneRecovery _arcaneRecovery;
    private float timeToRegenerateMana;

    private bool _arcaneSacrificeActive;
    private Talent_ArcaneSacrifice _arcaneSacrifice;

    private bool _asLightAsAFeatherActive;

    private bool _vampirismActive;
    private Talent_Vampirism _vampirism;
    private float timeToLoseLife;

    private bool _sangrealActive;
    private Talent_Sangreal _sangreal;

    private bool _bloodsuckerActive;
    private Talent_Bloodsucker _bloodsucker;

    private bool _soulsuckerActive;
    private Talent_Soulsucker _soulsucker;

    #endregion

    public GameObject secondSpellTutorial;

    #endregion

    #region Default functions

    private void Start()
    {
        // Cached here so Update can read the player's stats every frame.
        _player = SemiSingleton<PlayerManager>.Instance;

        // Reset before re-adding, so _powers comes only from acquiredSpells and acquiredTalents,
        // with spells first.
        _powers = new Power[0];

        for (int i = 0; i < acquiredSpells.Length; i++)
        {
            AddPower(acquiredSpells[i]);
        }

        for (int i = 0; i < acquiredTalents.Length; i++)
        {
            // Each talent is activated before it is listed, so its effect is in place from the
            // first frame.
            acquiredTalents[i].ActivateTalent();
            AddPower(acquiredTalents[i]);
        }
    }

    private void OnEnable()
    {
        // The tutorial appears only when the player starts with at least two spells and the save
        // data has not flagged it yet.
        if (acquiredSpells.Length > 1 && !Singleton<SaveManager>.Instance.saveData.TutorialSecondSpell)
        {
            secondSpellTutorial.SetActive(true);
        }
    }

    private void Update()
    {
        // Each timer adds frame time and, once it reaches the talent's period, applies the effect
        // once and restarts from zero, dropping any overshoot. Example: maxLife 100 and
        // lifeIncreasePerc 0.033 give CeilToInt(3.3) = 4 life every period.
        if (_advancedMedicineActive)
        {
            timeToRegenerateLife += Time.deltaTime;

            if (timeToRegenerateLife >= _advancedMedicine.secondsForRegeneration)
            {
                int lifeToAdd = Mathf.CeilToInt(_player.statsTemp.maxLife * _advancedMedicine.lifeIncreasePerc);

                _player.AddLife(lifeToAdd);
                timeToRegenerateLife = 0;
            }
        }

        if (_arcaneRecoveryActive)
        {
            timeToRegenerateMana += Time.deltaTime;

            if (timeToRegenerateMana >= _arcaneRecovery.secondsForRegeneration)
            {
                int manaToAdd = Mathf.CeilToInt(_player.statsTemp.maxMana * _arcaneRecovery.manaIncreasePerc);

                _player.AddMana(manaToAdd);
                timeToRegenerateMana = 0;
            }
        }

        if (_vampirismActive)
        {
            timeToLoseLife += Time.deltaTime;

            if (timeToLoseLife >= _vampirism.secondsForLifeLoss)
            {
                // Loss rounds down while the gains round up, so maxLife 100 and lifeDecreasePerc
                // 0.033 drain 3; a small enough percentage drains 0.
                int lifeToLose = Mathf.FloorToInt(_player.statsTemp.maxLife * _vampirism.lifeDecreasePerc);

                _player.SubstractLife(lifeToLose, false);
                timeToLoseLife = 0;
            }
        }
    }

    #endregion

    /// <summary>
    /// Grows the array by one, copying the old entries and putting the new power last; nothing
    /// checks for duplicates, so adding the same power twice lists it twice.
    /// </summary>
    public void AddPower(Power power)
    {
        Power[] powers = new Power[_powers.Length + 1];

        for (int i = 0; i < powers.Length; i++)
        {
            if (i < _powers.Length)
            {
                powers[i] = _powers[i];
            }
            else
            {
                powers[i] = power;
            }
        }

        _powers = powers;
    }

    /// <summary>
    /// Appends the spell, equips it at once and records it in _powers, then rebuilds the spell
    /// shortcut panel and the end-level and run-stats power lists, so InGameUI must exist.
    /// </summary>
    public void AddSpell(Spell newSpell)
    {
        Spell[] spells = new Spell[acquiredSpells.Length + 1];

        for (int i = 0; i < spells.Length; i++)
        {
            if (i < acquiredSpells.Length)
            {
                spells[i] = acquiredSpells[i];
            }
            else
            {
                spells[i] = newSpell;
            }
        }

        acquiredSpells = spells;

        ChangeSpell(newSpell);
        AddPower(newSpell);

        SemiSingleton<InGameUI>.Instance.pnlShortcutSpell.GetComponent<SpellShortcutManagerUI>().CreatePanel();

        SemiSingleton<InGameUI>.Instance.cnvEndLevel.GetComponent<EndLevelUI>().UpdatePowersContent();
        SemiSingleton<InGameUI>.Instance.cnvRunStats.GetComponent<RunStatsUI>().UpdatePowersContent();
    }

    /// <summary>
    /// Works like AddSpell but activates the talent instead of equipping anything, and leaves the
    /// spell shortcut panel alone.
    /// </summary>
    public void AddTalent(Talent newTalent)
    {
        Talent[] talents = new Talent[acquiredTalents.Length + 1];

        for (int i = 0; i < talents.Length; i++)
        {
            if (i < acquiredTalents.Length)
            {
                talents[i] = acquiredTalents[i];
            }
            else
            {
                talents[i] = newTalent;
            }
        }

        acquiredTalents = talents;

        newTalent.ActivateTalent();
        AddPower(newTalent);

        SemiSingleton<InGameUI>.Instance.cnvEndLevel.GetComponent<EndLevelUI>().UpdatePowersContent();
        SemiSingleton<InGameUI>.Instance.cnvRunStats.GetComponent<RunStatsUI>().UpdatePowersContent();
    }

    public void ChangeSpell(Spell newSpell)
    {
        equippedSpell = newSpell;
        // The UI is notified on every change so the equipped-spell display stays in sync.
        SemiSingleton<InGameUI>.Instance.UpdatePowerEquiped();
    }

    /// <summary>
    /// Returns three random powers from GameData/Powers whose type matches no acquired spell or
    /// talent, or logs an error and returns null when fewer than three are available.
    /// </summary>
    public Power[] GetNewRandomPower()
    {
        Power[] filteredPowers;

        Power[] possiblePowers = Resources.LoadAll<Power>("GameData/Powers");
        // Spells fill the first slots and talents the rest, offset by the spell count.
        Power[] acquiredPowers = new Power[acquiredSpells.Length + acquiredTalents.Length];

        for (int i = 0; i < acquiredPowers.Length; i++)
        {
            if (i < acquiredSpells.Length)
            {
                acquiredPowers[i] = acquiredSpells[i];
            }
            else
            {
                acquiredPowers[i] = acquiredTalents[i - acquiredSpells.Length];
            }
        }

        if (acquiredPowers.Length > 0)
        {
            // The result is sized by subtracting counts, which assumes each acquired power matches
            // exactly one loaded power by type; if fewer match, trailing slots stay null and a
            // warning is logged. Example: 20 loaded and 5 acquired give 15 slots.
            int notAcquiredCount = possiblePowers.Length - acquiredPowers.Length;
            filteredPowers = new Power[notAcquiredCount];

            int cont = 0;
            bool found = false;

            for (int i = 0; i < possiblePowers.Length; i++)
            {
                for (int j = 0; j < acquiredPowers.Length; j++)
                {
                    // Powers are compared by their type field, not by reference.
                    if (possiblePowers[i].type == acquiredPowers[j].type)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    filteredPowers[cont] = possiblePowers[i];
                    cont++;
                }

                found = false;
            }

            if (cont < notAcquiredCount)
            {
                Debug.LogWarning("Algun poder no se ha pasado. Huecos vacios en el array. Puede fallar");
            }
        }
        else
        {
            // With nothing acquired every loaded power is eligible, and this same array is
            // shuffled in place below.
            filteredPowers = possiblePowers;
        }

        if (filteredPowers.Length >= 3)
        {
            filteredPowers = ShufflePowers(filteredPowers);

            Power[] powersToReturn = new Power[3];
            powersToReturn[0] = filteredPowers[0];
            powersToReturn[1] = filteredPowers[1];
            powersToReturn[2] = filteredPowers[2];

            return powersToReturn;
        }
        else
        {
            Debug.LogError("No hay suficientes poderes disponibles, para mostrar un total de 3");
            return null;
        }
    }

    /// <summary>
    /// In-place Fisher-Yates shuffle: each position i swaps with a random index from i to the last
    /// element, because integer Random.Range excludes its upper bound. The same array is returned.
    /// </summary>
    public Power[] ShufflePowers(Power[] powers)
    {
        Power temp;
        int length = powers.Length;
        int j;

        for (int i = 0; i < length; i++)
        {
            temp = powers[i];
            j = Random.Range(i, length);
            powers[i] = powers[j];
            powers[j] = temp;
        }

        return powers;
    }

    public Power[] GetAllPowers() { return _powers; }

    /// <summary>
    /// Clears the inventory and rebuilds it by replaying AddSpell or AddTalent for each power,
    /// chosen by isSpell. Each spell equips itself, so the last spell in the input ends up
    /// equipped, and the UI refreshes once per power.
    /// </summary>
    public void SetAllPowers(Power[] powers)
    {
        acquiredSpells = new Spell[0];
        acquiredTalents = new Talent[0];
        _powers = new Power[0];

        for (int i = 0; i < powers.Length; i++)
        {
            if (powers[i].isSpell)
            {
                AddSpell((Spell)powers[i]);
            }
            else
            {
                AddTalent((Talent)powers[i]);
            }
        }
    }

    /// <summary>
    /// Returns the spell's index in acquiredSpells, or 0 when it is absent, the same value as for
    /// the first spell.
    /// </summary>
    public int GetSpellPosition(Spell spell)
    {
        for (int i = 0; i < acquiredSpells.Length; i++)
        {
            if (acquiredSpells[i] == spell)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Each setter stores the talent asset given alongside the flag so Update and the getters can
    /// read its numbers; the reference is stored as passed even when the flag is false.
    /// </summary>
    public void SetAdvancedMedicineActive(bool value, Talent_AdvancedMedicine talent)
    {
        _advancedMedicineActive = value;
        _advancedMedicine = talent;
    }

    public void SetArcaneRecoveryActive(bool value, Talent_ArcaneRecovery talent)
    {
        _arcaneRecoveryActive = value;
        _arcaneRecovery = talent;
    }

    public bool GetArcaneSacrificeActive() { return _arcaneSacrificeActive; }
    public Talent_ArcaneSacrifice GetArcaneSacrifice() { return _arcaneSacrifice; }
    public void SetArcaneSacrificeActive(bool value, Talent_ArcaneSacrifice talent)
    {
        _arcaneSacrificeActive = value;
        _arcaneSacrifice = talent;
    }

    public void SetAsLightAsAFeatherActive(bool value)
    {
        _asLightAsAFeatherActive = value;
    }

    public bool GetAsLightAsAFeatherActive() { return _asLightAsAFeatherActive; }

    public void SetVampirismActive(bool value, Talent_Vampirism talent)
    {
        _vampirismActive = value;
        _vampirism = talent;
    }

    public bool GetVampirismActive() { return _vampirismActive; }
    public Talent_Vampirism GetVampirism() { return _vampirism; }

    public void SetSangrealActive(bool value, Talent_Sangreal talent)
    {
        _sangrealActive = value;
        _sangreal = talent;
    }

    public bool GetSangrealActive() { return _sangrealActive; }
    public Talent_Sangreal GetSangreal() { return _sangreal; }

    public void SetBloodsuckerActive(bool value, Talent_Bloodsucker talent)
    {
        _bloodsuckerActive = value;
        _bloodsucker = talent;
    }

    public bool GetBloodsuckerActive() { return _bloodsuckerActive; }
    public Talent_Bloodsucker GetBloodsucker() { return _bloodsucker; }

    public void SetSoulsuckerActive(bool value, Talent_Soulsucker talent)
    {
        _soulsuckerActive = value;
        _soulsucker = talent;
    }

    public bool GetSoulsuckerActive() { return _soulsuckerActive; }
    public Talent_Soulsucker GetSoulsucker() { return _soulsucker; }

    /// <summary>
    /// Time before the equipped spell can be used again, as cooldown plus cast time; equippedSpell
    /// must be set.
    /// </summary>
    public float GetTotalCoolDown()
    {
        return equippedSpell.timeCooldown + equippedSpell.timeToCast;
    }
}
