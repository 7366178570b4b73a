/*
 * Shows overall mission progress as a slider, a flag icon, a bar colour and "n/3" text, rebuilt
 * from the mission manager's three completion flags. It refreshes on Start, each time it is
 * enabled, and through a callback it registers with the mission manager. It removes that callback
 * when destroyed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionCompletedSlider : SemiSingleton<MissionCompletedSlider>
{
    public Image flagIcon;
    public Sprite iconIncompleted;
    public Sprite iconCompleted;
    public Slider slider;
    public Image imageBar;
    public Color colorIncompleted;
    public Color colorCompleted;
    public TextMeshProUGUI textSlider;

    private OnMissionCompleted callback;

    public void Start()
    {
        ReloadSlider();
        // The delegate is kept in a field so the same instance can be unregistered in OnDestroy.
        callback = ReloadSlider;
        MissionManager.Instance.AddOnMissionCompletedCallback(callback);
    }

    private void OnEnable()
    {
        ReloadSlider();
    }

    private void OnDestroy()
    {
        MissionManager.Instance.RemoveOnMissionCompletedCallback(callback);
    }

	public void ReloadSlider()
    {
        float completed = 0;
        for (int i = 0; i < 3; i++)
        {
            if (MissionManager.Instance.GetMissionCompleted(i))
                completed++;
        }
        
        // Float division gives the fill fraction; for example, 2 completed missions give about
        // 0.667.
        float perc = completed / 3;

        // With all three missions done, the bar fills completely and switches to the completed
        // icon and colour.
        if(completed >= 3)
        {
            flagIcon.sprite = iconCompleted;
            slider.value = 1;
            imageBar.color = colorCompleted;
            textSlider.text = "3/3";
        }
        else
        {
            flagIcon.sprite = iconIncompleted;
            slider.value = perc;
            imageBar.color = colorIncompleted;
            textSlider.text = completed + "/3";
        }
    }
}
