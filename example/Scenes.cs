using LorbeNia.SpaceDefense.prototype;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The build's scenes, as Unity would load them: their objects and the scripts' inspector values.
/// Art is a blank SpriteRenderer.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.Register("MainMenu", MainMenu);
        Host.Register("Level001", Level001);
        Host.Register("Prototype", Prototype);
    }

    public static void MainMenu()
    {
        MainCamera();
        Make("Menu").AddComponent<MenuScript>();
    }

    public static void Level001()
    {
        MainCamera();
        GameObject scripts = Make("Scripts");
        scripts.AddComponent<LockMouse>();
        UpgradeScript upgrades = scripts.AddComponent<UpgradeScript>();

        GameObject canvas = Make("Canvas");
        EscMenu escMenu = canvas.AddComponent<EscMenu>();
        escMenu.pauseMenu = Hidden("PauseMenu", canvas);
        escMenu.Scripts = scripts;
        GameObject upgradePanel = Hidden("UpgradePanel", canvas);
        upgrades.coneShotUpgrade = Make("ConeShot", upgradePanel);
        upgrades.doubleShotUpgrade = Make("DoubleShot", upgradePanel);
        upgrades.tripleShotUpgrade = Make("TripleShot", upgradePanel);
        GameObject deathScreen = Hidden("DeathScreen", canvas);

        GameObject enemy = Prefab("Enemy", "Enemy", 0.5f, false);
        enemy.AddComponent<EnemyFSM>();
        enemy.AddComponent<EnemyStats>().dangerValue = 5;
        enemy.AddComponent<DamagePlayerOnTouch>();
        Prefab("EnemyBullet", "EnemyBullet", 0.2f, true).AddComponent<BulletScript>().Damage = 4;
        Prefab("Rammer", "Enemy", 0.5f, true);
        GameObject star = Prefab("Star", "Untagged", 0, false);

        WaveController waves = Make("WaveController").AddComponent<WaveController>();
        waves.waveText = Label("WaveText", canvas);
        waves.upgradePanel = upgradePanel;
        waves.enemies = new[] { enemy };
        waves.spawnValues = new Vector3(15, 10, 0);
        waves.spawnWait = 0.5f;
        waves.waveWait = 2;

        GameObject player = Make("Player", null, 0, -7);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        // Health before PlayerController, so a ship without lifes takes no input in that frame.
        player.AddComponent<Health>();
        PlayerController controller = player.AddComponent<PlayerController>();
        player.AddComponent<ShipStats>();
        player.AddComponent<CircleCollider2D>().radius = 0.5f;
        player.AddComponent<SpriteRenderer>();
        controller.scoreText = Label("ScoreText", canvas);
        controller.cashText = Label("CashText", canvas);
        controller.lifesText = Label("LifesText", canvas);
        controller.hullText = Label("HullText", canvas);
        controller.shieldText = Label("ShieldText", canvas);
        controller.DeathScreen = deathScreen;
        controller.SNozzle = Nozzle("SNozzle", player, 0, -6.5f);
        controller.DNozzleL = Nozzle("DNozzleL", player, -0.5f, -7);
        controller.DNozzleR = Nozzle("DNozzleR", player, 0.5f, -7);
        PatternLibrary patterns = Make("PatternLibrary", player, 0, -7).AddComponent<PatternLibrary>();
        patterns.xmlFile = new[] { Pattern("single"), Pattern("cone"), Pattern("side"), Pattern("triple") };
        controller.Shield = Make("Shield", player, 0, -7);
        controller.Shield.AddComponent<SpriteRenderer>();

        Make("Drone", null, 5, -5).AddComponent<DroneFSM>().player = player.transform;

        BackgroundSpawner background = Make("Background").AddComponent<BackgroundSpawner>();
        background.spawnableObjects = new[] { star, null };
        background.spawnValues = new Vector3(20, 14, 5);
        background.spawnWait = 1;
    }

    public static void Prototype()
    {
        MainCamera();
        PlayerController2 ship = Make("Ship").AddComponent<PlayerController2>();
        ship.scoreText = Label("Score", null);
        ship.cashText = Label("Cash", null);
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.position = new Vector3(x, y);
        return gameObject;
    }

    private static GameObject Hidden(string name, GameObject parent)
    {
        GameObject gameObject = Make(name, parent);
        gameObject.SetActive(false);
        return gameObject;
    }

    private static Text Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    private static void MainCamera()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        Camera lens = camera.AddComponent<Camera>();
        lens.orthographicSize = 12;
        lens.pixelWidth = 1920;
        lens.pixelHeight = 1080;
    }

    private static GameObject Prefab(string name, string tag, float radius, bool trigger)
    {
        GameObject prefab = Make(name);
        prefab.tag = tag;
        if (radius > 0)
        {
            CircleCollider2D collider = prefab.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            collider.isTrigger = trigger;
        }
        prefab.AddComponent<SpriteRenderer>();
        return Host.MakePrefab(prefab);
    }

    private static GameObject Nozzle(string name, GameObject player, float x, float y)
    {
        GameObject nozzle = Make(name, player, x, y);
        nozzle.AddComponent<BulletSourceScript>().enabled = false;
        return nozzle;
    }

    private static TextAsset Pattern(string name)
    {
        return new TextAsset("<?xml version=\"1.0\" ?>\n<bulletml/>") { name = name };
    }
}
