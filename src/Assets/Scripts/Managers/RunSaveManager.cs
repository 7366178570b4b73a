/*
 * Copies the current run's gold, life, mana, powers, stats, level and stage into the shared save
 * data and writes it locally, or clears that snapshot. The other managers are looked up once at
 * Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RunSaveManager : SemiSingleton<RunSaveManager> {
    private SaveManager _saveManager;
    private PlayerManager _player;
    private StatsManager _statsManager;

    #region UNITY
    private void Start()
    {
        _saveManager = Singleton<SaveManager>.Instance;
        _player = SemiSingleton<PlayerManager>.Instance;
        _statsManager = SemiSingleton<StatsManager>.Instance;
    }
    #endregion

    public void SaveAndQuit()
    {
        SaveRun();
        // The save runs before the scene load, while the run's objects still exist to be read.
        SceneManager.LoadScene("01_MainMenu");
    }

    public void SaveRun()
    {
        // This lazy lookup covers calls made before Start; _player and _statsManager have no
        // fallback, so Start must have run.
        if(_saveManager==null)
            _saveManager = Singleton<SaveManager>.Instance;

        _saveManager.saveData.isRunSaved = true;
        // A fresh RunData means nothing from an older snapshot carries over.
        _saveManager.saveData.runData=new RunData();
        _saveManager.saveData.runData.Gold = _player.GetNGold();
        _saveManager.saveData.runData.Life = _player.GetLife();
        _saveManager.saveData.runData.Mana = _player.GetMana();
        _saveManager.saveData.runData.Powers = _player.GetComponent<InventoryManager>().GetAllPowers();
        _saveManager.saveData.runData.Stats = _statsManager.GetRunStats();
        _saveManager.saveData.runData.Level = SemiSingleton<GamePlayManager>.Instance.GetLvl();
        _saveManager.saveData.runData.Stage = SemiSingleton<GamePlayManager>.Instance.GetStage();

        _saveManager.SaveLocal();
    }

    public void DeleteRunSave()
    {
        if(_saveManager==null)
            _saveManager = Singleton<SaveManager>.Instance;

        _saveManager.saveData.isRunSaved = false;
        _saveManager.saveData.runData = new RunData();
        _saveManager.SaveLocal();
    }
}
