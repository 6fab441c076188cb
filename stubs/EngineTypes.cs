// Stand-in for the Unity engine's value types and static services: vectors, colours, maths, random
// numbers, time, logging, application settings, screen, device, input, resources and renderers.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public static class ColorUtility
    {
        /// <summary>Reads #RRGGBB or #RRGGBBAA.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            var hex = htmlString.TrimStart('#');
            // Only six or eight hex digits are read, with or without #; Unity also reads #RGB,
            // #RGBA and colour names such as red.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, null, out uint v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();
        /// <summary>
        /// Seeds System.Random, so a given seed yields a different sequence from Unity's generator.
        /// </summary>
        public static void InitState(int seed) { random = new System.Random(seed); }

        /// <summary>Integers: max is excluded, and max not above min gives min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble stays below 1, so max is never returned here, while Unity's float Range
            // can return max.
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    /// <summary>A fixed frame of 1/30 s; deltaTime is that times timeScale.</summary>
    public static class Time
    {
        public const float FrameLength = 1f / 30f;
        private static double scaled, real;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get { return (float)scaled; } }
        /// <summary>
        /// Grows by fixed frames, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameLength * timeScale;
            scaled += deltaTime;
            real += FrameLength;
        }

        internal static void Reset()
        {
            scaled = real = 0;
            frameCount = 0;
            timeScale = 1f;
            deltaTime = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            var line = message == null ? "Null" : message.ToString();
            lock (Engine.Printed) Engine.Printed.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Application
    {
        /// <summary>Settings: the start and the tests point them at folders.</summary>
        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
        /// <summary>
        /// Settable here with a fixed default; Unity's version, like its data paths, is read-only.
        /// </summary>
        public static string version { get; set; } = "1.3";

        /// <summary>Sends OnApplicationQuit to the scripts of active objects and ends the run.</summary>
        public static void Quit()
        {
            if (Engine.HasQuit) return;
            Engine.Broadcast("OnApplicationQuit");
            Engine.HasQuit = true;
            Debug.Log("Application.Quit");
        }

        /// <summary>
        /// Only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable sizes here; Unity's width and height are read-only and report the real
        /// screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "stand-in-device-0001";
    }

    public enum KeyCode
    {
        K = 107
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: the scene builder registers each Resources entry (an inactive template).</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path) { return assets.TryGetValue(path, out var asset) ? asset : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    /// <summary>A blank placeholder: the art is not part of this build.</summary>
    public class Sprite : Object { }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Animator : Behaviour
    {
        /// <summary>The animation itself is not played here.</summary>
        public void SetBool(string name, bool value) { }
    }
}
