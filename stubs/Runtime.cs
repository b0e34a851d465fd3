// Stand-in for the game engine's services (UnityEngine): time, input, screen, application, saved
// settings, logging, camera, pictures, sound, attributes, scene loading and Android's Java bridge.
// What the engine would show, play or send is printed as one plain line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { None, Escape, Space, Return }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Writable fields with a fixed size here; in Unity these are read-only properties holding
        /// the real screen's pixel size.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        /// <summary>False: the stand-in is a player, as users run the game.</summary>
        public static bool isEditor => false;
        /// <summary>The package name a build would have.</summary>
        public static string identifier => "com.example.knifegame";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        static string data = Path.Combine(Path.GetTempPath(), "game-data");
        /// <summary>
        /// Settable and placed under the temp folder, which each read creates; in Unity the
        /// platform picks this path and it cannot be set.
        /// </summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(data).FullName;
            set => data = value;
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> data = new Dictionary<string, string>();
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => data[key] = value;
        public static void DeleteAll() => data.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    /// <summary>Editor drawing: there is no editor, so it draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
        /// <summary>World space is screen pixels.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Ignores the camera and always returns true; Unity projects through the camera and
        /// returns false when the screen ray misses the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public enum TextureFormat { RGBA32, RGB24 }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        bool readable = true;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// Format and mip chain are ignored: pixels stay full-float Colors, so an RGB24 texture
        /// keeps its alpha and nothing is rounded to 8 bits, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        int At(int x, int y) => Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1);

        public Color GetPixel(int x, int y) =>
            readable ? pixels[At(x, y)] : throw new UnityException($"Texture '{name}' is not readable.");

        /// <summary>
        /// Writes even when the texture is unreadable, where Unity throws a UnityException.
        /// </summary>
        public void SetPixel(int x, int y, Color color) => pixels[At(x, y)] = color;

        /// <summary>Nothing is rendered, so the screen reads as blank black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < source.height; y++)
                for (int x = 0; x < source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>
        /// Only the readability flag changes; Unity also builds mipmaps and uploads the pixels to
        /// the graphics card.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) => readable &= !makeNoLongerReadable;

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Clamp(v * 255 + 0.5f, 0, 255));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = type.Select(ch => (byte)ch).Concat(data).ToArray();
            uint crc = ~0u;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            s.Write(BigEndian(data.Length));
            s.Write(body);
            s.Write(BigEndian((int)~crc));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0,
            SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default) =>
            new Sprite { texture = texture, rect = rect, border = border, name = texture.name };
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing aloud: Play prints the clip's name and volume; a clip that is not looped stops after its length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float from, at;

        public bool isPlaying => playing && !paused && (loop || clip is null || Time.realtimeSinceStartup - from < clip.length);

        public void Play()
        {
            Console.WriteLine($"[sound] {clip?.name} volume {volume}{(loop ? " looped" : "")}");
            playing = true;
            paused = false;
            from = Time.realtimeSinceStartup;
        }

        public void Stop() => playing = paused = false;

        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            at = Time.realtimeSinceStartup - from;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            from = Time.realtimeSinceStartup - at;
        }
    }

    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TextAreaAttribute : Attribute { }
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    /// <summary>Android's Java bridge: each call is printed with its arguments; java.io.File's exists answers from this machine.</summary>
    public class AndroidJavaObject
    {
        readonly string cls;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args) : this(className, args, true) { }

        internal AndroidJavaObject(string className, object[] args, bool print)
        {
            cls = className;
            this.args = args;
            if (print) Console.WriteLine("[android] new " + this);
        }

        public override string ToString() => args.Length == 0 ? cls : $"{cls}({string.Join(", ", args.Select(Show))})";
        static string Show(object a) => a is string s ? $"\"{s}\"" : a?.ToString() ?? "null";

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        /// <summary>
        /// Besides java.io.File's exists and AndroidJavaObject results, the answer is the type's
        /// default (null, 0, false), where Unity returns the Java method's result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            var call = new AndroidJavaObject($"{this}.{methodName}", args, false);
            Console.WriteLine("[android] " + call);
            if (typeof(T) == typeof(bool) && cls == "java.io.File" && methodName == "exists")
                return (T)(object)File.Exists((string)this.args[0]);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)call : default;
        }

        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);

        /// <summary>
        /// Answers the field's qualified name as a string, or a bridge object named after it,
        /// instead of reading the Java field as Unity does.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            var name = $"{cls}.{fieldName}";
            return typeof(T) == typeof(string) ? (T)(object)name
                : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name, new object[0], false) : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, new object[0], false) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.pending = sceneBuildIndex;
    }
}
