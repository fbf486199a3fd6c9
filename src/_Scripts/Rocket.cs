/*
 * Creates one explosion instance up front. On each trigger entry it plays the explosion sound,
 * then moves that same instance to the rocket and activates it.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
	public GameObject rocketExplosion;
	
	private GameObject instantiatedExplosion;
	private AudioSource explosionSound;
	
	private void Start()
	{
		instantiatedExplosion = Instantiate(rocketExplosion) as GameObject;
		explosionSound = GetComponent<AudioSource>();
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		explosionSound.Play();
		instantiatedExplosion.transform.position = transform.position;
		instantiatedExplosion.SetActive(true);
	}
}
