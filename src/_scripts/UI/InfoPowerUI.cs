/*
 * Fills a shared info popup for either a spell or a talent, localizing the title, type label and
 * description and tinting the type label with InGameUI's colors. A spell that is not equipped gets
 * an Equip button wired to the caller's action, while an equipped spell or any talent shows only
 * the acknowledge button. _isSpell remembers which fill ran last so callers can query it through
 * GetIsSpell.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoPowerUI : MonoBehaviour
{
    public Image imgIcon;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtType;
    public TextMeshProUGUI txtDescription;
    public Button btEquip;
    public GameObject btBack;
    public GameObject btNice;

    /// <summary>
    /// True until FillTalentData runs.
    /// </summary>
    private bool _isSpell = true;

    public void CloseInfo()
    {
        gameObject.SetActive(false);
    }

    public void FillSpellData(Spell spell, UnityEngine.Events.UnityAction action)
    {
        imgIcon.overrideSprite = spell.iconSprite;
        txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(spell.nameKey);
        txtType.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("spell");
        txtType.color = SemiSingleton<InGameUI>.Instance.spellColor;

        txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(spell.descriptionKey);
        if (SemiSingleton<InventoryManager>.Instance.equippedSpell == spell)
        {
            btBack.SetActive(false);
            btNice.SetActive(true);
            btEquip.gameObject.SetActive(false);
        }
        else
        {
            btBack.SetActive(true);
            btNice.SetActive(false);
            btEquip.gameObject.SetActive(true);
            // The same button is reused on every open, so old listeners are cleared first; without
            // this, earlier spells' actions would also fire. The caller's action runs before
            // CloseInfo hides the popup.
            btEquip.onClick.RemoveAllListeners();
            btEquip.onClick.AddListener(action);
            btEquip.onClick.AddListener(CloseInfo);
        }

        _isSpell = true;
    }

    public void FillTalentData(Talent talent)
    {
        imgIcon.overrideSprite = talent.iconSprite;
        txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(talent.nameKey);
        txtType.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("talent");
        txtType.color = SemiSingleton<InGameUI>.Instance.talentColor;

        txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(talent.descriptionKey);

        btBack.SetActive(false);
        btNice.SetActive(true);
        btEquip.gameObject.SetActive(false);

        _isSpell = false;
    }

    public bool GetIsSpell()
    {
        return _isSpell;
    }
}
