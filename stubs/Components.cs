// Stand-in for the Unity engine (not Unity itself): the components, assets and static services that
// the scripts use. They only hold values; the host sets time, input, screen and platform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxEditor, IPhonePlayer, Android }
    public enum KeyCode { None, Escape }
    public enum CollisionDetectionMode { Discrete }
    public enum RigidbodyInterpolation { None }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static string persistentDataPath = ".";
        public static int targetFrameRate;
        /// <summary>
        /// This stub only logs the link, unlike Unity's OpenURL, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 in this stub, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width = 720, height = 1280;
    }

    public static class Input
    {
        static bool held, wasHeld;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        /// <summary>The host: where the pointer is this frame and whether button 0 is held.</summary>
        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            held = down;
        }
        /// <summary>The host: a key goes down for this frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); }
        internal static void EndFrame()
        {
            wasHeld = held;
            keys.Clear();
        }

        /// <summary>
        /// Only button 0 is tracked here, so any other button gives false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public static class QualitySettings { public static int vSyncCount; }
    public static class RenderSettings { public static Color fogColor; }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Engine.resources.TryGetValue(path, out Object asset) ? asset as T : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Mesh : Object { }
    public class AudioClip : Object { }
    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// This stub ignores rect and pivot and keeps only the texture, unlike Unity, which cuts
        /// the sprite from that rect around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public class Renderer : Component { public Material material; }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh; }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
        public Gradient colorGradient;
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }
    public class Gradient
    {
        public GradientColorKey[] colorKeys;
        public GradientAlphaKey[] alphaKeys;
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.ActiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c); }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute, isPlaying;
        /// <summary>The clips PlayOneShot was given, for a reader; nothing sounds.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }
}
