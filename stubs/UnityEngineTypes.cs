// Stand-in for the Unity engine's values, services and components (UnityEngine) that the game's
// scripts call: vectors, settings, input, time, the camera, images, animator and sound. It keeps
// what is set and draws nothing; Render fills the target texture with the background colour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Saved settings, kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static bool quitRequested;
        public static string openedUrl;
        /// <summary>
        /// Stays NotReachable unless the host sets it, while Unity reports the device's actual
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;

        /// <summary>
        /// The scene ends at the end of the frame, and then the level of that name is the one loaded.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.levelToLoad = name;
        }

        public static void Quit()
        {
            // Only the flag is set and the run goes on; in a built player Unity's Quit closes it.
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // The URL is only recorded; Unity opens it in the browser or the app that handles it.
            openedUrl = url;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// The key counts as pressed down during the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The stand-in's fixed screen, in pixels.
        /// </summary>
        public const float screenWidth = 1000f;
        public const float screenHeight = 600f;

        /// <summary>
        /// Fixed at 1000 / 600, about 1.67, and not changed by rect; Unity's aspect follows the
        /// camera's pixel rect, so FullScreen's strip with bannerHeight 0.1 would make it 1000 /
        /// 540, about 1.85.
        /// </summary>
        public float aspect = screenWidth / screenHeight;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);
        public RenderTexture targetTexture;

        /// <summary>
        /// The enabled camera on the object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        /// <summary>
        /// Screen pixels to world units around an orthographic camera; z is the camera's.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            // rect and rotation are not used, unlike Unity, which maps through the camera's
            // viewport; here (500, 300) gives the camera's own x and y.
            float x = (position.x / screenWidth - 0.5f) * 2f * orthographicSize * aspect;
            float y = (position.y / screenHeight - 0.5f) * 2f * orthographicSize;
            return new Vector3(centre.x + x, centre.y + y, centre.z);
        }

        public void Render()
        {
            if (targetTexture != null)
            {
                Array.Fill(targetTexture.pixels, backgroundColor);
            }
        }
    }

    public class RenderTexture
    {
        public static RenderTexture active;
        public readonly int width;
        public readonly int height;
        internal readonly Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Object
    {
        public readonly int width;
        public readonly int height;
        private readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Copies the source rectangle of RenderTexture.active into this texture at (destX, destY);
        /// rows count from the bottom.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // With no active RenderTexture this throws; Unity then reads from the screen.
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
                }
            }
        }

        /// <summary>
        /// Empty: pixels written by ReadPixels are already what EncodeToPNG reads, where Unity
        /// needs Apply to upload them to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[(height - 1 - i / width) * width + i % width];
                int at = i * 4;
                data[at] = (byte)(c.r * 255f);
                data[at + 1] = (byte)(c.g * 255f);
                data[at + 2] = (byte)(c.b * 255f);
                data[at + 3] = (byte)(c.a * 255f);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Collider2D : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return integers.TryGetValue(name, out value) ? value : 0;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // No sound plays, and isPlaying stays true until Stop; Unity's turns false when the
            // clip ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
