/*
 * Shares either a screenshot of a hero card or a bundled image through NativeShare. ButtonShare
 * hides tagged objects and the button's own image, shows objectToShow, and fills it with the
 * hero's name, level and royal title, using the title's color. CaptureScreenshot then waits for
 * the end of the frame, writes the screen as a PNG in persistentDataPath, restores the hidden UI
 * and opens the share sheet. _isProcessing and the button's interactable flag block a second press
 * until the coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using TMPro;
using UnityEngine.UI;

public class ShareButtonScript : MonoBehaviour
{

    private string _message = "Play now for FREE!";

    private string imageName = "ImageShare";

    public GameObject objectToShow;

    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtLevel;
    public TextMeshProUGUI txtRandom;

    NativeShare _natShare;

    GameObject[] _hiddenObjects;

    bool _isProcessing;

    string _destination;
    Image buttonShare;

    void Start()
    {
        _natShare = GetComponent<NativeShare>();
        buttonShare = gameObject.GetComponent<Image>();

        // Collected once at Start, so only objects that are active and tagged at that moment are
        // hidden later.
        _hiddenObjects = GameObject.FindGameObjectsWithTag("ObjectHiddenShare");
    }

    public void ButtonShare()
    {
        if (GetComponent<Button>().interactable)
        {
            if (!_isProcessing)
            {
                buttonShare.enabled = false;
                GetComponent<Button>().interactable = false;
                foreach (GameObject go in _hiddenObjects)
                {
                    go.SetActive(false);
                }
                objectToShow.SetActive(true);
                RoyalTittleData royalTitlesData = transform.parent.GetComponent<MyHeroUI>().data;
                // The title index comes from the permanent level; the same index picks both the
                // color and the localization key.
                int royalTitleIndex = transform.parent.GetComponent<MyHeroUI>().GetIndexFromLvl(Singleton<SaveManager>.Instance.saveData.statsPermanents.level);
                Color32 titleColor = royalTitlesData.color[royalTitleIndex];
                // For example, Color32(255, 200, 0) gives "FFC800" for the rich-text color tag;
                // alpha is dropped.
                string hexColor = titleColor.r.ToString("X2") + titleColor.g.ToString("X2") + titleColor.b.ToString("X2");

                string tittle = string.Empty;
                if (Singleton<SaveManager>.Instance.saveData.isSir)
                {
                    tittle = Singleton<LocalizationManager>.Instance.GetLocalizedValue(royalTitlesData.tittle[royalTitleIndex]);
                    txtName.text = "SIR " + Singleton<SaveManager>.Instance.saveData.HeroName + "\n<color=#" + hexColor + ">" + tittle + "</color>";
                }
                else
                {

                    // Only a Spanish system language looks up the "_lady" variant of the title
                    // key; other languages reuse the plain key.
                    if (Application.systemLanguage.ToString().Equals("Spanish"))
                    {
                        tittle = Singleton<LocalizationManager>.Instance.GetLocalizedValue(royalTitlesData.tittle[royalTitleIndex] + "_lady");
                    }
                    else
                    {
                        tittle = Singleton<LocalizationManager>.Instance.GetLocalizedValue(royalTitlesData.tittle[royalTitleIndex]);
                    }
                    txtName.text = "LADY " + Singleton<SaveManager>.Instance.saveData.HeroName + "\n<color=#" + hexColor + ">" + tittle + "</color>";
                }
                txtLevel.text = string.Empty + Singleton<LocalizationManager>.Instance.GetLocalizedValue("level") + " " + Singleton<SaveManager>.Instance.saveData.statsPermanents.level;
                StartCoroutine(CaptureScreenshot(_message));
            }
        }
    }

    public void ButtonShareImage()
    {
        if (!_isProcessing)
        {
            StartCoroutine(ShareResourcesImage(_message));
        }
    }

    public IEnumerator CaptureScreenshot(string text)
    {
        _isProcessing = true;
        // The name is stamped to the second, so two captures within the same second write the same
        // file.
        _destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        int antiAliasing = QualitySettings.antiAliasing;
        // Anti-aliasing is off for the captured frame, and the previous value is restored right
        // after the pixels are read.
        QualitySettings.antiAliasing = 0;
        // Waiting for the end of frame lets ReadPixels see the rendered frame with the card shown
        // and tagged objects hidden.
        yield return new WaitForEndOfFrame();
        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();
        QualitySettings.antiAliasing = antiAliasing;
        yield return 0;
        byte[] dataToSave = screenTexture.EncodeToPNG();
        File.WriteAllBytes(_destination, dataToSave);
        GameObject.DestroyObject(screenTexture);

        // The UI is restored after the file is written and before the share sheet opens.
        ShowElements();

        _natShare.Share(text, _destination, "", "");
        _isProcessing = false;
        GetComponent<Button>().interactable = true;

    }

    public IEnumerator ShareResourcesImage(string text)
    {
        _isProcessing = true;

        yield return new WaitForEndOfFrame();

        Texture2D screenTexture = new Texture2D(1080, 1080, TextureFormat.RGB24, true);
        screenTexture.Apply();
        GameObject.DestroyObject(screenTexture);
        // The image is stored as raw bytes in a TextAsset resource and written unchanged under a
        // .png name.
        byte[] dataToSave = Resources.Load<TextAsset>(imageName).bytes;
        string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        File.WriteAllBytes(destination, dataToSave);

        _natShare.Share(text, destination, "", "");
        _isProcessing = false;
        GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Reverses what ButtonShare hid and showed; it is called once the screenshot file exists.
    /// </summary>
    public void ShowElements()
    {
        buttonShare.enabled = true;
        foreach (GameObject go in _hiddenObjects)
        {
            go.SetActive(true);
        }
        objectToShow.SetActive(false);
    }
}
