using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using System.Collections;

public class PlayerInput : MonoBehaviour
{
	private PlayerMovement playerMovement;
	private PlayerFiring playerFiring;
	private PlayerAudio playerAudio;
	private float radialDeadZone;
	
	private bool canMove = true;
	private bool canFire = true;
	
	
	
	private void Start()
	{
		playerMovement = GetComponent<PlayerMovement>();
		playerFiring = GetComponent<PlayerFiring>();
		playerAudio = GetComponent<PlayerAudio>();
		
#if UNITY_ANDROID
		Screen.sleepTimeout = SleepTimeout.NeverSleep;	
		Application.targetFrameRate = -1;
#endif		
	}
	
	private void FixedUpdate()
	{
		if(canMove)
			playerMovement.Move(GetLeftStick());
		
		if(canFire)
			playerFiring.Fire(GetRightStick());
		else
			playerAudio.StopLaserSound();
	}
	
	private Vector3 GetLeftStick()
	{
		Vector3 leftStickInput = new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), 0, CrossPlatformInputManager.GetAxis("Vertical"));
		
		if(leftStickInput.sqrMagnitude > radialDeadZone && canMove)
		{
			if(leftStickInput.sqrMagnitude > 1)
				leftStickInput = leftStickInput / leftStickInput.magnitude;
		
			leftStickInput = leftStickInput.normalized * ((leftStickInput.sqrMagnitude - radialDeadZone)/ (1 - radialDeadZone));
			return leftStickInput;
		}
		
		return Vector3.zero;
	}
	
	public Vector3 GetRightStick()
	{
		Vector3 rightStickInput = new Vector3(CrossPlatformInputManager.GetAxis("HorizontalR"), 0, CrossPlatformInputManager.GetAxis("VerticalR"));
		
		if(rightStickInput.sqrMagnitude > radialDeadZone)
		{
			return rightStickInput;
		}
		
		return Vector3.zero;
	}
	
	public bool CanMove
	{
		set{ canMove = value; }
		get{ return canMove; }
	}
	
	public bool CanFire
	{
		set{ canFire = value; }
		get{ return canFire; }
	}
	
	public void DisableInput(float time)
	{
		StartCoroutine(DisableInputC(time));
	}
	
	private IEnumerator DisableInputC(float time)
	{
		canMove = false;
		canFire = false;
		
		yield return new WaitForSeconds(time);
		
		canMove = true;
		canFire = true;	
	}
}
