/*
 * Makes a NavMeshAgent wander by picking a new random destination on the navmesh whenever
 * targetChangeInterval has passed while the Enemy can move. Candidate points lie in a square
 * around the world origin at the enemy's current height. A point is used only if
 * NavMesh.SamplePosition finds a navmesh position within 2 units. While the Enemy cannot move, the
 * agent's speed is set to zero.
 */
using UnityEngine;

public class RandomNavMeshTarget : MonoBehaviour {
    public float targetChangeInterval = 1f;
    public int speed = 8;

    private Enemy enemy;
    private Transform enemyTransform;
    private NavMeshAgent navMeshAgent;
    private NavMeshHit navMeshHit;
    
    private float timeSinceTargetChange;
    
    private void Awake() {
        enemy = GetComponent<Enemy>();
        enemyTransform = enemy.GetComponent<Transform>();
        navMeshAgent = GetComponent<NavMeshAgent>();

        // Awake and OnEnable both pick a target, so on first activation two destinations are
        // chosen and the later one is kept.
        ChangeTarget();
    }

    private void OnEnable() {
        ChangeTarget();
    }

    private void Update() {
        timeSinceTargetChange += Time.deltaTime;
        if (enemy.CanMove) {
            if (timeSinceTargetChange > targetChangeInterval) {
                navMeshAgent.speed = speed;
                ChangeTarget();
                return;
            }
        } else {
            navMeshAgent.speed = 0f;
        }
    }

    private void ChangeTarget() {
        // The int overload of Random.Range excludes its upper bound, so x and z fall in -12..11.
        Vector3 randomPosition = new Vector3(Random.Range(-12, 12), enemyTransform.position.y, Random.Range(-12, 12));
        if (!NavMesh.SamplePosition(randomPosition, out navMeshHit, 2, 8)) {
            // timeSinceTargetChange is left unchanged, so the interval check is still true on the
            // next frame and another point is tried.
            return; // try another position on the next update
        }

        Vector3 target = navMeshHit.position;
        // Keeps the agent's own height instead of the sampled one.
        target = new Vector3(target.x, enemyTransform.position.y, target.z);

        navMeshAgent.SetDestination(target);
        timeSinceTargetChange = 0f;
    }
}
