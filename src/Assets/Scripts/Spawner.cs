/*
 * Spawns enemies from a pool that it creates at start, using one of two patterns. Point puts every
 * enemy at the spawner's position; Line spaces them along a fixed offset. EnemyControl calls Spawn
 * every frame, and the canSpawn and spawningTimerRunning flags, set by the StartDelay and
 * SpawningTimer coroutines, limit how often a batch comes out. In wave mode no new batch starts
 * while any enemy from this spawner is alive, and the last one dying restarts the timer. Burst
 * mode counts spawned enemies and, after a full burst, waits timeBetweenBursts instead of
 * spawnRate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour {
    public GameObject enemyToSpawn;
    public int startingWave = 1;
    public float spawnRate = 10f;
    public bool randomizeSpawnRate = true;
    /// <summary>
    /// Random wait factors: with spawnRate 10 and the defaults 0.8 and 1.2, each wait is between 8
    /// and 12 seconds.
    /// </summary>
    public float spawnRateRandomFactorDown = 0.8f;
    public float spawnRateRandomFactorUp = 1.2f;
    public float startDelay;
    public int pooledEnemies = 30;
    public int spawnAmount = 1;
    public SpawnPattern spawnPattern;
    public Vector3 offset;
    public float spawnRotation;
    public bool randomSpawnRotation;
    public bool waveMode;
    public int dimension;
    public bool burstMode;
    public int enemiesInBurst = 5;
    public float timeBetweenBursts = 10f;
    public enum SpawnPattern {
        Point,
        Line,
    }

    private int burstEnemiesSpawned;
    private bool burstEnded;
    private bool canSpawn = false;
    private Vector3 spawnPosition;
    private List<GameObject> enemies;
    private EnemyControl enemyControl;
    /// <summary>
    /// Live enemies from this spawner, kept by AliveAdd and AliveRemove, which EnemyControl calls.
    /// </summary>
    private int alive;
    private bool spawningTimerRunning;
    private GameObject dimension0;
    private GameObject dimension1;
    private GameObject pooledEnemiesGO;
    private RandomMove randomMove;

    private void Start() {
        dimension0 = GameObject.FindGameObjectWithTag("Dimension0");
        dimension1 = GameObject.FindGameObjectWithTag("Dimension1");
        pooledEnemiesGO = GameObject.FindGameObjectWithTag("PooledEnemies");
        PoolEnemies();
        enemyControl = GameObject.FindGameObjectWithTag("EnemyControl").GetComponent<EnemyControl>();
        if (GetComponent<RandomMove>()) {
            randomMove = GetComponent<RandomMove>();
        }
    }

    private void PoolEnemies() {
        enemies = new List<GameObject>();

        for (int i = 0; i < pooledEnemies; i++) {
            // Each pooled enemy is given this spawner through Enemy.Spawner, then parked inactive
            // under the object tagged "PooledEnemies".
            GameObject enemy = (GameObject) Instantiate(enemyToSpawn, transform.position, Quaternion.identity);
            Enemy en = enemy.GetComponent<Enemy>();
            en.Spawner = this;
            enemy.SetActive(false);

            enemies.Add(enemy);
            enemy.transform.SetParent(pooledEnemiesGO.transform, true);
        }
        
    }

    private void OnEnable() {
        // Spawning stays blocked on every activation until the start delay has passed.
        StartCoroutine(StartDelay());
    }

    public IEnumerator StartDelay() {
        spawningTimerRunning = true;
        canSpawn = false;
        if (randomizeSpawnRate) {
            yield return new WaitForSeconds(startDelay * Random.Range(spawnRateRandomFactorDown, spawnRateRandomFactorUp));
        } else {
            yield return new WaitForSeconds(startDelay);
        }
        canSpawn = true;
        spawningTimerRunning = false;
    }

    public void Spawn() {
        // The spawner stays idle until EnemyControl's wave reaches startingWave.
        if (enemyControl.GetWave() < startingWave) {
            return;
        }

        if (waveMode) {
                // An alive enemy blocks spawning, and with none alive spawning resumes only when
                // no timer is pending, so a wave-mode spawner has one batch out at a time.
                if (alive > 0) {
                    canSpawn = false;
                } else if (!spawningTimerRunning) {
                    canSpawn = true;
                }
            }

        if (canSpawn) {
            if (randomMove) {
                // If a RandomMove component is present, the spawner moves before the position is
                // read.
                randomMove.ChangePosition();
            }
            spawnPosition = transform.position;
            switch (spawnPattern) {
                case SpawnPattern.Point :
                    PointSpawn();
                    break;
                case SpawnPattern.Line :
                    LineSpawn();
                    break;
            }
        }
    }

    private void PointSpawn() {
        
        for (int i = 0; i < spawnAmount; i++) {
            SpawnOneEnemy(spawnPosition);
        }
        // The timer starts after each batch, even if the pool had no free enemy.
        StartCoroutine("SpawningTimer");
    }

    private void LineSpawn() {
        Vector3 customSpawnPosition = spawnPosition;
        for (int i = 0; i < spawnAmount; i++) {
            // The offset is added before the first spawn, so with offset (1,0,0) and spawnAmount 3
            // enemies appear at +1, +2 and +3 on x, never on the spawner itself.
            customSpawnPosition += offset;
            SpawnOneEnemy(customSpawnPosition);
        }
        StartCoroutine("SpawningTimer");
    }

    private void SpawnOneEnemy(Vector3 customSpawnPosition) {
        // Uses the first inactive pooled enemy; if all are active, nothing spawns and nothing is
        // counted.
        for (int j = 0; j < enemies.Count; j++) {
            if (enemies[j].gameObject.activeInHierarchy == false) {
                if (dimension == 0) {
                    enemies[j].transform.SetParent(dimension0.transform, true);
                } else if (dimension == 1) {
                    enemies[j].transform.SetParent(dimension1.transform, true);
                }
                // Activation comes before Enemy.Spawn, so OnEnable handlers run before the
                // position and rotation are set.
                enemies[j].SetActive(true);

                enemies[j].GetComponent<Enemy>().Spawn(customSpawnPosition, spawnRotation);

                // A random yaw replaces the y rotation that Enemy.Spawn applied.
                if (randomSpawnRotation) {
                    Vector3 newRotation = enemies[j].transform.eulerAngles;
                    newRotation.y = Random.Range(0, 360);
                    enemies[j].transform.eulerAngles = newRotation;
                }

                enemyControl.AddEnemyCount(this);

                if (burstMode) {
                    burstEnemiesSpawned ++;
                    // For example, with enemiesInBurst 5, the fifth spawn ends the burst and the
                    // next SpawningTimer waits timeBetweenBursts and resets the count.
                    if (burstEnemiesSpawned >= enemiesInBurst) {
                        burstEnded = true;
                    }
                }
                
                break;
            }
        }
    }

    private IEnumerator SpawningTimer() {
        spawningTimerRunning = true;
        canSpawn = false;

        if (burstEnded) {
            burstEnemiesSpawned = 0;
            if (randomizeSpawnRate) {
                yield return new WaitForSeconds(timeBetweenBursts * Random.Range(spawnRateRandomFactorDown, spawnRateRandomFactorUp));
            } else {
                yield return new WaitForSeconds(timeBetweenBursts);
            }
        } else if (randomizeSpawnRate) {
            yield return new WaitForSeconds(spawnRate * Random.Range(spawnRateRandomFactorDown, spawnRateRandomFactorUp));
        } else {
            yield return new WaitForSeconds (spawnRate);
        }
        // burstEnded is cleared only after the wait, so a burst pause cannot be cut short by a new
        // spawn.
        canSpawn = true;
        spawningTimerRunning = false;
        burstEnded = false;
    }

    public bool CanSpawn {
        get {
            return canSpawn;
        }
        set {
            canSpawn = value;
        }
    }

    public bool SpawningTimerRunning {
        get {
            return spawningTimerRunning;
        }
        set {
            spawningTimerRunning = value;
        }
    }

    public void AliveAdd() {
        alive++;
    }

    public void AliveRemove() {
        alive--;
        // When the last enemy of this spawner dies, any pending wait is replaced by a fresh one,
        // so in wave mode the next batch comes one full spawnRate, or one burst pause, after the
        // death.
        if (alive == 0) {
            StopCoroutine("SpawningTimer");
            StartCoroutine("SpawningTimer");
        }
    }

    public void IncreaseSpawnSpeed(float amount) {
        // Multiplies both waits, so amounts below 1 speed up spawning: with 0.8, a spawnRate of 10
        // becomes 8, then 6.4.
        spawnRate *= amount;
        startDelay *= amount;
    }
}
