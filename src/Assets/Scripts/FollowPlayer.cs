/*
 * Drives the NavMeshAgent toward the object tagged "Player" each frame at a set speed, and zeroes
 * the speed while the Enemy's CanMove flag is false.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {
    public int followingSpeed = 8;

    private GameObject target;
    private Transform targetTransform;
    private Enemy enemy;
    private NavMeshAgent enemyNavAgent;

    private void Start() {
        enemy = GetComponent<Enemy>();
        enemyNavAgent = GetComponent<NavMeshAgent>();

        enemyNavAgent.speed = followingSpeed;

        target = GameObject.FindGameObjectWithTag("Player");
        targetTransform = target.GetComponent<Transform>();
    }

    private void Update() {
        if (enemy.CanMove) {
            // Speed is restored every frame because the else branch sets it to zero while movement
            // is blocked.
            enemyNavAgent.speed = followingSpeed;
            enemyNavAgent.SetDestination(targetTransform.position);
        } else {
            enemyNavAgent.speed = 0f;
        }
    }
}
