using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MissionPanel : MonoBehaviour
{
    public MissionPanelLocation location;
    public Button doneButton;
    public TextMeshProUGUI textRemaining;
	public GameObject loadingText;
	public Image[] backgrounds;
	public Sprite uncompleteBackground;
	public Sprite completeBackground;
	public Image[] images;
	public TextMeshProUGUI[] descriptions;
	public Slider[] sliders;
	public Image[] backgroundSlider;
	public Color uncompleteBackgroundSlider;
	public Color completeBackgroundSlider;
	public TextMeshProUGUI[] textSlider;
	public TextMeshProUGUI[] rewards;
	public TextMeshProUGUI[] getRewards;

    private DateTime serverTime;
    private DateTime missionsEnd;
    private int day;
    private int month;
    private int year;
    private int hour;
    private int min;
    private float second;

    private bool received = false;

    private DateTime now;

    public bool inRewardAnimation = false;

	private void OnEnable()
	{
        if(loadingText != null)
            loadingText.GetComponent<TextMeshProUGUI>().text = LocalizationManager.Instance.GetLocalizedValue("mission_loading");

        if(location == MissionPanelLocation.Game)
        {
            LoadMission();
        }
        else
        {
            if (textRemaining != null)
                textRemaining.text = string.Empty;

            if (!received)
                StartCoroutine(AskHour());
            else
            {
                TimeSpan diff = DateTime.Now - now;
                serverTime += diff;
                now = DateTime.Now;

                day = serverTime.Day;
                month = serverTime.Month;
                year = serverTime.Year;
                hour = serverTime.Hour;
                min = serverTime.Minute;
                second = serverTime.Second;

                missionsEnd = new DateTime(year, month, day, 0, 0, 0).AddDays(1);

                if (textRemaining != null)
                {
                    TimeSpan remaining = missionsEnd - serverTime;
                    textRemaining.text = "Time remaining: " + remaining.Hours + "h " + remaining.Minutes + "min";
                }

                LoadMission();
            }
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < 3; i++)
        {
            backgrounds[i].gameObject.SetActive(false);

            if(loadingText != null)
                loadingText.SetActive(true);
        }
    }

    private IEnumerator AskHour()
    {
        string url = "https://time-service.example/InfoGames/CurrentTime.php";

        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            if (loadingText != null)
            {
                loadingText.GetComponent<TextMeshProUGUI>().text = LocalizationManager.Instance.GetLocalizedValue("mission_conection_fail");
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            string[] timeParts = www.text.Split('/');
            if (timeParts.Length == 6)
            {
                day = int.Parse(timeParts[0]);
                month = int.Parse(timeParts[1]);
                year = int.Parse(timeParts[2]);
                hour = int.Parse(timeParts[3]);
                min = int.Parse(timeParts[4]);
                second = float.Parse(timeParts[5]);

                string today = day.ToString("00") + month.ToString("00") + year;

                if (!today.Equals(SaveManager.Instance.saveData.missionsDay))
                {
                    MissionManager.Instance.RefreshMissions();
                    SaveManager.Instance.saveData.missionsDay = today;
                    SaveManager.Instance.SaveLocal();
                }
                else
                {
                    MissionManager.Instance.LoadCurrentMissions();
                }

                now = DateTime.Now;

                serverTime = new DateTime(year, month, day, hour, min, (int)second);
                missionsEnd = new DateTime(year, month, day, 0, 0, 0).AddDays(1);

                if (textRemaining != null)
                {
                    TimeSpan remaining = missionsEnd - serverTime;
                    textRemaining.text = "Time remaining: " + remaining.Hours + "h " + remaining.Minutes + "min";
                }

                received = true;

                LoadMission();
            }

            yield return null;
        }
    }

    private void Update()
    {
#if UNITY_EDITOR
        if(Input.GetKeyDown(KeyCode.Z))
        {
            MissionManager.Instance.RefreshMissions();
            LoadMission();
        }
#endif

        if(received)
        {
            second += Time.deltaTime;
            if(second >= 60)
            {
                second -= 60;
                min++;
                if(min >= 60)
                {
                    min -= 60;
                    hour++;
                    if(hour >= 24)
                    {
                        hour -= 24;
                        day++;

                        DateTime nextDay = new DateTime(year, month, 1).AddDays(day - 1);
                        year = nextDay.Year;
                        month = nextDay.Month;
                        day = nextDay.Day;

                        missionsEnd = new DateTime(year, month, day, 0, 0, 0).AddDays(1);

                        SaveManager.Instance.saveData.missionsDay = day.ToString("00") + month.ToString("00") + year;
                        MissionManager.Instance.RefreshMissions();
                        LoadMission();
                    }
                }

                serverTime = new DateTime(year, month, day, hour, min, (int)second).AddSeconds(1);

                TimeSpan remaining = missionsEnd - serverTime;

                if (textRemaining != null)
                    textRemaining.text = "Time remaining: " + remaining.Hours + "h " + remaining.Minutes + "min";
            }
        }
	}

	private void LoadMission()
	{
        if (loadingText != null)
            loadingText.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
			backgrounds[i].gameObject.SetActive(true);

			int current = SaveManager.Instance.saveData.missionData[i].currentValue;
			int objective = MissionManager.Instance.mission[i].objective;

			if (current >= objective)
			{
                if (location == MissionPanelLocation.Menu && !SaveManager.Instance.saveData.missionData[i].reward)
                {
                    doneButton.interactable = false;
                    InitRewardAnimation(i);
                }
                else
                {
                    backgrounds[i].sprite = completeBackground;
                    images[i].sprite = MissionManager.Instance.mission[i].image;
                    descriptions[i].text = MissionManager.Instance.mission[i].description;
                    sliders[i].value = 1;
                    backgroundSlider[i].color = completeBackgroundSlider;
                    textSlider[i].text = objective + "/" + objective;
                    rewards[i].text = "COMPLETED";
                }
			}
			else
			{
				backgrounds[i].sprite = uncompleteBackground;
				images[i].sprite = MissionManager.Instance.mission[i].image;
				descriptions[i].text = MissionManager.Instance.mission[i].description;
				sliders[i].value = (float)current / (float)objective;
				backgroundSlider[i].color = uncompleteBackgroundSlider;
				textSlider[i].text = current + "/" + objective;
				rewards[i].text = MissionManager.Instance.mission[i].reward + " " + (MissionManager.Instance.mission[i].rewardType == RewardType.Gold ? "<sprite=0>" : "<sprite=1>");
			}
		}
	}

    private void InitRewardAnimation(int index)
    {
        Debug.Log("initAnimation");
        backgrounds[index].sprite = uncompleteBackground;
        backgroundSlider[index].color = uncompleteBackgroundSlider;
        images[index].sprite = MissionManager.Instance.mission[index].image;
        descriptions[index].text = MissionManager.Instance.mission[index].description;
        rewards[index].text = MissionManager.Instance.mission[index].reward + " " + (MissionManager.Instance.mission[index].rewardType == RewardType.Gold ? "<sprite=0>" : "<sprite=1>");
        sliders[index].value = 0;
        textSlider[index].text = "0/" + MissionManager.Instance.mission[index].objective;

        StartCoroutine(RewardAnim(index));
    }

    private IEnumerator RewardAnim(int index)
    {
        float totalTime = 1;
        float currentTime = 0;

        int objective = MissionManager.Instance.mission[index].objective;
        while (currentTime < totalTime)
        {
            float perc = currentTime / totalTime;
            int val = (int)(perc * objective);

            if (val >= objective)
            {
                break;
            }
            else
            {
                sliders[index].value = perc;
                textSlider[index].text = val + "/" + objective;
            }

            currentTime += Time.unscaledDeltaTime;

            yield return null;
        }

        backgrounds[index].sprite = completeBackground;
        sliders[index].value = 1;
        backgroundSlider[index].color = completeBackgroundSlider;
        textSlider[index].text = objective + "/" + objective;
        rewards[index].text = "COMPLETED";

        MissionManager.Instance.missionData[index].reward = true;
        if (MissionManager.Instance.mission[index].rewardType == RewardType.Gold)
            SaveManager.Instance.saveData.Gold += MissionManager.Instance.mission[index].reward;
        else
            SaveManager.Instance.saveData.Gems += MissionManager.Instance.mission[index].reward;

        SaveManager.Instance.SaveLocal();

        getRewards[index].gameObject.SetActive(true);
        getRewards[index].text = "+ " + MissionManager.Instance.mission[index].reward + " " + (MissionManager.Instance.mission[index].rewardType == RewardType.Gold ? "<sprite=0>" : "<sprite=1>");

        LeanTween.moveLocalY(getRewards[index].gameObject, getRewards[index].transform.localPosition.y + 150, 1.5f);
        LeanTween.alphaCanvas(getRewards[index].GetComponent<CanvasGroup>(), 0, 1.5f);

        doneButton.interactable = true;

        yield return null;
    }
}
