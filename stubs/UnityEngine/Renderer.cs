// Stand-in for the Unity engine (UnityEngine.dll): renderers (mesh, skinned mesh, trail, line), Mesh and MeshFilter.
// Nothing is drawn: they keep their materials and settings; .material makes an instance copy as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    namespace Rendering
    {
        /// <summary>
        /// Unlike Unity, these renderers and meshes keep plain data and never skin, upload or split
        /// by submesh.
        /// </summary>
        public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    }

    public partial class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Instanced;
        bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// In Unity this is true when some camera sees the renderer, while here it only checks the
        /// enabled flag and whether the GameObject is active in the hierarchy.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public Vector4 lightmapTilingOffset { get { return lightmapScaleOffset; } set { lightmapScaleOffset = value; } }
        public bool castShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; }
        public Transform probeAnchor { get; set; }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

        /// <summary>World bounds: the mesh's bounds when a MeshFilter holds one, else a point at the position.</summary>
        public virtual Bounds bounds
        {
            get
            {
                var mf = gameObject.GetComponent<MeshFilter>();
                Mesh mesh = mf != null ? mf.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds lb = mesh.bounds;
                var b = new Bounds(transform.TransformPoint(lb.center), Vector3.zero);
                Vector3 mn = lb.min, mx = lb.max;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
                return b;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
        }

        void MakeInstances()
        {
            if (m_Instanced) return;
            for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = m_Materials[i].Instance();
            m_Instanced = true;
        }

        public Material material
        {
            get { MakeInstances(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = true; }
        }

        public Material[] materials
        {
            get { MakeInstances(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { if (dest != null && m_Block != null) dest.CopyFrom(m_Block); }
        MaterialPropertyBlock m_Block;

        internal override void ResetForClone()
        {
            m_Materials = (Material[])m_Materials.Clone();
            m_Instanced = false;
        }
    }

    public sealed partial class MaterialPropertyBlock
    {
        Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public float GetFloat(string name) { object v; return m_Values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public Vector4 GetVector(string name) { object v; return m_Values.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
        public void Clear() { m_Values.Clear(); }
        internal void CopyFrom(MaterialPropertyBlock o) { m_Values = new Dictionary<string, object>(o.m_Values); }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public SkinQuality quality { get; set; }
        public Bounds localBounds { get; set; }
        /// <summary>
        /// This copies the shared mesh as it is, without the current bone pose, while Unity bakes
        /// the skinned, posed vertices.
        /// </summary>
        public void BakeMesh(Mesh mesh) { if (mesh != null && sharedMesh != null) mesh.CopyFrom(sharedMesh); }
    }

    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public sealed partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool autodestruct { get; set; }
        public float minVertexDistance { get; set; } = 0.1f;
        public void Clear() { }
    }

    public sealed partial class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, Math.Max(0, value)); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        internal override void ResetForClone() { base.ResetForClone(); m_Positions = (Vector3[])m_Positions.Clone(); }
    }

    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        Bounds m_Bounds;

        public Mesh() { name = ""; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
        /// <summary>
        /// Unity checks that every index refers to an existing vertex and recalculates the bounds
        /// when triangles are set. This setter does neither; in this stub only the vertices setter
        /// recalculates bounds.
        /// </summary>
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector2[] uv3 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public int subMeshCount { get; set; } = 1;
        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void Clear() { Clear(true); }

        /// <summary>
        /// The keepVertexLayout argument is ignored, and boneWeights and bindposes are not cleared
        /// here.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Triangles = new int[0];
            normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; uv3 = new Vector2[0];
            colors = new Color[0]; colors32 = new Color32[0];
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        public void Optimize() { }
        public void MarkDynamic() { }
        /// <summary>
        /// In Unity, passing true frees the CPU-side copy so the mesh is no longer readable. This
        /// stub keeps all data readable.
        /// </summary>
        public void UploadMeshData(bool markNoLogerReadable) { }
        /// <summary>
        /// The submesh argument is ignored, so every submesh shares the one index array. Unity
        /// keeps separate indices per submesh. The same holds for the setters and GetIndices below,
        /// and SetIndices also ignores the topology.
        /// </summary>
        public int[] GetTriangles(int submesh) { return triangles; }
        public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
        public int[] GetIndices(int submesh) { return triangles; }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetTriangles(List<int> inTriangles, int submesh) { triangles = inTriangles.ToArray(); }
        /// <summary>
        /// Unity maps channel 2 to uv3 and channel 3 to uv4. Here every channel above 1 writes uv3.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else if (channel == 1) uv2 = uvs.ToArray(); else uv3 = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }

        internal void CopyFrom(Mesh o)
        {
            vertices = o.m_Vertices; triangles = o.m_Triangles; normals = o.normals; tangents = o.tangents;
            uv = o.uv; uv2 = o.uv2; uv3 = o.uv3; colors = o.colors; colors32 = o.colors32; m_Bounds = o.m_Bounds;
        }

        internal override Object CloneAsset()
        {
            var m = new Mesh();
            m.CopyFrom(this);
            return m;
        }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public partial struct BoneWeight
    {
        public float weight0, weight1, weight2, weight3;
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public sealed partial class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Instanced;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) { m_Mesh = new Mesh(); m_Instanced = true; }
                else if (!m_Instanced) { var copy = (Mesh)m_Mesh.CloneAsset(); copy.name = m_Mesh.name + " Instance"; m_Mesh = copy; m_Instanced = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }

        internal override void ResetForClone() { m_Instanced = false; }
    }
}
