using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A stat button of the Upgrades screen: a tap shows the stat in the info panel, whose buttons buy its next level
public class UpgradeStat : MonoBehaviour
{
    public Stat statData;
    public Image aura;
    public Image frame;
    public Image icon;
    public GameObject front;
    public TextMeshProUGUI text;

    private UpgradesUI _upgradesUI;

    private void Awake()
    {
        // the menu loads the saved stats; outside the tutorial the run reads them as loaded here
        statData.Start();
        _upgradesUI = GetComponentInParent<UpgradesUI>();
        GetComponent<Button>().onClick.AddListener(ShowInfo);
    }

    private void ShowInfo()
    {
        _upgradesUI.FillUpgradePanelInfo(statData, BuyWithCoins, BuyWithGems);
    }

    private void BuyWithCoins()
    {
        SaveData data = SaveManager.Instance.saveData;
        if (data.Gold < statData.GetActualCost())
            return;

        data.Gold -= statData.GetActualCost();
        Upgrade();
    }

    private void BuyWithGems()
    {
        SaveData data = SaveManager.Instance.saveData;
        if (data.Gems < statData.GetActualGemsCost())
            return;

        data.Gems -= statData.GetActualGemsCost();
        Upgrade();
    }

    private void Upgrade()
    {
        statData.Upgrade();
        _upgradesUI.UpgradeStat(statData);
        _upgradesUI.FillUpgradePanelInfo(statData, BuyWithCoins, BuyWithGems, true);

        SemiSingleton<UIMenuManager>.Instance.UpdatePlayerDataText();
    }
}
