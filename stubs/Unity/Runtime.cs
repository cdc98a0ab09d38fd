// Stand-in for the Unity engine (UnityEngine): time, input, logging, application, system information,
// JSON, and the graphics objects, which hold what the scripts set and read (there is no renderer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => Engine.Now;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
    }

    /// <summary>Keys and mouse as the player sets them: down for one frame, or held until a time.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, float> held = new Dictionary<KeyCode, float>();
        static bool mouseDown;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key) || (held.TryGetValue(key, out float until) && Time.time <= until);
        /// <summary>
        /// Only the left button (0) can be down here, and only after Click; Unity also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        /// <summary>The key goes down for the next frame; with seconds, it stays held that long.</summary>
        public static void Press(KeyCode key, float seconds = 0)
        {
            down.Add(key);
            if (seconds > 0) held[key] = Engine.Now + seconds;
        }

        public static void Click(Vector3 position)
        {
            mousePosition = position;
            mouseDown = true;
        }

        internal static void EndFrame() { down.Clear(); mouseDown = false; }
        internal static void Clear() { EndFrame(); held.Clear(); }
    }

    public static class Debug
    {
        static readonly object gate = new object();
        static void Write(string line) { lock (gate) Console.Out.WriteLine(line); }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception exception) => Write("Exception: " + exception);
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static string dataPath { get; internal set; }
        public static void Quit() => Engine.Quit();
        /// <summary>
        /// The exit code is dropped here, while Unity hands it to the process as its exit code.
        /// </summary>
        public static void Quit(int exitCode) => Engine.Quit();
    }

    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

    /// <summary>Real readings where .NET has them, otherwise "unknown" or 0.</summary>
    public static class SystemInfo
    {
        public static string deviceModel => "unknown";
        public static string graphicsDeviceName => "unknown";
        public static string graphicsDeviceVendor => "unknown";
        public static int graphicsMemorySize => 0;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        /// <summary>
        /// Gives the process architecture name, where Unity gives the processor's name.
        /// </summary>
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
        public static float batteryLevel => -1f;
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and public properties but skips
        /// private [SerializeField] fields, while Unity's JsonUtility writes public and
        /// [SerializeField] fields and no properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        /// <summary>
        /// The size is fixed at 1920 by 1080 here; Unity uses the camera's real target size.
        /// </summary>
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>A pinhole projection from the camera's transform.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tanV = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            Vector3 local = new Vector3((2f * pos.x / pixelWidth - 1f) * tanV * aspect, (2f * pos.y / pixelHeight - 1f) * tanV, 1f);
            // The ray starts at the camera's position, where Unity starts it on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Material : Object
    {
        public Material() { }
        /// <summary>
        /// Copies only the name, while Unity's copy constructor also takes the source's shader and
        /// properties.
        /// </summary>
        public Material(Material source) { name = source.name; }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[1];
        [NonSerialized] MaterialPropertyBlock block;
        public bool enabled = true;

        /// <summary>
        /// Reading gives the shared material, while Unity's getter hands out a per-renderer copy of
        /// it.
        /// </summary>
        public Material material { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        /// <summary>A copy of the renderer's materials; assigning replaces them.</summary>
        public Material[] materials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = properties;

        /// <summary>The mesh's bounds placed by the transform; a unit cube without a mesh.</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = GetComponent<MeshFilter>()?.mesh;
                Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                // Rotation is ignored, so the box stays axis-aligned in local terms, whereas
                // Unity's world bounds enclose the mesh box after rotation.
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(transform.lossyScale, local.size));
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector4[] tangents = new Vector4[0];
        public Vector3[] normals = new Vector3[0];
        public Bounds bounds;

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) / 2f, max - min);
        }

        /// <summary>Each vertex normal is the normalized sum of the normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                Vector3 n = Vector3.Cross(b - a, c - a);
                sums[triangles[i]] += n; sums[triangles[i + 1]] += n; sums[triangles[i + 2]] += n;
            }
            normals = sums.Select(s => s.normalized).ToArray();
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Reads the size of PNG or JPEG data; other data leaves the texture as it was and returns false.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) return false;
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object { }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Collider : Component { }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }

    /// <summary>A square heightmap of normalized heights over a terrain of the given size.</summary>
    public sealed class TerrainData : Object
    {
        float[,] heights;
        public Vector3 size = new Vector3(1000, 600, 1000);
        public int heightmapResolution { get => heights.GetLength(0); set => heights = new float[value, value]; }

        public TerrainData() { heightmapResolution = 33; }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var result = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) result[y, x] = heights[yBase + y, xBase + x];
            return result;
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++) heights[yBase + y, xBase + x] = values[y, x];
        }

        /// <summary>Bilinear height in world units at normalized coordinates (0..1).</summary>
        public float GetInterpolatedHeight(float x, float y)
        {
            int last = heightmapResolution - 1;
            float fx = Mathf.Clamp01(x) * last, fy = Mathf.Clamp01(y) * last;
            int x0 = (int)fx, y0 = (int)fy, x1 = Math.Min(x0 + 1, last), y1 = Math.Min(y0 + 1, last);
            float tx = fx - x0, ty = fy - y0;
            float top = Mathf.Lerp(heights[y0, x0], heights[y0, x1], tx), bottom = Mathf.Lerp(heights[y1, x0], heights[y1, x1], tx);
            return Mathf.Lerp(top, bottom, ty) * size.y;
        }
    }

    public class WWWForm
    {
        internal readonly List<(string field, byte[] data, string fileName, string mimeType)> parts = new List<(string, byte[], string, string)>();
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => parts.Add((fieldName, contents, fileName, mimeType));
    }
}
