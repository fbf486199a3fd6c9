/*
 * Pushes the player by force from the left-stick vector and sets the upgrade-point pickup radius
 * from a saved level. It also tints a child distortion particle system with the rim color of the
 * dimension the player is in, chosen by height.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	public float movementSpeed = 150f;
	
	private Rigidbody playerRigidbody;
	private Transform playerTransform;
	private ParticleSystem distortionEffect;
	private LevelBuilder levelBuilder;
	
	private float[] uPCollectRanges = new float[6]{2f, 3f, 4f, 5f, 6f, 7f};

	
	private void Start()
	{
		playerRigidbody = GetComponent<Rigidbody>();
		playerTransform = GetComponent<Transform>();
		distortionEffect = GetComponentsInChildren<ParticleSystem>()[5];
		// Gives a radius of 2–7 for saved levels 0–5; an unsaved key gives level 0.
		transform.FindChild("UpgradePointTrigger").GetComponent<SphereCollider>().radius = uPCollectRanges[PlayerPrefs.GetInt("UPCollectRangeLevel")];
		
		// Set distortion color
		levelBuilder = GameObject.FindGameObjectWithTag("LevelBuilder").GetComponent<LevelBuilder>();
		
		Invoke("ChangeDistortionColor", 0.2f);
	}
	
	
	public void Move(Vector3 movementInputVector)
	{
		Vector3 movementVector = movementInputVector * movementSpeed;
		playerRigidbody.AddForce(movementVector);
		playerTransform.LookAt(transform.position + movementInputVector);
	}
	
	public void ChangeDistortionColor()
	{
		// A height below 10 counts as dimension 0, and anything higher counts as dimension 1.
		if(playerTransform.position.y < 10)
		{
			Color col = levelBuilder.GetDimension0RimColor();
			distortionEffect.startColor = col;
		}
		else
		{
			Color col = levelBuilder.GetDimension1RimColor();
			distortionEffect.startColor = col;
		}
	}
}
