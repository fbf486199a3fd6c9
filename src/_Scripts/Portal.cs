/*
 * Teleports the player to targetPortal on trigger contact. It plays the camera travel effect,
 * restarts the player's invincibility, asks the DimensionHandler to switch dimensions and clears
 * dimension destroy effects, then moves the player and camera after a short delay.
 * TeleportCooldown locks both ends of the link at once, so arriving on the target portal does not
 * send the player straight back.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour
{
	public Portal targetPortal;
	public float teleportCooldown = 5f;
	
	private DimensionHandler dimensionHandler;
	private GameObject player;
	private PlayerDamage playerDamage;
	private PlayerMovement playerMovement;
	private Camera playerCamera;
	private bool onCooldown;
	private PortalTravelEffect portalTravelEffect;
	
	
	
	private void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		playerDamage = player.GetComponent<PlayerDamage>();
		playerMovement = player.GetComponent<PlayerMovement>();
		playerCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		dimensionHandler = GameObject.FindGameObjectWithTag("DimensionHandler").GetComponent<DimensionHandler>();
		portalTravelEffect = playerCamera.GetComponent<PortalTravelEffect>();
	
		StartCoroutine(TeleportCooldown(3f)); // Initial cooldown
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(onCooldown == false)
		{
			if(collider.CompareTag("Player"))
			{
				portalTravelEffect.PlayPortalTravelEffect();			
				
				// The cooldown starts before the move, so the target portal is already locked when
				// the player appears inside its trigger.
				StartCoroutine(TeleportCooldown(teleportCooldown));
				
				// Restart invincibilty time
				playerDamage.StopCoroutine("InvincibilityTimer");
				playerDamage.StartCoroutine("InvincibilityTimer", 3f);
				
				dimensionHandler.StartCoroutine("SwitchActiveDimension");
				
				RemoveDimensionDestroyEffects();
				
				StartCoroutine(MovePlayer());
			}
		}
	}
	
	private IEnumerator MovePlayer()
	{
		// The 0.2 s delay matches the point where PortalTravelEffect turns the dimmer on, so the
		// jump happens behind it.
		yield return new WaitForSeconds(0.2f);
		
		player.transform.position = targetPortal.transform.position;	
		
		// And Camera
		playerCamera.transform.position = new Vector3(targetPortal.transform.position.x, targetPortal.transform.position.y + 15f, targetPortal.transform.position.z);
		
		// Called after the move, so the color is chosen from the new height.
		playerMovement.ChangeDistortionColor();
	}
	
	public IEnumerator TeleportCooldown(float time)
	{
		onCooldown = true;
		targetPortal.OnCooldown = true;
		
		yield return new WaitForSeconds(time);
		
		onCooldown = false;
		targetPortal.OnCooldown = false;
	}
	
	public bool OnCooldown
	{
		get{ return onCooldown; }
		set{ onCooldown = value; }
	}
	
	private void RemoveDimensionDestroyEffects()
	{
		// Destroy all effects instantiated
		GameObject[] dimensionDestroyEffects = GameObject.FindGameObjectsWithTag("DimensionDestroyEffect");
		
		if(dimensionDestroyEffects.Length > 0)
		{
			for(int i = 0; i < dimensionDestroyEffects.Length; i++)
			{
				Destroy(dimensionDestroyEffects[i].gameObject);
			}
		}
	}
	
	public void SetTargetPortal(Portal portal)
	{
		targetPortal = portal;
	}
}
