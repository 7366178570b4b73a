using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static GamePrefabs;
using static SceneKit;

// The 03_Tutorial scene: the game scene's hero, managers, pools and canvases (the hero with fixed stats, inTutorial)
// in a small level of its own: walk, jump the step, break the barrel, beat the knight, burn the canon, drop through
// the wooden platform to the exit. A title card opens it (InitTutorial); the exit (EndTutorial) shows the end canvas,
// where the intro tutorial asks the hero's name and shows the camp, then the camp's button goes to the menu.
public static class TutorialScene
{
    static readonly Vector3 HeroStart = new Vector3(2, 0.7f, 0);
    static readonly string[] CampStats = { "Life", "Mana", "AttackDamage", "AttackSpeed", "SpellPower", "Resistance" };

    public static void Build()
    {
        // the managers that live through scenes come from the menu; a tutorial started on its own makes them
        if (Object.FindObjectOfType<GameManager>() == null)
            MainMenuScene.Managers();

        var assets = new GameAssets();
        var prefabs = new GamePrefabs(assets);
        GameScene.SpellPrefabs(prefabs);

        var camera = GameScene.MainCamera();
        camera.transform.position = new Vector3(HeroStart.x, HeroStart.y, -10);
        var player = GameScene.Hero(assets, camera);
        player.inTutorial = true;
        player.transform.position = HeroStart;
        var controller = camera.GetComponent<CameraController>();
        controller.minCameraPos = new Vector3(3, -3, 0);
        controller.maxCameraPos = new Vector3(57, 2, 0);

        // the pause screen's map: no rooms here, so its camera only looks on
        var minimap = GameScene.Minimap(new Vector3(30, 0, -10), false);
        GameScene.Pools(prefabs, player);
        Engine.Find("PopUpEffectManager").GetComponent<PopUpEffectManager>().autoload = true;

        // the HUD is up from the start: the hero is in the game as the scene opens, with no map to load
        var ui = GameHud.Build(assets, camera.GetComponent<Camera>(), camera.GetComponent<CameraZoom>(), minimap,
            null, null, player.GetComponent<InventoryManager>());
        ui.cnvLoading.SetActive(false);
        ui.cnvGame.SetActive(true);

        Root<GamePlayManager>("GamePlayManager");
        var end = EndScreen(ui);
        Level(prefabs, end);
        StartScreen();
        ActivateRoots();
        // no room here to put the room's edges around
        controller.edges.SetActive(false);
    }

    // The level; its MapEditorTesting loads the object pools, as there is no loading screen to do it
    static void Level(GamePrefabs prefabs, GameObject endScreen)
    {
        var level = Root("Tutorial Level", false);
        level.AddComponent<MapEditorTesting>();

        Solid(level, "Floor", -4, -1, 36, 0);
        Solid(level, "Left Wall", -4, 0, -3, 10);
        Solid(level, "Step", 11, 0, 12, 1.5f);
        Put(level, "Barrel", 16, 0.4f, go => prefabs.Destructible(go, "BARREL", "Barrel"));
        Put(level, "Knight", 24, 0.5f, go => prefabs.Knight(go, "KNIGHT"));
        Put(level, "Canon", 31, 0.4f, go => prefabs.Canon(go, ShootType.FIRE));

        // the way on is down: through the wooden platform to the lower corridor, under the wall
        Engine.SetOneWay(Solid(level, "Wooden Platform", 36, -0.5f, 44, 0, Scenes.ParedAtravesable).GetComponent<BoxCollider2D>());
        Solid(level, "Drop Wall", 44, -1, 45, 10);
        Solid(level, "Pit Wall", 35, -6, 36, -1);
        Solid(level, "Lower Floor", 34, -7, 64, -6);
        Solid(level, "Right Wall", 63, -6, 64, 10);

        var exit = Child(level, "End Tutorial", new Vector3(60, -2, 0));
        Box(exit, 2, 8, true);
        var endTutorial = exit.AddComponent<EndTutorial>();
        endTutorial.cnvTutorial = endScreen;
        endTutorial.sprHandDown = Child(exit, "Hand Down", new Vector3(0, -1.6f, 0));
        Sprite(endTutorial.sprHandDown);
    }

    static void Put(GameObject parent, string name, float x, float y, System.Action<GameObject> fill)
    {
        fill(Child(parent, name, new Vector3(x, y, 0)));
    }

    // The title card over the level's first seconds: its text fades in, then the whole card fades out
    static void StartScreen()
    {
        var card = Root("Tutorial Start Screen");
        var init = card.AddComponent<InitTutorial>();
        init.canvasGroup = card.AddComponent<CanvasGroup>();
        Image("Tutorial Start Background", card.transform).color = Color.black;
        var title = Text("Tutorial Start Title", card.transform, "THE TRIAL");
        init.text = title.gameObject.AddComponent<CanvasGroup>();
        init.text.alpha = 0;
    }

    // EndTutorial's canvas: a "well done" that fades away while the intro tutorial fades in over the level
    static GameObject EndScreen(InGameUI ui)
    {
        var canvas = Root("Tutorial End Screen", true, false);
        Transform t = canvas.transform;
        var banner = Ui("Well Done Banner", t);
        var fade = Text("Well Done Text", banner.transform, "WELL DONE!").gameObject.AddComponent<FadeStart>();
        fade.destination = 0;
        fade.time = 3;

        var intro = Ui("Intro Tutorial", t);
        var tutorial = intro.AddComponent<TutorialManager>();
        tutorial.type = TutorialType.Intro;
        tutorial.fadeGroup = intro.AddComponent<CanvasGroup>();
        tutorial.fadeGroup.alpha = 0;
        tutorial.timeUntilCanClick = 1;
        Image("Intro Background", intro.transform).color = Color.black;
        tutorial.sections = Many(8, i =>
        {
            string n = "Intro Step " + (i + 1);
            var section = new TutorialSection { textKey = "tutorial_intro_" + i, containerSize = new Vector2(900, 300) };
            section.tutorialSection = Ui(n, intro.transform, false);
            // child 0, the text box: the first one shows once the fade is over
            section.textContainerRectTransform = Ui(n + " Box", section.tutorialSection.transform, i > 0).GetComponent<RectTransform>();
            section.textObject = Text(n + " Text", section.textContainerRectTransform);
            section.block = Image(n + " Block", intro.transform, false).gameObject;
            section.block.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            return section;
        });
        Text("Intro Next Label", Button("Intro Next", intro.transform, tutorial.OnClickNext).transform, "NEXT");

        tutorial.upgradeCanvas = Camp(t, ui, tutorial);
        // the hero-name step: Done keeps the name and goes back to the intro
        tutorial.myHeroCanvas = Ui("Hero Name Screen", t, false);
        MainMenuScene.HeroName(tutorial.myHeroCanvas, true).btDone.GetComponent<Button>().onClick.AddListener(tutorial.OnHeroDone);
        return canvas;
    }

    // The camp's upgrades, as the intro shows them; its button goes on to the menu
    static GameObject Camp(Transform parent, InGameUI ui, TutorialManager tutorial)
    {
        var camp = Ui("Camp Screen", parent, false);
        Transform t = camp.transform;
        Text("Camp Title", t, "UPGRADES");
        var list = Ui("Camp Upgrades", t).transform;
        foreach (var stat in CampStats)
        {
            var item = Image(stat + " Upgrade", list);
            Text(stat + " Upgrade Level", item.transform, "0");
        }
        tutorial.scrollBlock = Image("Scroll Hint", t, false).gameObject;
        Text("To The Camp Label", Button("To The Camp", t, ui.OpenMenu).transform, "TO THE CAMP");
        return camp;
    }
}
