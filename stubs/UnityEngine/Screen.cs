// Stand-in for the Unity engine (UnityEngine.dll): Screen (1280x720 unless set), SystemInfo (this machine's values where
// .NET tells them) and SleepTimeout.
using System;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public sealed partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public sealed partial class Screen
    {
        static Screen() { Engine.ResetHooks += () => { width = 1280; height = 720; }; }

        /// <summary>Screen width in pixels (settable here).</summary>
        public static int width { get; set; } = 1280;
        /// <summary>Screen height in pixels (settable here).</summary>
        public static int height { get; set; } = 720;
        /// <summary>
        /// Unity's dpi is read-only and reports the device's value, but here it is a settable field
        /// that starts at 160.
        /// </summary>
        public static float dpi { get; set; } = 160f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
        /// <summary>
        /// The refresh rate is always 60 here, whereas Unity reports the display's own rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>
        /// This lists only the current size, whereas Unity lists every full-screen mode the monitor
        /// supports.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

        /// <summary>
        /// The new size applies at once here, whereas Unity applies it when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        /// <summary>
        /// The preferred refresh rate is ignored.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public sealed partial class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorFrequency { get { return 0; } }

        /// <summary>Memory in MB, as .NET reports what the process may use.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// This is always Handheld, even on a desktop, where Unity would report Desktop.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }

        /// <summary>A stable id for this machine: a hash of its name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = System.Security.Cryptography.SHA1.Create())
                {
                    byte[] h = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                    return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        /// <summary>True: an image effect (the fog of war) runs its logic; nothing is drawn here.</summary>
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsVibration { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static int maxTextureSize { get { return 4096; } }
        public static int supportedRenderTargetCount { get { return 1; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return false; }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }
}
