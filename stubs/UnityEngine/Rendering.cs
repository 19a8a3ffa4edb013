// Stands in for the Unity engine's renderer: it only stores and records (Unity is on no registry and cannot run here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1
    }

    public enum DefaultReflectionMode
    {
        Skybox,
        Custom
    }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    [Flags]
    public enum DepthTextureMode
    {
        Depth = 1
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public enum FogMode
    {
        ExponentialSquared = 3
    }

    public enum RenderTextureFormat
    {
        Default = 7,
        RFloat = 14
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        Forward = 1
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private static readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private static readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
        private static readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private static readonly HashSet<string> keywords = new HashSet<string>();

        internal Shader()
        {
        }

        public static void SetGlobalFloat(string name, float value) => floats[name] = value;
        public static float GetGlobalFloat(string name) => floats.GetValueOrDefault(name);
        public static void SetGlobalVector(string name, Vector4 value) => vectors[name] = value;
        public static Vector4 GetGlobalVector(string name) => vectors.GetValueOrDefault(name);
        public static void SetGlobalColor(string name, Color value) => vectors[name] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => matrices[name] = value;
        public static Matrix4x4 GetGlobalMatrix(string name) => matrices.GetValueOrDefault(name);
        public static void SetGlobalTexture(string name, Texture value) => textures[name] = value;
        public static Texture GetGlobalTexture(string name) => textures.GetValueOrDefault(name);
        public static void EnableKeyword(string keyword) => keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        internal static void Reset()
        {
            floats.Clear();
            vectors.Clear();
            matrices.Clear();
            textures.Clear();
            keywords.Clear();
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            this.name = source.name;
            this.floats = new Dictionary<string, float>(source.floats);
            this.vectors = new Dictionary<string, Vector4>(source.vectors);
            this.textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetFloat(string name, float value) => this.floats[name] = value;
        public float GetFloat(string name) => this.floats.GetValueOrDefault(name);
        public void SetVector(string name, Vector4 value) => this.vectors[name] = value;
        public Vector4 GetVector(string name) => this.vectors.GetValueOrDefault(name);
        public void SetColor(string name, Color value) => this.vectors[name] = value;
        public Color GetColor(string name) => this.vectors.GetValueOrDefault(name);
        public void SetTexture(string name, Texture value) => this.textures[name] = value;
        public Texture GetTexture(string name) => this.textures.GetValueOrDefault(name);

        internal override Object Clone() => new Material(this);
    }

    public class MaterialPropertyBlock
    {
    }

    public class Texture : Object
    {
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; }
    }

    // Nothing reads a texture's size or pixels here, so it keeps none, and there is no GPU to upload them to.
    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
        }

        public void SetPixels(Color[] colors)
        {
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        internal bool created;

        // Nothing reads its size or format here, so it keeps none.
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
        }

        public bool isPowerOfTwo { get; set; }

        public bool autoGenerateMips { get; set; } = true;

        public bool useMipMap { get; set; }

        // As in Unity, the texture is created when first rendered into.
        public bool IsCreated() => this.created && !this.destroyed;
    }

    public class Cubemap : Texture
    {
        internal Cubemap()
        {
        }
    }

    // Only the vertices are read back here, so only they are kept.
    public class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private Vector3[] norms = new Vector3[0];

        public Bounds bounds { get; set; }

        public Vector3[] vertices => (Vector3[])this.verts.Clone();
        public Vector3[] normals => (Vector3[])this.norms.Clone();
        public int vertexCount => this.verts.Length;

        public void Clear()
        {
            this.verts = new Vector3[0];
            this.norms = new Vector3[0];
        }

        /// <summary>
        /// Bounds stay as they were here, unlike Unity, whose SetVertices recalculates them by
        /// default.
        /// </summary>
        public void SetVertices(List<Vector3> inVertices) => this.verts = inVertices.ToArray();

        public void SetNormals(List<Vector3> inNormals) => this.norms = inNormals.ToArray();

        // The stand-in draws nothing, so a mesh keeps no tangents, uvs or triangles.
        public void SetTangents(List<Vector4> inTangents)
        {
        }

        public void SetUVs(int channel, List<Vector2> uvs)
        {
        }

        public void SetTriangles(List<int> triangles, int submesh)
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        private Material shared;
        private bool owned;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => this.shared;
            set
            {
                this.shared = value;
                this.owned = false;
            }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material the first time.
        public Material material
        {
            get
            {
                if (!this.owned && this.shared != null)
                {
                    this.shared = new Material(this.shared) { name = this.shared.name + " (Instance)" };
                    this.owned = true;
                }
                return this.shared;
            }
            set
            {
                this.shared = value;
                this.owned = true;
            }
        }

        // Copies share the original's material, as Unity's instances share their prefab's.
        internal override void CopyFrom(Component source)
        {
            this.enabled = ((Renderer)source).enabled;
            this.shared = ((Renderer)source).shared;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;

        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        private Matrix4x4? worldToCamera, projection;

        public static Camera main => GameObject.live.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);

        // The stand-in's own count of Render calls.
        public int RenderCount { get; private set; }

        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        /// <summary>
        /// A fixed 16:9 until set, unlike Unity, which derives the aspect from the size of the
        /// screen or the target texture.
        /// </summary>
        public float aspect { get; set; } = 16f / 9f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }

        // Nothing reads the replacement back, and the stand-in renders nothing with it.
        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }

        /// <summary>
        /// Only counts the call and marks the target texture as created, unlike Unity, which draws
        /// the scene into the target, or onto the screen when there is none.
        /// </summary>
        public void Render()
        {
            this.RenderCount++;
            if (this.targetTexture != null)
            {
                this.targetTexture.created = true;
            }
        }

        // Camera space looks down -z, as in Unity (OpenGL convention), until a matrix is set.
        public Matrix4x4 worldToCameraMatrix
        {
            get => this.worldToCamera ?? Matrix4x4.TRS(this.transform.position, this.transform.rotation, new Vector3(1, 1, -1)).inverse;
            set => this.worldToCamera = value;
        }

        public Matrix4x4 projectionMatrix
        {
            get => this.projection ?? (this.orthographic
                ? Matrix4x4.Ortho(-this.orthographicSize * this.aspect, this.orthographicSize * this.aspect, -this.orthographicSize, this.orthographicSize, this.nearClipPlane, this.farClipPlane)
                : Matrix4x4.Perspective(this.fieldOfView, this.aspect, this.nearClipPlane, this.farClipPlane));
            set => this.projection = value;
        }

        // The oblique near-plane technique: the near plane of the current projection becomes clipPlane (camera space).
        public Matrix4x4 CalculateObliqueMatrix(Vector4 clipPlane)
        {
            Matrix4x4 m = this.projectionMatrix;
            Vector4 q = m.inverse * new Vector4(Math.Sign(clipPlane.x), Math.Sign(clipPlane.y), 1, 1);
            Vector4 c = clipPlane * (2 / Vector4.Dot(clipPlane, q));
            m.m20 = c.x - m.m30;
            m.m21 = c.y - m.m31;
            m.m22 = c.z - m.m32;
            m.m23 = c.w - m.m33;
            return m;
        }
    }

    public static class Graphics
    {
        // The stand-in's own record of this frame's draws, cleared by StandInHost.Frame and Reset.
        public class DrawCall
        {
            public Mesh Mesh;
            public Matrix4x4 Matrix;
            public Material Material;
            public int Layer;
            public Camera Camera;
        }

        public static readonly List<DrawCall> Draws = new List<DrawCall>();

        /// <summary>
        /// The submesh index, property block, and shadow and light probe flags are dropped here,
        /// unlike Unity, which draws with them; the call is only recorded, not drawn.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera = null, int submeshIndex = 0, MaterialPropertyBlock properties = null, bool castShadows = true, bool receiveShadows = true, bool useLightProbes = true)
            => DrawMesh(mesh, Matrix4x4.TRS(position, rotation, Vector3.one), material, layer, camera);

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null)
            => Draws.Add(new DrawCall { Mesh = mesh, Matrix = matrix, Material = material, Layer = layer, Camera = camera });
    }

    public static class GL
    {
        public static bool invertCulling { get; set; }

        // The stand-in has no GPU, so the GPU's matrix is the OpenGL-convention one given.
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    public static class RenderSettings
    {
        static RenderSettings() => Reset();

        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static DefaultReflectionMode defaultReflectionMode { get; set; }
        public static Cubemap customReflection { get; set; }
        public static float reflectionIntensity { get; set; }

        // As in Unity, the flat ambient colour is the sky colour.
        public static Color ambientLight
        {
            get => ambientSkyColor;
            set => ambientSkyColor = value;
        }

        // Unity's defaults for a new scene.
        internal static void Reset()
        {
            fog = false;
            fogMode = FogMode.ExponentialSquared;
            fogColor = Color.grey;
            fogDensity = 0.01f;
            ambientMode = AmbientMode.Skybox;
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f);
            defaultReflectionMode = DefaultReflectionMode.Skybox;
            customReflection = null;
            reflectionIntensity = 1;
        }
    }
}
