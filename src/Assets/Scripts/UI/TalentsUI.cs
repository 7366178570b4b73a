/*
 * Fills a grid with one button per talent the inventory holds, each opening an info panel for that
 * talent, then reveals the buttons one after another with scale and rotation tweens once the pause
 * menu's own entry animation ends. The grid is rebuilt on each enable after Start and emptied on
 * disable, so buttons don't pile up across openings. With no talents, only the info text shows.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TalentsUI : MonoBehaviour
{
    public GameObject txtInfo;
    public GameObject pnlScroll;
    public GameObject prefabButtonTalent;
    public Transform pnlGrid;
    public InfoPowerUI infoUI;
    public DynamicScrollFitter dynamicScroll;
    public PauseUI pauseUI;

    private InventoryManager _inventory;
    private bool _init;
    private Coroutine _entryRoutine;

    [Header("Entry Animation")]
    public float entryScaleTime = 0.1f;
    public float entryRotationTime = 0.15f;
    public LeanTweenType entryEaseType = LeanTweenType.easeSpring;

    // -------------------------------------------------------------------
    private void Start()
    {
        _inventory = InventoryManager.Instance;
        UpdatePanelTalents();
        // OnEnable runs before Start on first activation, when _inventory is still null, so this
        // flag keeps OnEnable from building the grid until Start has done the first build.
        _init = true;
    }

    private void OnEnable()
    {
        if (_init)
            UpdatePanelTalents();
    }

    public void OnDisable()
    {
        // The coroutine is stopped before the children are cleared so it no longer steps through
        // buttons that are being removed.
        if (_entryRoutine != null)
            StopCoroutine(_entryRoutine);
        for (int i = pnlGrid.childCount - 1; i >= 0; i--)
        {
            LeanTween.cancel(pnlGrid.GetChild(i).gameObject);
            Destroy(pnlGrid.GetChild(i).gameObject);
        }
    }

    public void UpdatePanelTalents()
    {
        // Check if there are talents
        if (_inventory.acquiredTalents.Length > 0)
        {
            txtInfo.SetActive(false);
            pnlScroll.SetActive(true);

            // Instantiate the buttons
            for (int i = 0; i < _inventory.acquiredTalents.Length; i++)
            {
                // Instance button
                GameObject button = Instantiate(prefabButtonTalent);
                button.transform.SetParent(pnlGrid, false);
                // Buttons start at zero scale so they stay hidden until AnimateEntry grows them.
                button.transform.localScale = Vector3.zero;

                // pos is a per-iteration copy, so each listener keeps its own index. Capturing i
                // would leave every listener reading the final value, which is out of range.
                int pos = i;
                button.GetComponent<Button>().onClick.RemoveAllListeners();
                button.GetComponent<Button>().onClick.AddListener(() => OpenTalentInfo(_inventory.acquiredTalents[pos]));

                // Setup Icon
                button.transform.GetChild(0).GetComponent<Image>().overrideSprite = _inventory.acquiredTalents[i].iconSprite;

                // Setup txt
                button.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                    LocalizationManager.Instance.GetLocalizedValue(_inventory.acquiredTalents[i].nameKey);
            }

            // Change scroll size if needed
            dynamicScroll.ChangeSize();
            dynamicScroll.SetPosition();

            // Animate entry coroutine
            _entryRoutine = StartCoroutine(AnimateEntry());
        }
        else
        {
            txtInfo.SetActive(true);
            pnlScroll.SetActive(false);
        }
    }

    public IEnumerator AnimateEntry()
    {
        for (int i = 0; i < pnlGrid.childCount; i++)
        {
            pnlGrid.GetChild(i).localScale = Vector3.zero;
            pnlGrid.GetChild(i).localEulerAngles = new Vector3(90, 0, 0);
        }
        // Wait the current animation
        while (pauseUI.GetIsAnimatingEntry())
            yield return null;

        // Each button waits for its own tweens before the next starts, so with the defaults of 0.1
        // and 0.15 seconds, five buttons take about 0.75 seconds in all.
        for (int i = 0; i < pnlGrid.childCount; i++)
        {
            LeanTween.scale(pnlGrid.GetChild(i).gameObject, Vector3.one, entryScaleTime).setEase(entryEaseType);
            LeanTween.rotateX(pnlGrid.GetChild(i).gameObject, 0, entryRotationTime).setEase(entryEaseType);
            while (LeanTween.isTweening(pnlGrid.GetChild(i).gameObject))
                yield return null;

            // Once its tweens end, the button is snapped to full scale and zero rotation, so it
            // settles exactly on those values.
            LeanTween.cancel(pnlGrid.GetChild(i).gameObject);
            pnlGrid.GetChild(i).localScale = Vector3.one;
            pnlGrid.GetChild(i).localEulerAngles = Vector3.zero;
        }
    }

    public void OpenTalentInfo(Talent talent)
    {
        infoUI.FillTalentData(talent);
        InGameUI.Instance.OpenInfoPower();
    }
}
