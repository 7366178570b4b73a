using UnityEngine;
using static SceneKit;

// The 04_LoadingScene scene: a loading screen that loads 02_Game beside it and fades out once it is there.
public static class LoadingSceneBuilder
{
    public static void Build()
    {
        var camera = Root("Loading Camera", false);
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        var cnvLoading = Root("Loading Screen", true, false);
        Text("Loading Text", cnvLoading.transform, "LOADING...");

        var loading = Root("Loading", false);
        var fading = loading.AddComponent<Fading>();
        fading.fadingTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
        fading.fadingColor = Color.black;
        var scene = loading.AddComponent<LoadingScene>();
        scene.cnvLoading = cnvLoading;
        scene.camera = camera;

        ActivateRoots();
    }
}
