/*
 * A pooled tail piece. lifeTime seconds after each activation, or sooner when PlayDestroyEffect is
 * called, it plays its child destroy effect and deactivates once that effect's duration has
 * passed.
 */
using System.Collections;
using UnityEngine;

public class WormEnemyTailTrigger : MonoBehaviour {
    public float lifeTime = 3f;

    private ParticleSystem destroyEffect;

    private void Awake() {
        destroyEffect = GetComponentInChildren<ParticleSystem>();
    }

    private void OnEnable() {
        Invoke("PlayDestroyEffect", lifeTime);
    }

    public void PlayDestroyEffect() {
        // Cancels the pending timed call, so an early call is not followed by a second one.
        CancelInvoke();
        destroyEffect.Play();
        StartCoroutine(ReturnToPool());
    }

    private IEnumerator ReturnToPool() {
        yield return new WaitForSeconds(destroyEffect.duration);
        gameObject.SetActive(false);
    }

    private void OnDisable() {
        CancelInvoke();
    }
}
