/*
 * Info popup for a store reward: FillData sets its icon and title, and closing returns the menu to
 * the store state before hiding the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RewardStoreUI : MonoBehaviour {

    public Image imgIcon;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtStatus;

    public void CloseInfo() {
        SemiSingleton<UIMenuManager>.Instance.SetState(MenuState.Store);
        this.gameObject.SetActive(false);
    }

    public void FillData(Sprite icon, string name) {
        imgIcon.overrideSprite = icon;
        txtTitle.text = name;
    }
}
