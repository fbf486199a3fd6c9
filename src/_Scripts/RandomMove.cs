/*
 * Moves to a NavMesh point (area mask 8) within 5 units of a random integer x and z from −12 to
 * 11, then snaps the height to 0 or 20. If no point is found, the object does not move.
 */
using UnityEngine;

public class RandomMove : MonoBehaviour
{
	private NavMeshHit navMeshHit;
	
	
	private void OnEnable()
	{
		ChangePosition();
	}

	public void ChangePosition()
	{
		Vector3 position = new Vector3(Random.Range(-12, 12), transform.position.y, Random.Range(-12, 12));
		if(!NavMesh.SamplePosition(position, out navMeshHit, 5f, 8))
			return;
		transform.position = navMeshHit.position;
		
		if(transform.position.y < 10)
		{
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
		}
		else
		{
			transform.position = new Vector3(transform.position.x, 20, transform.position.z);
		}
		
	}
}
