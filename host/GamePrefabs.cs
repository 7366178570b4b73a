/*
 * Builds, in code, the data assets and prefab objects of the game scene. GameAssets loads every
 * data asset from Resources/GameData when it is constructed. GamePrefabs takes those assets and
 * builds the pick-ups, projectiles, pop-up texts, particle effects and room entities as prefabs,
 * filling their component fields. The static helpers (Sprite, Box, Child, Solid, Particle) are
 * shared by the builders below and by other scene code. The assets must exist before any entity is
 * built, since the enemy, chest and spike builders read their drop, level and chest values from
 * them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;

// The data assets that the game scene's objects hold (src/Resources/GameData).
public class GameAssets
{
    /// <summary>
    /// Field initializers run in declaration order when GameAssets is constructed, so the first
    /// missing asset throws and stops the whole construction.
    /// </summary>
    public readonly EnemyLevelsData enemyLevels = Load<EnemyLevelsData>("EnemyLevelsData");
    public readonly DestructibleValues dropValues = Load<DestructibleValues>("DestructibleValues");
    public readonly ChestValues chestValues = Load<ChestValues>("ChestValues");
    public readonly ScoreData scoreData = Load<ScoreData>("ScoreData");
    public readonly Controls controls = Load<Controls>("Controls/Controls");
    public readonly PlayerAnimationsData sir = Load<PlayerAnimationsData>("PlayerAnimations/Sir");
    public readonly PlayerAnimationsData lady = Load<PlayerAnimationsData>("PlayerAnimations/Lady");
    public readonly HumanoidEnemyData knight = Load<HumanoidEnemyData>("HumanoidEnemy/Knight");
    public readonly HumanoidEnemyData retardKnight = Load<HumanoidEnemyData>("HumanoidEnemy/RetardKnight");
    public readonly HumanoidEnemyData spearman = Load<HumanoidEnemyData>("HumanoidEnemy/Spearman");
    public readonly HumanoidEnemyData archer = Load<HumanoidEnemyData>("HumanoidEnemy/Archer");
    public readonly HumanoidEnemyData zombie = Load<HumanoidEnemyData>("HumanoidEnemy/Zombie");
    public readonly BossPhaseData bossPhaseOne = Load<BossPhaseData>("Boss/PhaseOne");
    public readonly BossPhaseData bossPhaseTwo = Load<BossPhaseData>("Boss/PhaseTwo");
    public readonly Spell fireball = Load<Spell>("Powers/Fireball");

    /// <summary>
    /// Prefixes every path with "GameData/". A null result from Resources.Load becomes a
    /// FileNotFoundException that names the type and full path, so a missing or mistyped asset
    /// fails at build time rather than surfacing later as a null field.
    /// </summary>
    public static T Load<T>(string path) where T : Object
    {
        var asset = Resources.Load<T>("GameData/" + path);
        if (asset == null)
            throw new System.IO.FileNotFoundException("No " + typeof(T).Name + " at Resources/GameData/" + path);
        return asset;
    }

    /// <summary>
    /// The SpriteReplacer component is added before its data is loaded, so a missing data asset
    /// throws with the component already on the object. The data name is looked up under
    /// GameData/SpriteReplacer.
    /// </summary>
    public static SpriteReplacer Replacer(GameObject go, string data)
    {
        var replacer = go.AddComponent<SpriteReplacer>();
        replacer.data = Load<SpriteReplacerData>("SpriteReplacer/" + data);
        return replacer;
    }
}

// The prefabs of the game scene: what the pools, the drop manager and the rooms copy.
public class GamePrefabs
{
    public readonly GameAssets assets;
    public GameObject coin, bag, healthPotion, manaPotion;
    public GameObject canonShot, ghostShot, bossFireBall, playerFireBall;
    public GameObject[] arrows;
    public GameObject damageText, healText, critText;
    // indexed as PopUpEffectManager's PS_ values
    public GameObject[] particles;
    public readonly Dictionary<string, GameObject> entities = new Dictionary<string, GameObject>();

    public GamePrefabs(GameAssets assets)
    {
        // Must be assigned first: the entity lambdas at the end of this constructor call Humanoid,
        // Canon, Chest and the other builders, which read their values from assets.
        this.assets = assets;
        // Each callback runs on the freshly added component, so these amounts and sounds override
        // whatever defaults the component type has.
        coin = Collectable<Coin>("Coin", c => { c.amoutOfCoins = 5; c.audioPickUp = EnumAudios.A_Coin_PickUp; });
        bag = Collectable<Bag>("Coin Bag", c => { c.amoutOfCoins = 25; c.audioPickUp = EnumAudios.A_Bag_PickUp; });
        healthPotion = Collectable<HealthPotion>("Health Potion", p => { p.restoreHealth = 30; p.audioPickUp = EnumAudios.A_HealthPotion_PickUp; });
        manaPotion = Collectable<ManaPotion>("Mana Potion", p => { p.restoreMana = 15; p.audioPickUp = EnumAudios.A_ManaPotion_PickUp; });

        // The third argument becomes the projectile's timeToDestroy.
        canonShot = Projectile("Canon Shot", TypeProjectile.Fireball, 3);
        ghostShot = Projectile("Ghost Shot", TypeProjectile.Ghost, 4);
        bossFireBall = Projectile("Boss Little Fireball", TypeProjectile.Fireball, 4);
        // The array order is easy, medium, hard, and the pools read these by index 0 to 2. The
        // three arrows are built alike and differ only in their prefab names.
        arrows = new[] { Projectile("Arrow Easy", TypeProjectile.Arrow, 2), Projectile("Arrow Medium", TypeProjectile.Arrow, 2), Projectile("Arrow Hard", TypeProjectile.Arrow, 2) };

        playerFireBall = Engine.Prefab("Player Fireball");
        Sprite(playerFireBall);
        // Gravity 0 keeps the fireball on a straight line. The 0.5 by 0.5 box is a trigger, so it
        // overlaps what it hits instead of bouncing off.
        Engine.SetGravity(playerFireBall.AddComponent<Rigidbody2D>(), 0);
        Box(playerFireBall, 0.5f, 0.5f, true);
        var fire = playerFireBall.AddComponent<FireBall>();
        fire.explosionAudio = EnumAudios.A_FireProjectile_Explosion;

        damageText = PopUpText("Damage Text");
        healText = PopUpText("Heal Text");
        critText = PopUpText("Critical Text");
        string[] effects = { "PS Small Hit", "PS Destroy Hit", "PS Smoke", "PS Ball Explosion", "PS Ghost Explosion", "PS Arrow Hit",
            "PS Gold", "PS Mana Potion", "PS Health Potion" };
        // Entry i of particles is built from effects[i], so reordering the names moves the index
        // each effect is found at.
        particles = Many(effects.Length, i => Particles(effects[i]));

        // Each key is the same string as the objID the builder gives that entity's ItemData.
        // Writing through the indexer means a repeated key would replace the earlier prefab
        // instead of throwing.
        entities["KNIGHT"] = Prefab("Knight", go => Knight(go, "KNIGHT"));
        entities["RETARD_KNIGHT"] = Prefab("Retard Knight", go => RetardKnight(go));
        entities["SPEARMAN"] = Prefab("Spearman", go => Spearman(go));
        entities["ARCHER"] = Prefab("Archer", go => Archer(go));
        entities["ZOMBIE"] = Prefab("Zombie", go => Zombie(go));
        entities["CANON"] = Prefab("Canon", go => Canon(go, ShootType.FIRE));
        entities["CANON_GHOST"] = Prefab("Ghost Canon", go => Canon(go, ShootType.GHOST));
        entities["CHEST"] = Prefab("Chest", go => Chest(go));
        entities["BARREL"] = Prefab("Barrel", go => Destructible(go, "BARREL", "Barrel"));
        entities["VASE"] = Prefab("Vase", go => Destructible(go, "VASE", "Vase"));
        entities["STATUE"] = Prefab("Statue", go => Statue(go, StatueType.Valquiria));
        entities["SPIKE"] = Prefab("Spike", go => Spike(go));
        entities["SPIKE_HIDDEN"] = Prefab("Hidden Spike", go => SpikeHidden(go));
    }

    /// <summary>
    /// The fill callback runs on the new object before it is returned, so the dictionary only ever
    /// holds fully built prefabs.
    /// </summary>
    static GameObject Prefab(string name, System.Action<GameObject> fill)
    {
        var go = Engine.Prefab(name);
        fill(go);
        return go;
    }

    // ---- small pieces ----

    public static SpriteRenderer Sprite(GameObject go, Sprite sprite = null)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        // With no sprite given, it falls back to Blank<Sprite> keyed by the object's name.
        renderer.sprite = sprite ?? Blank<Sprite>(go.name);
        return renderer;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition, int layer = 0)
    {
        var go = new GameObject(name);
        go.layer = layer;
        // With worldPositionStays set to false, the child keeps its local values relative to the
        // parent, and the next line places it in the parent's space.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    // A wall, floor or platform from its corners
    public static GameObject Solid(GameObject parent, string name, float minX, float minY, float maxX, float maxY, int layer = Scenes.Pared)
    {
        // The object sits at the rectangle's centre and the box spans its width and height. For
        // example, corners (0,0) and (4,1) give a centre at (2,0.5) and a 4 by 1 box.
        var go = Child(parent, name, new Vector3((minX + maxX) / 2, (minY + maxY) / 2, 0), layer);
        Sprite(go);
        Box(go, maxX - minX, maxY - minY);
        return go;
    }

    public static ParticleSystem Particle(GameObject parent, string name)
    {
        return Child(parent, name, Vector3.zero).AddComponent<ParticleSystem>();
    }

    // A thrown pick-up: its body bounces on the floor, the trigger (child 0) picks it up
    GameObject Collectable<T>(string name, System.Action<T> values) where T : Collectable
    {
        var go = Engine.Prefab(name);
        Sprite(go);
        Engine.SetGravity(go.AddComponent<Rigidbody2D>(), 2);
        Box(go, 0.4f, 0.4f);
        // The trigger is added before the optional Flash child, so "Pick Up" is always child 0.
        // The trigger is twice the body's size, so the pick-up is collected before the bodies
        // touch.
        Box(Child(go, "Pick Up", Vector3.zero), 0.8f, 0.8f, true);
        // Only Potion types get a Flash child, which becomes child 1. The lookup below depends on
        // this order.
        if (typeof(Potion).IsAssignableFrom(typeof(T)))
            Sprite(Child(go, "Flash", Vector3.zero));
        var collectable = go.AddComponent<T>();
        // This test agrees with the type check above, so child 1 exists whenever this branch runs.
        if (collectable is Potion potion)
            potion.flashImage = go.transform.GetChild(1).gameObject;
        values(collectable);
        return go;
    }

    // Enemy shots fly on their own layer: they pass the enemies and meet the player and the walls
    static GameObject Projectile(string name, TypeProjectile type, float time)
    {
        var go = Engine.Prefab(name);
        go.layer = Scenes.Projectiles;
        Sprite(go);
        Engine.SetGravity(go.AddComponent<Rigidbody2D>(), 0);
        Box(go, 0.4f, 0.2f, true);
        var projectile = go.AddComponent<FireProjectile>();
        projectile.type = type;
        projectile.timeToDestroy = time;
        projectile.explosionAudio = EnumAudios.A_FireProjectile_Explosion;
        return go;
    }

    static GameObject PopUpText(string name)
    {
        var go = Engine.Prefab(name);
        go.AddComponent<TextMeshPro>();
        go.AddComponent<PopUpEffect>();
        return go;
    }

    static GameObject Particles(string name)
    {
        var go = Engine.Prefab(name);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<ParticleAnimator>();
        go.AddComponent<AutoDestroy>().timeToDestroy = 1;
        return go;
    }

    // ---- room content: enemies, chests and hazards (also the rooms' children) ----

    // A world-space life bar over an enemy, hidden at full life
    static Slider LifeBar(GameObject enemy)
    {
        // The canvas is placed 0.9 above the enemy's origin. The slider starts at 1, a full bar.
        var canvas = Ui("Life Bar Canvas", enemy.transform);
        canvas.transform.localPosition = new Vector3(0, 0.9f, 0);
        var slider = Ui<Slider>("Life Bar", canvas.transform);
        slider.value = 1;
        SceneKit.Image("Life Fill", slider.transform);
        return slider;
    }

    /// <summary>
    /// Returns the component as T, so callers can set fields that only that enemy type has.
    /// data.idleSprites must hold at least one sprite, or indexing it fails.
    /// </summary>
    T Humanoid<T>(GameObject go, string id, HumanoidEnemyData data, float life) where T : HumanoidEnemy
    {
        go.layer = Scenes.Enemigos;
        Sprite(go, data.idleSprites[0]);
        // A gravity of 3 makes the enemy fall faster than pick-ups (2). PushForce gives the
        // knock-back strengths.
        Engine.SetGravity(go.AddComponent<Rigidbody2D>(), 3);
        Box(go, 0.8f, 1f);
        go.AddComponent<ShaderHitController>();
        var push = go.AddComponent<PushForce>();
        push.forceX = 5;
        push.forceY = 5;
        var enemy = go.AddComponent<T>();
        enemy.maxLife = life;
        enemy.lookAtPlayer = true;
        enemy.values = assets.dropValues;
        enemy.damageAudio = EnumAudios.A_Enemy_Damage;
        enemy.levelValues = assets.enemyLevels;
        enemy.itemData = new ItemData { objID = id };
        enemy.data = data;
        enemy.sldLife = LifeBar(go);

        // The touch trigger shares the enemy's layer and is slightly smaller than the 0.8 by 1
        // body. Its level values come from the same asset as the enemy's.
        var touch = Child(go, "Touch Trigger", Vector3.zero, Scenes.Enemigos);
        Box(touch, 0.7f, 0.9f, true);
        enemy.touchTrigger = touch.AddComponent<EnemyTouchTrigger>();
        enemy.touchTrigger.levelValues = assets.enemyLevels;
        return enemy;
    }

    /// <summary>
    /// Must run after Humanoid, since it hangs the trigger on that enemy and fills its swordTrigger
    /// field.
    /// </summary>
    void SwordTrigger(HumanoidEnemy enemy, float reach)
    {
        // Centring the box at reach/2 makes it span from the enemy's origin to reach along local
        // x. For example, the knight's 1.4 gives a centre at 0.7 covering 0 to 1.4.
        var sword = Child(enemy.gameObject, "Sword Trigger", new Vector3(reach / 2, 0, 0), Scenes.Enemigos);
        Box(sword, reach, 1f, true);
        enemy.swordTrigger = sword.AddComponent<EnemySwordTrigger>();
        enemy.swordTrigger.levelValues = assets.enemyLevels;
    }

    public void Knight(GameObject go, string id)
    {
        SwordTrigger(Humanoid<Knight>(go, id, assets.knight, 120), 1.4f);
    }

    public void Spearman(GameObject go)
    {
        // Uses the Knight component with the spearman's data and a longer reach of 2.
        SwordTrigger(Humanoid<Knight>(go, "SPEARMAN", assets.spearman, 100), 2f);
    }

    public void RetardKnight(GameObject go)
    {
        SwordTrigger(Humanoid<RetardKnight>(go, "RETARD_KNIGHT", assets.retardKnight, 80), 1.2f);
    }

    public void Archer(GameObject go)
    {
        var archer = Humanoid<RetardArcher>(go, "ARCHER", assets.archer, 70);
        archer.arrowSpeed = 8;
        // shootFrame picks the frame of the attack animation on which the arrow leaves.
        archer.shootFrame = 4;
    }

    public void Zombie(GameObject go)
    {
        var zombie = Humanoid<Zombie>(go, "ZOMBIE", assets.zombie, 90);
        zombie.attackSpeed = 4;
        zombie.attackTime = 1;
        zombie.searchTime = 1;
    }

    // A turret on a wall or floor: it turns to the player and shoots fire or ghost balls from the pools
    public void Canon(GameObject go, ShootType type)
    {
        go.layer = Scenes.Enemigos;
        Sprite(go);
        // Unlike humanoids, the turret has no Rigidbody2D and a trigger body, so it is not moved
        // by physics.
        Box(go, 0.8f, 0.8f, true);
        go.AddComponent<ShaderHitController>();
        var canon = go.AddComponent<StaticEnemy>();
        canon.maxLife = 60;
        canon.values = assets.dropValues;
        canon.damageAudio = EnumAudios.A_Enemy_Damage;
        canon.levelValues = assets.enemyLevels;
        // The ID follows the shoot type, FIRE giving "CANON" and anything else "CANON_GHOST",
        // matching the two entity keys built from this method.
        canon.itemData = new ItemData { objID = type == ShootType.FIRE ? "CANON" : "CANON_GHOST" };
        canon.sldLife = LifeBar(go);
        canon.shootType = type;
        canon.projectileAudio = EnumAudios.A_StaticEnemy_Projectile;
        canon.followPlayer = true;
        canon.reloadTime = 2;
        canon.activationDistance = 10;
        // The four frames play over animationDuration 0.4, and the shot leaves on frame 2. It is
        // spawned 0.6 from the turret and flies at speed 5.
        canon.animationSprites = Many(4, i => Blank<Sprite>("canon_" + i));
        canon.animationDuration = 0.4f;
        canon.shootFrame = 2;
        canon.projectileInitDistance = 0.6f;
        canon.speed = 5;
        var touch = Child(go, "Touch Trigger", Vector3.zero, Scenes.Enemigos);
        canon.touchTrigger = Box(touch, 0.8f, 0.8f, true);
        var touchDamage = touch.AddComponent<EnemyTouchTrigger>();
        touchDamage.levelValues = assets.enemyLevels;
        // Takes the canon's touchDamage as it is right after the component is added, since nothing
        // here sets it before.
        touchDamage.touchDamage = canon.touchDamage;
    }

    public void Chest(GameObject go)
    {
        Sprite(go);
        Box(go, 1f, 0.8f, true);
        var chest = go.AddComponent<Chest>();
        chest.values = assets.chestValues;
        chest.spriteChestClosed = Blank<Sprite>("chest_closed");
        chest.spriteChestOpen = Blank<Sprite>("chest_open");
        chest.audioHit = EnumAudios.A_Chest_Hit;
        chest.audioOpen = EnumAudios.A_Chest_Open;
        chest.itemData = new ItemData { objID = "CHEST" };
    }

    public void Destructible(GameObject go, string id, string art)
    {
        Sprite(go);
        Box(go, 0.8f, 0.8f, true);
        // The replacer goes on before the Destructible component, and its data is chosen by art
        // under GameData/SpriteReplacer.
        GameAssets.Replacer(go, art);
        var thing = go.AddComponent<Destructible>();
        thing.values = assets.dropValues;
        thing.audiodestruido = EnumAudios.A_Destructible_Destroyed;
        thing.itemData = new ItemData { objID = id };
    }

    public void Statue(GameObject go, StatueType type)
    {
        Sprite(go);
        Box(go, 1f, 1.6f, true);
        var statue = go.AddComponent<Statue>();
        statue.type = type;
        statue.values = assets.dropValues;
        statue.audiodestruido = EnumAudios.A_Destructible_Destroyed;
        statue.itemData = new ItemData { objID = "STATUE" };
    }

    public void Spike(GameObject go)
    {
        Sprite(go);
        Box(go, 1f, 0.5f, true);
        var spike = go.AddComponent<Spike>();
        spike.levelValues = assets.enemyLevels;
        // Spikes deal a fixed 10, with levelValues taken from the enemy levels asset.
        spike.damage = 10;
    }

    // Spikes under the floor that come up when stood on: the trigger is the hole, the spikes child 0
    public void SpikeHidden(GameObject go)
    {
        Sprite(go);
        Box(go, 1f, 0.6f, true);
        GameAssets.Replacer(go, "SpikeHidden");
        var hidden = go.AddComponent<SpikeHidden>();
        hidden.openingSound = EnumAudios.A_SpikeHidden_Opening;
        hidden.spritesAnimation = Many(4, i => Blank<Sprite>("spike_hidden_" + i));
        // The first child added, so it is child 0. It receives a full Spike (sprite, trigger,
        // component).
        var spikes = Child(go, "Spikes", Vector3.zero);
        Spike(spikes);
        // The spikes start with their collider off and the object inactive, so they cannot hurt
        // before the trap opens.
        spikes.GetComponent<Collider2D>().enabled = false;
        spikes.SetActive(false);
    }

    // A spiked ball rolling to and fro between two marks beside it (what the room editor's info vector sets)
    public void Bolardo(GameObject go)
    {
        // The marks are 7 units apart, centred on the object, and the ball starts on the start
        // mark.
        var start = Child(go, "Bolardo Start", new Vector3(-3.5f, 0, 0));
        var end = Child(go, "Bolardo End", new Vector3(3.5f, 0, 0));
        var ball = Child(go, "Bolardo Ball", start.transform.localPosition);
        Sprite(ball);
        var bolardo = ball.AddComponent<BolardoMovement>();
        bolardo.speed = 2;
        bolardo.rotateSpeed = 180;
        bolardo.init = start.transform;
        bolardo.end = end.transform;
        // The spikes are a child of the ball, so they move and turn with it.
        bolardo.spikes = Child(ball, "Spikes", Vector3.zero).transform;
        Spike(bolardo.spikes.gameObject);
        // Overrides the 1 by 0.5 box that Spike gave, making the ball's hit area a 0.9 square.
        bolardo.spikes.GetComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
    }

    // Decoration: a jail whose prisoner's eyes (child 0) glow and fade
    public void Jail(GameObject go)
    {
        Sprite(go);
        // The eyes are child 0, placed 0.3 above the jail.
        Sprite(Child(go, "Jail Eyes", new Vector3(0, 0.3f, 0)));
        go.AddComponent<AnimatedJail>();
    }

    // A few coins lying in a room (from the COIN prefab's parts, without the throw)
    public void Coin(GameObject go)
    {
        // Repeats the COIN pick-up's body, trigger and values, without the Flash check, since a
        // Coin is not built as a potion here.
        Sprite(go);
        Engine.SetGravity(go.AddComponent<Rigidbody2D>(), 2);
        Box(go, 0.4f, 0.4f);
        Box(Child(go, "Pick Up", Vector3.zero), 0.8f, 0.8f, true);
        var coin = go.AddComponent<Coin>();
        coin.amoutOfCoins = 5;
        coin.audioPickUp = EnumAudios.A_Coin_PickUp;
        // Zeroing both throw bounds leaves coins placed in a room lying where they are put.
        coin.throwMin = coin.throwMax = Vector2.zero;
    }
}
