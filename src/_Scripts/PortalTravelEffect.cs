/*
 * Plays the portal travel sound and particles, shows a dimmer 0.2 s later, and hides both 0.6 s
 * after that.
 */
using UnityEngine;
using System.Collections;

public class PortalTravelEffect : MonoBehaviour
{
	public GameObject effect;
	
	private GameObject dimmer;
	private AudioSource portalTravelSound;
	
	private void Start()
	{
		// The dimmer is the second child of the first child, so reordering the hierarchy changes
		// which object it is.
		dimmer = transform.GetChild(0).GetChild(1).gameObject;
		portalTravelSound = GetComponent<AudioSource>();
	}
	
	public void PlayPortalTravelEffect()
	{
		StartCoroutine(Play());	
	}
	
	private IEnumerator Play()
	{
		portalTravelSound.Play();
		effect.SetActive(true);
		effect.GetComponent<ParticleSystem>().Play();
		yield return new WaitForSeconds(0.2f);
		dimmer.SetActive(true);
		
		yield return new WaitForSeconds(0.6f);
		dimmer.SetActive(false);
		effect.GetComponent<ParticleSystem>().Stop();
	}
}
