/*
 * A collectible point: when the player's UpgradePointTrigger child enters it, it adds one point to
 * ScoreSystem, plays the collect sound and deactivates itself; other colliders are ignored. Start
 * aims its reward beam from the point to the player.
 */
using UnityEngine;

public class UpgradePoint : MonoBehaviour
{
	private ScoreSystem scoreSystem;
	
	private void Start()
	{
		scoreSystem = GameObject.FindGameObjectWithTag("ScoreSystem").GetComponent<ScoreSystem>();
		
		// The reward beam runs from this point to the player
		ParticleMover rewardBeam = GetComponentInChildren<ParticleMover>();
		rewardBeam.SetStartpoint(transform);
		rewardBeam.SetTarget(GameObject.FindGameObjectWithTag("Player").transform);
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.name == "UpgradePointTrigger")
		{
			scoreSystem.AddUpgradePoint();
			collider.GetComponentInParent<PlayerAudio>().PlayUPCollectSound();
			gameObject.SetActive(false);
		}
	}
}
