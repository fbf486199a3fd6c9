/*
 * Plays the game scene itself: layout, both sticks, walls, firing, waves, out-of-bounds removal,
 * scoring and drops, the worm's tail and the HUD. Tests seed upgrade levels in PlayerPrefs before
 * StartGame, take enemies from their pools and push the virtual sticks. Time is counted in frames
 * with Wait. OnAnObstacle is the shared test of whether a point lies on an obstacle tagged
 * NavMeshObstacle.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : GameTest
{
    /// <summary>
    /// A point counts if it is strictly inside the renderer bounds on x and z but only within them
    /// on y, so a point at an obstacle's exact top or bottom face still counts.
    /// </summary>
    static bool OnAnObstacle(Vector3 p) => Tagged("NavMeshObstacle").Select(o => o.GetComponent<Renderer>().bounds)
        .Any(b => Math.Abs(p.x - b.center.x) < b.extents.x && Math.Abs(p.z - b.center.z) < b.extents.z && Math.Abs(p.y - b.center.y) <= b.extents.y);

    [Fact]
    public void LevelColoursBothArenasAndPlacesObstaclesSpawnersPlayerAndPortals()
    {
        // Each obstacle, counting its half-size, must fit within 14 units of the centre on x and
        // z. It must sit exactly at height 0 or 20 under the root of that dimension, and each
        // dimension has four spawners at its own height.
        StartGame();
        foreach (string arena in new[] { "Arena0", "Arena1" })
            Assert.True(Find<Renderer>(arena).material.GetColor("_RimColor").a > 0);
        Assert.NotEmpty(Tagged("NavMeshObstacle"));
        foreach (GameObject obstacle in Tagged("NavMeshObstacle"))
        {
            Bounds bounds = obstacle.GetComponent<Renderer>().bounds;
            Assert.InRange(Math.Abs(bounds.center.x) + bounds.extents.x, 0, 14);
            Assert.InRange(Math.Abs(bounds.center.z) + bounds.extents.z, 0, 14);
            Assert.Equal(bounds.center.y < 10 ? "Dimension0" : "Dimension1", obstacle.transform.parent.name);
            Assert.Contains(bounds.center.y, new[] { 0f, 20f });
        }
        Assert.Equal(4, Tagged("Spawner").Count(s => s.transform.parent?.name == "Dimension0" && s.transform.position.y == 0));
        Assert.Equal(4, Tagged("Spawner").Count(s => s.transform.parent?.name == "Dimension1" && s.transform.position.y == 20));
        Assert.Equal(20, GameObject.Find("ShieldGeneratorSpawner").transform.position.y);
        Assert.Equal(0, Player.transform.position.y);
        Assert.Same(PortalIn(1), PortalIn(0).targetPortal);
        Assert.Same(PortalIn(0), PortalIn(1).targetPortal);

        // Twelve seeds, 0 to 11, are each applied just before a level is built, and in none may
        // the player or either portal start on an obstacle.
        for (int seed = 0; seed < 12; seed++)
        {
            UnityEngine.Random.InitState(seed);
            StartGame(0.1f, true);
            Assert.False(OnAnObstacle(Player.transform.position) || OnAnObstacle(PortalIn(0).transform.position) || OnAnObstacle(PortalIn(1).transform.position));
        }
    }

    [Fact]
    public void LeftStickPushesAndTurnsThePlayerAndTheCollectRangeFollowsItsLevel()
    {
        PlayerPrefs.SetInt("UPCollectRangeLevel", 3);
        StartGame(1.6f, true);
        Vector3 start = Player.transform.position;
        // Half a stick forward moves the player along +z within 6 frames. A full stick right must
        // carry it over 2 units in 30 frames and turn it to face +x.
        Stick("", 0, 0.5f);
        Wait(0.1f);
        Assert.True(Player.transform.position.z > start.z);
        Stick("", 1, 0);
        Wait(0.5f);
        Assert.True(Player.transform.position.x > start.x + 2);
        Assert.Equal(1, Player.transform.forward.x, 3);
        Assert.Equal(5, Player.transform.FindChild("UpgradePointTrigger").GetComponent<SphereCollider>().radius);

        // Holding each direction for 300 frames drives the player into walls and obstacles. It
        // must end within 13.5 of the centre, and the point 0.45 ahead of it must lie outside
        // every obstacle.
        foreach ((float x, float z) in new[] { (1f, 0f), (0f, 1f), (-1f, 0f), (0f, -1f) })
        {
            Stick("", x, z);
            Wait(5);
            Vector3 at = Player.transform.position;
            Assert.True(Math.Abs(at.x) <= 13.5f && Math.Abs(at.z) <= 13.5f, at.ToString());
            Assert.False(OnAnObstacle(at + Player.transform.forward * 0.45f), at.ToString());
        }
    }

    [Fact]
    public void ArenaWallsTurnLineMoversAndStopEnemyShots()
    {
        StartGame(0.1f, true);
        foreach (GameObject obstacle in Tagged("NavMeshObstacle")) Object.Destroy(obstacle);
        Player.transform.position = new Vector3(-10, 0, -10);
        Enemy line = SpawnEnemy("LineMover", new Vector3(0, 0, 12));
        EnemyProjectile shot = Object.Instantiate(Resources.FindObjectsOfTypeAll<FireTowardsPlayer>().First().projectile,
            new Vector3(5, 0, 12), Quaternion.identity).GetComponent<EnemyProjectile>();
        shot.SetFireDirection(Vector3.forward);
        // With obstacles gone, a shot fired along +z from z 12 must stop between z 13 and 14 and
        // be inactive within 60 frames. After 300 more frames the line mover must have turned to a
        // yaw of 180, still inside z 13.5.
        Wait(1);
        Assert.InRange(shot.transform.position.z, 13, 14);
        Assert.False(shot.gameObject.activeSelf);
        Wait(4);
        Assert.Equal(180, line.transform.eulerAngles.y, 1);
        Assert.True(line.transform.position.z < 13.5f);
    }

    [Fact]
    public void RightStickFiresVolleysAtTheFirerateLevelShotsHitEnemiesAndExpire()
    {
        PlayerPrefs.SetInt("FirerateLevel", 10);
        StartGame(0.1f, true);
        foreach (GameObject obstacle in Tagged("NavMeshObstacle").Concat(Tagged("Obstacle"))) Object.Destroy(obstacle);
        Enemy target = SpawnEnemy("ShieldGenerator", Player.transform.position + new Vector3(0, 0, 3));
        Wait(1.5f);
        // At firerate level 10, one frame of right stick gives one volley of three shots. A full
        // second gives 42 to 48 shots, that is 14 to 16 volleys. The last shots still exist 1.9 s
        // after firing stops and are gone by 2.05 s.
        Stick("R", 1, 0);
        Wait(1f / 60);
        Assert.Equal(3, Shots().Length);
        Wait(59f / 60);
        Stick("R", 0, 0);
        Assert.InRange(Shots().Length, 42, 48);
        Wait(1.9f);
        Assert.NotEmpty(Shots());
        Wait(0.15f);
        Assert.Empty(Shots());

        // After one volley at the target, 0.3 s later its health is 2 to 4 and the three shots
        // remain with their meshes hidden. They are gone within another 0.5 s.
        Stick("R", 0, 1);
        Wait(1f / 60);
        Stick("R", 0, 0);
        Wait(0.3f);
        Assert.InRange(Private<int>(target, "currentHealth"), 2, 4);
        Assert.Equal(3, Shots().Length);
        Assert.True(Shots().All(s => !s.GetComponentInChildren<MeshRenderer>().enabled));
        Wait(0.5f);
        Assert.Empty(Shots());
    }

    [Fact]
    public void WavesSpawnWhereThePlayerIsAndGrowOnceCleared()
    {
        StartGame(5.8f);
        Enemies.enemiesInWave = 10;
        Assert.NotEmpty(Tagged("Enemy"));
        Assert.All(Tagged("Enemy"), e => Assert.Equal(0, e.transform.position.y));
        float followerRate = Object.FindObjectsOfType<Spawner>().First(s => s.name.StartsWith("Follower")).spawnRate;

        // Each round kills every enemy whose collider is still on, starts the player's
        // InvincibilityTimer coroutine for 1 s and waits 15 frames. The loop ends at the banner
        // text or after 200 rounds.
        for (int i = 0; i < 200 && TextOf("WaveNotification") == ""; i++)
        {
            foreach (GameObject enemy in Tagged("Enemy").Where(e => e.GetComponent<Collider>().enabled)) Kill(enemy.GetComponent<Enemy>());
            Player.GetComponent<PlayerDamage>().StartCoroutine("InvincibilityTimer", 1f);
            Wait(0.25f);
        }
        Assert.Equal("Wave cleared", TextOf("WaveNotification"));
        Assert.Empty(Tagged("Enemy"));
        // Clearing the wave raises its size by one, from 10 to 11, and sets the follower spawner's
        // rate to 0.8 of what it was.
        Assert.Equal(11, Enemies.enemiesInWave);
        Assert.Equal(followerRate * 0.8f, Object.FindObjectsOfType<Spawner>().First(s => s.name.StartsWith("Follower")).spawnRate, 3);
        Wait(1);
        Assert.Equal(-70, Find<RectTransform>("WaveNotification").anchoredPosition3D.y, 3);

        Wait(4);
        Assert.Equal("Wave 2", TextOf("WaveNotification"));
        Assert.Equal(2, Enemies.GetWave());
        Wait(3);
        Assert.NotEmpty(Tagged("Enemy"));
        Wait(1);
        Assert.Equal(50, Find<RectTransform>("WaveNotification").anchoredPosition3D.y, 3);
    }

    [Fact]
    public void AnEnemyFarOutOfTheArenaIsRemovedAfterTenSeconds()
    {
        // An enemy 40 units out must survive 600 frames and be gone by 636, while one at the
        // centre stays.
        StartGame(0.1f, true);
        Enemy far = SpawnEnemy("LineMover", new Vector3(0, 0, 40));
        Enemy near = SpawnEnemy("LineMover", new Vector3(0, 0, 0));
        Wait(10);
        Assert.True(far.gameObject.activeSelf);
        Wait(0.6f);
        Assert.False(far.gameObject.activeSelf);
        Assert.True(near.gameObject.activeSelf);
    }

    [Fact]
    public void KilledEnemiesScoreDropUPAndPowerUpsAndReturnToThePool()
    {
        PlayerPrefs.SetInt("UPDropsLevel", 10);
        StartGame(0.1f, true);
        Enemy worm = SpawnEnemy("Worm", new Vector3(5, 0, 5));
        Enemy follower = SpawnEnemy("Follower", new Vector3(-5, 0, -5));
        Wait(1.5f);
        Score.scoreToIncreaseMultiplier = 300;
        // This picks the first seed from 0 to 999 whose first Random.value is below 0.05 and
        // applies it, so the next roll is low. The test expects that roll to drop the worm's
        // power-up.
        int seed = Enumerable.Range(0, 1000).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.value < 0.05f; });
        UnityEngine.Random.InitState(seed);

        // With the multiplier threshold at 300, two points of damage leave the score at 0. The
        // third kills the worm for 300, doubles the multiplier and drops two upgrade points within
        // 1 unit.
        worm.TakeDamage(2);
        Assert.Equal(0, Score.GetScore());
        worm.TakeDamage(1);
        Assert.Equal(300, Score.GetScore());
        Assert.Equal("Multiplier: x2", TextOf("Multiplier"));
        Assert.Equal(worm.powerUpDrop.name + "(Clone)", Tagged("PowerUp").Single().name);
        Assert.Equal(2, Tagged("UpgradePoint").Length);
        Assert.All(Tagged("UpgradePoint"), p => Assert.InRange(Vector3.Distance(p.transform.position, worm.transform.position), 0, 1));

        UnityEngine.Random.InitState(seed + 1);
        Kill(follower);
        Assert.Equal("Score: 500", TextOf("Score"));
        Wait(0.5f);
        Assert.False(worm.gameObject.activeSelf);
        Assert.Equal("PooledEnemies", worm.transform.parent.name);
        Assert.Equal(0, Enemies.GetEnemiesInScene());

        // a volley of three shots that reach an enemy in the same step kills it once
        Enemy line = SpawnEnemy("LineMover", Player.transform.position + new Vector3(1.45f, 0, 0));
        Wait(1.6f);
        int points = Tagged("UpgradePoint").Length + Score.GetUpgradePoints(), powerUps = Tagged("PowerUp").Length;
        // The line mover is 1.45 units to the right, so the whole volley reaches it together. The
        // score rises by 200 just once, from 500 to 700. Upgrade points, counted on the ground and
        // collected, rise by 2.
        Stick("R", 1, 0);
        Wait(1f / 60);
        Stick("R", 0, 0);
        Wait(0.2f);
        Assert.False(line.GetComponent<Collider>().enabled);
        Assert.Equal("Score: 700", TextOf("Score"));
        Assert.Equal(points + 2, Tagged("UpgradePoint").Length + Score.GetUpgradePoints());
        Assert.InRange(Tagged("PowerUp").Length, powerUps, powerUps + 1);
    }

    [Fact]
    public void WormTailPiecesTurnLineMoversAndReturnToThePoolWhenTheWormDies()
    {
        StartGame(0.1f, true);
        Enemy worm = SpawnEnemy("Worm", new Vector3(0, 0, 5));
        // With its NavMeshAgent off, the worm stays at z 5. Its first tail piece is at z 4, and
        // the line mover at z 2.6 must turn back to a yaw of 180.
        worm.GetComponent<NavMeshAgent>().enabled = false;
        Enemy line = SpawnEnemy("LineMover", new Vector3(0, 0, 2.6f));
        Wait(2);
        Assert.InRange(Tagged("WormEnemyTailTrigger").Length, 2, 3);
        Assert.Equal(new Vector3(0, 0, 4), Tagged("WormEnemyTailTrigger")[0].transform.position);
        Wait(1);
        Assert.Equal(180, line.transform.eulerAngles.y, 1);

        Kill(worm);
        Wait(0.4f);
        Assert.NotEmpty(Tagged("WormEnemyTailTrigger"));
        Wait(0.2f);
        Assert.Empty(Tagged("WormEnemyTailTrigger"));

        // With the player 40 units away, the second worm wanders for 1800 frames. It must stay
        // within 14 of the centre with a tail piece within 1.5 of the point 1.5 behind it.
        Player.transform.position = new Vector3(0, 0, -40);
        Enemy moving = SpawnEnemy("Worm", new Vector3(0, 0, 0));
        Wait(30);
        Assert.True(Math.Abs(moving.transform.position.x) < 14 && Math.Abs(moving.transform.position.z) < 14);
        Vector3 behind = moving.transform.position - moving.transform.forward * 1.5f;
        Assert.Contains(Tagged("WormEnemyTailTrigger"), p => Vector3.Distance(p.transform.position, behind) < 1.5f);
    }

    [Fact]
    public void HUDFollowsTheGameTheFPSCounterAndTheDebugOverlay()
    {
        // Starting the game must reset the frame-rate target from 60 to -1, and the debug overlay
        // must show seven labels.
        Application.targetFrameRate = 60;
        StartGame(0.6f, true);
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal("Lives: 1", TextOf("Lives"));
        Assert.Equal("Score: 0", TextOf("Score"));
        Score.AddScore(250);
        Score.IncreaseMultiplier();
        Assert.Equal("Score: 250", TextOf("Score"));
        Assert.Equal("Multiplier: x2", TextOf("Multiplier"));
        Assert.Equal("60 FPS", TextOf("FPS"));
        Assert.Contains("GameObjects " + Resources.FindObjectsOfTypeAll<GameObject>().Length, GUILayout.labels);
        Assert.Equal(7, GUILayout.labels.Count);

        // the assets of an earlier game are let go: the counts stay as they are after a restart and key S, D
        string[] Assets() => GUILayout.labels.Where(l => l.StartsWith("AudioClips") || l.StartsWith("Materials")).ToArray();
        // A restart from the pause screen, followed by the S and D keys, must leave the AudioClip
        // and Material counts as they were.
        string[] assets = Assets();
        Click("ShowPauseScreen");
        Click("Restart");
        Wait(0.6f);
        Assert.Equal(assets, Assets());
        Input.PressKey(KeyCode.S);
        Wait(0.1f);
        Input.PressKey(KeyCode.D);
        Wait(0.1f);
        Assert.Equal(assets, Assets());
        Assert.True(Find<Renderer>("Arena0").material.GetColor("_RimColor").a > 0);
    }
}
