/*
 * A bomb that moves to the level of the dimension the player is in. Once hits bring its health to
 * zero or below, it has LevelBuilder destroy that dimension, deals 1000 damage to each enemy there
 * with an enabled collider, spawns the destroy effect and removes itself.
 */
using UnityEngine;

public class DimensionBomb : MonoBehaviour
{
	public int health = 50;
	public GameObject dimensionDestroyEffect;
	
	private int dimension;
	private bool dimensionDestroyed;
	
	private void Start()
	{
		// Appear in the dimension the player is in
		if(GameObject.FindGameObjectWithTag("Player").transform.position.y < 10)
		{
			dimension = 0;
		}
		else
		{
			dimension = 1;
		}
		
		transform.position = new Vector3(transform.position.x, dimension * 20, transform.position.z);
	}
	
	public void TakeDamage(int amount)
	{
		health -= amount;
		
		// The flag stops later hits, which can arrive before Destroy takes effect, from destroying
		// the dimension twice.
		if(health <= 0 && !dimensionDestroyed)
		{
			dimensionDestroyed = true;
			DestroyDimension();
		}
	}
	
	private void DestroyDimension()
	{
		GameObject.FindGameObjectWithTag("LevelBuilder").GetComponent<LevelBuilder>().DestroyDimension(dimension);
		
		// Take down every enemy that can be hit in this dimension
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for(int i = 0; i < enemies.Length; i++)
		{
			bool inThisDimension = (enemies[i].transform.position.y < 10) == (dimension == 0);
			if(inThisDimension && enemies[i].GetComponent<Collider>().enabled)
			{
				enemies[i].GetComponent<Enemy>().TakeDamage(1000);
			}
		}
		
		Instantiate(dimensionDestroyEffect, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
