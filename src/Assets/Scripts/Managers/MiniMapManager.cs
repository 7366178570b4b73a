/*
 * Switches one minimap camera between a small and a large view. Each switch toggles the two UI
 * objects, points the camera at the matching render texture and sets its orthographic size. It can
 * also reveal every room in the minimap list at once. IsShowingBigMinimap reports the current mode
 * so other scripts, such as the minimap camera controller, can adapt to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniMapManager : SemiSingleton<MiniMapManager>
{
    public GameObject littleMiniMap;
    public GameObject bigMiniMap;
    public RenderTexture littleRenderMap;
    public RenderTexture bigRenderMap;
    public Camera mainCamera;
    
    private Transform _player;
    private Transform _cameraTransform;

    public List<GameObject> minimapRooms;

    private bool _showBigMiniMap = false;
    
    private new void Awake()
	{
		// `new` hides the base Awake rather than overriding it, so the base setup only runs
		// because of this explicit call.
		base.Awake();
		// Assigning a fresh list here discards any rooms set in the inspector, so the list starts
		// empty at runtime.
		minimapRooms = new List<GameObject>();
	}

	private void Start()
	{
		littleMiniMap.SetActive(true);
		bigMiniMap.SetActive(false);
        _cameraTransform = mainCamera.transform;
        _player = PlayerManager.Instance.transform;
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.O))
        {
            // Pressing O activates every listed room; nothing in this class deactivates them
            // again.
            ShowAllMinimap();
        }
    }

    public void ShowLittleMinimap()
    {
        _showBigMiniMap = false;
        littleMiniMap.SetActive(!_showBigMiniMap);
        bigMiniMap.SetActive(_showBigMiniMap);
        mainCamera.targetTexture = littleRenderMap;
        // The small view spans 16 units of half-height, against 50 for the big view, which shows
        // about three times as much height.
        mainCamera.orthographicSize = 16;
    }

    public void ShowBigMinimap()
    {
        _showBigMiniMap = true;
        littleMiniMap.SetActive(!_showBigMiniMap);
        bigMiniMap.SetActive(_showBigMiniMap);
        mainCamera.targetTexture = bigRenderMap;
        mainCamera.orthographicSize = 50;
    }

    public void ShowAllMinimap()
    {
        for (int i = 0; i < minimapRooms.Count; i++)
        {
            minimapRooms[i].SetActive(true);
        }
    }

    public bool IsShowingBigMinimap()
    {
        return _showBigMiniMap;
    }
}
