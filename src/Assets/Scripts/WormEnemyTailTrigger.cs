using System.Collections;
using UnityEngine;

public class WormEnemyTailTrigger : MonoBehaviour {
    private ParticleSystem destroyEffect;

    private void Awake() {
        destroyEffect = GetComponentInChildren<ParticleSystem>();
    }

    public void PlayDestroyEffect() {
        destroyEffect.Play();
        StartCoroutine(ReturnToPool());
    }

    private IEnumerator ReturnToPool() {
        yield return new WaitForSeconds(destroyEffect.duration);
        gameObject.SetActive(false);
    }
}
