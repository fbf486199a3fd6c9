/*
 * Music player that survives scene loads. On start it applies the saved volumes to the mixer, and
 * it switches between the menu and game tracks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SoundControl : MonoBehaviour 
{
	public AudioMixer audioMixer;
	
	public AudioSource menuMusic;
	public AudioSource gameMusic;

	private string currentlyPlaying;


	private void Awake() 
	{
		DontDestroyOnLoad(gameObject);
	}
	private void Start() 
	{
		float musicVolume;
		float effectsVolume;
		
		if (PlayerPrefs.HasKey("MusicVolume"))
		{
			// Treats the saved value as linear gain; 20·log10 turns it into decibels, so 1 gives 0
			// dB and 0.5 gives about -6 dB.
			musicVolume = Mathf.Log10(PlayerPrefs.GetFloat("MusicVolume")) * 20;
		}
		else
		{
			// With nothing saved, the mixer group is set to 0 dB.
			musicVolume = 0F;
		}

		if (PlayerPrefs.HasKey("EffectsVolume"))
		{
			effectsVolume = Mathf.Log10(PlayerPrefs.GetFloat("EffectsVolume")) * 20;
		}
		else
		{
			effectsVolume = 0F;
		}

		audioMixer.SetFloat("MusicVolume", musicVolume);
		audioMixer.SetFloat("EffectsVolume", effectsVolume);

		if (PlayerPrefs.GetFloat("MusicVolume") == -80F)
		{
			GetComponent<AudioSource>().enabled = false;
		}
	}
	/// <summary>
	/// Names other than "Menu" and "Game" are ignored. currentlyPlaying keeps a repeated request
	/// from restarting the track.
	/// </summary>
	public void PlayMusic(string music)
	{
		if (music == "Menu")
		{
			if (currentlyPlaying == "Menu")
			{
				return;
			}
			gameMusic.Stop();
			menuMusic.Play();

			currentlyPlaying = "Menu";
		}
		else if(music == "Game")
		{
			if (currentlyPlaying == "Game")
			{
				return;
			}
			menuMusic.Stop();
			gameMusic.Play();
			
			currentlyPlaying = "Game";
		}
	}
}
