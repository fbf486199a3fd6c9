/*
 * Player contact switches the player's PlayerFiring to laser mode and destroys this pickup.
 */
using UnityEngine;

public class LaserPowerUp : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			collider.GetComponent<PlayerFiring>().EnableLaser();
			Destroy(gameObject);
		}
	}
}
