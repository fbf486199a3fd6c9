/*
 * Runs a menu scene with five panels (main menu, loading, options, credits, upgrades) that slide
 * on and off screen using one-second eased LeanTween moves. The string currentMenu records which
 * panel the Escape key acts on. All persistent values live in PlayerPrefs: two volume settings, an
 * upgrade-point balance and nine upgrade levels. UpdateUpgradeMenu reads those keys into fields
 * and redraws every upgrade row, and each purchase, reset or ad reward writes PlayerPrefs first
 * and then calls it, so fields and labels follow the stored values. Start must run before any
 * handler, since it looks up every UI reference.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections;
using UnityEngine.Advertisements;

public class Menu : MonoBehaviour
{
	/// <summary>
	/// Panel roots found by child name in Start; each is moved between the on-screen position
	/// (0,0,0) and its own off-screen offset.
	/// </summary>
	RectTransform mainMenu, loading, options, credits, upgrades;

	public AudioMixer audioMixer;

	AudioSource buttonSound;

	/// <summary>
	/// Holds one of "MainMenu", "Options", "Credits" or "Upgrades"; Update compares against these
	/// exact strings, so a new panel needs both a value here and a branch there.
	/// </summary>
	string currentMenu = "MainMenu";

	/// <summary>
	/// Cached copy of the "UpgradePoints" key; UpdateUpgradeMenu reloads it, and the purchase and
	/// ad methods change this field and then write it back.
	/// </summary>
	int upgradePoints;
	Text upgradePointsCounter;
	GameObject earnedUPNotification;

	GameObject getMoreUPButton;

	Button firerateUpgradeButton;
	Text firerateUpgradeButtonText;
	Text firerateUpgradePriceText;
	int firerateLevel;
	/// <summary>
	/// Price table per upgrade: entry n is the cost of going from level n-1 to level n, entry 0 is
	/// never charged, and the maximum level is Length - 1, here 10. For example, at level 2 the row
	/// shows "2/10" and a price of 300, the cost of level 3.
	/// </summary>
	int[] firerateUpgradePrices = new int[] {0, 50, 100, 300, 400, 500, 750, 1000, 1500, 2000, 3000};

	Button rapidFireDurationUpgradeButton;
	Text rapidFireDurationUpgradeButtonText;
	Text rapidFireDurationUpgradePriceText;
	int rapidFireDurationLevel;
	int[] rapidFireDurationUpgradePrices = new int[] {0, 50, 100, 300, 400, 500, 750, 1000, 1500, 2000, 3000};

	Button extraLivesUpgradeButton;
	Text extraLivesUpgradeButtonText;
	Text extraLivesUpgradePriceText;
	int extraLivesLevel;
	/// <summary>
	/// Only four entries, so extra lives top out at level 3, shown as "x/3".
	/// </summary>
	int[] extraLivesUpgradePrices = new int[] {0, 500, 1000, 3000};

	Button powerUpDropsUpgradeButton;
	Text powerUpDropsUpgradeButtonText;
	Text powerUpDropsUpgradePriceText;
	int powerUpDropsLevel;
	int[] powerUpDropsUpgradePrices = new int[] {0, 50, 100, 300, 400, 500, 750, 1000, 1500, 2000, 3000};

	Button laserDurationUpgradeButton;
	Text laserDurationUpgradeButtonText;
	Text laserDurationUpgradePriceText;
	int laserDurationLevel;
	int[] laserDurationUpgradePrices = new int[] {0, 50, 100, 300, 400, 500, 750, 1000, 1500, 2000, 3000};

	Button helperDurationUpgradeButton;
	Text helperDurationUpgradeButtonText;
	Text helperDurationUpgradePriceText;
	int helperDurationLevel;
	int[] helperDurationUpgradePrices = new int[] {0, 50, 100, 300, 400, 500, 750, 1000, 1500, 2000, 3000};

	Button uPCollectRangeUpgradeButton;
	Text uPCollectRangeUpgradeButtonText;
	Text uPCollectRangeUpgradePriceText;
	int uPCollectRangeLevel;
	/// <summary>
	/// Six entries, so this upgrade tops out at level 5.
	/// </summary>
	int[] uPCollectRangeUpgradePrices = new int[] {0, 100, 300, 750, 1500, 3000};

	Button rocketsDurationUpgradeButton;
	Text rocketsDurationUpgradeButtonText;
	Text rocketsDurationUpgradePriceText;
	int rocketsDurationLevel;
	int[] rocketsDurationUpgradePrices = new int[] {0, 50, 100, 300, 400, 500, 750, 1000, 1500, 2000, 3000};

	Button uPDropsUpgradeButton;
	Text uPDropsUpgradeButtonText;
	Text uPDropsUpgradePriceText;
	int uPDropsLevel;
	int[] uPDropsUpgradePrices = new int[] {0, 50, 100, 300, 400, 500, 750, 1000, 1500, 2000, 3000};

	/// <summary>
	/// Seconds accumulated while currentMenu is "Upgrades"; nothing sets it back to zero, so after
	/// the first half second the ad check in Update runs on every frame that panel is current,
	/// across later visits too.
	/// </summary>
	float time;

	// Use this for initialization
	void Start ()
	{
		// Each lookup needs a direct child with exactly this name; if FindChild returns null, the
		// chained GetComponent throws and the rest of Start does not run.
		mainMenu = transform.FindChild("MainMenu").GetComponent<RectTransform>();
		loading = transform.FindChild("Loading").GetComponent<RectTransform>();
		options = transform.FindChild("Options").GetComponent<RectTransform>();
		credits = transform.FindChild("Credits").GetComponent<RectTransform>();
		upgrades = transform.FindChild("Upgrades").GetComponent<RectTransform>();

		// The AudioSource on this same object is the click played by nearly every handler.
		buttonSound = GetComponent<AudioSource>();

		//Upgrades
		upgradePointsCounter = upgrades.transform.FindChild("UpgradePoints").GetComponent<Text>();
		// Hidden at start; only the EarnedUPNotification coroutine shows it, for five seconds
		// after a finished ad.
		earnedUPNotification = upgrades.transform.FindChild("EarnedUPNotification").gameObject;
		earnedUPNotification.SetActive(false);
		getMoreUPButton = upgrades.transform.FindChild("GetMoreUP").gameObject;

		// Each upgrade row is one child that carries both its Button and its label Text, plus a
		// grandchild with a "Price" suffix holding the price label; the same pattern repeats for
		// all nine rows below.
		firerateUpgradeButton = upgrades.transform.FindChild("Firerate").GetComponent<Button>();
		firerateUpgradeButtonText = upgrades.transform.FindChild("Firerate").GetComponent<Text>();
		firerateUpgradePriceText = upgrades.transform.FindChild("Firerate").FindChild("FireratePrice").GetComponent<Text>();

		rapidFireDurationUpgradeButton = upgrades.transform.FindChild("RapidFireDuration").GetComponent<Button>();
		rapidFireDurationUpgradeButtonText = upgrades.transform.FindChild("RapidFireDuration").GetComponent<Text>();
		rapidFireDurationUpgradePriceText = upgrades.transform.FindChild("RapidFireDuration").FindChild("RapidFireDurationPrice").GetComponent<Text>();

		extraLivesUpgradeButton = upgrades.transform.FindChild("ExtraLives").GetComponent<Button>();
		extraLivesUpgradeButtonText = upgrades.transform.FindChild("ExtraLives").GetComponent<Text>();
		extraLivesUpgradePriceText = upgrades.transform.FindChild("ExtraLives").FindChild("ExtraLivesPrice").GetComponent<Text>();

		powerUpDropsUpgradeButton = upgrades.transform.FindChild("PowerUpDrops").GetComponent<Button>();
		powerUpDropsUpgradeButtonText = upgrades.transform.FindChild("PowerUpDrops").GetComponent<Text>();
		powerUpDropsUpgradePriceText = upgrades.transform.FindChild("PowerUpDrops").FindChild("PowerUpDropsPrice").GetComponent<Text>();

		laserDurationUpgradeButton = upgrades.transform.FindChild("LaserDuration").GetComponent<Button>();
		laserDurationUpgradeButtonText = upgrades.transform.FindChild("LaserDuration").GetComponent<Text>();
		laserDurationUpgradePriceText = upgrades.transform.FindChild("LaserDuration").FindChild("LaserDurationPrice").GetComponent<Text>();

		helperDurationUpgradeButton = upgrades.transform.FindChild("HelperDuration").GetComponent<Button>();
		helperDurationUpgradeButtonText = upgrades.transform.FindChild("HelperDuration").GetComponent<Text>();
		helperDurationUpgradePriceText = upgrades.transform.FindChild("HelperDuration").FindChild("HelperDurationPrice").GetComponent<Text>();

		uPCollectRangeUpgradeButton = upgrades.transform.FindChild("UPCollectRange").GetComponent<Button>();
		uPCollectRangeUpgradeButtonText = upgrades.transform.FindChild("UPCollectRange").GetComponent<Text>();
		uPCollectRangeUpgradePriceText = upgrades.transform.FindChild("UPCollectRange").FindChild("UPCollectRangePrice").GetComponent<Text>();

		rocketsDurationUpgradeButton = upgrades.transform.FindChild("RocketsDuration").GetComponent<Button>();
		rocketsDurationUpgradeButtonText = upgrades.transform.FindChild("RocketsDuration").GetComponent<Text>();
		rocketsDurationUpgradePriceText = upgrades.transform.FindChild("RocketsDuration").FindChild("RocketsDurationPrice").GetComponent<Text>();

		uPDropsUpgradeButton = upgrades.transform.FindChild("UPDrops").GetComponent<Button>();
		uPDropsUpgradeButtonText = upgrades.transform.FindChild("UPDrops").GetComponent<Text>();
		uPDropsUpgradePriceText = upgrades.transform.FindChild("UPDrops").FindChild("UPDropsPrice").GetComponent<Text>();
	}

	/// <summary>
	/// Per-frame loop: keeps the rewarded-ad button in step with ad readiness while the upgrades
	/// panel is open, and routes the Escape key by currentMenu.
	/// </summary>
	void Update()
	{
		if (currentMenu == "Upgrades")
		{
			time += Time.deltaTime;
			// Once time passes 0.5 the check repeats every frame; the moment of opening the panel
			// is already covered by the same check inside UpdateUpgradeMenu, called from
			// ShowUpgrades.
			if (time > 0.5f)
			{
				CheckIfAdIsAvailable();
			}
		}

		// Escape steps back one level: on the main menu it quits, and on any other tracked panel
		// it calls the matching Return method, which slides that panel away and brings the main
		// menu back.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			buttonSound.Play();
			if (currentMenu == "MainMenu")
			{
				Application.Quit();
			}
			else if (currentMenu == "Upgrades")
			{
				ReturnFromUpgrades();
			}
			else if (currentMenu == "Options")
			{
				ReturnFromOptions();
			}
			else if (currentMenu == "Credits")
			{
				ReturnFromCredits();
			}
		}
	}

	/// <summary>
	/// Starts the game: the main menu slides out, the loading panel slides in, the object named
	/// "SoundControl" switches to its "Game" music, and the scene load begins one second later so
	/// the slides can finish.
	/// </summary>
	public void Play()
	{
		buttonSound.Play();
		HideMainMenu();
		ShowLoadingText();
		//Play game music
		GameObject.Find("SoundControl").GetComponent<SoundControl>().PlayMusic("Game");
		StartCoroutine(WaitAndLoadLevel());
	}

	void ShowLoadingText()
	{
		LeanTween.move(loading, new Vector3(0f, 0f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	/// <summary>
	/// The one-second wait matches the one-second tweens started by Play; the scene
	/// "TwinDimensions" then loads asynchronously and replaces this menu when ready.
	/// </summary>
	IEnumerator WaitAndLoadLevel()
	{
		yield return new WaitForSeconds(1f);
		Application.LoadLevelAsync("TwinDimensions");
	}

	void HideMainMenu()
	{
		// x = -1500 parks the main menu off to the left; each panel that opens calls this first.
		LeanTween.move(mainMenu, new Vector3(-1500f, 0f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	/// <summary>
	/// Stores the slider value, then applies it to the mixer in decibels as 20 * log10(value), so 1
	/// gives 0 dB, 0.5 about -6 dB and 0.1 gives -20 dB. The mixer needs an exposed parameter named
	/// "EffectsVolume".
	/// </summary>
	public void SetEffectsVolume(float value)
	{
		PlayerPrefs.SetFloat("EffectsVolume", value);
		PlayerPrefs.Save();
		float temp = Mathf.Log10(PlayerPrefs.GetFloat("EffectsVolume")) * 20;
		audioMixer.SetFloat("EffectsVolume", temp);
	}

	/// <summary>
	/// Same conversion as SetEffectsVolume, for the "MusicVolume" key and exposed mixer parameter.
	/// </summary>
	public void SetMusicVolume(float value)
	{
		PlayerPrefs.SetFloat("MusicVolume", value);
		PlayerPrefs.Save();
		float temp = Mathf.Log10(PlayerPrefs.GetFloat("MusicVolume")) * 20;
		audioMixer.SetFloat("MusicVolume", temp);
	}

	public void ReturnFromOptions()
	{
		buttonSound.Play();
		HideOptions();
		ShowMainMenu();
	}

	/// <summary>
	/// Saves PlayerPrefs on the way out, then parks the options panel at x = 1500, off the
	/// right-hand side.
	/// </summary>
	void HideOptions()
	{
		PlayerPrefs.Save();
		LeanTween.move(options, new Vector3(1500f, 0f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	/// <summary>
	/// Resets currentMenu so that Escape quits again; all three Return methods use this.
	/// </summary>
	void ShowMainMenu()
	{
		currentMenu = "MainMenu";
		LeanTween.move(mainMenu, new Vector3(0f, 0f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	/// <summary>
	/// Before sliding in, each slider is set from its saved volume, falling back to 1 (full volume,
	/// 0 dB) when that key has never been written.
	/// </summary>
	public void ShowOptions()
	{
		buttonSound.Play();
		currentMenu = "Options";
		if (PlayerPrefs.HasKey("EffectsVolume"))
		{
			options.transform.FindChild("EffectsSlider").GetComponent<Slider>().value = PlayerPrefs.GetFloat("EffectsVolume");
		}
		else
		{
			options.transform.FindChild("EffectsSlider").GetComponent<Slider>().value = 1f;
		}

		if (PlayerPrefs.HasKey("MusicVolume"))
		{
			options.transform.FindChild("MusicSlider").GetComponent<Slider>().value = PlayerPrefs.GetFloat("MusicVolume");
		}
		else
		{
			options.transform.FindChild("MusicSlider").GetComponent<Slider>().value = 1f;
		}
		HideMainMenu();
		LeanTween.move(options, new Vector3(0f, 0f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	/// <summary>
	/// Both link buttons only play the click and hand a fixed address to Application.OpenURL.
	/// </summary>
	public void VisitQualerix()
	{
		buttonSound.Play();
		Application.OpenURL("http://studio.example/");
	}

	public void VisitTelrizo()
	{
		buttonSound.Play();
		Application.OpenURL("http://composer.example/");
	}

	/// <summary>
	/// Credits slide in from their parked spot; ReturnFromCredits parks them at y = 800, above the
	/// screen.
	/// </summary>
	public void ShowCredits()
	{
		buttonSound.Play();
		currentMenu = "Credits";
		HideMainMenu();
		LeanTween.move(credits, new Vector3(0f, 0f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	public void ReturnFromCredits()
	{
		buttonSound.Play();
		ShowMainMenu();
		LeanTween.move(credits, new Vector3(0f, 800f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	/// <summary>
	/// UpdateUpgradeMenu runs before the slide, so labels, prices and button states are already
	/// correct when the panel appears.
	/// </summary>
	public void ShowUpgrades()
	{
		buttonSound.Play();
		UpdateUpgradeMenu();
		currentMenu = "Upgrades";
		HideMainMenu();
		LeanTween.move(upgrades, new Vector3(0f, 0f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	/// <summary>
	/// Shows the button for more points only while a rewarded video is ready in the
	/// "rewardedVideoZone" placement.
	/// </summary>
	void CheckIfAdIsAvailable()
	{
		if (Advertisement.IsReady("rewardedVideoZone"))
		{
			getMoreUPButton.SetActive(true);
		}
		else
		{
			getMoreUPButton.SetActive(false);
		}
	}

	/// <summary>
	/// Redraws every upgrade row from PlayerPrefs. Each row loads its level (GetInt gives 0 for a
	/// missing key), shows "level/max", shows the next level's price or hides it at max, and makes
	/// the button clickable only when the level is below max and the balance covers the next price.
	/// This check is what stops the Upgrade methods from being clicked past max or without enough
	/// points.
	/// </summary>
	void UpdateUpgradeMenu()
	{
		//Rewarded ad
		if (Advertisement.IsReady("rewardedVideoZone"))
		{
			getMoreUPButton.SetActive(true);
		}
		else
		{
			getMoreUPButton.SetActive(false);
		}

		//Upgrade points
		upgradePoints = PlayerPrefs.GetInt("UpgradePoints");
		upgradePointsCounter.text = "UpgradePoints: " + upgradePoints;

		//Firerate
		firerateLevel = PlayerPrefs.GetInt("FirerateLevel");
		firerateUpgradeButtonText.text = "Firerate: " + firerateLevel + "/" + (firerateUpgradePrices.Length - 1);
		if (firerateLevel < firerateUpgradePrices.Length - 1)
		{
			firerateUpgradePriceText.enabled = true;
			firerateUpgradePriceText.text = firerateUpgradePrices[firerateLevel + 1] + " UP";
		}
		else
		{
			firerateUpgradePriceText.enabled = false;
		}
		if (firerateLevel == firerateUpgradePrices.Length - 1)
		{
			firerateUpgradeButton.interactable = false;
		}
		else
		{
			firerateUpgradeButton.interactable = true;
			// With 250 UP at level 2 the next price is 300, so the button is disabled; with 300 UP
			// or more it is enabled.
			if (upgradePoints < firerateUpgradePrices[firerateLevel + 1])
			{
				firerateUpgradeButton.interactable = false;
			}
			else
			{
				firerateUpgradeButton.interactable = true;
			}
		}

		//RapidFire duration
		rapidFireDurationLevel = PlayerPrefs.GetInt("RapidFireDurationLevel");
		rapidFireDurationUpgradeButtonText.text = "RapidFire duration: " + rapidFireDurationLevel + "/" + (rapidFireDurationUpgradePrices.Length - 1);
		if (rapidFireDurationLevel < rapidFireDurationUpgradePrices.Length - 1)
		{
			rapidFireDurationUpgradePriceText.enabled = true;
			rapidFireDurationUpgradePriceText.text = rapidFireDurationUpgradePrices[rapidFireDurationLevel + 1] + " UP";
		}
		else
		{
			rapidFireDurationUpgradePriceText.enabled = false;
		}
		if (rapidFireDurationLevel == rapidFireDurationUpgradePrices.Length - 1)
		{
			rapidFireDurationUpgradeButton.interactable = false;
		}
		else
		{
			rapidFireDurationUpgradeButton.interactable = true;
			if (upgradePoints < rapidFireDurationUpgradePrices[rapidFireDurationLevel + 1])
			{
				rapidFireDurationUpgradeButton.interactable = false;
			}
			else
			{
				rapidFireDurationUpgradeButton.interactable = true;
			}
		}

		//Extra lives
		extraLivesLevel = PlayerPrefs.GetInt("ExtraLivesLevel");
		extraLivesUpgradeButtonText.text = "Extra lives: " + extraLivesLevel + "/" + (extraLivesUpgradePrices.Length - 1);
		if (extraLivesLevel < extraLivesUpgradePrices.Length - 1)
		{
			extraLivesUpgradePriceText.enabled = true;
			extraLivesUpgradePriceText.text = extraLivesUpgradePrices[extraLivesLevel + 1] + " UP";
		}
		else
		{
			extraLivesUpgradePriceText.enabled = false;
		}
		if (extraLivesLevel == extraLivesUpgradePrices.Length - 1)
		{
			extraLivesUpgradeButton.interactable = false;
		}
		else
		{
			extraLivesUpgradeButton.interactable = true;
			if (upgradePoints < extraLivesUpgradePrices[extraLivesLevel + 1])
			{
				extraLivesUpgradeButton.interactable = false;
			}
			else
			{
				extraLivesUpgradeButton.interactable = true;
			}
		}

		//PowerUp drops
		powerUpDropsLevel = PlayerPrefs.GetInt("PowerUpDropsLevel");
		powerUpDropsUpgradeButtonText.text = "PowerUp drops: " + powerUpDropsLevel + "/" + (powerUpDropsUpgradePrices.Length - 1);
		if (powerUpDropsLevel < powerUpDropsUpgradePrices.Length - 1)
		{
			powerUpDropsUpgradePriceText.enabled = true;
			powerUpDropsUpgradePriceText.text = powerUpDropsUpgradePrices[powerUpDropsLevel + 1] + " UP";
		}
		else
		{
			powerUpDropsUpgradePriceText.enabled = false;
		}
		if (powerUpDropsLevel == powerUpDropsUpgradePrices.Length - 1)
		{
			powerUpDropsUpgradeButton.interactable = false;
		}
		else
		{
			powerUpDropsUpgradeButton.interactable = true;
			if (upgradePoints < powerUpDropsUpgradePrices[powerUpDropsLevel + 1])
			{
				powerUpDropsUpgradeButton.interactable = false;
			}
			else
			{
				powerUpDropsUpgradeButton.interactable = true;
			}
		}

		//Laser duration
		laserDurationLevel = PlayerPrefs.GetInt("LaserDurationLevel");
		// The label reads "Flamethrower duration", while the stored key and fields use the
		// LaserDuration names.
		laserDurationUpgradeButtonText.text = "Flamethrower duration: " + laserDurationLevel + "/" + (laserDurationUpgradePrices.Length - 1);
		if (laserDurationLevel < laserDurationUpgradePrices.Length - 1)
		{
			laserDurationUpgradePriceText.enabled = true;
			laserDurationUpgradePriceText.text = laserDurationUpgradePrices[laserDurationLevel + 1] + " UP";
		}
		else
		{
			laserDurationUpgradePriceText.enabled = false;
		}
		if (laserDurationLevel == laserDurationUpgradePrices.Length - 1)
		{
			laserDurationUpgradeButton.interactable = false;
		}
		else
		{
			laserDurationUpgradeButton.interactable = true;
			if (upgradePoints < laserDurationUpgradePrices[laserDurationLevel + 1])
			{
				laserDurationUpgradeButton.interactable = false;
			}
			else
			{
				laserDurationUpgradeButton.interactable = true;
			}
		}

		//Helper duration
		helperDurationLevel = PlayerPrefs.GetInt("HelperDurationLevel");
		helperDurationUpgradeButtonText.text = "Helper duration: " + helperDurationLevel + "/" + (helperDurationUpgradePrices.Length - 1);
		if (helperDurationLevel < helperDurationUpgradePrices.Length - 1)
		{
			helperDurationUpgradePriceText.enabled = true;
			helperDurationUpgradePriceText.text = helperDurationUpgradePrices[helperDurationLevel + 1] + " UP";
		}
		else
		{
			helperDurationUpgradePriceText.enabled = false;
		}
		if (helperDurationLevel == helperDurationUpgradePrices.Length - 1)
		{
			helperDurationUpgradeButton.interactable = false;
		}
		else
		{
			helperDurationUpgradeButton.interactable = true;
			if (upgradePoints < helperDurationUpgradePrices[helperDurationLevel + 1])
			{
				helperDurationUpgradeButton.interactable = false;
			}
			else
			{
				helperDurationUpgradeButton.interactable = true;
			}
		}

		//UPCollectRange
		uPCollectRangeLevel = PlayerPrefs.GetInt("UPCollectRangeLevel");
		uPCollectRangeUpgradeButtonText.text = "UP collect range: " + uPCollectRangeLevel + "/" + (uPCollectRangeUpgradePrices.Length - 1);
		if (uPCollectRangeLevel < uPCollectRangeUpgradePrices.Length - 1)
		{
			uPCollectRangeUpgradePriceText.enabled = true;
			uPCollectRangeUpgradePriceText.text = uPCollectRangeUpgradePrices[uPCollectRangeLevel + 1] + " UP";
		}
		else
		{
			uPCollectRangeUpgradePriceText.enabled = false;
		}
		if (uPCollectRangeLevel == uPCollectRangeUpgradePrices.Length - 1)
		{
			uPCollectRangeUpgradeButton.interactable = false;
		}
		else
		{
			uPCollectRangeUpgradeButton.interactable = true;
			if (upgradePoints < uPCollectRangeUpgradePrices[uPCollectRangeLevel + 1])
			{
				uPCollectRangeUpgradeButton.interactable = false;
			}
			else
			{
				uPCollectRangeUpgradeButton.interactable = true;
			}
		}

		//Rockets duration
		rocketsDurationLevel = PlayerPrefs.GetInt("RocketsDurationLevel");
		rocketsDurationUpgradeButtonText.text = "Rockets duration: " + rocketsDurationLevel + "/" + (rocketsDurationUpgradePrices.Length - 1);
		if (rocketsDurationLevel < rocketsDurationUpgradePrices.Length - 1)
		{
			rocketsDurationUpgradePriceText.enabled = true;
			rocketsDurationUpgradePriceText.text = rocketsDurationUpgradePrices[rocketsDurationLevel + 1] + " UP";
		}
		else
		{
			rocketsDurationUpgradePriceText.enabled = false;
		}
		if (rocketsDurationLevel == rocketsDurationUpgradePrices.Length - 1)
		{
			rocketsDurationUpgradeButton.interactable = false;
		}
		else
		{
			rocketsDurationUpgradeButton.interactable = true;
			if (upgradePoints < rocketsDurationUpgradePrices[rocketsDurationLevel + 1])
			{
				rocketsDurationUpgradeButton.interactable = false;
			}
			else
			{
				rocketsDurationUpgradeButton.interactable = true;
			}
		}

		//UP drops
		uPDropsLevel = PlayerPrefs.GetInt("UPDropsLevel");
		uPDropsUpgradeButtonText.text = "UP drops: " + uPDropsLevel + "/" + (uPDropsUpgradePrices.Length - 1);
		if (uPDropsLevel < uPDropsUpgradePrices.Length - 1)
		{
			uPDropsUpgradePriceText.enabled = true;
			uPDropsUpgradePriceText.text = uPDropsUpgradePrices[uPDropsLevel + 1] + " UP";
		}
		else
		{
			uPDropsUpgradePriceText.enabled = false;
		}
		if (uPDropsLevel == uPDropsUpgradePrices.Length - 1)
		{
			uPDropsUpgradeButton.interactable = false;
		}
		else
		{
			uPDropsUpgradeButton.interactable = true;
			if (upgradePoints < uPDropsUpgradePrices[uPDropsLevel + 1])
			{
				uPDropsUpgradeButton.interactable = false;
			}
			else
			{
				uPDropsUpgradeButton.interactable = true;
			}
		}
	}

	/// <summary>
	/// Restores currentMenu to "MainMenu", then parks the upgrades panel at y = -800, below the
	/// screen.
	/// </summary>
	public void ReturnFromUpgrades()
	{
		buttonSound.Play();
		ShowMainMenu();
		LeanTween.move(upgrades, new Vector3(0f, -800f, 0f), 1).setEase(LeanTweenType.easeInOutQuad);
	}

	/// <summary>
	/// Buys one firerate level. The level rises first so that the price read is entry [new level],
	/// the same price UpdateUpgradeMenu displayed; for example, level 2 with 500 UP becomes level 3
	/// with 200 UP. No balance or max check happens here, so this relies on the button state set by
	/// UpdateUpgradeMenu. Both keys are saved before the redraw, which reloads the fields from
	/// PlayerPrefs.
	/// </summary>
	public void UpgradeFirerate()
	{
		buttonSound.Play();
		firerateLevel++;
		upgradePoints -= firerateUpgradePrices[firerateLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("FirerateLevel", firerateLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Same purchase steps as UpgradeFirerate, using the rapid-fire table and key.
	/// </summary>
	public void UpgradeRapidFireDuration()
	{
		buttonSound.Play();
		rapidFireDurationLevel++;
		upgradePoints -= rapidFireDurationUpgradePrices[rapidFireDurationLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("RapidFireDurationLevel", rapidFireDurationLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Same purchase steps; with only four prices, level 3 costs 3000 and is the last.
	/// </summary>
	public void UpgradeExtraLives()
	{
		buttonSound.Play();
		extraLivesLevel++;
		upgradePoints -= extraLivesUpgradePrices[extraLivesLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("ExtraLivesLevel", extraLivesLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Same purchase steps, using the power-up drops table and key.
	/// </summary>
	public void UpgradePowerUpDrops()
	{
		buttonSound.Play();
		powerUpDropsLevel++;
		upgradePoints -= powerUpDropsUpgradePrices[powerUpDropsLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("PowerUpDropsLevel", powerUpDropsLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Same purchase steps, using the LaserDuration table and key.
	/// </summary>
	public void UpgradeLaserDuration()
	{
		buttonSound.Play();
		laserDurationLevel++;
		upgradePoints -= laserDurationUpgradePrices[laserDurationLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("LaserDurationLevel", laserDurationLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Same purchase steps, using the helper duration table and key.
	/// </summary>
	public void UpgradeHelperDuration()
	{
		buttonSound.Play();
		helperDurationLevel++;
		upgradePoints -= helperDurationUpgradePrices[helperDurationLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("HelperDurationLevel", helperDurationLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Same purchase steps; this table stops at level 5, which costs 3000.
	/// </summary>
	public void UpgradeUPCollectRange()
	{
		buttonSound.Play();
		uPCollectRangeLevel++;
		upgradePoints -= uPCollectRangeUpgradePrices[uPCollectRangeLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("UPCollectRangeLevel", uPCollectRangeLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Same purchase steps, using the rockets duration table and key.
	/// </summary>
	public void UpgradeRocketsDuration()
	{
		buttonSound.Play();
		rocketsDurationLevel++;
		upgradePoints -= rocketsDurationUpgradePrices[rocketsDurationLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("RocketsDurationLevel", rocketsDurationLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Same purchase steps, using the UP drops table and key.
	/// </summary>
	public void UpgradeUPDrops()
	{
		buttonSound.Play();
		uPDropsLevel++;
		upgradePoints -= uPDropsUpgradePrices[uPDropsLevel];
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.SetInt("UPDropsLevel", uPDropsLevel);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Plays a rewarded video only if one is ready; otherwise only the click plays. The reward
	/// callback runs after the ad closes, not during this call.
	/// </summary>
	public void AddUP()
	{
		if (Advertisement.IsReady("rewardedVideoZone"))
		{
			Advertisement.Show("rewardedVideoZone", new ShowOptions { resultCallback = result =>
			{
				// The reward is only for an ad watched to the end
				if (result != ShowResult.Finished)
				{
					return;
				}
				// Adds 300 to the cached field, which holds the value last loaded by
				// UpdateUpgradeMenu, and then stores the result.
				upgradePoints += 300;
				PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
				PlayerPrefs.Save();
				UpdateUpgradeMenu();
				StartCoroutine(EarnedUPNotification());
			}});
		}
		buttonSound.Play();
	}

	/// <summary>
	/// Shows the notice for five seconds. Each finished ad starts its own coroutine, so with two
	/// rewards close together the notice hides five seconds after the first one.
	/// </summary>
	IEnumerator EarnedUPNotification()
	{
		earnedUPNotification.SetActive(true);
		yield return new WaitForSeconds(5f);
		earnedUPNotification.SetActive(false);
	}

	/// <summary>
	/// Sets the balance to zero and saves it; upgrade levels stay as they are.
	/// </summary>
	public void ResetUP()
	{
		buttonSound.Play();
		upgradePoints = 0;
		PlayerPrefs.SetInt("UpgradePoints", upgradePoints);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Deleting the level keys makes every level read as 0 in UpdateUpgradeMenu; the balance is
	/// left as it is, so points already spent are not returned.
	/// </summary>
	public void ResetUpgrades()
	{
		buttonSound.Play();
		PlayerPrefs.DeleteKey("FirerateLevel");
		PlayerPrefs.DeleteKey("RapidFireDurationLevel");
		PlayerPrefs.DeleteKey("ExtraLivesLevel");
		PlayerPrefs.DeleteKey("PowerUpDropsLevel");
		PlayerPrefs.DeleteKey("LaserDurationLevel");
		PlayerPrefs.DeleteKey("HelperDurationLevel");
		PlayerPrefs.DeleteKey("UPCollectRangeLevel");
		PlayerPrefs.DeleteKey("RocketsDurationLevel");
		PlayerPrefs.DeleteKey("UPDropsLevel");
		UpdateUpgradeMenu();
	}

	/// <summary>
	/// Adds 1000 straight to the stored balance; the following UpdateUpgradeMenu reloads the cached
	/// upgradePoints from PlayerPrefs, so the field picks up the new value.
	/// </summary>
	public void TonsOfUP()
	{
		PlayerPrefs.SetInt("UpgradePoints", PlayerPrefs.GetInt("UpgradePoints") + 1000);
		PlayerPrefs.Save();
		UpdateUpgradeMenu();
	}
}
