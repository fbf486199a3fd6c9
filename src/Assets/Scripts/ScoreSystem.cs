/*
 * Keeps the score, a multiplier that rises as points build up, and a pool of upgrade-point
 * pickups. AddScore adds the amount times the multiplier to the score, and adds the plain amount
 * toward the next multiplier step. When that step is reached the multiplier goes up and the next
 * step gets larger. Start finds the UI and builds the pool, so it must run before AddScore or
 * SpawnUpgradePoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreSystem : MonoBehaviour 
{
	
	
	// PUBLIC VARIABLES
	//*********************************
	public GameObject upgradePoint;
	public int scoreToIncreaseMultiplier = 10000;
	public float increaseOnLevelPercentage = 1.1f;
	//*********************************

	// PRIVATE VARIABLES
	//*********************************
	private UserInterface ui;

	private int score;
	
	private int multiplier = 1;
	private int multiplierScore;
	private int originalScoreToIncreaseMultiplier;

	private int upgradePoints;
	private List<GameObject> upgradePointsList;

	private float extraUPDropChance;
	/// <summary>
	/// Indexed by the saved "UPDropsLevel", from 0 to 10. A value of 1.5 means one certain drop
	/// plus a 50% chance of a second.
	/// </summary>
	private float[] extraUPDropChances = {1, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f, 1.9f, 2};

	//*********************************
	
	private void Start()
	{
		ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UserInterface>();

		ui.SetScore(score);
		ui.SetMultiplier(multiplier);
		originalScoreToIncreaseMultiplier = scoreToIncreaseMultiplier;

		PoolUpgradePoints();

		// A missing key reads as 0, which picks 1: exactly one drop.
		extraUPDropChance = extraUPDropChances[PlayerPrefs.GetInt("UPDropsLevel")];
	}
	private void PoolUpgradePoints()
	{
		GameObject upgradePointsGO = new GameObject("PooledUpgradePoints");
		upgradePointsList = new List<GameObject>();
		
		// Builds a fixed pool of 200 inactive pickups under one parent. Spawning reuses inactive
		// entries and never instantiates more.
		for (int i = 0; i < 200; i++)
		{
			GameObject _obj = Instantiate(upgradePoint) as GameObject;
			
			_obj.transform.SetParent(upgradePointsGO.transform);
			_obj.SetActive(false);
			
			upgradePointsList.Add(_obj);
		}
	}
	public void AddScore(int amount)
	{
		score += amount * multiplier;
		multiplierScore += amount;

		ui.SetScore(score);

		if (multiplierScore >= scoreToIncreaseMultiplier)
		{
			IncreaseMultiplier();
		}
	}
	public void IncreaseMultiplier()
	{
		multiplier++;
		multiplierScore = 0;
		
		// The step grows geometrically and is cut to an int: with the defaults, 10000 becomes
		// 11000, then 12100.
		scoreToIncreaseMultiplier = (int)(scoreToIncreaseMultiplier * increaseOnLevelPercentage);

		ui.SetMultiplier(multiplier);
	}
	public void ResetMultiplier()
	{
		multiplier = 1;

		multiplierScore = 0;
		// Restores the step saved in Start, so growth starts over.
		scoreToIncreaseMultiplier = originalScoreToIncreaseMultiplier;
		ui.SetMultiplier(multiplier);
	}

	public void AddUpgradePoint()
	{
		upgradePoints++;

	}
	public void SpawnUpgradePoint(Vector3 position)
	{
		float spawnChance = extraUPDropChance;

		// Each inactive entry uses up one unit of chance. With 1.3, the first roll always passes;
		// the chance drops to 0.3, so the second spawns 30% of the time; then the loop stops. If
		// all 200 are active, nothing spawns.
		for (int i = 0; i < upgradePointsList.Count; i++)
		{
			if (!upgradePointsList[i].gameObject.activeInHierarchy)
			{
				//SPAWN UP
				if (spawnChance > Random.Range(0F, 1F))
				{
					Vector3 randomOffset = position+Random.insideUnitSphere;
					// Keeps the given height and scatters the pickup only sideways, within one
					// unit.
					randomOffset = new Vector3(randomOffset.x,position.y,randomOffset.z);
					
					upgradePointsList[i].transform.position = randomOffset;
					upgradePointsList[i].SetActive(true);
				}

				spawnChance = spawnChance - 1;
				if (spawnChance <= 0)
				{
					break;
				} 
			} else {
				
			}
		}
	}

	public int GetScore()
	{
		return score;
	}
	public int GetUpgradePoints()
	{
		return upgradePoints;
	}
	public void ResetUPCollected()
	{
		upgradePoints = 0;
	}
}
