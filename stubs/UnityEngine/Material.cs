// Stand-in for the Unity engine (UnityEngine.dll): Shader and Material. Nothing is drawn: a material keeps its shader,
// properties (colors, floats, vectors, textures, offsets) and keywords.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly List<string> s_Names = new List<string>();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();

        static Shader() { Engine.ResetHooks += () => { s_Globals.Clear(); s_GlobalKeywords.Clear(); }; }

        internal Shader() { }

        /// <summary>The shader of that name (every name is known here: no shader is compiled).</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            // Any non-empty name yields a shader here, made on first request and reused
            // afterwards, whereas Unity's Shader.Find returns null for a name it does not know.
            if (!s_Shaders.TryGetValue(name, out s) || s == null) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
            return s;
        }

        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; } = -1;
        /// <summary>
        /// Fixed at 2000 for every shader here, whereas Unity reports the queue the shader itself
        /// declares.
        /// </summary>
        public int renderQueue { get { return 2000; } }
        public static int globalMaximumLOD { get; set; } = -1;

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id)) { id = s_Names.Count; s_Ids[name] = id; s_Names.Add(name); }
            return id;
        }

        internal static string NameOf(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : "#" + id; }

        public static void SetGlobalFloat(string name, float value) { s_Globals[name] = value; }
        public static void SetGlobalFloat(int id, float value) { s_Globals[NameOf(id)] = value; }
        public static void SetGlobalInt(string name, int value) { s_Globals[name] = (float)value; }
        public static void SetGlobalColor(string name, Color value) { s_Globals[name] = value; }
        public static void SetGlobalColor(int id, Color value) { s_Globals[NameOf(id)] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_Globals[name] = value; }
        public static void SetGlobalVector(int id, Vector4 value) { s_Globals[NameOf(id)] = value; }
        public static void SetGlobalTexture(string name, Texture value) { s_Globals[name] = value; }
        public static void SetGlobalTexture(int id, Texture value) { s_Globals[NameOf(id)] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_Globals[name] = value; }
        public static float GetGlobalFloat(string name) { object v; return s_Globals.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public static Color GetGlobalColor(string name) { object v; return s_Globals.TryGetValue(name, out v) && v is Color ? (Color)v : Color.clear; }
        public static Vector4 GetGlobalVector(string name) { object v; return s_Globals.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
        public static void EnableKeyword(string keyword) { s_GlobalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_GlobalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return s_GlobalKeywords.Contains(keyword); }
        public static void WarmupAllShaders() { }
    }

    public partial class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        List<string> m_Keywords = new List<string>();
        int m_RenderQueue = -1;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
            name = source.name;
        }

        /// <summary>Old (Unity 4) form taking shader source: only the shader's name is kept.</summary>
        public Material(string contents)
        {
            string n = contents ?? "";
            int q1 = n.IndexOf('"'), q2 = q1 >= 0 ? n.IndexOf('"', q1 + 1) : -1;
            shader = Shader.Find(q2 > q1 + 1 ? n.Substring(q1 + 1, q2 - q1 - 1) : "Custom");
        }

        public Shader shader { get; set; }
        /// <summary>
        /// Always 1 here, whereas Unity returns the number of passes in the material's shader.
        /// </summary>
        public int passCount { get { return 1; } }

        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : shader != null ? shader.renderQueue : 2000; }
            set { m_RenderQueue = value; }
        }

        public string[] shaderKeywords
        {
            get { return m_Keywords.ToArray(); }
            set { m_Keywords = new List<string>(value ?? new string[0]); }
        }

        public void EnableKeyword(string keyword) { if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string name, T dflt) { object v; return m_Props.TryGetValue(name, out v) && v is T ? (T)v : dflt; }

        /// <summary>
        /// Answers from the values set on this material plus _Color and _MainTex, whereas Unity
        /// checks the shader's property list; so a property the shader declares but nothing has set
        /// reads false here, and any name that was set reads true.
        /// </summary>
        public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex"; }
        public bool HasProperty(int nameID) { return HasProperty(Shader.NameOf(nameID)); }

        public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
        public void SetColor(int nameID, Color color) { SetColor(Shader.NameOf(nameID), color); }
        public Color GetColor(string propertyName) { return Get(propertyName, propertyName == "_Color" ? Color.white : Color.clear); }
        public Color GetColor(int nameID) { return GetColor(Shader.NameOf(nameID)); }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOf(nameID), value); }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public float GetFloat(int nameID) { return GetFloat(Shader.NameOf(nameID)); }
        public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetVector(string propertyName, Vector4 vector) { m_Props[propertyName] = vector; }
        public void SetVector(int nameID, Vector4 vector) { SetVector(Shader.NameOf(nameID), vector); }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
        public Vector4 GetVector(int nameID) { return GetVector(Shader.NameOf(nameID)); }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_Props[propertyName] = matrix; }
        public Matrix4x4 GetMatrix(string propertyName) { return Get(propertyName, Matrix4x4.identity); }
        public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
        public void SetTexture(int nameID, Texture texture) { SetTexture(Shader.NameOf(nameID), texture); }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.NameOf(nameID)); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Props[propertyName + "#offset"] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "#offset", Vector2.zero); }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Props[propertyName + "#scale"] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "#scale", Vector2.one); }
        /// <summary>
        /// Activates nothing and always reports true, whereas in Unity it sets up that pass for the
        /// next low-level draw.
        /// </summary>
        public bool SetPass(int pass) { return true; }
        public void SetOverrideTag(string tag, string val) { m_Props["#tag:" + tag] = val; }
        /// <summary>
        /// Reads only tags stored through SetOverrideTag and ignores searchFallbacks, whereas Unity
        /// also reads the tags written in the shader.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks) { return Get("#tag:" + tag, ""); }
        /// <summary>
        /// No blending happens here: a t below 0.5 copies every property from start, and any other
        /// t copies from end, whereas Unity interpolates the colors and floats of the two
        /// materials.
        /// </summary>
        public void Lerp(Material start, Material end, float t) { CopyPropertiesFromMaterial(t < 0.5f ? start : end); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) return;
            m_Props = new Dictionary<string, object>(mat.m_Props);
            m_Keywords = new List<string>(mat.m_Keywords);
            m_RenderQueue = mat.m_RenderQueue;
        }

        internal override Object CloneAsset()
        {
            var m = (Material)base.CloneAsset();
            m.m_Props = new Dictionary<string, object>(m_Props);
            m.m_Keywords = new List<string>(m_Keywords);
            return m;
        }

        /// <summary>The copy a renderer's .material makes of its shared material.</summary>
        internal Material Instance()
        {
            var m = (Material)CloneAsset();
            m.name = name + " (Instance)";
            return m;
        }
    }
}
