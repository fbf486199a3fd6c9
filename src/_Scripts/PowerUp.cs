using UnityEngine;

public class PowerUp : MonoBehaviour
{
	/// <summary>
	/// Runs once per spawned object, so each copy gets its own countdown.
	/// </summary>
	private void Start()
	{
		// Destroy after 60 seconds
		Destroy(gameObject, 60f);
	}
}
