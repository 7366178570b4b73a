using UnityStandIn;

// The project's scenes (as the build settings list them) and its layers.
public static class Scenes
{
    public const int Player = 8, Pared = 9, ParedAtravesable = 10, Enemigos = 11;

    public static void RegisterAll()
    {
        Engine.DefineLayer(Player, "Player");
        Engine.DefineLayer(Pared, "Pared");
        Engine.DefineLayer(ParedAtravesable, "ParedAtravesable");
        Engine.DefineLayer(Enemigos, "Enemigos");
        // Enemies walk through each other; they do meet the player (StaticEnemy's OnCollisionEnter2D)
        Engine.IgnoreLayerCollision(Enemigos, Enemigos);

        Engine.RegisterScene("01_MainMenu", MainMenuScene.Build);
        Engine.RegisterScene("02_Game", GameScene.Build);
        Engine.RegisterScene("03_Tutorial", TutorialScene.Build);
        Engine.RegisterScene("04_LoadingScene", LoadingSceneBuilder.Build);
    }
}
