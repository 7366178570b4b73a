/*
 * Runs the in-app purchase store screen for nine items: three permanent unlocks at indexes 0 to 2
 * and six skill point packs at 3 to 8. Each item has a sprite in spritesItems and a case in
 * FillItemData. Awake pairs each store product with its purchase handler in IAPManager. Selecting
 * an item fills the right-hand panel with localized text, the product's price and a buy button
 * that starts the purchase and opens the reward screen. Purchase handlers may record ownership in
 * the save data and then pass their item back to FillItemData. Start and OnEnable reset the panel
 * unless the player returns from the hero screen, and they replay the staggered entry animation.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoreUI : MonoBehaviour
{ 
    [Header("Programer variables")]
    public Sprite[] spritesItems;
    public GameObject pnlItemData;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtAditional;
    public Image imgIcon;
    public TextMeshProUGUI txtPrice;
    public TextMeshProUGUI txtDescription;
    public Button btBuy;
    public GameObject txtInfoRight;
    /// <summary>
    /// AnimateEntry animates these in array order; indexes 0 and 4 get no gold particle burst.
    /// </summary>
    public GameObject[] elementsOnEntry;
    public RewardStoreUI rewardStore;
    public LeanTweenType entryEaseType;
    public ParticleSystem goldParticles;

    [Header("Fill Data Animation")]
    public LeanTweenType fillEaseType;

    [Header("Game designer variables")]
    public int apprenticeSP = 10;
    public int squireSP = 30;
    public int explorerSP = 50;
    public int knightSP = 100;
    public int guardianSP = 300;
    public int legendSP = 500;

    [Header("Entry Animation")]
    public float entryScaleTime = .1f;
    public float entryRotationTime = .15f;
    public float fillScaleInit = 10f;
    public float fillTime = 0.5f;

    private SaveManager _saveManager;
    private bool _init;
    /// <summary>
    /// -1 means no item is shown; FillItemData compares against it to skip refilling the item
    /// already on display.
    /// </summary>
    private int _itemSelected = -1;

    private void Awake()
    {
        // Registered in Awake, ahead of Start, pairing each product id with the handler that
        // updates this screen.
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.TREASURER_ITEM, OnTreasurerItemBought);
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.VISIONARY_ITEM, OnVisionaryItemBought);
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.BOOK_OF_LEGENDS_ITEM, OnBookOfLegendsBought);
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.APPRENTICE_PACKAGE, OnApprenticePackageBought);
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.SQUIRE_PACKAGE, OnSquirePackageBought);
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.EXPLORER_PACKAGE, OnExplorerPackageBought);
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.KNIGHT_PACKAGE, OnKnightPackageBought);
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.GUARDIAN_PACKAGE, OnGuardianPackageBought);
        IAPManager.Instance.AddOnPurchaseFunction(IAPProducts.LEGEND_PACKAGE, OnLegendPackageBought);
    }

    void Start ()
    {
        // Returning from the hero screen keeps the item panel as it was, and any other arrival
        // resets it to the info text. The flag is cleared either way, so it covers a single
        // arrival.
        if (!SemiSingleton<UIMenuManager>.Instance.GetComingFromMyHero())
        {
            txtInfoRight.SetActive(true);
            pnlItemData.SetActive(false);
            _itemSelected = -1;
        }
            SemiSingleton<UIMenuManager>.Instance.SetComingFromMyHero(false);

        // Must be set before FillItemData runs for items 0 to 2, which read ownership flags from
        // the save data.
        _saveManager = Singleton<SaveManager>.Instance;

        StartCoroutine(AnimateEntry());

        _init = true;
    }

    /// <summary>
    /// Repeats Start's reset and animation on later activations; _init holds this off on the first
    /// one, when Unity calls OnEnable before Start.
    /// </summary>
    void OnEnable()
    {
        if (_init)
        {
            if (!SemiSingleton<UIMenuManager>.Instance.GetComingFromMyHero())
            {
                txtInfoRight.SetActive(true);
                pnlItemData.SetActive(false);
                _itemSelected = -1;
            }
            SemiSingleton<UIMenuManager>.Instance.SetComingFromMyHero(false);

            StartCoroutine(AnimateEntry());
        }
    }

    private void OnDisable()
    {
        // Stops entry and fill tweens while the screen is hidden; AnimateEntry resets scale and
        // rotation again on the next enable.
        for (int i = 0; i < elementsOnEntry.Length; i++)
        {
            LeanTween.cancel(elementsOnEntry[i]);
        }

        LeanTween.cancel(pnlItemData);

        StopCoroutine(AnimateEntry());

        goldParticles.gameObject.SetActive(true);
    }

    /// <summary>
    /// Entry point for the item buttons. fill stays false, so the panel animates in, and
    /// re-selecting the item already shown does nothing.
    /// </summary>
    public void SelectItem(int item)
    {
        FillItemData(item);
    }

    public IEnumerator AnimateEntry()
    {
        // Every element is set to scale zero and tipped 90 degrees on X before the first frame
        // ends, so none is seen at full size before its turn.
        for (int i = 0; i < elementsOnEntry.Length; i++)
        {
            elementsOnEntry[i].transform.localScale = Vector3.zero;
            elementsOnEntry[i].transform.localEulerAngles = new Vector3(90, 0, 0);
            goldParticles.gameObject.SetActive(true);
        }

        yield return new WaitForEndOfFrame();

        // Elements appear one after another, each given entryScaleTime. With the defaults, the
        // 0.15 s rotation is cancelled after 0.1 s and finished by snapping to zero, so nine
        // elements take about 0.9 s in all.
        for (int i = 0; i < elementsOnEntry.Length; i++)
        {
            LeanTween.scale(elementsOnEntry[i], Vector3.one, entryScaleTime).setEase(entryEaseType);
            LeanTween.rotateX(elementsOnEntry[i], 0, entryRotationTime).setEase(entryEaseType);

            // True for indexes 1 to 3 and 5 onward, so index 0 and index 4 play no gold burst.
            if ((i > 0 && i < 4) || i > 4)
            {
                goldParticles.transform.position = elementsOnEntry[i].transform.position;
                goldParticles.gameObject.SetActive(true);
                goldParticles.Play();
            }

            yield return new WaitForSeconds(entryScaleTime);
            LeanTween.cancel(elementsOnEntry[i]);
            elementsOnEntry[i].transform.localScale = Vector3.one;
            elementsOnEntry[i].transform.localEulerAngles = Vector3.zero;
            // Particles are switched off after each element, so each burst is cut off at
            // entryScaleTime.
            goldParticles.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the item panel for item 0 to 8. When fill is false, it returns early if that item is
    /// already on show and otherwise animates the panel in. When fill is true, it always rewrites
    /// the data and skips the animation.
    /// </summary>
    public void FillItemData(int item, bool fill = false)
    {
        if (!fill && pnlItemData.activeSelf && _itemSelected == item) return;
        _itemSelected = item;

        // item also indexes spritesItems, so it must lie within that array.
        imgIcon.overrideSprite = spritesItems[item];
        switch (item)
        {
            // Cases 0 to 2 are permanent items. Once the save data marks one as owned, its buy
            // button is only made non-interactable and the listeners already on it are left in
            // place.
            case 0:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("treasurer");
                // Prefixing an empty string turns the price returned by GetProductPrice into text.
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.TREASURER_ITEM);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("treasurer_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("forever");
                if (!_saveManager.saveData.TreasurerItemBought)
                {
                    btBuy.interactable = true;
                    // Listeners are cleared before adding, so switching items never leaves the
                    // previous item's purchase on the button. One click both starts the purchase
                    // and opens the reward store.
                    btBuy.onClick.RemoveAllListeners();
                    btBuy.onClick.AddListener(BuyTreasurerItem);
                    btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                }
                else
                {
                    btBuy.interactable = false;
                }
                break;
            case 1:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("visionary");
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.VISIONARY_ITEM);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("visionary_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("forever");
                if (!_saveManager.saveData.VisionaryItemBought)
                {
                    btBuy.interactable = true;
                    btBuy.onClick.RemoveAllListeners();
                    btBuy.onClick.AddListener(BuyVisionaryItem);
                    btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                }
                else
                {
                    btBuy.interactable = false;
                }
                break;
            case 2:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("book_of_legends");
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.BOOK_OF_LEGENDS_ITEM);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("book_of_legends_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("forever");
                if (!_saveManager.saveData.BookOfLegendsItemBought)
                {
                    btBuy.interactable = true;
                    btBuy.onClick.RemoveAllListeners();
                    btBuy.onClick.AddListener(BuyBookOfLegendsItem);
                    btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                }
                else
                {
                    btBuy.interactable = false;
                }
                break;
            // Cases 3 to 8 are skill point packs with no ownership check, so the buy button is
            // always enabled.
            case 3:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("apprentice_package");
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.APPRENTICE_PACKAGE);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("apprentice_package_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("skill_point_pack");
                btBuy.interactable = true;
                btBuy.onClick.RemoveAllListeners();
                btBuy.onClick.AddListener(BuyApprenticePackage);
                btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                break;
            case 4:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("squire_package");
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.SQUIRE_PACKAGE);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("squire_package_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("skill_point_pack");
                btBuy.interactable = true;
                btBuy.onClick.RemoveAllListeners();
                btBuy.onClick.AddListener(BuySquirePackage);
                btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                break;
            case 5:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("explorer_package");
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.EXPLORER_PACKAGE);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("explorer_package_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("skill_point_pack");
                btBuy.interactable = true;
                btBuy.onClick.RemoveAllListeners();
                btBuy.onClick.AddListener(BuyExplorerPackage);
                btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                break;
            case 6:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("knight_package");
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.KNIGHT_PACKAGE);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("knight_package_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("skill_point_pack");
                btBuy.interactable = true;
                btBuy.onClick.RemoveAllListeners();
                btBuy.onClick.AddListener(BuyKnightPackage);
                btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                break;
            case 7:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("guardian_package");
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.GUARDIAN_PACKAGE);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("guardian_package_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("skill_point_pack");
                btBuy.interactable = true;
                btBuy.onClick.RemoveAllListeners();
                btBuy.onClick.AddListener(BuyGuardianPackage);
                btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                break;
            case 8:
                txtTitle.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("legend_package");
                txtPrice.text = "" + IAPManager.Instance.GetProductPrice(IAPProducts.LEGEND_PACKAGE);
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("legend_package_descrip");
                txtAditional.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("skill_point_pack");
                btBuy.interactable = true;
                btBuy.onClick.RemoveAllListeners();
                btBuy.onClick.AddListener(BuyLegendPackage);
                btBuy.onClick.AddListener(SemiSingleton<UIMenuManager>.Instance.OpenRewardStore);
                break;
        }

        // The reward screen receives the sprite and the localized title just written into
        // txtTitle.
        rewardStore.FillData(spritesItems[item], txtTitle.text);

        if (!fill)
        {
            // The panel pops in from fillScaleInit times its size (10 by default) down to 1 while
            // fading from transparent to opaque over fillTime.
            pnlItemData.transform.localScale = new Vector3(fillScaleInit, fillScaleInit, fillScaleInit);
            pnlItemData.GetComponent<CanvasGroup>().alpha = 0;
            pnlItemData.SetActive(true);
            txtInfoRight.SetActive(false);
            LeanTween.scale(pnlItemData, new Vector3(1, 1, 1), fillTime).setEase(fillEaseType);
            LeanTween.alphaCanvas(pnlItemData.GetComponent<CanvasGroup>(), 1, fillTime).setOnComplete(() =>
            {
            });
        }
    }

    #region Methods

    public void BuyTreasurerItem()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.TREASURER_ITEM);
    }

    /// <summary>
    /// Buying the treasurer item also marks the visionary item as owned before saving.
    /// </summary>
    public void OnTreasurerItemBought()
    {
        _saveManager.saveData.TreasurerItemBought = true;
        _saveManager.saveData.VisionaryItemBought = true;
        _saveManager.SaveLocal();
        // fill is false here, so FillItemData's early-return rule applies when item 0 is already
        // shown.
        FillItemData(0);
    }

    public void BuyVisionaryItem()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.VISIONARY_ITEM);
    }

    public void OnVisionaryItemBought()
    {
        _saveManager.saveData.VisionaryItemBought = true;
        _saveManager.SaveLocal();
        FillItemData(1);
    }

    public void BuyBookOfLegendsItem()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.BOOK_OF_LEGENDS_ITEM);
    }

    /// <summary>
    /// The book of legends also marks the visionary item as owned.
    /// </summary>
    public void OnBookOfLegendsBought()
    {
        _saveManager.saveData.BookOfLegendsItemBought = true;
        _saveManager.saveData.VisionaryItemBought = true;
        _saveManager.SaveLocal();
        FillItemData(2);
    }

    public void BuyApprenticePackage()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.APPRENTICE_PACKAGE);
    }

    /// <summary>
    /// The package handlers touch no save data here; each only passes its item index, 3 to 8, to
    /// FillItemData.
    /// </summary>
    public void OnApprenticePackageBought()
    {
        FillItemData(3);
    }

    public void BuySquirePackage()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.SQUIRE_PACKAGE);
    }

    public void OnSquirePackageBought()
    {
        FillItemData(4);
    }

    public void BuyExplorerPackage()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.EXPLORER_PACKAGE);
    }

    public void OnExplorerPackageBought()
    {
        FillItemData(5);
    }

    public void BuyKnightPackage()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.KNIGHT_PACKAGE);
    }

    public void OnKnightPackageBought()
    {
        FillItemData(6);
    }

    public void BuyGuardianPackage()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.GUARDIAN_PACKAGE);
    }

    public void OnGuardianPackageBought()
    {
        FillItemData(7);
    }

    public void BuyLegendPackage()
    {
        IAPManager.Instance.BuyProduct(IAPProducts.LEGEND_PACKAGE);
    }

    public void OnLegendPackageBought()
    {
        FillItemData(8);
    }
    #endregion
}
