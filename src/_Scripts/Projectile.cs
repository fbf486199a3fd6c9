/*
 * Pooled shot that PlayerFiring uses for both projectiles and rockets. It moves along
 * fireDirection in local space while canMove is set and damages an Enemy or DimensionBomb it
 * touches. It then hides itself, plays its collision particles and deactivates half a second
 * later, so the pool can reuse it. Deactivating also cancels any pending Invokes.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	public float speed = 0.15f;
	public int damage = 1;
	public float lifeTime = 2f;
	
	private Rigidbody projectileRigidbody;
	private ParticleSystem collisionParticles;
	private MeshRenderer projectileMeshRenderer;
	private Transform projectileTransform;
	
	
	
	private Vector3 fireDirection;
	
	private bool canMove = true;
	
	
	
	private void Awake()
	{
		projectileRigidbody = GetComponentInChildren<Rigidbody>();
		collisionParticles = GetComponentInChildren<ParticleSystem>();
		projectileMeshRenderer = GetComponentInChildren<MeshRenderer>();
		projectileTransform = GetComponent<Transform>();
	}
	
	private void OnEnable()
	{
		// Every activation schedules the lifetime deactivation, so a shot that hits nothing
		// returns to the pool after lifeTime seconds.
		Invoke("DestroyPhaseTwo", lifeTime);
	}
	
	private void Update()
	{
		if(canMove)
			projectileTransform.Translate(fireDirection * speed * Time.deltaTime);
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Enemy"))
		{
		 	collider.gameObject.GetComponent<Enemy>().TakeDamage(damage);
		}
		else if(collider.CompareTag("DimensionBomb"))
		{
		 	collider.gameObject.GetComponent<DimensionBomb>().TakeDamage(damage);
		}
		
		// Any trigger stops the shot, not only enemies and bombs.
		DisableProjectile();
	}
	
	
	private void DisableProjectile()
	{
		collisionParticles.Play();
		projectileRigidbody.detectCollisions = false;
		projectileMeshRenderer.enabled = false;
		canMove = false;
		
		projectileRigidbody.velocity = Vector3.zero;
		projectileRigidbody.angularVelocity = Vector3.zero;
		
		// This second Invoke runs alongside the lifetime one; whichever fires first deactivates
		// the object, and OnDisable cancels the other.
		Invoke("DestroyPhaseTwo", 0.5f);
	}
	
	private void DestroyPhaseTwo()
	{
		projectileRigidbody.velocity = Vector3.zero;
		projectileRigidbody.angularVelocity = Vector3.zero;
		canMove = false;
		gameObject.SetActive(false);
	}
	
	
	private void OnDisable()
	{
		CancelInvoke();
	}
	

	public void SetFireDirection(Vector3 direction)
	{
		fireDirection = direction;
	}


	public void SetCanMove(bool canMove)
	{
		this.canMove = canMove;
	}
}
