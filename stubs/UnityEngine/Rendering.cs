// Stand-in for the engine's rendering components and assets (Renderer, Material, Shader, textures, Camera, Light, Screen,
// QualitySettings, Graphics): they hold their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        private Material[] _materials = { new Material((Shader)null) };
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        // No mesh is drawn here: the bounds are the renderer's point.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material material
        {
            get { return _materials[0]; }
            set { _materials[0] = value; }
        }

        public Material sharedMaterial
        {
            get { return _materials[0]; }
            set { _materials[0] = value; }
        }

        public Material[] materials
        {
            get { return _materials; }
            set { _materials = value; }
        }

        public Material[] sharedMaterials
        {
            get { return _materials; }
            set { _materials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        private Vector3[] _positions = new Vector3[0];

        public int numPositions
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, System.Math.Max(value, 0)); }
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, _positions, System.Math.Min(positions.Length, _positions.Length));
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int subMeshCount;

        // No mesh data is loaded here: every sub-mesh has no indices.
        public int[] GetIndices(int submesh)
        {
            return new int[0];
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        internal static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        internal static string NameOf(int id)
        {
            foreach (KeyValuePair<string, int> pair in _ids)
                if (pair.Value == id)
                    return pair.Key;
            return null;
        }

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id))
                _ids[name] = id = _ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            globalFloats[name] = value;
        }

        public static void SetGlobalFloat(int nameID, float value)
        {
            globalFloats["#" + nameID] = value;
        }

        internal static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

        public static void SetGlobalVector(string name, Vector4 value)
        {
            globalVectors[name] = value;
        }

        internal static readonly Dictionary<string, Texture> globalTextures = new Dictionary<string, Texture>();

        public static void SetGlobalTexture(string name, Texture value)
        {
            globalTextures[name] = value;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Shader shader;

        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            _values = new Dictionary<string, object>(source._values);
        }

        // A property set by ID and read by name (or the other way) is the same property.
        private static string Key(int id)
        {
            return Shader.NameOf(id) ?? "#" + id;
        }

        private T Get<T>(string name)
        {
            return _values.TryGetValue(name, out object v) ? (T)v : default(T);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return _values.TryGetValue("_MainTex_Scale", out object v) ? (Vector2)v : Vector2.one; }
            set { _values["_MainTex_Scale"] = value; }
        }

        public void SetFloat(string name, float value)
        {
            _values[name] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            _values[Key(nameID)] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetInt(string name, int value)
        {
            _values[name] = (float)value;
        }

        public void SetVector(string name, Vector4 value)
        {
            _values[name] = value;
        }

        public void SetVector(int nameID, Vector4 value)
        {
            _values[Key(nameID)] = value;
        }

        public void SetColor(string name, Color value)
        {
            _values[name] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            _values[Key(nameID)] = value;
        }

        public Color GetColor(string name)
        {
            return Get<Color>(name);
        }

        public void SetTexture(string name, Texture value)
        {
            _values[name] = value;
        }

        public void SetTexture(int nameID, Texture value)
        {
            _values[Key(nameID)] = value;
        }

        public Texture GetTexture(string name)
        {
            return Get<Texture>(name);
        }

        public float GetFloat(int nameID)
        {
            return Get<float>(Key(nameID));
        }

        public Color GetColor(int nameID)
        {
            return Get<Color>(Key(nameID));
        }

        public Vector4 GetVector(int nameID)
        {
            return Get<Vector4>(Key(nameID));
        }

        public Texture GetTexture(int nameID)
        {
            return Get<Texture>(Key(nameID));
        }

        public Matrix4x4 GetMatrix(int nameID)
        {
            return _values.TryGetValue(Key(nameID), out object v) ? (Matrix4x4)v : Matrix4x4.identity;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class Texture2D : Texture
    {
        private Color32[] _pixels = new Color32[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color32[width * height];
        }

        private Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public Color32[] GetPixels32()
        {
            return _pixels;
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
        }

        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    public class MovieTexture : Texture
    {
        public bool isPlaying;
        public bool loop;
        public AudioClip audioClip;

        public bool isReadyToPlay
        {
            get { return true; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public float depth;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public Ray ViewportPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            var dir = new Vector3((position.x * 2f - 1f) * tan * aspect, (position.y * 2f - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * dir.normalized);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public LightShadows shadows;
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static bool lockCursor;
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class QualitySettings
    {
        private static int _level = 2;
        public static float shadowDistance = 50f;
        public static int pixelLightCount = 4;
        public static int masterTextureLimit;
        public static int antiAliasing;
        public static AnisotropicFiltering anisotropicFiltering;
        public static readonly string[] names = { "Low", "Medium", "High" };

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            _level = index;
        }
    }

    public enum AnisotropicFiltering
    {
        Disable,
        Enable,
        ForceEnable
    }

    public static class SystemInfo
    {
        public static readonly string operatingSystem = System.Environment.OSVersion.ToString();
        public static readonly string processorType = "CPU";
        public static readonly string graphicsDeviceName = "stand-in";
        public static readonly int systemMemorySize = 4096;
        public static readonly string deviceUniqueIdentifier = System.Environment.MachineName;
    }

    // Editor gizmos are not drawn here; the colour is held.
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling)
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
