/*
 * Player contact switches PlayerFiring to rockets and destroys this pickup.
 */
using UnityEngine;

public class RocketsPowerUp : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			collider.GetComponent<PlayerFiring>().EnableRockets();
			Destroy(gameObject);
		}
	}
}
