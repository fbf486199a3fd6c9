/*
 * Drives the two stacked arenas of the game scene through portal travel, the shield generator and
 * the dimension bomb; dimension 0 lies near y 0 and dimension 1 near y 20. Each test starts a
 * quiet game, moves objects directly and advances time with Wait. It reads the results back
 * through GameTest lookups such as PortalIn and Tagged. Portals are told apart only by height, so
 * a position check also tells which dimension something is in.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class DimensionTests : GameTest
{
    static Spawner[] SpawnersIn(string root) => GameObject.Find(root).GetComponentsInChildren<Spawner>();

    /// <summary>
    /// The player stands 3 units beside the portal for 6 frames and then on it for 18, so that
    /// stepping onto the portal happens in a frame of its own. The portal is looked up afresh each
    /// time, since PortalIn selects by height.
    /// </summary>
    static void Travel(int from)
    {
        Player.transform.position = PortalIn(from).transform.position + new Vector3(3, 0, 0);
        Wait(0.1f);
        Player.transform.position = PortalIn(from).transform.position;
        Wait(0.3f);
    }

    static GameObject DimensionDestroyEffect => Resources.FindObjectsOfTypeAll<DimensionBomb>().First().dimensionDestroyEffect;

    /// <summary>
    /// Obstacle positions taken before the trip must match after it, so plain travel does not
    /// rebuild the level. After the first trip the shield generator's spawner is expected at y 0 in
    /// dimension 0, the one the player left. A second Travel(1) made while both portals are on
    /// cooldown must leave the player at y 20. After a 300-frame wait it succeeds, and the spawner
    /// goes back up to 20.
    /// </summary>
    [Fact]
    public void PortalsMoveThePlayerAndCameraToTheOtherDimensionAndSwitchItsSpawners()
    {
        StartGame(3.1f, true);
        Object.Instantiate(DimensionDestroyEffect);
        Assert.All(SpawnersIn("Dimension1"), s => Assert.False(s.enabled));
        Vector3[] obstacles = Tagged("NavMeshObstacle").Select(o => o.transform.position).ToArray();
        Travel(0);
        Assert.Equal(obstacles, Tagged("NavMeshObstacle").Select(o => o.transform.position).ToArray());
        Assert.Equal(PortalIn(1).transform.position, Player.transform.position);
        Assert.Equal(PortalIn(1).transform.position + new Vector3(0, 15, 0), GameObject.FindGameObjectWithTag("MainCamera").transform.position);
        Assert.True(Object.FindObjectsOfType<PortalTravelEffect>().Single().effect.GetComponent<ParticleSystem>().isPlaying);
        Assert.Empty(Tagged("DimensionDestroyEffect"));
        Assert.All(SpawnersIn("Dimension1"), s => Assert.True(s.enabled));
        Assert.All(SpawnersIn("Dimension0"), s => Assert.False(s.enabled));
        GameObject shieldGeneratorSpawner = GameObject.Find("ShieldGeneratorSpawner");
        Assert.Equal(0, shieldGeneratorSpawner.transform.position.y);
        Assert.Equal(0, shieldGeneratorSpawner.GetComponent<Spawner>().dimension);
        Assert.True(PortalIn(0).OnCooldown && PortalIn(1).OnCooldown);
        Player.GetComponent<PlayerDamage>().TakeDamage();
        Assert.Equal("Lives: 1", TextOf("Lives"));

        Travel(1);
        Assert.Equal(20, Player.transform.position.y);
        Wait(5);
        Travel(1);
        Assert.Equal(0, Player.transform.position.y);
        Assert.All(SpawnersIn("Dimension0"), s => Assert.True(s.enabled));
        Assert.Equal(20, shieldGeneratorSpawner.transform.position.y);
    }

    /// <summary>
    /// Four line movers stand at x -12, -10, -8 and -6, and after 96 frames exactly three must be
    /// shielded. A kill on a shielded one leaves it active. Once the generator dies, all shields
    /// and LineTargeting objects go, and the same kill then deactivates it.
    /// </summary>
    [Fact]
    public void ShieldGeneratorShieldsUpToThreeEnemiesUntilItIsKilled()
    {
        StartGame(0.1f, true);
        Enemy[] others = Enumerable.Range(0, 4).Select(i => SpawnEnemy("LineMover", new Vector3(-12 + 2 * i, 0, -12))).ToArray();
        Enemy generator = SpawnEnemy("ShieldGenerator", new Vector3(5, 20, 5));
        Wait(1.6f);
        Assert.Equal(3, others.Count(e => e.IsShielded));
        Assert.Equal(4, Object.FindObjectsOfType<LineTargeting>().Length);
        Enemy shielded = others.First(e => e.IsShielded);
        Kill(shielded);
        Wait(0.5f);
        Assert.True(shielded.gameObject.activeSelf);

        Kill(generator);
        Wait(0.5f);
        Assert.DoesNotContain(others, e => e.IsShielded);
        Assert.Empty(Object.FindObjectsOfType<LineTargeting>());
        Kill(shielded);
        Wait(0.5f);
        Assert.False(shielded.gameObject.activeSelf);
    }

    /// <summary>
    /// A hundred RemoveEnemyCount calls with no spawner stand in for kills without bringing a bomb.
    /// The 101st call brings one in dimension 0 within 6 frames. The second TakeDamage hits a bomb
    /// already at zero health, yet the score must still read 100.
    /// </summary>
    [Fact]
    public void DimensionBombDestroysItsDimensionWhichIsRebuiltOnceThePlayerLeaves()
    {
        StartGame(3.1f, true);
        for (int i = 0; i < 100; i++) Enemies.RemoveEnemyCount(null);
        Assert.Empty(Tagged("DimensionBomb"));
        Enemies.RemoveEnemyCount(null);
        Wait(0.1f);
        DimensionBomb bomb = Object.FindObjectsOfType<DimensionBomb>().Single();
        Assert.Equal(0, bomb.transform.position.y);
        Enemy enemy = SpawnEnemy("LineMover", new Vector3(10, 0, 10));
        Enemy elsewhere = SpawnEnemy("LineMover", new Vector3(10, 20, 10));
        Wait(1.6f);
        Material arena = Find<Renderer>("Arena0").material;
        Color rim = arena.GetColor("_RimColor");
        Vector3[] obstacles = Tagged("NavMeshObstacle").Where(o => o.transform.position.y < 10).Select(o => o.transform.position).ToArray();
        Vector3 portal = PortalIn(0).transform.position;

        bomb.TakeDamage(bomb.health);
        bomb.TakeDamage(1);
        Assert.Equal(100, Score.GetScore());
        Assert.Single(Tagged("DimensionDestroyEffect"));
        Wait(3);
        Assert.False(bomb);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.True(elsewhere.gameObject.activeSelf);
        Color faded = arena.GetColor("_RimColor");
        Assert.True(faded.r < rim.r || faded.b < rim.b);

        // Leaving dimension 0 is what rebuilds it: afterwards its rim colour, its portal position
        // and its obstacles below y 10 all differ.
        Travel(0);
        Wait(0.1f);
        Assert.NotEqual(faded, arena.GetColor("_RimColor"));
        Assert.NotEqual(portal, PortalIn(0).transform.position);
        Assert.NotEqual(obstacles, Tagged("NavMeshObstacle").Where(o => o.transform.position.y < 10).Select(o => o.transform.position).ToArray());
    }
}
