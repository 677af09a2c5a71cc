using System;
using cybeZo;
using galvaTra.FX;

namespace selneRo.DataManager.FXConfig
{
    /// <summary>
    /// Watches the frame rate the signal bar measures and lowers the effect quality one level when
    /// a run of samples averages under the rate effects may cost (never below SIMPLE).
    /// </summary>
    public class FXConfig : TSingleton<FXConfig>, IDisposable
    {
        /// <summary>Samples averaged before a decision: 10 at the bar's 0.5 s interval is 5 s.</summary>
        private const int SAMPLE_COUNT = 10;

        /// <summary>Under this mean the effects are lowered (the bar's lowest band, "below 20").</summary>
        private const int LOW_FPS = 20;

        private int m_iSum = 0;
        private int m_iCount = 0;

        public void AddFPS(int fps)
        {
            m_iSum += fps;
            m_iCount++;
            if (m_iCount < SAMPLE_COUNT)
            {
                return;
            }

            int avg = m_iSum / m_iCount;
            m_iSum = 0;
            m_iCount = 0;
            QualityManager quality = TSingleton<QualityManager>.GetInstance();
            if (avg < LOW_FPS && quality.QualitySetter > EffectQuality.SIMPLE)
            {
                quality.QualitySetter = quality.QualitySetter - 1;
            }
        }

        public void Dispose()
        {
            m_iSum = 0;
            m_iCount = 0;
        }
    }
}
