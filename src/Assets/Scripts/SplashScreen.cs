/*
 * Starts ads where they are supported and plays the menu music through the object named
 * "SoundControl". Continue loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour 
{
	void Awake()
	{
		if (Advertisement.isSupported)
		{
			// Initialize the Ads
			Advertisement.Initialize ("YOUR_GAME_ID", false);
		}
		
		GameObject.Find("SoundControl").GetComponent<SoundControl>().PlayMusic("Menu");
	}
	public void Continue()
	{
		Application.LoadLevel("Menu");
	}
}
