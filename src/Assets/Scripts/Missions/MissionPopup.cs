using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionPopup : MonoBehaviour
{
    public Image back;
    public Sprite backCompleted;
    public Sprite backIncompleted;
    public Image image;
    public TextMeshProUGUI descriptions;
    public Slider sliders;
    public Image backgroundSlider;
    public Color incompleteBackgroundSlider;
    public Color completeBackgroundSlider;
    public TextMeshProUGUI textSlider;

    public List<int> popupsList;

    private float hidePos;
    private float showPos;
    private bool _showing;

    private void Start()
    {
        popupsList = new List<int>();
        MissionManager.Instance.AddOnHalfMissionCompletedCallback(AddShowPopup);
    }

    private void OnDestroy()
    {
        MissionManager.Instance.RemoveOnHalfMissionCompletedCallback();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            ShowPopup(Random.Range(0,3));
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            HidePopup();
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            AddShowPopup(0);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            AddShowPopup(1);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            AddShowPopup(2);
        }
    }

    public void AddShowPopup(int num)
    {
        popupsList.Add(num);
        if (!_showing)
        {
            ShowPopup(num);
        }
    }

    public void ShowPopup(int num)
    {
        if(hidePos == showPos)
        {
            hidePos = transform.localPosition.y;
            showPos = hidePos - 125f;
        }

        _showing = true;

        int cur = SaveManager.Instance.saveData.missionData[num].currentValue;
        int obj = MissionManager.Instance.mission[num].objective;

        if (cur >= obj)
        {
            back.sprite = backCompleted;
            image.sprite = MissionManager.Instance.mission[num].image;
            descriptions.text = MissionManager.Instance.mission[num].description;
            sliders.value = 1;
            backgroundSlider.color = completeBackgroundSlider;
            textSlider.text = obj + "/" + obj;
        }
        else
        {
            back.sprite = backIncompleted;
            image.sprite = MissionManager.Instance.mission[num].image;
            descriptions.text = MissionManager.Instance.mission[num].description;
            sliders.value = (float)cur / (float)obj;
            backgroundSlider.color = incompleteBackgroundSlider;
            textSlider.text = cur + "/" + obj;
        }

        gameObject.SetActive(true);
        LeanTween.cancel(gameObject);
        LeanTween.moveLocalY(gameObject, showPos, .2f).setOnComplete(OnCompleteShow);
    }

    private void OnCompleteShow()
    {
        Invoke("HidePopup", 3f);
    }

    public void HidePopup()
    {
        LeanTween.cancel(gameObject);
        LeanTween.moveLocalY(gameObject, hidePos, .2f).setOnComplete(OnHideCompleted);
    }

    private void OnHideCompleted()
    {
        if (popupsList.Count > 0)
            popupsList.RemoveAt(0);

        _showing = false;

        if (popupsList.Count > 0)
            ShowPopup(popupsList[0]);
        else
            gameObject.SetActive(false);
    }
}
