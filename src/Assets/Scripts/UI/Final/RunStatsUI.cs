/*
 * Shows an end-of-run summary panel and animates it in step by step. On enable, AnimateOpen blanks
 * the fields and fades the panel in, then a chain of steps runs: AnimateMedalsEntry reveals
 * medals, counts the numbers up and starts AnimatePowersEntry, which pops in power icons and
 * applies the level score. Each step stores its coroutine in _lastRoutine, and every floating
 * "+score" routine goes into _plusScoreRoutines, so CancelOpenAnimation can stop the whole chain.
 * AnimatePlusScore and AnimateFinalScore share the running total _actualScore. Touching with three
 * or more fingers, or disabling the panel, cancels the chain, and the touch case also shows the
 * final values at once through FillData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class RunStatsUI : MonoBehaviour
{
    /// <summary>
    /// Moved to each level medal whose value is LevelMedal.Medal and played there; the panel hides
    /// it again after each medal's reveal.
    /// </summary>
    public ParticleSystem medalParticles;
    /// <summary>
    /// Pool of floating score labels used round-robin by AnimatePlusScore; if more labels are
    /// needed at once than the pool holds, a busy one is reused.
    /// </summary>
    public Text[] txtPlusScore;

    [Header("Programmer variables")]
    public TextMeshProUGUI txtTimeValue;
    public TextMeshProUGUI txtEnemiesValue;
    public TextMeshProUGUI txtFinalScoreValue;
    public TextMeshProUGUI txtGold;
    public Transform powersContent;
    public GameObject imgPowerPrefab;
    /// <summary>
    /// Indexed by the int value of LevelMedal. Medal slots 3 to 6 use the scaled set and all other
    /// slots use the normal set.
    /// </summary>
    public Sprite[] normalMedalSprites, scaledMedalSprites;
    public Image[] imgsLevelMedal;

    private StatsManager _stats;
    private ScoreManager _score;
    /// <summary>
    /// previousNumPowers is the power count at the last icon build. Icons are made from index 1
    /// onward, so the power at index 0 gets no icon.
    /// </summary>
    private int numPowers, previousNumPowers = 1;
    /// <summary>
    /// Latest step of the open chain (medals, then powers), kept so it can be stopped.
    /// </summary>
    private Coroutine _lastRoutine;
    private List<Coroutine> _plusScoreRoutines = new List<Coroutine>();

    /// <summary>
    /// _contPlusScore is the next pool slot for a plus-score label; _actualScore is the score shown
    /// while the animation runs.
    /// </summary>
    private int _contPlusScore, _actualScore, _touchCount;

    [Header("Open Animation")]
    public float fadeTime = 0.2f;
    public float numbersAnimTime = 0.4f;
    public float powersAnimTime = 0.2f;
    public float powersScaleInit = 2f;
    public LeanTweenType powersEase = LeanTweenType.easeSpring;
    public float waitAfterNumbers = 0.5f;
    public float waitAfterMedals = 0.5f;
    public float medalAnimTime = 0.4f;
    public float medalScaleInit = 5f;
    public LeanTweenType medalEase = LeanTweenType.easeOutBack;

    public float plusScoreYInit = 2f;
    public float plusScoreYEnd = 10f;
    public float plusScoreStartTime = 0.2f;
    public float plusScoreAnimTime = 0.2f;
    public float plusScoreWaitTime = 0.2f;

    public float finalScoreScaleInit = 1.3f;
    public float finalScoreWaitTime = 0.2f;
    public float finalScoreBackTime = 0.2f;

    private void Start()
    {
        _stats = SemiSingleton<StatsManager>.Instance;
        _score = SemiSingleton<ScoreManager>.Instance;

        // Starting previousNumPowers at 1 makes the first build create icons for every power after
        // index 0.
        numPowers = 0;
        previousNumPowers = 1;

        UpdatePowersContent();
    }

    /// <summary>
    /// OnEnable can run before Start on first activation, which is why the managers are looked up
    /// here when they are still null.
    /// </summary>
    private void OnEnable()
    {
        if (_stats == null)
            _stats = SemiSingleton<StatsManager>.Instance;

        if (_score == null)
            _score = SemiSingleton<ScoreManager>.Instance;

        AnimateOpen();

        // These are reset after AnimateOpen, but no step reads them until the fade-in tween
        // completes, so every step starts from zero.
        _contPlusScore = 0;
        _actualScore = 0;
        _touchCount = 0;
    }

    private void OnDisable()
    {
        CancelOpenAnimation();
    }

    private void Update()
    {
        // Three or more fingers skips the open animation: it is stopped and the final values are
        // written at once.
        if (Input.touchCount >= 3)
        {
            CancelOpenAnimation();
            FillData();
        }
    }

    /// <summary>
    /// Stops every running piece of the open sequence, then hides the plus-score labels and the
    /// particles so nothing is left half animated. Values already shown are not restored here;
    /// FillData does that.
    /// </summary>
    public void CancelOpenAnimation()
    {
        foreach (Coroutine routine in _plusScoreRoutines)
            StopCoroutine(routine);
        _plusScoreRoutines.Clear();
        if (_lastRoutine != null)
            StopCoroutine(_lastRoutine);

        LeanTween.cancel(gameObject);
        LeanTween.cancel(txtTimeValue.gameObject);
        LeanTween.cancel(txtEnemiesValue.gameObject);
        LeanTween.cancel(txtFinalScoreValue.gameObject);
        LeanTween.cancel(txtGold.gameObject);
        for (int i = 0; i < powersContent.childCount; i++)
        {
            LeanTween.cancel(powersContent.GetChild(i).gameObject);
        }
        for (int i = 0; i < imgsLevelMedal.Length; i++)
        {
            LeanTween.cancel(imgsLevelMedal[i].gameObject);
        }
        for (int i = 0; i < txtPlusScore.Length; i++)
        {
            LeanTween.cancel(txtPlusScore[i].gameObject);
            txtPlusScore[i].gameObject.SetActive(false);
        }
        if (medalParticles)
        {
            medalParticles.Stop();
            medalParticles.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the final state that the animation would reach: full alpha, power icons at full
    /// scale, final numbers and all medals.
    /// </summary>
    private void FillData()
    {
        for (int i = 0; i < powersContent.childCount; i++)
        {
            powersContent.GetChild(i).localScale = Vector3.one;
        }
        GetComponent<CanvasGroup>().alpha = 1f;

        // Example: 3725 seconds gives h = 1, m = floor(125 / 60) = 2 and s = 3725 % 60 = 5, shown
        // as "01:02:05".
        float h = Mathf.Floor(_stats.GetTimeSinceRunStarted() / 3600f);
        float m = Mathf.Floor((_stats.GetTimeSinceRunStarted() - (h * 3600)) / 60f);
        float s = Mathf.Floor(_stats.GetTimeSinceRunStarted() % 60);
        txtTimeValue.text = "" + h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + "<sprite=0>";

        txtEnemiesValue.text = "" + _stats.GetEnemiesKilled() + "/" + _stats.GetEnemiesFound();
        // Uses CalculateFinalScore directly rather than the _actualScore built up by the
        // animation.
        txtFinalScoreValue.text = "" + _score.CalculateFinalScore();
        txtGold.text = "" + SemiSingleton<PlayerManager>.Instance.GetNGold() + "<sprite=0>";

        LevelMedal[] levelMedals = _score.GetLevelMedals();

        for (int i = 0; i < imgsLevelMedal.Length; i++)
        {
            if (i < levelMedals.Length)
            {
                imgsLevelMedal[i].transform.localScale = Vector3.one;
                imgsLevelMedal[i].gameObject.SetActive(true);
                imgsLevelMedal[i].color = Color.white;

                if (i < 3 || i > 6)
                    imgsLevelMedal[i].overrideSprite = normalMedalSprites[(int)levelMedals[i]];
                else
                    imgsLevelMedal[i].overrideSprite = scaledMedalSprites[(int)levelMedals[i]];
            }
            else
            {
                imgsLevelMedal[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Keeps one icon per power (skipping index 0) under powersContent. New icons start at scale
    /// zero and stay hidden until AnimatePowersEntry or FillData scales them up.
    /// </summary>
    public void UpdatePowersContent()
    {
        Power[] allPowers = SemiSingleton<InventoryManager>.Instance.GetAllPowers();
        numPowers = allPowers.Length;

        // Adds icons only for powers gained since the last build.
        for (int i = previousNumPowers; i < numPowers; i++)
        {
            GameObject newPower = Instantiate(imgPowerPrefab);
            newPower.transform.SetParent(powersContent, false);

            newPower.GetComponent<Image>().overrideSprite = allPowers[i].iconSprite;
            newPower.transform.localScale = Vector3.zero;
        }

        // More children than numPowers - 1 means there are extra icons, for example when the power
        // count drops from 5 to 3. Everything is then destroyed and rebuilt from index 1.
        if (powersContent.childCount > numPowers - 1)
        {
            for (int i = 0; i < powersContent.childCount; i++)
            {
                Destroy(powersContent.GetChild(i).gameObject);
            }

            previousNumPowers = 1;
            for (int i = previousNumPowers; i < numPowers; i++)
            {
                GameObject newPower = Instantiate(imgPowerPrefab);
                newPower.transform.SetParent(powersContent, false);

                newPower.GetComponent<Image>().overrideSprite = allPowers[i].iconSprite;
                newPower.transform.localScale = Vector3.zero;
            }
        }

        previousNumPowers = numPowers;
    }

    #region open animation

    /// <summary>
    /// Resets every field to its zero state and starts the chain. The medals step starts only when
    /// the fade-in completes.
    /// </summary>
    public void AnimateOpen()
    {
        GetComponent<CanvasGroup>().alpha = 0f;
        txtTimeValue.text = "00:00:00<sprite=0>";
        // Only the killed count is zeroed; the found count is shown in full from the start.
        txtEnemiesValue.text = "0/" + _stats.GetEnemiesFound();
        txtGold.text = "0<sprite=0>";
        txtFinalScoreValue.text = "0";
        for (int i = 0; i < powersContent.childCount; i++)
        {
            powersContent.GetChild(i).localScale = Vector3.zero;
        }
        for (int i = 0; i < imgsLevelMedal.Length; i++)
        {
            imgsLevelMedal[i].gameObject.SetActive(false);
        }

        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, fadeTime).setOnComplete(() =>
        {
            _lastRoutine = StartCoroutine(AnimateMedalsEntry());
        });
    }

    /// <summary>
    /// Reveals one medal slot at a time, each shrinking from medalScaleInit and fading in over
    /// medalAnimTime. A Medal value also fires particles and a plus-score. After waitAfterMedals,
    /// the four numbers count up together.
    /// </summary>
    public IEnumerator AnimateMedalsEntry()
    {
        LevelMedal[] levelMedals = _score.GetLevelMedals();

        for (int i = 0; i < imgsLevelMedal.Length; i++)
        {
            if (i < levelMedals.Length)
            {
                imgsLevelMedal[i].gameObject.SetActive(true);
                if (i < 3 || i > 6)
                    imgsLevelMedal[i].overrideSprite = normalMedalSprites[(int)levelMedals[i]];
                else
                    imgsLevelMedal[i].overrideSprite = scaledMedalSprites[(int)levelMedals[i]];

                imgsLevelMedal[i].transform.localScale = new Vector3(medalScaleInit, medalScaleInit, medalScaleInit);
                imgsLevelMedal[i].color = new Color(1f, 1f, 1f, 0f);

                if (levelMedals[i] == LevelMedal.Medal)
                {
                    if (!medalParticles.gameObject.activeSelf)
                        medalParticles.gameObject.SetActive(true);
                    medalParticles.transform.position = imgsLevelMedal[i].transform.position;
                    medalParticles.Play();

                    _plusScoreRoutines.Add(StartCoroutine(AnimatePlusScore(_score.GetScoreData().scoreForLevelMedal, imgsLevelMedal[i].transform.position)));
                }

                LeanTween.scale(imgsLevelMedal[i].gameObject, new Vector3(1f, 1f, 1f), medalAnimTime).setEase(medalEase);
                LeanTween.alpha(imgsLevelMedal[i].rectTransform, 1f, medalAnimTime);

                yield return new WaitForSeconds(medalAnimTime);

                // Ends the scale and alpha tweens on this medal before the next slot starts.
                LeanTween.cancel(imgsLevelMedal[i].gameObject);

                if (medalParticles.gameObject.activeSelf)
                    medalParticles.gameObject.SetActive(false);
            }
            else
            {
                imgsLevelMedal[i].gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(waitAfterMedals);

        float time = _stats.GetTimeSinceRunStarted();
        float enemiesKilled = _stats.GetEnemiesKilled();
        float gold = SemiSingleton<PlayerManager>.Instance.GetNGold();
        // The score counts from the points already added by medal plus-scores up to those points
        // plus the numbers score.
        float score = _score.CalculateNumbersFinalScore() + _actualScore;

        LeanTween.value(txtTimeValue.gameObject, UpdateTimeValue, 0f, time, numbersAnimTime);
        LeanTween.value(txtEnemiesValue.gameObject, UpdateEnemiesValue, 0f, enemiesKilled, numbersAnimTime);
        LeanTween.value(txtGold.gameObject, UpdateGoldValue, 0f, gold, numbersAnimTime);
        LeanTween.value(txtFinalScoreValue.gameObject, UpdateFinalScoreValue, _actualScore, score, numbersAnimTime).setOnComplete(() =>
        {
            // The final value is stored before the powers step starts, because that step adds to
            // _actualScore.
            _actualScore = (int)score;
            _lastRoutine = StartCoroutine(AnimatePowersEntry());
        });
    }

    /// <summary>
    /// Pops in each power icon from powersScaleInit with a plus-score, then applies the level score
    /// to the running total.
    /// </summary>
    public IEnumerator AnimatePowersEntry()
    {
        yield return new WaitForSeconds(waitAfterNumbers);

        for (int i = 0; i < powersContent.childCount; i++)
        {
            powersContent.GetChild(i).transform.localScale = new Vector3(powersScaleInit, powersScaleInit, powersScaleInit);
            powersContent.GetChild(i).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

            LeanTween.scale(powersContent.GetChild(i).gameObject, new Vector3(1f, 1f, 1f), powersAnimTime).setEase(powersEase);
            LeanTween.alpha(powersContent.GetChild(i).GetComponent<RectTransform>(), 1f, powersAnimTime);

            _plusScoreRoutines.Add(StartCoroutine(AnimatePlusScore(_score.GetScoreData().scoreForPower, powersContent.GetChild(i).transform.position)));

            yield return new WaitForSeconds(powersAnimTime);

            LeanTween.cancel(powersContent.GetChild(i).gameObject);
        }
        // The last plus-score adds its points plusScoreStartTime after it starts. This wait lets
        // them reach _actualScore before the total is scaled.
        yield return new WaitForSeconds(plusScoreStartTime);

        // The amount added is whatever brings the total up to _actualScore times the level score.
        // Example: 1000 with a level score of 1.5 gives 1500 - 1000 = 500.
        int score = (int)(_actualScore * _score.CalculateLevelScore()) - _actualScore;

        AnimateFinalScore(score);
    }

    /// <summary>
    /// Shows "+score" above a world position, then floats it up and fades it out. The points go
    /// into the running total once the start delay has passed.
    /// </summary>
    public IEnumerator AnimatePlusScore(int score, Vector3 position)
    {
        int pos = _contPlusScore;
        _contPlusScore++;
        // Wraps the slot index. With three labels the slots go 0, 1, 2, 0.
        if (_contPlusScore > txtPlusScore.Length - 1)
        {
            _contPlusScore = 0;
        }

        txtPlusScore[pos].text = "+" + score;

        txtPlusScore[pos].transform.position = new Vector3(position.x, position.y + plusScoreYInit, position.z);
        // Restores full alpha, since the previous use faded this label to zero.
        txtPlusScore[pos].color = new Color(txtPlusScore[pos].color.r, txtPlusScore[pos].color.g, txtPlusScore[pos].color.b, 1f);
        yield return new WaitForSeconds(plusScoreStartTime);

        txtPlusScore[pos].gameObject.SetActive(true);

        LeanTween.moveY(txtPlusScore[pos].gameObject, txtPlusScore[pos].transform.position.y + plusScoreYEnd, plusScoreAnimTime).setDelay(plusScoreWaitTime);
        LeanTween.alphaText(txtPlusScore[pos].rectTransform, 0f, plusScoreAnimTime).setDelay(plusScoreWaitTime).setOnComplete(() =>
        {
            txtPlusScore[pos].gameObject.SetActive(false);
        });

        AnimateFinalScore(score);
    }

    /// <summary>
    /// Adds to the running total, shows it and makes the text pop: it jumps to finalScoreScaleInit
    /// and scales back after finalScoreWaitTime.
    /// </summary>
    public void AnimateFinalScore(int score)
    {
        _actualScore += score;
        txtFinalScoreValue.text = "" + _actualScore;

        txtFinalScoreValue.transform.localScale = new Vector3(finalScoreScaleInit, finalScoreScaleInit, finalScoreScaleInit);
        // Cancelling first means a pop that is still running is replaced by a new one instead of
        // competing with it.
        if (LeanTween.isTweening(txtFinalScoreValue.gameObject))
        {
            LeanTween.cancel(txtFinalScoreValue.gameObject);
        }
        LeanTween.scale(txtFinalScoreValue.gameObject, Vector3.one, finalScoreBackTime).setDelay(finalScoreWaitTime);
    }

    #endregion

    #region update text UI

    /// <summary>
    /// Callback for the time count-up. The tween passes a growing number of seconds, formatted as
    /// in FillData.
    /// </summary>
    public void UpdateTimeValue(float num)
    {
        float h = Mathf.Floor(num / 3600f);
        float m = Mathf.Floor((num - (h * 3600)) / 60f);
        float s = Mathf.Floor(num % 60);
        txtTimeValue.text = "" + h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + "<sprite=0>";
    }

    public void UpdateEnemiesValue(float num)
    {
        // The cast truncates, so the count shows whole numbers until the tween reaches its end
        // value.
        int enemiesKilled = (int)num;
        txtEnemiesValue.text = "" + enemiesKilled + "/" + _stats.GetEnemiesFound();
    }

    public void UpdateGoldValue(float num)
    {
        int gold = (int)num;
        txtGold.text = "" + gold + "<sprite=0>";
    }

    /// <summary>
    /// Also truncates, so during the count the text can sit one below the target until the tween
    /// ends.
    /// </summary>
    public void UpdateFinalScoreValue(float num)
    {
        int score = (int)num;
        txtFinalScoreValue.text = "" + score;
    }

    #endregion
}
