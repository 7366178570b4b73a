/*
 * Shows the detail popup for an upgrade Stat and returns to the upgrade menu when closed. FillData
 * picks one of three looks from the stat's level: maxed (gold frame, particles, max label), not
 * yet bought (gray icon, unlock label) or in progress (a level/max fraction). It then fills the
 * localized title, details, name and description from the stat's keys. CloseInfo switches
 * UIMenuManager back to the Upgrades state, reshows its canvas, hides the background and then this
 * popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoUpgradeUI : MonoBehaviour
{
    public Image imgIcon, imgFrame;
    public GameObject imgFront;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtLevel;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtDetails;
    public TextMeshProUGUI txtDescription;
    
    public void CloseInfo()
    {
        SemiSingleton<UIMenuManager>.Instance.SetState(MenuState.Upgrades);
        SemiSingleton<UIMenuManager>.Instance.cnvUpgrades.SetActive(true);
        SemiSingleton<UIMenuManager>.Instance.cnvBackground.SetActive(false);
        gameObject.SetActive(false);
    }

    public void FillData(Stat statData)
    {
        // Only an exact match with maxLevels counts as maxed; every other level takes the else
        // branch.
        if (statData.GetActualLevel() == statData.maxLevels)
        {
            // The true argument lets GetComponentInChildren find the RewardAnimation even when its
            // object is inactive.
            GetComponentInChildren<RewardAnimation>(true).SetShowParticles(true);
            txtLevel.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("max");

            imgFrame.color = new Color(246f/255f, 208f/255f, 86f/255f, 255f/255f);
            imgIcon.color = new Color(1, 1, 1, 1);
            imgIcon.overrideSprite = statData.iconColor;

            txtLevel.color = new Color(117f / 255f, 71f / 255f, 21f / 255f, 255f/255f);
            imgFront.SetActive(false);
        }
        else
        {
            GetComponentInChildren<RewardAnimation>(true).SetShowParticles(false);
            imgFrame.color = new Color(1, 1, 1, 1);
            imgIcon.color = new Color(1, 1, 1, 1);
            imgIcon.overrideSprite = statData.iconColor;

            txtLevel.color = new Color(10f / 255f, 18f / 255f, 25f / 255f, 255f / 255f);
            imgFront.SetActive(false);
            if (statData.GetActualLevel() == 0)
            {
                txtLevel.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("unlock");
                imgIcon.color = new Color(1, 1, 1, 1);
                imgIcon.overrideSprite = statData.iconGray;
            }
            else
            {
                // For example, level 3 with maxLevels 5 shows "3/5".
                txtLevel.text = string.Empty + statData.GetActualLevel() + "/" + statData.maxLevels;
            }
        }

        // The title is the localized stat name, a space, the localized "up" word and an
        // exclamation mark.
        txtTitle.text = string.Empty + Singleton<LocalizationManager>.Instance.GetLocalizedValue(statData.nameKey) + " " +
            Singleton<LocalizationManager>.Instance.GetLocalizedValue("up") + "!";
        txtDetails.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(statData.phraseKey);
        txtName.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(statData.characterKey);
        txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(statData.infoKey);
    }
}
