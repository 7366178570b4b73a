using UnityEngine;
using UnityStandIn;
using static GamePrefabs;
using static SceneKit;

// The 02_Game scene: the run's managers and pools, the hero, the cameras, the walk-in, the map generator with its
// room prefabs and the minimap, and the canvases (GameHud). Objects are made in the order their scripts must start:
// the hero before GamePlayManager (whose Start takes the entry fee from the hero's stats and starts the level).
public static class GameScene
{
    // Where the hero appears in the first room (GamePlayManager.LevelCompleted puts it back there)
    static readonly Vector3 HeroStart = new Vector3(118, 176, 0);

    public static void Build()
    {
        // the managers that live through scenes (GameManager, SaveManager, audio, missions...) and the Stat assets,
        // started by the menu's upgrade buttons, come from 01_MainMenu: the game reaches this scene from there
        Root<RoomStatistics>("RoomStatistics");

        var assets = new GameAssets();
        var prefabs = new GamePrefabs(assets);
        var rooms = new RoomPrefabs(prefabs);
        var bossRoom = BossRoom.Build(prefabs);
        SpellPrefabs(prefabs);

        var camera = MainCamera();
        var player = Hero(assets, camera);
        var minimap = Minimap(new Vector3(126, 180, -10), true);
        Generator(rooms);
        Pools(prefabs, player);

        var enterDungeon = EnterDungeon(assets, camera);
        var ui = GameHud.Build(assets, camera.GetComponent<Camera>(), camera.GetComponent<CameraZoom>(), minimap,
            enterDungeon, bossRoom, player.GetComponent<InventoryManager>());
        enterDungeon.cnvMiniMap = ui.cnvMinimap;

        var gamePlay = Root<GamePlayManager>("GamePlayManager");
        gamePlay.goldForKillBoss = 10000;
        gamePlay.gemsForKillBoss = 80;
        ActivateRoots();
    }

    // The fireball spells' projectile
    public static void SpellPrefabs(GamePrefabs prefabs)
    {
        foreach (Power power in Resources.LoadAll<Power>("GameData/Powers"))
        {
            if (power is Spell_FireBall fireball)
                fireball.objectPrefab = prefabs.playerFireBall;
            else if (power is Spell_FireBallArc arc)
                arc.objectPrefab = prefabs.playerFireBall;
        }
    }

    public static GameObject MainCamera()
    {
        var go = Root("Main Camera", false);
        go.tag = "MainCamera";
        go.transform.position = new Vector3(105, 177, -10);
        var camera = go.AddComponent<Camera>();
        camera.orthographicSize = 6;
        camera.backgroundColor = new Color32(23, 26, 31, 255);
        go.AddComponent<AudioListener>();
        Sprite(Child(go, "Camera Fade Edges", new Vector3(0, 0, 10)));

        var controller = go.AddComponent<CameraController>();
        controller.margenEdges = 0.25f;
        controller.spaceForControls = 1.5f;
        // the room's borders and the dark rectangles beyond them, placed by CameraController.SetEdgeSprites
        var edges = Root("Room Edges", false);
        controller.edges = edges;
        controller.edgeBottom = Edge(edges, "Edge Bottom");
        controller.edgeTop = Edge(edges, "Edge Top");
        controller.edgeLeft = Edge(edges, "Edge Left");
        controller.edgeRight = Edge(edges, "Edge Right");
        controller.rectBottom = Child(edges, "Rect Bottom", Vector3.zero);
        controller.rectTop = Child(edges, "Rect Top", Vector3.zero);
        controller.rectLeft = Child(edges, "Rect Left", Vector3.zero);
        controller.rectRight = Child(edges, "Rect Right", Vector3.zero);

        var zoom = go.AddComponent<CameraZoom>();
        zoom.zoomTime = 1;
        zoom.slowTimeScale = 0.15f;
        zoom.destinationZoom = 3;
        return go;
    }

    static GameObject Edge(GameObject edges, string name)
    {
        var go = Child(edges, name, Vector3.zero);
        Sprite(go);
        return go;
    }

    // The hero, followed by that camera
    public static PlayerManager Hero(GameAssets assets, GameObject camera)
    {
        var go = Root("Player", false);
        go.tag = "Player";
        go.layer = Scenes.Player;
        go.transform.position = HeroStart;
        Sprite(go, assets.sir.idleSprites[0]);
        Engine.SetGravity(go.AddComponent<Rigidbody2D>(), 3);
        Box(go, 0.8f, 1.4f);
        var push = go.AddComponent<PushForce>();
        push.forceX = 6;
        push.forceY = 8;
        go.AddComponent<InvulnerableAnimation>().timeOneFlash = 0.15f;

        // the sword's reach, on the default layer: enemies' triggers count only the hero's body (Player layer) as the hero
        var swordObject = Child(go, "Sword", new Vector3(0.9f, 0, 0));
        Box(swordObject, 1.6f, 1.6f, true);
        var sword = swordObject.AddComponent<Sword>();
        sword.audioSwing = EnumAudios.A_Sword_Swing;
        sword.audioHit = EnumAudios.A_Sword_Hit;
        sword.attackSpeedStat = GameAssets.Load<Stat>("Stats/AttackSpeed");
        sword.attackSpeedMin = 0.35f;
        sword.attackSpeedMax = 0.7f;

        // the inventory starts with the scene, before PlayerManager.Start puts the hero away until the level starts
        // (a resumed run sets its powers then: InventoryManager.Start must not apply its talents a second time)
        var inventory = go.AddComponent<InventoryManager>();
        inventory.equippedSpell = assets.fireball;
        inventory.acquiredSpells = new[] { assets.fireball };
        inventory.acquiredTalents = new Talent[0];

        var hero = go.AddComponent<PlayerManager>();
        hero.movementSpeedMin = 5;
        hero.movementSpeedMax = 8;
        hero.resistanceMin = 0;
        hero.resistanceMax = 30;
        hero.jumpHeight = 18;
        hero.bigJumpAdd = 0.4f;
        hero.minTimeToBigJump = 0.1f;
        hero.timeRespawnGod = 2;
        hero.stepsAudio = EnumAudios.A_Player_Steps;
        hero.receiveDamageAudio = EnumAudios.A_Player_ReceiveDamage;
        hero.jumpAudio = EnumAudios.A_Player_Jump;
        hero.statsTemp = new PlayerStats();
        hero.sword = sword;
        hero.ps_hitFloor = Particle(go, "PS Hit Floor");
        hero.ps_Revive = Particle(go, "PS Revive");
        hero.resistanceStat = GameAssets.Load<Stat>("Stats/Resistance");
        hero.movementSpeedStat = GameAssets.Load<Stat>("Stats/MovementSpeed");
        hero.groundedMask = (1 << Scenes.Pared) | (1 << Scenes.ParedAtravesable);
        // under the feet, inside the body's sides: a wall that the hero leans on is not ground
        hero.groundCheckLeft = new Vector3(-0.25f, -0.75f, 0);
        hero.groundCheckRight = new Vector3(0.25f, -0.75f, 0);
        hero.groundCheckRadius = 0.1f;
        var gold = Child(go, "Gold Effect", new Vector3(0, 1.2f, 0));
        gold.AddComponent<TMPro.TextMeshPro>();
        hero.goldEffect = gold.AddComponent<GoldEffect>();
        hero.goldEffect.posYdestination = 1.8f;
        hero.goldEffect.timeToMoveToDestination = 0.2f;
        hero.goldEffect.timeWaiting = 0.5f;
        hero.goldEffect.timeFade = 0.4f;
        hero.goldEffect.posYFade = 2.4f;
        hero.goldEffect.sizeBeat = 1.3f;
        hero.goldEffect.timeBeat = 0.15f;

        var animations = go.AddComponent<PlayerAnimations>();
        animations.animationsDataSir = assets.sir;
        animations.animationsDataLady = assets.lady;
        animations.runAnimationTime = 0.6f;
        animations.idleAnimationTime = 1;

        var spells = go.AddComponent<SpellManager>();
        spells.castFireballAudio = EnumAudios.A_Spell_CastFireball;
        spells.castSpellAudio = EnumAudios.A_Spell_Cast;
        spells.ps_magic = Particle(go, "PS Magic");

        // the camera follows the hero and zooms on it
        camera.GetComponent<CameraController>().player = go.transform;
        camera.GetComponent<CameraZoom>().target = go;
        return hero;
    }

    // The minimap's manager and its camera, which follows the hero over the rooms (children of Minimap Rooms, copied
    // from the prefabs below) or, where there are none, only looks on
    public static MiniMapManager Minimap(Vector3 cameraAt, bool follows)
    {
        var manager = Root<MiniMapManager>("MiniMapManager");
        manager.littleRenderMap = Blank<RenderTexture>("Little Minimap Texture");
        manager.bigRenderMap = Blank<RenderTexture>("Big Minimap Texture");
        var camera = Root("Minimap Camera", false);
        camera.transform.position = cameraAt;
        manager.mainCamera = camera.AddComponent<Camera>();
        manager.mainCamera.orthographicSize = 16;
        manager.mainCamera.targetTexture = manager.littleRenderMap;
        if (follows)
            camera.AddComponent<MiniMapCameraController>().movementSpeed = 0.1f;
        return manager;
    }

    static MapGenerator Generator(RoomPrefabs rooms)
    {
        var minimapRooms = Root("Minimap Rooms", false);

        var map = Root<MapGenerator>("MapGenerator");
        map.col_initRoom = new Color(0.35f, 0.92f, 0.38f);
        map.col_endRoom = new Color(0.96f, 0.82f, 0.34f);
        map.sp_initRoom = Blank<Sprite>("minimap_init");
        map.sp_endRoom = Blank<Sprite>("minimap_end");
        map.minimap = minimapRooms.transform;
        map.minimapRoomPrefab = Engine.Prefab("Minimap Room");
        Sprite(map.minimapRoomPrefab);
        map.minimapRoomPrefab.SetActive(false);
        map.doorSprite = Engine.Prefab("Minimap Door");
        Sprite(map.doorSprite);
        map.iconPrefab = Engine.Prefab("Minimap Icon");
        Sprite(map.iconPrefab);
        map.initRoom = rooms.initRoom;
        map.finalRooms = rooms.finalRooms;
        map.generalRooms = rooms.generalRooms;
        map.normalRooms = rooms.normalRooms;
        map.closeRooms = rooms.closeRooms;
        map.littleCloseRooms = rooms.littleCloseRooms;
        map.roomSize = (int)RoomPrefabs.Cell;

        // the closed way in, seen from the first room
        map.doorInitRoom = Root("Init Room Door", false, false);
        map.doorInitRoom.transform.position = new Vector3(114.5f, 177.5f, 0);
        Sprite(map.doorInitRoom);
        return map;
    }

    public static void Pools(GamePrefabs prefabs, PlayerManager player)
    {
        var objects = Root<ObjectPoolManager>("ObjectPoolManager");
        Set(objects, "pools", new[]
        {
            Pool("CANON_SHOOT", prefabs.canonShot, 10),
            Pool("CANON_SHOOT_GHOST", prefabs.ghostShot, 10),
            Pool("COIN", prefabs.coin, 30),
            Pool("COIN_BAG", prefabs.bag, 10),
            Pool("HEALTH_POTION", prefabs.healthPotion, 5),
            Pool("MANA_POTION", prefabs.manaPotion, 5),
            Pool("BOSS_LITTLE_FIREBALL", prefabs.bossFireBall, 40),
            Pool("PLAYER_FIREBALL", prefabs.playerFireBall, 6),
            Pool("ARROW_EASY", prefabs.arrows[0], 10),
            Pool("ARROW_MEDIUM", prefabs.arrows[1], 10),
            Pool("ARROW_HARD", prefabs.arrows[2], 10),
        });
        var entities = new EntityGroup { entityObjects = new System.Collections.Generic.List<EntityObject>() };
        foreach (var pair in prefabs.entities)
            entities.entityObjects.Add(new EntityObject { ID = pair.Key, prefab = pair.Value });
        objects.entityGroups = new[] { entities };

        var effects = Root<PopUpEffectManager>("PopUpEffectManager");
        Set(effects, "pools", new[]
        {
            new EffectForPool { prefab = prefabs.damageText, poolSize = 10 },
            new EffectForPool { prefab = prefabs.healText, poolSize = 5 },
            new EffectForPool { prefab = prefabs.critText, poolSize = 5 },
        });
        Set(effects, "ps_pools", Many(prefabs.particles.Length, i => new PS_EffectForPool { prefab = prefabs.particles[i], poolSize = 5 }));
        effects.healPotion = Particle(player.gameObject, "PS Health Potion");
        effects.manaPotion = Particle(player.gameObject, "PS Mana Potion");

        var drops = Root<DropCollectablesManager>("DropCollectablesManager");
        drops.healthPotion = prefabs.healthPotion;
        drops.manaPotion = prefabs.manaPotion;
        drops.coin = prefabs.coin;
        drops.bag = prefabs.bag;

        Root<StatsManager>("StatsManager");
        Root<ScoreManager>("ScoreManager").scoreData = prefabs.assets.scoreData;
        Root<TouchScreen>("TouchScreen");
    }

    static ObjectForPool Pool(string name, GameObject prefab, int size)
    {
        return new ObjectForPool { name = name, prefab = prefab, poolSize = size };
    }

    // The way into the dungeon: a fake hero walks through the entrance, left of the first room, and the door closes
    static EnterDungeonAnim EnterDungeon(GameAssets assets, GameObject camera)
    {
        var go = Root("Enter Dungeon", false);
        var enter = go.AddComponent<EnterDungeonAnim>();
        enter.mainCamera = camera;
        enter.cameraFadeEgdes = camera.transform.GetChild(0).gameObject;

        enter.room = Child(go, "Entrance", new Vector3(105, 180, 0));
        Sprite(enter.room);
        GameAssets.Replacer(Child(enter.room, "Entrance Torch", new Vector3(-4, 0, 0)), "Torch");
        Sprite(enter.room.transform.GetChild(0).gameObject);

        enter.door = Child(go, "Entrance Door", new Vector3(113, 177.5f, 0));
        Sprite(enter.door);
        enter.door.AddComponent<AudioSource>();

        enter.playerFake = Child(go, "Entering Hero", new Vector3(105, 176, 0));
        Sprite(enter.playerFake, assets.sir.idleSprites[0]);
        var fake = enter.playerFake.AddComponent<SpriteAnimationPlayerFake>();
        fake.animationsDataSir = assets.sir;
        fake.animationsDataLady = assets.lady;
        fake.runAnimationTime = 0.6f;
        return enter;
    }
}
