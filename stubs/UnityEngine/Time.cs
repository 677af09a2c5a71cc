// Stand-in for the Unity engine (UnityEngine.dll): Time, advanced by Engine.Frame() by the simulated frame length.
namespace UnityEngine
{
    public sealed partial class Time
    {
        static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime, s_LevelLoadTime, s_FixedTime;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = -1f;
        static int s_FrameCount;
        internal static bool s_InFixedUpdate;

        public static float time { get { return s_Time; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        /// <summary>
        /// This is simulated time, not the wall clock Unity uses.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
        public static float deltaTime { get { return s_InFixedUpdate ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// There is no smoothing here: this is the same as deltaTime outside FixedUpdate, whereas
        /// Unity smooths it.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float fixedTime { get { return s_FixedTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static int renderedFrameCount { get { return s_FrameCount; } }
        /// <summary>
        /// The value is only stored, because Advance never caps the frame step by it as Unity does.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int captureFramerate { get; set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        /// <summary>The fixed step: the frame length (Engine.DeltaTime) unless set.</summary>
        public static float fixedDeltaTime
        {
            get { return (s_FixedDeltaTime > 0f ? s_FixedDeltaTime : Engine.DeltaTime) * s_TimeScale; }
            set { s_FixedDeltaTime = value; }
        }

        internal static void Advance(float dt)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = dt * s_TimeScale;
            s_UnscaledTime += dt;
            s_Time += s_DeltaTime;
            s_FixedTime = s_Time;
        }

        internal static void LevelLoaded() { s_LevelLoadTime = s_Time; }

        internal static void ResetState()
        {
            s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_LevelLoadTime = s_FixedTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = -1f;
            s_FrameCount = 0;
            s_InFixedUpdate = false;
        }
    }
}
