/*
 * Builds the game scene's interface under one InGameUI root and fills InGameUI's fields with the
 * canvases, bars and texts it uses. Build calls one builder per screen; each creates a canvas
 * under the root, adds that screen's script and assigns its fields. Labelled, Bar, Grouped,
 * UiPrefab and Area make the repeated pieces. Some builders also write into objects passed in: the
 * minimap gets its small and big map images, the inventory its second-spell tutorial, and each
 * Controls scheme its movement and action pads. Build's order matters: Hud must create txtsGold
 * before it is extended, and both the pause and info screens must exist before they are linked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;

// The game scene's canvases under InGameUI: the HUD (cnvGame, whose child 4 holds the touch controls of the chosen
// Controls scheme), the loading screen, the minimap, the pause screen and the level, power, save, revive, game over,
// run stats and victory screens.
public static class GameHud
{
    public static InGameUI Build(GameAssets assets, Camera mainCamera, CameraZoom zoom, MiniMapManager minimap,
        EnterDungeonAnim enterDungeon, GameObject bossRoom, InventoryManager inventory)
    {
        var root = Root("InGameUI");
        var ui = root.AddComponent<InGameUI>();
        root.AddComponent<RunSaveManager>();
        Transform t = root.transform;
        ui.spellColor = new Color(0.35f, 0.6f, 1f);
        ui.talentColor = new Color(0.95f, 0.75f, 0.3f);
        ui.col_NoMana = new Color(0.8f, 0.2f, 0.2f);
        ui.cameraInGame = mainCamera;
        ui.selectedControls = assets.controls;
        ui.fadeImage = SceneKit.Image("Fade", t, false).gameObject;
        // The UI camera is a separate root object with its own Camera, kept apart from the main
        // game camera.
        ui.cameraUI = Root("UI Camera", false, false);
        ui.cameraUI.AddComponent<Camera>();

        ui.cnvLoading = Loading(t, enterDungeon, mainCamera, bossRoom);
        ui.cnvGame = Hud(ui, assets, inventory);
        ui.cnvMinimap = Ui("Minimap Screen", t, false);
        // The small minimap is a button on its own canvas that opens the pause map.
        minimap.littleMiniMap = Button("Minimap", ui.cnvMinimap.transform, ui.OpenPauseMap).gameObject;
        ui.cnvLevelProgress = LevelProgress(t);
        ui.cnvPause = Pause(ui, minimap);
        ui.cnvInfoPower = InfoPower(t);
        // Passing true lets the search also find the spell and talent lists when their panels are
        // inactive. Both lists share the one InfoPowerUI built just above.
        ui.cnvPause.GetComponentInChildren<SpellsUI>(true).infoUI = ui.cnvInfoPower.GetComponent<InfoPowerUI>();
        ui.cnvPause.GetComponentInChildren<TalentsUI>(true).infoUI = ui.cnvInfoPower.GetComponent<InfoPowerUI>();
        ui.cnvEndLevel = EndLevel(ui);
        ui.cnvSelectPower = SelectPower(ui);
        ui.cnvRewardPower = RewardPower(ui);
        ui.cnvSaveGame = SaveGame(ui, root.GetComponent<RunSaveManager>());
        ui.cnvRevivir = Revive(t, zoom);
        ui.cnvEndGame = EndGame(t);
        ui.cnvRunStats = RunStats(ui);
        ui.cnvVictory = Victory(t);
        ui.cnvcnvGenericWindow = Modal(t);
        // txtsGold becomes two texts: the HUD's gold at index 0, set by Hud, and the select-power
        // screen's gold at index 1. Reading index 0 here fails unless Hud has already run.
        ui.txtsGold = new[] { ui.txtsGold[0], ui.cnvSelectPower.GetComponent<SelectPowerUI>().txtGold };
        return ui;
    }

    /// <summary>
    /// The label is a child of the button, so it moves and hides with it.
    /// </summary>
    static Button Labelled(string name, Transform parent, UnityEngine.Events.UnityAction onClick, string label, bool active = true)
    {
        var button = Button(name, parent, onClick, active);
        Text(name + " Label", button.transform, label);
        return button;
    }

    /// <summary>
    /// Grouped returns the same object it gets, so a creation call can be wrapped inline.
    /// </summary>
    static GameObject Grouped(GameObject go)
    {
        go.AddComponent<CanvasGroup>();
        return go;
    }

    // A slider with its background (child 0) and fill area (child 1) holding the fill, as InGameUI.NoEnoughMana reads it
    static Slider Bar(string name, Transform parent)
    {
        // The background is made before the fill area, which fixes the child order that the
        // comment above describes.
        var slider = Ui<Slider>(name, parent);
        slider.value = 1;
        SceneKit.Image(name + " Background", slider.transform);
        SceneKit.Image(name + " Fill", Ui(name + " Fill Area", slider.transform).transform);
        return slider;
    }

    // A tutorial of tips on that canvas, one a tap: each tip's section holds its text box (child 0), its block beside it
    public static TutorialManager Tips(GameObject canvas, string tip, TutorialType type, string key, int count)
    {
        Transform t = canvas.transform;
        var tutorial = canvas.AddComponent<TutorialManager>();
        tutorial.type = type;
        // The fade group goes on the canvas itself, so one group covers every section.
        tutorial.fadeGroup = canvas.AddComponent<CanvasGroup>();
        tutorial.timeUntilCanClick = 0.5f;
        // For count 6 and key "tutorial_ingame_", the text keys run from tutorial_ingame_0 to
        // tutorial_ingame_5, while the object names run from Tip 1 to Tip 6 because they use i +
        // 1.
        tutorial.sections = Many(count, i =>
        {
            string n = tip + (i + 1);
            var section = new TutorialSection { textKey = key + i, containerSize = new Vector2(800, 200) };
            section.tutorialSection = Ui(n, t, false);
            // The block and the section are siblings under the canvas; only the text box and its
            // text live inside the section.
            section.block = SceneKit.Image(n + " Block", t, false).gameObject;
            section.textContainerRectTransform = Ui(n + " Box", section.tutorialSection.transform).GetComponent<RectTransform>();
            section.textObject = Text(n + " Text", section.textContainerRectTransform);
            return section;
        });
        return tutorial;
    }

    static TutorialManager Tutorial(string name, Transform parent, TutorialType type, string key, int count)
    {
        // The tips are named "<name> Tip 1" and so on, because Tips appends the number to the
        // given prefix.
        var tutorial = Tips(Ui(name, parent, false), name + " Tip ", type, key, count);
        // The NEXT button goes on the tutorial's own object and calls OnClickNext, moving on one
        // tip per press.
        Labelled(name + " Next", tutorial.transform, tutorial.OnClickNext, "NEXT");
        return tutorial;
    }

    // ---- loading ----

    static GameObject Loading(Transform parent, EnterDungeonAnim enterDungeon, Camera mainCamera, GameObject bossRoom)
    {
        var canvas = Ui("Loading Screen", parent);
        var loading = canvas.AddComponent<LoadingMap>();
        loading.maxNumAdvice = 57;
        loading.txtAdvice = Text("Advice Text", canvas.transform);
        // The advice text gets a LocalizedTextMeshProUGUI alongside its text component.
        loading.txtAdvice.gameObject.AddComponent<LocalizedTextMeshProUGUI>();
        loading.knightImage = SceneKit.Image("Loading Knight", canvas.transform);
        loading.fadeImage = SceneKit.Image("Loading Fade", canvas.transform);
        loading.fadeImage.color = Color.black;
        loading.roomEnterAnim = enterDungeon;
        // LoadingMap receives the boss room built by BossRoom.Build as its roomBossPrefab.
        loading.roomBossPrefab = bossRoom;
        loading.mainCamera = mainCamera;
        return canvas;
    }

    // ---- HUD ----

    static GameObject Hud(InGameUI ui, GameAssets assets, InventoryManager inventory)
    {
        var hud = Ui("Game Screen", ui.transform, false);
        Transform t = hud.transform;

        // Stats, Gold, Buttons and Spell are created in that order as children 0 to 3, so Controls
        // lands at child 4. Adding a panel before Controls shifts that index.
        var stats = Ui("Stats Panel", t);
        ui.healthBar = Bar("Life Bar", stats.transform);
        ui.healthText = Text("Life Text", stats.transform);
        ui.manaBar = Bar("Mana Bar", stats.transform);
        ui.manaText = Text("Mana Text", stats.transform);

        var gold = Ui("Gold Panel", t);
        // The array holds only the HUD text here; Build extends it with a second entry afterwards.
        ui.txtsGold = new[] { Text("Gold Text", gold.transform) };

        var buttons = Ui("Buttons Panel", t);
        Labelled("Pause", buttons.transform, ui.OpenPause, "II");

        var spell = Ui("Spell Panel", t);
        // The cost text is nested in its own "Spell Cost" child, made before the icon.
        ui.btSpellEquiped = Button("Equipped Spell", spell.transform, ui.OpenPanelShortculSpells).gameObject;
        Text("Spell Cost Text", Ui("Spell Cost", ui.btSpellEquiped.transform).transform);
        SceneKit.Image("Spell Icon", ui.btSpellEquiped.transform);
        ui.pnlShortcutSpell = SpellShortcuts(spell.transform);

        // child 4: the touch controls, copied here from the chosen scheme by InGameUI.Start
        var controls = Ui("Controls", t);
        var fade = controls.AddComponent<ActivateControlsWithTime>();
        fade.duration = 2;
        // The in-game tutorial has 6 tips. It is created under the HUD after Controls, so Controls
        // keeps index 4.
        fade.gameTutorial = Tutorial("Game Tutorial", t, TutorialType.InGame, "tutorial_ingame_", 6).gameObject;
        // The pads are written into assets.controls, the same object Build stores in
        // ui.selectedControls.
        SetSchemes(assets.controls);

        MissionPopup(t);
        // The second-spell tutorial has 3 tips. It is built here, but the inventory receives it,
        // not InGameUI.
        inventory.secondSpellTutorial = Tutorial("Second Spell Tutorial", t, TutorialType.SecondSpell, "tutorial_second_", 3).gameObject;
        return hud;
    }

    static GameObject SpellShortcuts(Transform parent)
    {
        var panel = Ui<SpellShortcutManagerUI>("Spell Shortcuts", parent);
        // Shortcut cells are 160 x 160 with at most 4 columns; "Row0" is the first row's
        // container.
        panel.tamCellX = 160;
        panel.tamCellY = 160;
        panel.maxNumColums = 4;
        Ui("Row0", panel.transform);
        // The shortcut button prefab's children are its frame (0), icon (1) and cost text (2).
        var button = UiPrefab("Shortcut Button", true);
        SceneKit.Image("Shortcut Frame", button.transform);
        SceneKit.Image("Shortcut Icon", button.transform);
        Text("Shortcut Cost", button.transform);
        panel.prefabButton = button;
        return panel.gameObject;
    }

    static void MissionPopup(Transform parent)
    {
        var popup = Ui<MissionPopup>("Mission Popup", parent);
        popup.back = SceneKit.Image("Mission Popup Back", popup.transform);
        popup.backCompleted = Blank<Sprite>("Mission Done");
        popup.backIncompleted = Blank<Sprite>("Mission Open");
        popup.image = SceneKit.Image("Mission Popup Image", popup.transform);
        popup.descriptions = Text("Mission Popup Description", popup.transform);
        popup.sliders = Ui<Slider>("Mission Popup Progress", popup.transform);
        popup.backgroundSlider = SceneKit.Image("Mission Popup Progress Bar", popup.sliders.transform);
        // A grey bar background marks a mission still open; a green one marks a completed mission.
        popup.incompleteBackgroundSlider = new Color(0.3f, 0.3f, 0.3f);
        popup.completeBackgroundSlider = new Color(0.35f, 0.92f, 0.38f);
        popup.textSlider = Text("Mission Popup Count", popup.transform);
    }

    // The touch controls of each scheme: Buttons (0) has left and right buttons and a drop button on the right;
    // Pads (1) has a pad with left, right and down, and attack, spell and jump on the right
    static void SetSchemes(Controls controls)
    {
        foreach (Control control in controls.controls)
        {
            // Only ID 1 is treated as Pads; every other ID gets the Buttons layout. For ID 0 this
            // calls MovementPad("Movement Buttons", false) and ActionPad("Action Buttons", true).
            // The down input thus sits on the movement pad for Pads and on the action pad for
            // Buttons.
            bool pads = control.ID == 1;
            // Each scheme gets pads freshly made by Engine.Prefab, so no two schemes share a pad
            // object.
            control.movementControls = MovementPad(pads ? "Movement Pad" : "Movement Buttons", pads);
            control.actionControls = ActionPad(pads ? "Action Pad" : "Action Buttons", !pads);
        }
    }

    // A pad anchored bottom-left (pivot 0,0), 600 x 300
    static MovementControl MovementPad(string name, bool withDown)
    {
        var pad = Engine.Prefab(name);
        var rect = pad.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(600, 300);
        rect.pivot = Vector2.zero;
        var movement = pad.AddComponent<MovementControl>();
        // Each image sits at the centre of its area: left (150, 200) is the middle of 0..300 x
        // 100..300, and down (300, 50) is the middle of 0..600 x 0..100.
        movement.imgLeft = PadImage("PadLeft", pad.transform, 150, 200, "<");
        movement.imgRight = PadImage("PadRight", pad.transform, 450, 200, ">");
        // Without a down button, no areas are made and usePolygonColliders is left as the
        // component starts.
        if (withDown)
        {
            movement.imgDown = PadImage("PadDown", pad.transform, 300, 50, "v");
            movement.usePolygonColliders = true;
            // The three areas tile the 600 x 300 pad without overlap: left and right split the
            // upper 200 at x = 300, and down takes the bottom 100 across the full width.
            movement.colliders_Left = Area("Left Area", pad.transform, 0, 100, 300, 300);
            movement.colliders_Right = Area("Right Area", pad.transform, 300, 100, 600, 300);
            movement.colliders_Down = Area("Down Area", pad.transform, 0, 0, 600, 100);
        }
        return movement;
    }

    // A pad anchored bottom-right (pivot 1,0), 600 x 400: attack and drop on the left half, spell and jump on the right
    static ActionControl ActionPad(string name, bool withDown)
    {
        var pad = Engine.Prefab(name);
        var rect = pad.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(600, 400);
        // With the pivot on the right edge, every x on this pad is negative: -600 is the left edge
        // and 0 the right.
        rect.pivot = new Vector2(1, 0);
        var action = pad.AddComponent<ActionControl>();
        action.alphaNormal = 1;
        action.alphaFaded = 0.23f;
        // The attack button is centred in its area. With down, the area spans y 150..400, so y =
        // 275; without down it spans 0..400, so y = 200.
        action.imgLeft = ActionButton("ActionAttack", pad.transform, -450, withDown ? 275 : 200, "ATTACK");
        action.imgRight = ActionButton("ActionSpell", pad.transform, -150, 300, "SPELL", true);
        action.imgUp = ActionButton("ActionJump", pad.transform, -150, 100, "JUMP");
        // In both layouts the areas tile the 600 x 400 pad. Jump takes -300..0 x 0..200 and spell
        // -300..0 x 200..400. Attack takes the left half, either whole or above a 150-high down
        // area.
        action.colliders_Left = Area("Attack Area", pad.transform, -600, withDown ? 150 : 0, -300, 400);
        action.colliders_Right = Area("Spell Area", pad.transform, -300, 200, 0, 400);
        action.colliders_Up = Area("Jump Area", pad.transform, -300, 0, 0, 200);
        if (withDown)
        {
            action.imgDown = ActionButton("ActionDown", pad.transform, -450, 75, "DOWN");
            action.colliders_Down = Area("Down Area", pad.transform, -600, 0, -300, 150);
        }
        return action;
    }

    static Image PadImage(string name, Transform pad, float x, float y, string label, bool cooldown = false)
    {
        var image = SceneKit.Image(name, pad);
        image.transform.localPosition = new Vector3(x, y, 0);
        // the spell button's child 0 shows its cooldown (ActionControl.StartCoolDownMagic)
        if (cooldown)
            SceneKit.Image("Spell Cooldown", image.transform, false).fillAmount = 0;
        Text(name + " Label", image.transform, label);
        return image;
    }

    static CanvasGroup ActionButton(string name, Transform pad, float x, float y, string label, bool cooldown = false)
    {
        // ActionControl stores each action button as a CanvasGroup so it can use the alphaNormal
        // and alphaFaded values set above.
        return PadImage(name, pad, x, y, label, cooldown).gameObject.AddComponent<CanvasGroup>();
    }

    // The polygon of a button: four corner points, children of the area
    static Transform Area(string name, Transform pad, float minX, float minY, float maxX, float maxY)
    {
        var area = Ui(name, pad).transform;
        // The corners run counter-clockwise from bottom-left. For the movement pad's "Down Area"
        // they are (0, 0), (600, 0), (600, 100) and (0, 100), named "Down Area 0" to "Down Area
        // 3".
        float[,] corners = { { minX, minY }, { maxX, minY }, { maxX, maxY }, { minX, maxY } };
        for (int i = 0; i < 4; i++)
            Ui(name + " " + i, area).transform.localPosition = new Vector3(corners[i, 0], corners[i, 1], 0);
        return area;
    }

    // ---- level progress, pause, info ----

    static GameObject LevelProgress(Transform parent)
    {
        var canvas = Ui("Level Progress Screen", parent, false);
        var progress = canvas.AddComponent<LevelProgressUI>();
        progress.content = Ui("Level Progress", canvas.transform);
        progress.txtLevel = Text("Level Text", progress.content.transform);
        progress.imgPlayer = SceneKit.Image("Level Progress Hero", progress.content.transform).gameObject;
        return canvas;
    }

    static Image Tab(string name, Transform parent, UnityEngine.Events.UnityAction onClick, string label)
    {
        // PauseUI receives each tab as its Image, next to the selected and unselected tab sprites.
        var button = Labelled(name, parent, onClick, label);
        return button.GetComponent<Image>();
    }

    static GameObject Pause(InGameUI ui, MiniMapManager minimap)
    {
        var canvas = Ui("Pause Screen", ui.transform, false);
        var pause = canvas.AddComponent<PauseUI>();
        pause.spriteSelected = Blank<Sprite>("Tab Selected");
        pause.spriteUnselected = Blank<Sprite>("Tab Unselected");
        pause.entryTime = 0.2f;
        pause.entryEaseType = LeanTweenType.easeOutBack;
        pause.pnlPausa = Grouped(Ui("Pause Panel", canvas.transform));
        Transform p = pause.pnlPausa.transform;
        // the tabs beside the panel: PauseUI.OnEnable colours their labels while the panel is still closed
        pause.btSpells = Tab("Spells Tab", canvas.transform, () => pause.OpenSpells(), "SPELLS");
        pause.btStats = Tab("Stats Tab", canvas.transform, () => pause.OpenStats(), "STATS");
        pause.btTalents = Tab("Talents Tab", canvas.transform, () => pause.OpenTalents(), "TALENTS");
        pause.btMap = Tab("Map Tab", canvas.transform, () => pause.OpenMap(), "MAP");
        Labelled("Resume", p, ui.ClosePause, "RESUME");
        Labelled("Quit Run", p, ui.SureToGoMenu, "QUIT");

        // All four tab panels go under pnlPausa, in the order spells, stats, talents, map.
        pause.panelSpells = Spells(p, pause);
        pause.panelStats = Ui("Pause Stats Panel", p, false);
        // The stats panel holds a mission list built by MainMenuScene.MissionList with the name
        // prefix "Pause ".
        MainMenuScene.MissionList(Ui("Pause Missions", pause.panelStats.transform), "Pause ");
        pause.panelTalents = Talents(p, pause);
        pause.panelMap = Ui("Map Panel", p, false);
        // The minimap gets the big map image from inside the map panel.
        minimap.bigMiniMap = SceneKit.Image("Big Minimap", pause.panelMap.transform).gameObject;
        return canvas;
    }

    static GameObject Spells(Transform parent, PauseUI pause)
    {
        var panel = Ui("Spells Panel", parent, false);
        Transform t = panel.transform;
        var spells = panel.AddComponent<SpellsUI>();
        spells.pauseUI = pause;
        spells.txtInfo = Text("No Spells Text", t, "").gameObject;
        // The scroll and its grid come from Grid; pnlScroll and pnlGrid are the scroll's object
        // and its content.
        spells.dynamicScroll = Grid("Spells", t);
        spells.pnlScroll = spells.dynamicScroll.gameObject;
        spells.pnlGrid = spells.dynamicScroll.content;
        // The fireball button is placed in the grid itself, not made from prefabButtonSpell. Its
        // name text is localized with the key power_fireball_name.
        spells.btFireball = Button("Fireball Spell", spells.pnlGrid);
        SceneKit.Image("Fireball Spell Icon", spells.btFireball.transform);
        Text("Fireball Spell Name", spells.btFireball.transform).gameObject.AddComponent<LocalizedTextMeshProUGUI>().key = "power_fireball_name";
        spells.prefabButtonSpell = PowerButton("Spell Button");
        // The selected-spell frame is a child of the scroll, not of the grid.
        spells.pnlSelected = Ui("Selected Spell Frame", spells.pnlScroll.transform).transform;
        spells.pnlRight = Ui("Spell Details", t);
        spells.txtNamePnlRight = Text("Spell Name", spells.pnlRight.transform);
        spells.imgIconPnlRight = SceneKit.Image("Spell Detail Icon", spells.pnlRight.transform);
        spells.btInfo = Labelled("Spell Info", spells.pnlRight.transform, null, "INFO");
        spells.btChange = Labelled("Change Spell", spells.pnlRight.transform, spells.ChangeSpell, "CHANGE").gameObject;
        spells.pnlChangeSpell = Text("Choose Spell Text", t, "", false).gameObject;
        spells.btCancel = Labelled("Cancel Change", t, spells.EndChangeSpell, "CANCEL", false).gameObject;
        spells.backgroundLeft = SceneKit.Image("Spells Background", t).gameObject;
        return panel;
    }

    // The scroll of a power list and its grid, four buttons (294 x 355, as SpellsUI.EquipSpell places its frame) a row
    static DynamicScrollFitter Grid(string name, Transform panel)
    {
        // Only the column count and cell height are set on the fitter; the grid's RectTransform
        // becomes its content.
        var fitter = Ui<DynamicScrollFitter>(name + " Scroll", panel);
        fitter.content = Ui(name + " Grid", fitter.transform).GetComponent<RectTransform>();
        fitter.columns = 4;
        fitter.cellHeight = 355;
        return fitter;
    }

    // A button of a power list: icon (child 0) and name (child 1)
    static GameObject PowerButton(string name)
    {
        var button = UiPrefab(name, true);
        SceneKit.Image(name + " Icon", button.transform);
        Text(name + " Name", button.transform);
        return button;
    }

    static GameObject Talents(Transform parent, PauseUI pause)
    {
        var panel = Ui("Talents Panel", parent, false);
        Transform t = panel.transform;
        var talents = panel.AddComponent<TalentsUI>();
        talents.pauseUI = pause;
        // Unlike the spells panel, the talents panel's info text starts with a fixed message.
        talents.txtInfo = Text("No Talents Text", t, "No talents yet").gameObject;
        talents.dynamicScroll = Grid("Talents", t);
        talents.pnlScroll = talents.dynamicScroll.gameObject;
        talents.pnlGrid = talents.dynamicScroll.content;
        talents.prefabButtonTalent = PowerButton("Talent Button");
        return panel;
    }

    static GameObject InfoPower(Transform parent)
    {
        var canvas = Ui("Info Power Screen", parent, false);
        Transform t = canvas.transform;
        var info = canvas.AddComponent<InfoPowerUI>();
        info.imgIcon = SceneKit.Image("Power Icon", t);
        info.txtTitle = Text("Power Title", t);
        info.txtType = Text("Power Type", t);
        info.txtDescription = Text("Power Description", t);
        info.btEquip = Labelled("Equip", t, null, "EQUIP");
        // Back and Nice both call CloseInfo.
        info.btBack = Labelled("Back", t, info.CloseInfo, "BACK").gameObject;
        info.btNice = Labelled("Nice", t, info.CloseInfo, "NICE").gameObject;
        return canvas;
    }

    // ---- end of a level: summary, powers, reward, save ----

    static GameObject EndLevel(InGameUI ui)
    {
        // The summary canvas gets a CanvasGroup through Grouped.
        var canvas = Grouped(Ui("Level Summary Screen", ui.transform, false));
        Transform t = canvas.transform;
        var end = canvas.AddComponent<EndLevelUI>();
        end.medalParticles = Blank<ParticleSystem>(t, "Medal Particles");
        end.txtLevel = Text("Summary Level", t);
        end.txtTimeValue = Text("Summary Time", t);
        end.txtEnemiesValue = Text("Summary Enemies", t);
        end.txtRoomsValue = Text("Summary Rooms", t);
        end.txtChestsValue = Text("Summary Chests", t);
        end.txtDestrucValue = Text("Summary Objects", t);
        end.txtGold = Text("Summary Gold", t);
        end.powersContent = Ui("Summary Powers", t).transform;
        end.imgPowerPrefab = UiPrefab("Power Icon", false);
        end.noMedalSprite = Blank<Sprite>("medal_none");
        // Each stat (time, enemies, rooms, chests, objects) gets three medal sprites plus a back
        // image and a medal image.
        end.timeMedalSprites = Medals("time");
        end.enemiesMedalSprites = Medals("enemies");
        end.roomsMedalSprites = Medals("rooms");
        end.chestsMedalSprites = Medals("chests");
        end.destrucMedalSprites = Medals("objects");
        end.imgMedalTimeBack = SceneKit.Image("Time Medal Back", t);
        end.imgMedalTime = SceneKit.Image("Time Medal", t);
        end.imgMedalEnemiesBack = SceneKit.Image("Enemies Medal Back", t);
        end.imgMedalEnemies = SceneKit.Image("Enemies Medal", t);
        end.imgMedalRoomsBack = SceneKit.Image("Rooms Medal Back", t);
        end.imgMedalRooms = SceneKit.Image("Rooms Medal", t);
        end.imgMedalChestsBack = SceneKit.Image("Chests Medal Back", t);
        end.imgMedalChests = SceneKit.Image("Chests Medal", t);
        end.imgMedalDestrucBack = SceneKit.Image("Objects Medal Back", t);
        end.imgMedalDestruc = SceneKit.Image("Objects Medal", t);
        end.imgLvlMedal = SceneKit.Image("Level Medal", t).gameObject;
        end.imgLvlMedalMask = Ui("Level Medal Progress", t);
        // The level medal's fill and count are children of imgLvlMedalMask.
        SceneKit.Image("Level Medal Fill", end.imgLvlMedalMask.transform);
        Text("Level Medal Count", end.imgLvlMedalMask.transform);
        // Continue calls ui.OpenSelectPower, so the summary leads into the power choice.
        Labelled("Continue", t, ui.OpenSelectPower, "CONTINUE");
        return canvas;
    }

    static Sprite[] Medals(string kind)
    {
        string[] metals = { "bronze", "silver", "gold" };
        // The sprites are ordered bronze, silver, gold. For example, Medals("time") gives
        // medal_time_bronze, medal_time_silver and medal_time_gold at indices 0 to 2.
        return Many(3, i => Blank<Sprite>("medal_" + kind + "_" + metals[i]));
    }

    // A UI prefab with its Image (and a Button)
    static GameObject UiPrefab(string name, bool button)
    {
        var go = Engine.Prefab(name);
        go.AddComponent<RectTransform>();
        // Every UI prefab gets an Image with a blank sprite; only those built with button true
        // also get a Button.
        go.AddComponent<Image>().sprite = Blank<Sprite>();
        if (button)
            go.AddComponent<Button>();
        return go;
    }

    static GameObject SelectPower(InGameUI ui)
    {
        var canvas = Ui("Select Power Screen", ui.transform, false);
        Transform t = canvas.transform;
        var select = canvas.AddComponent<SelectPowerUI>();
        select.btPower = Many(3, i =>
        {
            // Because i is the lambda's own parameter, each button captures its own index. "Power
            // 1" calls SelectPower(0), "Power 3" calls SelectPower(2).
            var button = Button("Power " + (i + 1), t, () => select.SelectPower(i)).gameObject;
            button.AddComponent<CanvasGroup>();
            SceneKit.Image("Power " + (i + 1) + " Icon", button.transform);
            Text("Power " + (i + 1) + " Name", button.transform);
            Text("Power " + (i + 1) + " Kind", button.transform);
            return button;
        });
        // Several elements get their own CanvasGroup through Grouped; the fields keep their
        // RectTransforms or texts.
        select.txtSelectPower = Grouped(Text("Select Power Text", t, "CHOOSE A POWER").gameObject).GetComponent<RectTransform>();
        select.pnlPowerData = Grouped(Ui("Power Data", t)).GetComponent<RectTransform>();
        Transform data = select.pnlPowerData;
        select.txtDescription = Text("Power Data Description", data);
        Grouped(select.txtDescription.gameObject);
        select.txtValues = Text("Power Data Values", data);
        Grouped(select.txtValues.gameObject);
        // The buy button calls BuyPower with true, and the price text sits inside it.
        select.btBuy = Button("Buy Power", data, () => select.BuyPower(true));
        SceneKit.Image("Buy Power Back", select.btBuy.transform);
        select.txtPrice = Text("Power Price", select.btBuy.transform);
        select.btVideo = Labelled("Watch Video", data, select.WatchAddForPower, "FREE WITH A VIDEO").gameObject;
        select.btAcquire = Labelled("Acquire Power", data, select.AcquirePower, "ACQUIRE").gameObject;
        select.txtGold = Text("Select Power Gold", t);
        Grouped(select.txtGold.gameObject);
        select.btCancel = Grouped(Labelled("Skip Power", t, select.CancelAndStartNewLvl, "SKIP").gameObject).GetComponent<RectTransform>();
        select.spellParticles = Blank<ParticleSystem>(t, "Spell Particles");
        select.talentParticles = Blank<ParticleSystem>(t, "Talent Particles");
        select.specialSpellParticles = Blank<ParticleSystem>(t, "Special Spell Particles");
        select.specialTalentParticles = Blank<ParticleSystem>(t, "Special Talent Particles");
        // Green marks a higher value, red a lower one and yellow a new one.
        select.colorMoreValue = new Color32(80, 220, 90, 255);
        select.colorLessValue = new Color32(220, 70, 60, 255);
        select.colorNewValue = new Color32(240, 210, 90, 255);
        select.elementsEaseType = LeanTweenType.easeOutBack;
        select.selectIconEaseType = LeanTweenType.easeOutBack;
        select.smashEaseType = LeanTweenType.easeOutBack;
        // The select-power tutorial has 3 tips and sits on this screen's canvas.
        select.tutorialCanvas = Tutorial("Select Power Tutorial", t, TutorialType.SelectPower, "tutorial_selectpower_", 3).gameObject;
        return canvas;
    }

    static GameObject RewardPower(InGameUI ui)
    {
        var canvas = Ui("Reward Power Screen", ui.transform, false);
        Transform t = canvas.transform;
        var reward = canvas.AddComponent<RewardPowerUI>();
        reward.mainImage = SceneKit.Image("Reward Power Icon", t).gameObject;
        reward.txtTitulo = Text("Reward Power Name", t);
        reward.txtDetalles = Text("Reward Power Kind", t);
        Labelled("Get It", t, ui.CloseReward, "GET IT");
        return canvas;
    }

    static GameObject SaveGame(InGameUI ui, RunSaveManager runSave)
    {
        var canvas = Ui("Save Game Screen", ui.transform, false);
        var save = canvas.AddComponent<SaveGameUI>();
        save.pnlMain = Grouped(Ui("Save Game Panel", canvas.transform));
        Labelled("Next Level", save.pnlMain.transform, ui.CloseSaveGame, "NEXT LEVEL");
        // SAVE AND QUIT calls the RunSaveManager that Build put on the root object.
        Labelled("Save And Quit", save.pnlMain.transform, runSave.SaveAndQuit, "SAVE AND QUIT");
        return canvas;
    }

    // ---- death, game over, run stats, victory ----

    static GameObject Revive(Transform parent, CameraZoom zoom)
    {
        var canvas = Ui("Revive Screen", parent, false);
        var revive = canvas.AddComponent<RevivirUI>();
        // The fade and the panel are siblings under the canvas, so the fade does not hide the
        // panel.
        revive.fadeImage = Fade("Revive Fade", canvas.transform);
        var panel = Ui("Revive Panel", canvas.transform, false);
        Text("Revive Text", panel.transform, "REVIVE?");
        revive.buttonOk = Labelled("Revive", panel.transform, revive.WatchAddForRevive, "WATCH A VIDEO").gameObject;
        revive.buttonCancel = Labelled("Give Up", panel.transform, revive.Dismiss, "GIVE UP").gameObject;
        revive.cameraZoom = zoom;
        return canvas;
    }

    // A clear image over the screen that the script darkens
    static RectTransform Fade(string name, Transform parent)
    {
        var fade = SceneKit.Image(name, parent);
        fade.color = new Color(0, 0, 0, 0);
        return fade.rectTransform;
    }

    static GameObject EndGame(Transform parent)
    {
        var canvas = Ui("Game Over Screen", parent, false);
        var end = canvas.AddComponent<EndGameUI>();
        end.fadeImage = Fade("Game Over Fade", canvas.transform);
        end.mainTittle = Text("Game Over Title", canvas.transform, "GAME OVER").gameObject;
        end.mainImage = SceneKit.Image("Game Over Image", canvas.transform).gameObject;
        end.timeToWait = 3;
        return canvas;
    }

    static GameObject RunStats(InGameUI ui)
    {
        var canvas = Grouped(Ui("Run Stats Screen", ui.transform, false));
        Transform t = canvas.transform;
        var stats = canvas.AddComponent<RunStatsUI>();
        stats.medalParticles = Blank<ParticleSystem>(t, "Run Medal Particles");
        // These five texts are Ui<Text> components, not made through the Text helper, and are
        // named "Plus Score 1" to "Plus Score 5".
        stats.txtPlusScore = Many(5, i => Ui<Text>("Plus Score " + (i + 1), t, false));
        stats.txtTimeValue = Text("Run Time", t);
        stats.txtEnemiesValue = Text("Run Enemies", t);
        stats.txtFinalScoreValue = Text("Run Score", t);
        stats.txtGold = Text("Run Gold", t);
        stats.powersContent = Ui("Run Powers", t).transform;
        stats.imgPowerPrefab = UiPrefab("Power Icon", false);
        // Both sprite arrays follow the order none, medal, dead; for example, index 2 gives
        // level_dead and level_dead_scaled.
        string[] medals = { "none", "medal", "dead" };
        stats.normalMedalSprites = Many(3, i => Blank<Sprite>("level_" + medals[i]));
        stats.scaledMedalSprites = Many(3, i => Blank<Sprite>("level_" + medals[i] + "_scaled"));
        // There are ten level medal images, named "Level 1 Medal" to "Level 10 Medal".
        stats.imgsLevelMedal = Many(10, i => SceneKit.Image("Level " + (i + 1) + " Medal", t));
        Labelled("Main Menu", t, ui.OpenMenu, "MENU");
        return canvas;
    }

    static GameObject Victory(Transform parent)
    {
        var canvas = Ui("Victory Screen", parent, false);
        var victory = canvas.AddComponent<VictoryUI>();
        Text("Victory Title", canvas.transform, "VICTORY");
        victory.txtGold = Text("Victory Gold", canvas.transform);
        victory.txtGems = Text("Victory Gems", canvas.transform);
        return canvas;
    }

    static GameObject Modal(Transform parent)
    {
        // This quit-run window is what InGameUI stores as cnvcnvGenericWindow; its YES and NO
        // buttons call the modal's own OpenYes and OpenNo.
        var canvas = Ui("Quit Run Window", parent, false);
        Transform t = canvas.transform;
        var modal = canvas.AddComponent<ModalWindowUI>();
        modal.txtTittle = Text("Quit Run Title", t, "LEAVE THE RUN?");
        modal.txtDetails = Text("Quit Run Details", t, "The gold of this run is lost.");
        modal.btYes = Labelled("Leave Run", t, modal.OpenYes, "YES");
        modal.btNo = Labelled("Stay In Run", t, modal.OpenNo, "NO");
        return canvas;
    }
}
