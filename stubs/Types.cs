// Stand-in for the Unity engine: values, input, time, audio, animation and 2D bodies, as far as
// src/ and the example use them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static float Distance(Vector3 a, Vector3 b)
        {
            return MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        /// <summary>
        /// Prints only r, g and b to two decimals, unlike Unity, which prints "RGBA(...)" with
        /// alpha and three decimals; the tint checks match this shorter form.
        /// </summary>
        public override string ToString() => $"({r:0.00}, {g:0.00}, {b:0.00})";
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Sin(float f) => MathF.Sin(f);
    }

    public static class Random
    {
        /// <summary>
        /// A fixed seed makes every run draw the same sequence, unlike Unity, which seeds its
        /// generator differently on each start.
        /// </summary>
        static readonly System.Random generator = new System.Random(1);
        public static float value => (float)generator.NextDouble();
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Always 1/60, unlike Unity, where each frame reports its own measured time.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum KeyCode { A, D, E, Q, Space, Keypad5, Mouse0 }

    public static class Input
    {
        internal static KeyCode? held;
        internal static bool down;
        /// <summary>
        /// Only one key can be held at a time here, unlike Unity, which tracks every key
        /// separately.
        /// </summary>
        public static bool GetKey(KeyCode key) => held == key;
        public static bool GetKeyDown(KeyCode key) => down && held == key;
        public static bool GetMouseButton(int button) => button == 0 && GetKey(KeyCode.Mouse0);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool hasQuit { get; private set; }
        /// <summary>
        /// Only records the call, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() => hasQuit = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public class SerializeField : Attribute { }
    public class TextArea : Attribute { }

    public class CreateAssetMenu : Attribute
    {
        public string menuName;
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, unlike Unity, which adds the required component to the object.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public enum RigidbodyConstraints2D { None, FreezeRotation }

    /// <summary>
    /// Moves its object by velocity every frame; no gravity, no rotation.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public RigidbodyConstraints2D constraints;
        public float drag;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        internal bool Overlaps(BoxCollider2D other, Vector3 otherPosition)
        {
            Vector3 center = transform.position + offset;
            Vector3 otherCenter = otherPosition + other.offset;
            return MathF.Abs(center.x - otherCenter.x) < (size.x + other.size.x) / 2
                && MathF.Abs(center.y - otherCenter.y) < (size.y + other.size.y) / 2;
        }
    }

    /// <summary>
    /// A blank placeholder clip: a name and a length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float? startTime;

        /// <summary>
        /// True from Play until the clip's length has played, for ever when looping.
        /// </summary>
        public bool isPlaying => startTime != null && clip != null && (loop || Time.time < startTime + clip.length);

        public void Play() => startTime = Time.time;
    }

    /// <summary>
    /// A blank placeholder image with a name.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>
    /// Keeps the bools set and counts the triggers fired, for the screen to show.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, int> triggers = new Dictionary<string, int>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => triggers[name] = triggers.GetValueOrDefault(name) + 1;
    }
}
