/*
 * Builds the main menu scene's object tree in code. It creates the persistent managers, a camera,
 * and each canvas that UIMenuManager switches between, then stores each created text, image and
 * button in the fields of the scripts that read them and binds clicks to those scripts' methods.
 * The order in Build matters. The upgrades canvas and its UpgradesUI exist before UIMenuManager
 * takes the canvas, and InfoUpgrade and StoreReward run before Upgrades and Store, which take
 * their results. MissionList and HeroName are public and take a prefix or a tutorial flag, so
 * callers outside this class can build the same panels. ActivateRoots runs last, once every root
 * and field is set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;

// The 01_MainMenu scene: the managers, the camera and the menu's canvases with the fields the scripts read.
public static class MainMenuScene
{
    /// <summary>
    /// Store uses each index twice: for the sprite list and for the button that calls SelectItem
    /// with that index. So sprite i and button i stand for the same item, and reordering these
    /// names changes which index each button passes.
    /// </summary>
    static readonly string[] StoreItems = { "Treasurer", "Visionary", "Book Of Legends", "Apprentice Package", "Squire Package",
        "Explorer Package", "Knight Package", "Guardian Package", "Legend Package" };
    /// <summary>
    /// HeroSheet makes a label and a value text for each name, under two parents in this order, so
    /// the nth label lines up with the nth value.
    /// </summary>
    static readonly string[] HeroStats = { "Life", "Mana", "Resistance", "Attack Damage", "Spell Power", "Critical Chance",
        "Critical Damage", "Attack Speed", "Movement Speed" };

    public static void Build()
    {
        // The managers are created first, so they become roots before any menu object.
        Managers();
        var camera = Root("Main Camera", false);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 5;
        camera.AddComponent<AudioListener>();
        // SocialManager is created before the menu buttons because ShowRanking and
        // ShowAchievements are bound to this instance.
        var social = Root<SocialManager>("SocialManager");

        // the upgrades screen is there at load and starts before the menu manager hides it: its Start shows the player's data
        var upgradesScreen = Root("Upgrades Screen");
        upgradesScreen.AddComponent<UpgradesUI>();
        // UIMenuManager takes the upgrades canvas created just above. Upgrades later fetches that
        // canvas's UpgradesUI instead of adding a second one.
        var ui = Root<UIMenuManager>("UIMenuManager");
        ui.cnvUpgrades = upgradesScreen;
        ui.test = Blank<RenderTexture>();

        // the bar over every screen: the hero's name, gold, gems and level
        var bar = Root("Player Bar");
        // The name text stays in a local until Upgrades returns the UpgradesUI. The data text is
        // held by both UIMenuManager and UpgradesUI (see below).
        var playerName = Text("Player Name", bar.transform);
        ui.txtPlayerData = Text("Player Data", bar.transform);

        ui.cnvMainMenu = Root("Main Menu");
        Transform menu = ui.cnvMainMenu.transform;
        Text("Title", menu, "BECOME A LEGEND");
        // Each button is bound to a method of this ui or social instance when the scene is built.
        Button("Play", menu, ui.OpenPlay);
        Button("Options", menu, ui.OpenOptions);
        Button("Store", menu, ui.OpenStores);
        Missions(menu);
        Button("Ranking", menu, social.ShowRanking);
        Button("Achievements", menu, social.ShowAchievements);
        Button("Facebook", menu, ui.FacebookOnClick);
        Button("Twitter", menu, ui.TwitterOnClick);
        Button("Web", menu, ui.WebOnClick);

        // The options panel is parented under the main menu's transform, and the controls panel is
        // parented under the options panel.
        ui.pnlOptions = Panel("Options Panel", menu, false).gameObject;
        Transform options = ui.pnlOptions.transform;
        Text("Options Title", options, "OPTIONS");
        // The bool becomes ToggleSpriteSwap.isMusic: true for Music and false for Sound.
        Switch("Music", options, true);
        Switch("Sound", options, false);
        Button("Credits", options, ui.OpenCredits);
        Button("Controls", options, ui.OpenControls);
        Button("Close Options", options, ui.OpenBack);
        ui.pnlControls = Panel("Controls Panel", options, false).gameObject;
        Text("Controls Help", ui.pnlControls.transform, "Left pad: move. Right pad: attack, jump, cast, drop down.");
        // Close Controls gets two listeners: the lambda that deactivates the controls panel, and
        // then ui.OpenBack. Both run on a click.
        Button("Close Controls", ui.pnlControls.transform, () => ui.pnlControls.SetActive(false)).onClick.AddListener(ui.OpenBack);

        ui.cnvCredits = Root("Credits Screen", true, false);
        Text("Credits Text", ui.cnvCredits.transform, "A game by the studio. Thanks for playing!");
        Button("Close Credits", ui.cnvCredits.transform, ui.OpenBack);

        ui.cnvBackground = Root("Background Screen", true, false);
        Image("Background Image", ui.cnvBackground.transform);
        ui.cnvInfoUpgrade = Root("Info Upgrade Screen", true, false);
        // The info screen is built before Upgrades because UpgradesUI.infoUI needs the returned
        // InfoUpgradeUI.
        var info = InfoUpgrade(ui.cnvInfoUpgrade);
        ui.cnvRewardStore = Root("Store Reward Screen", true, false);
        // StoreReward reads ui.cnvRewardStore, so that field must be set the line before. Its
        // result goes to Store.
        var reward = StoreReward(ui);
        var upgrades = Upgrades(ui, info);
        upgrades.txtPlayerName = playerName;
        // The same data text object is shared by UIMenuManager and UpgradesUI.
        upgrades.txtPlayerData = ui.txtPlayerData;
        ui.cnvStore = Root("Store Screen", true, false);
        // Store reads ui.cnvStore, which is assigned on the line before.
        Store(ui, reward);
        ui.cnvCampBack = Root("Hero Sheet Background", true, false);
        Image("Hero Sheet Backdrop", ui.cnvCampBack.transform);
        ui.cnvCamp = Root("Hero Sheet", true, false);
        HeroSheet(ui.cnvCamp);
        ui.cnvHeroName = Root("Hero Name Screen", true, false);
        // With false, Done calls OnNameDone, not OnNameDoneTutorial.
        HeroName(ui.cnvHeroName, false);
        ui.cnvGenericWindow_type1 = Root("Quit Window", true, false);
        // Modal's arguments are the yes label, no label, title and details. Here the yes button is
        // Quit and the no button is Stay.
        Modal(ui.cnvGenericWindow_type1, "Quit", "Stay", "LEAVING ALREADY?", "Your progress is saved.");
        ui.cnvGenericWindow_type2 = Root("Enter Window", true, false);
        Modal(ui.cnvGenericWindow_type2, "Yes", "No", "ENTER THE DUNGEON?", "");
        // the first visit to the hero sheet: four tips, one a tap
        ui.cnvTutorialCamp = Root("Camp Tutorial Screen", true, false);
        var camp = GameHud.Tips(ui.cnvTutorialCamp, "Camp Tip ", TutorialType.Camp, "tutorial_camp_", 4);
        // Next Tip is bound to OnClickNext of the object that GameHud.Tips returns for this
        // canvas.
        Button("Next Tip", ui.cnvTutorialCamp.transform, camp.OnClickNext);

        ui.cnvLoading = Root("Loading Screen", true, false);
        Text("Loading Text", ui.cnvLoading.transform, "LOADING...");
        ui.fadeImage = Image("Fade", ui.cnvLoading.transform);
        // Alpha 0 makes the fade image fully transparent black, so it covers nothing until its
        // alpha is raised.
        ui.fadeImage.color = new Color(0, 0, 0, 0);

        ActivateRoots();
    }

    // The DontDestroyOnLoad managers, as the first scene holds them
    public static void Managers()
    {
        // the inspector holds a SaveData of the class's defaults, as Unity fills a serializable field
        Root<SaveManager>("SaveManager").saveData = new SaveData();

        // The alpha warning is made with Engine.Prefab, not Root, and only GameManager holds a
        // reference to it. Its text child fades with FadeStart.time set to 4.
        var alpha = Engine.Prefab("Alpha Warning");
        alpha.AddComponent<RectTransform>();
        var fade = Text("Alpha Warning Text", alpha.transform, "ALPHA VERSION: things may change or break.").gameObject.AddComponent<FadeStart>();
        fade.time = 4;
        Root<GameManager>("GameManager").warningPanelAlpha = alpha;

        var audio = Root("AudioManager", false);
        audio.AddComponent<AudioSource>();
        var music = audio.AddComponent<AudioManager>();
        music.nameClips = new[] { "MainTheme", "Dungeon", "Boss" };
        music.mixer = Blank<AudioMixer>("Mixer");

        var source = Engine.Prefab("Audio Source");
        source.AddComponent<AudioSource>();
        // One pool is made per EnumAudios value, in the order Enum.GetValues returns them
        // (ascending underlying value), so entry i matches sounds[i]. Each pool holds 3 copies of
        // the same source prefab. Every sound gets randomPitch except A_UI_Click and A_UI_Reward.
        var sounds = (EnumAudios[])Enum.GetValues(typeof(EnumAudios));
        var pool = Root<AudioPoolManager>("AudioPoolManager");
        pool.autoload = true;
        Set(pool, "pools", Many(sounds.Length, i => new AudioForPool
        {
            prefab = source,
            poolSize = 3,
            randomPitch = sounds[i] != EnumAudios.A_UI_Click && sounds[i] != EnumAudios.A_UI_Reward
        }));

        // Resources.Load returns null if no MissionPool asset exists at this path, and missionPool
        // is then left null.
        Root<MissionManager>("MissionManager").missionPool = Resources.Load<MissionPool>("GameData/MissionPool");
    }

    // A toggle with its on and off images
    static void Switch(string name, Transform parent, bool isMusic)
    {
        // Each toggle gets two image children, NAME On and NAME Off, and ToggleSpriteSwap holds
        // both objects.
        var toggle = Toggle(name, parent);
        var swap = toggle.gameObject.AddComponent<ToggleSpriteSwap>();
        swap.isMusic = isMusic;
        swap.imgOn = Image(name + " On", toggle.transform).gameObject;
        swap.imgOff = Image(name + " Off", toggle.transform).gameObject;
    }

    static void Missions(Transform menu)
    {
        // The button opens the window through MissionButton.OpenWindow. The window is a panel
        // under the menu, not under the button. An empty prefix and a close handler give it the
        // menu layout.
        var button = Button("Missions", menu);
        var missions = button.gameObject.AddComponent<MissionButton>();
        button.onClick.AddListener(missions.OpenWindow);
        missions.window = Panel("Missions Window", menu, false).gameObject;
        MissionList(missions.window, "", missions.CloseWindow);
    }

    // A MissionPanel's three missions and completed bar: the menu's window (with its time, loading text and close
    // button) or, without a close, the pause screen's
    public static void MissionList(GameObject window, string prefix, UnityAction close = null)
    {
        Transform t = window.transform;
        var panel = window.AddComponent<MissionPanel>();
        // The close handler decides three things at once: Menu or Game location, whether the time
        // and loading texts are made, and whether a doneButton exists. Passing null gives the Game
        // layout with none of them.
        panel.location = close != null ? MissionPanelLocation.Menu : MissionPanelLocation.Game;
        if (close != null)
        {
            panel.textRemaining = Text("Time Remaining", t);
            panel.loadingText = Text("Missions Loading", t).gameObject;
        }
        panel.uncompleteBackground = Blank<Sprite>("Mission Open");
        panel.completeBackground = Blank<Sprite>("Mission Done");
        panel.uncompleteBackgroundSlider = new Color(0.3f, 0.3f, 0.3f);
        panel.completeBackgroundSlider = new Color(0.35f, 0.92f, 0.38f);
        // The eight arrays have length 3, matching the loop bound, and are filled with the same
        // index. So entry i of each array belongs to the same mission row. Changing the count
        // means changing both.
        panel.backgrounds = new Image[3];
        panel.images = new Image[3];
        panel.descriptions = new TextMeshProUGUI[3];
        panel.sliders = new Slider[3];
        panel.backgroundSlider = new Image[3];
        panel.textSlider = new TextMeshProUGUI[3];
        panel.rewards = new TextMeshProUGUI[3];
        panel.getRewards = new TextMeshProUGUI[3];
        for (int i = 0; i < 3; i++)
        {
            // shown by the panel once its missions are loaded
            string n = prefix + "Mission " + (i + 1);
            // With an empty prefix and i = 1, n is "Mission 2". Every child name for that row
            // starts with it, for example "Mission 2 Progress".
            panel.backgrounds[i] = Image(n, t, false);
            Transform mission = panel.backgrounds[i].transform;
            panel.images[i] = Image(n + " Image", mission);
            panel.descriptions[i] = Text(n + " Description", mission);
            panel.sliders[i] = Ui<Slider>(n + " Progress", mission);
            // The progress bar image is a child of the slider, not of the mission row.
            panel.backgroundSlider[i] = Image(n + " Progress Bar", panel.sliders[i].transform);
            panel.textSlider[i] = Text(n + " Count", mission);
            panel.rewards[i] = Text(n + " Reward", mission);
            // The reward got text starts empty, and a CanvasGroup is added on its object.
            panel.getRewards[i] = Text(n + " Reward Got", mission, "", false);
            panel.getRewards[i].gameObject.AddComponent<CanvasGroup>();
        }

        // With an empty prefix, the completed bar's objects are named "Missions Completed",
        // "Missions Flag" and so on.
        string all = prefix + "Missions";
        var done = Ui<MissionCompletedSlider>(all + " Completed", t);
        done.flagIcon = Image(all + " Flag", done.transform);
        done.iconIncompleted = Blank<Sprite>("Flag Open");
        done.iconCompleted = Blank<Sprite>("Flag Done");
        done.slider = Ui<Slider>(all + " Completed Bar", done.transform);
        done.imageBar = Image(all + " Completed Fill", done.slider.transform);
        done.colorIncompleted = new Color(0.3f, 0.3f, 0.3f);
        done.colorCompleted = new Color(0.96f, 0.82f, 0.34f);
        done.textSlider = Text(all + " Completed Count", done.transform);
        if (close != null)
            panel.doneButton = Button("Close Missions", t, close);
    }

    static InfoUpgradeUI InfoUpgrade(GameObject canvas)
    {
        Transform t = canvas.transform;
        var info = canvas.AddComponent<InfoUpgradeUI>();
        // elements is set to an empty array rather than left null.
        var anim = Ui<RewardAnimation>("Info Reward", t);
        anim.background = Image("Info Reward Background", anim.transform).rectTransform;
        anim.rewardBox = Image("Info Reward Box", anim.transform, false).gameObject;
        anim.icon = Image("Info Reward Icon", anim.transform).gameObject;
        anim.elements = new GameObject[0];
        anim.rewardParticles = Blank<ParticleSystem>(anim.transform, "Info Reward Particles");
        anim.rewardBoxColor = new Color(0.96f, 0.82f, 0.34f);
        info.imgFrame = Image("Info Frame", t);
        info.imgIcon = Image("Info Icon", t);
        info.imgFront = Image("Info Front", t).gameObject;
        info.txtTitle = Text("Info Title", t);
        info.txtLevel = Text("Info Level", t);
        info.txtName = Text("Info Character", t);
        info.txtDetails = Text("Info Phrase", t);
        info.txtDescription = Text("Info Description", t);
        Button("Close Info", t, info.CloseInfo);
        return info;
    }

    static UpgradesUI Upgrades(UIMenuManager ui, InfoUpgradeUI info)
    {
        Transform t = ui.cnvUpgrades.transform;
        // UpgradesUI was added to this canvas in Build, so GetComponent finds that instance and no
        // second one is made.
        var upgrades = ui.cnvUpgrades.GetComponent<UpgradesUI>();
        upgrades.infoUI = info;
        Transform grid = Ui("Upgrade Stats", t).transform;
        // The ints 0 to 15 are cast to StatType and named with ToString. A value with no named
        // member prints as its number, for example "15". StatButton uses that name for child
        // objects and for the Resources path.
        upgrades.statsButtons = Many(16, i => StatButton(((StatType)i).ToString(), grid));
        upgrades.txtInfoRight = Text("Select An Upgrade", t, "Tap an upgrade to see it").gameObject;

        var data = Panel("Upgrade Data", t, false);
        upgrades.pnlUpgradeData = data.gameObject;
        Transform d = data.transform;
        upgrades.txtName = Text("Upgrade Name", d);
        upgrades.imgIconInfo = Image("Upgrade Icon", d);
        Image("Upgrade Frame", d);
        upgrades.txtLevelInfo = Text("Upgrade Level", d);
        Image("Upgrade Locked", d, false);
        // Only the details transform is kept. Its NOW label and value text are reached through it.
        upgrades.pnlDetails = Ui("Upgrade Details", d).transform;
        Text("Upgrade Now", upgrades.pnlDetails, "NOW");
        Text("Upgrade Value", upgrades.pnlDetails);
        upgrades.pnlUpgradeButtons = Ui("Upgrade Buttons", d);
        // Both price buttons get the tag and text children that PriceButton builds, plus an aura
        // image that starts with the false flag.
        upgrades.btUpgradeCoins = PriceButton("Upgrade With Gold", upgrades.pnlUpgradeButtons.transform);
        upgrades.btUpgradeGems = PriceButton("Upgrade With Gems", upgrades.pnlUpgradeButtons.transform);
        upgrades.imgAuraBtUpgradeCoins = Image("Gold Aura", upgrades.btUpgradeCoins.transform, false).gameObject;
        upgrades.imgAuraBtUpgradeGems = Image("Gems Aura", upgrades.btUpgradeGems.transform, false).gameObject;
        upgrades.pnlMaximum = Text("Upgrade Maximum", d, "MAXIMUM LEVEL", false).gameObject;
        upgrades.txtMaxLevel = Text("Upgrade Max Value", d, "", false);
        Button("Upgrade Info", d, ui.OpenInfoUpgrade);
        upgrades.smokeParticles = Blank<ParticleSystem>(d, "Upgrade Smoke");

        // Enter Dungeon asks for confirmation through SureToGoToGame, not by leaving the menu
        // directly.
        Button("Enter Dungeon", t, ui.SureToGoToGame);
        Button("My Hero", t, ui.OpenCamp);
        Button("Back To Menu", t, ui.OpenBack);
        return upgrades;
    }

    // One stat of the upgrades grid
    static UpgradeStat StatButton(string name, Transform grid)
    {
        var button = Button(name, grid);
        var stat = button.gameObject.AddComponent<UpgradeStat>();
        // The stat data path is "GameData/Stats/" plus the button's name. For a name X, the asset
        // loaded is GameData/Stats/X, or null if none exists.
        stat.statData = Resources.Load<Stat>("GameData/Stats/" + name);
        stat.aura = Image(name + " Aura", button.transform, false);
        stat.frame = Image(name + " Frame", button.transform);
        stat.icon = Image(name + " Icon", button.transform);
        stat.front = Image(name + " Locked", button.transform).gameObject;
        stat.text = Text(name + " Level", button.transform);
        button.gameObject.AddComponent<OnClickAnimation>();
        return stat;
    }

    // A button whose first child is the price tag, and the tag's first child its text
    static Button PriceButton(string name, Transform parent)
    {
        var button = Button(name, parent);
        Text(name + " Price", Image(name + " Tag", button.transform).transform);
        return button;
    }

    static RewardStoreUI StoreReward(UIMenuManager ui)
    {
        Transform t = ui.cnvRewardStore.transform;
        var reward = ui.cnvRewardStore.AddComponent<RewardStoreUI>();
        reward.imgIcon = Image("Reward Icon", t);
        reward.txtTitle = Text("Reward Title", t);
        // Close Reward runs two listeners: RewardStoreUI.CloseInfo, then UIMenuManager.OpenStores.
        Button("Close Reward", t, reward.CloseInfo).onClick.AddListener(ui.OpenStores);
        return reward;
    }

    static void Store(UIMenuManager ui, RewardStoreUI reward)
    {
        Transform t = ui.cnvStore.transform;
        var store = ui.cnvStore.AddComponent<StoreUI>();
        store.rewardStore = reward;
        store.spritesItems = Many(StoreItems.Length, i => Blank<Sprite>(StoreItems[i]));
        store.elementsOnEntry = Many(StoreItems.Length, i =>
        {
            // Each lambda captures its own item, so the third button (i = 2) calls SelectItem(2).
            int item = i;
            return Button(StoreItems[i], t, () => store.SelectItem(item)).gameObject;
        });
        store.txtInfoRight = Text("Select An Item", t, "Tap an item to see it").gameObject;
        var data = Panel("Item Data", t, false);
        store.pnlItemData = data.gameObject;
        store.txtTitle = Text("Item Title", data.transform);
        store.txtAditional = Text("Item Kind", data.transform);
        store.imgIcon = Image("Item Icon", data.transform);
        store.txtPrice = Text("Item Price", data.transform);
        store.txtDescription = Text("Item Description", data.transform);
        // No click listener is added to Buy here.
        store.btBuy = Button("Buy", data.transform);
        store.goldParticles = Blank<ParticleSystem>(t, "Store Gold Particles");
        Button("My Hero", t, ui.OpenCamp);
        // Close Store calls OpenMain, while the store's other exits and the other screens' close
        // buttons use OpenBack.
        Button("Close Store", t, ui.OpenMain);
    }

    static void HeroSheet(GameObject canvas)
    {
        Transform t = canvas.transform;
        var hero = canvas.AddComponent<MyHeroUI>();
        // Resources.Load returns null if no RoyalTittleData asset exists at this path.
        hero.data = Resources.Load<RoyalTittleData>("GameData/RoyalTittleData");
        hero.animateEntry = true;
        hero.txtName = Text("Hero Title", t);
        hero.txtLevel = Text("Hero Level", t);
        hero.pnlData = Panel("Hero Data", t).gameObject;
        Transform labels = Ui("Hero Stat Names", hero.pnlData.transform).transform;
        hero.parentTextToFill = Ui("Hero Stat Values", hero.pnlData.transform);
        foreach (var stat in HeroStats)
        {
            // "Attack Damage" gives objects "Attack Damage Label" (text "ATTACK DAMAGE") and
            // "Attack Damage Value" (empty, filled later through parentTextToFill).
            Text(stat + " Label", labels, stat.ToUpper());
            Text(stat + " Value", hero.parentTextToFill.transform);
        }
        // Of the objects built here, only these two buttons carry the ObjectHiddenShare tag. The
        // Share button does not.
        Button("Edit Name", t, hero.OpenEditName).gameObject.tag = "ObjectHiddenShare";
        Button("Close Hero", t, hero.OpenBack).gameObject.tag = "ObjectHiddenShare";

        var button = Button("Share", t);
        button.gameObject.AddComponent<NativeShare>();
        // NativeShare and ShareButtonScript sit on the share button's own object. A click calls
        // ButtonShare, and the share card panel starts with the false flag.
        var share = button.gameObject.AddComponent<ShareButtonScript>();
        button.onClick.AddListener(share.ButtonShare);
        share.objectToShow = Panel("Share Card", t, false).gameObject;
        share.txtName = Text("Share Name", share.objectToShow.transform);
        share.txtLevel = Text("Share Level", share.objectToShow.transform);
        Text("Share Phrase", share.objectToShow.transform, "Can you beat my hero?");
    }

    // The hero-name screen: a name and Sir or Lady; Done keeps them (the tutorial's goes on with the intro)
    public static HeroNameUI HeroName(GameObject canvas, bool tutorial)
    {
        Transform t = canvas.transform;
        var heroName = canvas.AddComponent<HeroNameUI>();
        Text("Hero Name Title", t, "WHAT IS YOUR NAME?");
        // The input object gets an Image and an InputField. Engine.WhenTyped ties typing in that
        // field to OnValueChange.
        var input = Ui("Name Input", t);
        input.AddComponent<Image>();
        heroName.input = input.AddComponent<InputField>();
        Engine.WhenTyped(heroName.input, heroName.OnValueChange);
        // Sir and Lady call SetSirSelected(true) and SetSirSelected(false). imgSir and imgLady are
        // the Image components on those buttons' own objects.
        heroName.imgSir = Button("Sir", t, () => heroName.SetSirSelected(true)).GetComponent<Image>();
        heroName.imgLady = Button("Lady", t, () => heroName.SetSirSelected(false)).GetComponent<Image>();
        heroName.lightSir = Image("Sir Light", t).gameObject;
        heroName.lightLady = Image("Lady Light", t).gameObject;
        heroName.bntOther = Button("Switch Knight", t, heroName.ChangeSelected).gameObject;
        // The flag picks the Done handler once, when the screen is built. It is not checked on
        // each click.
        heroName.btDone = Button("Done", t, tutorial ? heroName.OnNameDoneTutorial : heroName.OnNameDone).gameObject;
        return heroName;
    }

    static void Modal(GameObject canvas, string yes, string no, string title, string details)
    {
        Transform t = canvas.transform;
        var modal = canvas.AddComponent<ModalWindowUI>();
        // The text names take the canvas's name, for example "Quit Window Title". Each button is
        // named after its label and gets an upper-cased child label, so Quit shows "QUIT".
        modal.txtTittle = Text(canvas.name + " Title", t, title);
        modal.txtDetails = Text(canvas.name + " Details", t, details);
        modal.btYes = Button(yes, t, modal.OpenYes);
        Text(yes + " Label", modal.btYes.transform, yes.ToUpper());
        modal.btNo = Button(no, t, modal.OpenNo);
        Text(no + " Label", modal.btNo.transform, no.ToUpper());
    }
}
