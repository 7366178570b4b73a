/*
 * Switches which in-game canvases are visible as a run moves through loading, play, level end,
 * power choice, saving, pause and game over, and keeps the health, mana, gold and equipped-spell
 * HUD current. Start registers InitRun, LevelCompleted and InitLoad with GameManager, and
 * OnDisable removes them again, while EventManager delegates drive UpdateStats and UpdateGoldText.
 * Most menus hide the main camera and show cameraUI when they open, and swap back when they close.
 * A level usually ends through LevelCompleted, then OpenSelectPower, then the reward or save
 * prompt, and CloseSaveGame triggers map loading, which brings the run back through InitLoad.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGameUI : SemiSingleton<InGameUI>
{
    [Header("Game designer")]
    public Color spellColor;
    public Color talentColor;

    [Header("Programer variables")] 
    public GameObject cnvGame;
    public GameObject cnvRevivir;
    public GameObject cnvEndGame;
    public GameObject cnvRewardPower;
    public GameObject cnvSelectPower;
    public GameObject cnvVictory;
    public GameObject cnvPause;
    public GameObject cnvInfoPower;
    public GameObject cnvcnvGenericWindow;
    public GameObject cnvLoading;
    public GameObject cnvMinimap;
    public GameObject cnvEndLevel;
    public GameObject cnvSaveGame;
    public GameObject cnvRunStats;
    public GameObject cnvLevelProgress;

    public GameObject cameraUI;
    public GameObject fadeImage;
    public Camera cameraInGame;

    public Slider healthBar;
    public Slider manaBar;
    public TextMeshProUGUI healthText;
    public TextMeshProUGUI manaText;
    /// <summary>
    /// UpdateGoldText writes the same gold string into every entry, so one label per screen that
    /// shows gold can be listed here.
    /// </summary>
    public TextMeshProUGUI[] txtsGold;

    /// <summary>
    /// Flash colour NoEnoughMana puts on the mana bar's background and fill.
    /// </summary>
    public Color col_NoMana;
    
    public GameObject btSpellEquiped;
    public GameObject pnlShortcutSpell;

    public Controls selectedControls;

    private PlayerManager _player;
    /// <summary>
    /// Cached in Start so the camera object can be turned off and on again later without looking it
    /// up.
    /// </summary>
    private GameObject _mainCamera;

    #region Subscribe / Unsubscribe

    private void OnEnable()
    {
        EventManager.UpdateStatsDelegate += UpdateStats;
        EventManager.UpdateGoldDelegate += UpdateGoldText;
    }

    private void OnDisable()
    {
        EventManager.UpdateStatsDelegate -= UpdateStats;
        EventManager.UpdateGoldDelegate -= UpdateGoldText;
        // These removals pair with the registrations made in Start.
        Singleton<GameManager>.Instance.RemoveOnGameFunction(InitRun);
        Singleton<GameManager>.Instance.RemoveOnLevelCompletedFunction(LevelCompleted);
        Singleton<GameManager>.Instance.RemoveOnLoadingMapFunction(InitLoad);
    }

    #endregion

    void Start()
    {
        //Set fisrt values
        _player = SemiSingleton<PlayerManager>.Instance;
        _mainCamera = Camera.main.gameObject;

        //Start subscribers
        Singleton<GameManager>.Instance.AddOnGameFunction(InitRun);
        Singleton<GameManager>.Instance.AddOnLevelCompletedFunction(LevelCompleted);
        Singleton<GameManager>.Instance.AddOnLoadingMapFunction(InitLoad);

        //Player Controls
        int pos = selectedControls.GetPosById(Singleton<SaveManager>.Instance.saveData.controlsSelectedID);
        MovementControl movementControl = Instantiate(selectedControls.controls[pos].movementControls,cnvGame.transform.GetChild(4));
        ActionControl actionControl = Instantiate(selectedControls.controls[pos].actionControls,cnvGame.transform.GetChild(4));

        // The player is handed the new instances so it uses these controls.
        _player.movementControl = movementControl;
        _player.actionControl = actionControl;

        //Init first values
        UpdateStats();
    }

    #region Level Controll

    private void InitRun()
    {
        cnvGame.SetActive(true);
        cnvMinimap.SetActive(true);

        cnvLoading.SetActive(false);

        UpdateGoldText();
        UpdateStats();
        UpdatePowerEquiped();
    }

    public void LevelCompleted()
    {
        cnvGame.SetActive(false);
        cnvMinimap.SetActive(false);

        cnvEndLevel.SetActive(true);
    }

    private void InitLoad()
    {
        // Loading turns the main camera back on and hides every overlay listed below. cnvMinimap,
        // cnvRunStats, cnvInfoPower and cnvLevelProgress are not touched here.
        cnvLoading.SetActive(true);

        _mainCamera.SetActive(true);
        cameraUI.SetActive(false);

        cnvGame.SetActive(false);
        cnvEndGame.SetActive(false);
        cnvRevivir.SetActive(false);
        cnvVictory.SetActive(false);
        cnvPause.SetActive(false);
        cnvSelectPower.SetActive(false);
        cnvRewardPower.SetActive(false);
        cnvcnvGenericWindow.SetActive(false);
        cnvEndLevel.SetActive(false);
        cnvSaveGame.SetActive(false);
    }

    public void OpenLevelProgress()
    {
        cnvLevelProgress.SetActive(true);
    }
    #endregion

    #region Pick Power Functions

    public void OpenSelectPower()
    {
        _mainCamera.SetActive(false);
        cameraUI.SetActive(true);

        // On a boss level the power choice is skipped and the save prompt opens at once, and
        // cnvEndLevel is left as it is in that branch.
        if (SemiSingleton<GamePlayManager>.Instance.GetIsBossLvl())
        {
            OpenSaveGame();
        }
        else
        {
            cnvSelectPower.SetActive(true);
            cnvEndLevel.SetActive(false);
        }
    }

    public void OpenReward(Power power)
    {
        _mainCamera.SetActive(false);
        cameraUI.SetActive(true);

        // The reward canvas is filled with the power before it is shown, so it appears with the
        // new data.
        cnvRewardPower.GetComponent<RewardPowerUI>().FillData(power);

        cnvRewardPower.SetActive(true);
    }

    /// <summary>
    /// CloseReward and DiscardReward run the same steps here, and both lead on to the save prompt.
    /// </summary>
    public void CloseReward()
    {
        cnvRewardPower.SetActive(false);
        cnvSelectPower.SetActive(false);

        OpenSaveGame();
    }

    public void DiscardReward()
    {
        cnvRewardPower.SetActive(false);
        cnvSelectPower.SetActive(false);

        OpenSaveGame();
    }

    #endregion

    #region Pick SaveGame

    public void OpenSaveGame()
    {
        cnvSaveGame.SetActive(true);
    }

    public void CloseSaveGame()
    {
        _mainCamera.SetActive(true);
        cameraUI.SetActive(false);

        cnvSaveGame.SetActive(false);
        // RunSaveManager must be on this same GameObject. The run save is deleted before map
        // loading is invoked, and the loading event then calls InitLoad through the Start
        // registration.
        GetComponent<RunSaveManager>().DeleteRunSave();
        Singleton<GameManager>.Instance.InvokeOnLoadingMap();
    }
    #endregion 
    

    #region End Game Functions

    public void OpenVictory()
    {
        cnvVictory.SetActive(true);
    }

    public void OpenEndGame()
    {
        cnvEndGame.SetActive(true);
    }
    public void OpenRevive()
    {
        cnvRevivir.SetActive(true);
    }
    
    public void OpenRunStats()
    {
        cnvEndGame.SetActive(false);
        cnvRunStats.SetActive(true);
    }

    public void SureToGoMenu()
    {
        cnvcnvGenericWindow.SetActive(true);
        // OpenMenu is passed to the modal window as the first callback and null as the second.
        cnvcnvGenericWindow.GetComponent<ModalWindowUI>().OpenWindow(OpenMenu,null);
    }

    public void OpenMenu()
    {
        //Save Stats
        SemiSingleton<StatsManager>.Instance.UpdateScoreRecord(SemiSingleton<ScoreManager>.Instance.CalculateFinalScore());
        // CalculateFinalScore is called once for the record and once more for the social score
        // check.
        Singleton<SocialManager>.Instance.CheckScore(SemiSingleton<ScoreManager>.Instance.CalculateFinalScore());
        SemiSingleton<StatsManager>.Instance.AddTotalTime();
        SemiSingleton<StatsManager>.Instance.AddGoldCollected(_player.GetNGold());
        SemiSingleton<StatsManager>.Instance.AddTotalRoomsExplored();

        // Adds one fewer than the number of powers the inventory returns.
        SemiSingleton<StatsManager>.Instance.AddTotalPowersLearned(SemiSingleton<InventoryManager>.Instance.GetAllPowers().Length-1);
        SemiSingleton<StatsManager>.Instance.AddTotalEnemiesKilled();
        SemiSingleton<StatsManager>.Instance.AddTotalChestsOpened();
        SemiSingleton<StatsManager>.Instance.AddTotalObjectsBroken();

        // Time.timeScale is global and stays as it is across scene loads, so it is reset here in
        // case a pause left it at 0.
        Time.timeScale = 1f;
        // Loaded by name, so this string must match a scene in the build.
        SceneManager.LoadScene("01_MainMenu");
    }

    #endregion

    #region Pause Functions

    public void OpenInfoPower()
    {
        cnvInfoPower.SetActive(true);
    }
    /// <summary>
    /// OpenPause and OpenPauseMap differ only in the flag they pass to SetComingFromMap.
    /// </summary>
    public void OpenPause()
    {

        _mainCamera.SetActive(false);
        cameraUI.SetActive(true);

        cnvPause.GetComponent<PauseUI>().SetComingFromMap(false);
        cnvPause.SetActive(true);
        // A timeScale of 0 stops time-scaled updates until EndClosingPause sets it back to 1.
        Time.timeScale = 0;
        
        SemiSingleton<MiniMapManager>.Instance.ShowBigMinimap();
        SemiSingleton<TouchScreen>.Instance.SetActive(false);
    }
    public void OpenPauseMap()
    {

        _mainCamera.SetActive(false);
        cameraUI.SetActive(true);

        cnvPause.GetComponent<PauseUI>().SetComingFromMap(true);
        cnvPause.SetActive(true);
        Time.timeScale = 0;
        
        SemiSingleton<MiniMapManager>.Instance.ShowBigMinimap();
        SemiSingleton<TouchScreen>.Instance.SetActive(false);
    }


    public void ClosePause()
    {
        // The main camera's AudioListener stays off while it and cameraUI are both active.
        // EndClosingPause turns it back on after cameraUI is hidden.
        _mainCamera.GetComponent<AudioListener>().enabled = false;
        _mainCamera.SetActive(true);
        // Time stays frozen until EndClosingPause runs.
        cnvPause.GetComponent<PauseUI>().AnimateClose();
    }

    public void EndClosingPause()
    {
        cameraUI.SetActive(false);
        _mainCamera.GetComponent<AudioListener>().enabled = true;
        Time.timeScale = 1;

        SemiSingleton<MiniMapManager>.Instance.ShowLittleMinimap();
        SemiSingleton<TouchScreen>.Instance.SetActive(true);
    }


    #endregion

    #region Details Manas

    public void NoEnoughMana()
    {
        Color white = new Color(1f,1f,1f);
        GameObject backgoundMana = manaBar.transform.GetChild(0).gameObject;
        // A flash only starts while the background is white. During a flash the background holds
        // col_NoMana until the completion callback sets it back to white, so repeated calls do not
        // stack tweens.
        if (backgoundMana.GetComponent<Image>().color == white)
        {
            GameObject backgoundManaFill = manaBar.transform.GetChild(1).GetChild(0).gameObject;
            // The fill's current colour is saved so it can be put back when its tween finishes.
            Color original = backgoundManaFill.GetComponent<Image>().color;
            backgoundMana.GetComponent<Image>().color = col_NoMana;
            backgoundManaFill.GetComponent<Image>().color = col_NoMana;  
            // Each tween fades alpha toward 0.3 over 0.5 seconds, ping-pongs with a loop count of
            // 4, and then restores the colour.
            LeanTween.alpha(backgoundMana.GetComponent<RectTransform>(),.3f,.5f).setLoopPingPong().setLoopCount(4).setOnComplete(
                () => { backgoundMana.GetComponent<Image>().color = white; }
            );
            LeanTween.alpha(backgoundManaFill.GetComponent<RectTransform>(),.3f,.5f).setLoopPingPong().setLoopCount(4).setOnComplete(
                () => 
                { 
                    backgoundManaFill.GetComponent<Image>().color = original; 
                }
            );
        }   
    }

    public void OpenPanelShortculSpells()
    {
        // If the panel is already open, SpellShortcutManagerUI.ClosePanel closes it; otherwise the
        // panel is shown.
        if(pnlShortcutSpell.activeInHierarchy)
        {
            pnlShortcutSpell.GetComponent<SpellShortcutManagerUI>().ClosePanel();
        }
        else 
        {
            pnlShortcutSpell.SetActive(true);
        }
    }
    #endregion
    
    #region UpdateUI

    public void UpdateStats()
    {
        // Returns early while healthText is unassigned or destroyed, which Unity's null check also
        // catches.
        if (healthText == null) return;

        float maxLife = SemiSingleton<PlayerManager>.Instance.statsTemp.maxLife;
        float maxMana = SemiSingleton<PlayerManager>.Instance.statsTemp.maxMana;

        float actualLife = _player.GetLife();
        float actualMana = _player.GetMana();

        // Concatenating with string.Empty uses the floats' default formatting, for example
        // "30/120".
        healthText.text = string.Empty + actualLife + "/" + maxLife;
        manaText.text = string.Empty + actualMana + "/" + maxMana;

        // Bar values are fractions, for example 30 life of 120 gives 0.25. A max of 0 yields
        // Infinity or NaN rather than an exception.
        float value = actualLife / maxLife;
        healthBar.value = value;

        value = actualMana / maxMana;
        manaBar.value = value;
    }

    public void UpdateGoldText()
    {
        for(int i=0; i<txtsGold.Length; i++)
        {
            // "<sprite=0>" is a TextMeshPro tag that draws sprite 0 from the text's sprite asset
            // after the amount.
            txtsGold[i].text =string.Empty + SemiSingleton<PlayerManager>.Instance.GetNGold() + "<sprite=0>";
        }

    }

    public void UpdatePowerEquiped()
    {
        // Child 1 of the button holds the spell icon, and child 0 holds the cost box.
        btSpellEquiped.transform.GetChild(1).GetComponent<Image>().sprite = SemiSingleton<InventoryManager>.Instance.equippedSpell.iconShorcut;

        // size counts how many costs are shown. Zero costs leave the text empty and use the narrow
        // box.
        int size = 0;
        StringBuilder textStatsSpell = new StringBuilder(30);

        if(SemiSingleton<InventoryManager>.Instance.equippedSpell.manaCost > 0)
        {
            textStatsSpell.Append(SemiSingleton<InventoryManager>.Instance.equippedSpell.manaCost + " <sprite=5>  ");
            size ++;
        }
        if(SemiSingleton<InventoryManager>.Instance.equippedSpell.lifeCost > 0)
        {
            textStatsSpell.Append(SemiSingleton<InventoryManager>.Instance.equippedSpell.lifeCost + " <sprite=6>");
            size++;
        }

        // One cost, for example manaCost 10 and lifeCost 0, gives "10 <sprite=5>  " with a
        // 160-wide box at x 28. Both costs give size 2 and a 242-wide box shifted to x -14.4.
        if(size <= 1)
        {
            btSpellEquiped.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(160f,46f);
            btSpellEquiped.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(28f,-3.8f);
        }
        else 
        {
            btSpellEquiped.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(242f,46f);
            btSpellEquiped.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-14.4f,-3.8f);

        }

        // The cost label is the first child of the cost box.
        btSpellEquiped.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = textStatsSpell.ToString();
    }
    
    #endregion
}
