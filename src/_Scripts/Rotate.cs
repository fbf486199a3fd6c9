using UnityEngine;

public class Rotate : MonoBehaviour
{
	public int speed;
	public Vector3 axis;

	private Transform t;

	// Use this for initialization
	void Start () {
	    t = transform;
	}
	
	// Update is called once per frame
	void Update () {
	    // Euler degrees per second about the local axis; a longer axis spins faster.
	    t.Rotate(axis * speed * Time.deltaTime);
	}
}
