/*
 * Keeps a Toggle in step with a saved music or sound flag. Start loads the flag into the toggle
 * and shows the matching image, and each change writes the flag back, notifies AudioManager, swaps
 * the images and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour
{
    public GameObject imgOn;
    public GameObject imgOff;
    /// <summary>
    /// True binds this toggle to MusicOn and MusicChange; false binds it to SoundOn and
    /// SoundChange.
    /// </summary>
    public bool isMusic;
    private Toggle targetToggle;
    // -------------------------------------------------------------------
    private void Start()
    {
        targetToggle = GetComponent<Toggle>();
        targetToggle.toggleTransition = Toggle.ToggleTransition.None;
        // The listener is attached before Init, so if the saved value differs from the toggle's
        // current state, setting isOn fires the handler, which writes the same value back and
        // saves.
        targetToggle.onValueChanged.AddListener(OnTargetToggleValueChanged);

        Init();
    }

    private void Init()
    {
        if (isMusic)
            targetToggle.isOn = SaveManager.Instance.saveData.MusicOn;
        else
            targetToggle.isOn = SaveManager.Instance.saveData.SoundOn;

        // Update images based on the toggle's initial state
        if (targetToggle.isOn)
        {
            imgOff.SetActive(false);
            imgOn.SetActive(true);
        }
        else
        {
            imgOff.SetActive(true);
            imgOn.SetActive(false);
        }
    }

    // Event called when the toggle's value changes
    private void OnTargetToggleValueChanged(bool newValue)
    {
        if (isMusic)
        {
            SaveManager.Instance.saveData.MusicOn = newValue;
            AudioManager.Instance.MusicChange(newValue, true);
        }
        else
        {
            SaveManager.Instance.saveData.SoundOn = newValue;
            AudioManager.Instance.SoundChange(newValue);
        }

        // Update images based on the toggle's new state
        if (newValue)
        {
            imgOff.SetActive(false);
            imgOn.SetActive(true);
        }
        else
        {
            imgOff.SetActive(true);
            imgOn.SetActive(false);
        }

        // Saves to disk after every change, not only on exit.
        SaveManager.Instance.SaveLocal();
    }
}
