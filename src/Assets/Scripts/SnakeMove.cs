/*
 * Makes a NavMeshAgent weave forward by setting a new destination 2 units ahead of the enemy,
 * turned by a random angle, each time targetChangeInterval has passed while the Enemy can move.
 * The fourth ParticleSystem among its children is the tail effect. It is shown while the enemy
 * moves and hidden while the enemy is stopped or disabled. A stopped enemy gets an agent speed of
 * zero.
 */
using UnityEngine;

public class SnakeMove : MonoBehaviour {
    public float targetChangeInterval = 1f;
    public int speed = 8;

    private Vector3 target = Vector3.zero;
    private Enemy enemy;
    private Transform enemyTransform;
    private NavMeshAgent navMeshAgent;
    private GameObject tailEffect;
    
    private NavMeshHit navMeshHit;
    
    private float timeSinceTargetChange;
    
    private void Awake() {
        enemy = GetComponent<Enemy>();
        enemyTransform = enemy.GetComponent<Transform>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        // Takes the fourth ParticleSystem found in the children; this depends on the order of
        // children in the prefab.
        tailEffect = GetComponentsInChildren<ParticleSystem>()[3].gameObject;
    }

    private void OnEnable() {
        ChangeTarget();
    }

    private void Update() {
		timeSinceTargetChange += Time.deltaTime;

        if (enemy.CanMove) {
			// Emission and visibility are reapplied every frame while the enemy moves, which
			// undoes OnDisable and the else branch.
			tailEffect.GetComponent<ParticleSystem>().enableEmission = true;
            tailEffect.SetActive(true);
            if (timeSinceTargetChange > targetChangeInterval) {
                navMeshAgent.speed = speed;
                ChangeTarget();
                return;
            }
        } else {
            navMeshAgent.speed = 0f;
            tailEffect.SetActive(false);
        }
    }

    private void ChangeTarget() {
		// The int overload gives a whole-number angle from -90 to 89, so the new target is never
		// behind the enemy.
		float angle = Random.Range(-90, 90);
        // For example, an angle of 0 gives a point 2 units straight ahead, and 90 would give a
        // point 2 units to the right.
        Vector3 myNormalXZ = Quaternion.AngleAxis(angle, Vector3.up) * enemyTransform.forward * 2;
        target = enemyTransform.position + myNormalXZ;
        
        timeSinceTargetChange = 0f;
        navMeshAgent.SetDestination(target);
    }

    private void OnDisable() {
		tailEffect.GetComponent<ParticleSystem>().enableEmission = false;
		tailEffect.SetActive(false);
	}
}
