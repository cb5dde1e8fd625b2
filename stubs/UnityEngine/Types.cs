// Stand-in for the Unity engine (UnityEngine): its math, time, input, camera, physics 2D, rendering
// and sound types, with only the members that are called. Nothing is drawn; a sound that starts is
// written out as "sound: NAME" in place of the speaker.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public Vector2 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : default;

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float sqrMagnitude => x * x + y * y + z * z;

        public Vector3 normalized => sqrMagnitude > 1e-10f ? this * (1f / MathF.Sqrt(sqrMagnitude)) : default;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity, Deg2Rad = MathF.PI / 180f, Rad2Deg = 180f / MathF.PI;

        public static float Pow(float f, float p) => MathF.Pow(f, p);

        public static float Sin(float f) => MathF.Sin(f);

        public static float Cos(float f) => MathF.Cos(f);

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>max excluded.</summary>
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

        /// <summary>max included.</summary>
        public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime { get; internal set; }

        /// <summary>Real time: it runs on at timeScale 0.</summary>
        public static float realtimeSinceStartup => (float)Engine.realtime;
    }

    public enum KeyCode
    {
        Escape, C, V, X, Z
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class LayerMask
    {
        /// <summary>
        /// Layer numbers are fixed here, while Unity reads them from the project's layer settings;
        /// -1 for an unknown name is as in Unity.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : layerName == "Antibodied" ? 8 : layerName == "Targeted" ? 9 : -1;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, which the tests capture, where Unity writes to its own
        /// console and log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class SerializeField : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, while Unity's attribute keeps them in its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is not null);

        /// <summary>Orthographic, on a screen of Engine.ScreenWidth by Engine.ScreenHeight pixels, origin bottom left.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float unit = 2f * orthographicSize / Engine.ScreenHeight;
            return transform.position + new Vector3((point.x - Engine.ScreenWidth / 2f) * unit, (point.y - Engine.ScreenHeight / 2f) * unit, point.z);
        }
    }

    public enum RigidbodyConstraints2D
    {
        None = 0, FreezeRotation = 4
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public float mass = 1f;

        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float Radius => radius * Math.Abs(transform.localScale.x);
    }

    public class PointEffector2D : Behaviour
    {
        public float forceMagnitude;

        public int colliderMask;
    }

    public class Collision2D
    {
        internal Collision2D(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
    }

    public class Material : Object
    {
        private Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) => vectors[name] = value;

        public Vector4 GetVector(string name) => vectors.GetValueOrDefault(name);

        internal Material Copy() => new Material { vectors = new Dictionary<string, Vector4>(vectors) };
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        /// <summary>Each renderer's own, as the scripts set it without making one.</summary>
        public Material material = new Material();

        internal override Component CopyFor(GameObject owner)
        {
            Renderer copy = (Renderer)base.CopyFor(owner);
            copy.material = material.Copy();
            return copy;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public Color color = new Color(1f, 1f, 1f);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool playOnAwake = true;

        /// <summary>
        /// Stays true after Play until Stop is called, whereas Unity clears it once a clip that
        /// does not loop has finished.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip is not null;
            PlayOneShot(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip sound)
        {
            if (sound is not null)
            {
                Console.WriteLine("sound: " + sound.name);
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.Asset(path);
    }
}
