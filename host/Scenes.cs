using UnityStandIn;

// The project's scenes (as the build settings list them) and its layers.
public static class Scenes
{
    public const int Player = 8, Pared = 9, ParedAtravesable = 10, Enemigos = 11, Projectiles = 12;

    public static void RegisterAll()
    {
        Engine.DefineLayer(Player, "Player");
        Engine.DefineLayer(Pared, "Pared");
        Engine.DefineLayer(ParedAtravesable, "ParedAtravesable");
        Engine.DefineLayer(Enemigos, "Enemigos");
        // Enemies walk through each other; they do meet the player (StaticEnemy's OnCollisionEnter2D)
        Engine.IgnoreLayerCollision(Enemigos, Enemigos);
        // Enemy shots meet only the hero and the walls (not the sword's reach, pick-ups, doors, platforms or enemies)
        Engine.DefineLayer(Projectiles, "Projectiles");
        foreach (int layer in new[] { 0, ParedAtravesable, Enemigos, Projectiles })
            Engine.IgnoreLayerCollision(Projectiles, layer);

        Engine.RegisterScene("01_MainMenu", MainMenuScene.Build);
        Engine.RegisterScene("02_Game", GameScene.Build);
        Engine.RegisterScene("03_Tutorial", TutorialScene.Build);
        Engine.RegisterScene("04_LoadingScene", LoadingSceneBuilder.Build);
    }
}
