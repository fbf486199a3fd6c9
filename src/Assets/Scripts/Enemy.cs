using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Enemy : MonoBehaviour {

	public int maxHealth = 1;						// max health of the enemy (depends on prefab)
	public float basePowerUpDropChance = 0.05f;		// default chance to drop a powerup
	private Vector3 spawnPosition = Vector3.zero;	// -/-
	private bool canMove = true;					// flag: can enemy currently move
	public GameObject powerUpDrop;					// powerup gameobject prefab

	private Transform enemyTransform;				// reference to the gameobjects transform component
	private MeshRenderer enemyMeshRenderer;			// reference to the gameobjects meshrenderer component
	private Collider enemyCollider;					// reference to the gameobjects collider component
	private ParticleSystem spawnEffect;				// reference to spawn particle effect gameobject
	private ParticleSystem destroyEffect;			// reference to destroy particle effect gameobject
	public bool hasEngineParticles;					// flag: has engines
	private ParticleSystem engineParticles;			// reference to engine particle effect gameobject (if it has one)
	private AudioSource hitSound;					// reference to audiosource component used for enemy hits
	private AudioSource destroySound;				// reference to audiosource used for destroying the enemy
	private GameObject enemyModel;					// model of the gameobject (mothership -> two parts)
	private ParticleSystem shield;					// reference to shield particle effect gameobject
	private NavMeshAgent navMeshAgent;				// referece to navmesh agent
	private float spawnRotation;					// rotation of the spawning portal
	private int currentHealth;						// current health level of the enemy

	private EnemyControl enemyControl;				// reference to enemy control component
	private Spawner spawner;						// reference to spawner the enemy was spawned at
	private ScoreSystem scoreSystem;				// reference to score system.

	private GameObject enemypool;					// reference to enemy gameobject pool

	private bool isShielded;						// flag: is the enemy currently sheilded

	private float powerUpDropChance;				// powerup drop chance with bonuses

	// initialization
	void Awake () {

		// get references to necessary components
		enemyTransform = this.GetComponent<Transform> ();
		enemyMeshRenderer = GetComponentInChildren<MeshRenderer> ();
		enemyCollider = this.GetComponent<Collider> ();
		// Indices follow the hierarchy order of child particle systems. The spawn effect must come
		// first and the destroy effect second.
		spawnEffect = GetComponentsInChildren<ParticleSystem> () [0];
		destroyEffect = GetComponentsInChildren<ParticleSystem> () [1];
		enemyModel = this.transform.GetChild (0).gameObject;
		navMeshAgent = GetComponent<NavMeshAgent> ();

		// engines not every prefab has them (mothership doesnt) and therefore shield index change by 1
		if (hasEngineParticles) {
			// Engines stay off until the spawn coroutine finishes.
			engineParticles = GetComponentsInChildren<ParticleSystem> () [2];
			engineParticles.enableEmission = false;
			shield = GetComponentsInChildren<ParticleSystem> () [3];
		} else {
			shield = GetComponentsInChildren<ParticleSystem> () [2];
		}

		// necessary sounds
		hitSound = GetComponents<AudioSource> () [0];
		destroySound = GetComponents<AudioSource> () [1];

		// gameobjects global references
		enemyControl = GameObject.FindGameObjectWithTag ("EnemyControl").GetComponent<EnemyControl> ();
		scoreSystem = GameObject.FindGameObjectWithTag ("ScoreSystem").GetComponent<ScoreSystem> ();
		enemypool = GameObject.FindGameObjectWithTag ("PooledEnemies");

		// calculate powerupdrop chance
		powerUpDropChance = basePowerUpDropChance + powerUpDropChances [PlayerPrefs.GetInt ("PowerUpDropsLevel")];
	}

	// fixed powerup drop chances. level 0 = 0%, level 10 = 5%
	private float[] powerUpDropChances = {0f, 0.005f, 0.01f, 0.015f, 0.02f, 0.025f, 0.03f, 0.035f, 0.04f, 0.045f, 0.05f};

	// gets called on every Enable
	void OnEnable () {
		// Pooled enemies are re-enabled, so the timer restarts for every reuse.
		time = 0;
	}

	private float time;
	// on every frame update
	void Update () {

		time += Time.deltaTime;

		// No bounds check runs in the first 10 seconds after each enable.
		if (time > 10) {
			// Outside a ±30 cube on any axis the enemy is killed with 1000 damage. The timer reset
			// means the next check comes after another 10 seconds, not on every frame.
			if (this.transform.position.x > 30 || transform.position.x < -30 || transform.position.y > 30 || transform.position.y < -30 || transform.position.z > 30 || transform.position.z < -30) {
				time = 0;
				TakeDamage (1000);
			}
		}
	}

	// disable enemy
	private void DeactivateEnemy () {
		// set flags
		canMove = false;
		// deactive the gameobject
		this.gameObject.SetActive (false);
		// free ressources in enemyControl to allow further enemy spawns
		enemyControl.RemoveEnemyCount (spawner);
		// place enemy back in object pool
		enemyTransform.SetParent(enemypool.transform);
	}

	// spawning of enemy
	public void Spawn (Vector3 spawnPosition, float spawnRotation) {
		// set position, rotation and spawn portal model rotation
		this.spawnPosition = spawnPosition;
		// The rotation is applied around Y when the coroutine runs.
		this.spawnRotation = spawnRotation;
		// start spawning coroutine
		StartCoroutine ("SpawnCoroutine");
	}

	// spawning routine
	private IEnumerator SpawnCoroutine () {

		// The agent is turned off so the position set below is not overridden by it. It is turned
		// back on afterwards so it starts from the spawn point.
		if (navMeshAgent) {
			navMeshAgent.enabled = false;
		}

		// make enemy active and set flags
		enemyMeshRenderer.enabled = true;
		// While spawning, the enemy can neither be hit nor move.
		enemyCollider.enabled = false;
		canMove = false;

		// start with max health
		currentHealth = maxHealth;

		// set transform stuff (position, rotation, model rotation)
		enemyTransform.position = spawnPosition;
		enemyTransform.rotation = Quaternion.Euler (0.0f, spawnRotation, 0.0f);
		// The model starts 9 units above the root, for example at y=9 for a spawn at y=0. It then
		// eases down over 2.2s, which is longer than the 1.5s wait, so it may still be descending
		// when it becomes hittable.
		enemyModel.transform.position += new Vector3 (0, 9, 0);
        LeanTween.moveY(enemyModel, this.transform.position.y, 2.2f).setEase (LeanTweenType.easeOutCubic);

		if (navMeshAgent) {
			navMeshAgent.enabled = true;
		}

		// spawnEffect
		spawnEffect.Play ();

		// wait for spawn effect to finish
		yield return new WaitForSeconds (1.5f);

		// enable moving for the enemy
		canMove = true;

		// enable engineParticles particle effect (if there is one)
		if (engineParticles) {
			engineParticles.enableEmission = true;
		}

		// enable collider
		enemyCollider.enabled = true;

		// enable model
		enemyMeshRenderer.enabled = true;
	}

	// if this enemy takes damage
	public void TakeDamage (int amount) {
		// play effects
		destroyEffect.Play ();
		// The hit effects play even when the shield blocks the damage.
		hitSound.Play ();

		// check if enemy is sheilded
		if(!isShielded){
			// decrement enemy health
			currentHealth -= amount;

			// check if enemy is dead
			if (currentHealth <= 0) {
				// play destroy sound
				destroySound.Play ();

				// start destroy routine
				StartCoroutine ("DestroyEnemy");
			}
		}
	}

	// destroy routine
	private IEnumerator DestroyEnemy () {

		// Disable EngineParticles
		if(engineParticles){
			engineParticles.enableEmission = false;
		}

		// play destroyeffect
		destroyEffect.Play ();

		// disable the enemy
		canMove = false;

		// disable the model
		enemyMeshRenderer.enabled = false;

		// disable the collider
		enemyCollider.enabled = false;

		// drop rolls
		DropPowerUp ();

		// destroy engines
		if(engineParticles){
			engineParticles.enableEmission = false;
		}

		// spawn score on position / upgrade point
		scoreSystem.SpawnUpgradePoint (this.transform.position);
		// The score scales with toughness. For example, maxHealth 3 gives 300.
		scoreSystem.AddScore (100 * maxHealth);

		// wait for destroy effect to finish
		yield return new WaitForSeconds (0.4f);

		// deactivate gameobject
		this.gameObject.SetActive (false);
		// This frees the slot counted for this spawner. Spawner must be set before the enemy dies.
		enemyControl.RemoveEnemyCount (spawner);
		enemyTransform.SetParent(enemypool.transform);
	}

	// check if enemy is able to drop a powerup
	private void DropPowerUp () {
		// drop a powerup based on the current drop chance
		if (powerUpDropChance > Random.Range(0f, 1f))
		{
			// spawn powerup at enemy position
			GameObject powerup = (GameObject) Instantiate (powerUpDrop, enemyTransform.position, Quaternion.identity);

			// Enemies below y=10 drop onto the Dimension0 plane at y=0, and all others onto the
			// Dimension1 plane at y=20.
			if(enemyTransform.position.y < 10){
				powerup.transform.SetParent(GameObject.FindGameObjectWithTag("Dimension0").transform);
				powerup.transform.position = new Vector3(powerup.transform.position.x, 0, powerup.transform.position.z);
			}else{
				powerup.transform.SetParent(GameObject.FindGameObjectWithTag("Dimension1").transform);
				powerup.transform.position = new Vector3(powerup.transform.position.x, 20, powerup.transform.position.z);
			}
		}
	}

	/*
	 * Automatic Getter / Setter Methods
	 */
	public Spawner Spawner {
		get {
			return this.spawner;
		}
		set {
			// This is passed back to enemyControl on death to release the spawn count.
			this.spawner = value;
		}
	}
	public bool CanMove {
		get {
			return this.canMove;
		}
		set {
			this.canMove = value;
		}
	}
	public bool IsShielded {
		get {
			return this.isShielded;
		}
		set {
			// While this is true, TakeDamage leaves health unchanged.
			this.isShielded = value;
		}
	}
	public void EnableShieldEffect () {
		shield.Play ();
	}
	public void DisableShieldEffect () {
		shield.Stop ();
	}

}
