/*
 * Slows the whole game to half speed while any collider on layer mask 512 is within
 * chronoshieldRange of this object, spends chronoshieldDuration only during those slowed frames,
 * then restores normal speed and disables itself.
 */
using UnityEngine;

public class Chronoshield : MonoBehaviour
{
	public float chronoshieldRange = 3f;
	public float chronoshieldDuration = 5f;
	
	private Transform playerTransform;
	private float chronoshieldTime;
	
	private void Start()
	{
		playerTransform = GetComponent<Transform>();
	}
	
	private void OnEnable()
	{
		chronoshieldTime = chronoshieldDuration;
	}
	
	private void Update()
	{
		if(Time.timeScale == 0f)
			return;
		
		Collider[] nearbyEnemies = Physics.OverlapSphere(playerTransform.position, chronoshieldRange, 512);
		
		if(nearbyEnemies.Length > 0)
		{
			Time.timeScale = 0.5f;
			chronoshieldTime -= Time.deltaTime;
			
			if(chronoshieldTime < 0f)
			{
				Time.timeScale = 1f;
				enabled = false;
			}				
		}
		else
		{
			Time.timeScale = 1f;
		}
	}	
}
