/*
 * Shows the player's hero card: a Sir or Lady name line with a colored title picked by level tier,
 * the localized level, and nine stat values written into child text fields by position.
 * FillStatsWithData reads the saved level and name from SaveManager, uses GetIndexFromLvl to
 * choose an entry from the color and tittle arrays in data, and takes the stats from PlayerManager
 * during a match or from the saved permanent stats otherwise. Start fills the card once and
 * OnEnable refills it on every later activation, each optionally playing the scale-and-fade entry
 * tween. OpenBack returns to the Upgrades or Stores screen, according to the flag set through
 * SetOpenedFrom.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class MyHeroUI : MonoBehaviour
{
    /// <summary>
    /// Its TextMeshProUGUI descendants receive the stats by position: 0 max life, 1 max mana, 2
    /// resistance, 3 attack damage, 4 spell power, 5 critical chance, 6 critical damage, 7 attack
    /// speed, 8 movement speed; any text after the ninth is left unchanged.
    /// </summary>
    public GameObject parentTextToFill;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtLevel;
    public GameObject pnlData;

    /// <summary>
    /// Its color and tittle arrays are indexed by GetIndexFromLvl, so each needs entries up to
    /// index 36 to cover every reachable level.
    /// </summary>
    public RoyalTittleData data;

    [Header("Entry Animation")]
    public bool animateEntry;
    /// <summary>
    /// The panel starts at this scale in AnimateEntry and tweens to 1, so the default 10 makes it
    /// shrink into place.
    /// </summary>
    public float entryScaleInit = 10f;
    public float entryTime = 0.5f;
    public LeanTweenType entryEaseType;

    /// <summary>
    /// Chooses where OpenBack goes; it stays false, which leads to the stores, unless
    /// SetOpenedFrom(true) is called.
    /// </summary>
    bool openedFromUpgrades = false;
    /// <summary>
    /// Set at the end of Start. Unity calls OnEnable before Start on first activation, so this flag
    /// keeps OnEnable from filling and animating on that first pass and lets later re-enables
    /// refresh the card.
    /// </summary>
    private bool _init;

    // Start is called before the first frame update
    void Start()
    {
        FillStatsWithData();

        if (animateEntry)
        {
            // The panel is hidden first; AnimateEntry resets its scale and alpha and turns it back
            // on.
            pnlData.SetActive(false);
            AnimateEntry();
        }

        _init = true;
    }

    private void OnEnable()
    {
        if (_init)
        {
            FillStatsWithData();

            if (animateEntry)
            {
                pnlData.SetActive(false);
                AnimateEntry();
            }
        }
    }

    public void OpenBack()
    {
        // The menu manager is flagged before the screen switch, and the destination is the one
        // recorded by SetOpenedFrom.
        SemiSingleton<UIMenuManager>.Instance.SetComingFromMyHero(true);

        if (openedFromUpgrades)
        {
            SemiSingleton<UIMenuManager>.Instance.OpenUpgrades();
        }
        else
        {
            SemiSingleton<UIMenuManager>.Instance.OpenStores();
        }
    }

    public void FillStatsWithData()
    {
        // The level picks one tier index, and that same index selects both the title color and the
        // title localization key.
        int index = GetIndexFromLvl(Singleton<SaveManager>.Instance.saveData.statsPermanents.level);

        Color32 color = data.color[index];
        // Builds an RRGGBB string for the rich-text color tag from the byte channels, ignoring
        // alpha; for example (255, 128, 0) gives FF8000.
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        string title = string.Empty;

        if (Singleton<SaveManager>.Instance.saveData.isSir)
        {
            title = Singleton<LocalizationManager>.Instance.GetLocalizedValue(data.tittle[index]);
            txtName.text = "SIR " + Singleton<SaveManager>.Instance.saveData.HeroName + " <color=#" + hex + ">" + title + "</color>";
        }

        else
        {
            // A separate key, the tier key plus "_lady", is looked up only when the system
            // language is Spanish; every other language uses the same key as the Sir branch.
            if (Application.systemLanguage.ToString().Equals("Spanish"))
            {
                title = Singleton<LocalizationManager>.Instance.GetLocalizedValue(data.tittle[index] + "_lady");
            }

            else
            {
                title = Singleton<LocalizationManager>.Instance.GetLocalizedValue(data.tittle[index]);
            }

            txtName.text = "LADY " + Singleton<SaveManager>.Instance.saveData.HeroName + " <color=#" + hex + ">" + title + "</color>";
        }
        // Shows the localized "level" word followed by the raw saved level number.
        txtLevel.text = "" + Singleton<LocalizationManager>.Instance.GetLocalizedValue("level") + " " + Singleton<SaveManager>.Instance.saveData.statsPermanents.level;

        // The children are collected on every call, so adding or reordering text children changes
        // which stat each one shows.
        var texts = parentTextToFill.GetComponentsInChildren<TextMeshProUGUI>();
        int count = texts.Length;

        // During a match the current in-run stats come from PlayerManager; in any other state the
        // saved permanent stats are shown.
        if (Singleton<GameManager>.Instance.GetState() == State.Game)
        {
            for (int i = 0; i < count; i++)
            {
                switch (i)
                {
                    case 0:
                        texts[i].text = "" + SemiSingleton<PlayerManager>.Instance.statsTemp.maxLife;
                        break;
                    case 1:
                        texts[i].text = "" + SemiSingleton<PlayerManager>.Instance.statsTemp.maxMana;
                        break;
                    case 2:
                        texts[i].text = "" + SemiSingleton<PlayerManager>.Instance.statsTemp.resistance;
                        break;
                    case 3:
                        texts[i].text = "" + SemiSingleton<PlayerManager>.Instance.statsTemp.attackDamage;
                        break;
                    case 4:
                        texts[i].text = "" + SemiSingleton<PlayerManager>.Instance.statsTemp.spellPower;
                        break;
                    case 5:
                        // Critical chance and damage are stored as fractions and shown as
                        // percentages; for example 0.25 becomes "25%".
                        texts[i].text = "" + (SemiSingleton<PlayerManager>.Instance.statsTemp.criticalChance * 100f) + "%";
                        break;
                    case 6:
                        texts[i].text = "" + (SemiSingleton<PlayerManager>.Instance.statsTemp.criticalDamage * 100f) + "%";
                        break;
                    case 7:
                        texts[i].text = "" + SemiSingleton<PlayerManager>.Instance.statsTemp.attackSpeed;
                        break;
                    case 8:
                        texts[i].text = "" + SemiSingleton<PlayerManager>.Instance.statsTemp.movementSpeed;
                        break;
                }
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                switch (i)
                {
                    case 0:
                        texts[i].text = "" + Singleton<SaveManager>.Instance.saveData.statsPermanents.maxLife;
                        break;
                    case 1:
                        texts[i].text = "" + Singleton<SaveManager>.Instance.saveData.statsPermanents.maxMana;
                        break;
                    case 2:
                        texts[i].text = "" + Singleton<SaveManager>.Instance.saveData.statsPermanents.resistance;
                        break;
                    case 3:
                        texts[i].text = "" + Singleton<SaveManager>.Instance.saveData.statsPermanents.attackDamage;
                        break;
                    case 4:
                        texts[i].text = "" + Singleton<SaveManager>.Instance.saveData.statsPermanents.spellPower;
                        break;
                    case 5:
                        texts[i].text = "" + (Singleton<SaveManager>.Instance.saveData.statsPermanents.criticalChance * 100f) + "%";
                        break;
                    case 6:
                        texts[i].text = "" + (Singleton<SaveManager>.Instance.saveData.statsPermanents.criticalDamage * 100f) + "%";
                        break;
                    case 7:
                        texts[i].text = "" + Singleton<SaveManager>.Instance.saveData.statsPermanents.attackSpeed;
                        break;
                    case 8:
                        texts[i].text = "" + Singleton<SaveManager>.Instance.saveData.statsPermanents.movementSpeed;
                        break;
                }
            }
        }     

    }

    /// <summary>
    /// Requires a CanvasGroup on pnlData. Scale goes from entryScaleInit to 1 and alpha from 0 to
    /// 1, both over entryTime; only the scale tween uses entryEaseType.
    /// </summary>
    public void AnimateEntry()
    {
        pnlData.transform.localScale = new Vector3(entryScaleInit, entryScaleInit, entryScaleInit);
        pnlData.GetComponent<CanvasGroup>().alpha = 0;
        pnlData.SetActive(true);
        LeanTween.scale(pnlData, Vector3.one, entryTime).setEase(entryEaseType);
        LeanTween.alphaCanvas(pnlData.GetComponent<CanvasGroup>(), 1, entryTime);
    }

    /// <summary>
    /// Call this before the player leaves the screen, so OpenBack knows which screen to return to.
    /// </summary>
    public void SetOpenedFrom(bool fromUpgrades)
    {
        openedFromUpgrades = fromUpgrades;
    }

    public void OpenEditName()
    {
        SemiSingleton<UIMenuManager>.Instance.SetComingFromMyHero(true);
        SemiSingleton<UIMenuManager>.Instance.OpenHeroName();
    }

    /// <summary>
    /// Maps a level to a tier from 0 to 36 using fixed ranges: 1-4 and 5-9, then steps of ten up to
    /// 99, fifteen from 100 to 159, and twenty from 160, except 200-239, which spans forty. Levels
    /// below 1 match no range and keep the default 0, and 600 and above give 36. For example, level
    /// 37 falls in 30-39 and returns 4, and level 250 falls in 240-259 and returns 18.
    /// </summary>
    public int GetIndexFromLvl(int lvl)
    {
        int returnedValue = 0;

        if (lvl >= 1 && lvl <= 4)
        {
            returnedValue = 0;
        }

        else if (lvl >= 5 && lvl <= 9)
        {
            returnedValue = 1;
        }

        else if (lvl >= 10 && lvl <= 19)
        {
            returnedValue = 2;
        }

        else if (lvl >= 20 && lvl <= 29)
        {
            returnedValue = 3;
        }

        else if (lvl >= 30 && lvl <= 39)
        {
            returnedValue = 4;
        }

        else if (lvl >= 40 && lvl <= 49)
        {
            returnedValue = 5;
        }

        else if (lvl >= 50 && lvl <= 59)
        {
            returnedValue = 6;
        }

        else if (lvl >= 60 && lvl <= 69)
        {
            returnedValue = 7;
        }

        else if (lvl >= 70 && lvl <= 79)
        {
            returnedValue = 8;
        }

        else if (lvl >= 80 && lvl <= 89)
        {
            returnedValue = 9;
        }

        else if (lvl >= 90 && lvl <= 99)
        {
            returnedValue = 10;
        }

        else if (lvl >= 100 && lvl <= 114)
        {
            returnedValue = 11;
        }

        else if (lvl >= 115 && lvl <= 129)
        {
            returnedValue = 12;
        }

        else if (lvl >= 130 && lvl <= 144)
        {
            returnedValue = 13;
        }

        else if (lvl >= 145 && lvl <= 159)
        {
            returnedValue = 14;
        }

        else if (lvl >= 160 && lvl <= 179)
        {
            returnedValue = 15;
        }

        else if (lvl >= 180 && lvl <= 199)
        {
            returnedValue = 16;
        }

        else if (lvl >= 200 && lvl <= 239)
        {
            returnedValue = 17;
        }

        else if (lvl >= 240 && lvl <= 259)
        {
            returnedValue = 18;
        }

        else if (lvl >= 260 && lvl <= 279)
        {
            returnedValue = 19;
        }

        else if (lvl >= 280 && lvl <= 299)
        {
            returnedValue = 20;
        }

        else if (lvl >= 300 && lvl <= 319)
        {
            returnedValue = 21;
        }

        else if (lvl >= 320 && lvl <= 339)
        {
            returnedValue = 22;
        }

        else if (lvl >= 340 && lvl <= 359)
        {
            returnedValue = 23;
        }

        else if (lvl >= 360 && lvl <= 379)
        {
            returnedValue = 24;
        }

        else if (lvl >= 380 && lvl <= 399)
        {
            returnedValue = 25;
        }

        else if (lvl >= 400 && lvl <= 419)
        {
            returnedValue = 26;
        }

        else if (lvl >= 420 && lvl <= 439)
        {
            returnedValue = 27;
        }

        else if (lvl >= 440 && lvl <= 459)
        {
            returnedValue = 28;
        }

        else if (lvl >= 460 && lvl <= 479)
        {
            returnedValue = 29;
        }

        else if (lvl >= 480 && lvl <= 499)
        {
            returnedValue = 30;
        }

        else if (lvl >= 500 && lvl <= 519)
        {
            returnedValue = 31;
        }

        else if (lvl >= 520 && lvl <= 539)
        {
            returnedValue = 32;
        }

        else if (lvl >= 540 && lvl <= 559)
        {
            returnedValue = 33;
        }

        else if (lvl >= 560 && lvl <= 579)
        {
            returnedValue = 34;
        }

        else if (lvl >= 580 && lvl <= 599)
        {
            returnedValue = 35;
        }

        else if (lvl >= 600)
        {
            returnedValue = 36;
        }

        return returnedValue;
    }
}
