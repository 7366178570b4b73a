/*
 * Keeps a loading canvas up while 02_Game loads additively. When the sceneLoaded event reports
 * that scene, it waits out a fade, turns off the loading camera, makes 02_Game the active scene
 * and hides the canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class LoadingScene : MonoBehaviour
{
    public GameObject cnvLoading;
    public GameObject camera;

    private void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps the handler from running while
        // this object is disabled.
        SceneManager.sceneLoaded += OnSceneWasLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneWasLoaded;
    }

    void Start()
    {
        cnvLoading.SetActive(true);
        SceneManager.LoadScene("02_Game", LoadSceneMode.Additive);
        // LoadScene finishes on a later frame, so the loading scene stays active until
        // OnSceneWasLoaded runs.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("04_LoadingScene"));
    }

    public void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "02_Game")
        {
             StartCoroutine(LoadGameAnimation());
        }
        
    }

    public IEnumerator LoadGameAnimation()
    {
        // BeginFade returns a time in seconds, used here as the wait before switching scenes.
        var fadeTime = GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        camera.SetActive(false);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("02_Game"));
        cnvLoading.SetActive(false);
    }
}
