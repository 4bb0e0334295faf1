// Stand-in for Unity's runtime services: Time, Input, Debug, Application, PlayerPrefs (kept in a
// text file in the working directory) and SceneManager, plus the one type each that the
// Advertisements and SocialPlatforms using lines need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second however much real time passes, unlike Unity, where it
        /// is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { Space, UpArrow, DownArrow, RightArrow, LeftArrow }

    /// <summary>Set by the host for the next frame, cleared after it.</summary>
    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool down, up;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only the left button is tracked; any other button reads false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static void PressKey(KeyCode key) => keys.Add(key);

        public static void SetMouse(Vector3 position, bool pressed, bool released)
        {
            mousePosition = position;
            down = pressed;
            up = released;
        }

        internal static void Clear()
        {
            keys.Clear();
            down = up = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, string> values = Load();

        static Dictionary<string, string> Load()
        {
            if (!System.IO.File.Exists(File)) return new Dictionary<string, string>();
            return System.IO.File.ReadAllLines(File).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// The prefs reach the file only when Save is called, while Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void Save() => System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value));
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public string name;
            public int buildIndex;
        }

        public static class SceneManager
        {
            /// <summary>Takes effect at the start of the next frame.</summary>
            public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
            public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
            public static Scene GetActiveScene() => Engine.active;
        }
    }

    namespace Advertisements
    {
        public static class Advertisement { }
    }

    namespace SocialPlatforms
    {
        public interface ILeaderboard { }
    }
}
