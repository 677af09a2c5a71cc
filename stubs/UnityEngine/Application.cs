// Stand-in for the Unity engine (UnityEngine.dll): Application. Paths are folders on this machine:
// dataPath = env UNITY_DATA_PATH, else the first "Assets" folder found walking up from the current directory, then from
// the program's folder; streamingAssetsPath = dataPath/StreamingAssets; persistentDataPath = env UNITY_PERSISTENT_PATH,
// else dataPath/../Library/Persistent (created). LoadLevel(name) builds the scene's root: a GameObject named as the scene
// holding the script XData<name> (scenes are not written), and below it the objects that code finds in that scene, from
// Resources/Scenes/<name>.prefab when there is one (read as any prefab: Prefab.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
        FlashPlayer = 15, LinuxEditor = 16, WebGLPlayer = 17, MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19,
        WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23,
        PSP2 = 24, PS4 = 25, PSM = 26, XboxOne = 27, SamsungTVPlayer = 28, WiiU = 30, tvOS = 31
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public sealed partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_DataPath, s_PersistentPath;
        static string s_LoadedLevelName = "";
        static int s_LoadedLevel;
        static bool s_Loading;
        static readonly Dictionary<string, int> s_LevelIndex = new Dictionary<string, int>();
        static readonly List<string> s_LevelNames = new List<string>();
        static LogCallback s_LegacyCallback;
        [ThreadStatic] static bool s_Logging;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// Settable here and Android by default; in Unity, platform is read-only and reports what
        /// the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Always false here, while Unity reports true when the code runs inside its editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Always true here, while Unity reports false for code run in the editor outside play
        /// mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isWebPlayer { get { return false; } }
        /// <summary>
        /// These identity and system values are settable here and start at fixed defaults; in Unity
        /// they are read-only and come from the build settings or the device.
        /// </summary>
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "5.3.4f1"; } }
        public static string bundleIdentifier { get; set; } = "com.game.client";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static bool isLoadingLevel { get; internal set; }
        /// <summary>
        /// Counts the distinct scene names loaded so far (see IndexOf), so it is zero before the
        /// first load; Unity counts the scenes in the build settings.
        /// </summary>
        public static int levelCount { get { return s_LevelNames.Count; } }

        /// <summary>The last URL asked for by OpenURL (nothing opens it).</summary>
        public static string LastOpenedURL { get; private set; }

        public static void OpenURL(string url) { LastOpenedURL = url; }

        public static void Quit()
        {
            Engine.QuitRequested = true;
            foreach (var mb in Engine.Behaviours())
                if (!mb.m_Destroyed && mb.Methods.OnApplicationQuit != null) Engine.Call(mb, mb.Methods.OnApplicationQuit);
        }

        // ---- paths ----
        public static string dataPath
        {
            get
            {
                if (s_DataPath != null) return s_DataPath;
                string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                string p = !string.IsNullOrEmpty(env) ? env : FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory);
                if (p == null) p = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
                s_DataPath = Path.GetFullPath(p).Replace('\\', '/').TrimEnd('/');
                return s_DataPath;
            }
        }

        static string FindAssets(string start)
        {
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "Assets");
                if (Directory.Exists(p)) return p;
            }
            return null;
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentPath != null) return s_PersistentPath;
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
                string p = !string.IsNullOrEmpty(env) ? env : Path.Combine(dataPath, "..", "Library", "Persistent");
                p = Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                s_PersistentPath = p.Replace('\\', '/').TrimEnd('/');
                return s_PersistentPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(persistentDataPath, "..", "Cache");
                p = Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                return p.Replace('\\', '/').TrimEnd('/');
            }
        }

        // ---- log callbacks ----
        public static void RegisterLogCallback(LogCallback handler) { s_LegacyCallback = handler; }
        /// <summary>
        /// Writes the same slot as RegisterLogCallback, so whichever of the two was called last is
        /// the only legacy handler, and DispatchLog calls it on whatever thread logged; Unity keeps
        /// separate handlers for the threaded and the main-thread callback.
        /// </summary>
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LegacyCallback = handler; }

        internal static void DispatchLog(string message, string stackTrace, LogType type)
        {
            if (s_Logging) return;
            s_Logging = true;
            try
            {
                var a = s_LegacyCallback; if (a != null) a(message, stackTrace, type);
                var b = logMessageReceived; if (b != null) b(message, stackTrace, type);
                var c = logMessageReceivedThreaded; if (c != null) c(message, stackTrace, type);
            }
            catch (Exception e) { Console.Out.WriteLine("EXCEPTION: in a log callback: " + e); }
            finally { s_Logging = false; }
        }

        // ---- levels ----
        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        /// <summary>
        /// The index is the order in which each name was first loaded, not a build-settings index:
        /// loading "Hall", then "Map", then "Hall" again gives 0, 1, 0.
        /// </summary>
        public static int loadedLevel { get { return s_LoadedLevel; } }

        static int IndexOf(string name)
        {
            int i;
            if (!s_LevelIndex.TryGetValue(name, out i))
            {
                i = s_LevelNames.Count;
                s_LevelIndex[name] = i;
                s_LevelNames.Add(name);
            }
            return i;
        }

        static string NameOf(int index) { return index >= 0 && index < s_LevelNames.Count ? s_LevelNames[index] : null; }

        /// <summary>Loads the scene: now between frames, at the end of the current frame inside one.</summary>
        public static void LoadLevel(string name)
        {
            // Asked for in a frame, or by a script waking in a scene being loaded, it waits for the frame's end, as Unity's.
            if (Engine.InFrame || s_Loading) Engine.AtEndOfFrame(() => LoadLevelNow(name, false));
            else LoadLevelNow(name, false);
        }

        /// <summary>
        /// NameOf only knows indices of names already loaded; an unseen index such as 3 becomes the
        /// name "3", so XData3 and Scenes/3 are looked for; Unity loads the scene at that build
        /// index.
        /// </summary>
        public static void LoadLevel(int index) { LoadLevel(NameOf(index) ?? index.ToString()); }

        public static void LoadLevelAdditive(string name)
        {
            if (Engine.InFrame) Engine.AtEndOfFrame(() => LoadLevelNow(name, true));
            else LoadLevelNow(name, true);
        }

        public static void LoadLevelAdditive(int index) { LoadLevelAdditive(NameOf(index) ?? index.ToString()); }

        public static AsyncOperation LoadLevelAsync(string name) { return LoadAsync(name, false); }
        public static AsyncOperation LoadLevelAsync(int index) { return LoadAsync(NameOf(index) ?? index.ToString(), false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LoadAsync(name, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadAsync(NameOf(index) ?? index.ToString(), true); }

        /// <summary>
        /// Unity loads in the background while progress rises; here progress stays at 0, or at 0.9
        /// while activation is held back, and the whole scene is then loaded at once in a later
        /// frame.
        /// </summary>
        static AsyncOperation LoadAsync(string name, bool additive)
        {
            var op = new AsyncOperation();
            isLoadingLevel = true;
            Action step = null;
            step = () =>
            {
                if (!op.allowSceneActivation) { op.m_Progress = 0.9f; Engine.NextFrame(step); return; }
                LoadLevelNow(name, additive);
                op.Complete();
            };
            Engine.NextFrame(step);
            return op;
        }

        /// <summary>Unloads the scene's objects (but DontDestroyOnLoad ones) and builds the new scene's root.</summary>
        internal static bool LoadLevelNow(string name, bool additive)
        {
            isLoadingLevel = false;
            Type t = name == null ? null : Engine.FindTypeByName("XData" + name, typeof(MonoBehaviour));
            GameObject objects = name == null ? null : Resources.Load("Scenes/" + name, typeof(GameObject)) as GameObject;
            if (t == null && objects == null)
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a level to the build settings use the menu File->Build Settings...");
                return false;
            }
            if (!additive)
                foreach (var go in Engine.GameObjects())
                    if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
            int index = IndexOf(name);
            // An additive load is the last level loaded too (the battle's map over the hall: its loading screens and
            // camera read the map's name); only a full load starts the level's time.
            s_LoadedLevelName = name;
            s_LoadedLevel = index;
            if (!additive) Time.LevelLoaded();
            GameObject root = new GameObject(name);
            s_Loading = true;
            try
            {
                if (objects != null) Object.Instantiate(objects, root.transform).name = objects.name;
                if (t != null) root.AddComponent(t);
            }
            finally { s_Loading = false; }
            foreach (var mb in Engine.Behaviours())
                if (!mb.m_Destroyed && mb.m_EnabledState && mb.Methods.OnLevelWasLoaded != null)
                    Engine.Call(mb, mb.Methods.OnLevelWasLoaded, mb.Methods.OnLevelWasLoaded.GetParameters().Length == 0 ? null : new object[] { index });
            return true;
        }

        internal static void ResetState()
        {
            s_DataPath = null;
            s_PersistentPath = null;
            s_LoadedLevelName = "";
            s_LoadedLevel = 0;
            s_LevelIndex.Clear();
            s_LevelNames.Clear();
            isLoadingLevel = false;
            s_LegacyCallback = null;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            LastOpenedURL = null;
            targetFrameRate = -1;
            runInBackground = false;
            platform = RuntimePlatform.Android;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
