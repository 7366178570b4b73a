/*
 * Shows the player's acquired spells as a grid of buttons, lets the player open a spell's info or
 * equip it, and marks the equipped spell with a selection frame. Start and OnEnable build the grid
 * through UpdatePanelSpells, which then runs AnimateEntry, and OnDisable removes the built buttons
 * again. Grid child index equals the index into acquiredSpells: child 0 is a fixed entry for spell
 * 0, and children 1 onward are created per spell. ChangeSpell and EndChangeSpell switch the grid
 * buttons between equipping directly and opening spell info.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpellsUI : MonoBehaviour
{
    public GameObject txtInfo;
    public GameObject pnlScroll;
    public GameObject prefabButtonSpell;
    public Transform pnlGrid;

    public TextMeshProUGUI txtNamePnlRight;
    public Image imgIconPnlRight;
    public Button btInfo;
    public Transform pnlSelected;

    public Button btFireball;
    public InfoPowerUI infoUI;

    public GameObject pnlChangeSpell;
    public GameObject btCancel;
    public GameObject pnlRight;
    public GameObject backgroundLeft;
    public GameObject btChange;

    public DynamicScrollFitter dynamicScroll;
    public PauseUI pauseUI;

    private InventoryManager _inventory;
    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so this flag makes OnEnable skip
    /// the rebuild until Start has done the first one.
    /// </summary>
    private bool _init;
    /// <summary>
    /// Handle of the running AnimateEntry, kept so OnDisable can stop it.
    /// </summary>
    private Coroutine _entryRoutine;

    [Header("Entry Animation")]
    public float entryScaleTime = .1f;
    public float entryRotationTime = .15f;
    public LeanTweenType entryEaseType = LeanTweenType.easeSpring;

    void Start ()
    {
        _inventory = SemiSingleton<InventoryManager>.Instance;

        UpdatePanelSpells();

        btFireball.onClick.AddListener(() =>
        {
            // Spell 0 is tied to position 0, matching the fixed grid child 0.
            OpenSpellInfo(_inventory.acquiredSpells[0], 0);
        });

        // GetSpellPosition supplies the grid index, so the frame and the right panel start on the
        // saved equipped spell.
        EquipSpell(_inventory.equippedSpell, _inventory.GetSpellPosition(_inventory.equippedSpell));

        _init = true;
    }

    void OnEnable()
    {
        if (_init)
        {
            UpdatePanelSpells();
        }
    }

    public void OnDisable()
    {
        if (_entryRoutine != null)
            StopCoroutine(_entryRoutine);

        // Counts down only to 1, so the fixed child 0 survives and only instantiated buttons go;
        // their tweens are cancelled before the objects are destroyed.
        for (int i = pnlGrid.childCount - 1; i > 0; i--)
        {
            LeanTween.cancel(pnlGrid.GetChild(i).gameObject);
            Destroy(pnlGrid.GetChild(i).gameObject);
        }
    }

    public void UpdatePanelSpells()
    {
        pnlGrid.GetChild(0).localScale = Vector3.zero;

        if (_inventory.acquiredSpells.Length > 1)
        {
            txtInfo.SetActive(false);
            pnlScroll.SetActive(true);

            // Starts at 1 because child 0 already stands for spell 0, which keeps child index
            // equal to spell index.
            for (int i = 1; i < _inventory.acquiredSpells.Length; i++)
            {
                GameObject spellFab = Instantiate(prefabButtonSpell);
                spellFab.transform.SetParent(pnlGrid, false);
                spellFab.transform.localScale = Vector3.zero;

                // A per-iteration copy for the closure; capturing the loop variable itself would
                // give every button its final value.
                int pos = i;
                spellFab.GetComponent<Button>().onClick.RemoveAllListeners();
                spellFab.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OpenSpellInfo(_inventory.acquiredSpells[pos], pos);
                });

                spellFab.transform.GetChild(0).GetComponent<Image>().overrideSprite = _inventory.acquiredSpells[i].iconSprite;
                spellFab.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(_inventory.acquiredSpells[i].nameKey);

                // EquipSpell also calls EndChangeSpell, which rewires the listeners of the
                // children created so far.
                if (_inventory.acquiredSpells[i] == _inventory.equippedSpell)
                {
                    EquipSpell(_inventory.acquiredSpells[pos], pos);
                }
            }

            dynamicScroll.ChangeSize();
            dynamicScroll.SetPosition();

            _entryRoutine = StartCoroutine(AnimateEntry());
        }
        else
        {
            txtInfo.SetActive(true);
            pnlScroll.SetActive(false);
        }
    }

    public IEnumerator AnimateEntry()
    {
        // Every child and the frame are hidden before the wait, so nothing shows at full size
        // while the pause panel is still animating.
        for (int i = 0; i < pnlGrid.childCount; i++)
        {
            pnlGrid.GetChild(i).localScale = Vector3.zero;
            pnlGrid.GetChild(i).localEulerAngles = new Vector3(90, 0, 0);
            pnlSelected.localScale = Vector3.zero;
        }

        while (pauseUI.GetIsAnimatingEntry())
        {
            yield return null;
        }

        // Children pop in one at a time: the loop waits for the current child's tweens to finish,
        // then snaps to exact values. The frame appears alongside the child whose index matches
        // the equipped spell in acquiredSpells.
        for (int i = 0; i < pnlGrid.childCount; i++)
        {
            LeanTween.scale(pnlGrid.GetChild(i).gameObject, Vector3.one, entryScaleTime).setEase(entryEaseType);
            LeanTween.rotateX(pnlGrid.GetChild(i).gameObject, 0, entryRotationTime).setEase(entryEaseType);
            if (_inventory.acquiredSpells[i] == _inventory.equippedSpell)
            {
                LeanTween.scale(pnlSelected.gameObject, Vector3.one, entryScaleTime).setEase(entryEaseType);
            }

            while (LeanTween.isTweening(pnlGrid.GetChild(i).gameObject))
            {
                yield return null;
            }

            LeanTween.cancel(pnlGrid.GetChild(i).gameObject);
            pnlGrid.GetChild(i).localScale = Vector3.one;
            pnlGrid.GetChild(i).localEulerAngles = Vector3.zero;
        }
    }

    public void OpenSpellInfo(Spell spell, int pos)
    {
        // The callback lets the info panel equip this spell at the same grid position.
        infoUI.FillSpellData(spell, () => {
            EquipSpell(spell, pos);
        });
        SemiSingleton<InGameUI>.Instance.OpenInfoPower();
    }

    /// <summary>
    /// Saves the choice in the inventory, leaves change mode, updates the right panel and moves the
    /// frame to cell pos of a four-column grid.
    /// </summary>
    public void EquipSpell(Spell spell, int pos)
    {
        _inventory.ChangeSpell(spell);
        EndChangeSpell();

        txtNamePnlRight.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(spell.nameKey);
        imgIconPnlRight.overrideSprite = spell.iconSprite;

        // row is pos divided by four and column is the remainder; e.g. pos 6 gives row 1, (1.5 -
        // 1) * 4 = 2 so column 2, and the frame lands at (36 + 588, -24 - 355) = (624, -379).
        int row = Mathf.FloorToInt(pos / 4); //parte entera
        float remaining = ((float)pos / 4f - row) * 4f;
        int column = (int)remaining;

        Vector3 position = new Vector3(36f + 294f * column, -24f - 355f * row, 0f);
        pnlSelected.localPosition = position;

        btInfo.onClick.RemoveAllListeners();
        btInfo.onClick.AddListener(() =>
        {
            OpenSpellInfo(spell, pos);
        });

        // With a single spell there is nothing to switch to, so the change button is hidden.
        if (_inventory.acquiredSpells.Length == 1)
        {
            btChange.SetActive(false);
        }
        else
        {
            btChange.SetActive(true);
        }
    }

    /// <summary>
    /// In change mode the right panel is hidden, the cancel button shown, and each grid button
    /// equips its spell instead of opening its info.
    /// </summary>
    public void ChangeSpell()
    {
        pnlChangeSpell.SetActive(true);
        btCancel.SetActive(true);
        pnlRight.SetActive(false);
        backgroundLeft.SetActive(false);

        for (int i = 0; i < pnlGrid.childCount; i++)
        {
            int pos = i;

            pnlGrid.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
            pnlGrid.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                EquipSpell(_inventory.acquiredSpells[pos], pos);
            });
        }
    }

    /// <summary>
    /// EquipSpell calls this too, so equipping always ends change mode and grid buttons go back to
    /// opening spell info.
    /// </summary>
    public void EndChangeSpell()
    {
        pnlChangeSpell.SetActive(false);
        btCancel.SetActive(false);
        pnlRight.SetActive(true);
        backgroundLeft.SetActive(true);

        for (int i = 0; i < pnlGrid.childCount; i++)
        {
            int pos = i;

            pnlGrid.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
            pnlGrid.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                OpenSpellInfo(_inventory.acquiredSpells[pos], pos);
            });
        }
    }
}
