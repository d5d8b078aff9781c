// Stand-in for the engine's runtime services (UnityEngine): input, time, screen, random numbers, logging,
// cursor, application, player preferences, layers, animation curves and script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Escape, C, R, F1, F2, F5, F6 }

    /// <summary>Set by the host for each frame; the one-frame parts are cleared after it.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static float GetAxis(string axis) => axes.GetValueOrDefault(axis);

        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static void SetAxis(string axis, float value) => axes[axis] = value;

        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] == pressed) return;
            held[button] = pressed;
            (pressed ? down : up)[button] = true;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            axes.Clear();
            Array.Clear(down);
            Array.Clear(up);
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Clear()
        {
            EndFrame();
            Array.Clear(held);
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => Engine.FrameTime;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 0, so every run gives the same sequence, unlike Unity,
        /// which seeds its generator differently at each start.
        /// </summary>
        internal static System.Random generator = new System.Random(0);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0, 2 * MathF.PI), radius = MathF.Sqrt(Range(0f, 1f));
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);

        /// <summary>Lines in the scene view belong to the renderer: nothing to do.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PhotoGame");
        /// <summary>
        /// Quit only sets quitRequested here, unlike Unity, where a built player closes.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Kept as "key=value" lines in a file in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values()
        {
            if (loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                values = File.Exists(FilePath)
                    ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values().GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => Values()[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values().Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>A layer name gets a number on first use.</summary>
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// Unity returns -1 for a layer name that is not defined, but this stub never does.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between its keys, held past the ends.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        /// <summary>
        /// Unity interpolates between keys along their tangents, but this stub uses straight lines.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
            return keys[^1].value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
