/*
 * Sets targetFrameRate to -1, the platform default, in Awake and Start, after each level load, and
 * again 0.5 s after Awake.
 */
using UnityEngine;

public class SetTargetFramerate : MonoBehaviour 
{
	void Awake()
	{
		Application.targetFrameRate = -1;
		Invoke("SetFrameRate", 0.5F);
	}
	void SetFrameRate()
	{
		Application.targetFrameRate = -1;
	}
	void Start()
	{
		Application.targetFrameRate = -1;
	}
	void OnLevelWasLoaded()
	{
		Application.targetFrameRate = -1;
	}
}
