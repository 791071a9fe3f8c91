/*
 * Builds the two scenes in code. Register hands the engine its layer names and build list, whose
 * entry 0, the main menu, is the one Engine.Boot loads; each entry's method then creates that
 * scene's objects and sets their components' fields. Small helpers each add one object or
 * component with given values, and Common adds what both scenes share. EntryScene first makes
 * inactive prefabs under a holder for later objects to reference, then lays the level out along x,
 * from an exit at -8 to a finish flag at 92.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: makes the two scenes the scripts name, as the engine would load them from its
/// scene files, with the scripts' field values set as the scenes set them. Art is blank: sprites,
/// sounds and animation clips are named placeholders.
/// </summary>
public static class Scenes {
    public static void Register() {
        // Make turns a layer name into its index in this array, so Ground is 1, Player 2 and
        // EnemyLayer 3; a name not listed gives -1.
        Engine.layers = new[] { "Default", "Ground", "Player", "EnemyLayer" };
        // Clearing first lets Register run again, as Program.Boot does on every boot, without
        // doubling the list.
        Engine.scenes.Clear();
        Engine.scenes.Add(("Main Menu", MainMenu));
        Engine.scenes.Add(("EntryScene", EntryScene));
    }

    private static void MainMenu() {
        // This camera keeps the default Untagged tag, unlike the EntryScene camera, which is
        // tagged MainCamera.
        Make("Main Camera", 0, 0).AddComponent<Camera>();
        GameObject canvas = Common();
        Make("StartButton", 0, 0, canvas);
        Make("QuitButton", 0, 0, canvas);
    }

    // What both scenes hold: sounds, the fade, the UI manager and its pause panel.
    private static GameObject Common(params string[] effects) {
        var sounds = Make("SoundManager", 0, 0).AddComponent<SoundManager>();
        // The main menu passes no effect names, so its soundsEffects array is empty.
        sounds.soundsEffects = new AudioSource[effects.Length];
        // An index follows the order of the names given: in EntryScene Death is 0, Hit 1, Coin 6
        // and Block 10, each source on a child named after its effect plus Sound.
        for (int i = 0; i < effects.Length; i++) sounds.soundsEffects[i] = Audio(Make(effects[i] + "Sound", 0, 0, sounds.gameObject), effects[i]);
        // Music starts at build time, on a BgMusic object nested under Sounds and then Music.
        Audio(Make("BgMusic", 0, 0, Make("Music", 0, 0, Make("Sounds", 0, 0))), "Theme").Play();
        GameObject canvas = Make("Canvas", 0, 0);
        Make("FadeInImg", 0, 0, canvas).AddComponent<CanvasGroup>();
        Make("FadeController", 0, 0).AddComponent<FadeController>();
        GameObject pause = Make("PausePanel", 0, 0, canvas);
        Make("ResumeButton", 0, 0, pause);
        Make("MenuButton", 0, 0, pause);
        // pausePanel is private, so it is set by reflection through SetSerialized.
        SetSerialized(Make("UIManager", 0, 0).AddComponent<UIManager>(), "pausePanel", pause);
        return canvas;
    }

    private static void EntryScene() {
        GameObject canvas = Common("Death", "Hit", "Spare2", "Hurt", "Sword", "Spare5", "Coin", "Bow", "Potion", "Crate", "Block");
        // Fetches the manager Common just made, to wire the slider and coin text that only
        // EntryScene has.
        UIManager ui = GameObject.Find("UIManager").GetComponent<UIManager>();
        ui.playerSlider = Make("HealthSlider", 0, 0, canvas).AddComponent<Slider>();
        ui.coinText = Make("CoinText", 0, 0, canvas).AddComponent<TextMeshProUGUI>();
        GameObject finishPanel = Make("FinishPanel", 0, 0, canvas);
        GameObject label = Make("FinishLabel", 0, 0, finishPanel);
        label.AddComponent<TextMeshProUGUI>();
        Make("RestartButton", 0, 0, finishPanel);
        Make("MenuButton", 0, 0, finishPanel);
        Make("GameManager", 0, 0).AddComponent<GameManager>();

        // Prefabs are assets, not scene objects: they wait under an inactive holder.
        GameObject prefabs = Make("Prefabs", 0, 0);
        // The engine neither wakes nor updates objects under an inactive parent, so these prefabs
        // stay idle; a clone copies the prefab's own active flag, which is true, and starts at the
        // root, so it comes out active.
        prefabs.SetActive(false);
        GameObject impact = Effect("ImpactEffect", prefabs), bleed = Effect("BleedEffect", prefabs);
        GameObject pickup = Effect("PickupEffect", prefabs), blood = Effect("BloodEffect", prefabs);
        GameObject coin = Collectible("Coin", "Coin", 0, 0, prefabs, pickup);
        GameObject potion = Collectible("HealthPotion", "HealthPotion", 0, 0, prefabs, pickup);
        potion.GetComponent<CollectiblesScript>().healAmount = 25;
        GameObject arrow = Make("Arrow", 0, 0, prefabs);
        Body(arrow, 0);
        // The arrow has gravity scale 0 and a thin 0.6 by 0.1 trigger box.
        Box<BoxCollider2D>(arrow, 0.6f, 0.1f, 0, 0, true);
        arrow.AddComponent<ArrowController>().impactEffect = impact;

        // Ground tops lie at y 0, each strip being centred at y -0.5 with height 1. This strip,
        // centred at 35 and 94 wide, spans x -12 to 82; the next spans 86 to 100, and the pit
        // trigger at 84, 4 wide, fills the gap from 82 to 86.
        Box<BoxCollider2D>(Make("Ground", 35, -0.5f, null, "Untagged", "Ground"), 94, 1);
        Box<BoxCollider2D>(Make("GroundAfterPit", 93, -0.5f, null, "Untagged", "Ground"), 14, 1);
        // Trigger bounds of 112 by 20 around (44, 4) cover x -12 to 100 and y -6 to 14, matching
        // the ground's full span.
        Collider2D bounds = Box<PolygonCollider2D>(Make("LevelBounds", 44, 4), 112, 20, 0, 0, true);

        GameObject camera = Make("Main Camera", 0, 2, null, "MainCamera");
        // z -10 puts the camera in front of the z 0 plane that Make gives every other object.
        camera.transform.localPosition.z = -10;
        camera.AddComponent<Camera>();
        camera.AddComponent<CursorController>();
        GameObject backgrounds = Make("Backgrounds", 0, 2);
        Make("Sky", 0, 0, backgrounds).AddComponent<SpriteRenderer>();
        Make("Hills", 0, -1, backgrounds).AddComponent<SpriteRenderer>();

        GameObject hero = Make("Player", 0, 0, null, "Player", "Player");
        Body(hero, 2);
        // Offset 0.5 with height 1 puts the collider's bottom at the player's origin, so that
        // origin marks its feet, level with the ground top at y 0.
        Box<BoxCollider2D>(hero, 0.8f, 1, 0, 0.5f);
        var move = hero.AddComponent<PlayerMovementController>();
        hero.AddComponent<PlayerHealthController>().blood = blood;
        GameObject looks = Make("DefaultVisual", 0, 0, hero), sword = Make("SwordVisual", 0, 0, hero), bow = Make("BowVisual", 0, 0, hero);
        move.defaultAnim = Anim(looks);
        // The attack clip's events come at 0.15 s and 0.35 s of 0.45 s, about frames 9 and 21 at
        // 60 per second. In Unity an animation event calls the named method on the animated
        // object's scripts; here that object is SwordVisual, which gets SwordHitboxController
        // below.
        move.swordAnim = Anim(sword, Clip("idle", 1, true), Clip("light_attack", 0.45f, false, At(0.15f, "SetSwordHitboxActive"), At(0.35f, "SetSwordHitboxPassive")));
        move.bowAnim = Anim(bow, Clip("idle", 1, true), Clip("light_attack", 0.5f, false));
        move.defaultSprite = Picture(looks, "Hero");
        move.swordSprite = Picture(sword, "HeroSword");
        move.bowSprite = Picture(bow, "HeroBow");
        // Both visuals start hidden, so the state line reports weapon none until one of them is
        // shown.
        sword.SetActive(false);
        bow.SetActive(false);
        // Local (0.8, 0.5) places the hitbox, as a child, just ahead of the player at mid height.
        move.swordHitbox = Make("SwordHitbox", 0.8f, 0.5f, hero);
        var attack = move.swordHitbox.AddComponent<PlayerAttackController>();
        attack.swordHitbox = Box<BoxCollider2D>(move.swordHitbox, 1, 1, 0, 0, true);
        attack.impactEffect = impact;
        sword.AddComponent<SwordHitboxController>().swordHitbox = move.swordHitbox;
        move.projectileSpawnPoint = Make("ProjectileSpawnPoint", 0.6f, 0.5f, hero).transform;
        move.arrow = arrow;
        move.backgrounds = backgrounds.transform;
        move.screenBounds = bounds;
        move.knockbackTime = 0.2f;
        move.knockbackPower = 6;
        move.movementSpeed = 5;
        move.jumpSpeed = 10;
        // The mask comes from the layer name Ground, which both ground strips use.
        move.groundLayer = LayerMask.GetMask("Ground");
        move.groundCheckDistance = 0.1f;

        // A trigger at x 3 offers the sword, before the dummy at x 6.
        Box<BoxCollider2D>(Make("SwordPickup", 3, 0.5f), 0.6f, 0.6f, 0, 0, true).gameObject.AddComponent<WeaponPickupController>().weaponName = "sword";

        GameObject dummy = Make("Dummy", 6, 0, null, "Dummy", "EnemyLayer");
        Box<BoxCollider2D>(dummy, 0.8f, 1.6f, 0, 0.8f, true);
        Anim(dummy, Clip("idle", 1, true), Clip("hit", 0.3f, false));
        dummy.AddComponent<DummyController>().impactEffect = impact;

        GameObject crate = Make("Crate", 9, 0, null, "Crate", "EnemyLayer");
        Box<BoxCollider2D>(crate, 1, 1, 0, 0.5f, true);
        Anim(crate, Clip("idle", 1, true), Clip("hit", 0.3f, false), Clip("break", 0.5f, false));
        var crateController = crate.AddComponent<CrateController>();
        crateController.impactEffect = impact;
        crateController.coinPrefab = coin;
        crateController.coinAmount = 3;

        // The block hangs at y 3.5 with a solid 1 by 1 box; its BottomPoint child at local -0.5
        // marks the lower face, at y 3 in the world.
        GameObject block = Make("Block", 12, 3.5f);
        Box<BoxCollider2D>(block, 1, 1);
        Anim(block, Clip("idle", 1, true), Clip("mat", 0.3f, false));
        var blockController = block.AddComponent<BlockController>();
        blockController.bottomPoint = Make("BottomPoint", 0, -0.5f, block).transform;
        blockController.playerLayer = LayerMask.GetMask("Player");
        blockController.coinPrefab = coin;

        // Loose pickups at x 15, 16 and 18, their centres 0.5 above the ground.
        Collectible("Coin", "Coin", 15, 0.5f, null, pickup);
        Collectible("Coin", "Coin", 16, 0.5f, null, pickup);
        Collectible("HealthPotion", "HealthPotion", 18, 0.5f, null, pickup).GetComponent<CollectiblesScript>().healAmount = 25;

        GameObject lantern = Make("Lantern", 21, 0);
        Box<BoxCollider2D>(lantern, 2, 3, 0, 1.5f, true);
        var lanternController = lantern.AddComponent<LanternController>();
        // These three fields are private and serialized, so they go through SetSerialized; the
        // sprites are blank and carry only a name.
        SetSerialized(lanternController, "lanternSpriteRenderer", lantern.AddComponent<SpriteRenderer>());
        SetSerialized(lanternController, "lanternOnSprite", new Sprite { name = "LanternOn" });
        SetSerialized(lanternController, "lanternOffSprite", new Sprite { name = "LanternOff" });
        lanternController.lanternOnSound = Audio(Make("LanternOnSound", 0, 0, lantern), "LanternOn");
        lanternController.lanternOffSound = Audio(Make("LanternOffSound", 0, 0, lantern), "LanternOff");

        GameObject smith = Make("Blacksmith", 24, 0);
        // The looping hammer clip fires PlaySound halfway through each 1 s cycle.
        Anim(smith, Clip("hammer", 1, true, At(0.5f, "PlaySound")));
        smith.AddComponent<BlacksmithSounds>().audioSources = new[] { Audio(Make("HammerSound", 0, 0, smith), "Hammer") };

        GameObject lever = Make("Lever", 27, 0);
        Box<PolygonCollider2D>(lever, 0.6f, 1, 0, 0.5f, true);
        Anim(lever, Clip("idle", 1, true), Clip("switch", 0.3f, false));
        lever.AddComponent<LeverController>();
        // The door is a solid 1 by 6 box from y 0 to 6, with no script of its own.
        Box<BoxCollider2D>(Make("Door", 30, 0), 1, 6, 0, 3);

        GameObject boar = Make("Boar", 40, 0, null, "Boar", "EnemyLayer");
        Body(boar, 1);
        Box<PolygonCollider2D>(boar, 1.6f, 1, 0, 0.5f);
        Anim(boar, Clip("idle", 1, true), Clip("dead", 0.5f, false));
        var boarController = boar.AddComponent<BoarController>();
        boarController.walkingSpeed = 2;
        boarController.runningSpeed = 4;
        boarController.spawnLoot = potion;
        boarController.bleedEffect = bleed;
        // Each enemy's bar maximum, 3, equals its maxHealth.
        boarController.HealthBar = Bar(boar, 3);
        boarController.scanRadius = 5;
        boarController.chargeTime = 1;
        boarController.maxHealth = 3;

        GameObject bat = Make("Bat", 50, 2.5f, null, "Bat", "EnemyLayer");
        Body(bat, 0);
        Box<EdgeCollider2D>(bat, 0.8f, 0.5f, 0, 0, true);
        // The bat has a trigger edge collider and a second, solid box that starts disabled.
        Box<BoxCollider2D>(bat, 0.8f, 0.5f).enabled = false;
        Anim(bat, Clip("idle", 1, true), Clip("attack", 0.3f, false), Clip("die", 0.5f, false));
        var batController = bat.AddComponent<BatController>();
        batController.batSpeed = 3;
        batController.scanAreaRadius = 5;
        batController.spawnLoot = coin;
        batController.bleedEffect = bleed;
        batController.batHealthBar = Bar(bat, 3);
        batController.attackTime = 1;
        batController.maxHealth = 3;

        GameObject spider = Make("Spider", 60, 0, null, "Spider", "EnemyLayer");
        Body(spider, 1);
        Box<BoxCollider2D>(spider, 1.4f, 0.8f, 0, 0.4f, true);
        Box<PolygonCollider2D>(Make("SpiderBody", 0, 0, spider), 1, 0.6f, 0, 0.3f);
        Anim(spider, Clip("idle", 1, true), Clip("attack", 0.4f, false), Clip("die", 0.5f, false));
        var spiderController = spider.AddComponent<SpiderController>();
        // The patrol points are children 3 to either side, at x 57 and 63 when built.
        spiderController.positions = new[] { Make("SpiderPoint1", -3, 0, spider).transform, Make("SpiderPoint2", 3, 0, spider).transform };
        spiderController.spawnLoot = coin;
        spiderController.bleedEffect = bleed;
        spiderController.spiderHealthbar = Bar(spider, 3);
        spiderController.maxHealth = 3;
        spiderController.spiderScanDistance = 4;
        spiderController.spiderSpeed = 2;
        spiderController.timeToWait = 1;

        // No clips are given, so Anim supplies a looping idle; the patrol points lie at x 20 and
        // 30.
        GameObject bird = Make("Bird", 25, 6);
        Anim(bird);
        var birdController = bird.AddComponent<BirdController>();
        birdController.positions = new[] { Make("BirdPoint1", -5, 0, bird).transform, Make("BirdPoint2", 5, 0, bird).transform };
        birdController.birdMovementSpeed = 2;
        birdController.birdWaitTime = 1;

        GameObject spikes = Make("DamageZone", 70, 0);
        Box<BoxCollider2D>(spikes, 1, 0.5f, 0, 0.25f, true);
        spikes.AddComponent<DamageController>().sfx = Audio(spikes, "SpikesLoop");
        GameObject swing = Make("SwingingObstacle", 76, 5);
        Box<BoxCollider2D>(swing, 1, 1, 0, -4, true);
        var obstacle = swing.AddComponent<ObstacleController>();
        obstacle.minZ = -45;
        obstacle.maxZ = 45;
        Box<BoxCollider2D>(Make("Pit", 84, -3), 4, 1, 0, 0, true).gameObject.AddComponent<Deathfall>();

        GameObject flag = Make("FinishFlag", 92, 0);
        Box<BoxCollider2D>(flag, 0.5f, 2, 0, 1, true);
        var finish = flag.AddComponent<FinishFlag>();
        finish.finish = finishPanel;
        finish.label = label;
        Audio(Make("FlagSound", 0, 0, flag), "WinClip");
        // The exit at x -8 names EntryScene, the scene it sits in, so its target is this same
        // scene.
        Box<BoxCollider2D>(Make("Exit", -8, 0), 1, 2, 0, 1, true).gameObject.AddComponent<ChangeScene>().sceneName = "EntryScene";
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to it; z is always 0.
    /// </summary>
    private static GameObject Make(string name, float x, float y, GameObject parent = null, string tag = "Untagged", string layer = "Default") {
        var go = new GameObject(name) { tag = tag, layer = System.Array.IndexOf(Engine.layers, layer) };
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// One helper serves every 2D collider kind: size is the box, offset its centre from the
    /// origin, and trigger makes it non-solid.
    /// </summary>
    private static T Box<T>(GameObject go, float width, float height, float x = 0, float y = 0, bool trigger = false) where T : Collider2D, new() {
        var box = go.AddComponent<T>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(x, y);
        box.isTrigger = trigger;
        return box;
    }

    private static void Body(GameObject go, float gravityScale) => go.AddComponent<Rigidbody2D>().gravityScale = gravityScale;

    private static AnimationClip Clip(string name, float length, bool loop, params AnimationEvent[] events) =>
        new AnimationClip { name = name, length = length, loop = loop, events = events };

    private static AnimationEvent At(float time, string functionName) => new AnimationEvent { time = time, functionName = functionName };

    private static Animator Anim(GameObject go, params AnimationClip[] clips) {
        var animator = go.AddComponent<Animator>();
        // An object given no clips still gets a one-second looping idle.
        animator.clips = clips.Length > 0 ? clips : new[] { Clip("idle", 1, true) };
        return animator;
    }

    private static AudioSource Audio(GameObject go, string clip) {
        var source = go.AddComponent<AudioSource>();
        source.resource = new AudioResource { name = clip };
        return source;
    }

    private static SpriteRenderer Picture(GameObject go, string name) {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite { name = name };
        return renderer;
    }

    private static Slider Bar(GameObject enemy, float max) {
        // The bar is named after its enemy, as in BoarHealthBar, and placed 1.5 above it.
        var bar = Make(enemy.name + "HealthBar", 0, 1.5f, enemy).AddComponent<Slider>();
        bar.maxValue = max;
        return bar;
    }

    // An effect plays its one clip, whose last event removes it.
    private static GameObject Effect(string name, GameObject parent) {
        GameObject effect = Make(name, 0, 0, parent);
        // The Destroy event sits at the clip's full 0.5 s length, about 30 frames.
        Anim(effect, Clip("play", 0.5f, false, At(0.5f, "Destroy")));
        effect.AddComponent<Destroyer>();
        return effect;
    }

    /// <summary>
    /// The object name and collectibleType are set separately, though every call here passes the
    /// same string for both.
    /// </summary>
    private static GameObject Collectible(string name, string type, float x, float y, GameObject parent, GameObject effect) {
        GameObject item = Make(name, x, y, parent);
        Box<BoxCollider2D>(item, 0.5f, 0.5f, 0, 0, true);
        var script = item.AddComponent<CollectiblesScript>();
        script.collectibleType = type;
        script.effect = effect;
        return item;
    }

    // A private field the scene sets ([SerializeField]).
    private static void SetSerialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
