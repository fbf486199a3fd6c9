/*
 * Player contact switches PlayerFiring to rapid fire and destroys this pickup.
 */
using UnityEngine;

public class RapidFirePowerUp : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			collider.GetComponent<PlayerFiring>().EnableRapidFire();
			Destroy(gameObject);
		}
	}	
}
