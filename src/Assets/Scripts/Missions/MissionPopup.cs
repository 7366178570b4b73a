/*
 * Slides a single mission progress card down into view and back, queueing mission indexes so
 * notifications show one after another. MissionManager's half-way callback feeds AddShowPopup.
 * Each card hides three seconds after its show tween ends. The hide tween's completion drops the
 * queue head, then shows the next entry or deactivates the object. Progress comes from save data,
 * and mission text and image from MissionManager, read when shown.
 */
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

    /// <summary>
    /// The head is the entry currently on screen. It is removed only when its hide tween completes.
    /// </summary>
    public List<int> popupsList;

    /// <summary>
    /// Both positions start at 0, so equality means the resting position is not captured yet.
    /// </summary>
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
        // Clears whatever half-way callback is set, even one registered elsewhere.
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

    public void AddShowPopup(int missionIndex)
    {
        // The index stays queued while shown and is removed at its hide.
        popupsList.Add(missionIndex);
        if (!_showing)
        {
            ShowPopup(missionIndex);
        }
    }

    public void ShowPopup(int missionIndex)
    {
        // The first show records the resting y, and the shown position is 125 units lower.
        if(hidePos == showPos)
        {
            hidePos = transform.localPosition.y;
            showPos = hidePos - 125f;
        }

        _showing = true;

        int current = SaveManager.Instance.saveData.missionData[missionIndex].currentValue;
        int objective = MissionManager.Instance.mission[missionIndex].objective;

        if (current >= objective)
        {
            back.sprite = backCompleted;
            image.sprite = MissionManager.Instance.mission[missionIndex].image;
            descriptions.text = MissionManager.Instance.mission[missionIndex].description;
            sliders.value = 1;
            backgroundSlider.color = completeBackgroundSlider;
            textSlider.text = objective + "/" + objective;
        }
        else
        {
            back.sprite = backIncompleted;
            image.sprite = MissionManager.Instance.mission[missionIndex].image;
            descriptions.text = MissionManager.Instance.mission[missionIndex].description;
            // The float cast avoids integer division: 3 of 10 gives 0.3, not 0.
            sliders.value = (float)current / objective;
            backgroundSlider.color = incompleteBackgroundSlider;
            textSlider.text = current + "/" + objective;
        }

        gameObject.SetActive(true);
        // Stops any running tween, so a show that interrupts a hide does not let the hide finish
        // and pop the queue.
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
        // Hides started by keys can come with an empty queue, hence the check.
        if (popupsList.Count > 0)
            popupsList.RemoveAt(0);

        _showing = false;

        if (popupsList.Count > 0)
            ShowPopup(popupsList[0]);
        else
            gameObject.SetActive(false);
    }
}
