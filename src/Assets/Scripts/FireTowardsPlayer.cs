/*
 * Gives an enemy a ranged attack from a pool of projectiles created at start. A trigger collider
 * sets a flag while the player is in range. While the flag is set, Update turns the enemy toward
 * the player and fires when the cooldown has ended and the enemy can move. Each shot reuses the
 * first inactive pooled projectile and restarts the cooldown. When the enemy is disabled, it
 * deactivates the last projectile it fired if that one is still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireTowardsPlayer : MonoBehaviour {
    public GameObject projectile;
    public float fireRate = 1f;
    /// <summary>
    /// The number of projectiles that can be in flight at once; when all of them are active, Fire
    /// launches nothing.
    /// </summary>
    public int pooledProjectiles = 5;

    private Enemy enemy;
    private Transform enemyTransform;
    private bool firingOnCooldown = false;
    private List<GameObject> projectiles;
    private Transform playerTransform;
    private bool playerIsInRange = false;
    private GameObject activeProjectile;

    private void Start() {
        PoolProjectiles();
        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        enemy = GetComponent<Enemy>();
        enemyTransform = GetComponent<Transform>();
    }

    private void OnEnable() {
        // Starting the cooldown on activation means a reactivated enemy waits fireRate seconds
        // before its first shot, and resetting the range flag clears state left from its previous
        // use.
        StartCoroutine("FiringCooldown");
        playerIsInRange = false;
    }

    private void Update() {
        if (playerIsInRange) {
            gameObject.transform.LookAt(playerTransform.position);

            if (firingOnCooldown == false && enemy.CanMove) {
                Vector3 direction = playerTransform.position - gameObject.transform.position;
                Fire(direction.normalized);
            }
        }
    }

    private void OnTriggerEnter(Collider collider) { 
        if (collider.CompareTag("Player")) {
            playerIsInRange = true;
        }
    }

    private void OnTriggerExit(Collider collider) {
        if (collider.CompareTag("Player")) {
            playerIsInRange = false;
        }
    }

    private void Fire(Vector3 direction) {
        for (int i = 0; i < projectiles.Count; i++) {
            if (projectiles[i].activeInHierarchy == false) {
                // The projectile is activated before its fields are set; EnemyProjectile.OnEnable
                // schedules its 1.9 second lifetime here.
                projectiles[i].SetActive(true);
                EnemyProjectile ep = projectiles[i].GetComponent<EnemyProjectile>();

                projectiles[i].GetComponentInChildren<MeshRenderer>().enabled = true;
                projectiles[i].GetComponentInChildren<Rigidbody>().detectCollisions = true;
                ep.SetCanMove(true);

                // Places the shot one unit from the enemy toward the player, because the direction
                // is normalized, and turns it to face that way so its local forward points at the
                // player.
                projectiles[i].transform.position = enemyTransform.position + direction;
                projectiles[i].transform.LookAt(projectiles[i].transform.position + direction);
                ep.SetFireDirection(Vector3.forward);

                activeProjectile = projectiles[i];
                break;
            }
        }

        // The cooldown restarts even when no inactive projectile was found.
        StartCoroutine("FiringCooldown");
    }

    private IEnumerator FiringCooldown() {
        firingOnCooldown = true;
        yield return new WaitForSeconds(fireRate);
        firingOnCooldown = false;
    }

    private void PoolProjectiles() {
        projectiles = new List<GameObject>();

        for (int i = 0; i < pooledProjectiles; i++) {
            GameObject proj = Instantiate(projectile);
            proj.SetActive(false);

            projectiles.Add(proj);
        }
    }

    private void OnDisable() {
        // Only the most recently fired projectile is disabled; Unity's bool conversion also skips
        // one that has been destroyed.
        if (activeProjectile && activeProjectile.activeInHierarchy) {
            activeProjectile.GetComponent<EnemyProjectile>().Disable();
        }
    }
}
