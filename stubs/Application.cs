// Plain stand-in for Unity's Time, Input, PlayerPrefs, Application, Resources, GUILayout, Debug and
// SceneManager: what the game and the host that runs it call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; private set; }
        public static float time => (float)now;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            // Each frame is a fixed sixtieth of a second, and fixedDeltaTime here follows the
            // scaled deltaTime and cannot be set. In Unity, fixedDeltaTime is settable, 0.02 by
            // default, and not scaled by timeScale.
            unscaledDeltaTime = 1f / 60f;
            deltaTime = fixedDeltaTime = unscaledDeltaTime * timeScale;
            now += deltaTime;
            unscaledNow += unscaledDeltaTime;
        }
    }

    /// <summary>
    /// Only four keys exist, with numbers unlike Unity's, where KeyCode has many more members.
    /// </summary>
    public enum KeyCode { None, D, Escape, S }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        // the host presses a key for the next frame
        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void BeginFrame() { down = pressed; pressed = new HashSet<KeyCode>(); }
        internal static void EndFrame() => down.Clear();
    }

    // Kept in memory; Save writes them to a plain file in the working directory, read back at the next start.
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static PlayerPrefs() => Load();

        // what a new start reads
        static void Load()
        {
            values.Clear();
            if (!System.IO.File.Exists(File)) return;
            foreach (string[] p in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                values[p[0]] = p[1] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
        }

        public static void Save() => System.IO.File.WriteAllLines(File, values.Select(v =>
            v.Key + "\t" + (v.Value is int ? "int" : "float") + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0f;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Func<bool> wantsToQuit;
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name) => Engine.LoadScene(name);
        /// <summary>
        /// Loads at once and returns nothing, unlike Unity, whose LoadLevelAsync returns an
        /// AsyncOperation and loads over frames.
        /// </summary>
        public static void LoadLevelAsync(string name) => Engine.LoadScene(name);
        /// <summary>
        /// Only raises wantsToQuit and ignores its result; Unity's Quit also closes the player
        /// unless a handler returns false.
        /// </summary>
        public static void Quit() => wantsToQuit?.Invoke();

        // no browser here: the address is printed
        public static void OpenURL(string url) => Console.WriteLine("Opening " + url);

        internal static void Log(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Debug
    {
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Application.Log(exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<Type, Array> found = new Dictionary<Type, Array>();
        static int foundAt = -1;

        // every live object of that type, assets too; the lists hold while no object is made or destroyed
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            if (foundAt != Engine.changes) { found.Clear(); foundAt = Engine.changes; }
            if (!found.TryGetValue(typeof(T), out Array list)) found[typeof(T)] = list = Engine.objects.Where(o => !o.destroyed).OfType<T>().ToArray();
            return (T[])list;
        }

        // lets go of the assets (objects that are neither GameObjects nor components) that no live object's fields refer to
        public static void UnloadUnusedAssets()
        {
            HashSet<Object> used = new HashSet<Object>();
            foreach (Object o in Engine.objects.Where(o => !o.destroyed && (o is GameObject || o is Component)))
                for (Type t = o.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(o);
                        if (value is Object asset) used.Add(asset);
                        else if (value is IEnumerable list and not string) used.UnionWith(list.OfType<Object>());
                    }
            foreach (Object o in Engine.objects.Where(o => !o.destroyed && o is not GameObject && o is not Component && !used.Contains(o)))
            {
                o.destroyed = true;
                Engine.changes++;
            }
        }
    }

    public static class GUILayout
    {
        internal static readonly List<string> drawn = new List<string>();

        // the labels drawn in the last frame
        public static IReadOnlyList<string> labels => drawn;

        public static void Label(string text) => drawn.Add(text);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string active;

        // The host gives the builder of each scene: it creates the scene's objects, as Unity deserialises a scene file.
        public static void AddScene(string name, Action build) => builders[name] = build;
        public static void LoadScene(string name) => Engine.LoadScene(name);
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
