// Stand-in for the Unity engine (UnityEngine.dll): AssetBundle. Unity's bundle format is not read: a bundle keeps its
// bytes (its main asset is a TextAsset over them) and the name→asset table of what is put in it (AddAsset).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        readonly byte[] m_Bytes;
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        TextAsset m_Main;

        internal AssetBundle(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        /// <summary>Stand-in only: puts an asset in the bundle under that name.</summary>
        public void AddAsset(string assetName, Object asset) { m_Assets[assetName] = asset; }

        public Object mainAsset
        {
            get
            {
                if (m_Main == null) { m_Main = new TextAsset(m_Bytes); m_Main.name = name; }
                return m_Main;
            }
        }

        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(binary); }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle(binary); }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return LoadFromMemoryAsync(binary); }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var r = new AssetBundleCreateRequest();
            r.m_Bundle = new AssetBundle(binary);
            r.Complete();
            return r;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            path = path == null ? "" : WWW.LocalPath(path) ?? path;
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            var b = new AssetBundle(File.ReadAllBytes(path));
            b.name = Path.GetFileNameWithoutExtension(path);
            return b;
        }

        public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }

        public bool Contains(string assetName) { return m_Assets.ContainsKey(assetName) || assetName == name; }

        public string[] GetAllAssetNames() { return new List<string>(m_Assets.Keys).ToArray(); }

        public Object Load(string assetName) { return Load(assetName, typeof(Object)); }

        public Object Load(string assetName, Type type)
        {
            Object o;
            if (assetName != null && m_Assets.TryGetValue(Path.GetFileNameWithoutExtension(assetName), out o) || assetName != null && m_Assets.TryGetValue(assetName, out o))
                return type == null || type.IsInstanceOfType(o) ? o : null;
            if (assetName == name && (type == null || type.IsInstanceOfType(mainAsset))) return mainAsset;
            return null;
        }

        public Object LoadAsset(string assetName) { return Load(assetName, typeof(Object)); }
        public Object LoadAsset(string assetName, Type type) { return Load(assetName, type); }
        public T LoadAsset<T>(string assetName) where T : Object { return Load(assetName, typeof(T)) as T; }

        public AssetBundleRequest LoadAsync(string assetName, Type type) { return LoadAssetAsync(assetName, type); }

        /// <summary>
        /// Completes before returning, so isDone is already true and the asset is set; Unity's
        /// request finishes on a later frame.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string assetName, Type type)
        {
            var r = new AssetBundleRequest();
            r.m_Asset = Load(assetName, type);
            r.Complete();
            return r;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object { return LoadAssetAsync(assetName, typeof(T)); }

        public Object[] LoadAll() { return LoadAll(typeof(Object)); }

        public Object[] LoadAll(Type type)
        {
            var list = new List<Object>();
            foreach (var o in m_Assets.Values) if (type == null || type.IsInstanceOfType(o)) list.Add(o);
            return list.ToArray();
        }

        public Object[] LoadAllAssets() { return LoadAll(typeof(Object)); }
        public Object[] LoadAllAssets(Type type) { return LoadAll(type); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in LoadAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        /// <summary>
        /// With true, Unity destroys every object loaded from the bundle, prefabs included; here
        /// GameObjects and Components are skipped and only other assets are marked destroyed.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in m_Assets.Values) if (o != null && !(o is GameObject || o is Component)) o.m_Destroyed = true;
            m_Assets.Clear();
            m_Destroyed = true;
        }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public partial class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
        /// <summary>
        /// Holds at most the one asset that was asked for; Unity's allAssets also gives that
        /// asset's sub-assets.
        /// </summary>
        public Object[] allAssets { get { return m_Asset == null ? new Object[0] : new[] { m_Asset }; } }
    }
}
