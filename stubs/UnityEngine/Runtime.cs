/*
 * Stand-in for Unity's runtime services (UnityEngine): Time, Input, Screen, Application,
 * PlayerPrefs, Debug, GUI, LayerMask and Handheld, and the inspector attributes. Prefs are kept in
 * one plain text file, one key=value a line, at the path in PLAYERPREFS_PATH (or set by the host);
 * vibration, labels and screenshots print one line each, and a screenshot is a blank PNG.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance()
        {
            deltaTime = PlayerLoop.FrameTime * timeScale;
            time += deltaTime;
            // Unity's realtimeSinceStartup follows the wall clock. Here it grows by the fixed
            // PlayerLoop.FrameTime each frame, ignoring timeScale, however long a frame really
            // takes.
            realtimeSinceStartup += PlayerLoop.FrameTime;
        }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool[] buttonHeld = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; internal set; }
        /// <summary>
        /// Unity reports the device's touches, but this stub always reports none, so no touch input
        /// is ever seen.
        /// </summary>
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;

        public static bool GetMouseButton(int button) => buttonHeld[button];
        public static bool GetMouseButtonDown(int button) => buttonDown[button];
        public static bool GetMouseButtonUp(int button) => buttonUp[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            if (held && !buttonHeld[0]) buttonDown[0] = true;
            if (!held && buttonHeld[0]) buttonUp[0] = true;
            buttonHeld[0] = held;
        }

        internal static void EndFrame()
        {
            Array.Clear(buttonDown, 0, 3);
            Array.Clear(buttonUp, 0, 3);
            keysDown.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// Unity gives true only inside the editor, while this stub always gives true.
        /// </summary>
        public static bool isEditor => true;

        /// <summary>
        /// Unity ignores Quit in the editor, but this stub ends the run through
        /// PlayerLoop.QuitRequested even though isEditor is true.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit: the program ends");
            PlayerLoop.QuitRequested = true;
        }

        /// <summary>Writes a blank PNG of the screen's size times superSize.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            int w = Screen.width * Math.Max(1, superSize), h = Screen.height * Math.Max(1, superSize);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            using (var file = File.Create(filename))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                var header = new byte[13];
                BigEndian(header, 0, w);
                BigEndian(header, 4, h);
                header[8] = 8; header[9] = 2;
                Chunk(file, "IHDR", header);
                Chunk(file, "IDAT", raw.ToArray());
                Chunk(file, "IEND", new byte[0]);
            }
            Console.WriteLine($"Application.CaptureScreenshot: {filename} ({w}x{h})");
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            BigEndian(b, 0, data.Length);
            s.Write(b);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(b, 0, (int)~crc);
            s.Write(b);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        /// <summary>Not Unity's: the file the prefs are kept in.</summary>
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                return values;
            }
        }

        static string Get(string key) => Values.TryGetValue(key, out string v) ? v : null;

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Unity also writes prefs to disk when the application quits. In this stub they reach the
        /// file only when Save is called.
        /// </summary>
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("Handheld.Vibrate");
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Buildings", "Bombs", "EnemyBullets", "Explosion", "GUI", "ToyShopBackground" };

        /// <summary>
        /// Only this fixed table of names is known, not the project's layer settings that Unity
        /// reads. Unknown names give -1, as in Unity.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    /// <summary>A label prints one line when its text at a place changes.</summary>
    public static class GUI
    {
        static Dictionary<(int, int), string> shown = new Dictionary<(int, int), string>();

        public static void Label(Rect position, string text) => Label(position, text, null);

        public static void Label(Rect position, string text, GUIStyle style)
        {
            var at = ((int)position.x, (int)position.y);
            if (shown.TryGetValue(at, out string last) && last == text) return;
            shown[at] = text;
            Console.WriteLine($"GUI.Label: \"{text}\" at {at.Item1},{at.Item2}");
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Only so that the scripts' using directive resolves.</summary>
    internal static class Placeholder { }
}
