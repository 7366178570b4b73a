/*
 * Drives the main-menu scene: each Open method shows its canvas, hides the other canvases it
 * lists, and records the screen in menuState, which Update and OpenBack read to route the Escape
 * key. On the main screen, Escape counts presses and opens the quit dialog on the second one;
 * confirming that dialog saves and quits. Play leads to the upgrades screen, the tutorial or
 * straight into a run, depending on two save flags. Both scene changes fade fadeImage to opaque
 * before asking Preloader to activate the scene. Two screens first render the main camera once
 * into the test RenderTexture.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenuManager : SemiSingleton<UIMenuManager>
{
    /// <summary>
    /// Receives a single camera frame in OpenInfoUpgrade and SureToGoToGame; the camera is pointed
    /// back at the screen right after.
    /// </summary>
    public RenderTexture test;

    public GameObject cnvMainMenu;
    public GameObject pnlOptions;
    public GameObject cnvCredits;
    public GameObject cnvUpgrades;
    public GameObject cnvStore;
    public GameObject cnvCamp;
    public GameObject cnvCampBack;
    public GameObject cnvGenericWindow_type1;
    public GameObject cnvGenericWindow_type2;
    public GameObject cnvBackground;
    public GameObject cnvInfoUpgrade;
    public GameObject cnvLoading;
    public GameObject cnvHeroName;
    public GameObject cnvRewardStore;
    public GameObject pnlControls;
    public GameObject cnvTutorialCamp;

    public Image fadeImage;
    public TMPro.TextMeshProUGUI txtPlayerData;

    /// <summary>
    /// Current screen; Update and OpenBack branch on it, and OpenCamp reads its previous value
    /// before overwriting it.
    /// </summary>
    private MenuState menuState;

    private Toggle tgMusic;
    private Toggle tgSound;

    /// <summary>
    /// Escape presses counted while on the main screen; only OpenGenericWindow_Type1 resets it, so
    /// presses from an earlier visit to Main still count toward the two needed.
    /// </summary>
    private int contForQuitApplication;
    /// <summary>
    /// OpenUpgrades, OpenStores, OpenHeroName and OpenControls leave this flag as it is, so a value
    /// set before opening them survives.
    /// </summary>
    private bool _comingFromMyHero;

    private AsyncOperation asyncGame;
    private AsyncOperation asyncTutorial;

    void Start()
    {
        contForQuitApplication = 0;
        _comingFromMyHero = false;
        OpenMain();
        // Tells GameManager the menu is active; OpenPlay switches it to State.Game before loading
        // the tutorial.
        GameManager.Instance.SetState(State.Menu);
    }

    // Update is called once per frame
    void Update()
    {
        // Outside Main, Escape steps back one screen; screens without a case in OpenBack ignore
        // it.
        if (menuState != MenuState.Main && Input.GetKeyDown(KeyCode.Escape))
        {
            OpenBack();
        }
        else if (menuState == MenuState.Main && Input.GetKeyDown(KeyCode.Escape))
        {
            // Example: the first Escape on Main makes the count 1 and does nothing; the second
            // makes it 2 and opens the quit dialog, which sets it back to 0.
            contForQuitApplication++;
            if (contForQuitApplication >= 2)
            {
                OpenGenericWindow_Type1();
            }
        }

        // Number keys 0 and 9 jump straight to the store and upgrades screens from any screen.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            OpenStores();
        }

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            OpenUpgrades();
        }
    }

    public void UpdatePlayerDataText()
    {
        // Builds one rich-text line: gold, sprite 0 of the TextMeshPro sprite asset, gems, sprite
        // 1, then a tinted Lv label and the permanent level; with 120 gold, 5 gems and level 3 it
        // shows 120, sprite 0, 5, sprite 1, then Lv 3.
        txtPlayerData.text = "" + SaveManager.Instance.saveData.Gold + "<sprite=0>" +
                             "    " + SaveManager.Instance.saveData.Gems + "<sprite=1>"
                                + "      <color=#F6D056FF>Lv</color> " + SaveManager.Instance.saveData.statsPermanents.level;
    }

    /// <summary>
    /// Returns to the root screen and hides the other canvases, including the loading canvas, which
    /// no other Open method hides.
    /// </summary>
    public void OpenMain()
    {
        cnvMainMenu.SetActive(true);
        menuState = MenuState.Main;
        GameManager.Instance.ShowWaringAlpha(cnvMainMenu.transform);

        pnlOptions.SetActive(false);
        cnvCredits.SetActive(false);
        cnvUpgrades.SetActive(false);
        cnvStore.SetActive(false);
        cnvCamp.SetActive(false);
        cnvCampBack.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvBackground.SetActive(false);
        cnvInfoUpgrade.SetActive(false);
        cnvLoading.SetActive(false);
        cnvHeroName.SetActive(false);
        cnvRewardStore.SetActive(false);
        pnlControls.SetActive(false);

        _comingFromMyHero = false;
    }

    /// <summary>
    /// Options is a panel over the main menu, so cnvMainMenu stays active here, whereas OpenCredits
    /// hides it.
    /// </summary>
    public void OpenOptions()
    {
        cnvMainMenu.SetActive(true);
        pnlOptions.SetActive(true);
        menuState = MenuState.Options;
        
        cnvCredits.SetActive(false);
        cnvUpgrades.SetActive(false);
        cnvStore.SetActive(false);
        cnvCamp.SetActive(false);
        cnvCampBack.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvBackground.SetActive(false);
        cnvInfoUpgrade.SetActive(false);
        cnvHeroName.SetActive(false);
        cnvRewardStore.SetActive(false);
        pnlControls.SetActive(false);

        _comingFromMyHero = false;
    }

    public void OpenCredits()
    {
        cnvCredits.SetActive(true);
        menuState = MenuState.Credits;

        pnlOptions.SetActive(false);
        cnvMainMenu.SetActive(false);
        cnvUpgrades.SetActive(false);
        cnvStore.SetActive(false);
        cnvCamp.SetActive(false);
        cnvCampBack.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvBackground.SetActive(false);
        cnvInfoUpgrade.SetActive(false);
        cnvHeroName.SetActive(false);
        cnvRewardStore.SetActive(false);

        _comingFromMyHero = false;
    }

    /// <summary>
    /// Only shows the controls panel over whatever is open and hides nothing; Escape from here goes
    /// back through OpenOptions, which hides it again.
    /// </summary>
    public void OpenControls()
    {
        pnlControls.SetActive(true);
        menuState = MenuState.Controls;
    }

    public void OpenPlay()
    {
        // Three routes: with the tutorial done and no saved run, go to upgrades with the temporary
        // choices reset; with the tutorial never played, load the tutorial scene; with the
        // tutorial done and a saved run, skip upgrades and start through InitRun.
        if (SaveManager.Instance.saveData.HasPlayTutorial && !SaveManager.Instance.saveData.isRunSaved)
        {
            cnvUpgrades.GetComponent<UpgradesUI>().ResetTemp();
            OpenUpgrades();
        }
        else if (!SaveManager.Instance.saveData.HasPlayTutorial)
        {
            cnvLoading.SetActive(true);
            GameManager.Instance.SetState(State.Game);
            // The scene is activated only in the fade's completion callback, so the switch happens
            // once fadeImage reaches full opacity half a second later.
            LeanTween.alpha(fadeImage.rectTransform, 1, 0.5f).setOnComplete(LoadTutorial);
        }
        else
        {
            InitRun();
        }
    }

    void LoadTutorial()
    {
        Preloader.Instance.ActivateScene("03_Tutorial");
    }

    public void OpenUpgrades()
    {
        // Refreshes the currency line before showing the screen, so it reflects the latest save
        // data.
        UpdatePlayerDataText();
        cnvUpgrades.SetActive(true);
        menuState = MenuState.Upgrades;
        
        cnvCredits.SetActive(false);
        pnlOptions.SetActive(false);
        cnvMainMenu.SetActive(false);
        cnvStore.SetActive(false);
        cnvCamp.SetActive(false);
        cnvCampBack.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvBackground.SetActive(false);
        cnvInfoUpgrade.SetActive(false);
        cnvHeroName.SetActive(false);
        cnvRewardStore.SetActive(false);
    }

    public void OpenGenericWindow_Type1()
    {
        cnvGenericWindow_type1.SetActive(true);
        // Confirming calls CloseApplication; null is passed as the second callback.
        cnvGenericWindow_type1.GetComponent<ModalWindowUI>().OpenWindow(CloseApplication, null);
        contForQuitApplication = 0;
        _comingFromMyHero = false;
    }

    public void OpenStores()
    {
        UpdatePlayerDataText();
        cnvStore.SetActive(true);
        menuState = MenuState.Store;

        cnvMainMenu.SetActive(false);
        pnlOptions.SetActive(false);
        cnvCredits.SetActive(false);
        cnvUpgrades.SetActive(false);
        cnvCamp.SetActive(false);
        cnvCampBack.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvBackground.SetActive(false);
        cnvInfoUpgrade.SetActive(false);
        cnvHeroName.SetActive(false);
        cnvRewardStore.SetActive(false);
    }

    public void OpenCamp()
    {
        // The camp tutorial overlay appears only while the save's TutorialCamp flag is false.
        if (!SaveManager.Instance.saveData.TutorialCamp)
        {
            cnvTutorialCamp.SetActive(true);
        }

        cnvCamp.SetActive(true);
        cnvCampBack.SetActive(true);

        // Must be read before menuState is overwritten below: coming from Store, which
        // OpenRewardStore also sets, passes false, and any other screen passes true.
        bool openedFromUpgrades = true;
        if (menuState == MenuState.Store)
            openedFromUpgrades = false;

        cnvCamp.GetComponent<MyHeroUI>().SetOpenedFrom(openedFromUpgrades);

        menuState = MenuState.MyHero;

        cnvMainMenu.SetActive(false);
        pnlOptions.SetActive(false);
        cnvCredits.SetActive(false);
        cnvUpgrades.SetActive(false);
        cnvStore.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvBackground.SetActive(false);
        cnvInfoUpgrade.SetActive(false);
        cnvHeroName.SetActive(false);
        cnvRewardStore.SetActive(false);
        _comingFromMyHero = false;
    }

    public void OpenInfoUpgrade()
    {
        // Renders one frame of the main camera into test while the upgrades canvas is still
        // visible, then clears targetTexture so the camera draws to the screen again.
        Camera cam = Camera.main;
        cam.targetTexture = test;
        cam.Render();
        cam.targetTexture = null;

        cnvBackground.SetActive(true);
        cnvInfoUpgrade.SetActive(true);
        cnvUpgrades.SetActive(false);
        menuState = MenuState.InfoUpgrade;

        cnvMainMenu.SetActive(false);
        pnlOptions.SetActive(false);
        cnvCredits.SetActive(false);
        cnvStore.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvCamp.SetActive(false);
        cnvCampBack.SetActive(false);
        cnvHeroName.SetActive(false);
        cnvRewardStore.SetActive(false);
        _comingFromMyHero = false;
    }

    public void OpenRewardStore()
    {
        cnvRewardStore.SetActive(true);
        // Uses MenuState.Store, so OpenCamp treats the reward store like the regular store.
        menuState = MenuState.Store;

        cnvMainMenu.SetActive(false);
        pnlOptions.SetActive(false);
        cnvCredits.SetActive(false);
        cnvUpgrades.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvCamp.SetActive(false);
        cnvCampBack.SetActive(false);
        cnvHeroName.SetActive(false);
        cnvBackground.SetActive(false);
        cnvInfoUpgrade.SetActive(false);
        _comingFromMyHero = false;
    }

    /// <summary>
    /// Unlike the other screens, this leaves cnvUpgrades, cnvLoading and pnlControls as they are.
    /// </summary>
    public void OpenHeroName()
    {
        cnvHeroName.SetActive(true);
        menuState = MenuState.HeroName;

        cnvMainMenu.SetActive(false);
        pnlOptions.SetActive(false);
        cnvCredits.SetActive(false);
        cnvStore.SetActive(false);
        cnvGenericWindow_type1.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
        cnvCamp.SetActive(false);
        cnvCampBack.SetActive(false);
        cnvBackground.SetActive(false);
        cnvInfoUpgrade.SetActive(false);
        cnvRewardStore.SetActive(false);
    }

    public void OpenBack()
    {
        // States without a case here (Main, Store, InfoUpgrade, HeroName) leave the screen
        // unchanged; MyHero returns to upgrades, and Credits and Controls return to options.
        switch (menuState)
        {
            case MenuState.Upgrades:
                OpenMain();
                break;
            case MenuState.Credits:
                OpenOptions();
                break;
            case MenuState.Options:
                OpenMain();
                break;
            case MenuState.MyHero:
                OpenUpgrades();
                break;
            case MenuState.Controls:
                OpenOptions();
                break;
        }
    }

    void CloseApplication()
    {
        // Saves locally first, so progress is written before the application quits.
        SaveManager.Instance.SaveLocal();
        Application.Quit();
    }

    public void SureToGoToGame()
    {
        // Takes a snapshot of the current view into test while the upgrades screen is still shown,
        // before the confirmation dialog appears over the background canvas.
        Camera cam = Camera.main;
        cam.targetTexture = test;
        cam.Render();
        cam.targetTexture = null;

        cnvUpgrades.SetActive(false);
        cnvBackground.SetActive(true);
        cnvGenericWindow_type2.SetActive(true);
        // Confirming starts the run through InitRun; cancelling calls ReturnGoToGame, which undoes
        // the three canvas changes above.
        cnvGenericWindow_type2.GetComponent<ModalWindowUI>().OpenWindow(InitRun, ReturnGoToGame);
    }

    public void ReturnGoToGame()
    {
        cnvUpgrades.SetActive(true);
        cnvBackground.SetActive(false);
        cnvGenericWindow_type2.SetActive(false);
    }

    void InitRun()
    {
        cnvLoading.SetActive(true);
        // Stops every running LeanTween tween before the fade below starts, so no earlier tween is
        // still changing the UI during loading.
        LeanTween.cancelAll();

        // IsScenePreloaded returns -1 when the game scene is not yet loading, and only then is a
        // load started here; ActivateScene runs after the fade either way.
        int loadingIndex = Preloader.Instance.IsScenePreloaded("02_Game");
        if (loadingIndex == -1)
        {
            Preloader.Instance.LoadOneScene("02_Game");
        }

        LeanTween.alpha(fadeImage.rectTransform, 1, 0.5f).setOnComplete(LoadGame);
    }

    void LoadGame()
    {
        Preloader.Instance.ActivateScene("02_Game");
    }

    public void FacebookOnClick()
    {
        Application.OpenURL("https://www.facebook.com/examplegamestudio");
    }

    public void TwitterOnClick()
    {
        Application.OpenURL("https://twitter.com/examplegamestudio");
    }

    public void WebOnClick()
    {
        Application.OpenURL("https://www.gamestudio.example");
    }

    /// <summary>
    /// Set by other screens and read through GetComingFromMyHero; OpenMain, OpenOptions,
    /// OpenCredits, OpenCamp, OpenInfoUpgrade, OpenRewardStore and OpenGenericWindow_Type1 reset it
    /// to false.
    /// </summary>
    public void SetComingFromMyHero(bool value)
    {
        _comingFromMyHero = value;
    }

    public bool GetComingFromMyHero()
    {
        return _comingFromMyHero;
    }

    /// <summary>
    /// Changes the recorded screen without touching any canvas, which changes where Escape and
    /// OpenCamp route next.
    /// </summary>
    public void SetState(MenuState newState)
    {
        menuState = newState;
    }
}
