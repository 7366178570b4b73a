/*
 * Walks the player through an ordered array of tutorial panels, one step at a time. Each step
 * shows its panel and blocker, fills its text from LocalizationManager (some steps add the hero's
 * title and name from the save), and hides the previous step. Advancing needs the click cooldown
 * counted in Update and, for Intro, the opening fade to have finished. After the last section, a
 * per-type flag is saved and the object disables itself.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// One step. Its panel and blocker are toggled together, its text container is resized to
/// containerSize when shown, and textKey is the localization key for its text.
/// </summary>
[System.Serializable]
public class TutorialSection
{
    public GameObject tutorialSection;
    public GameObject block;
    public RectTransform textContainerRectTransform;
    public Vector2 containerSize; 
    public TextMeshProUGUI textObject;
    public string textKey; 
}
public class TutorialManager : MonoBehaviour
{
    public TutorialType type;
    public TutorialSection[] sections;

    [Space]
    public CanvasGroup fadeGroup;
    public GameObject scrollBlock;

    /// <summary>
    /// Seconds each click stays locked. _currentTime must exceed this value, so even 0 waits a
    /// frame.
    /// </summary>
    public float timeUntilCanClick;

    private float _currentTime;
    private bool _canClick;
    private bool _fadeFinish;

    private int _currentTutorial;

    public GameObject myHeroCanvas;
    public GameObject upgradeCanvas;

    private void Start()
    {
        // Intro fades fadeGroup to full alpha over 3 seconds and allows clicks only once
        // OnFadeFinish runs; other types skip the fade.
        if(type == TutorialType.Intro)
        {
            LeanTween.alphaCanvas(fadeGroup, 1.0f, 3.0f).setOnComplete(OnFadeFinish);
        }else
        {
            _fadeFinish = true;
        }
    }

    private void Update()
    {
        if(_canClick == false)
        {
            // With timeUntilCanClick 0.5, clicks unlock on the first frame where the accumulated
            // time passes 0.5, and the counter restarts for the next lock. _canClick starts false,
            // so the first click waits too.
            _currentTime += Time.deltaTime;

            if(_currentTime > timeUntilCanClick)
            {
                _currentTime = 0;
                _canClick = true;
            }
        }
    }

    private void OnEnable()
    {
        // Runs on every enable, and before Start on the first one, so the current step is redrawn
        // when OnHeroDone re-enables the object.
        UpdateTutorial();
    }

    void OnFadeFinish()
    {
        _fadeFinish = true;
        // Turns on the first child of section 0, redraws, then starts loading the "02_Game" scene.
        sections[0].tutorialSection.transform.GetChild(0).gameObject.SetActive(true);
        UpdateTutorial();

        Singleton<Preloader>.Instance.LoadOneScene("02_Game");
    }

    public void OnClickNext()
    {
        if(_canClick == true && _fadeFinish == true)
        {
            _canClick = false;
            _currentTutorial++;

            if(_currentTutorial >= sections.Length)
            {
                EndTutorial();
            }
            else
            {
                if(type == TutorialType.Intro)
                {
                    // Intro step 2 hands over to the hero canvas and returns without redrawing;
                    // OnEnable redraws when OnHeroDone brings this object back. Step 3 also opens
                    // the upgrade canvas.
                    if(_currentTutorial == 2)
                    {
                        this.gameObject.SetActive(false);
                        myHeroCanvas.SetActive(true);
                        return;
                    }
                    else if (_currentTutorial == 3)
                    {
                        upgradeCanvas.SetActive(true);
                    }
                }

                UpdateTutorial();
            }
        }
    }

    public void OnHeroDone()
    {
        myHeroCanvas.SetActive(false);
        // Reactivating fires OnEnable, which shows step 2 and hides step 1.
        this.gameObject.SetActive(true);
    }

    void DeactivateTutorial()
    {

    }

    void UpdateTutorial()
    {
        // Hides the previous step's panel and blocker; step 0 has none to hide.
        if (_currentTutorial > 0)
        {
            sections[_currentTutorial - 1].tutorialSection.SetActive(false);
            sections[_currentTutorial - 1].block.SetActive(false);
        }
        
        if (type == TutorialType.Intro)
        {
            if(_currentTutorial == 2) // My Hero
            {
                // Intro step 2 adds "Sir " or "Lady " and the hero name after the localized text.
                string title = Singleton<SaveManager>.Instance.saveData.isSir == true ? "Sir " : "Lady ";
                sections[_currentTutorial].textObject.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(sections[_currentTutorial].textKey) + title + Singleton<SaveManager>.Instance.saveData.HeroName;
            }
            else
            {
                sections[_currentTutorial].textObject.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(sections[_currentTutorial].textKey);
            }

            if(scrollBlock != null)
            {
                // When assigned, scrollBlock is shown only on Intro step 6 and hidden on every
                // other Intro step.
                if(_currentTutorial == 6)
                {
                    scrollBlock.SetActive(true);
                }
                else
                {
                    scrollBlock.SetActive(false);
                }
            }
        }
        else if(type == TutorialType.Camp)
        {
            // For Camp and SecondSpell, step 0 places the title and name between two fixed-key
            // strings; later steps use their own textKey.
            if(_currentTutorial == 0)
            {
                string title = Singleton<SaveManager>.Instance.saveData.isSir == true ? "Sir " : "Lady ";
                sections[_currentTutorial].textObject.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("tutorial_camp_0_A") + title + Singleton<SaveManager>.Instance.saveData.HeroName + Singleton<LocalizationManager>.Instance.GetLocalizedValue("tutorial_camp_0_B");
            }
            else
            {
                sections[_currentTutorial].textObject.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(sections[_currentTutorial].textKey);
            }
        }
        else if(type == TutorialType.SecondSpell)
        {
            if(_currentTutorial == 0)
            {
                string title = Singleton<SaveManager>.Instance.saveData.isSir == true ? "Sir " : "Lady ";
                sections[_currentTutorial].textObject.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("tutorial_second_0_A") + title + Singleton<SaveManager>.Instance.saveData.HeroName + Singleton<LocalizationManager>.Instance.GetLocalizedValue("tutorial_second_0_B");
            }
            else
            {
                sections[_currentTutorial].textObject.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(sections[_currentTutorial].textKey);
            }
        }
        else
        {
            sections[_currentTutorial].textObject.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(sections[_currentTutorial].textKey);
        }

        // Resizes the container before the section becomes visible.
        sections[_currentTutorial].textContainerRectTransform.sizeDelta = sections[_currentTutorial].containerSize;
        sections[_currentTutorial].block.SetActive(true);
        sections[_currentTutorial].tutorialSection.SetActive(true);
    }

    void EndTutorial()
    {
        // Each listed type saves its own completion flag and then disables the object; a type with
        // no case saves nothing and stays active.
        switch (type)
        {
            case TutorialType.Intro:
                Singleton<SaveManager>.Instance.saveData.HasPlayTutorial = true;
                Singleton<SaveManager>.Instance.SaveLocal();
                    this.gameObject.SetActive(false);
                break;

            case TutorialType.Camp:
                Singleton<SaveManager>.Instance.saveData.TutorialCamp = true;
                Singleton<SaveManager>.Instance.SaveLocal();
                    this.gameObject.SetActive(false);
                break;

            case TutorialType.InGame:
                Singleton<SaveManager>.Instance.saveData.TutorialInGame = true;
                Singleton<SaveManager>.Instance.SaveLocal();
                    this.gameObject.SetActive(false);
                break;

            case TutorialType.SelectPower:
                Singleton<SaveManager>.Instance.saveData.TutorialSelectPower = true;
                Singleton<SaveManager>.Instance.SaveLocal();
                    this.gameObject.SetActive(false);
                break;
            case TutorialType.SecondSpell:
                Singleton<SaveManager>.Instance.saveData.TutorialSecondSpell = true;
                Singleton<SaveManager>.Instance.SaveLocal();
                    this.gameObject.SetActive(false);
                break;
        }
    }
}
