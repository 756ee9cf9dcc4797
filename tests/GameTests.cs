/*
 * Exercises the space-defense game through its scenes. Each test loads a scene with Play, advances
 * the host with Host.Run while feeding keys, axes, buttons and mouse positions, then reads state
 * back through named objects and their components. The helpers Player, Ship, Get, Shown and Count
 * all look objects up by name, so they need the scene loaded and those names present. Tests share
 * the host, time scale and cursor state, which is why parallel runs are disabled and each test
 * starts with Play.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LorbeNia.SpaceDefense.prototype;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of the game, then the rules they rest on, played in the example's scenes.
public class GameTests
{
    /// <summary>
    /// Evaluated on every access, so after a scene reload it finds the new player instead of
    /// holding the old one.
    /// </summary>
    private static PlayerController Player => Get<PlayerController>("Player");

    /// <summary>
    /// The ship's stats sit on the same Player object as the controller.
    /// </summary>
    private static ShipStats Ship => Get<ShipStats>("Player");

    // Starts afresh in a scene of the example, before its first frame.
    private static void Play(string scene)
    {
        // Invariant culture keeps number text such as "Cash: 2.50$" independent of the machine's
        // locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Reset comes before Register and Load, so the scenes are registered on a cleared host and
        // loaded from it.
        Host.Reset();
        Scenes.Register();
        Host.Load(scene);
    }

    private static T Get<T>(string name)
    {
        // GameObject.Find returns null for a missing name, so a wrong name fails here with a null
        // reference rather than in an assertion.
        return GameObject.Find(name).GetComponent<T>();
    }

    private static string Shown(string name)
    {
        // Reads the label a UI Text currently displays; used to compare HUD strings exactly.
        return Get<Text>(name).text;
    }

    private static GameObject Spawn(string prefab, float x, float y)
    {
        // Single throws unless exactly one prefab has the name; z is left at 0 as the game is 2D.
        return Object.Instantiate(Host.Prefabs.Single(p => p.name == prefab), new Vector3(x, y), Quaternion.identity);
    }

    private static int Count(string name)
    {
        // Matches exact names, so copies must be asked for as Instantiate names them, e.g.
        // "Enemy(Clone)".
        return Host.Objects.Count(o => o.name == name);
    }

    private static void Escape()
    {
        Host.PressKey(KeyCode.Escape);
        // The extra frames let the game react to the key before the caller asserts.
        Host.Run(2);
    }

    private static void ClearEnemies()
    {
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            // Unity defers Destroy to the end of the frame, so callers run the host before relying
            // on the enemies being gone.
            Object.Destroy(enemy);
        }
    }

    private static void AssertPaused(bool paused)
    {
        // Checks every side of pausing together: menu present, time at 0 or 1, player input off,
        // and cursor shown and free, or hidden and locked.
        Assert.Equal(paused, GameObject.Find("PauseMenu") != null);
        Assert.Equal(paused ? 0f : 1f, Time.timeScale);
        Assert.Equal(!paused, Player.enabled);
        Assert.Equal(paused, Cursor.visible);
        Assert.Equal(paused ? CursorLockMode.None : CursorLockMode.Locked, Cursor.lockState);
    }

    // The pattern each nozzle fires, "-" where it is silent.
    private static string Nozzles()
    {
        // Order is centre nozzle, then left and right side nozzles, e.g. "triple,side,side".
        return string.Join(",", new[] { "SNozzle", "DNozzleL", "DNozzleR" }.Select(Get<BulletSourceScript>)
            .Select(s => s.enabled ? s.xmlFile.name : "-"));
    }

    private static int Alpha(string name)
    {
        // Scales the 0 to 1 alpha to 0 to 255 and rounds, so one third becomes 85 and two thirds
        // 170.
        return (int)System.Math.Round(Get<SpriteRenderer>(name).color.a * 255);
    }

    [Fact]
    public void MainMenuQuitsAndStartsTheLevel()
    {
        Play("MainMenu");
        Host.Run(1);
        // Quitting is only recorded by the host, so the same menu can still start the level
        // afterwards.
        Get<MenuScript>("Menu").QuitGame();
        Assert.True(Host.QuitCalled);
        Get<MenuScript>("Menu").StartGame();
        // The scene change shows after a frame, hence the run before checking the scene and the
        // new player.
        Host.Run(1);
        Assert.Equal("Level001", Host.Scene);
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void PauseMenuPausesResumesLeavesAndQuits()
    {
        Play("Level001");
        Host.Run(2);
        Escape();
        AssertPaused(true);
        Escape();
        AssertPaused(false);
        // Pauses again so that ResumeGame, not the key, is shown to undo the pause.
        Escape();
        Get<EscMenu>("Canvas").ResumeGame();
        Host.Run(1);
        AssertPaused(false);

        Escape();
        Get<EscMenu>("Canvas").BackToMainMenu();
        Host.Run(1);
        Assert.Equal("MainMenu", Host.Scene);
        // Starting again after going back to the menu shows a second load of the level still
        // reaches its first wave with enemies.
        Get<MenuScript>("Menu").StartGame();
        Host.Run(200);
        Assert.Equal("Wave: 1", Shown("WaveText"));
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));
        Get<EscMenu>("Canvas").QuitGame();
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void CursorStaysLockedUntilFreed()
    {
        Play("Level001");
        Host.Run(1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Freeing the cursor from outside is undone by the next frame while locking is on.
        Cursor.lockState = CursorLockMode.None;
        Host.Run(1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Lock(false) turns that off; three frames pass to show the cursor stays free.
        Get<LockMouse>("Scripts").Lock(false);
        Host.Run(3);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Get<LockMouse>("Scripts").Lock(true);
        Host.Run(1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void AxesAndMouseSteerTheShipInsideTheView()
    {
        Play("Level001");
        Host.Run(1);
        Host.SetAxis("Horizontal", 1);
        Host.Run(2);
        // A full right axis gives a horizontal velocity of 30.
        Assert.Equal(30, Get<Rigidbody2D>("Player").velocity.x);
        // This long a run would carry the ship out of view if nothing held it, so x ends near the
        // right edge.
        Host.Run(120);
        // Kept in view before each physics step, so it may overshoot by one step.
        Assert.InRange(Player.transform.position.x, 20.3f, 21.5f);

        Host.SetAxis("Horizontal", 0);
        Host.SetAxis("Vertical", -1);
        Host.Run(60);
        // The bottom edge is held the same way, near -12.
        Assert.InRange(Player.transform.position.y, -12.6f, -12f);

        Host.SetAxis("Vertical", 0);
        Host.SetAxis("Mouse X", -0.5f);
        Host.Run(2);
        // With both axes at zero, a mouse X of -0.5 gives -15, the same factor of 30 as the keys.
        Assert.Equal(-15, Get<Rigidbody2D>("Player").velocity.x);
    }

    [Fact]
    public void HeldFireShootsEveryShootTimerAndReleaseSilences()
    {
        Play("Level001");
        Host.Run(1);
        Host.SetButton("Fire1", true);
        int shots = 0;
        // Counts rising edges: a shot is a frame where the centre nozzle turns from off to on, so
        // one left on for several frames counts once.
        for (int i = 0; i < 55; i++)
        {
            bool silent = !Get<BulletSourceScript>("SNozzle").enabled;
            Host.Run(1);
            if (silent && Get<BulletSourceScript>("SNozzle").enabled)
            {
                shots++;
                Assert.Equal("single,-,-", Nozzles());
            }
        }
        // Four edges in 55 frames of held fire pin the spacing set by the shoot timer.
        Assert.Equal(4, shots);

        // Waits until the nozzle is firing, so release is tested during a shot rather than between
        // shots.
        while (!Get<BulletSourceScript>("SNozzle").enabled)
        {
            Host.Run(1);
        }
        Host.SetButton("Fire1", false);
        Host.Run(1);
        Assert.Equal("-,-,-", Nozzles());
    }

    [Fact]
    public void ShotUpgradesPickTheNozzlesAndPatterns()
    {
        Play("Level001");
        Host.Run(1);
        List<string> fired = new List<string>();
        // Presses for one frame, records the pattern, then releases and waits five frames so the
        // next press starts from silence.
        void Fire()
        {
            Host.SetButton("Fire1", true);
            Host.Run(1);
            fired.Add(Nozzles());
            Host.SetButton("Fire1", false);
            Host.Run(5);
        }

        Player.coneShot = true;
        Fire();
        Player.doubleShot = true;
        Fire();
        Player.coneShot = false;
        Fire();
        Player.tripleShot = true;
        Fire();
        Player.respawn = true;
        Fire();
        // Cone wins while double is also set; double alone uses only the side nozzles; triple adds
        // the centre pattern to them; during respawn nothing fires.
        Assert.Equal(new[] { "cone,-,-", "cone,-,-", "-,side,side", "triple,side,side", "-,-,-" }, fired);
    }

    [Fact]
    public void HitsCostShieldAndRammingCostsALifeUntilRespawn()
    {
        Play("Level001");
        Host.Run(1);
        // Placed where it meets the ship in the first frame; the hit lowers shield to 2 and leaves
        // hull at 10.
        Spawn("EnemyBullet", 0, -7);
        Host.Run(1);
        Assert.Equal(2, Ship.shield);
        Assert.Equal(10, Ship.hull);
        Assert.Equal(Color.red, Get<SpriteRenderer>("Player").color);
        // The bullet is removed on hit, and the ship is red for a few frames before turning white
        // again.
        Assert.Equal(0, Count("EnemyBullet(Clone)"));
        Host.Run(5);
        Assert.Equal(Color.white, Get<SpriteRenderer>("Player").color);

        // Moving aside first means the later x of 0 proves the respawn moved the ship back.
        Host.SetAxis("Horizontal", 1);
        Host.Run(10);
        Host.SetAxis("Horizontal", 0);
        Host.Run(2);
        GameObject rammer = Spawn("Rammer", Player.transform.position.x, -7);
        Host.Run(1);
        // Removed right after contact so it cannot hit the respawned ship.
        Object.Destroy(rammer);
        // A ram empties the hull and takes one of three lifes, hiding the sprite at once.
        Assert.Equal(0, Ship.hull);
        Assert.Equal(2, Get<Health>("Player").lifes);
        Assert.False(Get<SpriteRenderer>("Player").enabled);
        // Still disabled 51 frames later; by 66 frames sprite, collider and input are back, with
        // hull 10 and shield 6.
        Host.Run(50);
        Assert.False(Player.enabled);
        Host.Run(15);
        Assert.True(Player.enabled && Get<SpriteRenderer>("Player").enabled && Get<CircleCollider2D>("Player").enabled);
        Assert.Equal(0, Player.transform.position.x, 2);
        Assert.Equal(10, Ship.hull);
        Assert.Equal(6, Ship.shield);
    }

    [Fact]
    public void BulletsTakeShieldThenHullAndAtLeastOne()
    {
        Play("Level001");
        Host.Run(1);
        // One shield point absorbs part of the hit and the remaining 3 come off hull, 10 to 7.
        Ship.shield = 1;
        Spawn("EnemyBullet", 0, -7);
        Host.Run(1);
        Assert.Equal((0, 7), (Ship.shield, Ship.hull));
        // A bullet set to zero damage still takes one hull point, 7 to 6.
        Spawn("EnemyBullet", 0, -7).GetComponent<BulletScript>().Damage = 0;
        Host.Run(1);
        Assert.Equal(6, Ship.hull);
    }

    [Fact]
    public void LastLifeShowsTheDeathScreenInsteadOfARespawn()
    {
        Play("Level001");
        Host.Run(1);
        Get<Health>("Player").lifes = 1;
        // Destroying the rammer in the frame it spawns still lets it hit, since Destroy waits for
        // the frame's end.
        Object.Destroy(Spawn("Rammer", 0, -7));
        Host.Run(120);
        Assert.NotNull(GameObject.Find("DeathScreen"));
        Assert.False(Player.enabled);
        Assert.False(Get<SpriteRenderer>("Player").enabled);
    }

    [Fact]
    public void HudFollowsTheValues()
    {
        Play("Level001");
        Host.Run(1);
        // Values set directly show after two frames; the hit leaves shield at 2, which gives the
        // panel alpha 85.
        Player.score = 5;
        Player.cash = 2.5f;
        Spawn("EnemyBullet", 0, -7);
        Host.Run(2);
        Assert.Equal(new[] { "Score: 5", "Cash: 2.50$", "Lifes: 3", "Hull: 10", "Shield: 2" },
            new[] { "ScoreText", "CashText", "LifesText", "HullText", "ShieldText" }.Select(Shown));
        Assert.Equal(85, Alpha("Shield"));
    }

    [Fact]
    public void ShieldAlphaStepsByThirdsOfMaxShield()
    {
        Play("Level001");
        Host.Run(1);
        // The table fits whole thirds of a max of 6: a third is 2, so shield 5 holds two thirds
        // (170) and 1 holds none (0).
        foreach ((int shield, int alpha) in new[] { (6, 255), (5, 170), (4, 170), (3, 85), (2, 85), (1, 0) })
        {
            Ship.shield = shield;
            Host.Run(1);
            Assert.Equal(alpha, Alpha("Shield"));
        }
        // With both at zero the shield is fully transparent rather than failing.
        Ship.shield = Ship.maxShield = 0;
        Host.Run(1);
        Assert.Equal(0, Alpha("Shield"));
    }

    [Fact]
    public void WavesComeWhenNoEnemyIsLeftAndGrowStronger()
    {
        Play("Level001");
        WaveController waves = Get<WaveController>("WaveController");
        GameObject rammer = Host.Prefabs.Single(p => p.name == "Rammer");
        // The rammer joins the pool with danger value 5, yet wave 1 at strength 12 brings two
        // plain enemies and no rammer.
        rammer.AddComponent<EnemyStats>().dangerValue = 5;
        waves.enemies = new[] { waves.enemies[0], rammer };
        Host.Run(200);
        Assert.Equal("Wave: 1", Shown("WaveText"));
        Assert.Equal((2, 0), (Count("Enemy(Clone)"), Count("Rammer(Clone)")));
        Assert.Equal(12, waves.waveStrength, 3);
        // With enemies still alive, 300 more frames keep wave 1.
        Host.Run(300);
        Assert.Equal("Wave: 1", Shown("WaveText"));

        ClearEnemies();
        Host.Run(2);
        // Clearing enemies ends the wave; finishing upgrades starts wave 2 with strength up 20%,
        // 12 to 14.4, and three enemies.
        waves.FinishBuyingUpgrades();
        Host.Run(220);
        Assert.Equal("Wave: 2", Shown("WaveText"));
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Assert.Equal(14.4, waves.waveStrength, 3);
    }

    [Fact]
    public void UpgradeScreenPausesBetweenWavesAndFinishResumesPlay()
    {
        Play("Level001");
        Host.Run(200);
        // A stray enemy bullet shows that ending the wave removes bullets.
        Spawn("EnemyBullet", 10, 5);
        ClearEnemies();
        Host.Run(3);
        Assert.Equal(0f, Time.timeScale);
        // Triple is not offered yet because the ship lacks double.
        Assert.Equal(new[] { "ConeShot", "DoubleShot" }, new[] { "ConeShot", "DoubleShot", "TripleShot" }.Where(n => GameObject.Find(n) != null));
        Assert.Equal(0, Count("EnemyBullet(Clone)"));
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(Player.enabled);

        // Input must work at once after finishing: the ship moves past x 1 and the centre nozzle
        // fires.
        Get<WaveController>("WaveController").FinishBuyingUpgrades();
        Host.SetAxis("Horizontal", 1);
        Host.Run(10);
        Host.SetButton("Fire1", true);
        Host.Run(1);
        Assert.Null(GameObject.Find("UpgradePanel"));
        AssertPaused(false);
        Assert.True(Player.transform.position.x > 1);
        Assert.Equal("single,-,-", Nozzles());
        Host.Run(150);
        Assert.Equal("Wave: 2", Shown("WaveText"));
    }

    [Fact]
    public void UpgradesOfferWhatTheShipLacksAndTripleOnTopOfDouble()
    {
        Play("Level001");
        Host.Run(1);
        UpgradeScript upgrades = Get<UpgradeScript>("Scripts");
        List<(bool, bool, bool)> offers = new List<(bool, bool, bool)>();
        foreach (System.Action buy in new System.Action[] { () => Player.coneShot = true, () => Player.doubleShot = true, () => Player.tripleShot = true })
        {
            buy();
            upgrades.RefreshUpgrades();
            offers.Add((upgrades.coneShotUpgrade.activeSelf, upgrades.doubleShotUpgrade.activeSelf, upgrades.tripleShotUpgrade.activeSelf));
        }
        // An upgrade is offered only while the ship lacks it, and triple only once double is
        // owned.
        Assert.Equal(new[] { (false, true, false), (false, false, true), (false, false, false) }, offers);
    }

    [Fact]
    public void EnemiesZigZagBetweenTheBordersFasterEachWave()
    {
        Play("Level001");
        Host.Run(1);
        Get<WaveController>("WaveController").wave = 2;
        EnemyFSM enemy = Spawn("Enemy", 0, 5).GetComponent<EnemyFSM>();
        // Wave 2 gives movementSpeed 0.0242, and a border distance of 1 keeps the turns near x -1
        // and 1.
        enemy.borderDistance = 1;
        Host.Run(1);
        Assert.Equal(0.0242f, enemy.movementSpeed, 5);

        List<string> legs = new List<string>();
        Vector3 last = enemy.transform.position;
        float minX = 0, maxX = 0;
        while (legs.Count < 5)
        {
            Host.Run(1);
            Vector3 now = enemy.transform.position;
            // Horizontal steps are classified first; repeats are merged so legs keeps one entry
            // per change of direction.
            string leg = now.x < last.x ? "left" : now.x > last.x ? "right" : now.y < last.y ? "down" : null;
            if (leg != null && (legs.Count == 0 || legs[^1] != leg))
            {
                legs.Add(leg);
            }
            minX = System.Math.Min(minX, now.x);
            maxX = System.Math.Max(maxX, now.x);
            last = now;
        }
        // From x 0 it goes left, drops, crosses right, drops, heads left; turns overshoot by at
        // most 0.03 and the two drops take y from 5 to about 4.
        Assert.Equal(new[] { "left", "down", "right", "down", "left" }, legs);
        Assert.InRange(minX, -1.03f, -1f);
        Assert.InRange(maxX, 1f, 1.03f);
        Assert.InRange(last.y, 3.93f, 4f);
    }

    [Fact]
    public void DroneApproachesThePlayerAndStaysNearIt()
    {
        Play("Level001");
        Host.Run(60);
        Transform drone = GameObject.Find("Drone").transform;
        // After 60 frames the drone has moved below and left toward the player.
        Assert.True(drone.position.x < 4.1f && drone.position.y < -5.9f);
        Host.Run(600);
        Vector3 rest = drone.position;
        // It settles 1.4 to 1.5 units from the player and then stays put.
        Assert.InRange(Vector3.Distance(rest, Player.transform.position), 1.4f, 1.5f);
        Host.Run(60);
        Assert.Equal(rest, drone.position);
    }

    [Fact]
    public void TouchingThePlayerCostsLifesAndOthersAreIgnored()
    {
        Play("Level001");
        Host.Run(1);
        Spawn("Enemy", 5, 5);
        Spawn("Enemy", 5, 5);
        Spawn("Enemy", 0, -7);
        Host.Run(1);
        Assert.Equal(2, Get<Health>("Player").lifes);
        // The two enemies away from the ship are ignored; the one touching it costs a life and is
        // removed, leaving two.
        Assert.Equal(2, Count("Enemy(Clone)"));

        // At one life the same contact shows the death screen instead.
        Get<Health>("Player").lifes = 1;
        Spawn("Enemy", 0, -7);
        Host.Run(2);
        Assert.NotNull(GameObject.Find("DeathScreen"));
        Assert.False(Player.enabled);
    }

    [Fact]
    public void BackgroundSpawnsAnEntryEverySpawnWait()
    {
        Play("Level001");
        BackgroundSpawner background = Get<BackgroundSpawner>("Background");
        // With only the first entry, 150 frames give three stars, each at y 14 and within 20 of
        // centre.
        background.spawnableObjects = new[] { background.spawnableObjects[0] };
        Host.Run(150);
        GameObject[] stars = Host.Objects.Where(o => o.name == "Star(Clone)").ToArray();
        Assert.Equal(3, stars.Length);
        Assert.All(stars, s => Assert.True(System.Math.Abs(s.transform.position.x) <= 20 && s.transform.position.y == 14));
        // A null entry spawns nothing, so the count stays at three.
        background.spawnableObjects = new GameObject[] { null };
        Host.Run(120);
        Assert.Equal(3, Count("Star(Clone)"));
    }

    [Fact]
    public void PrototypeShipFollowsTheMouse()
    {
        Play("Prototype");
        Host.SetMouse(1440, 810);
        PlayerController2 ship = Get<PlayerController2>("Ship");
        ship.score = 7;
        ship.cash = 1.5f;
        Host.Run(3);
        // The mouse at 1440,810 puts the ship at 10.67,6, and the labels show its score and cash.
        Assert.Equal(10.67f, ship.transform.position.x, 2);
        Assert.Equal(6, ship.transform.position.y, 2);
        Assert.Equal(("Score: 7", "Cash: 1.50$"), (Shown("Score"), Shown("Cash")));
    }
}
