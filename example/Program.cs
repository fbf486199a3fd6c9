// The start of the game: loads the splash scene, then reads typed commands, one a line, and runs the
// engine's frames as they ask. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Tags whose objects Show lists, with name and position, in the game scene; objects with any
    /// other tag are left out.
    /// </summary>
    static readonly string[] things = { "Player", "Portal", "Enemy", "NavMeshObstacle", "Spawner", "Projectile", "EnemyProjectile",
        "PowerUp", "UpgradePoint", "DimensionBomb", "DimensionDestroyEffect", "WormEnemyTailTrigger" };

    public static void Main()
    {
        bool quit = false;
        // The flag is set when the game calls Application.Quit. It ends the read loop and, through
        // the lambda passed to Run, cuts short a running wait. The handler returns true, which is
        // the value of the assignment.
        Application.wantsToQuit += () => quit = true;
        // Register adds the three scene builders and sets the layer collisions, so it runs before
        // the first scene is loaded by name.
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        string line;
        // Reading stops at the end of input, when the game asks to quit, or at a quit command;
        // every other line is one command.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces count as one separator, so blank or all-space lines give no words and
            // are skipped.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            // Run gives false for an unknown command, a wrong word count or a control that is not
            // found; the line is then echoed as unknown.
            if (!Run(w, () => quit)) Console.WriteLine("unknown: " + line.Trim());
        }
        // Written after the loop ends, so values set during the session reach the prefs file.
        PlayerPrefs.Save(); // as Unity does when the game quits
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses the same on any locale; text that is not a number throws
    /// FormatException.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Each case's when clause checks the word count and arguments. When a clause fails, control
    /// falls through to return false, just as for an unknown command.
    /// </summary>
    static bool Run(string[] w, Func<bool> quit)
    {
        switch (w[0])
        {
            case "click" when w.Length == 2:
                // Only the first button with exactly this name that is enabled and interactable is
                // clicked; a disabled one counts as not found. Names such as Restart and
                // ReturnToMenu repeat, so which one is hit then depends on the order of
                // FindObjectsOfType.
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == w[1] && b.enabled && b.interactable);
                if (button == null) return false;
                button.onClick.Invoke();
                return true;
            case "slide" when w.Length == 3:
                Slider slider = Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == w[1] && s.enabled);
                if (slider != null) slider.value = Number(w[2]);
                return slider != null;
            // Enum.TryParse also takes numbers, so key 1 presses D. The press is only queued for
            // the next frame, so a wait must follow before the game sees it.
            case "key" when w.Length == 2 && Enum.TryParse(w[1], out KeyCode key):
                Input.PressKey(key);
                return true;
            case "stick" when w.Length == 4 && (w[1] == "left" || w[1] == "right"):
                // The right stick drives the axes HorizontalR and VerticalR, the left one
                // Horizontal and Vertical.
                string suffix = w[1] == "left" ? "" : "R";
                CrossPlatformInputManager.SetAxis("Horizontal" + suffix, Number(w[2]));
                CrossPlatformInputManager.SetAxis("Vertical" + suffix, Number(w[3]));
                return true;
            case "wait" when w.Length == 2:
                // Seconds become frames at 60 a second, rounded: wait 1.5 runs 90 frames, and wait
                // 0 or less runs none. The loop stops early once the game asks to quit.
                for (int i = (int)Math.Round(Number(w[1]) * 60); i > 0 && !quit(); i--) Engine.Frame();
                return true;
            case "show" when w.Length == 1:
                Show();
                return true;
        }
        return false;
    }

    static void Show()
    {
        string scene = SceneManager.GetActiveScene().name;
        Console.WriteLine("Scene " + scene);
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.enabled)) Console.WriteLine($"Text {text.name}: {text.text}");
        foreach (Button button in Object.FindObjectsOfType<Button>()) Console.WriteLine($"Button {button.name}" + (button.interactable ? "" : " (off)"));
        foreach (Slider slider in Object.FindObjectsOfType<Slider>()) Console.WriteLine($"Slider {slider.name}: {slider.value:0.##}");
        // Panels are second-level UI objects that have children of their own, for example MainMenu
        // under the Menu root.
        foreach (RectTransform panel in Object.FindObjectsOfType<RectTransform>().Where(r => r.parent != null && r.parent.parent == null && r.childCount > 0))
            Console.WriteLine($"Panel {panel.name} at {panel.anchoredPosition3D}");
        foreach (string label in GUILayout.labels) Console.WriteLine("Debug " + label);
        SoundControl sound = Object.FindObjectsOfType<SoundControl>().FirstOrDefault();
        // Menu music is reported if both tracks play, and none when neither does.
        if (sound != null) Console.WriteLine("Music " + (sound.menuMusic.isPlaying ? "menu" : sound.gameMusic.isPlaying ? "game" : "none"));
        Scenes.Mixer.GetFloat("MusicVolume", out float music);
        Scenes.Mixer.GetFloat("EffectsVolume", out float effects);
        Console.WriteLine($"Mixer music {music:0.#} dB, effects {effects:0.#} dB");
        // Everything below exists only in the game scene.
        if (scene != "TwinDimensions") return;
        Console.WriteLine($"Time scale {Time.timeScale:0.##}");
        foreach (string arena in new[] { "Arena0", "Arena1" })
        {
            Material material = GameObject.Find(arena).GetComponent<Renderer>().material;
            Console.WriteLine($"{arena} tint {material.GetColor("_ColorTint")}, rim {material.GetColor("_RimColor")}");
        }
        foreach (Transform t in Object.FindObjectsOfType<Transform>().Where(t => things.Contains(t.tag)))
        {
            Enemy enemy = t.GetComponent<Enemy>();
            // Only objects with an Enemy component can be marked shielded.
            Console.WriteLine($"{t.tag} {t.name} at {t.position}" + (enemy != null && enemy.IsShielded ? " shielded" : ""));
        }
    }
}
