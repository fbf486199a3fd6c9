/*
 * Moves this object to height 0 for dimension 0, or to height 20 for any other value, keeping x
 * and z.
 */
using UnityEngine;

public class ShieldGeneratorSpawner : MonoBehaviour 
{
	public void SetDimension(int dimension)
	{
		if (dimension == 0)
		{
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);

		}
		else
		{
			transform.position = new Vector3(transform.position.x, 20F, transform.position.z);
		}
	}
}
