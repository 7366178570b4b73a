/*
 * Assembles the boss room in code. Build makes the 3 x 2 room's shell and three platforms, the
 * boss head with its life canvas, flash, eyes and mouth, two canons and six ground fires, and then
 * both hands. Each piece is linked to the others by assigning fields: the FinalBoss receives the
 * slider, canvas group, flash and eyes, and each hand receives the boss, both canons and the one
 * shared fire array. Wall, Canon and BossHand each create one child of the room. The canons,
 * fires, eyes and each hand's big fire ball are left inactive.
 */
using UnityEngine;
using UnityStandIn;
using static GamePrefabs;
using static SceneKit;

// The boss level's room (LoadingMap.roomBossPrefab), placed at (132, 186): 3 x 2 cells without doors, the hero
// comes in at (118, 176). The boss's head (FinalBoss, with the mouth that spits fire balls) sits on a body that
// sinks when it dies; its two hands (HandManager) smash, set the floor on fire, cast a big fire ball and raise
// the canons (BossCanon). Its life bar and the phase flash are on canvases of the room.
public static class BossRoom
{
    public static GameObject Build(GamePrefabs prefabs)
    {
        // the prefab stands where LoadingMap puts it, so that what the hands note in Awake is in place
        var go = Engine.Prefab("Boss Room");
        go.transform.position = new Vector3(132, 186, 0);
        Sprite(go);
        var room = go.AddComponent<Room>();
        room.width = 3;
        room.height = 2;
        // 2 * 3 + 2 * 2 = 10 door slots: one per cell edge on the top (3) and bottom (3) of the
        // 3-wide room, and on its left (2) and right (2) sides, since it is 2 cells high.
        room.doors = new RoomDoor[2 * 3 + 2 * 2];
        // Indices 0-2 get Top, 3-5 Bottom, 6-7 Left and 8-9 Right. For example, k = 7 fails k < 6
        // but passes k < 8, so it is Left.
        for (int k = 0; k < room.doors.Length; k++)
            room.doors[k] = new RoomDoor { doorDirection = k < 3 ? Direction.Top : k < 6 ? Direction.Bottom : k < 8 ? Direction.Left : Direction.Right };
        go.AddComponent<VariantsData>();
        go.AddComponent<FinalBossRoom>();

        // The shell is 36 x 24 around the room's centre. Floor and ceiling are 1 thick at y =
        // ±11.5 and the side walls at x = ±17.5, so the open space runs from -17 to 17 across and
        // from -11 to 11 high.
        Wall(go, "Floor", 0, -11.5f, 36, 1);
        Wall(go, "Ceiling", 0, 11.5f, 36, 1);
        Wall(go, "Wall", -17.5f, 0, 1, 24);
        Wall(go, "Wall", 17.5f, 0, 1, 24);
        // The platforms sit at x = -10, 0 and 10. Each is 4 wide and 0.5 high, centred at y =
        // -6.75, which is 4.25 above the floor's top at -11.
        for (int i = -1; i <= 1; i++)
        {
            var platform = Child(go, "Platform", new Vector3(i * 10, -6.75f, 0), Scenes.ParedAtravesable);
            Sprite(platform);
            Engine.SetOneWay(Box(platform, 4, 0.5f));
        }

        // the boss's canvas with its life bar, and the flash of the phase change on a canvas of its own (the boss hides
        // its canvas when it dies, then dims the room with the flash)
        var canvas = Ui("Boss Canvas", go.transform);
        var group = canvas.AddComponent<CanvasGroup>();
        // The life canvas starts fully transparent through this group, which the boss receives as
        // cnvBoss below.
        group.alpha = 0;
        var life = Ui<UnityEngine.UI.Slider>("Boss Life", canvas.transform);
        // The slider starts at its top value, so the bar is full when it first shows.
        life.value = 1;
        SceneKit.Image("Boss Life Fill", life.transform);
        var flash = SceneKit.Image("Phase Flash", Ui("Flash Canvas", go.transform).transform);
        // The flash is white with zero alpha, so nothing shows until the boss changes that alpha
        // through fadePhase2.
        flash.color = new Color(1, 1, 1, 0);

        var body = Child(go, "Boss Body", new Vector3(0, 4, 0));
        // The head is a child of the body at the body's origin, so moving the body also moves the
        // head, the eyes and the mouth.
        var head = Child(body, "Boss", Vector3.zero, Scenes.Enemigos);
        Sprite(head);
        Box(head, 6, 5, true);
        head.AddComponent<AudioSource>();
        head.AddComponent<ShaderHitController>();
        var boss = head.AddComponent<FinalBoss>();
        boss.maxLife = 2000;
        // The drop values and enemy levels come from the same GameAssets tables the hands use.
        boss.values = prefabs.assets.dropValues;
        boss.levelValues = prefabs.assets.enemyLevels;
        boss.damageAudio = EnumAudios.A_Enemy_Damage;
        boss.itemData = new ItemData { objID = "BOSS" };
        boss.sldLife = life;
        boss.cnvBoss = group;
        boss.fadePhase2 = flash.rectTransform;
        boss.material = Blank<Material>("Boss Material");
        boss.firstPhaseData = prefabs.assets.bossPhaseOne;
        boss.secondPhaseData = prefabs.assets.bossPhaseTwo;
        boss.percentajeChangePhase = 0.5f;
        boss.glow = Child(head, "Boss Glow", Vector3.zero);
        Sprite(boss.glow);
        // The crush particles hang on the room, while the change-phase particles hang on the head
        // and follow it.
        boss.ps_Crush = Particle(go, "PS Crush");
        boss.ps_ChangePhase = Particle(head, "PS Change Phase");

        // the eyes follow the hero from the second phase on
        var eyes = new GameObject[2];
        var eyeMovements = new MonoBehaviour[2];
        // Both arrays are filled at the same index, so eyes[i] and eyeMovements[i] always belong
        // to one eye. Each eye starts inactive with its EyeMovement disabled.
        for (int i = 0; i < 2; i++)
        {
            // The left eye sits at x = -1.2 and the right at 1.2, both 1 above the head's centre.
            eyes[i] = Child(head, "Boss Eye " + (i == 0 ? "Left" : "Right"), new Vector3(i == 0 ? -1.2f : 1.2f, 1, 0));
            Sprite(eyes[i]);
            var eye = eyes[i].AddComponent<EyeMovement>();
            eye.radius = 0.2f;
            eye.enabled = false;
            eyeMovements[i] = eye;
            eyes[i].SetActive(false);
        }
        boss.objectsToActivate = eyes;
        boss.monobehavioursToActivate = eyeMovements;

        boss.mouth = Child(head, "Boss Mouth", new Vector3(0, -1.5f, 0));
        Sprite(boss.mouth);
        Engine.UseController(boss.mouth.AddComponent<Animator>(), "Animators/BossMouth");
        var mouth = boss.mouth.AddComponent<MouthSpawner>();
        mouth.finalBoss = boss;
        mouth.spawnPoint = Child(boss.mouth, "Mouth Fire Ball", Vector3.zero).transform;
        // With zero scale the fire ball sprite at the spawn point draws nothing until its scale is
        // raised.
        mouth.spawnPoint.localScale = Vector3.zero;
        Sprite(mouth.spawnPoint.gameObject);

        // Both canons stand on the left side at x = -14, one high (y = 8) and one low (y = -4).
        // Each hand receives both.
        var canonTop = Canon(go, "Boss Canon Top", new Vector3(-14, 8, 0));
        var canonBottom = Canon(go, "Boss Canon Bottom", new Vector3(-14, -4, 0));
        var fires = new GameObject[6];
        for (int i = 0; i < fires.Length; i++)
        {
            // The fires sit at x = -15, -9, -3, 3, 9 and 15. At y = -10.5 their 1-high boxes rest
            // on the floor's top at -11.
            fires[i] = Child(go, "Ground Fire " + (i + 1), new Vector3(-15 + i * 6, -10.5f, 0));
            Sprite(fires[i]);
            Box(fires[i], 2, 1);
            fires[i].AddComponent<GroundFire>().damage = 10;
            fires[i].SetActive(false);
        }
        // Both hands get the same fires array instance, so they act on the same six objects.
        boss.leftHand = BossHand(go, prefabs, boss, Hand.LEFT, canonTop, canonBottom, fires);
        boss.rightHand = BossHand(go, prefabs, boss, Hand.RIGHT, canonTop, canonBottom, fires);
        return go;
    }

    static void Wall(GameObject room, string name, float x, float y, float width, float height)
    {
        var wall = Child(room, name, new Vector3(x, y, 0), Scenes.Pared);
        Sprite(wall);
        Box(wall, width, height);
    }

    /// <summary>
    /// Each canon is set to fire 5 shots 0.6 s apart and starts inactive.
    /// </summary>
    static BossCanon Canon(GameObject room, string name, Vector3 position)
    {
        var go = Child(room, name, position);
        Sprite(go);
        var canon = go.AddComponent<BossCanon>();
        canon.numberOfShoots = 5;
        canon.timeBetweenShoots = 0.6f;
        go.SetActive(false);
        return canon;
    }

    static GameObject BossHand(GameObject room, GamePrefabs prefabs, FinalBoss boss, Hand side, BossCanon top, BossCanon bottom, GameObject[] fires)
    {
        // The left hand uses x = -8 and the right x = 8. Its rest position, top and bottom points
        // and big fire ball are all derived from this x.
        float x = side == Hand.LEFT ? -8 : 8;
        string name = side == Hand.LEFT ? "Boss Hand Left" : "Boss Hand Right";
        var go = Child(room, name, new Vector3(x, -6, 0), Scenes.Enemigos);
        // child 0: the glow HandManager blinks
        Sprite(Child(go, name + " Glow", Vector3.zero));
        Sprite(go);
        Box(go, 2.5f, 2, true);
        Engine.UseController(go.AddComponent<Animator>(), "Animators/BossHand");
        go.AddComponent<ShaderHitController>();
        // The touch child gets its own 2.5 x 2 box, the same size as the hand's, and deals 10 on
        // contact.
        var touch = Child(go, name + " Touch", Vector3.zero, Scenes.Enemigos);
        Box(touch, 2.5f, 2, true);
        touch.AddComponent<EnemyTouchTrigger>().levelValues = prefabs.assets.enemyLevels;
        touch.GetComponent<EnemyTouchTrigger>().touchDamage = 10;

        var hand = go.AddComponent<HandManager>();
        hand.handSide = side;
        hand.finalBoss = boss;
        hand.maxLife = 600;
        hand.values = prefabs.assets.dropValues;
        hand.levelValues = prefabs.assets.enemyLevels;
        hand.damageAudio = EnumAudios.A_Enemy_Damage;
        hand.itemData = new ItemData { objID = "BOSS_HAND" };
        // This gives six blank sprites, named from "<hand name> 0" to "<hand name> 5".
        hand.handSprites = Many(6, i => Blank<Sprite>(name + " " + i));
        hand.ps_Crash = Particle(room, name + " PS Crash");
        hand.ps_Fire = Particle(go, name + " PS Fire");
        // For the left hand the top point is (-12, 8) and the bottom point is (-8, -9.5); the
        // right hand mirrors both.
        hand.topLeftPosition = Child(room, name + " Top", new Vector3(x * 1.5f, 8, 0)).transform;
        hand.bottomPosition = Child(room, name + " Bottom", new Vector3(x, -9.5f, 0)).transform;
        hand.fires = fires;
        hand.bossCanonTop = top;
        hand.bossCanonBottom = bottom;
        hand.percentajeDamage = 50;

        // The big fire ball starts at (x / 2, 2): (-4, 2) for the left hand, (4, 2) for the right.
        var bigFire = Child(room, name + " Big Fire", new Vector3(x / 2, 2, 0), Scenes.Enemigos);
        Sprite(bigFire);
        Engine.SetGravity(bigFire.AddComponent<Rigidbody2D>(), 0);
        Box(bigFire, 1.5f, 1.5f, true);
        var projectile = bigFire.AddComponent<FireProjectile>();
        projectile.type = TypeProjectile.Fireball;
        projectile.timeToDestroy = 6;
        projectile.explosionAudio = EnumAudios.A_FireProjectile_Explosion;
        bigFire.SetActive(false);
        hand.bigFire = bigFire.transform;
        return go;
    }
}
