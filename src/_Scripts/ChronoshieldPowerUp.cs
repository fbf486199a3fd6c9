using UnityEngine;

/// <summary>
/// Requires the touching Player object to carry a Chronoshield component.
/// </summary>
public class ChronoshieldPowerUp : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			// Disabling first restarts the duration of a chronoshield that is still active
			collider.GetComponent<Chronoshield>().enabled = false;
			collider.GetComponent<Chronoshield>().enabled = true;
			Destroy(gameObject);
		}
	}	
}
