using UnityEngine;

public class ChronoshieldPowerUp : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			collider.GetComponent<Chronoshield>().enabled = true;
			Destroy(gameObject);
		}
	}	
}
