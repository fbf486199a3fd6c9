/*
 * Gives every test class its fixture and one-line helpers. The constructor resets the shared
 * engine state and subscribes Log, and Dispose unsubscribes and fails the test if anything was
 * logged. Time moves only through Wait, in whole frames at 60 per second. Several helpers reach
 * members that are not public by reflection, so renaming those members breaks tests only when they
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine's state is global: each test starts from an empty world, cleared PlayerPrefs and a fixed
// random seed, loads the example's scenes and plays them through frames and input, and fails on any
// exception the game logs.
public abstract class GameTest : IDisposable
{
    readonly List<string> errors = new List<string>();

    static GameTest() => Scenes.Register();

    protected GameTest()
    {
        // Unity's Object.Destroy takes effect at the end of the frame, so one frame runs to empty
        // the world before the rest is reset.
        foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>()) Object.Destroy(go);
        Engine.Frame();
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        UnityEngine.Random.InitState(3);
        Advertisement.shown.Clear();
        Advertisement.result = ShowResult.Finished;
        // The stub keeps its axes between tests, so both sticks are zeroed; suffix "" is the left
        // stick and "R" the right.
        Stick("", 0, 0);
        Stick("R", 0, 0);
        Application.logMessageReceived += Log;
    }

    /// <summary>
    /// Every message is kept whatever its LogType, so even a plain log line fails the test in
    /// Dispose.
    /// </summary>
    void Log(string condition, string stackTrace, LogType type) => errors.Add(condition + stackTrace);

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        Assert.Empty(errors);
    }

    protected static void Wait(float seconds)
    {
        // Seconds become a whole number of frames: 0.1 gives 6, 1.6 gives 96 and 1f/60 gives 1,
        // while anything below 1/120 s gives none.
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Frame();
    }

    protected static void Stick(string suffix, float x, float z)
    {
        CrossPlatformInputManager.SetAxis("Horizontal" + suffix, x);
        CrossPlatformInputManager.SetAxis("Vertical" + suffix, z);
    }

    /// <summary>
    /// The setter of isInitialized is private and reached by reflection; the stub's IsReady follows
    /// it, so false makes every zone unready.
    /// </summary>
    protected static void SetAdsReady(bool ready) =>
        typeof(Advertisement).GetProperty("isInitialized").SetValue(null, ready);

    // PlayerPrefs as a new start reads them from the file
    protected static void NewStart() =>
        typeof(PlayerPrefs).GetMethod("Load", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

    /// <summary>
    /// Single throws unless exactly one interactable button has this name, so clicking a disabled
    /// or duplicated button fails the test instead of doing nothing.
    /// </summary>
    protected static void Click(string name) =>
        Object.FindObjectsOfType<Button>().Single(b => b.name == name && b.interactable).onClick.Invoke();

    protected static bool Clickable(string name) => Object.FindObjectsOfType<Button>().Any(b => b.name == name && b.interactable);

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static string TextOf(string name) => Find<Text>(name).text;
    protected static Vector3 PanelAt(string name) => Find<RectTransform>(name).anchoredPosition3D;
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static SoundControl Sound => Object.FindObjectsOfType<SoundControl>().Single();

    protected static float MixerVolume(string name)
    {
        Scenes.Mixer.GetFloat(name, out float value);
        return value;
    }

    /// <summary>
    /// GetField looks only at the runtime type, so a private field declared in a base class is not
    /// found and GetValue is then called on null.
    /// </summary>
    protected static T Private<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    protected static void OpenMenu()
    {
        SceneManager.LoadScene("Splash");
        Click("Continue");
        Wait(0.1f);
    }

    // --- the game scene ---

    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    protected static ScoreSystem Score => Object.FindObjectsOfType<ScoreSystem>().Single();
    protected static EnemyControl Enemies => Object.FindObjectsOfType<EnemyControl>().Single();
    protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    // a quiet game spawns no enemies but those the test places
    protected static void StartGame(float seconds = 0.2f, bool quiet = false)
    {
        // With quiet, EnemyControl is disabled before any frame runs; the default 0.2 s is 12
        // frames.
        SceneManager.LoadScene("Splash");
        SceneManager.LoadScene("TwinDimensions");
        Enemies.enabled = !quiet;
        Wait(seconds);
    }

    protected static Projectile[] Shots(string name = "Projectile") =>
        Object.FindObjectsOfType<Projectile>().Where(p => p.name.StartsWith(name)).ToArray();

    /// <summary>
    /// The portal below y 10 is dimension 0 and the one at or above it is dimension 1; Single needs
    /// exactly one of each.
    /// </summary>
    protected static Portal PortalIn(int dimension) => Object.FindObjectsOfType<Portal>().Single(p => p.transform.position.y < 10 == (dimension == 0));

    protected static void Kill(Enemy enemy) => enemy.TakeDamage(enemy.maxHealth);

    // the prefab a spawner of the scene spawns, whose name starts so
    protected static GameObject EnemyPrefab(string name) =>
        Object.FindObjectsOfType<Spawner>().Select(s => s.enemyToSpawn).First(e => e.name.StartsWith(name));

    // takes an enemy from its spawner's pool and spawns it where the test wants it
    protected static Enemy SpawnEnemy(string name, Vector3 position)
    {
        // The first active spawner for the name supplies its pool, and the first inactive pooled
        // object is woken and placed by Spawn. AddEnemyCount counts it so that later kills balance
        // the enemy count. First throws once the pool is used up.
        Spawner spawner = Object.FindObjectsOfType<Spawner>().First(s => s.enemyToSpawn.name.StartsWith(name) && s.isActiveAndEnabled);
        GameObject enemy = Private<List<GameObject>>(spawner, "enemies").First(e => !e.activeInHierarchy);
        enemy.SetActive(true);
        enemy.GetComponent<Enemy>().Spawn(position, 0);
        Enemies.AddEnemyCount(spawner);
        return enemy.GetComponent<Enemy>();
    }

    protected static GameObject PowerUpPrefab(string name) =>
        Resources.FindObjectsOfTypeAll<Enemy>().Select(e => e.powerUpDrop).First(p => p.name == name);

    // a power-up dropped at the player's feet
    protected static void DropAtPlayer(string name) =>
        Object.Instantiate(PowerUpPrefab(name), Player.transform.position, Quaternion.identity);
}
