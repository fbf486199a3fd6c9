/*
 * Leaves a trail of pooled tail triggers behind a moving worm enemy. Every 0.3 seconds while the
 * parent Enemy can move, it activates one inactive piece a unit behind the enemy, facing it.
 * Particle collisions on this object call TakeDamage on the object hit. When the object is
 * disabled after having run Update at least once, each active piece plays its destroy effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WormEnemyTail : MonoBehaviour {
    public GameObject tailTrigger;
    public int pooledPieces = 50;

    private List<GameObject> pieces;
    private Enemy enemy;
    private Transform enemyTransform;

    private bool spawn = true;
    private bool updateHasStarted = false;

    private void Awake() {
        enemy = GetComponentInParent<Enemy>();
        enemyTransform = enemy.GetComponent<Transform>();

        PoolPieces();
    }

    private void OnEnable() {
        // Coroutines stop when the object is disabled, so a pending Wait may never set the flag;
        // resetting it here lets a reused worm lay pieces again.
        spawn = true;
    }

    private void OnParticleCollision(GameObject other) {
        other.GetComponent<PlayerDamage>().TakeDamage();
    }

    private void PoolPieces() {
        pieces = new List<GameObject>();

        for (int i = 0; i < pooledPieces; i++) {
            GameObject piece = Instantiate(tailTrigger);
            piece.SetActive(false);

            pieces.Add(piece);
        }
    }

    private void Update() {
        if (enemy.CanMove && spawn) {
            // The flag blocks further pieces until Wait sets it back after 0.3 seconds.
            spawn = false;
            for (int i = 0; i < pieces.Count; i++) {
                if (pieces[i].activeInHierarchy == false) {
                    pieces[i].SetActive(true);

                    // Puts the piece one unit behind the head along the enemy's facing and turns
                    // it toward the head.
                    pieces[i].transform.position = enemyTransform.position - enemyTransform.forward;
                    pieces[i].transform.LookAt(enemyTransform);

                    break;
                }
            }
            StartCoroutine(Wait());
        }

        // Marks that Update has run, so OnDisable can skip the deactivation that happens while the
        // enemy pool is being set up, before the worm has moved.
        updateHasStarted = true;
    }

    private IEnumerator Wait() {
        yield return new WaitForSeconds(0.3f);
        spawn = true;
    }

    private void OnDisable() {
        if (updateHasStarted) {
            for (int i = 0; i < pieces.Count; i++) {
                // Unity's bool conversion skips pieces that have been destroyed; only pieces that
                // are still active play the effect.
                if (pieces[i] && pieces[i].activeInHierarchy) {
                    pieces[i].GetComponent<WormEnemyTailTrigger>().PlayDestroyEffect();
                }
            }
        }
    }
}
