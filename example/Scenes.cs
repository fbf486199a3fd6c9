// Unity's part of the game, done in code: the three scenes and the prefabs they reference, built as
// Unity would load them from the scene and prefab files. Art is a blank placeholder.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    // The layers keep apart what Unity's collision matrix would; Chronoshield looks for enemies on layer 9.
    public const int PlayerLayer = 8, EnemyLayer = 9, UPTriggerLayer = 10, UPLayer = 11, RangeLayer = 12,
        EnemyShotLayer = 13, TailPieceLayer = 14, SolidLayer = 15, ShotLayer = 16, FlamethrowerLayer = 17, WormTailLayer = 18;

    /// <summary>
    /// Each row lists a layer, then the layers it collides with. Layer collision is symmetric in
    /// Unity, so each pair is listed once. For example, enemy shots (13) meet the player through
    /// the first row, and meet solids and tail pieces through their own row.
    /// </summary>
    static readonly int[][] layersThatMeet =
    {
        new[] { PlayerLayer, 0, EnemyLayer, EnemyShotLayer, RangeLayer, WormTailLayer, SolidLayer },
        new[] { EnemyLayer, ShotLayer, RangeLayer, TailPieceLayer, SolidLayer, FlamethrowerLayer },
        new[] { UPTriggerLayer, UPLayer },
        new[] { EnemyShotLayer, SolidLayer, TailPieceLayer },
        new[] { ShotLayer, SolidLayer, TailPieceLayer },
        new[] { SolidLayer, FlamethrowerLayer },
    };

    /// <summary>
    /// One mixer is shared by every scene: SoundControl and Menu get it here, and Program reads its
    /// MusicVolume and EffectsVolume.
    /// </summary>
    public static readonly AudioMixer Mixer = new AudioMixer { name = "AudioMixer" };

    public static void Register()
    {
        // First, every pair that has a layer of 8 or more stops colliding, while layers 0 to 7
        // keep colliding with one another. Then the listed pairs are switched back on. Run in the
        // other order, the first loop would undo the second.
        for (int a = 0; a < 32; a++)
            for (int b = 0; b < 32; b++)
                Physics.IgnoreLayerCollision(a, b, a >= 8 || b >= 8);
        foreach (int[] meets in layersThatMeet)
            foreach (int other in meets.Skip(1))
                Physics.IgnoreLayerCollision(meets[0], other, false);

        // Each builder runs when its scene is loaded by name and creates all of that scene's
        // objects.
        SceneManager.AddScene("Splash", BuildSplash);
        SceneManager.AddScene("Menu", BuildMenu);
        SceneManager.AddScene("TwinDimensions", BuildGame);
    }

    // --- building blocks ---

    static GameObject Node(string name, GameObject parent = null, string tag = "Untagged", int layer = 0, Vector3 position = default)
    {
        GameObject go = new GameObject(name) { tag = tag, layer = layer };
        // SetParent with false keeps local values, so the next line places the node relative to
        // its parent; a null parent leaves it at the scene root.
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Panel(string name, GameObject parent, float x = 0, float y = 0)
    {
        // UI objects get a RectTransform, and anchoredPosition3D offsets them from their anchor.
        // The menu's side panels start at x 1500 or y ±800, while MainMenu sits at the origin.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent) go.transform.SetParent(parent.transform, false);
        ((RectTransform)go.transform).anchoredPosition3D = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Prefab(GameObject go)
    {
        // Marks the object as a prefab and returns it, so a prefab can be built inline where a
        // field wants it.
        Engine.MarkAsPrefab(go);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        // set runs only after AddComponent returns, so anything the component does inside
        // AddComponent sees the field defaults, not the values set here.
        T component = go.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    /// <summary>
    /// An empty mono clip at 44100 Hz, seconds long; the 120-second music tracks hold 5,292,000
    /// samples.
    /// </summary>
    static AudioSource Sound(GameObject go, string clip, bool loop = false, int seconds = 1) =>
        Add<AudioSource>(go, s => { s.clip = AudioClip.Create(clip, seconds * 44100, 1, 44100, false); s.loop = loop; });

    /// <summary>
    /// Each particle effect sits on its own named child and lasts 0.5 s; only those made with
    /// playOnAwake true start by themselves.
    /// </summary>
    static ParticleSystem Effect(GameObject parent, string name, bool playOnAwake = false) =>
        Add<ParticleSystem>(Node(name, parent), p => { p.playOnAwake = playOnAwake; p.duration = 0.5f; });

    /// <summary>
    /// A child named Model carries the renderer, scaled evenly: for example 0.2 for shots and 0.5
    /// for power-ups.
    /// </summary>
    static void Model(GameObject parent, float scale = 1) =>
        Add<MeshRenderer>(Node("Model", parent)).transform.localScale = Vector3.one * scale;

    /// <summary>
    /// Each label, button and slider gets its own panel, so the control carries the name Program
    /// looks it up by.
    /// </summary>
    static Text Label(GameObject parent, string name, string text) => Add<Text>(Panel(name, parent), t => t.text = text);

    static Button Button(GameObject parent, string name, UnityAction onClick) =>
        Add<Button>(Panel(name, parent), b => b.onClick.AddListener(onClick));

    static void Slider(GameObject parent, string name, UnityAction<float> onValueChanged) =>
        Add<Slider>(Panel(name, parent), s => s.onValueChanged.AddListener(onValueChanged));

    // --- scenes ---

    static void BuildSplash()
    {
        GameObject sound = Node("SoundControl");
        // The two looping 120-second music sources are AudioSources on the SoundControl object
        // itself, and SoundControl gets the shared mixer.
        Add<SoundControl>(sound, s => { s.audioMixer = Mixer; s.menuMusic = Sound(sound, "MenuMusic", true, 120); s.gameMusic = Sound(sound, "GameMusic", true, 120); });

        GameObject debug = Node("ObjectDebug");
        Add<ObjectDebug>(debug);
        Add<SetTargetFramerate>(debug);

        GameObject splash = Panel("SplashScreen", null);
        Label(splash, "Title", "Twin Dimensions");
        // Add returns the new SplashScreen, whose Continue becomes the button's listener.
        Button(splash, "Continue", Add<SplashScreen>(splash).Continue);
    }

    static void BuildMenu()
    {
        GameObject root = Panel("Menu", null);
        Menu menu = Add<Menu>(root, m => m.audioMixer = Mixer);
        Sound(root, "Button");

        GameObject main = Panel("MainMenu", root);
        Button(main, "Play", menu.Play);
        Button(main, "ShowOptions", menu.ShowOptions);
        Button(main, "ShowCredits", menu.ShowCredits);
        Button(main, "ShowUpgrades", menu.ShowUpgrades);

        // The loading panel starts 1500 across, at the same place as the options panel.
        Label(Panel("Loading", root, 1500), "LoadingText", "Loading...");

        GameObject options = Panel("Options", root, 1500);
        Slider(options, "EffectsSlider", menu.SetEffectsVolume);
        Slider(options, "MusicSlider", menu.SetMusicVolume);
        Button(options, "ReturnFromOptions", menu.ReturnFromOptions);

        GameObject credits = Panel("Credits", root, 0, 800);
        Label(credits, "CreditsText", "Made by Qualerix, music by Telrizo");
        Button(credits, "VisitQualerix", menu.VisitQualerix);
        Button(credits, "VisitTelrizo", menu.VisitTelrizo);
        Button(credits, "ReturnFromCredits", menu.ReturnFromCredits);

        GameObject upgrades = Panel("Upgrades", root, 0, -800);
        Label(upgrades, "UpgradePoints", "");
        Label(upgrades, "EarnedUPNotification", "+300 UP");
        Button(upgrades, "GetMoreUP", menu.AddUP);
        // buy and names run in parallel: index 2 pairs ExtraLives with UpgradeExtraLives. The loop
        // counts names, so a shorter buy array would throw.
        UnityAction[] buy = { menu.UpgradeFirerate, menu.UpgradeRapidFireDuration, menu.UpgradeExtraLives, menu.UpgradePowerUpDrops,
            menu.UpgradeLaserDuration, menu.UpgradeHelperDuration, menu.UpgradeUPCollectRange, menu.UpgradeRocketsDuration, menu.UpgradeUPDrops };
        string[] names = { "Firerate", "RapidFireDuration", "ExtraLives", "PowerUpDrops", "LaserDuration", "HelperDuration", "UPCollectRange", "RocketsDuration", "UPDrops" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject upgrade = Button(upgrades, names[i], buy[i]).gameObject;
            // Each upgrade button also carries a Text on its own object, and a child label named
            // after it plus Price, such as FireratePrice.
            Add<Text>(upgrade);
            Label(upgrade, names[i] + "Price", "");
        }
        Button(upgrades, "ResetUP", menu.ResetUP);
        Button(upgrades, "ResetUpgrades", menu.ResetUpgrades);
        Button(upgrades, "TonsOfUP", menu.TonsOfUP);
        Button(upgrades, "ReturnFromUpgrades", menu.ReturnFromUpgrades);
    }

    static void BuildGame()
    {
        // The two dimension roots are found later by tag; DimensionHandler gathers the spawners
        // under each.
        GameObject dimension0 = Node("Dimension0", tag: "Dimension0");
        GameObject dimension1 = Node("Dimension1", tag: "Dimension1");
        // Dimension 1 sits 20 units above dimension 0: arena floors at -0.5 and 19.5, walls at 0
        // and 20. This matches the y below 10 split and the dimension × 20 height that
        // DimensionBomb uses.
        Add<MeshRenderer>(Node("Arena0", dimension0, position: new Vector3(0, -0.5f, 0)));
        Add<MeshRenderer>(Node("Arena1", dimension1, position: new Vector3(0, 19.5f, 0)));
        Walls(dimension0, 0);
        Walls(dimension1, 20);

        // Three sets of five spawner prefabs, one set for each of LevelBuilder's spawnersA,
        // spawnersB and spawnersC.
        GameObject[][] spawners = Spawners();
        Add<LevelBuilder>(Node("LevelBuilder", tag: "LevelBuilder"), l =>
        {
            l.player = PlayerPrefab();
            l.portal = Prefab(Node("Portal", tag: "Portal"));
            Add<SphereCollider>(l.portal, c => { c.isTrigger = true; c.radius = 1; });
            Add<Portal>(l.portal);
            Effect(l.portal, "Glow", true);
            // Obstacle footprints: a 6 × 1 wall, a 2 × 2 pillar and a 3 × 3 block.
            l.obstacles = new[] { Obstacle("Wall", 6, 1), Obstacle("Pillar", 2, 2), Obstacle("Block", 3, 3) };
            (l.spawnersA, l.spawnersB, l.spawnersC) = (spawners[0], spawners[1], spawners[2]);
        });
        // Prefabs live in fields of the scene objects that use them: the dimension bomb on
        // EnemyControl and the upgrade point on ScoreSystem.
        Add<EnemyControl>(Node("EnemyControl", tag: "EnemyControl"), e => e.dimensionBomb = DimensionBombPrefab());
        Add<ScoreSystem>(Node("ScoreSystem", tag: "ScoreSystem"), s => s.upgradePoint = UpgradePointPrefab());
        Add<DimensionHandler>(Node("DimensionHandler", tag: "DimensionHandler"));
        Node("PooledEnemies", tag: "PooledEnemies");
        Add<MoveTowardsTarget>(Node("PlayerLight"));

        // The camera is 15 units up and pitched 90 degrees, so it looks straight down on dimension
        // 0's arena.
        GameObject camera = Node("Main Camera", tag: "MainCamera", position: new Vector3(0, 15, 0));
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        Add<Camera>(camera);
        Sound(camera, "PortalTravel");
        GameObject overlay = Node("Overlay", camera);
        Node("Vignette", overlay);
        // Dimmer and the portal travel effect start inactive; PortalTravelEffect holds the latter
        // as its effect.
        Node("Dimmer", overlay).SetActive(false);
        GameObject travelEffect = Node("PortalTravelEffect", camera);
        Add<ParticleSystem>(travelEffect, p => p.playOnAwake = false);
        travelEffect.SetActive(false);
        Add<PortalTravelEffect>(camera, p => p.effect = travelEffect);

        BuildHUD();
    }

    // solid edges around the 28 x 28 arena that LevelBuilder fills
    static void Walls(GameObject dimension, float y)
    {
        // Walls stand at ±14.5 on x or z and are 1 thick, so their inner faces at ±14 enclose 28 ×
        // 28; y puts them at the dimension's height.
        foreach ((float x, float z) in new[] { (14.5f, 0f), (-14.5f, 0f), (0f, 14.5f), (0f, -14.5f) })
        {
            GameObject wall = Node("ArenaWall", dimension, "Obstacle", SolidLayer, new Vector3(x, y, z));
            // Walls with x 0 run along x and the others along z, each 30 long, so the corners
            // close.
            wall.transform.localScale = x == 0 ? new Vector3(30, 2, 1) : new Vector3(1, 2, 30);
            Add<BoxCollider>(wall);
        }
    }

    static void BuildHUD()
    {
        GameObject ui = Panel("UI", null);
        ui.tag = "UI";
        UserInterface hud = Add<UserInterface>(ui);
        Sound(ui, "Button");
        Label(ui, "Lives", "");
        Label(ui, "Score", "");
        Label(ui, "Multiplier", "");
        // WaveNotification gets a bare Text with no starting string, 50 above the centre.
        Add<Text>(Panel("WaveNotification", ui, 0, 50));
        Add<Image>(Panel("SpecialMeter", ui));
        Label(ui, "Special", "Special");

        // The game-over and pause screens start away from the centre, 1000 up and 1500 across.
        // They reuse the names Score, Restart and ReturnToMenu from elsewhere.
        GameObject gameOver = Panel("GameOverScreen", ui, 0, 1000);
        Label(gameOver, "Score", "");
        Label(gameOver, "NewHiScore", "");
        Button(gameOver, "UpgradePointContinue", hud.UpgradePointContinue);
        Label(gameOver, "NotEnoughUP", "Not enough UP");
        Label(gameOver, "CurrentUP", "");
        Label(gameOver, "UpgradePointsCollected", "");
        Button(gameOver, "FreeContinue", hud.FreeContinue);
        Button(gameOver, "Restart", hud.Restart);
        Button(gameOver, "ReturnToMenu", hud.ReturnToMenu);

        GameObject pause = Panel("PauseScreen", ui, 1500);
        Button(pause, "HidePauseScreen", hud.HidePauseScreen);
        Button(pause, "Restart", hud.Restart);
        Button(pause, "ReturnToMenu", hud.ReturnToMenu);

        Button(ui, "ShowPauseScreen", hud.ShowPauseScreen);
        // The FPS component shares the label's object.
        Add<FPS>(Label(ui, "FPS", "").gameObject);
    }

    // --- prefabs ---

    static GameObject PlayerPrefab()
    {
        // The player is on layer 8 and collides with the default layer, enemies, enemy shots,
        // range triggers, worm tails and solids.
        GameObject player = Prefab(Node("Player", tag: "Player", layer: PlayerLayer));
        Add<Rigidbody>(player, r => r.drag = 10);
        Add<SphereCollider>(player);
        // Only the Laser sound loops.
        foreach (string sound in new[] { "Fire", "PlayerDestroy", "PlayerSpawn", "Laser", "UPCollect" }) Sound(player, sound, sound == "Laser");
        Add<PlayerInput>(player);
        Add<PlayerMovement>(player);
        // Plain shots deal 1 at speed 20 and rockets deal 5 at speed 12; each call builds a new
        // prefab.
        Add<PlayerFiring>(player, f => { f.projectile = Shot("Projectile", 1, 20, false); f.rocket = Shot("Rocket", 5, 12, true); });
        Add<PlayerAudio>(player);
        Add<PlayerDamage>(player, d => { d.standardShieldColor = new Color32(0, 200, 255, 255); d.endShieldColor = new Color32(255, 60, 0, 255); });
        Add<Chronoshield>(player, c => c.enabled = false);
        Model(player);
        // Of these effects, only Trail and Thrusters play on awake.
        foreach (string effect in new[] { "DamageEffect", "Trail", "Shield", "SpawnEffect", "Glow", "Distortion", "Thrusters", "Sparks" })
            Effect(player, effect, effect == "Trail" || effect == "Thrusters");
        // The flamethrower is a child on layer 17, meeting only enemies and solids. Its box
        // reaches from the player to 6 units ahead (centre 3, length 6).
        ParticleSystem flamethrower = Effect(player, "Flamethrower");
        flamethrower.gameObject.layer = FlamethrowerLayer;
        Add<Laser>(flamethrower.gameObject);
        Add<BoxCollider>(flamethrower.gameObject, b => { b.center = new Vector3(0, 0, 3); b.size = new Vector3(1, 1, 6); });
        // Layer 10 meets only upgrade points on layer 11; UpgradePoint also checks this child's
        // name.
        Add<SphereCollider>(Node("UpgradePointTrigger", player, layer: UPTriggerLayer), c => c.isTrigger = true);
        return player;
    }

    static GameObject Shot(string name, int damage, float speed, bool rocket)
    {
        // Shots are kinematic triggers on layer 16, meeting enemies, tail pieces and solids.
        GameObject shot = Prefab(Node(name, tag: "Projectile", layer: ShotLayer));
        Add<Rigidbody>(shot, r => r.isKinematic = true);
        Add<SphereCollider>(shot, c => { c.isTrigger = true; c.radius = 0.2f; });
        Add<Projectile>(shot, p => { p.damage = damage; p.speed = speed; });
        Model(shot, 0.2f);
        Effect(shot, "HitEffect");
        if (rocket)
        {
            // The explosion is a separate inactive prefab held by the Rocket.
            GameObject explosion = Prefab(Node("RocketExplosion"));
            Effect(explosion, "Explosion", true);
            explosion.SetActive(false);
            Add<Rocket>(shot, r => r.rocketExplosion = explosion);
            Sound(shot, "Explosion");
        }
        return shot;
    }

    static GameObject Obstacle(string name, float width, float depth)
    {
        // Obstacles are solid, tagged NavMeshObstacle and scaled width × 1 × depth.
        GameObject obstacle = Prefab(Node(name, tag: "NavMeshObstacle", layer: SolidLayer));
        obstacle.transform.localScale = new Vector3(width, 1, depth);
        Add<MeshRenderer>(obstacle);
        Add<BoxCollider>(obstacle);
        return obstacle;
    }

    static GameObject PowerUp<T>(string name, Action<T> set = null) where T : MonoBehaviour
    {
        GameObject powerUp = Prefab(Node(name, tag: "PowerUp"));
        Add<SphereCollider>(powerUp, c => c.isTrigger = true);
        Add<PowerUp>(powerUp);
        Add<Rotate>(powerUp, r => { r.speed = 90; r.axis = Vector3.up; });
        // Adds the kind's own component, with T taken from the type of set; a null set just adds
        // it.
        Add(powerUp, set);
        Model(powerUp, 0.5f);
        return powerUp;
    }

    static GameObject HelperPrefab()
    {
        // A single helper prefab, on the range layer with a trigger of radius 5, handed to
        // HelperPowerUp.
        GameObject helper = Prefab(Node("Helper", layer: RangeLayer));
        Add<Helper>(helper);
        Add<LineRenderer>(helper, l => l.enabled = false);
        Sound(helper, "HelperLaser");
        Add<Rigidbody>(helper, r => r.isKinematic = true);
        Add<SpringJoint>(helper);
        Add<SphereCollider>(helper, c => { c.isTrigger = true; c.radius = 5; });
        Model(helper, 0.4f);
        return helper;
    }

    /// <summary>
    /// Every enemy gets the shared parts here, and then kind adds what sets that enemy apart.
    /// </summary>
    static GameObject Enemy(string name, int health, GameObject drop, bool engines, Action<GameObject> kind)
    {
        GameObject enemy = Prefab(Node(name, tag: "Enemy", layer: EnemyLayer));
        Add<Rigidbody>(enemy, r => r.isKinematic = true);
        Add<SphereCollider>(enemy);
        Sound(enemy, "EnemyHit");
        Sound(enemy, "EnemyDestroy");
        Add<Enemy>(enemy, e => { e.maxHealth = health; e.powerUpDrop = drop; e.hasEngineParticles = engines; });
        Model(enemy);
        Effect(enemy, "SpawnEffect");
        Effect(enemy, "DestroyEffect");
        // Only enemies made with engines get an engine effect, and that effect plays on awake.
        if (engines) Effect(enemy, "Engines", true);
        Effect(enemy, "Shield");
        kind(enemy);
        return enemy;
    }

    static GameObject Spawner(GameObject enemy, float spawnRate, float startDelay, bool randomMove, Action<Spawner> set = null)
    {
        // The spawner is named after its enemy; ShieldGeneratorSpawner is the name
        // DimensionHandler looks for.
        GameObject spawner = Prefab(Node(enemy.name + "Spawner", tag: "Spawner"));
        // Pools default to 8. set runs last, so it can override that, as the shield generator's 2
        // does.
        Add<Spawner>(spawner, s => { s.enemyToSpawn = enemy; s.spawnRate = spawnRate; s.startDelay = startDelay; s.pooledEnemies = 8; set?.Invoke(s); });
        if (randomMove) Add<RandomMove>(spawner);
        return spawner;
    }

    // Index 0 of each set is the shield generator's spawner; between them the enemies drop every power-up.
    static GameObject[][] Spawners()
    {
        // Built once, so all three sets share these power-up, enemy shot, tail piece and beam
        // prefabs.
        GameObject helper = HelperPrefab();
        GameObject[] powerUps =
        {
            PowerUp<HealthPowerUp>("HealthPowerUp"), PowerUp<ChronoshieldPowerUp>("ChronoshieldPowerUp"),
            PowerUp<HelperPowerUp>("HelperPowerUp", h => h.helper = helper), PowerUp<LaserPowerUp>("FlamethrowerPowerUp"),
            PowerUp<MultiplierPowerUp>("MultiplierPowerUp"), PowerUp<RapidFirePowerUp>("RapidFirePowerUp"), PowerUp<RocketsPowerUp>("RocketsPowerUp"),
        };
        GameObject enemyShot = Prefab(Node("EnemyShot", tag: "EnemyProjectile", layer: EnemyShotLayer));
        Add<Rigidbody>(enemyShot, r => r.isKinematic = true);
        Add<SphereCollider>(enemyShot, c => { c.isTrigger = true; c.radius = 0.2f; });
        Add<EnemyProjectile>(enemyShot, p => p.speed = 8);
        Model(enemyShot, 0.2f);
        Effect(enemyShot, "HitEffect");

        GameObject tailPiece = Prefab(Node("TailPiece", tag: "WormEnemyTailTrigger", layer: TailPieceLayer));
        Add<SphereCollider>(tailPiece, c => c.radius = 0.3f);
        Add<WormEnemyTailTrigger>(tailPiece);
        Effect(tailPiece, "DestroyEffect");

        GameObject beam = Prefab(Node("ShieldBeam"));
        Add<LineTargeting>(beam, l => l.lineRenderer = Add<LineRenderer>(beam));

        GameObject[][] sets = new GameObject[3][];
        for (int set = 0; set < 3; set++)
        {
            // Drops rotate through the seven power-ups by five per set: set 0 uses indices 0 to 4,
            // set 1 uses 5, 6, 0, 1, 2, and set 2 uses 3, 4, 5, 6, 0. Drop is called only within
            // this iteration, so the captured set still holds the current index.
            GameObject Drop(int index) => powerUps[(set * 5 + index) % powerUps.Length];
            sets[set] = new[]
            {
                Spawner(Enemy("ShieldGenerator", 5, Drop(0), false, e => Add<ShieldGeneratorEnemy>(e, s => s.beam = beam)), 30, 15, true,
                    s => { s.dimension = 1; s.pooledEnemies = 2; s.waveMode = true; s.gameObject.AddComponent<ShieldGeneratorSpawner>(); }),
                Spawner(Enemy("Follower", 1, Drop(1), true, e => { Add<NavMeshAgent>(e); Add<FollowPlayer>(e); }), 5, 1, true),
                Spawner(Enemy("LineMover", 1, Drop(2), true, e => Add<LineMove>(e)), 8, 3, false,
                    s => { s.spawnPattern = global::Spawner.SpawnPattern.Line; s.spawnAmount = 3; s.offset = new Vector3(1.5f, 0, 0); s.randomSpawnRotation = true; }),
                Spawner(Enemy("Worm", 3, Drop(3), false, Worm(tailPiece)), 10, 5, true),
                Spawner(Enemy("Shooter", 2, Drop(4), true, e =>
                {
                    Add<NavMeshAgent>(e);
                    Add<RandomNavMeshTarget>(e);
                    Add<FireTowardsPlayer>(e, f => { f.projectile = enemyShot; f.fireRate = 1.5f; });
                    // FiringRange is a trigger child of radius 6 on the range layer, which meets
                    // the player.
                    Add<SphereCollider>(Node("FiringRange", e, layer: RangeLayer), c => { c.isTrigger = true; c.radius = 6; });
                }), 7, 4, true),
            };
        }
        return sets;
    }

    static Action<GameObject> Worm(GameObject tailPiece) => worm =>
    {
        Add<NavMeshAgent>(worm);
        Add<SnakeMove>(worm);
        // The tail effect is on layer 18, which meets only the player. Its box spans the 3 units
        // behind the worm (centre -1.5, length 3).
        ParticleSystem tail = Effect(worm, "Tail", true);
        tail.gameObject.layer = WormTailLayer;
        // Pools 20 copies of the TailPiece prefab.
        Add<WormEnemyTail>(tail.gameObject, t => { t.tailTrigger = tailPiece; t.pooledPieces = 20; });
        Add<BoxCollider>(tail.gameObject, b => { b.center = new Vector3(0, 0, -1.5f); b.size = new Vector3(0.6f, 1, 3); });
    };

    static GameObject UpgradePointPrefab()
    {
        GameObject point = Prefab(Node("UpgradePoint", tag: "UpgradePoint", layer: UPLayer));
        Add<SphereCollider>(point, c => { c.isTrigger = true; c.radius = 0.3f; });
        Add<UpgradePoint>(point);
        Add<Rotate>(point, r => { r.speed = 90; r.axis = Vector3.up; });
        Model(point, 0.3f);
        // The particle limit is set through the ParticleMover's object, which is the RewardBeam
        // effect's child.
        Add<ParticleMover>(Effect(point, "RewardBeam", true).gameObject, m => m.GetComponent<ParticleSystem>().maxParticles = 10);
        return point;
    }

    static GameObject DimensionBombPrefab()
    {
        // The destroy effect is its own prefab, spawned by the bomb.
        GameObject effect = Prefab(Node("DimensionDestroyEffect", tag: "DimensionDestroyEffect"));
        Effect(effect, "Shockwave", true);
        // The bomb is on the solid layer, so shots and the flamethrower meet it. Its 50 health
        // compares with shot damage 1 and rocket damage 5.
        GameObject bomb = Prefab(Node("DimensionBomb", tag: "DimensionBomb", layer: SolidLayer));
        Add<SphereCollider>(bomb, c => c.radius = 1);
        Add<DimensionBomb>(bomb, b => { b.health = 50; b.dimensionDestroyEffect = effect; });
        Add<Rotate>(bomb, r => { r.speed = 45; r.axis = Vector3.up; });
        Model(bomb);
        return bomb;
    }
}
