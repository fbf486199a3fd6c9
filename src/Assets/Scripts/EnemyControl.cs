/*
 * Runs the spawning loop for all objects tagged "Spawner" and keeps the enemy counts that decide
 * when a wave ends. Each frame, unless spawning is paused, Update calls Spawn on the spawners,
 * which report back through AddEnemyCount and RemoveEnemyCount. In wave mode, once enough kills
 * are counted and the scene is empty, the WaveChange coroutine raises the quota, speeds up the
 * spawners and restarts their start delays after a five second pause. The UI object tagged "UI"
 * shows wave messages, and a dimension bomb is instantiated each time total kills pass a rising
 * threshold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyControl : MonoBehaviour {
    public bool waveMode = true;
    public GameObject dimensionBomb;
    public int enemiesInWave = 30;
    public float amountIncreasePerWave = 1.1f;
    public bool WavesIncreaseSpawnSpeed = true;
    public float speedIncreasePerWave = 0.8f;

    private int wave = 1;
    private int enemiesInScene = 0;
    private GameObject[] spawnerGameObjects;
    private Spawner[] spawners;
    private int enemiesSpawned = 0;
    private int enemiesKilled = 0;
    private bool spawningPaused;
    private int enemiesKilledTotal = 0;
    /// <summary>
    /// Kill threshold for the next dimension bomb; RemoveEnemyCount raises it each time a bomb is
    /// created.
    /// </summary>
    private int enemiesToDimensionBomb = 100;
    private UserInterface ui;

    private void Start() {
        spawnerGameObjects = GameObject.FindGameObjectsWithTag("Spawner");
        spawners = new Spawner[spawnerGameObjects.Length];
        for (int i = 0; i < spawnerGameObjects.Length; i++) {
            spawners[i] = spawnerGameObjects[i].GetComponent<Spawner>();
        }

        ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UserInterface>();

        // Pauses spawning for the first 5 seconds; the string form is used so the float argument
        // reaches PauseSpawning.
        StartCoroutine("PauseSpawning", 5);
    }

    private void Update() {
        if (spawningPaused == false) {
            if (waveMode) {
                WaveMode();
            } else {
                EndlessMode();
            }
        }
    }

    private void WaveMode() {
        // Spawning goes on until the kill count reaches the quota, even while earlier enemies are
        // still alive.
        if (enemiesKilled < enemiesInWave) {
            for (int i = 0; i < spawners.Length; i++) {
                if (spawners[i].isActiveAndEnabled) {
                    spawners[i].Spawn();
                }
            }

            return;
        }

        // The wave ends only when the quota is met and no counted enemy is left in the scene.
        if (enemiesKilled >= enemiesInWave && enemiesInScene < 1) {
            // WaveChange runs synchronously up to its first yield, so spawningPaused is set this
            // frame and Update will not start a second WaveChange on the next frame.
            StartCoroutine("WaveChange");
        }
    }

    private IEnumerator WaveChange() {
        ShowWaveClearedNotification();
        
        wave++;
        spawningPaused = true;
        // The result is truncated: 30 * 1.1 = 33, then 33 * 1.1 = 36.3 becomes 36.
        enemiesInWave = (int) (enemiesInWave * amountIncreasePerWave);
        if (WavesIncreaseSpawnSpeed) {
            for (int i = 0; i < spawners.Length; i++) {
                spawners[i].IncreaseSpawnSpeed(speedIncreasePerWave);
            }
        }
        // Resetting kills here means the check in WaveMode waits for the new, larger quota.
        enemiesKilled = 0;

        yield return new WaitForSeconds(5);

        StartCoroutine(ShowNewWaveNotificationAndHide());

        // Restarting StartDelay applies each spawner's scaled start delay before the next wave
        // begins.
        foreach (Spawner spawner in spawners) {
            if (spawner.isActiveAndEnabled) {
                spawner.StartCoroutine("StartDelay");
            }
        }
        spawningPaused = false;
    }

    private void EndlessMode() {
        // Unlike wave mode, this calls Spawn on every spawner without checking whether it is
        // active and enabled.
        for (int i = 0; i < spawners.Length; i++) {
            spawners[i].Spawn();
        }
    }

    public void AddEnemyCount(Spawner spawner) {
        spawner.AliveAdd();

        enemiesInScene++;
        enemiesSpawned++;
    }

    public void RemoveEnemyCount(Spawner spawner) {
        // Unity's bool conversion skips a spawner that is null or destroyed; the scene counts are
        // still updated.
        if (spawner) {
            spawner.AliveRemove();
        }

        enemiesInScene--;
        enemiesKilled++;
        enemiesKilledTotal++;

        // With the starting threshold of 100, the bomb appears on the 101st kill; if that happens
        // in wave 2, the next threshold becomes 160.
        if (enemiesKilledTotal > enemiesToDimensionBomb) {
            Instantiate(dimensionBomb);
            enemiesToDimensionBomb += (wave * 30);
        }
    }

    public int GetEnemiesInScene() {
        return enemiesInScene;
    }

    public IEnumerator PauseSpawning(float time) {
        spawningPaused = true;
        yield return new WaitForSeconds(time);
        spawningPaused = false;
    }

    private void ShowWaveClearedNotification()
    {
        ui.SetWaveNotificationText("Wave cleared");
        ui.ShowWaveNotification();
    }

    private IEnumerator ShowNewWaveNotificationAndHide()
    {
        ui.SetWaveNotificationText("Wave " + wave);
        yield return new WaitForSeconds(3);
        ui.HideWaveNotification();
    }

    public int GetWave()
    {
        return wave;
    }
}
