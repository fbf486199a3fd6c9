/*
 * Gives a pooled enemy the role of shield generator. Each time it is reused it decides its
 * dimension from its height, draws a beam to the portal in its own dimension, picks other enemies
 * at random and shields them with beams that start from the other dimension's portal. Setup runs
 * in the Enable coroutine after a short delay. OnDisable removes the shields, the shield beams and
 * the portal beam. It also registers itself with the DimensionHandler object each time it is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldGeneratorEnemy : MonoBehaviour {
    public GameObject beam;
    public int enemiesToShield = 3;

    private int dimension;
    private GameObject portal0, portal1;
    private GameObject[] shieldingTargets;
    private GameObject[] beamEffects;
    private bool poolingCompleted = false;
    private GameObject portalBeam;
    private GameObject[] enemies;
    private int enemiesShielded = 0;
    private LineTargeting lineTargeting;

    private void OnEnable() {
        GameObject.FindGameObjectWithTag("DimensionHandler").GetComponent<DimensionHandler>().SetShieldGenerator(this);

        // The first OnEnable happens when the Spawner instantiates its pool, before that script
        // deactivates the instance, so setup is skipped once and runs on each later activation.
        if (poolingCompleted) {
            StartCoroutine(Enable());
        } else {
            poolingCompleted = true;
        }
    }

    private IEnumerator Enable() {
        // The Spawner activates the enemy before calling Enemy.Spawn, so this wait lets the spawn
        // position be applied before DetermineDimension reads the height.
        yield return new WaitForSeconds(0.05f);
        DetermineDimension();
        FindPortals();
        InitiateBeamToPortal();
        PickShieldingTargets();
        ShieldTargets();
    }

    private void OnDisable() {
        // Null until PickShieldingTargets has run at least once.
        if (shieldingTargets == null) {
            return;
        }

        for (int i = 0; i < shieldingTargets.Length; i++) {
            // Targets fill from index 0, so the first null slot means there are no more; when
            // fewer than two enemies were found, all slots are null and the loop ends before
            // beamEffects is read.
            if (shieldingTargets[i] == null) {
                break;
            }

            shieldingTargets[i].GetComponent<Enemy>().IsShielded = false;
            shieldingTargets[i].GetComponent<Enemy>().DisableShieldEffect();

            Destroy(beamEffects[i]);
        }

        Destroy(portalBeam);
    }

    public void DetermineDimension() {
        // Height decides the dimension: y below 10 is dimension 0, otherwise 1. FindPortals uses
        // the same split.
        if (transform.position.y < 10f) {
            dimension = 0;
        } else {
            dimension = 1;
        }
    }

    private void FindPortals() {
        GameObject[] portals = GameObject.FindGameObjectsWithTag("Portal");
        for (int i = 0; i < portals.Length; i++) {
            if (portals[i].transform.position.y < 10f) {
                // If more than one portal lies in a dimension, the last one found is kept.
                portal0 = portals[i];
            } else {
                portal1 = portals[i];
            }
        }
    }

    private void InitiateBeamToPortal() {
        portalBeam = (GameObject) Instantiate(beam, Vector3.zero, Quaternion.identity);
        portalBeam.GetComponent<LineTargeting>().SetStartpoint(transform);
        if (dimension == 0) {
            portalBeam.GetComponent<LineTargeting>().SetTarget(portal0.transform);
        } else {
            portalBeam.GetComponent<LineTargeting>().SetTarget(portal1.transform);
        }
    }

    private void PickShieldingTargets() {
        shieldingTargets = new GameObject[enemiesToShield];
        enemies = GameObject.FindGameObjectsWithTag("Enemy");
        // At least two enemies are needed because the generator itself is excluded by
        // PickOneEnemy.
        if (enemies.Length < 2) {
            return;
        }
        // For example, with 3 tagged enemies and enemiesToShield 3, only 2 are shielded.
        enemiesShielded = Mathf.Min(enemies.Length - 1, enemiesToShield);
        for (int i = 0; i < enemiesShielded; i++) {
            PickOneEnemy(enemies, i);
        }
    }

    private void PickOneEnemy(GameObject[] enemies, int i) {
        int random = Random.Range(0, enemies.Length);
        // Retries until it lands on an entry that has not been taken yet and is not this
        // generator.
        if (enemies[random] == null || enemies[random] == gameObject) {
            PickOneEnemy(enemies, i);
            return;
        }
        shieldingTargets[i] = enemies[random];

        // Nulling the chosen entry keeps any enemy from being picked twice.
        enemies[random] = null;
    }

    private void ShieldTargets() {
        if (enemies.Length < 2) {
            return;
        }
        beamEffects = new GameObject[enemiesShielded];
        Transform beamStartpointTransform;
        if (dimension == 0) {
            // Shield beams come from the portal in the other dimension, while the generator's own
            // beam goes to the portal in its own dimension.
            beamStartpointTransform = portal1.transform;
        } else {
            beamStartpointTransform = portal0.transform;
        }
        
        for (int i = 0; i < enemiesShielded; i++) {
            beamEffects[i] = (GameObject) Instantiate(beam, beamStartpointTransform.position, Quaternion.identity);
            beamEffects[i].GetComponent<LineTargeting>().SetTarget(shieldingTargets[i].transform);
            beamEffects[i].GetComponent<LineTargeting>().SetStartpoint(beamStartpointTransform);

            shieldingTargets[i].GetComponent<Enemy>().IsShielded = true;
            shieldingTargets[i].GetComponent<Enemy>().EnableShieldEffect();
        }
    }

    public void SetDimension(int dimension) {
        this.dimension = dimension;
    }
}
