/*
 * Shows the player's royal title. The title is picked from the saved permanent level, coloured
 * with the matching titleData entry, and prefixed by SIR or LADY with the hero name. CloseInfo
 * returns the menu to the upgrades state and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class RewardTitleUI : MonoBehaviour {

    public Image imgIcon;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtLevel;
    public RoyalTittleData titleData;

    public void CloseInfo() {
        SemiSingleton<UIMenuManager>.Instance.SetState(MenuState.Upgrades);
        this.gameObject.SetActive(false);
    }

    public void FillData(Sprite icon, string level) {

        // The title index comes from the saved level; the level argument is only displayed.
        int index = titleData.GetIndexFromLvl(SaveManager.Instance.saveData.statsPermanents.level);
        Color32 color = titleData.color[index];
        // Builds RRGGBB for a TextMeshPro color tag. For example, (255, 128, 0) gives FF8000;
        // alpha is dropped.
        string hexColor = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");

        string strTitle = string.Empty;
        if (SaveManager.Instance.saveData.isSir) {
            strTitle = LocalizationManager.Instance.GetLocalizedValue(titleData.tittle[index]);

            if (Application.systemLanguage.ToString().Equals("Spanish"))
                txtTitle.text = "¡SIR " + SaveManager.Instance.saveData.HeroName + "\n" + "<color=#" + hexColor + ">" + strTitle + "</color>!";
            else
                txtTitle.text = "SIR " + SaveManager.Instance.saveData.HeroName + "\n" + "<color=#" + hexColor + ">" + strTitle + "</color>!";
        } else {

            // For a Spanish system language, the lady form looks up the key with _lady appended.
            // Both Spanish branches open the line with ¡.
            if (Application.systemLanguage.ToString().Equals("Spanish")) {
                strTitle = LocalizationManager.Instance.GetLocalizedValue(titleData.tittle[index] + "_lady");
                txtTitle.text = "¡LADY " + SaveManager.Instance.saveData.HeroName + "\n" + "<color=#" + hexColor + ">" + strTitle + "</color>!";
            } else {
                strTitle = LocalizationManager.Instance.GetLocalizedValue(titleData.tittle[index]);
                txtTitle.text = "LADY " + SaveManager.Instance.saveData.HeroName + "\n" + "<color=#" + hexColor + ">" + strTitle + "</color>!";
            }
        }

        imgIcon.overrideSprite = icon;
        txtLevel.text = level;
    }
}
