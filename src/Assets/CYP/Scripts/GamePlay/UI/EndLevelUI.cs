/*
 * Shows the end-of-level summary panel. On enable it records the level's medals into StatsManager.
 * AnimateOpen then fades the panel in, counts each stat up from zero through LeanTween value
 * callbacks, pops the power icons in one by one and reveals each category's medal and the
 * level-medal progress in sequence. Stats come from StatsManager and medal grades from
 * ScoreManager. The animated path and the instant FillData path share the same Image, text and
 * particle references. Holding three or more touches calls CancelOpenAnimation, which stops both
 * coroutines and every tween, and FillData then writes the finished state directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EndLevelUI : MonoBehaviour
{
    /// <summary>
    /// Played at a medal's position whenever a gold medal is revealed; it is switched off again at
    /// the end of AnimateMedalsEntry and by CancelOpenAnimation.
    /// </summary>
    public ParticleSystem medalParticles;

    [Header("Programmer variables")]
    public TextMeshProUGUI txtLevel;

    public TextMeshProUGUI txtTimeValue;
    public TextMeshProUGUI txtEnemiesValue;
    public TextMeshProUGUI txtRoomsValue;
    public TextMeshProUGUI txtChestsValue;
    public TextMeshProUGUI txtDestrucValue;
    public TextMeshProUGUI txtGold;
    /// <summary>
    /// Parent of the power icons built by UpdatePowersContent; every child is expected to carry an
    /// Image, since FillData and AnimatePowersEntry read one from each child.
    /// </summary>
    public Transform powersContent;

    public GameObject imgPowerPrefab;

    public Sprite noMedalSprite;
    /// <summary>
    /// Each of these five arrays is indexed by the medal's integer value minus one, so it needs an
    /// entry for every non-None MedalType the score manager can return.
    /// </summary>
    public Sprite[] timeMedalSprites;
    public Sprite[] enemiesMedalSprites;
    public Sprite[] roomsMedalSprites;
    public Sprite[] chestsMedalSprites;
    public Sprite[] destrucMedalSprites;

    /// <summary>
    /// A back image is shown while its category's medal is hidden or when that category earned
    /// none; the matching front image holds the earned medal sprite.
    /// </summary>
    public Image imgMedalTimeBack;
    public Image imgMedalEnemiesBack;
    public Image imgMedalRoomsBack;
    public Image imgMedalChestsBack;
    public Image imgMedalDestrucBack;
    public Image imgMedalTime;
    public Image imgMedalEnemies;
    public Image imgMedalRooms;
    public Image imgMedalChests;
    public Image imgMedalDestruc;

    /// <summary>
    /// imgLvlMedal is shown only when the gold count equals the required count; otherwise
    /// imgLvlMedalMask shows progress, with a filled Image as its first child and a golds/required
    /// text as its second.
    /// </summary>
    public GameObject imgLvlMedal;
    public GameObject imgLvlMedalMask;

    private StatsManager _stats;
    private ScoreManager _score;

    /// <summary>
    /// Number of powers at the last UpdatePowersContent call; starting at 1 makes the icon loops
    /// begin at array index 1, so the power at index 0 never gets an icon.
    /// </summary>
    private int previousNumPowers = 1;
    private int numPowers;

    private int _touchCount;

    [Header("Open Animation")]
    public float fadeTime = 0.2f;
    public float numbersAnimTime = 0.4f;
    public float powersAnimTime = 0.2f;
    /// <summary>
    /// Icons and medals start at these scales and shrink to 1 while fading in from alpha 0.
    /// </summary>
    public float powersScaleInit = 2.0f;
    public LeanTweenType powersEase = LeanTweenType.easeSpring;
    public float waitAfterNumbers = 0.5f;
    public float medalAnimTime = 0.4f;
    public float medalScaleInit = 5.0f;
    public LeanTweenType medalEase = LeanTweenType.easeOutBack;

    private bool _cancelled;
    /// <summary>
    /// Coroutine handles kept so CancelOpenAnimation can stop the running sequences.
    /// </summary>
    private Coroutine _lastRoutine;
    private Coroutine _powersRoutine;

    // Start is called before the first frame update
    void Start()
    {
        // Start runs after the first OnEnable, which has already fetched both managers; the power
        // icons are built once here.
        _stats = SemiSingleton<StatsManager>.Instance;
        _score = SemiSingleton<ScoreManager>.Instance;

        // With these values, the first UpdatePowersContent adds icons for array indices 1 through
        // Length − 1; for example, 4 powers give icons for indices 1, 2 and 3.
        numPowers = 0;
        previousNumPowers = 1;

        UpdatePowersContent();
    }

    void OnEnable()
    {
        // On the first enable OnEnable runs before Start, so the managers must be fetched here or
        // CalculateMedals would dereference null.
        if (_stats == null)
        {
            _stats = SemiSingleton<StatsManager>.Instance;
        }

        if (_score == null)
        {
            _score = SemiSingleton<ScoreManager>.Instance;
        }

        // Medals are recorded before the animation starts, so they are stored even if the panel is
        // skipped or closed mid-animation.
        CalculateMedals();
        AnimateOpen();
        _touchCount = 0;
        _cancelled = false;
    }

    void OnDisable()
    {
        // Stopping the tweens before ResetLevelStats keeps their callbacks from reading stats that
        // have just been reset.
        CancelOpenAnimation();
        _stats.ResetLevelStats();
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so a three-finger hold cancels and refills the panel again on each
        // frame it lasts.
        if (Input.touchCount >= 3)
        {
            CancelOpenAnimation();
            FillData();
        }
    }

    public void CancelOpenAnimation()
    {
        _cancelled = true;
        if (_powersRoutine != null)
            StopCoroutine(_powersRoutine);
        if (_lastRoutine != null)
            StopCoroutine(_lastRoutine);
        // Tweens are cancelled per target GameObject, so every object a tween was started on must
        // be listed: the panel fade, each number text, each power icon, each medal, the fill image
        // under the mask and the level medal.
        LeanTween.cancel(gameObject);
        LeanTween.cancel(txtTimeValue.gameObject);
        LeanTween.cancel(txtEnemiesValue.gameObject);
        LeanTween.cancel(txtRoomsValue.gameObject);
        LeanTween.cancel(txtChestsValue.gameObject);
        LeanTween.cancel(txtDestrucValue.gameObject);
        LeanTween.cancel(txtGold.gameObject);

        for (int i = 0; i < powersContent.childCount; i++)
        {
            LeanTween.cancel(powersContent.GetChild(i).gameObject);
        }

        LeanTween.cancel(imgMedalTime.gameObject);
        LeanTween.cancel(imgMedalEnemies.gameObject);
        LeanTween.cancel(imgMedalRooms.gameObject);
        LeanTween.cancel(imgMedalChests.gameObject);
        LeanTween.cancel(imgMedalDestruc.gameObject);
        LeanTween.cancel(imgLvlMedalMask.transform.GetChild(0).gameObject);
        LeanTween.cancel(imgLvlMedal.gameObject);

        // A gold reveal may have been interrupted mid-play, so the particles are stopped and
        // hidden.
        medalParticles.Stop();
        medalParticles.gameObject.SetActive(false);
    }


    /* 
     * Method: CalculateMedals
     * Description: Updates the current stage medals with those achieved in this level completion
     * Input:  none
     * Output: none
     */
    public void CalculateMedals()
    {
        // Time
        MedalType medal = MedalType.None;
        // The time medal is graded from elapsed seconds alone; the other four categories are
        // graded from an achieved count against a found or available count.
        medal = _score.CalculateTimeMedal(_stats.GetTimeSinceLevelStarted());
        _stats.AddTimeMedal(medal);

        // Enemies
        medal = _score.CalculateMedalWithValues(_stats.GetLevelEnemiesKilled(), _stats.GetLevelEnemiesFound());
        _stats.AddEnemiesMedal(medal);

        // Rooms
        medal = _score.CalculateMedalWithValues(_stats.GetLevelRoomsExplored(), _stats.GetLevelRoomsAvailable());
        _stats.AddRoomsMedal(medal);

        // Chests
        medal = _score.CalculateMedalWithValues(_stats.GetLevelChestsOpened(), _stats.GetLevelChestsFound());
        _stats.AddChestsMedal(medal);

        // Destructibles
        medal = _score.CalculateMedalWithValues(_stats.GetLevelDestructibleKilled(), _stats.GetLevelDestructibleFound());
        _stats.AddDestrucMedal(medal);
    }

    private void FillData()
    {
        // Undoes whatever state AnimateOpen left partway: full alpha, final numbers, unit scales,
        // opaque white images, and the front medals shown instead of the backs.
        GetComponent<CanvasGroup>().alpha = 1.0f;
        // The label shows the level before the one GetLvl returns. With three levels per stage, a
        // result below 1 wraps to level 3 of the previous stage; for example, GetLvl 1 on stage 2
        // gives lvl 0, which is shown as 1-3.
        int lvl = SemiSingleton<GamePlayManager>.Instance.GetLvl() - 1;
        int stage = SemiSingleton<GamePlayManager>.Instance.GetStage();
        if (lvl < 1)
        {
            lvl = 3;
            stage--;
        }
        // Example: 3725 seconds gives hours 1, minutes floor(125 / 60) = 2 and seconds 3725 % 60 =
        // 5, shown as 01:02:05.
        float hours = Mathf.Floor(_stats.GetTimeSinceLevelStarted() / 3600);
        float minutes = Mathf.Floor((_stats.GetTimeSinceLevelStarted() - (hours * 3600f)) / 60);
        float seconds = Mathf.Floor(_stats.GetTimeSinceLevelStarted() % 60);
        txtLevel.text = "" + Singleton<LocalizationManager>.Instance.GetLocalizedValue("level") + " " + stage + "-" + lvl;
        txtTimeValue.text = string.Format("{0}:{1}:{2}", hours.ToString("00"), minutes.ToString("00"), seconds.ToString("00"));
        txtEnemiesValue.text = string.Format("{0}/{1}", _stats.GetLevelEnemiesKilled(), _stats.GetLevelEnemiesFound());
        txtRoomsValue.text = string.Format("{0}/{1}", _stats.GetLevelRoomsExplored(), _stats.GetLevelRoomsAvailable());
        txtChestsValue.text = string.Format("{0}/{1}", _stats.GetLevelChestsOpened(), _stats.GetLevelChestsFound());
        txtDestrucValue.text = string.Format("{0}/{1}", _stats.GetLevelDestructibleKilled(), _stats.GetLevelDestructibleFound());
        // <sprite=0> is a TextMeshPro inline tag that draws sprite 0 of the text's sprite asset
        // after the amount.
        txtGold.text = SemiSingleton<PlayerManager>.Instance.GetNGold() + "<sprite=0>";

        for (int i = 0; i < powersContent.childCount; i++)
        {
            powersContent.GetChild(i).localScale = Vector3.one;
            powersContent.GetChild(i).GetComponent<Image>().color = Color.white;
        }

        imgMedalTime.transform.localScale = Vector3.one;
        imgMedalEnemies.transform.localScale = Vector3.one;
        imgMedalRooms.transform.localScale = Vector3.one;
        imgMedalChests.transform.localScale = Vector3.one;
        imgMedalDestruc.transform.localScale = Vector3.one;
        imgLvlMedal.transform.localScale = Vector3.one;

        imgMedalTime.color = Color.white;
        imgMedalEnemies.color = Color.white;
        imgMedalRooms.color = Color.white;
        imgMedalChests.color = Color.white;
        imgMedalDestruc.color = Color.white;
        imgLvlMedal.GetComponent<Image>().color = Color.white;

        // Every category shows its front image here; a category without a medal gets noMedalSprite
        // on that front image instead of showing the back.
        imgMedalTimeBack.gameObject.SetActive(false);
        imgMedalEnemiesBack.gameObject.SetActive(false);
        imgMedalRoomsBack.gameObject.SetActive(false);
        imgMedalChestsBack.gameObject.SetActive(false);
        imgMedalDestrucBack.gameObject.SetActive(false);
        imgMedalTime.gameObject.SetActive(true);
        imgMedalEnemies.gameObject.SetActive(true);
        imgMedalRooms.gameObject.SetActive(true);
        imgMedalChests.gameObject.SetActive(true);
        imgMedalDestruc.gameObject.SetActive(true);

        MedalType medal = MedalType.None;
        int numGolds = 0;

        // Time
        medal = _score.CalculateTimeMedal(_stats.GetTimeSinceLevelStarted());
        // overrideSprite replaces the drawn sprite without touching the assigned one. None uses
        // the shared noMedalSprite, and any other grade picks index value − 1 from its category
        // array.
        if (medal == MedalType.None)
            imgMedalTime.overrideSprite = noMedalSprite;
        else
            imgMedalTime.overrideSprite = timeMedalSprites[(int)medal - 1];

        if (medal == MedalType.Gold)
            numGolds++;

        // Enemies
        medal = _score.CalculateMedalWithValues(_stats.GetLevelEnemiesKilled(), _stats.GetLevelEnemiesFound());
        if (medal == MedalType.None)
            imgMedalEnemies.overrideSprite = noMedalSprite;
        else
            imgMedalEnemies.overrideSprite = enemiesMedalSprites[(int)medal - 1];

        if (medal == MedalType.Gold)
            numGolds++;


        // Rooms
        medal = _score.CalculateMedalWithValues(_stats.GetLevelRoomsExplored(), _stats.GetLevelRoomsAvailable());
        if (medal == MedalType.None)
            imgMedalRooms.overrideSprite = noMedalSprite;
        else
            imgMedalRooms.overrideSprite = roomsMedalSprites[(int)medal - 1];

        if (medal == MedalType.Gold)
            numGolds++;


        // Chests
        medal = _score.CalculateMedalWithValues(_stats.GetLevelChestsOpened(), _stats.GetLevelChestsFound());
        if (medal == MedalType.None)
            imgMedalChests.overrideSprite = noMedalSprite;
        else
            imgMedalChests.overrideSprite = chestsMedalSprites[(int)medal - 1];

        if (medal == MedalType.Gold)
            numGolds++;


        // Destructibles
        medal = _score.CalculateMedalWithValues(_stats.GetLevelDestructibleKilled(), _stats.GetLevelDestructibleFound());
        if (medal == MedalType.None)
            imgMedalDestruc.overrideSprite = noMedalSprite;
        else
            imgMedalDestruc.overrideSprite = destrucMedalSprites[(int)medal - 1];

        if (medal == MedalType.Gold)
            numGolds++;


        // Five categories can contribute golds, and the level medal needs the gold count to equal
        // medalsForLevelMedal exactly.
        if (numGolds == _score.GetScoreData().medalsForLevelMedal)
        {
            imgLvlMedal.SetActive(true);
            imgLvlMedalMask.SetActive(false);
            // Levels are numbered across stages at three per stage; for example, level 2 of stage
            // 3 gives 2 + 3 × 2 = 8.
            int numlvl = lvl + 3 * (stage - 1);
            _stats.AddLevelMedal(numlvl);
        }
        else
        {
            imgLvlMedal.SetActive(false);
            imgLvlMedalMask.SetActive(true);
            // Floats avoid integer division; for example, 2 golds of 5 required gives a fill of
            // 0.4.
            float fNumGolds = numGolds;
            float fTotalMedals = _score.GetScoreData().medalsForLevelMedal;
            float fillAmt = fNumGolds / fTotalMedals;
            imgLvlMedalMask.transform.GetChild(0).GetComponent<Image>().fillAmount = fillAmt;
            imgLvlMedalMask.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", numGolds, _score.GetScoreData().medalsForLevelMedal); ;
        }
    }

    /* 
     * Method: UpdatePowersContent
     * Description: Updates the current powers displayed in the Powers Content area, instancing new ones when necessary
     * Input:  none
     * Output: none
     */
    public void UpdatePowersContent()
    {
        // Icons are first added for powers beyond the count seen last time. Then, if there are
        // more icons than powers from index 1 on, all icons are destroyed and rebuilt.
        Power[] powers = SemiSingleton<InventoryManager>.Instance.GetAllPowers();
        numPowers = powers.Length;
        bool iconNeeded = false;

        // If there are new powers, we add more icons in UI
        for (int i = previousNumPowers; i < numPowers; i++)
        {
            // If there is a new power, we add an icon
            if (!iconNeeded)
            {
                GameObject powerIcon = Instantiate(imgPowerPrefab);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                powerIcon.transform.SetParent(powersContent, false);
                powerIcon.GetComponent<Image>().overrideSprite = powers[i].iconSprite;
            }
        }


        // If more powers are deactivated that active, redo the whole UI
        if (powersContent.childCount > numPowers - 1)
        {
            for (int i = 0; i < powersContent.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays constant
                // during this loop and every old child is reached; the old icons still count as
                // children until then.
                Destroy(powersContent.GetChild(i).gameObject);
            }

            // Reassign the powers
            previousNumPowers = 1;
            for (int i = previousNumPowers; i < numPowers; i++)
            {
                // If number of powers changed, add them all
                GameObject powerIcon = Instantiate(imgPowerPrefab);
                powerIcon.transform.SetParent(powersContent, false);
                powerIcon.GetComponent<Image>().overrideSprite = powers[i].iconSprite;
            }
        }

        previousNumPowers = numPowers;
    }

    /* 
     * Method: AnimateOpen
     * Description: Animates the window opening
     * Input:  none
     * Output: none
     */
    public void AnimateOpen()
    {
        // The panel starts invisible, and then the zero state that every tween counts up from is
        // laid out.
        GetComponent<CanvasGroup>().alpha = 0.0f;
        int lvl = SemiSingleton<GamePlayManager>.Instance.GetLvl() - 1;
        int stage = SemiSingleton<GamePlayManager>.Instance.GetStage();
        if (lvl < 1)
        {
            lvl = 3;
            stage--;
        }
        txtLevel.text = "" + Singleton<LocalizationManager>.Instance.GetLocalizedValue("level") + " " + stage + "-" + lvl;

        txtTimeValue.text = "00:00:00";
        // Final values are read now and captured by the completion callback, so the count-up
        // targets are fixed when the panel opens.
        float time = _stats.GetTimeSinceLevelStarted();
        txtEnemiesValue.text = "0/" + _stats.GetLevelEnemiesFound();
        float enemiesKilled = _stats.GetLevelEnemiesKilled();
        txtRoomsValue.text = "0/" + _stats.GetLevelRoomsAvailable();
        float rooms = _stats.GetLevelRoomsExplored();
        txtChestsValue.text = "0/" + _stats.GetLevelChestsFound();
        float chests = _stats.GetLevelChestsOpened();
        txtDestrucValue.text = "0/" + _stats.GetLevelDestructibleFound();
        float destruc = _stats.GetLevelDestructibleKilled();
        txtGold.text = "0<sprite=0>";
        float gold = SemiSingleton<PlayerManager>.Instance.GetNGold();

        for (int i = 0; i < powersContent.childCount; i++)
        {
            // Icons stay at zero scale until AnimatePowersEntry reaches them.
            powersContent.GetChild(i).localScale = Vector3.zero;
        }

        imgMedalTime.gameObject.SetActive(false);
        imgMedalEnemies.gameObject.SetActive(false);
        imgMedalRooms.gameObject.SetActive(false);
        imgMedalChests.gameObject.SetActive(false);
        imgMedalDestruc.gameObject.SetActive(false);
        imgMedalTimeBack.gameObject.SetActive(true);
        imgMedalEnemiesBack.gameObject.SetActive(true);
        imgMedalRoomsBack.gameObject.SetActive(true);
        imgMedalChestsBack.gameObject.SetActive(true);
        imgMedalDestrucBack.gameObject.SetActive(true);

        imgLvlMedalMask.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
        imgLvlMedalMask.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "0/" + _score.GetScoreData().medalsForLevelMedal;
        imgLvlMedal.SetActive(false);
        imgLvlMedalMask.SetActive(true);

        // Runs in stages: the panel fades in over fadeTime; then the power icons and all six
        // counters start together; the gold counter's completion starts the medal sequence.
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1.0f, fadeTime).setOnComplete( () =>
        {
            _powersRoutine = StartCoroutine(AnimatePowersEntry());
            // Each value tween passes its interpolated float to the matching Update…Value method
            // every frame. The tween is keyed on the text's GameObject so that CancelOpenAnimation
            // can stop it.
            LeanTween.value(txtTimeValue.gameObject, UpdateTimeValue, 0.0f, time, numbersAnimTime );
            LeanTween.value(txtEnemiesValue.gameObject, UpdateEnemiesValue, 0.0f, enemiesKilled, numbersAnimTime );
            LeanTween.value(txtRoomsValue.gameObject, UpdateRoomsValue, 0.0f, rooms, numbersAnimTime );
            LeanTween.value(txtChestsValue.gameObject, UpdateChestsValue, 0.0f, chests, numbersAnimTime );
            LeanTween.value(txtDestrucValue.gameObject, UpdateDestrucValue, 0.0f, destruc, numbersAnimTime );
            LeanTween.value(txtGold.gameObject, UpdateGoldValue, 0.0f, gold, numbersAnimTime ).setOnComplete( () =>
            {
                _lastRoutine = StartCoroutine(AnimateMedalsEntry());
            });            
        });
    }


    /* 
     * Method: UpdateTimeValue
     * Description: Transforms a seconds value into the time schematic, used as callback for the LeanTween animation
     * Input:  float, newly updated input
     * Output: none
     */
    public void UpdateTimeValue(float num)
    {
        // Uses the same split as FillData, so the counter's last frame matches the instant view.
        float hours = Mathf.Floor(num / 3600);
        float minutes = Mathf.Floor((num - (hours * 3600f)) / 60);
        float seconds = Mathf.Floor(num % 60);
        txtTimeValue.text = string.Format("{0}:{1}:{2}", hours.ToString("00"), minutes.ToString("00"), seconds.ToString("00"));
    }


    /* 
     * Method: UpdateEnemiesValue
     * Description: Transforms a numeric value into the pattern schematic for enemies stats, used as callback for the LeanTween animation
     * Input:  float, newly updated input
     * Output: none
     */
    public void UpdateEnemiesValue(float num)
    {
        // Truncation drops the fraction while counting, and the denominator is reread from the
        // stats on every call.
        int number = (int)num;
        txtEnemiesValue.text = string.Format("{0}/{1}", number, _stats.GetLevelEnemiesFound());
    }


    /* 
     * Method: UpdateRoomsValue
     * Description: Transforms a numeric value into the pattern schematic for rooms stats, used as callback for the LeanTween animation
     * Input:  float, newly updated input
     * Output: none
     */
    public void UpdateRoomsValue(float num)
    {
        int number = (int)num;
        txtRoomsValue.text = string.Format("{0}/{1}", number, _stats.GetLevelRoomsAvailable());
    }


    /* 
     * Method: UpdateChestsValue
     * Description: Transforms a numeric value into the pattern schematic for chests stats, used as callback for the LeanTween animation
     * Input:  float, newly updated input
     * Output: none
     */
    public void UpdateChestsValue(float num)
    {
        int number = (int)num;
        txtChestsValue.text = string.Format("{0}/{1}", number, _stats.GetLevelChestsFound());
    }


    /* 
     * Method: UpdateDestrucValue
     * Description: Transforms a numeric value into the pattern schematic for destructibles stats, used as callback for the LeanTween animation
     * Input:  float, newly updated input
     * Output: none
     */
    public void UpdateDestrucValue(float num)
    {
        int number = (int)num;
        txtDestrucValue.text = string.Format("{0}/{1}", number, _stats.GetLevelDestructibleFound());
    }


    /* 
     * Method: UpdateGoldValue
     * Description: Transforms a numeric value into the pattern schematic for gold, used as callback for the LeanTween animation
     * Input:  float, newly updated input
     * Output: none
     */
    public void UpdateGoldValue(float num)
    {
        int number = (int)num;
        // The inline sprite tag is reapplied on every frame of the count.
        txtGold.text = number + "<sprite=0>";
    }


    /// <summary>
    /// Icons appear one at a time, each waiting powersAnimTime before the next, so the sequence
    /// lasts about the icon count times powersAnimTime and can overlap the medal reveal.
    /// </summary>
    public IEnumerator AnimatePowersEntry()
    {
        for (int i = 0; i < powersContent.childCount; i++)
        {
            powersContent.GetChild(i).transform.localScale = new Vector3(powersScaleInit, powersScaleInit, powersScaleInit);
            powersContent.GetChild(i).GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            LeanTween.scale(powersContent.GetChild(i).gameObject, new Vector3(1.0f, 1.0f, 1.0f), powersAnimTime).setEase(powersEase);
            LeanTween.alpha(powersContent.GetChild(i).GetComponent<RectTransform>(), 1.0f, powersAnimTime);
            yield return new WaitForSeconds(powersAnimTime);
            // Cancelling after the wait ends any tween still registered on that icon before moving
            // on to the next one.
            LeanTween.cancel(powersContent.GetChild(i).gameObject);
        }
    }

    public IEnumerator AnimateMedalsEntry()
    {
        // One category is revealed per medalAnimTime, in the order time, enemies, rooms, chests,
        // destructibles.
        yield return new WaitForSeconds(waitAfterNumbers);

        MedalType medal = MedalType.None;
        int numGolds = 0;

        // Time
        medal = _score.CalculateTimeMedal(_stats.GetTimeSinceLevelStarted());
        // For None the sprite is left unchanged, because AnimateSingleMedal shows the back image
        // instead.
        if (medal != MedalType.None)
            imgMedalTime.overrideSprite = timeMedalSprites[(int)medal - 1];
        
        AnimateSingleMedal(medal, imgMedalTime, imgMedalTimeBack);
        if(medal == MedalType.Gold)
        {
            numGolds++;
            float fNumGolds = numGolds;
            float fTotalMedals = _score.GetScoreData().medalsForLevelMedal;
            float fillAmt = fNumGolds / fTotalMedals;
            imgLvlMedalMask.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", numGolds, _score.GetScoreData().medalsForLevelMedal);
            // The mask fill tweens from its current amount to the new fraction, so each gold grows
            // the bar from where the previous gold left it; with 5 required, the first gold tweens
            // 0 to 0.2.
            LeanTween.value(imgLvlMedalMask.transform.GetChild(0).gameObject, UpdateMedalValue, imgLvlMedalMask.transform.GetChild(0).GetComponent<Image>().fillAmount, fillAmt, numbersAnimTime);
        }
        yield return new WaitForSeconds(medalAnimTime);


        // Enemies
        medal = _score.CalculateMedalWithValues(_stats.GetLevelEnemiesKilled(), _stats.GetLevelEnemiesFound());
        if (medal != MedalType.None)
            imgMedalEnemies.overrideSprite = enemiesMedalSprites[(int)medal - 1];
        AnimateSingleMedal(medal, imgMedalEnemies, imgMedalEnemiesBack);
        if (medal == MedalType.Gold)
        {
            numGolds++;
            float fNumGolds = numGolds;
            float fTotalMedals = _score.GetScoreData().medalsForLevelMedal;
            float fillAmt = fNumGolds / fTotalMedals;
            imgLvlMedalMask.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", numGolds, _score.GetScoreData().medalsForLevelMedal);
            LeanTween.value(imgLvlMedalMask.transform.GetChild(0).gameObject, UpdateMedalValue, imgLvlMedalMask.transform.GetChild(0).GetComponent<Image>().fillAmount, fillAmt, numbersAnimTime);
        }
        yield return new WaitForSeconds(medalAnimTime);


        // Rooms
        medal = _score.CalculateMedalWithValues(_stats.GetLevelRoomsExplored(), _stats.GetLevelRoomsAvailable());
        if (medal != MedalType.None)
            imgMedalRooms.overrideSprite = roomsMedalSprites[(int)medal - 1];
        AnimateSingleMedal(medal, imgMedalRooms, imgMedalRoomsBack);
        if (medal == MedalType.Gold)
        {
            numGolds++;
            float fNumGolds = numGolds;
            float fTotalMedals = _score.GetScoreData().medalsForLevelMedal;
            float fillAmt = fNumGolds / fTotalMedals;
            imgLvlMedalMask.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", numGolds, _score.GetScoreData().medalsForLevelMedal);
            LeanTween.value(imgLvlMedalMask.transform.GetChild(0).gameObject, UpdateMedalValue, imgLvlMedalMask.transform.GetChild(0).GetComponent<Image>().fillAmount, fillAmt, numbersAnimTime);
        }
        yield return new WaitForSeconds(medalAnimTime);


        // Chests
        medal = _score.CalculateMedalWithValues(_stats.GetLevelChestsOpened(), _stats.GetLevelChestsFound());
        if (medal != MedalType.None)
            imgMedalChests.overrideSprite = chestsMedalSprites[(int)medal - 1];
        AnimateSingleMedal(medal, imgMedalChests, imgMedalChestsBack);
        if (medal == MedalType.Gold)
        {
            numGolds++;
            float fNumGolds = numGolds;
            float fTotalMedals = _score.GetScoreData().medalsForLevelMedal;
            float fillAmt = fNumGolds / fTotalMedals;
            imgLvlMedalMask.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", numGolds, _score.GetScoreData().medalsForLevelMedal);
            LeanTween.value(imgLvlMedalMask.transform.GetChild(0).gameObject, UpdateMedalValue, imgLvlMedalMask.transform.GetChild(0).GetComponent<Image>().fillAmount, fillAmt, numbersAnimTime);
        }
        yield return new WaitForSeconds(medalAnimTime);


        // Destructibles
        medal = _score.CalculateMedalWithValues(_stats.GetLevelDestructibleKilled(), _stats.GetLevelDestructibleFound());
        if (medal != MedalType.None)
            imgMedalDestruc.overrideSprite = destrucMedalSprites[(int)medal - 1];
        AnimateSingleMedal(medal, imgMedalDestruc, imgMedalDestrucBack);
        if (medal == MedalType.Gold)
        {
            numGolds++;
            float fNumGolds = numGolds;
            float fTotalMedals = _score.GetScoreData().medalsForLevelMedal;
            float fillAmt = fNumGolds / fTotalMedals;
            imgLvlMedalMask.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", numGolds, _score.GetScoreData().medalsForLevelMedal);
            LeanTween.value(imgLvlMedalMask.transform.GetChild(0).gameObject, UpdateMedalValue, imgLvlMedalMask.transform.GetChild(0).GetComponent<Image>().fillAmount, fillAmt, numbersAnimTime);
        }


        // Final medal
        if (numGolds == _score.GetScoreData().medalsForLevelMedal)
        {
            // With every required gold reached, the mask is hidden, the level medal pops in the
            // same way as a category medal, and the level number is recorded through
            // AddLevelMedal.
            imgLvlMedalMask.SetActive(false);
            imgLvlMedal.SetActive(true);
            imgLvlMedal.transform.localScale = new Vector3(medalScaleInit, medalScaleInit, medalScaleInit);
            imgLvlMedal.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            LeanTween.scale(imgLvlMedal.gameObject, new Vector3(1.0f, 1.0f, 1.0f), medalAnimTime).setEase(medalEase);
            LeanTween.alpha(imgLvlMedal.GetComponent<RectTransform>(), 1.0f, medalAnimTime);

            // The same wrap as in FillData: lvl 0 becomes level 3 of the previous stage before
            // numbering.
            int lvl = SemiSingleton<GamePlayManager>.Instance.GetLvl() - 1;
            int stage = SemiSingleton<GamePlayManager>.Instance.GetStage();
            if (lvl < 1)
            {
                lvl = 3;
                stage--;
            }
            int numlvl = lvl + 3 * (stage - 1);
            _stats.AddLevelMedal(numlvl);
        }

        yield return new WaitForSeconds(medalAnimTime);
        // The particle object is hidden one medalAnimTime after the last step, so a Play started
        // by the destructibles gold reveal runs for that long.
        medalParticles.gameObject.SetActive(false);
    }

    /// <summary>
    /// Callback for the mask fill tweens; it receives a fill amount between the start and target
    /// fractions.
    /// </summary>
    public void UpdateMedalValue (float num)
    {
        imgLvlMedalMask.transform.GetChild(0).GetComponent<Image>().fillAmount = num;
    }

    /// <summary>
    /// For None, shows the back image. Otherwise, shows the front at medalScaleInit with alpha 0
    /// and tweens it to scale 1 and full alpha over medalAnimTime.
    /// </summary>
    public void AnimateSingleMedal (MedalType medal, Image imgMedal, Image imgMedalBack)
    {
        if(medal == MedalType.None)
        {
            imgMedalBack.gameObject.SetActive(true);
            imgMedal.gameObject.SetActive(false);
        }
        else
        {
            imgMedalBack.gameObject.SetActive(false);
            imgMedal.gameObject.SetActive(true);
            imgMedal.transform.localScale = new Vector3(medalScaleInit, medalScaleInit, medalScaleInit);
            imgMedal.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            LeanTween.scale(imgMedal.gameObject, new Vector3(1.0f, 1.0f, 1.0f), medalAnimTime).setEase(medalEase);
            LeanTween.alpha(imgMedal.rectTransform, 1.0f, medalAnimTime);
            if(medal == MedalType.Gold)
            {
                // The object may have been deactivated by CancelOpenAnimation or at the end of an
                // earlier sequence, so it is switched back on before being moved and played.
                if(!medalParticles.gameObject.activeSelf)
                medalParticles.gameObject.SetActive(true);

                medalParticles.transform.position = imgMedal.transform.position;
                medalParticles.Play();
            }
        }
    }
}
