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

    private DateTime init;
    private DateTime final;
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
                init += diff;
                now = DateTime.Now;

                day = init.Day;
                month = init.Month;
                year = init.Year;
                hour = init.Hour;
                min = init.Minute;
                second = (float)init.Second;

                final = new DateTime(year, month, day, 0, 0, 0).AddDays(1);

                if (textRemaining != null)
                {
                    TimeSpan remaining = final - init;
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
            string[] hours = www.text.Split('/');
            if (hours.Length == 6)
            {
                day = int.Parse(hours[0]);
                month = int.Parse(hours[1]);
                year = int.Parse(hours[2]);
                hour = int.Parse(hours[3]);
                min = int.Parse(hours[4]);
                second = float.Parse(hours[5]);

                string d = day.ToString("00") + month.ToString("00") + year;

                if (!d.Equals(SaveManager.Instance.saveData.missionsDay))
                {
                    MissionManager.Instance.RefreshMissions();
                    SaveManager.Instance.saveData.missionsDay = d;
                    SaveManager.Instance.SaveLocal();
                }
                else
                {
                    MissionManager.Instance.LoadCurrentMissions();
                }

                now = DateTime.Now;

                init = new DateTime(year, month, day, hour, min, (int)second);
                final = new DateTime(year, month, day, 0, 0, 0).AddDays(1);

                if (textRemaining != null)
                {
                    TimeSpan remaining = final - init;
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

                        final = new DateTime(year, month, day, 0, 0, 0).AddDays(1);

                        SaveManager.Instance.saveData.missionsDay = day.ToString("00") + month.ToString("00") + year;
                        MissionManager.Instance.RefreshMissions();
                        LoadMission();
                    }
                }

                init = new DateTime(year, month, day, hour, min, (int)second).AddSeconds(1);

                TimeSpan remaining = final - init;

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

			int cur = SaveManager.Instance.saveData.missionData[i].currentValue;
			int obj = MissionManager.Instance.mission[i].objective;

			if (cur >= obj)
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
                    textSlider[i].text = obj + "/" + obj;
                    rewards[i].text = "COMPLETED";
                }
			}
			else
			{
				backgrounds[i].sprite = uncompleteBackground;
				images[i].sprite = MissionManager.Instance.mission[i].image;
				descriptions[i].text = MissionManager.Instance.mission[i].description;
				sliders[i].value = (float)cur / (float)obj;
				backgroundSlider[i].color = uncompleteBackgroundSlider;
				textSlider[i].text = cur + "/" + obj;
				rewards[i].text = MissionManager.Instance.mission[i].reward + " " + (MissionManager.Instance.mission[i].rewardType == RewardType.Gold ? "<sprite=0>" : "<sprite=1>");
			}
		}
	}

    private void InitRewardAnimation(int num)
    {
        Debug.Log("initAnimation");
        backgrounds[num].sprite = uncompleteBackground;
        backgroundSlider[num].color = uncompleteBackgroundSlider;
        images[num].sprite = MissionManager.Instance.mission[num].image;
        descriptions[num].text = MissionManager.Instance.mission[num].description;
        rewards[num].text = MissionManager.Instance.mission[num].reward + " " + (MissionManager.Instance.mission[num].rewardType == RewardType.Gold ? "<sprite=0>" : "<sprite=1>");
        sliders[num].value = 0;
        textSlider[num].text = "0/" + MissionManager.Instance.mission[num].objective;

        StartCoroutine(RewardAnim(num));
    }

    private IEnumerator RewardAnim(int num)
    {
        float totalTime = 1;
        float currentTime = 0;

        int obj = MissionManager.Instance.mission[num].objective;
        while (currentTime < totalTime)
        {
            float perc = currentTime / totalTime;
            int val = (int)(perc * obj);

            if (val >= obj)
            {
                break;
            }
            else
            {
                sliders[num].value = perc;
                textSlider[num].text = val + "/" + obj;
            }

            currentTime += Time.unscaledDeltaTime;

            yield return null;
        }

        backgrounds[num].sprite = completeBackground;
        sliders[num].value = 1;
        backgroundSlider[num].color = completeBackgroundSlider;
        textSlider[num].text = obj + "/" + obj;
        rewards[num].text = "COMPLETED";

        MissionManager.Instance.missionData[num].reward = true;
        if (MissionManager.Instance.mission[num].rewardType == RewardType.Gold)
            SaveManager.Instance.saveData.Gold += MissionManager.Instance.mission[num].reward;
        else
            SaveManager.Instance.saveData.Gems += MissionManager.Instance.mission[num].reward;

        SaveManager.Instance.SaveLocal();

        getRewards[num].gameObject.SetActive(true);
        getRewards[num].text = "+ " + MissionManager.Instance.mission[num].reward + " " + (MissionManager.Instance.mission[num].rewardType == RewardType.Gold ? "<sprite=0>" : "<sprite=1>");

        LeanTween.moveLocalY(getRewards[num].gameObject, getRewards[num].transform.localPosition.y + 150, 1.5f);
        LeanTween.alphaCanvas(getRewards[num].GetComponent<CanvasGroup>(), 0, 1.5f);

        doneButton.interactable = true;

        yield return null;
    }
}
