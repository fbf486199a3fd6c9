/*
 * Turns the right-stick vector into player shots in one of four modes: spread projectiles,
 * five-shot rapid fire, a child particle-system laser, or rockets. Projectiles and rockets come
 * from pools built in Start and are reused by reactivating inactive instances. Each Enable method
 * first clears the other modes, then sets a countdown from a saved duration and fills the UI
 * special meter. Update counts all three timers down and switches off a mode whose timer has
 * expired. FiringCooldown gates projectile and rocket shots on firerate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerFiring : MonoBehaviour
{
	public GameObject projectile;
	public GameObject rocket;
	
	private Transform playerTransform;
	private PlayerAudio playerAudio;
	private UserInterface userInterface;
	private List<GameObject> projectiles;
	private List<GameObject> rockets;

	private bool firingOnCooldown;
	private float originalFireRate;
	
	private bool rapidFireIsEnabled;
	private bool laserIsEnabled;
	
	private int projectileAmount;
	
	private ParticleSystem laser;
	
	private bool rocketsEnabled;
	
	/// <summary>
	/// Seconds between shots for each saved FirerateLevel from 0 to 10. Index 0, which an unsaved
	/// key gives, is 0.14 s.
	/// </summary>
	private float[] firerates = new float[11]{0.14f, 0.12f, 0.1f, 0.09f, 0.08f, 0.07f, 0.06f, 0.055f, 0.05f, 0.045f, 0.04f};
	private float firerate;
	
	/// <summary>
	/// Mode durations in seconds, indexed by each mode's saved level from 0 to 10.
	/// </summary>
	private float[] durations = new float[11]{5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f, 13f, 14f, 15f};
	private float rapidFireDuration;
	private float laserDuration;
	private float rocketsDuration;
	
	private float rapidFireTime;
	private float laserTime;
	private float rocketsTime;
	
	public int pooledProjectiles = 150;
	public int pooledRockets = 50;
	
	/// <summary>
	/// Per-slot caches of the pooled projectiles' components, matched to projectiles by index, so
	/// Fire does not need GetComponent calls.
	/// </summary>
	private Projectile[] projectileComponents;
	private MeshRenderer[] projectileMeshRenderers;
	private Rigidbody[] projectileRigidBodies;
	
	
	void Start()
	{
		playerTransform = GetComponent<Transform>();
		playerAudio = GetComponent<PlayerAudio>();
		// The laser is the ninth ParticleSystem among this object's children, so it depends on the
		// child order of the player hierarchy.
		laser = GetComponentsInChildren<ParticleSystem>()[8];
		userInterface = GameObject.FindGameObjectWithTag("UI").GetComponent<UserInterface>();
		PoolProjectiles();
		PoolRockets();
		
		firerate = firerates[PlayerPrefs.GetInt("FirerateLevel")];
		rapidFireDuration = durations[PlayerPrefs.GetInt("RapidFireDurationLevel")];
		laserDuration = durations[PlayerPrefs.GetInt("LaserDurationLevel")];
		rocketsDuration = durations[PlayerPrefs.GetInt("RocketsDurationLevel")];
		
		// Kept so DisableRapidFire and DisableRockets can restore the upgraded rate after their
		// modes have changed firerate.
		originalFireRate = firerate;
	}
	
	
	void PoolProjectiles()
	{
		// Pooled instances are parented under a new root object rather than the player, so fired
		// shots do not follow the player.
		GameObject holderGameObject = new GameObject("PooledProjectiles");
		projectiles = new List<GameObject>();
		
		projectileComponents = new Projectile[pooledProjectiles];
		projectileMeshRenderers = new MeshRenderer[pooledProjectiles];
		projectileRigidBodies = new Rigidbody[pooledProjectiles];
		
		for(int i = 0; i < pooledProjectiles; i++)
		{
			GameObject proj = Instantiate(projectile) as GameObject;
			proj.transform.SetParent(holderGameObject.transform);
			projectiles.Add(proj);
			
			projectileComponents[i] = proj.GetComponent<Projectile>();
			projectileMeshRenderers[i] = proj.GetComponentInChildren<MeshRenderer>();
			projectileRigidBodies[i] = proj.GetComponentInChildren<Rigidbody>();
			
			proj.SetActive(false);
		}
	}

	public void Fire(Vector3 shootingInputVector)
	{
		// A zero vector means the right stick is idle; stopping the laser and its sound here ends
		// a laser burst as soon as the stick is released.
		if(shootingInputVector == Vector3.zero)
		{
			laser.Stop();
			playerAudio.StopLaserSound();
			return;
		}
		
		if(!firingOnCooldown && shootingInputVector != Vector3.zero)
		{
			// Only one mode is normally on, because each Enable method clears the others. The
			// laser is checked first and fires without any cooldown.
			if(laserIsEnabled)
			{
				FireLaser(shootingInputVector);
			}
			else if(rocketsEnabled)
			{
				FireRockets(shootingInputVector);
			}
			else
			{
				// Index 0 is zero, so the first shot goes straight along the input; indices 1–4
				// are rotated by ±10° and ±20° about the vertical. Normal fire uses indices 0–2
				// (straight, +10°, −10°) and rapid fire uses all five.
				Vector3[] fireDirections = new Vector3[5];
				fireDirections[0] = Vector3.zero;
				fireDirections[1] = Quaternion.AngleAxis(10f, Vector3.up) * shootingInputVector;
				fireDirections[2] = Quaternion.AngleAxis(-10f, Vector3.up) * shootingInputVector;
				fireDirections[3] = Quaternion.AngleAxis(20f, Vector3.up) * shootingInputVector;
				fireDirections[4] = Quaternion.AngleAxis(-20f, Vector3.up) * shootingInputVector;

				if(rapidFireIsEnabled)
				{
					projectileAmount = 5;
				}
				else
				{
					projectileAmount = 3;
				}

				for(int idx = 0; idx < projectileAmount; idx++)
				{
					// Linear search for the first inactive pooled projectile; if all are active,
					// the shot for this direction is skipped.
					for (int i = 0; i < projectiles.Count; i++)
					{
						if (!projectiles[i].activeInHierarchy)
						{
							projectiles[i].SetActive(true);
							projectileMeshRenderers[i].enabled = true;
							projectileRigidBodies[i].detectCollisions = true;
							projectileComponents[i].SetCanMove(true);
							
							// Spawns half a unit out from the player along the summed direction;
							// for index 0 this is just the normalized input.
							projectiles[i].transform.position = playerTransform.position + (shootingInputVector + fireDirections[idx]).normalized * 0.5f;
							// The look target adds the raw input and the normalized spread
							// direction; for index 0 the normalized zero vector adds nothing.
							projectiles[i].transform.LookAt(projectiles[i].transform.position + shootingInputVector + fireDirections[idx].normalized);
							// Vector3.forward works because Projectile translates in its own local
							// space, which LookAt has just aligned.
							projectileComponents[i].SetFireDirection(Vector3.forward);
							
							break;
						}
					}
				}
				
				playerAudio.PlayFireSound();
				StartCoroutine("FiringCooldown");
			}
		}
	}
	
	
	private IEnumerator FiringCooldown()
	{
		firingOnCooldown = true;
		// Rapid fire sets firerate to 0, so the only delay left is the coroutine's own yield.
		yield return new WaitForSeconds(firerate);
		firingOnCooldown = false;
	}
		
	
	void PoolRockets()
	{
		GameObject holderGameObject = new GameObject("PooledRockets");
		rockets = new List<GameObject>();
		
		for(int i = 0; i < pooledRockets; i++)
		{
			GameObject rock = Instantiate(rocket) as GameObject;
			rock.transform.SetParent(holderGameObject.transform);
			rock.SetActive(false);
			rockets.Add(rock);
		}
	}
	
	
	
	
	void Update()
	{
		// The timers keep falling below zero while no mode is on; the enabled checks stop the
		// Disable methods from being called again each frame.
		rapidFireTime -= Time.deltaTime;
		laserTime -= Time.deltaTime;
		rocketsTime -= Time.deltaTime;
		
		if(rapidFireTime < 0f && rapidFireIsEnabled)
		{
			DisableRapidFire();
		}
		
		if(laserTime < 0f && laserIsEnabled)
		{
			DisableLaser();
		}
		
		if(rocketsTime < 0f && rocketsEnabled)
		{
			DisableRockets();
		}
	}
	
	
	public void EnableRapidFire()
	{
		// Clearing every mode first means a new pickup replaces the current mode, and firerate is
		// restored before this mode sets its own value.
		DisableActiveEffects();
		rapidFireIsEnabled = true;
		rapidFireTime = rapidFireDuration;
		firerate = 0f;
		
		userInterface.SetSpecialMeter(rapidFireDuration);
	}
	
	private void DisableRapidFire()
	{
		rapidFireIsEnabled = false;
		firerate = originalFireRate;
	}
	
	
	public void EnableLaser()
	{
		DisableActiveEffects();
		laserIsEnabled = true;
		laserTime = laserDuration;
		
		userInterface.SetSpecialMeter(laserDuration);
	}
	
	private void DisableLaser()
	{
		laserIsEnabled = false;
		laser.Stop();
		playerAudio.StopLaserSound();
	}
	
	
	public void EnableRockets()
	{
		DisableActiveEffects();
		rocketsEnabled = true;
		rocketsTime = rocketsDuration;
		// Rockets fire every 0.15 s, whatever the saved firerate.
		firerate = 0.15f;
		
		userInterface.SetSpecialMeter(rocketsDuration);
	}
	
	private void DisableRockets()
	{
		rocketsEnabled = false;
		firerate = originalFireRate;
	}
	
	
	private void DisableActiveEffects()
	{
		DisableLaser();
		DisableRapidFire();
		DisableRockets();
	}
	
	
	private void FireLaser(Vector3 shootingInputVector)
	{
		laser.enableEmission = true;
		laser.Play();
		playerAudio.PlayLaserSound();
		// The aim point is 10 input-lengths ahead of the player and is swept sideways by up to 0.5
		// units along a sine of 60 radians per second, which makes the beam waver.
		Vector3 target = playerTransform.position + shootingInputVector * 10;
		target += laser.transform.right * Mathf.Sin(Time.time * 60) * 0.5f;
		laser.transform.LookAt(target);
	}
	
	
	private void FireRockets(Vector3 shootingInputVector)
	{
		// Same first-inactive search as for projectiles, but components are fetched on every shot.
		// If every rocket is active, no rocket fires, yet the cooldown still starts.
		for (int i = 0; i < rockets.Count; i++)
		{
			if (!rockets[i].activeInHierarchy)
			{
				rockets[i].SetActive(true);
				Projectile tempRocket = rockets[i].GetComponent<Projectile>();
				MeshRenderer tempRocketMeshRenderer = rockets[i].GetComponentInChildren<MeshRenderer>();
				Rigidbody tempRocketRigidbody = rockets[i].GetComponentInChildren<Rigidbody>();
				tempRocketMeshRenderer.enabled = true;
				tempRocketRigidbody.detectCollisions = true;
				tempRocket.SetCanMove(true);
				
				rockets[i].transform.position = playerTransform.position + shootingInputVector * 0.5f;
				rockets[i].transform.LookAt(rockets[i].transform.position + shootingInputVector);
				tempRocket.SetFireDirection(Vector3.forward);
				
				break;
			}
		}
		
		StartCoroutine("FiringCooldown");
	}
}
