/*
 * Runs the in-game HUD plus the game-over and pause overlays. Awake finds the child UI elements
 * once and hides both overlays. Other game code pushes values in through the Set methods, and
 * Update counts the special meter down each frame. Showing the game-over screen ramps time to
 * zero, saves the hi-score and banks upgrade points in PlayerPrefs, and offers two continues:
 * paying 300 points or finishing a rewarded ad. Both continues slide the overlay away, ramp time
 * back up and add a life.
 */
using UnityEngine;

using UnityEngine.UI;

using System.Collections;

using UnityEngine.Advertisements;



public class UserInterface : MonoBehaviour {



    private Text lifeCounter;

    private Text scoreCounter;

    private Text multiplierCounter;

    private Text waveNotification;

    private Image specialMeter;
    private GameObject specialText;

    private AudioSource buttonSound;

    private RectTransform gameOverScreen;
    private Text gameOverScreenScoreText;
    private ScoreSystem scoreSystem;

    private Text newHiScoreText;

    private Button upgradepointcontinue;
    private GameObject notEnoughUPText;
    private Text currentUPText;

    private Text upgradePointsCollected;
    private GameObject freeContinueButton;

    private RectTransform pauseScreen;

    /// <summary>
    /// specialTime counts down each frame, while originalTime keeps the starting value as the
    /// divisor for the fill fraction.
    /// </summary>
    private float specialTime;
    private float originalTime;


    
    void Awake () { //CASE SENSITIVE FOR WEB BUILD!!!!

        // These four labels are chosen by their position among the child Text components, so
        // reordering Text children in the hierarchy changes which field each label is bound to.
        lifeCounter = gameObject.GetComponentsInChildren <Text> () [0];

        scoreCounter = gameObject.GetComponentsInChildren <Text> () [1];

        multiplierCounter = gameObject.GetComponentsInChildren <Text> () [2];

        waveNotification = gameObject.GetComponentsInChildren <Text> () [3];

        specialMeter = transform.FindChild ("SpecialMeter").GetComponent <Image> ();
        specialText = transform.FindChild ("Special").gameObject;
        specialText.SetActive (false);

        buttonSound = gameObject.GetComponent <AudioSource> ();

        gameOverScreen = transform.FindChild ("GameOverScreen").GetComponent<RectTransform>();
        gameOverScreenScoreText = gameOverScreen.FindChild ("Score").GetComponent<Text> ();
        scoreSystem = GameObject.FindGameObjectWithTag ("ScoreSystem").GetComponent<ScoreSystem> ();
        newHiScoreText = gameOverScreen.FindChild ("NewHiScore").GetComponent<Text> ();
        upgradepointcontinue = gameOverScreen.FindChild ("UpgradePointContinue").GetComponent<Button> ();
        notEnoughUPText = gameOverScreen.FindChild ("NotEnoughUP").gameObject;
        currentUPText = gameOverScreen.FindChild ("CurrentUP").GetComponent<Text> ();
        upgradePointsCollected = gameOverScreen.FindChild ("UpgradePointsCollected").GetComponent<Text> ();
        freeContinueButton = gameOverScreen.FindChild ("FreeContinue").gameObject;
        // Children are resolved before the overlay is deactivated, so the overlay stays hidden
        // until ShowGameOverScreen turns it on.
        gameOverScreen.gameObject.SetActive (false);

        pauseScreen = transform.FindChild ("PauseScreen").GetComponent<RectTransform>();
        pauseScreen.gameObject.SetActive (false);

    }
	
    public void SetLives (int amount) {

        lifeCounter.text = "Lives: " + amount;

    }
    public void SetScore (int score) {

        scoreCounter.text = "Score: " + score;

    }
    public void SetMultiplier (int multiplier) {

        multiplierCounter.text = "Multiplier: x" + multiplier;

    }
    public void SetWaveNotificationText (string text) {

        waveNotification.text = text;

    }
    /// <summary>
    /// Restarts the countdown. For example, a value of 5 gives a fill of 1.0 that drops to 0.5
    /// after 2.5 seconds of scaled time. A value of zero or less hides the meter on the next
    /// Update.
    /// </summary>
    public void SetSpecialMeter (float value) {

        specialTime = value;
        originalTime = value;
    }
    void Update () {

        // Time.deltaTime is scaled, so the meter freezes while timeScale is 0, as it is when
        // paused or on game over.
        specialTime -= Time.deltaTime;
        if (specialTime > 0) {
            // Visibility is toggled only when it changes, not every frame.
            if (!specialText.activeInHierarchy) {
                specialText.SetActive (true);
                specialMeter.gameObject.SetActive (true);
            }
            specialMeter.fillAmount = specialTime / originalTime;
        } else{

            if (specialText.activeInHierarchy) {
                specialText.SetActive (false);
                specialMeter.gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Fills the meter from 1 down toward 0 over value seconds of scaled time, then hides the meter
    /// and its label.
    /// </summary>
    IEnumerator SpecialMeter (float value) {

        specialMeter.gameObject.SetActive (true);
        specialText.SetActive (true);
        float time = value;
        while (time > 0) {
        
            specialMeter.fillAmount = time / value;
            time -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        specialText.SetActive (false);
        specialMeter.gameObject.SetActive (false);
    }

    public void ShowWaveNotification () {

        // Unlike the overlay tweens, this one does not call setIgnoreTimeScale.
        LeanTween.move (waveNotification.rectTransform, new Vector3(0,-70,0), 1).setEase (LeanTweenType.easeInOutQuad);
    }
    public void HideWaveNotification () {

        LeanTween.move (waveNotification.rectTransform, new Vector3 (0, 50, 0), 1).setEase (LeanTweenType.easeInOutQuad);
    }
    public void ShowGameOverScreen () {

        // Whether an ad is ready is checked once, when the screen opens, and that result decides
        // whether the free-continue button is offered.
        if (Advertisement.IsReady ("rewardedVideoZone")) {
            freeContinueButton.SetActive (true);
        } else {
            freeContinueButton.SetActive (false);
        }

        StartCoroutine (StopTime ());
        gameOverScreen.gameObject.SetActive (true);
        // setIgnoreTimeScale is needed because StopTime drives timeScale toward 0 while this
        // slide-in plays.
        LeanTween.move (gameOverScreen, new Vector3 (0, 0, 0), 1).setEase (LeanTweenType.easeInOutQuad).setIgnoreTimeScale (true);
        UpdateGameOverScreen ();
    }

    /// <summary>
    /// lerp grows by 0.012 per frame, so the ramp takes about 84 frames (roughly 1.4 seconds at 60
    /// fps) and its length depends on frame rate. The last loop pass leaves timeScale near 0.004,
    /// so it is then set to exactly 0.
    /// </summary>
    IEnumerator StopTime () {

        float lerp = 0;
        while (lerp < 1) {
        
            Time.timeScale = Mathf.Lerp (1, 0, lerp);
            lerp += 0.012f;
            yield return new WaitForEndOfFrame();
        }
        Time.timeScale = 0;
    }
    /// <summary>
    /// Mirrors StopTime, raising timeScale from 0 to 1 over about 84 frames.
    /// </summary>
    IEnumerator ResumeTime () {

        float lerp = 0;
        while (lerp < 1) {

            Time.timeScale = Mathf.Lerp (0, 1, lerp);
            lerp += 0.012f;
            yield return new WaitForEndOfFrame();
        }
        Time.timeScale = 1;
    }

    /// <summary>
    /// A missing PlayerPrefs key reads as 0, and a tie with the stored hi-score falls into the else
    /// branch. So a first run scoring 0 shows "New Hi-Score!".
    /// </summary>
    void UpdateGameOverScreen () {

        //Update Score
        int score = scoreSystem.GetScore ();
        gameOverScreenScoreText.text = "Score: " + score;

        //Check for hi-score
        if (PlayerPrefs.GetInt ("HiScore") > score) {

            newHiScoreText.text = "Hi-Score: " + PlayerPrefs.GetInt ("HiScore");
        } else {

            newHiScoreText.text = "New Hi-Score!";
            PlayerPrefs.SetInt ("HiScore", score);
            PlayerPrefs.Save ();
        }

        //Update Upgrade Points
        upgradePointsCollected.text = "UP Collected: " + scoreSystem.GetUpgradePoints ();

        //Update Total Points
        PlayerPrefs.SetInt ("UpgradePoints", PlayerPrefs.GetInt ("UpgradePoints") + scoreSystem.GetUpgradePoints ());
        // Adds this run's collected points to the saved total every time the screen is shown.
        PlayerPrefs.Save ();

        //Update Total points UI
        currentUPText.text = "Current UP: " + PlayerPrefs.GetInt ("UpgradePoints");


        //Set Continue Button
        int upgradePoints = PlayerPrefs.GetInt ("UpgradePoints");
        // The 300 threshold matches the cost taken in UpgradePointContinue. For example, a total
        // of 250 disables the button and shows the message, while 300 enables it and leaves 0
        // after paying.
        if (upgradePoints < 300) {

            upgradepointcontinue.interactable = false;
            notEnoughUPText.SetActive (true);
        } else {

            upgradepointcontinue.interactable = true;
            notEnoughUPText.SetActive (false);
        }



    }

    public void UpgradePointContinue () {

        buttonSound.Play ();

        // The balance is not rechecked here, so this relies on the button being non-interactable
        // below 300.
        PlayerPrefs.SetInt ("UpgradePoints", PlayerPrefs.GetInt ("UpgradePoints") - 300);
        PlayerPrefs.Save ();

        Continue ();
    }

    public void FreeContinue () {

        buttonSound.Play ();

        Advertisement.Show ("rewardedVideoZone", new ShowOptions { resultCallback = result => {

            // Only a finished ad continues the game. A skipped or failed ad leaves the game-over
            // screen up.
            if (result == ShowResult.Finished) {
                Continue ();
            }
        }});
    }

    /// <summary>
    /// Hides the overlay, ramps time back to 1 and grants a life so play resumes.
    /// </summary>
    void Continue () {

        scoreSystem.ResetUPCollected ();

        HideGameOverScreen ();
        StartCoroutine (ResumeTime ());
        GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerDamage> ().AddLife ();
    }

    void HideGameOverScreen () {

        // Slides the overlay up to y 1000 on unscaled time, because timeScale is still 0 when the
        // slide starts. The overlay is deactivated once the tween completes.
        LeanTween.move (gameOverScreen, new Vector3(0,1000,0), 1).setEase (LeanTweenType.easeInOutQuad).setIgnoreTimeScale (true).setOnComplete(DisableGameOverScreen);

    }
    void DisableGameOverScreen () {

        gameOverScreen.gameObject.SetActive (false);
    }

    public void Restart () {

        buttonSound.Play ();

        // Stopping coroutines first keeps a running StopTime or ResumeTime from overwriting the
        // timeScale reset before the scene changes.
        StopAllCoroutines ();
        Time.timeScale = 1;
        Application.LoadLevel ("TwinDimensions");
    }
    public void ReturnToMenu () {

        buttonSound.Play ();

        StopAllCoroutines ();
        Time.timeScale = 1;
        GameObject.Find ("SoundControl").GetComponent<SoundControl> ().PlayMusic ("Menu");
        Application.LoadLevel ("Menu");
    }

    public void ShowPauseScreen () {

        buttonSound.Play ();

        pauseScreen.gameObject.SetActive (true);
        // Pausing drops time to 0 at once, while HidePauseScreen ramps it back up through
        // ResumeTime.
        Time.timeScale = 0;
        LeanTween.move (pauseScreen, new Vector3 (0, 0, 0 ), 1).setEase (LeanTweenType.easeInOutQuad).setIgnoreTimeScale (true);
    }
    public void HidePauseScreen () {

        buttonSound.Play ();

        StartCoroutine (ResumeTime ());
        // Slides the pause panel out to x 1500 as time ramps back, then deactivates the panel when
        // the tween completes.
        LeanTween.move (pauseScreen, new Vector3 (1500 , 0, 0), 1).setEase (LeanTweenType.easeInOutQuad).setIgnoreTimeScale (true).setOnComplete (DisablePauseScreen);
    }
    void DisablePauseScreen () {

        pauseScreen.gameObject.SetActive (false);
    }
}
