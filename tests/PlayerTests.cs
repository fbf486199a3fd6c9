/*
 * Tests drive the game scene through helpers inherited from GameTest. They write PlayerPrefs
 * values before StartGame, spawn power-ups and enemies, feed stick input or clicks, and advance
 * time with Wait. Each step is then checked against scene objects, UI text, Time.timeScale and
 * saved prefs. Every test is one ordered scenario, so the wait lengths and spawn offsets are what
 * put each assertion before or after an effect's range or duration. Vector3Comparer gives the
 * tolerant position match used for the collection beam.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : GameTest
{
    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, so this picks the first pooled point
    /// that is not in play. It throws if none is inactive. Until that point is activated, it keeps
    /// returning the same one.
    /// </summary>
    static GameObject PooledUpgradePoint() =>
        Resources.FindObjectsOfTypeAll<UpgradePoint>().Select(u => u.gameObject).First(g => !g.activeSelf);

    /// <summary>
    /// Sets the position before activating, so the point is never live at its old pooled position.
    /// Activating it also makes the next PooledUpgradePoint call return a different object.
    /// </summary>
    static void PlaceUpgradePoint(GameObject point, Vector3 offset)
    {
        point.transform.position = Player.transform.position + offset;
        point.SetActive(true);
    }

    [Fact]
    public void UpgradePointsWithinTheCollectRangeAreCollectedWithTheirSound()
    {
        // Written before StartGame so the game starts at this collect-range level.
        PlayerPrefs.SetInt("UPCollectRangeLevel", 1);
        StartGame(1.6f, true);
        GameObject near = PooledUpgradePoint();
        // The near point is 3 units away and the far point is 3.5. After 0.1 s only the near one
        // is collected, so the collect range lies between those distances.
        PlaceUpgradePoint(near, new Vector3(3, 0, 0));
        GameObject far = PooledUpgradePoint();
        PlaceUpgradePoint(far, new Vector3(0, 0, -3.5f));
        Wait(0.1f);
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf);
        Assert.Equal(1, Score.GetUpgradePoints());
        // Index 4 depends on the order of the AudioSource components on the player.
        Assert.True(Player.GetComponents<AudioSource>()[4].isPlaying);
        ParticleMover beam = Object.FindObjectsOfType<ParticleMover>().Single();
        // The single beam has moved to within 1.1 units of the uncollected far point, yet emits no
        // particles, checked with a 10-slot buffer.
        Assert.Equal(far.transform.position, beam.transform.position, new Vector3Comparer(1.1f));
        Assert.Equal(0, beam.GetComponent<ParticleSystem>().GetParticles(new ParticleSystem.Particle[10]));
    }

    [Fact]
    public void FiringPowerUpsChangeTheShotsForTheirDurationOnTheSpecialMeter()
    {
        PlayerPrefs.SetInt("RapidFireDurationLevel", 2);
        StartGame(1.6f, true);
        DropAtPlayer("RapidFirePowerUp");
        Wait(0.1f);
        Assert.Empty(Tagged("PowerUp"));
        Assert.True(GameObject.Find("Special"));
        Stick("R", 1, 0);
        Wait(1f / 60);
        // One 60 Hz frame of firing with the power-up active spawns 5 shots.
        Assert.Equal(5, Shots().Length);
        Stick("R", 0, 0);
        Wait(3.4f);
        // Precision 1 rounds to one decimal, so any fill from 0.45 to 0.55 passes after 3.4 s at
        // this duration level.
        Assert.Equal(0.5f, Find<UnityEngine.UI.Image>("SpecialMeter").fillAmount, 1);
        Wait(3.5f);
        Assert.False(GameObject.Find("Special"));
        Stick("R", 1, 0);
        Wait(1f / 60);
        // After the power-up ends, only 3 shots have a visible mesh.
        Assert.Equal(3, Shots().Count(s => s.GetComponentInChildren<MeshRenderer>().enabled));

        Stick("R", 0, 0);
        // Spawned 1.1 units away; the rockets later disable its collider, which shows point-blank
        // hits land.
        Enemy pointBlank = SpawnEnemy("LineMover", Player.transform.position + new Vector3(1.1f, 0, 0));
        Wait(1.6f);
        DropAtPlayer("RocketsPowerUp");
        Wait(0.1f);
        Stick("R", 1, 0);
        Wait(0.4f);
        Assert.InRange(Shots("Rocket").Length, 2, 4);
        Assert.False(pointBlank.GetComponent<Collider>().enabled);

        Enemy target = SpawnEnemy("ShieldGenerator", Player.transform.position + new Vector3(4, 0, 0));
        Wait(1.5f);
        Stick("R", 0, 0);
        Wait(0.5f);
        DropAtPlayer("FlamethrowerPowerUp");
        Wait(0.1f);
        // Counts the shots already active before the flamethrower starts; the final assertion
        // shows firing it adds no new shot objects.
        int shots = Shots().Count(s => s.gameObject.activeSelf);
        Stick("R", 1, 0);
        Wait(0.2f);
        Assert.False(target.GetComponent<Collider>().enabled);
        Assert.True(Player.GetComponents<AudioSource>()[3].isPlaying);
        Assert.Equal(shots, Shots().Length);
    }

    [Fact]
    public void HelperFiresAtEnemiesInItsRangeAndLeavesAfterItsDuration()
    {
        StartGame(1.6f, true);
        DropAtPlayer("HelperPowerUp");
        Enemy enemy = SpawnEnemy("Worm", Player.transform.position + new Vector3(4, 0, 0));
        Wait(2.2f);
        Helper helper = Object.FindObjectsOfType<Helper>().Single();
        // The helper sits on the player. Within 2.2 s it has killed the worm 4 units away, scoring
        // 300.
        Assert.Equal(Player.transform.position, helper.transform.position);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(300, Score.GetScore());
        Wait(2.9f);
        // UnityEngine.Object converts to false once destroyed, so this shows the helper left after
        // about 5.1 s in total.
        Assert.False(helper);
    }

    [Fact]
    public void HealthAndMultiplierPowerUpsAddOne()
    {
        StartGame(1.6f, true);
        DropAtPlayer("HealthPowerUp");
        DropAtPlayer("MultiplierPowerUp");
        Wait(0.1f);
        Assert.Equal("Lives: 2", TextOf("Lives"));
        Assert.Equal("Multiplier: x2", TextOf("Multiplier"));
    }

    [Fact]
    public void ChronoshieldSlowsTimeWhileEnemiesAreNearForItsDuration()
    {
        StartGame(1.6f, true);
        DropAtPlayer("ChronoshieldPowerUp");
        Wait(0.1f);
        // Time stays at normal speed until an enemy is near.
        Assert.Equal(1, Time.timeScale);
        Enemy enemy = SpawnEnemy("ShieldGenerator", Player.transform.position + new Vector3(2, 0, 0));
        Wait(1.6f);
        Assert.Equal(0.5f, Time.timeScale);
        Wait(9.8f);
        // After about 11.5 s time is still slowed. By 11.9 s it is back to 1 and the component is
        // disabled.
        Assert.Equal(0.5f, Time.timeScale);
        Wait(0.4f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Player.GetComponent<Chronoshield>().enabled);
    }

    [Fact]
    public void EnemiesTheirShotsAndTheWormsTailCostALifeThenThePlayerRespawnsShielded()
    {
        // Extra-lives level 2 starts the game with 3 lives.
        PlayerPrefs.SetInt("ExtraLivesLevel", 2);
        StartGame(4.7f, true);
        Assert.Equal("Lives: 3", TextOf("Lives"));
        Score.IncreaseMultiplier();
        PlayerDamage damage = Player.GetComponent<PlayerDamage>();
        Enemy enemy = SpawnEnemy("ShieldGenerator", Player.transform.position);
        Wait(1.6f);
        Assert.Equal("Lives: 2", TextOf("Lives"));
        // The hit also resets the multiplier raised just above from x2 back to x1.
        Assert.Equal("Multiplier: x1", TextOf("Multiplier"));
        Assert.False(Player.GetComponentInChildren<MeshRenderer>().enabled);
        Wait(1);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.True(Player.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.True(Player.GetComponentsInChildren<ParticleSystem>()[2].isPlaying);
        // During the respawn shield (particle system index 2 playing) this hit takes no life.
        damage.TakeDamage();
        Assert.Equal("Lives: 2", TextOf("Lives"));

        Wait(4.5f);
        Enemy shooter = SpawnEnemy("Shooter", Player.transform.position + new Vector3(4, 0, 0));
        // Disabling the agent keeps the shooter 4 units away, so only its shots can reach the
        // player.
        shooter.GetComponent<NavMeshAgent>().enabled = false;
        Wait(2.2f);
        Assert.Equal("Lives: 1", TextOf("Lives"));
        Kill(shooter);

        Wait(5.5f);
        Enemy worm = SpawnEnemy("Worm", Player.transform.position + new Vector3(0, 0, 2));
        Wait(1.6f);
        Assert.Equal("Lives: 0", TextOf("Lives"));
    }
}

public class GameOverTests : GameTest
{
    /// <summary>
    /// One hit, then 1.5 s for the game-over screen to appear.
    /// </summary>
    static void LoseLastLife()
    {
        Player.GetComponent<PlayerDamage>().TakeDamage();
        Wait(1.5f);
    }

    [Fact]
    public void GameOverShowsScoreHiScoreAndUPAndContinuesFreeAfterAnAd()
    {
        PlayerPrefs.SetInt("HiScore", 200);
        PlayerPrefs.SetInt("UpgradePoints", 50);
        StartGame(4.7f, true);
        Score.AddScore(300);
        Score.AddUpgradePoint();
        LoseLastLife();
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(Vector3.zero, PanelAt("GameOverScreen"));
        Assert.Equal("Score: 300", TextOf("Score"));
        Assert.Equal("New Hi-Score!", TextOf("NewHiScore"));
        Assert.Equal(300, PlayerPrefs.GetInt("HiScore"));
        Assert.Equal("UP Collected: 1", TextOf("UpgradePointsCollected"));
        // The stored 50 plus the 1 collected makes 51, below the continue cost, so the UP continue
        // is disabled and NotEnoughUP shows.
        Assert.Equal("Current UP: 51", TextOf("CurrentUP"));
        Assert.False(Clickable("UpgradePointContinue"));
        Assert.True(GameObject.Find("NotEnoughUP"));

        Click("FreeContinue");
        // Only the rewarded zone was shown for the free continue.
        Assert.Equal(new[] { "rewardedVideoZone" }, Advertisement.shown);
        Assert.Equal("Lives: 1", TextOf("Lives"));
        Wait(1.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameObject.Find("GameOverScreen"));
        Assert.Equal(0, Score.GetUpgradePoints());

        SetAdsReady(false);
        // With ads not ready and a stored hi-score above this run's, the next game-over shows the
        // stored hi-score and hides the free continue.
        PlayerPrefs.SetInt("HiScore", 1000);
        Wait(5);
        LoseLastLife();
        Assert.Equal("Hi-Score: 1000", TextOf("NewHiScore"));
        Assert.False(GameObject.Find("FreeContinue"));
    }

    [Fact]
    public void ContinueCosts300UPAndRestartOrReturnToMenuLeaveTheGame()
    {
        PlayerPrefs.SetInt("UpgradePoints", 350);
        StartGame(4.7f, true);
        LoseLastLife();
        Assert.False(GameObject.Find("NotEnoughUP"));
        Click("UpgradePointContinue");
        // Continuing costs 300: 350 − 300 leaves 50.
        Assert.Equal(50, PlayerPrefs.GetInt("UpgradePoints"));
        Assert.Equal("Lives: 1", TextOf("Lives"));
        Wait(1.5f);
        Assert.Equal(1, Time.timeScale);

        GameObject player = Player;
        Click("ShowPauseScreen");
        Click("Restart");
        Wait(0.2f);
        Assert.Equal("TwinDimensions", Scene);
        // Restart reloads the scene, so a new player object replaces the old one.
        Assert.NotSame(player, Player);
        Assert.Equal(1, Time.timeScale);

        Click("ShowPauseScreen");
        Click("ReturnToMenu");
        Assert.Equal("Menu", Scene);
        Assert.True(Sound.menuMusic.isPlaying);
    }

    [Fact]
    public void PauseStopsTimeUntilResumed()
    {
        StartGame(1, true);
        DropAtPlayer("ChronoshieldPowerUp");
        Wait(0.1f);
        Click("ShowPauseScreen");
        Assert.Equal(0, Time.timeScale);
        float time = Time.time;
        Wait(1);
        // With timeScale at 0, Time.time stays fixed across the wait.
        Assert.Equal(time, Time.time);
        Assert.Equal(Vector3.zero, PanelAt("PauseScreen"));
        Click("HidePauseScreen");
        Wait(1.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameObject.Find("PauseScreen"));
    }
}

/// <summary>
/// Treats two vectors as equal when their distance is at most the tolerance. For example, with 1.1,
/// (0,0,0) and (1,0,0) match.
/// </summary>
public class Vector3Comparer : IEqualityComparer<Vector3>
{
    readonly float tolerance;

    public Vector3Comparer(float tolerance) { this.tolerance = tolerance; }
    public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) <= tolerance;
    /// <summary>
    /// Tolerant equality is not transitive, so no hash can separate vectors that may compare equal.
    /// A constant keeps equal vectors in the same bucket.
    /// </summary>
    public int GetHashCode(Vector3 v) => 0;
}
