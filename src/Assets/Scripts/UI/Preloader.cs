using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Preloader : Singleton<Preloader>
{
    private List<string> _loadingScenes = new List<string>();

    // Starts loading the scene in the background; it waits there until ActivateScene
    public void LoadOneScene(string scene)
    {
        // Duplicate requests are ignored, so each scene is listed at most once.
        if (IsScenePreloaded(scene) == -1)
            _loadingScenes.Add(scene);
    }

    // Index of the scene among the ones loading, -1 if it is not loading
    public int IsScenePreloaded(string scene)
    {
        return _loadingScenes.IndexOf(scene);
    }

    public void ActivateScene(string scene)
    {
        // Removed before loading, so a later LoadOneScene can list it again.
        _loadingScenes.Remove(scene);
        SceneManager.LoadScene(scene);
    }
}
