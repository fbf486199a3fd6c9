/*
 * Walks the front end: the splash, the sliding menu panels, volumes, upgrades and prices, the
 * rewarded ad, Escape and the music. Tests seed PlayerPrefs, open the menu with OpenMenu, click
 * buttons by name and wait for panels to slide. Where saving matters, they reread the file with
 * NewStart. One test runs Program.Main on commands fed through Console.In.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SplashInitialisesAdsPlaysMenuMusicAndContinuesToTheMenu()
    {
        // Ads are marked uninitialised first, so the splash is what must initialise them.
        SetAdsReady(false);
        SceneManager.LoadScene("Splash");
        Wait(0.1f);
        Assert.True(Advertisement.isInitialized);
        Assert.True(Sound.menuMusic.isPlaying);
        Assert.False(Sound.gameMusic.isPlaying);

        Click("Continue");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void PlaySlidesTheMenusSwitchesMusicAndLoadsTheGameAfterASecond()
    {
        OpenMenu();
        Click("Play");
        // At 54 frames the Menu scene is still active, with the main menu slid to x -1500..-1400
        // and the loading panel at 0..100. By 63 frames the game scene has loaded.
        Wait(0.9f);
        Assert.Equal("Menu", Scene);
        Assert.True(Sound.gameMusic.isPlaying);
        Assert.False(Sound.menuMusic.isPlaying);
        Assert.InRange(PanelAt("MainMenu").x, -1500, -1400);
        Assert.InRange(PanelAt("Loading").x, 0, 100);

        Wait(0.15f);
        Assert.Equal("TwinDimensions", Scene);
    }

    [Fact]
    public void OptionsShowSavedVolumesAndSaveMovedOnes()
    {
        PlayerPrefs.SetFloat("MusicVolume", 0.5f);
        OpenMenu();
        Click("ShowOptions");
        Assert.Equal(0.5f, Find<Slider>("MusicSlider").value);
        Assert.Equal(1f, Find<Slider>("EffectsSlider").value);
        Assert.Equal(0f, MixerVolume("EffectsVolume"));

        // The slider saves at once. The mixer readings here fit 20·log10 of the volume: 0.1 gives
        // -20 dB and 1 gives 0.
        Find<Slider>("EffectsSlider").value = 0.1f;
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("EffectsVolume"));
        Assert.Equal(-20f, MixerVolume("EffectsVolume"), 3);
        Wait(1);
        Assert.Equal(Vector3.zero, PanelAt("Options"));

        Click("ReturnFromOptions");
        Wait(1);
        Assert.Equal(Vector3.zero, PanelAt("MainMenu"));
        Assert.Equal(new Vector3(1500, 0, 0), PanelAt("Options"));
    }

    [Fact]
    public void CreditsShowTheirLinksAndReturn()
    {
        OpenMenu();
        Click("ShowCredits");
        Wait(1);
        Assert.Equal(Vector3.zero, PanelAt("Credits"));

        // Console.Out is swapped for a StringWriter while the two link buttons are clicked, and it
        // is restored before their output is checked.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        Click("VisitQualerix");
        Click("VisitTelrizo");
        Console.SetOut(console);
        Assert.Contains("http://studio.example/", output.ToString());
        Assert.Contains("http://composer.example/", output.ToString());

        Click("ReturnFromCredits");
        Wait(1);
        Assert.Equal(new Vector3(0, 800, 0), PanelAt("Credits"));
        Assert.Equal(Vector3.zero, PanelAt("MainMenu"));
    }

    [Fact]
    public void UpgradesShowLevelsAndPricesAndBuyOnlyWhatIsAffordable()
    {
        // At 120 points firerate costs 50, and buying it leaves 70, below the next price of 100.
        // Firerate is then unclickable while UPDrops stays clickable. Collect range at 5/5 hides
        // its price, and extra lives at 0/3 cannot be clicked.
        PlayerPrefs.SetInt("UpgradePoints", 120);
        PlayerPrefs.SetInt("UPCollectRangeLevel", 5);
        OpenMenu();
        Click("ShowUpgrades");
        Assert.Equal("UpgradePoints: 120", TextOf("UpgradePoints"));
        Assert.Equal("Firerate: 0/10", TextOf("Firerate"));
        Assert.Equal("50 UP", TextOf("FireratePrice"));
        Assert.Equal("Extra lives: 0/3", TextOf("ExtraLives"));
        Assert.False(Clickable("ExtraLives"));
        Assert.Equal("UP collect range: 5/5", TextOf("UPCollectRange"));
        Assert.False(Find<Text>("UPCollectRangePrice").enabled);
        Assert.False(Clickable("UPCollectRange"));

        Click("Firerate");
        Assert.Equal("Firerate: 1/10", TextOf("Firerate"));
        Assert.Equal("100 UP", TextOf("FireratePrice"));
        Assert.Equal("UpgradePoints: 70", TextOf("UpgradePoints"));
        Assert.Equal(70, PlayerPrefs.GetInt("UpgradePoints"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirerateLevel"));
        Assert.False(Clickable("Firerate"));
        Assert.True(Clickable("UPDrops"));

        NewStart();
        OpenMenu();
        Click("ShowUpgrades");
        Assert.Equal("UpgradePoints: 70", TextOf("UpgradePoints"));
        Assert.Equal("Firerate: 1/10", TextOf("Firerate"));
        Assert.Equal("UP collect range: 5/5", TextOf("UPCollectRange"));
    }

    [Fact]
    public void QuittingSavesWhatWasNotSavedForTheNextStart()
    {
        // FirerateLevel 3 is written to the file, and Program.Main runs the three commands. After
        // it returns and the file is reread, the key is gone, so the reset reached the file.
        PlayerPrefs.SetInt("FirerateLevel", 3);
        PlayerPrefs.Save();
        TextReader input = Console.In;
        Console.SetIn(new StringReader("click Continue\nclick ShowUpgrades\nclick ResetUpgrades\n"));
        Program.Main();
        Console.SetIn(input);
        NewStart();
        Assert.False(PlayerPrefs.HasKey("FirerateLevel"));
    }

    [Fact]
    public void GetMoreUPShowsAnAdAndGives300UPWithANotificationForFiveSeconds()
    {
        OpenMenu();
        Click("ShowUpgrades");
        // A skipped ad gives nothing and no notification, and a finished one gives 300, both shown
        // in rewardedVideoZone. The notification lasts between 4.9 and 5.1 seconds.
        Advertisement.result = ShowResult.Skipped;
        Click("GetMoreUP");
        Assert.Equal(0, PlayerPrefs.GetInt("UpgradePoints"));
        Assert.False(GameObject.Find("EarnedUPNotification"));
        Advertisement.result = ShowResult.Finished;
        Click("GetMoreUP");
        Assert.Equal(new[] { "rewardedVideoZone", "rewardedVideoZone" }, Advertisement.shown);
        Assert.Equal(300, PlayerPrefs.GetInt("UpgradePoints"));
        Assert.Equal("UpgradePoints: 300", TextOf("UpgradePoints"));
        Wait(4.9f);
        Assert.True(GameObject.Find("EarnedUPNotification"));
        Wait(0.2f);
        Assert.False(GameObject.Find("EarnedUPNotification"));

        SetAdsReady(false);
        Wait(0.5f);
        Assert.False(GameObject.Find("GetMoreUP"));
    }

    [Fact]
    public void ResetButtonsAndTonsOfUP()
    {
        PlayerPrefs.SetInt("UpgradePoints", 50);
        OpenMenu();
        Click("ShowUpgrades");
        Click("Firerate");
        // The 50-point purchase leaves 0, and TonsOfUP then brings the points to 1000.
        Click("TonsOfUP");
        Assert.Equal(1000, PlayerPrefs.GetInt("UpgradePoints"));
        Click("ResetUpgrades");
        Assert.False(PlayerPrefs.HasKey("FirerateLevel"));
        Assert.Equal("Firerate: 0/10", TextOf("Firerate"));
        Click("ResetUP");
        Assert.Equal(0, PlayerPrefs.GetInt("UpgradePoints"));
        Assert.Equal("UpgradePoints: 0", TextOf("UpgradePoints"));
    }

    [Fact]
    public void EscapeGoesBackFromEachMenuAndQuitsFromTheMainMenu()
    {
        bool quit = false;
        Func<bool> onQuit = () => quit = true;
        Application.wantsToQuit += onQuit;
        OpenMenu();
        // Escape on each panel must bring the main menu back to the origin without quitting. It
        // sends options to x 1500, credits to y 800 and upgrades to y -800. Escape on the main
        // menu itself asks to quit, which the handler allows.
        foreach ((string show, string panel, float away) in new[] { ("ShowOptions", "Options", 1500f), ("ShowCredits", "Credits", 800f), ("ShowUpgrades", "Upgrades", -800f) })
        {
            Click(show);
            Wait(1);
            Input.PressKey(KeyCode.Escape);
            Wait(1.1f);
            Assert.Equal(Vector3.zero, PanelAt("MainMenu"));
            Assert.Equal(away, panel == "Options" ? PanelAt(panel).x : PanelAt(panel).y);
            Assert.False(quit);
        }
        Input.PressKey(KeyCode.Escape);
        Wait(0.1f);
        Application.wantsToQuit -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void SoundControlAppliesSavedVolumesSurvivesLoadsAndKeepsPlayingMusic()
    {
        PlayerPrefs.SetFloat("MusicVolume", 0.1f);
        SceneManager.LoadScene("Splash");
        Wait(0.5f);
        Assert.Equal(-20f, MixerVolume("MusicVolume"), 3);
        Assert.Equal(0f, MixerVolume("EffectsVolume"));
        SoundControl sound = Sound;

        Click("Continue");
        Wait(0.1f);
        // The same SoundControl outlives the menu load, and its menu music plays on past 0.5 s.
        Assert.Same(sound, Sound);
        Assert.True(sound.menuMusic.time >= 0.5f);

        sound.PlayMusic("Game");
        Wait(0.5f);
        // Asking for the game music again must not restart it: its time stays at 0.5 s or more.
        sound.PlayMusic("Game");
        Assert.False(sound.menuMusic.isPlaying);
        Assert.True(sound.gameMusic.time >= 0.5f);
    }
}
