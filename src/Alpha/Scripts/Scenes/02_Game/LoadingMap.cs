/*
 * Runs the loading screen shown between levels. When GameManager fires its loading-map event,
 * InitLoad shows this object, picks a random advice line and fades fadeImage from opaque to clear.
 * When that tween finishes, the level is built: either a fixed boss room or a map from
 * MapGenerator. A second fade back to opaque starts once the map is built, and it ends in
 * EnterDungeonAnimation, which hides the screen and fires the enter-dungeon event. Each step
 * starts only after the previous tween or map generation has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoadingMap : MonoBehaviour
{
    public Image fadeImage;
    public TextMeshProUGUI txtAdvice;
    /// <summary>
    /// Exclusive upper bound for the advice number, so the default of 57 gives keys advice1 to
    /// advice56.
    /// </summary>
    [SerializeField] public int maxNumAdvice = 57;
    public EnterDungeonAnim roomEnterAnim;
    public GameObject roomBossPrefab;
    public Camera mainCamera;
    public Image knightImage;

    LocalizedTextMeshProUGUI localizedAdvice;

    private Material _material;
    private int _hitId;
    
    void Awake()
    {
        GameManager.Instance.AddOnLoadingMapFunction(new ListenerFunction(InitLoad));
        localizedAdvice = txtAdvice.GetComponent<LocalizedTextMeshProUGUI>();
        _material = knightImage.material;
        // Cached shader property ID. InitLoad sets this property to 1 on the knight material, and
        // EnterDungeonAnimation sets it back to 0.
        _hitId = Shader.PropertyToID("_Hit");
    }

    public void OnDestroy()
    {
        GameManager.Instance.RemoveOnLoadingMapFunction(new ListenerFunction(InitLoad));
    }

    private void InitLoad()
    {
        // The screen deactivates itself at the end of every load, so it has to be turned back on
        // here before its tweens and text are used.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        _material.SetFloat(_hitId, 1);
        
        int randomValue = Random.Range(1, maxNumAdvice);
        localizedAdvice.key = "advice" + randomValue;

        txtAdvice.text = LocalizationManager.Instance.GetLocalizedValue(localizedAdvice.key);

        FadeOut();
    }

    private void FadeOut()
    {
        // Forces full alpha first so the 1.5 second tween always runs from 1 to 0. GenerateMap
        // starts only when that tween completes.
        fadeImage.color = new Color(fadeImage.color.r,  fadeImage.color.g, fadeImage.color.b, 1);
        LeanTween.alpha(fadeImage.rectTransform, 0, 1.5f).setOnComplete(GenerateMap);
    }

    private void GenerateMap()
    {
        // The pools are built only on the first load that finds them unloaded; later loads reuse
        // them.
        if (!SemiSingleton<ObjectPoolManager>.Instance.GetIsPoolLoaded())
        {
            SemiSingleton<ObjectPoolManager>.Instance.LoadPool();
        }

        if (!SemiSingleton<PopUpEffectManager>.Instance.GetIsPoolLoaded())
        {
            SemiSingleton<PopUpEffectManager>.Instance.LoadPool();
        }

        // The flag is cleared at once so the sprite swap happens only once per request. Stages
        // other than 1, 2 and 3 keep the previous camera background.
        if (SemiSingleton<GamePlayManager>.Instance.GetNeedToChangeSprites())
        {
            SemiSingleton<GamePlayManager>.Instance.SetNeedToChangeSprites(false);
            
            var stage = SemiSingleton<GamePlayManager>.Instance.GetStage();
            if (stage == 1)
            {
                mainCamera.backgroundColor = new Color32(23, 26, 31, 255);
            }
            else if (stage == 2)
            {
                mainCamera.backgroundColor = new Color32(30, 24, 28, 255);
            }
            else if (stage == 3)
            {
                mainCamera.backgroundColor = new Color32(31, 7, 3, 255);
            }
            
            SemiSingleton<ObjectPoolManager>.Instance.UpdateSpritesPrefabs();
            
            roomEnterAnim.UpdateSpritesPrefabs();
        }

        // A boss level skips generation: the map generator is hidden, the boss room is placed at a
        // fixed position and handed to the camera, and the closing fade starts right away.
        if (SemiSingleton<GamePlayManager>.Instance.GetIsBossLvl())
        {
            SemiSingleton<MapGenerator>.Instance.gameObject.SetActive(false);
            GameObject room = Instantiate(roomBossPrefab);
            room.transform.position = new Vector3(132, 186, 0);
            mainCamera.GetComponent<CameraController>().SetActualRoom(room.GetComponent<Room>());
            EndLoadingMap();
        }
        else
        {
            // The generator calls EndLoadingMap when it finishes, so the closing fade waits for
            // the built map.
            SemiSingleton<MapGenerator>.Instance.GenerateMap(EndLoadingMap);
        }
    }

    private void EndLoadingMap()
    {
        LeanTween.alpha(fadeImage.rectTransform, 1, 1.5f).setOnComplete(EnterDungeonAnimation);
    }

    private void EnterDungeonAnimation()
    {
        // Undoes the _Hit value set in InitLoad and hides the screen before firing the event.
        // GameManager ignores that event unless its state is still LoadingMap.
        _material.SetFloat(_hitId, 0);
        gameObject.SetActive(false);
        GameManager.Instance.InvokeOnEnterDungeon();
        SemiSingleton<InGameUI>.Instance.OpenLevelProgress();
    }
}
