using System;
using cybeZo;
using galvaTra.FX;

namespace selneRo.DataManager.FXConfig
{
    /// <summary>
    /// Watches the battle's frame rate (SignalMono's samples) and steps the effect quality down
    /// while it stays low: each window of samples averaging under LOW_FPS drops one level, never
    /// under SIMPLE.
    /// </summary>
    public class FXConfig : TSingleton<FXConfig>, IDisposable
    {
        private const int SAMPLE_COUNT = 10;
        private const int LOW_FPS = 20;

        private int m_FpsSum = 0;
        private int m_FpsCount = 0;

        public void AddFPS(int fps)
        {
            m_FpsSum += fps;
            m_FpsCount++;
            if (m_FpsCount < SAMPLE_COUNT)
            {
                return;
            }
            int avg = m_FpsSum / m_FpsCount;
            m_FpsSum = 0;
            m_FpsCount = 0;
            QualityManager quality = TSingleton<QualityManager>.GetInstance();
            if (avg < LOW_FPS && quality.QualitySetter > EffectQuality.SIMPLE)
            {
                quality.QualitySetter = quality.QualitySetter - 1;
            }
        }

        public void Dispose()
        {
            m_FpsSum = 0;
            m_FpsCount = 0;
        }
    }
}
