/*
 * Keeps only the spawners of the player's dimension enabled. Start gathers the Spawner components
 * under the Dimension0 and Dimension1 roots, so spawners added there later are not in the lists.
 * SwitchActiveDimension, run as a coroutine, waits 0.2 s, flips the active dimension and swaps
 * which spawners run. It then points the shield generator's spawner at the dimension just left and
 * has LevelBuilder rebuild that dimension.
 */
using UnityEngine;
using System.Collections;

public class DimensionHandler : MonoBehaviour
{
	private int activeDimension = 0;
	private Spawner[] dimension0Spawners;
	private Spawner[] dimension1Spawners;
	private GameObject shieldGeneratorSpawner;
	private ShieldGeneratorEnemy shieldGenerator;
	private LevelBuilder levelBuilder;
	
	private void Start()
	{
		levelBuilder = GameObject.FindGameObjectWithTag("LevelBuilder").GetComponent<LevelBuilder>();
		dimension0Spawners = GameObject.FindGameObjectWithTag("Dimension0").GetComponentsInChildren<Spawner>();
		dimension1Spawners = GameObject.FindGameObjectWithTag("Dimension1").GetComponentsInChildren<Spawner>();
		shieldGeneratorSpawner = GameObject.Find("ShieldGeneratorSpawner");
		
		// The player starts in dimension 0
		EnableSpawners(dimension1Spawners, false);
	}
	
	public IEnumerator SwitchActiveDimension()
	{
		// Wait for the portal to move the player
		yield return new WaitForSeconds(0.2f);
		
		int dimensionLeft = activeDimension;
		// 1 - x swaps 0 and 1.
		activeDimension = 1 - activeDimension;
		
		EnableSpawners(activeDimension == 0 ? dimension0Spawners : dimension1Spawners, true);
		EnableSpawners(dimensionLeft == 0 ? dimension0Spawners : dimension1Spawners, false);
		
		// The shield generator works from the dimension the player is not in
		shieldGeneratorSpawner.GetComponent<ShieldGeneratorSpawner>().SetDimension(dimensionLeft);
		shieldGeneratorSpawner.GetComponent<Spawner>().dimension = dimensionLeft;
		
		if(dimensionLeft == 0)
		{
			levelBuilder.RebuildDimension0();
		}
		else
		{
			levelBuilder.RebuildDimension1();
		}
	}
	
	private void EnableSpawners(Spawner[] spawners, bool enable)
	{
		for(int i = 0; i < spawners.Length; i++)
		{
			spawners[i].enabled = enable;
		}
	}
	
	public void SetShieldGenerator(ShieldGeneratorEnemy shieldGenerator)
	{
		this.shieldGenerator = shieldGenerator;
	}
}
