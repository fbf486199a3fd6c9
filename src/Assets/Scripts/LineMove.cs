/*
 * Moves the enemy straight along its local forward axis while the Enemy allows movement, and turns
 * it around when it hits an obstacle, a navmesh obstacle or a worm tail trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineMove : MonoBehaviour {
    public float speed = 0.6f;

    private Enemy enemy;
    private Transform enemyTransform;

    void Start()
    {
        enemy = GetComponent<Enemy>();
        enemyTransform = GetComponent<Transform>();
    }

    void Update()
    {
        if (enemy.CanMove)
        {
            enemyTransform.Translate(Vector3.forward * speed * Time.deltaTime);
        }
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.collider.CompareTag("Obstacle") ||
            collision.collider.CompareTag("NavMeshObstacle") ||
            collision.collider.CompareTag("WormEnemyTailTrigger"))
        {
            StartCoroutine("TurnAround");
        }
    }

    IEnumerator TurnAround() {
        enemy.CanMove = false;

        // Adds 180 degrees to the yaw so the enemy faces the opposite way and keeps its pitch and
        // roll.
        Vector3 targetAngles = enemyTransform.eulerAngles + Vector3.up * 180;
        enemyTransform.eulerAngles = targetAngles;

        // Forward movement stays stopped for 0.1 seconds after the turn, then CanMove is set back
        // to true.
        yield return new WaitForSeconds(0.1f);
        
        enemy.CanMove = true;
    }
}
