/*
 * Temporary companion that is tied to the player's Rigidbody by a SpringJoint, shoots a short
 * laser at enemy colliders inside its trigger, and destroys itself after a duration set by the
 * saved upgrade level. OnTriggerStay starts Fire, which starts FiringCooldown, so later shots wait
 * fireRate seconds.
 */
using UnityEngine;
using System.Collections;

public class Helper : MonoBehaviour
{
	public int damage = 10;
	public float fireRate = 0.5f;
	
	private Transform helperTransform;
	private LineRenderer laser;
	private AudioSource laserSound;
	private Vector3 fireTarget;
	private bool firingOnCooldown;
	private GameObject player;
	private float duration;
	private float[] durations = new float[11]{5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f, 13f, 14f, 15f};
	
	private void Start()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so an unsaved level gives 5 seconds; the
		// saved level must stay within 0–10 to index this array.
		duration = durations[PlayerPrefs.GetInt("HelperDurationLevel")];
		player = GameObject.FindGameObjectWithTag("Player");
		helperTransform = GetComponent<Transform>();
		laser = GetComponent<LineRenderer>();
		laserSound = GetComponent<AudioSource>();
		GetComponent<SpringJoint>().connectedBody = player.GetComponent<Rigidbody>();
		Invoke("Destroy", duration);
	}
	
	private void Update()
	{
		if(laser.enabled)
		{
			laser.SetPosition(0, helperTransform.position);
		}
		
		// Any height difference snaps the helper onto the player's position, which keeps it on the
		// player's level when the player changes height.
		if(player.transform.position.y != transform.position.y)
		{
			transform.position = player.transform.position;
		}
		
	}
	
	private void OnTriggerStay(Collider collider)
	{
		if(collider.CompareTag("Enemy"))
			if(!firingOnCooldown)
			{
				StartCoroutine("Fire", collider);
			}
	}
	
	private IEnumerator Fire(Collider collider)
	{
		laser.enabled = true;
		laserSound.Play();
		helperTransform.LookAt(collider.transform.position);
		laser.SetPosition(1, collider.transform.position);
		StartCoroutine("FiringCooldown");
		
		yield return new WaitForSeconds(0.1f);
		// The target may have been destroyed or killed by other fire meanwhile
		if(collider && collider.enabled)
			collider.GetComponentInParent<Enemy>().TakeDamage(damage);
		
		laser.enabled = false;
		
	}
	
	private IEnumerator FiringCooldown()
	{
		firingOnCooldown = true;
		yield return new WaitForSeconds(fireRate);
		firingOnCooldown = false;
	}
	
	private void Destroy()
	{
		Destroy(gameObject);
	}
}
