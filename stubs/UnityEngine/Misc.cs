// Stand-in for the Unity engine (UnityEngine.dll): small engine services with nothing behind them here — Profiler
// (memory figures from the .NET GC), Caching, StaticBatchingUtility, Gizmos, Cursor, Handheld.
using System;

namespace UnityEngine
{
    public sealed partial class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported { get { return false; } }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static uint GetMonoUsedSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
        public static uint GetMonoHeapSize() { return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes); }
        public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(uint.MaxValue, Environment.WorkingSet); }
        public static uint GetTotalReservedMemory() { return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().TotalCommittedBytes); }
        public static uint GetTotalUnusedReservedMemory() { return (uint)Math.Max(0L, GC.GetGCMemoryInfo().TotalCommittedBytes - GC.GetTotalMemory(false)); }
        /// <summary>
        /// Always 0 here, whereas Unity reports the native memory the object uses.
        /// </summary>
        public static uint GetRuntimeMemorySize(Object o) { return 0; }
    }

    /// <summary>The download cache of WWW.LoadFromCacheOrDownload: nothing is cached here.</summary>
    public sealed partial class Caching
    {
        public static bool enabled { get; set; } = true;
        public static bool ready { get { return true; } }
        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
        public static long spaceOccupied { get { return 0; } }
        public static long spaceFree { get { return maximumAvailableDiskSpace; } }
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        public static bool CleanCache() { return true; }
        public static bool IsVersionCached(string url, int version) { return false; }
    }

    public sealed partial class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

    public sealed partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public sealed partial class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public sealed partial class Handheld
    {
        public static bool use32BitDisplayBuffer { get; set; } = true;
        public static void Vibrate() { }
        /// <summary>
        /// Plays nothing and returns false for every path, whereas Unity plays the movie full
        /// screen on handheld platforms.
        /// </summary>
        public static bool PlayFullScreenMovie(string path) { return false; }
        public static bool PlayFullScreenMovie(string path, Color bgColor) { return false; }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return false; }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static void ClearShaderCache() { }
    }
}
