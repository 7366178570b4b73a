/*
 * Drives the hero upgrade screen, which has a grid of stat buttons and a detail panel where one
 * stat can be bought with gold or gems. UpdatePermanentStats turns each stat's level into a
 * permanent value in the save data. UpdateAllButtons tints every button by whether its stat is
 * maxed, affordable or still at level zero. FillUpgradePanelInfo shows one stat in detail and
 * remembers it, with its two purchase callbacks, so OnEnable can redraw the same panel when the
 * screen returns. UpgradeStat unlocks dependent stats and then refreshes costs and buttons, and
 * all entry, idle and click effects are LeanTween tweens and coroutines.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UpgradesUI : MonoBehaviour
{
    public EnumAudios clickAudio = EnumAudios.A_UI_Click;
    /// <summary>
    /// Each entry pairs a stat with its button visuals. Array order sets the order in which buttons
    /// animate in and in which stats are written to the save.
    /// </summary>
    public UpgradeStat[] statsButtons;
    public GameObject txtInfoRight;
    public GameObject pnlUpgradeData;
    public Transform pnlDetails;
    public TextMeshProUGUI txtName;
    public Image imgIconInfo;
    public TextMeshProUGUI txtLevelInfo;
    /// <summary>
    /// Purchase buttons whose listeners and tints FillUpgradePanelInfo rebinds every time it draws
    /// a stat that is not maxed.
    /// </summary>
    public Button btUpgradeGems;
    public Button btUpgradeCoins;
    public InfoUpgradeUI infoUI;
    /// <summary>
    /// Holds the two purchase buttons. It is swapped with pnlMaximum when a stat reaches its last
    /// level.
    /// </summary>
    public GameObject pnlUpgradeButtons;
    public GameObject pnlMaximum;
    public TextMeshProUGUI txtMaxLevel;
    /// <summary>
    /// Auras pulsed by OnClickAnimation when the matching purchase button is pressed.
    /// </summary>
    public GameObject imgAuraBtUpgradeGems;
    public GameObject imgAuraBtUpgradeCoins;
    public TextMeshProUGUI txtPlayerName;
    public TextMeshProUGUI txtPlayerData;
    /// <summary>
    /// False until Start has run. The first OnEnable fires before Start, when _saveManager is still
    /// unset, and Start then does the same refresh itself.
    /// </summary>
    private bool _init;
    private SaveManager _saveManager;
    [Header("Entry Animation")]
    public float entryScaleTime = .1f;
    public float entryRotationTime = .15f;
    public LeanTweenType entryEaseType;
    /// <summary>
    /// Seconds IdleAnimation waits before each round of aura pulses.
    /// </summary>
    public float timeBetweenIdle = 5;
    public float idleAuraTime = .05f;
    /// <summary>
    /// Aura scale at the start of each idle pulse. idleAuraScale is added on x and y for the peak,
    /// so with the defaults 0.8 grows to 1.0 and ping-pongs back.
    /// </summary>
    public float idleAuraScaleInit = .8f;
    public float idleAuraScale = .2f;
    [Header("Idle Animation")]
    public LeanTweenType idleEaseType;
    /// <summary>
    /// Scale the detail panel starts at when it opens. FillUpgradePanelInfo shrinks it to 1 over
    /// fillTime while fading it in.
    /// </summary>
    public float fillScaleInit = 10;
    public float fillTime = .5f;
    [Header("Fill Data Animation")]
    public LeanTweenType fillEaseType;
    /// <summary>
    /// Played once the detail panel's opening fade completes.
    /// </summary>
    public ParticleSystem smokeParticles;
    /// <summary>
    /// Last stat shown in the detail panel, kept with its purchase callbacks so OnEnable can
    /// rebuild the panel. ResetTemp clears only the stat, and that is enough to skip the rebuild.
    /// </summary>
    private Stat tempStatData;
    private UnityAction tempFunctionCoins;
    private UnityAction tempFunctionGems;
    [Header("OnClick Animation")]
    public float onClickScale = .2f;
    public float onClickScaleTime = .2f;
    public float onClickAuraTime = .05f;
    /// <summary>
    /// Starting scale of the click aura. onClickAuraScale is added on x and y for the peak.
    /// </summary>
    public float onClickAuraScaleInit = 1;
    public float onClickAuraScale = .2f;

    // Use this for initialization
    void Start()
    {        
        // Passing true puts the buttons at zero scale and then pops them in through
        // AnimateAllButtonsEntry.
        UpdateAllButtons(true);

        // Returning from the hero screen keeps whatever the detail panel showed. Any other arrival
        // resets the right side to the info text and hides the panel. The flag is then cleared, so
        // it affects only one arrival.
        if (!UIMenuManager.Instance.GetComingFromMyHero())
        {
            txtInfoRight.SetActive(true);
            pnlUpgradeData.SetActive(false);
        }

        UIMenuManager.Instance.SetComingFromMyHero(false);

        _init = true;
        // Cached here, so UpdatePermanentStats and the OnEnable refresh both depend on Start
        // having run first.
        _saveManager = SaveManager.Instance;

        // Recomputes every permanent stat from the current levels before the header is drawn, so
        // the save matches the levels as soon as the screen opens.
        UpdatePermanentStats();

        txtPlayerName.text = _saveManager.saveData.HeroName;
        // The header shows gold, gems and hero level, with a TextMeshPro inline sprite tag after
        // each currency. OnEnable builds the same string, so both paths must change together.
        txtPlayerData.text = "" + _saveManager.saveData.Gold + "<sprite=0>" +
            "    " + _saveManager.saveData.Gems + "<sprite=1>" +
            "      <color=#F6D056FF>Lv</color> " + _saveManager.saveData.statsPermanents.level;
    }

    private void OnEnable()
    {
        if (_init)
        {
            // Same refresh as in Start for every later activation, replaying the entry animation
            // each time.
            UpdateAllButtons(true);

            if (!UIMenuManager.Instance.GetComingFromMyHero())
            {
                txtInfoRight.SetActive(true);
                pnlUpgradeData.SetActive(false);
            }

            UIMenuManager.Instance.SetComingFromMyHero(false);

            txtPlayerName.text = _saveManager.saveData.HeroName;
            txtPlayerData.text = "" + _saveManager.saveData.Gold + "<sprite=0>" +
                "    " + _saveManager.saveData.Gems + "<sprite=1>" +
                "      <color=#F6D056FF>Lv</color> " + _saveManager.saveData.statsPermanents.level;

            // If a stat was open before the screen was hidden, the panel is refilled with fill
            // false. FillUpgradePanelInfo's early return skips the refill when the panel is still
            // active and shows the same stat name. Otherwise it redraws the panel and replays the
            // opening tween.
            if (tempStatData != null)
            {
                FillUpgradePanelInfo(tempStatData, tempFunctionCoins, tempFunctionGems);
            }
        }
    }

    private void OnDisable()
    {
        StopCoroutine(AnimateAllButtonsEntry());
        StopCoroutine(IdleAnimation());
        // Cancels tweens on every button, its aura and the detail panel so no scale or alpha tween
        // keeps running while the screen is hidden. UpdateAllButtons resets button scale and aura
        // state when the screen is shown again.
        for (int i = 0; i < statsButtons.Length; i++)
        {
            LeanTween.cancel(statsButtons[i].gameObject);
            LeanTween.cancel(statsButtons[i].aura.gameObject);
        }
        LeanTween.cancel(pnlUpgradeData);
    }

    /// <summary>
    /// Writes each stat's value into saveData.statsPermanents as level times skillUpgrade plus
    /// initialStat, capped at maxStat. For example, level 3, skillUpgrade 10, initialStat 100 and
    /// maxStat 120 give 130, which is stored as 120. Integer stats truncate the float with a cast,
    /// and float stats are first rounded to two decimals.
    /// </summary>
    public void UpdatePermanentStats()
    {
        for (int i = 0; i < statsButtons.Length; i++)
        {
            Stat stat = statsButtons[i].statData;
            // A StatType not listed in this switch leaves statsPermanents untouched, but the save
            // below still runs for that entry.
            switch (stat.statType)
            {
                case StatType.Life:
                    _saveManager.saveData.statsPermanents.maxLife = (int)((stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat);
                    if (_saveManager.saveData.statsPermanents.maxLife > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.maxLife = (int)stat.maxStat;
                    }
                    break;
                case StatType.Mana:
                    _saveManager.saveData.statsPermanents.maxMana = (int)((stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat);
                    if (_saveManager.saveData.statsPermanents.maxMana > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.maxMana = (int)stat.maxStat;
                    }
                    break;
                case StatType.Resistance:
                    _saveManager.saveData.statsPermanents.resistance = (int)((stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat);
                    if (_saveManager.saveData.statsPermanents.resistance > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.resistance = (int)stat.maxStat;
                    }
                    break;
                case StatType.SpellPower:
                    // Rounding happens before the cap, so the cap compares the rounded value and
                    // trims float noise from the multiplication.
                    _saveManager.saveData.statsPermanents.spellPower = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.spellPower = (float)Math.Round(_saveManager.saveData.statsPermanents.spellPower, 2);
                    if (_saveManager.saveData.statsPermanents.spellPower > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.spellPower = stat.maxStat;
                    }
                    break;
                case StatType.AttackDamage:
                    _saveManager.saveData.statsPermanents.attackDamage = (int)((stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat);
                    if (_saveManager.saveData.statsPermanents.attackDamage > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.attackDamage = (int)stat.maxStat;
                    }
                    break;
                case StatType.AttackSpeed:
                    _saveManager.saveData.statsPermanents.attackSpeed = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.attackSpeed = (float)Math.Round(_saveManager.saveData.statsPermanents.attackSpeed, 2);
                    if (_saveManager.saveData.statsPermanents.attackSpeed > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.attackSpeed = stat.maxStat;
                    }
                    break;
                case StatType.CriticalChance:
                    _saveManager.saveData.statsPermanents.criticalChance = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.criticalChance = (float)Math.Round(_saveManager.saveData.statsPermanents.criticalChance, 2);
                    if (_saveManager.saveData.statsPermanents.criticalChance > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.criticalChance = stat.maxStat;
                    }
                    break;
                case StatType.CriticalDamage:
                    _saveManager.saveData.statsPermanents.criticalDamage = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.criticalDamage = (float)Math.Round(_saveManager.saveData.statsPermanents.criticalDamage, 2);
                    if (_saveManager.saveData.statsPermanents.criticalDamage > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.criticalDamage = stat.maxStat;
                    }
                    break;
                case StatType.GoldEarnings:
                    _saveManager.saveData.statsPermanents.goldEarnings = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.goldEarnings = (float)Math.Round(_saveManager.saveData.statsPermanents.goldEarnings, 2);
                    if (_saveManager.saveData.statsPermanents.goldEarnings > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.goldEarnings = stat.maxStat;
                    }
                    break;
                case StatType.PotionsUpgrade:
                    _saveManager.saveData.statsPermanents.potionsUpgrade = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.potionsUpgrade = (float)Math.Round(_saveManager.saveData.statsPermanents.potionsUpgrade, 2);
                    if (_saveManager.saveData.statsPermanents.potionsUpgrade > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.potionsUpgrade = stat.maxStat;
                    }
                    break;
                case StatType.InvulnerabilityTime:
                    _saveManager.saveData.statsPermanents.invulnerabilityTime = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.invulnerabilityTime = (float)Math.Round(_saveManager.saveData.statsPermanents.invulnerabilityTime, 2);
                    if (_saveManager.saveData.statsPermanents.invulnerabilityTime > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.invulnerabilityTime = stat.maxStat;
                    }
                    break;
                case StatType.ManaCost:
                    // For ManaCost and EntryCost the comparison is reversed, so maxStat acts as a
                    // floor for a value that drops with a negative skillUpgrade. For example,
                    // initialStat 1, skillUpgrade -0.05 and level 6 give 0.7, and with maxStat
                    // 0.75 the stored value is 0.75. ManaCost keeps three decimals and EntryCost
                    // keeps two.
                    _saveManager.saveData.statsPermanents.manaCost = stat.initialStat + (stat.GetActualLevel() * stat.skillUpgrade);
                    _saveManager.saveData.statsPermanents.manaCost = (float)Math.Round(_saveManager.saveData.statsPermanents.manaCost, 3);
                    if (_saveManager.saveData.statsPermanents.manaCost < stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.manaCost = stat.maxStat;
                    }
                    break;
                case StatType.EntryCost:
                    _saveManager.saveData.statsPermanents.entryCost = stat.initialStat + (stat.GetActualLevel() * stat.skillUpgrade);
                    _saveManager.saveData.statsPermanents.entryCost = (float)Math.Round(_saveManager.saveData.statsPermanents.entryCost, 2);
                    if (_saveManager.saveData.statsPermanents.entryCost < stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.entryCost = stat.maxStat;
                    }
                    break;
                case StatType.ResurrectionChance:
                    _saveManager.saveData.statsPermanents.resurrectionChance = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.resurrectionChance = (float)Math.Round(_saveManager.saveData.statsPermanents.resurrectionChance, 2);
                    if (_saveManager.saveData.statsPermanents.resurrectionChance > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.resurrectionChance = stat.maxStat;
                    }
                    break;
                case StatType.DropChance:
                    _saveManager.saveData.statsPermanents.dropChance = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.dropChance = (float)Math.Round(_saveManager.saveData.statsPermanents.dropChance, 2);
                    if (_saveManager.saveData.statsPermanents.dropChance > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.dropChance = stat.maxStat;
                    }
                    break;
                case StatType.MovementSpeed:
                    _saveManager.saveData.statsPermanents.movementSpeed = (stat.GetActualLevel() * stat.skillUpgrade) + stat.initialStat;
                    _saveManager.saveData.statsPermanents.movementSpeed = (float)Math.Round(_saveManager.saveData.statsPermanents.movementSpeed, 2);
                    if (_saveManager.saveData.statsPermanents.movementSpeed > stat.maxStat)
                    {
                        _saveManager.saveData.statsPermanents.movementSpeed = stat.maxStat;
                    }
                    break;
            }
            // SaveLocal runs inside the loop, once for each button, after that stat's value has
            // been written.
            SaveManager.Instance.SaveLocal();
        }
    }

    /// <summary>
    /// Redraws every stat button from its stat and the current gold. Locked stats are hidden.
    /// Unlocked ones take one of three looks: maxed, affordable with gold, or not affordable, and
    /// level zero then overrides the label and icon.
    /// </summary>
    public void UpdateAllButtons(bool animEntry = false)
    {
        for (int i = 0; i < statsButtons.Length; i++)
        {
            Stat stat = statsButtons[i].statData;
            TextMeshProUGUI levelTxt = statsButtons[i].text;
            Image frame = statsButtons[i].frame;
            Image icon = statsButtons[i].icon;
            GameObject imgGems = statsButtons[i].front;

            if (stat.GetUnlocked())
            {
                if (animEntry)
                {
                    // Zero scale keeps the button invisible until AnimateAllButtonsEntry grows it
                    // back to 1. Without it, buttons would show at full size before animating.
                    statsButtons[i].transform.localScale = Vector3.zero;
                }
                statsButtons[i].gameObject.SetActive(true);
                levelTxt.gameObject.SetActive(true);
                frame.gameObject.SetActive(true);
                icon.gameObject.SetActive(true);
                imgGems.SetActive(true);

                // The aura is reset to its idle start scale, hidden and set to 0.6 alpha, which is
                // the state IdleAnimation expects before each pulse.
                Image imgAura = statsButtons[i].aura;
                imgAura.transform.localScale = new Vector3(idleAuraScaleInit, idleAuraScaleInit, idleAuraScaleInit);
                imgAura.gameObject.SetActive(false);
                imgAura.color = new Color(1, 1, 1, .6f);

                // Only an exact match with maxLevels counts as maxed. That case shows the
                // localized "max" label and hides the front object.
                if (stat.GetActualLevel() == stat.maxLevels)
                {
                    levelTxt.text = LocalizationManager.Instance.GetLocalizedValue("max");
                    frame.color = new Color(246f / 255f, 208f / 255f, 86f / 255f, 1);
                    icon.color = new Color(1, 1, 1, 1);
                    icon.overrideSprite = stat.iconColor;
                    levelTxt.color = new Color(117f / 255f, 71f / 255f, 21f / 255f, 1);
                    imgGems.SetActive(false);
                }
                else
                {
                    // Only gold decides the button look here, while the detail panel also accepts
                    // gems. The front object is shown only when gold falls short.
                    if (SaveManager.Instance.saveData.Gold >= stat.GetActualCost())
                    {
                        frame.color = new Color(1, 1, 1, 1);
                        icon.color = new Color(1, 1, 1, 1);
                        icon.overrideSprite = stat.iconColor;
                        levelTxt.color = new Color(10f / 255f, 18f / 255f, 25f / 255f, 1);
                        imgGems.SetActive(false);
                    }
                    else
                    {
                        frame.color = new Color(114f / 255f, 114f / 255f, 114f / 255f, 1);
                        icon.color = new Color(91f / 255f, 91f / 255f, 116f / 255f, 1);
                        icon.overrideSprite = stat.iconColor;
                        levelTxt.color = Color.white;
                        imgGems.SetActive(true);
                    }

                    // Level zero replaces the label with the localized "unlock" text and swaps in
                    // the gray icon at full white tint, overriding the icon tint chosen above. The
                    // frame and label colors from the gold check stay.
                    if (stat.GetActualLevel() == 0)
                    {
                        levelTxt.text = LocalizationManager.Instance.GetLocalizedValue("unlock");
                        icon.color = new Color(1, 1, 1, 1);
                        icon.overrideSprite = stat.iconGray;
                    }
                    else
                    {
                        // For example, level 3 of 10 reads "3/10".
                        levelTxt.text = "" + stat.GetActualLevel() + "/" + stat.maxLevels;
                    }
                }
            }
            else
            {
                statsButtons[i].gameObject.SetActive(false);
            }
        }

        // Started after the loop, so every unlocked button is already at zero scale before any of
        // them grows.
        if (animEntry)
        {
            StartCoroutine(AnimateAllButtonsEntry());
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then animates the unlocked buttons one after another. Each
    /// starts tipped 90 degrees on x and tweens to scale 1 and rotation 0. The loop waits
    /// entryScaleTime per button, so with the default 0.1 s, five unlocked buttons take about 0.5
    /// s.
    /// </summary>
    public IEnumerator AnimateAllButtonsEntry()
    {
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < statsButtons.Length; i++)
        {
            if (statsButtons[i].statData.GetUnlocked())
            {
                Vector3 v = new Vector3(1, 1, 1);
                statsButtons[i].transform.localEulerAngles = new Vector3(90, 0, 0);
                LeanTween.scale(statsButtons[i].gameObject, v, entryScaleTime).setEase(entryEaseType);
                LeanTween.rotateX(statsButtons[i].gameObject, 0, entryRotationTime).setEase(entryEaseType);

                yield return new WaitForSeconds(entryScaleTime);

                // Cancelling after entryScaleTime cuts off the rotation tween, which runs longer
                // with the defaults (0.15 s against 0.1 s). The angles are therefore snapped to
                // zero here so the button ends flat.
                LeanTween.cancel(statsButtons[i].gameObject);
                statsButtons[i].transform.localEulerAngles = Vector3.zero;
            }
        }

        // The idle pulse loop begins only once every button has finished its entry.
        StartCoroutine(IdleAnimation());
    }

    /// <summary>
    /// Every timeBetweenIdle seconds, pulses the aura of each unlocked, not-maxed stat that current
    /// gold can pay for. It then starts a fresh copy of itself, so the pulses repeat while the
    /// coroutine keeps running.
    /// </summary>
    public IEnumerator IdleAnimation()
    {
        yield return new WaitForSeconds(timeBetweenIdle);

        for (int i = 0; i < statsButtons.Length; i++)
        {
            Stat stat = statsButtons[i].statData;
            if (stat.GetUnlocked() && SaveManager.Instance.saveData.Gold >= stat.GetActualCost()
                && stat.GetActualLevel() != stat.maxLevels)
            {
                Image imgAura = statsButtons[i].aura;
                imgAura.transform.localScale = new Vector3(idleAuraScaleInit, idleAuraScaleInit, idleAuraScaleInit);
                imgAura.gameObject.SetActive(true);

                // The scale tween rises by idleAuraScale on x and y and ping-pongs back, while z
                // is kept. With the defaults that is 0.8 to 1.0 and back to 0.8.
                LeanTween.scale(imgAura.gameObject, new Vector3(imgAura.transform.localScale.x + idleAuraScale, imgAura.transform.localScale.y + idleAuraScale,
                    imgAura.transform.localScale.z), idleAuraTime).setEase(idleEaseType).setLoopPingPong(1);
                // Alpha fades to 0 alongside the scale. On completion the aura is hidden and its
                // alpha restored to 0.6, so the next pulse starts visible.
                LeanTween.alpha(imgAura.GetComponent<RectTransform>(), 0, idleAuraTime).setOnComplete(() =>
                {
                    imgAura.gameObject.SetActive(false);
                    imgAura.color = new Color(1, 1, 1, .6f);
                });
            }
        }

        StartCoroutine(IdleAnimation());
    }

    /// <summary>
    /// When the given stat stands at exactly level 1 and lists dependents, any still-locked
    /// dependent is unlocked, and at other levels only the refresh runs. Costs are then recomputed
    /// for every stat and the buttons are redrawn without the entry animation.
    /// </summary>
    public void UpgradeStat(Stat statData)
    {
        if (statData.GetActualLevel() == 1 && statData.statsToUnlock.Length > 0)
        {
            for (int i = 0; i < statData.statsToUnlock.Length; i++)
            {
                if (!statData.statsToUnlock[i].GetUnlocked())
                {
                    statData.statsToUnlock[i].SetUnlocked(true);
                }
            }
        }

        UpdateActualCost();
        UpdateAllButtons();
    }

    /// <summary>
    /// Each stat recomputes its own cost. GetActualCost is read by UpdateAllButtons and
    /// FillUpgradePanelInfo, so this must run before them to show current prices.
    /// </summary>
    public void UpdateActualCost()
    {
        for (int i = 0; i < statsButtons.Length; i++)
        {
            statsButtons[i].statData.UpdateCost();            
        }
    }

    public void ResetTemp()
    {
        tempStatData = null;
    }

    /// <summary>
    /// Fills the detail panel for one stat and binds its purchase buttons. With fill false, a panel
    /// already active and showing this stat's name makes the method return at once, so a repeated
    /// click changes nothing. Otherwise fill false also plays the opening tween, while fill true
    /// redraws the contents in place with no early return and no animation.
    /// </summary>
    public void FillUpgradePanelInfo(Stat statData, UnityAction functionCoins, UnityAction functionGems, bool fill = false)
    {
        if (!fill && pnlUpgradeData.activeSelf && txtName.text == LocalizationManager.Instance.GetLocalizedValue(statData.nameKey))
        {
            return;
        }
        // Stored before drawing so that OnEnable can rebuild this exact panel with the same
        // callbacks.
        tempStatData = statData;
        tempFunctionCoins = functionCoins;
        tempFunctionGems = functionGems;
        
        infoUI.FillData(statData);
        
        // A maxed stat hides the details and purchase buttons and shows only the final value.
        // Percentage stats show the stored fraction times 100, so a criticalChance of 0.25 reads
        // "25%".
        if (statData.GetActualLevel() == statData.maxLevels)
        {
            txtLevelInfo.text = LocalizationManager.Instance.GetLocalizedValue("max");
            txtLevelInfo.color = new Color(117f / 255f, 71f / 255f, 21f / 255f, 1);
            // GetChild(2) and GetChild(4) index into the panel's child order. Reordering those
            // children in the hierarchy changes which objects these lines tint and toggle.
            pnlUpgradeData.transform.GetChild(2).GetComponent<Image>().color = new Color(246f / 255f, 208f / 255f, 86f / 255f, 1);
            imgIconInfo.color = new Color(1, 1, 1, 1);
            imgIconInfo.overrideSprite = statData.iconColor;
            pnlUpgradeData.transform.GetChild(4).gameObject.SetActive(false);
            pnlDetails.gameObject.SetActive(false);
            pnlUpgradeButtons.SetActive(false);
            pnlMaximum.SetActive(true);
            txtMaxLevel.gameObject.SetActive(true);
            switch (statData.statType)
            {
                case StatType.Life:
                    txtMaxLevel.text = "" + SaveManager.Instance.saveData.statsPermanents.maxLife;
                    break;
                case StatType.Mana:
                    txtMaxLevel.text = "" + SaveManager.Instance.saveData.statsPermanents.maxMana;
                    break;
                case StatType.Resistance:
                    txtMaxLevel.text = "" + SaveManager.Instance.saveData.statsPermanents.resistance;
                    break;
                case StatType.SpellPower:
                    txtMaxLevel.text = "" + SaveManager.Instance.saveData.statsPermanents.spellPower;
                    break;
                case StatType.AttackDamage:
                    txtMaxLevel.text = "" + SaveManager.Instance.saveData.statsPermanents.attackDamage;
                    break;
                case StatType.AttackSpeed:
                    txtMaxLevel.text = "" + SaveManager.Instance.saveData.statsPermanents.attackSpeed;
                    break;
                case StatType.CriticalChance:
                    txtMaxLevel.text = "" + (SaveManager.Instance.saveData.statsPermanents.criticalChance * 100) + "%";
                    break;
                case StatType.CriticalDamage:
                    txtMaxLevel.text = "" + (SaveManager.Instance.saveData.statsPermanents.criticalDamage * 100) + "%";
                    break;
                case StatType.GoldEarnings:
                    txtMaxLevel.text = "" + (SaveManager.Instance.saveData.statsPermanents.goldEarnings * 100) + "%";
                    break;
                case StatType.PotionsUpgrade:
                    txtMaxLevel.text = "" + (SaveManager.Instance.saveData.statsPermanents.potionsUpgrade * 100) + "%";
                    break;
                case StatType.InvulnerabilityTime:
                    txtMaxLevel.text = "" + SaveManager.Instance.saveData.statsPermanents.invulnerabilityTime;
                    break;
                case StatType.ManaCost:
                    txtMaxLevel.text = "" + (SaveManager.Instance.saveData.statsPermanents.manaCost * 100) + "%";
                    break;
                case StatType.EntryCost:
                    txtMaxLevel.text = "" + (SaveManager.Instance.saveData.statsPermanents.entryCost * 100) + "%";
                    break;
                case StatType.ResurrectionChance:
                    txtMaxLevel.text = "" + (SaveManager.Instance.saveData.statsPermanents.resurrectionChance * 100) + "%";
                    break;
                case StatType.DropChance:
                    txtMaxLevel.text = "" + (SaveManager.Instance.saveData.statsPermanents.dropChance * 100) + "%";
                    break;
                case StatType.MovementSpeed:
                    txtMaxLevel.text = "" + SaveManager.Instance.saveData.statsPermanents.movementSpeed;
                    break;
            }
        }
        else
        {
            // The panel looks affordable if either currency covers its cost, and each purchase
            // button is then enabled only for the currency that does.
            if (SaveManager.Instance.saveData.Gold >= statData.GetActualCost()
                || SaveManager.Instance.saveData.Gems >= statData.GetActualGemsCost())
            {
                pnlUpgradeData.transform.GetChild(2).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                imgIconInfo.color = new Color(1, 1, 1, 1);
                imgIconInfo.overrideSprite = statData.iconColor;
                txtLevelInfo.color = new Color(10f / 255f, 18f / 255f, 25f / 255f, 1);
                pnlUpgradeData.transform.GetChild(4).gameObject.SetActive(false);

                if(SaveManager.Instance.saveData.Gold >= statData.GetActualCost())
                {
                    btUpgradeCoins.interactable = true;
                    btUpgradeCoins.transform.GetChild(0).GetComponent<Image>().color = new Color(10f / 255f, 74f / 255f, 40f / 255f, 1);
                    btUpgradeCoins.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.white;
                    // Listeners are cleared before adding, so callbacks from a previously shown
                    // stat do not stack. The purchase callback is added first, so the click
                    // animation runs after it. The disabled branches leave old listeners in place,
                    // but a Unity Button that is not interactable does not invoke onClick.
                    btUpgradeCoins.onClick.RemoveAllListeners();
                    btUpgradeCoins.onClick.AddListener(functionCoins);
                    btUpgradeCoins.onClick.AddListener(() => { OnClickAnimation(btUpgradeCoins.gameObject, imgAuraBtUpgradeCoins); });
                }
                else
                {
                    btUpgradeCoins.interactable = false;
                    btUpgradeCoins.transform.GetChild(0).GetComponent<Image>().color = new Color(45f / 255f, 45f / 255f, 45f / 255f, 1);
                    btUpgradeCoins.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().color = new Color(184f / 255f, 184f / 255f, 184f / 255f, 1);
                }
                if (SaveManager.Instance.saveData.Gems >= statData.GetActualGemsCost())
                {
                    btUpgradeGems.interactable = true;
                    btUpgradeGems.transform.GetChild(0).GetComponent<Image>().color = new Color(10f / 255f, 74f / 255f, 40f / 255f, 1);
                    btUpgradeGems.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.white;
                    btUpgradeGems.onClick.RemoveAllListeners();
                    btUpgradeGems.onClick.AddListener(functionGems);
                    btUpgradeGems.onClick.AddListener(() => { OnClickAnimation(btUpgradeGems.gameObject, imgAuraBtUpgradeGems); });
                }
                else
                {
                    btUpgradeGems.interactable = false;
                    btUpgradeGems.transform.GetChild(0).GetComponent<Image>().color = new Color(45f / 255f, 45f / 255f, 45f / 255f, 1);
                    btUpgradeGems.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().color = new Color(184f / 255f, 184f / 255f, 184f / 255f, 1);
                }
            }
            else
            {
                // When neither currency is enough, both buttons are disabled and the panel's child
                // 4 is shown.
                pnlUpgradeData.transform.GetChild(2).GetComponent<Image>().color = new Color(114f / 255f, 114f / 255f, 114f / 255f, 1);
                imgIconInfo.color = new Color(91f / 255f, 91f / 255f, 116f / 255f);
                imgIconInfo.overrideSprite = statData.iconColor;
                txtLevelInfo.color = Color.white;
                pnlUpgradeData.transform.GetChild(4).gameObject.SetActive(true);

                btUpgradeGems.interactable = false;
                btUpgradeGems.transform.GetChild(0).GetComponent<Image>().color = new Color(45f / 255f, 45f / 255f, 45f / 255f, 1);
                btUpgradeGems.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().color = new Color(184f / 255f, 184f / 255f, 184f / 255f, 1);
                btUpgradeCoins.interactable = false;
                btUpgradeCoins.transform.GetChild(0).GetComponent<Image>().color = new Color(45f / 255f, 45f / 255f, 45f / 255f, 1);
                btUpgradeCoins.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().color = new Color(184f / 255f, 184f / 255f, 184f / 255f, 1);
            }

            if (statData.GetActualLevel() == 0)
            {
                // Level zero swaps the label to "unlock" and shows the gray icon at full tint,
                // overriding the icon chosen by the affordability check.
                txtLevelInfo.text = LocalizationManager.Instance.GetLocalizedValue("unlock");
                imgIconInfo.color = new Color(1, 1, 1, 1);
                imgIconInfo.overrideSprite = statData.iconGray;
            }
            else
            {
                txtLevelInfo.text = "" + statData.GetActualLevel() + "/" + statData.maxLevels;
            }
            pnlDetails.gameObject.SetActive(true);
            pnlUpgradeButtons.SetActive(true);
            pnlMaximum.SetActive(false);
            txtMaxLevel.gameObject.SetActive(false);
            // Cost labels are written in every case that is not maxed, including when the buttons
            // are disabled, so the price stays visible.
            btUpgradeCoins.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + statData.GetActualCost() + "<sprite=0>";
            btUpgradeGems.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + statData.GetActualGemsCost() + "<sprite=1>";

        }
        // The early-return check at the top compares against this text, so it has to be set on
        // every path.
        txtName.text = LocalizationManager.Instance.GetLocalizedValue(statData.nameKey);
        
        // Shows the current permanent value followed by the gain from one more level. Percentage
        // stats are multiplied by 100, so a dropChance of 0.1 with skillUpgrade 0.02 reads "10% +
        // 2%". The details are filled for maxed stats too, although that branch hides them.
        switch (statData.statType)
        {
            case StatType.Life:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.maxLife;
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade + "</color>";
                break;
            case StatType.Mana:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.maxMana;
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade + "</color>";
                break;
            case StatType.Resistance:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.resistance;
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade + "</color>";
                break;
            case StatType.SpellPower:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.spellPower * 100 + "%";
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade * 100 + "%</color>";
                break;
            case StatType.AttackDamage:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.attackDamage;
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade + "</color>";
                break;
            case StatType.AttackSpeed:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.attackSpeed;
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade + "</color>";
                break;
            case StatType.CriticalChance:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.criticalChance * 100 + "%";
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade * 100 + "%</color>";
                break;
            case StatType.CriticalDamage:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.criticalDamage * 100 + "%";
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade * 100 + "%</color>";
                break;
            case StatType.GoldEarnings:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.goldEarnings * 100 + "%";
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade * 100 + "%</color>";
                break;
            case StatType.PotionsUpgrade:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.potionsUpgrade * 100 + "%";
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade * 100 + "%</color>";
                break;
            case StatType.InvulnerabilityTime:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.invulnerabilityTime;
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade + "</color>";
                break;
            case StatType.ManaCost:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.manaCost * 100 + "%";
                // ManaCost and EntryCost print a minus sign and flip skillUpgrade's sign, so a
                // skillUpgrade of -0.05 reads "- 5%".
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> - " + (statData.skillUpgrade * 100 * -1) + "%</color>";
                break;
            case StatType.EntryCost:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.entryCost * 100 + "%";
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> - " + (statData.skillUpgrade * 100 * -1) + "%</color>";
                break;
            case StatType.ResurrectionChance:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.resurrectionChance * 100 + "%";
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade * 100 + "%</color>";
                break;
            case StatType.DropChance:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.dropChance * 100 + "%";
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade * 100 + "%</color>";
                break;
            case StatType.MovementSpeed:
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + SaveManager.Instance.saveData.statsPermanents.movementSpeed;
                pnlDetails.GetChild(1).GetComponent<TextMeshProUGUI>().text += "<color=#5AEB61FF> + " + statData.skillUpgrade + "</color>";
                break;
        }

        if (!fill)
        {
            // The opening tween starts at fillScaleInit and alpha 0, shrinks to 1 while fading in
            // over fillTime, and then plays the smoke particles. The info text is hidden at the
            // same time.
            pnlUpgradeData.transform.localScale = new Vector3(fillScaleInit, fillScaleInit, fillScaleInit);
            pnlUpgradeData.GetComponent<CanvasGroup>().alpha = 0;
            pnlUpgradeData.SetActive(true);
            txtInfoRight.SetActive(false);

            LeanTween.scale(pnlUpgradeData, new Vector3(1, 1, 1), fillTime).setEase(fillEaseType);
            LeanTween.alphaCanvas(pnlUpgradeData.GetComponent<CanvasGroup>(), 1, fillTime).setOnComplete(() =>
            {
                smokeParticles.Play();
            });
        }
    }

    /// <summary>
    /// Plays the click sound, bumps the button's x and y scale by onClickScale and tweens it back
    /// to 1 over onClickScaleTime, for example 1 to 1.2 and back to 1 with the defaults. The bump
    /// adds to the current scale, so a second click mid-tween at 1.1 jumps to 1.3 before returning
    /// to 1.
    /// </summary>
    public void OnClickAnimation(GameObject button, GameObject imgAura = null)
    {
        Singleton<AudioPoolManager>.Instance.PlayAudio(clickAudio);
        button.transform.localScale = new Vector3(button.transform.localScale.x + onClickScale, button.transform.localScale.y + onClickScale, 1);
        LeanTween.scale(button, new Vector3(1, 1, 1), onClickScaleTime);
        if (imgAura != null)
        {
            // The optional aura pulse works like the idle pulse but uses the onClick values with
            // idleEaseType. On completion the aura is hidden and its alpha set back to 0.6,
            // keeping its color.
            imgAura.transform.localScale = new Vector3(onClickAuraScaleInit, onClickAuraScaleInit, onClickAuraScaleInit);
            imgAura.SetActive(true);

            LeanTween.scale(imgAura.gameObject, new Vector3(imgAura.transform.localScale.x + onClickAuraScale, imgAura.transform.localScale.y + onClickAuraScale,
            imgAura.transform.localScale.z), onClickAuraTime).setEase(idleEaseType).setLoopPingPong(1);
            LeanTween.alpha(imgAura.GetComponent<RectTransform>(), 0, onClickAuraTime).setOnComplete(() =>
            {
                imgAura.gameObject.SetActive(false);
                imgAura.GetComponent<Image>().color = new Color(imgAura.GetComponent<Image>().color.r, imgAura.GetComponent<Image>().color.g,
                    imgAura.GetComponent<Image>().color.b, .6f);
            });            
        }
    }
}
