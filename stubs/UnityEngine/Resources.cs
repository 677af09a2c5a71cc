// Stand-in for the Unity engine (UnityEngine.dll): Resources, loading from the folder dataPath/Resources. The file whose
// name without extension matches the path gives a TextAsset for data files, a Texture2D for images, an AudioClip for
// sounds, a GameObject for a .prefab (plain text: Prefab.Read), a ScriptableObject for a .asset (plain text: its class on
// the first line, then its serialized fields as JSON: public and [SerializeField] ones, as Unity serializes them); no file
// gives null (as does a type that does not fit).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed partial class Resources
    {
        /// <summary>
        /// Loaded assets are cached by their file path until an engine reset or UnloadAsset, so
        /// repeated loads of one path give the same object. The requested type only filters that
        /// object afterwards.
        /// </summary>
        static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif" };
        static readonly string[] s_AudioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static Resources() { Engine.ResetHooks += () => s_Cache.Clear(); }

        internal static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            string file = FindFile(path);
            if (file == null) return null;
            Object o;
            if (!s_Cache.TryGetValue(file, out o) || o == null)
            {
                o = LoadFile(file);
                if (o == null) return null;
                s_Cache[file] = o;
            }
            // Unity picks, among same-named assets, the one of the requested type. This stub finds
            // a single file by name first, then gives null if that object is not of the type.
            return systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        /// <summary>The file under Resources whose path without extension matches (letter case ignored, as Unity).</summary>
        static string FindFile(string path)
        {
            string dir = Root;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Entry(Directory.Exists(dir) ? Directory.GetDirectories(dir) : null, parts[i], false);
                if (dir == null) return null;
            }
            return Directory.Exists(dir) ? Entry(Directory.GetFiles(dir), parts[parts.Length - 1], true) : null;
        }

        static string Entry(string[] entries, string name, bool file)
        {
            if (entries == null) return null;
            string loose = null;
            foreach (var e in entries)
            {
                if (file && e.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string n = file ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
                if (n == name) return e;
                if (loose == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) loose = e;
            }
            return loose;
        }

        /// <summary>The asset a file stands for, by its extension.</summary>
        internal static Object LoadFile(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            byte[] bytes = File.ReadAllBytes(file);
            Object o;
            if (Array.IndexOf(s_ImageExt, ext) >= 0)
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(bytes)) tex.SetPlaceholderSize(bytes);
                o = tex;
            }
            else if (Array.IndexOf(s_AudioExt, ext) >= 0) o = AudioClip.FromFile(bytes, ext);
            else if (ext == ".prefab")
                o = Prefab.Read(name, System.Text.Encoding.UTF8.GetString(bytes), Path.GetFullPath(Path.GetDirectoryName(file)) != Path.GetFullPath(Path.Combine(Root, "Scenes")));
            else if (ext == ".asset") o = ReadAsset(System.Text.Encoding.UTF8.GetString(bytes));
            else o = new TextAsset(bytes);
            if (o == null) return null;
            o.name = name;
            return o;
        }

        static readonly System.Text.Json.JsonSerializerOptions s_AssetJson = new System.Text.Json.JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver { Modifiers = { UnitySerialized } },
        };

        /// <summary>Unity's serialization: besides the public fields, the non-public ones marked [SerializeField] (not
        /// readonly or [NonSerialized]); a class with no parameterless constructor is made without calling one.</summary>
        static void UnitySerialized(System.Text.Json.Serialization.Metadata.JsonTypeInfo info)
        {
            if (info.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object) return;
            Type made = info.Type;
            if (info.CreateObject == null && !made.IsAbstract && !made.IsValueType)
                info.CreateObject = made.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? () => Activator.CreateInstance(made, true)
                    : () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(made);
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !f.IsDefined(typeof(SerializeField), true)) continue;
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    var field = f;
                    p.Get = o => field.GetValue(o);
                    p.Set = (o, v) => field.SetValue(o, v);
                    info.Properties.Add(p);
                }
            }
        }

        /// <summary>A .asset's ScriptableObject: the class named on the first line, its fields from the JSON below it.</summary>
        static Object ReadAsset(string text)
        {
            int nl = text.IndexOf('\n');
            Type t = Engine.FindTypeByName((nl < 0 ? text : text.Substring(0, nl)).Trim().TrimStart('\uFEFF'), typeof(ScriptableObject));
            if (t == null) return null;
            return nl < 0 ? ScriptableObject.CreateInstance(t) : (Object)System.Text.Json.JsonSerializer.Deserialize(text.Substring(nl + 1), t, s_AssetJson);
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var o in LoadAll(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var list = new List<Object>();
            string dir = Path.Combine(Root, (path ?? "").Replace('\\', '/').Trim('/'));
            if (Directory.Exists(dir))
            {
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    Object o = Load(rel, systemTypeInstance);
                    if (o != null) list.Add(o);
                }
            }
            else
            {
                Object o = Load(path, systemTypeInstance);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Unlike Unity, the object is not destroyed or emptied. It is only dropped from the
            // cache, so the next Load reads the file again into a new object.
            if (assetToUnload == null) return;
            foreach (var kv in new List<KeyValuePair<string, Object>>(s_Cache))
                if (ReferenceEquals(kv.Value, assetToUnload)) s_Cache.Remove(kv.Key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // In this stub no memory is freed, unlike Unity, and the operation is already complete
            // when returned.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs synchronously, so the request is done before it is returned, while
            // Unity loads across frames.
            var r = new ResourceRequest();
            r.m_Asset = Load(path, type);
            r.Complete();
            return r;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfTypeAll(type); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Object.FindObjectsOfTypeAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    public partial class TextAsset : Object
    {
        byte[] m_Bytes;
        string m_Text;

        public TextAsset() { m_Bytes = new byte[0]; }
        public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = System.Text.Encoding.UTF8.GetBytes(m_Text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        public byte[] bytes { get { return m_Bytes; } }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                    m_Text = System.Text.Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
                }
                return m_Text;
            }
        }

        public override string ToString() { return text; }
    }
}
