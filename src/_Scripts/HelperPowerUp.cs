/*
 * Player contact spawns the helper prefab at the player's Rigidbody position, then destroys this
 * pickup.
 */
using UnityEngine;

public class HelperPowerUp : MonoBehaviour
{
	public GameObject helper;
	
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			Instantiate(helper, collider.attachedRigidbody.position, Quaternion.identity); // Helper
			Destroy(gameObject);
		}
	} 
}
