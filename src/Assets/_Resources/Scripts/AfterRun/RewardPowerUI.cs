/*
 * Fills a reward panel with a power's localized name, its icon, and a spell or talent label
 * coloured from InGameUI. It also records the power's kind, which PowerAnimation reads through
 * GetIsSpell to pick matching particles.
 */
using TMPro;
using UnityEngine;

public class RewardPowerUI : MonoBehaviour {
    public GameObject mainImage;
    public TextMeshProUGUI txtTitulo;
    public TextMeshProUGUI txtDetalles;

    /// <summary>
    /// Stays true until FillData runs with a talent.
    /// </summary>
    private bool _isSpell = true;

    public void OnEnable() {
    }

    public void FillData(Power power) {
        txtTitulo.text = LocalizationManager.Instance.GetLocalizedValue(power.nameKey);
        mainImage.GetComponent<UnityEngine.UI.Image>().sprite = power.iconSprite;
        if (power.isSpell) {
            txtDetalles.text = LocalizationManager.Instance.GetLocalizedValue("spell");
            txtDetalles.color = SemiSingleton<InGameUI>.Instance.spellColor;
            _isSpell = true;
        } else {
            txtDetalles.text = LocalizationManager.Instance.GetLocalizedValue("talent");
            txtDetalles.color = SemiSingleton<InGameUI>.Instance.talentColor;
            _isSpell = false;
        }
    }

    public void GetIt() {

    }

    public bool GetIsSpell() {
        return _isSpell;
    }
}
