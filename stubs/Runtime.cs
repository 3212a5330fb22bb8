// Stand-in for the Unity engine's services and built-in components. PlayerPrefs live in a file in the working
// directory, written on Save and when the program ends; the renderer keeps colours and draws nothing; the sound
// device prints the clip played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.json";
        static Dictionary<string, string> keys = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();
        }

        /// <summary>
        /// Parses whatever string the key holds, so a key set with SetString to a non-number throws
        /// here. Unity keeps the types apart and returns defaultValue.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => keys.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => keys.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => keys[key] = value.ToString();
        public static void SetString(string key, string value) => keys[key] = value;
        public static void DeleteAll() => keys.Clear();

        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(keys));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>
        /// Prints the segment instead of drawing it, and ignores duration and depthTest.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
            Console.WriteLine("line " + start + " -> " + end + " " + color);
        }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer, whatever the machine, while Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public class Camera : Component
    {
        public static Camera main => Host.objects.Find(g => g && g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera>();
    }

    public class Collider : Component { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default(Color);
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound " + clip + " at volume " + volumeScale);
    }

    public class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        Action<T0> calls;
        public void AddListener(Action<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }

    public class UnityEvent<T0, T1>
    {
        Action<T0, T1> calls;
        public void AddListener(Action<T0, T1> call) => calls += call;
        public void Invoke(T0 arg0, T1 arg1) => calls?.Invoke(arg0, arg1);
    }
}
