/*
 * Moves a pooled enemy shot along a fixed local direction and returns it to the pool by
 * deactivating it. It deactivates itself 1.9 seconds after activation, or 0.5 seconds after
 * hitting the player, an obstacle or a worm tail trigger. The hit delay leaves time for the impact
 * particles to play after the mesh is hidden. FireTowardsPlayer reactivates the shot and resets
 * its mesh, collision flag, movement and direction before each shot.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour {
    public float speed = 0.15f;

    private Rigidbody projectileRigidbody;
    private ParticleSystem collisionParticles;
    private MeshRenderer projectileMeshRenderer;
    private Transform projectileTransform;

    private Vector3 fireDirection;
    private bool canMove = true;

    private void Start() {
        projectileRigidbody = GetComponentInChildren<Rigidbody>();
        collisionParticles = GetComponentInChildren<ParticleSystem>();
        projectileMeshRenderer = GetComponentInChildren<MeshRenderer>();
        projectileTransform = GetComponent<Transform>();
    }

    private void OnEnable() {
        // Sets the lifetime of each shot; OnDisable cancels this call so a reused projectile does
        // not inherit an old timer.
        Invoke("Disable", 1.9f);
    }

    private void Update() {
        if (canMove) {
            // Translate works in local space by default, so the Vector3.forward set by the firing
            // script moves the shot along the direction it is facing.
            projectileTransform.Translate(fireDirection * speed * Time.deltaTime);
        }
    }

    private void OnTriggerEnter(Collider collider) {
        if (collider.CompareTag("Player") || 
            collider.CompareTag("Obstacle") || 
            collider.CompareTag("NavMeshObstacle") ||
            collider.CompareTag("WormEnemyTailTrigger")) {
            // Only the player takes damage; the other tags just stop and hide the shot.
            if (collider.CompareTag("Player")) {
                collider.gameObject.GetComponent<PlayerDamage>().TakeDamage();
            }
            collisionParticles.Play();
            // Collisions and movement are turned off at once so the hidden shot cannot trigger
            // again while its particles play.
            projectileRigidbody.detectCollisions = false;
            projectileMeshRenderer.enabled = false;
            canMove = false;

            projectileRigidbody.velocity = Vector3.zero;
            projectileRigidbody.angularVelocity = Vector3.zero;

            Invoke("Disable", 0.5f);
        }
    }

    public void Disable() {
        projectileRigidbody.velocity = Vector3.zero;
        projectileRigidbody.angularVelocity = Vector3.zero;
        canMove = false;

        gameObject.SetActive(false);
    }

    private void OnDisable() {
        // Clears both the lifetime and the hit-delay Invoke so neither one can reach a projectile
        // that has been reused.
        CancelInvoke();
    }

    public void SetFireDirection(Vector3 direction) {
        fireDirection = direction;
    }

    public void SetCanMove(bool canMove) {
        this.canMove = canMove;
    }
}
