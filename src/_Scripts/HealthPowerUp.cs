/*
 * On contact with the Player-tagged collider, calls its PlayerDamage.HealthUp and destroys this
 * pickup.
 */
using UnityEngine;

public class HealthPowerUp : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			collider.GetComponent<PlayerDamage>().HealthUp();
			Destroy(gameObject);
		}
	}	
}
