/*
 * Plays the cut-scene for entering a dungeon. EnterDungeon is registered with GameManager in Start
 * and removed in OnDestroy. It shows this object, hides the edge fade and minimap, then moves the
 * playerFake object, the camera and the door with LeanTween. EndAnimations restores the UI, hides
 * the object again and calls GameManager.InvokeOnGame. Boss levels use a different start position
 * and a zoom; other levels also enable MapGenerator and pan the camera to the level's minimum
 * camera x.
 */
using UnityEngine;

public class EnterDungeonAnim : MonoBehaviour
{
    [Header("Programer variables")]
    public GameObject playerFake;
    public GameObject door;
    public GameObject cameraFadeEgdes;
    public GameObject cnvMiniMap;
    public GameObject mainCamera;
    public GameObject room;
    SpriteAnimationPlayerFake playerFakeAnimation;

    [Header("Desing variables")]
    public float timeCamera = 4f, timePlayer = 3f, timeDelayDoor = 2.5f, timeClosingDoor = .5f;

    private void Start()
    {
        playerFakeAnimation = playerFake.GetComponent<SpriteAnimationPlayerFake>();
        GameManager.Instance.AddOnEnterDungeonFunction(new ListenerFunction(EnterDungeon));
    }

    private void OnDestroy()
    {
        // A new delegate for the same method and instance compares equal, so this removes the one
        // added in Start.
        GameManager.Instance.RemoveOnEnterDungeonFunction(new ListenerFunction(EnterDungeon));
    }

    public void EnterDungeon()
    {
        if (GamePlayManager.Instance.GetIsBossLvl())
        {
            gameObject.SetActive(true);
            cameraFadeEgdes.SetActive(false);
            cnvMiniMap.SetActive(false);

            playerFake.transform.position = new Vector3(101f, 176f, 0f);
            mainCamera.transform.position = new Vector3(105f, 177f, -10f);
            // Resets the door's x scale to 1 so it can shrink to 0.32 again. With the defaults it
            // closes from 2.5 to 3 s and plays its sound as closing starts.
            door.transform.localScale = new Vector3(1f, door.transform.localScale.y, 1f);
            playerFakeAnimation.SetIsActive(true);
            LeanTween.moveX(mainCamera, 122f, timeCamera);
            LeanTween.moveX(playerFake, 117f, timePlayer).setOnComplete(() => 
            {
                playerFakeAnimation.SetIsActive(false);
                playerFake.GetComponent<SpriteRenderer>().sprite = playerFakeAnimation.selected.idleSprites[0];
                mainCamera.GetComponent<CameraZoom>().ZoomToBossLvl(new Vector3(132f, 186f, 0f), 10f, 1);
                // The camera's 4 s pan is still running when the 3 s player walk ends, so it is
                // cancelled before the 1 s move toward the boss. That move's completion calls
                // EndAnimations.
                LeanTween.cancel(mainCamera);
                LeanTween.move(mainCamera, new Vector3(132.5f, 180f, -10f), 1).setOnComplete(EndAnimations);
            });
            LeanTween.scale(door, new Vector3(.32f, door.transform.localScale.y, 1f), timeClosingDoor).setDelay(timeDelayDoor).setOnStart(() => 
            {
                door.GetComponent<AudioSource>().Play();
            });
        }
        else
        {
            gameObject.SetActive(true);
            cameraFadeEgdes.SetActive(false);
            cnvMiniMap.SetActive(false);
            MapGenerator.Instance.gameObject.SetActive(true);

            playerFake.transform.position = new Vector3(105f, 176f, 0f);
            mainCamera.transform.position = new Vector3(105f, 177f, -10f);
            door.transform.localScale = new Vector3(1f, door.transform.localScale.y, 1f);
            playerFakeAnimation.SetIsActive(true);
            LeanTween.moveX(playerFake, 118f, timePlayer).setOnComplete(() => 
            {
                playerFakeAnimation.SetIsActive(false);
                playerFake.GetComponent<SpriteRenderer>().sprite = playerFakeAnimation.selected.idleSprites[0];
            });
            LeanTween.scale(door, new Vector3(.32f, door.transform.localScale.y, 1f), timeClosingDoor).setDelay(timeDelayDoor).setOnStart(() => 
            {
                door.GetComponent<AudioSource>().Play();
            });
            // On normal levels the camera pan's completion, after timeCamera, is what ends the
            // cut-scene.
            LeanTween.moveX(mainCamera, mainCamera.GetComponent<CameraController>().minCameraPos.x, timeCamera).setOnComplete(EndAnimations);
        }
    }

    void EndAnimations()
    {
        // The minimap is restored only on non-boss levels, matching EnterDungeon's boss path.
        if (!GamePlayManager.Instance.GetIsBossLvl())
        {
            cnvMiniMap.SetActive(true);
        }

        cameraFadeEgdes.SetActive(true);
        gameObject.SetActive(false);
        GameManager.Instance.InvokeOnGame();
    }

    public void UpdateSpritesPrefabs()
    {
        // Passing true includes inactive children, so every SpriteReplacer under the room is
        // updated.
        SpriteReplacer[] sprites = room.GetComponentsInChildren<SpriteReplacer>(true);

        for (int i = 0; i < sprites.Length; ++i)
        {
            sprites[i].Change();
        }
    }
}
