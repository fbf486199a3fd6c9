/*
 * Player contact raises the multiplier on the ScoreSystem-tagged object's ScoreSystem and destroys
 * this pickup.
 */
using UnityEngine;

public class MultiplierPowerUp : MonoBehaviour
{
	
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			GameObject.FindGameObjectWithTag("ScoreSystem").GetComponent<ScoreSystem>().IncreaseMultiplier();
			Destroy(gameObject);
		}
	}
}
