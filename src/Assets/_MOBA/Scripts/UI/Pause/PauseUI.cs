/*
 * Runs the pause menu's four tabs (spells, stats, talents, map), each with its own panel and
 * button. Each Open method activates one panel, hides the other three, and marks that button with
 * the selected sprite and a white label while the others get the unselected look. The last tab is
 * remembered in _actualTab and restored when the object is re-enabled, unless SetComingFromMap has
 * set the map to open instead. AnimateEntry and AnimateClose scale and fade the main panel, and
 * the close callback deactivates the whole object and notifies InGameUI.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : MonoBehaviour
{
    public GameObject pnlPausa;
    public GameObject panelStats;
    public GameObject panelTalents;
    public GameObject panelSpells;
    public GameObject panelMap;

    public Image btSpells;
    public Image btStats;
    public Image btTalents;
    public Image btMap;
    /// <summary>
    /// Assigned as overrideSprite: the selected tab's button gets spriteSelected and the others get
    /// spriteUnselected.
    /// </summary>
    public Sprite spriteSelected;
    public Sprite spriteUnselected;

    [Header("Entry Animation")]
    public float entryTime = 0.2f;
    public LeanTweenType entryEaseType;

    /// <summary>
    /// Captured in Start from the map button's label, so it holds whatever color that label has
    /// before any Open method turns it white.
    /// </summary>
    Color colorUnselected;
    private bool _init;
    /// <summary>
    /// OnEnable restores this tab. OpenMap(false) leaves it unchanged, so showing the map on
    /// request does not replace it.
    /// </summary>
    PauseTab _actualTab;
    /// <summary>
    /// True from the start of AnimateEntry until its scale tween completes; other code reads it
    /// through GetIsAnimatingEntry.
    /// </summary>
    bool _animatingEntry;
    bool _comingFromMap;

    // Start is called before the first frame update
    void Start()
    {
        // This must run before the first Open call below, because that call turns the selected
        // label white.
        colorUnselected = btMap.gameObject.GetComponentInChildren<TextMeshProUGUI>().color;

        if (!_comingFromMap)
        {
            OpenSpells();
        }
        else
        {
            OpenMap(false);
        }

        // Both branches end with Spells recorded, including the map branch, because OpenMap(false)
        // records no tab.
        _actualTab = PauseTab.Spells;

        pnlPausa.SetActive(false);
        AnimateEntry();

        _init = true;
    }

    private void OnEnable()
    {
        // Skipped on first activation, when OnEnable runs before Start. Later re-enables reopen
        // the remembered tab or, while _comingFromMap is still set, the map.
        if (_init)
        {
            if (!_comingFromMap)
            {
                switch (_actualTab)
                {
                    case PauseTab.Spells:
                        OpenSpells();
                        break;
                    case PauseTab.Talents:
                        OpenTalents();
                        break;
                    case PauseTab.Stats:
                        OpenStats();
                        break;
                    case PauseTab.Map:
                        OpenMap();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                OpenMap(false);
            }

            pnlPausa.SetActive(false);
            AnimateEntry();
        }
    }

    private void OnDisable()
    {
        // Every panel is hidden whenever the object goes inactive, including through
        // AnimateClose's completion callback.
        panelSpells.SetActive(false);
        panelStats.SetActive(false);
        panelTalents.SetActive(false);
        panelMap.SetActive(false);
    }

    /// <summary>
    /// Requires a CanvasGroup on pnlPausa. The panel grows from zero scale while fading in.
    /// </summary>
    public void AnimateEntry()
    {
        _animatingEntry = true;
        pnlPausa.transform.localScale = Vector3.zero;
        pnlPausa.GetComponent<CanvasGroup>().alpha = 0;
        pnlPausa.SetActive(true);
        LeanTween.alphaCanvas(pnlPausa.GetComponent<CanvasGroup>(), 1, entryTime);
        // Only the scale tween clears the flag on completion; the alpha tween runs for the same
        // entryTime.
        LeanTween.scale(pnlPausa, Vector3.one, entryTime).setEase(entryEaseType).setOnComplete(() => { _animatingEntry = false; });
    }

    public void AnimateClose()
    {
        pnlPausa.transform.localScale = Vector3.one;
        pnlPausa.GetComponent<CanvasGroup>().alpha = 1;
        pnlPausa.SetActive(true);
        LeanTween.scale(pnlPausa, Vector3.zero, entryTime).setEase(entryEaseType);
        // Cleanup waits for the fade to finish. It hides the panel and this object, which triggers
        // OnDisable, calls EndClosingPause, and restores scale 1 for the next opening.
        LeanTween.alphaCanvas(pnlPausa.GetComponent<CanvasGroup>(), 0, entryTime).setOnComplete(() => { pnlPausa.SetActive(false); gameObject.SetActive(false); SemiSingleton<InGameUI>.Instance.EndClosingPause(); pnlPausa.transform.localScale = Vector3.one; });
    }

    public void OpenSpells()
    {
        panelSpells.SetActive(true);
        panelStats.SetActive(false);
        panelTalents.SetActive(false);
        panelMap.SetActive(false);

        btSpells.overrideSprite = spriteSelected;
        btStats.overrideSprite = spriteUnselected;
        btTalents.overrideSprite = spriteUnselected;
        btMap.overrideSprite = spriteUnselected;

        btSpells.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
        btStats.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        btTalents.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        btMap.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;

        _actualTab = PauseTab.Spells;
    }

    public void OpenStats()
    {
        panelStats.SetActive(true);
        panelSpells.SetActive(false);
        panelTalents.SetActive(false);
        panelMap.SetActive(false);

        btStats.overrideSprite = spriteSelected;
        btSpells.overrideSprite = spriteUnselected;
        btTalents.overrideSprite = spriteUnselected;
        btMap.overrideSprite = spriteUnselected;

        btStats.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
        btSpells.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        btTalents.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        btMap.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;

        _actualTab = PauseTab.Stats;
    }

    public void OpenTalents()
    {
        panelTalents.SetActive(true);
        panelSpells.SetActive(false);
        panelStats.SetActive(false);
        panelMap.SetActive(false);

        btTalents.overrideSprite = spriteSelected;
        btStats.overrideSprite = spriteUnselected;
        btSpells.overrideSprite = spriteUnselected;
        btMap.overrideSprite = spriteUnselected;

        btTalents.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
        btSpells.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        btStats.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        btMap.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;

        _actualTab = PauseTab.Talents;
    }

    /// <summary>
    /// With changeTab set to false, the map is shown without being recorded as the remembered tab.
    /// </summary>
    public void OpenMap(bool changeTab = true)
    {
        panelMap.SetActive(true);
        panelTalents.SetActive(false);
        panelSpells.SetActive(false);
        panelStats.SetActive(false);

        // This runs on every map opening, including the changeTab false path.
        SemiSingleton<MiniMapManager>.Instance.ShowBigMinimap();

        btMap.overrideSprite = spriteSelected;
        btTalents.overrideSprite = spriteUnselected;
        btStats.overrideSprite = spriteUnselected;
        btSpells.overrideSprite = spriteUnselected;

        btMap.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
        btTalents.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        btSpells.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        btStats.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = colorUnselected;
        if (changeTab)
        {
            _actualTab = PauseTab.Map;
        }
    }

    public bool GetIsAnimatingEntry()
    {
        return _animatingEntry;
    }

    /// <summary>
    /// The value stays until it is changed again. While it is true, both Start and OnEnable open
    /// the map instead of the remembered tab.
    /// </summary>
    public void SetComingFromMap(bool value)
    {
        _comingFromMap = value;
    }
}
