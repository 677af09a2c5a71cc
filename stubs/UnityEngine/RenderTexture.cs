// Stand-in for the Unity engine (UnityEngine.dll): RenderTexture, Graphics, GL, RenderSettings, QualitySettings.
// Nothing is drawn; they keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, nothing here touches a GPU and several calls only keep or hand back their
    /// inputs. GetTemporary always allocates, the readWrite argument is dropped, and
    /// GetGPUProjectionMatrix returns the matrix it is given.
    /// </summary>
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, RFloat = 14, RHalf = 15, R8 = 16 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public partial class RenderTexture : Texture
    {
        static RenderTexture s_Active;
        bool m_Created;

        static RenderTexture() { Engine.ResetHooks += () => s_Active = null; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width; m_Height = height; this.depth = depth; this.format = format;
        }
        /// <summary>
        /// The readWrite argument is ignored in this stub, while in Unity it selects linear or sRGB
        /// conversion.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool generateMips { get; set; }
        public bool isPowerOfTwo { get; set; }
        public bool enableRandomWrite { get; set; }

        public static RenderTexture active { get { return s_Active; } set { s_Active = value; } }

        public bool Create() { m_Created = true; return true; }
        public bool IsCreated() { return m_Created; }
        public void Release() { m_Created = false; }
        public void DiscardContents() { }
        public void MarkRestoreExpected() { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
        /// <summary>
        /// Unity reuses pooled textures with matching settings here, while this stub always returns
        /// a new RenderTexture. ReleaseTemporary only clears its created flag instead of returning
        /// it to a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
        public static bool SupportsStencil(RenderTexture rt) { return true; }
    }

    public sealed partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
    }

    public sealed partial class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;

        public static bool invertCulling { get; set; }
        public static bool wireframe { get; set; }
        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void TexCoord(Vector3 v) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void MultMatrix(Matrix4x4 mat) { }
        public static void Viewport(Rect pixelRect) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void Flush() { }
        public static void IssuePluginEvent(int eventID) { }
        /// <summary>
        /// The matrix comes back unchanged in this stub, while Unity adjusts it to the graphics
        /// API's clip-space and depth conventions.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }

    public sealed partial class RenderSettings : Object
    {
        static RenderSettings()
        {
            Engine.ResetHooks += () =>
            {
                fog = false; fogMode = FogMode.ExponentialSquared; fogColor = Color.gray; fogDensity = 0.01f;
                fogStartDistance = 0f; fogEndDistance = 300f; ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = null;
            };
        }

        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color ambientSkyColor { get { return ambientLight; } set { ambientLight = value; } }
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
    }

    public enum ShadowProjection { CloseFit = 0, StableFit = 1 }
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public sealed partial class QualitySettings : Object
    {
        static int s_Level = 2;

        static QualitySettings() { Engine.ResetHooks += () => { s_Level = 2; antiAliasing = 0; }; }

        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { s_Level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
        public static void IncreaseLevel() { s_Level = System.Math.Min(5, s_Level + 1); }
        public static void DecreaseLevel() { s_Level = System.Math.Max(0, s_Level - 1); }
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static int pixelLightCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static float shadowDistance { get; set; } = 40f;
        public static int shadowCascades { get; set; } = 1;
        public static ShadowProjection shadowProjection { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
        public static bool softVegetation { get; set; }
        public static int maxQueuedFrames { get; set; } = 2;
        /// <summary>
        /// This is always Gamma in this stub, while Unity reports the color space chosen in the
        /// project's player settings.
        /// </summary>
        public static ColorSpace activeColorSpace { get { return ColorSpace.Gamma; } }
    }
}
