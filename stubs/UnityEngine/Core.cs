// Stand-in for Unity's engine services: Time, Input, Screen, Application, SystemInfo, Debug,
// PlayerPrefs, Resources, JsonUtility, Random and Mathf.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1f;

        internal static void Advance(float frame)
        {
            deltaTime = frame * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = time = timeSinceLevelLoad = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode { Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow, RightArrow, LeftArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>A key pressed for the next frame is down and held in it, and up in the frame after.</summary>
    public static class Input
    {
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static List<Touch> newTouches = new List<Touch>(), touches = new List<Touch>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// In this stub GetKey is true only in the one frame after PressKey, the same frame
        /// GetKeyDown reports. Unity keeps GetKey true for every frame a key is held, so a held key
        /// moves things here for one frame per press.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static void BeginTouch(Vector2 position) => newTouches.Add(new Touch { phase = TouchPhase.Began, position = position });

        internal static void BeginFrame()
        {
            up = down;
            down = pressed;
            pressed = new HashSet<KeyCode>();
            touches = newTouches;
            newTouches = new List<Touch>();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            up.Clear();
            newTouches.Clear();
            touches.Clear();
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080 in this stub, unlike Unity, which reports the display's actual
        /// resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;
        /// <summary>
        /// A save folder under the process's working directory, unlike Unity, which uses a per-user
        /// folder chosen by the platform.
        /// </summary>
        public static string persistentDataPath = System.IO.Path.Combine(Environment.CurrentDirectory, "save");

        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine's name, so two machines with the same name get the same identifier, unlike
        /// Unity, which derives it from the device's hardware.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Report("log", message?.ToString());
        public static void LogError(object message) => Engine.Report("error", message?.ToString());
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0f;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>The assets the host registers under their names.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string name, Object asset) => assets[name] = asset;

        internal static void Clear() => assets.Clear();

        public static T Load<T>(string path) where T : Object
        {
            if (!assets.TryGetValue(path, out Object asset))
                return null;
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }
    }

    /// <summary>Public and [SerializeField] fields, no properties, through Newtonsoft.Json; a null
    /// string is written as "", as Unity writes it.</summary>
    public static class JsonUtility
    {
        private class EmptyForNull : IValueProvider
        {
            private readonly IValueProvider field;

            public EmptyForNull(IValueProvider field) => this.field = field;

            public object GetValue(object target) => field.GetValue(target) ?? "";

            public void SetValue(object target, object value) => field.SetValue(target, value);
        }

        private class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                            members.Add(field);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                if (property.PropertyType == typeof(string))
                    property.ValueProvider = new EmptyForNull(property.ValueProvider);
                return property;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>The upper bound is left out.</summary>
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Log10(float f) => (float)Math.Log10(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Abs(float f) => Math.Abs(f);
    }
}
