/*
 * Holds effect quality settings and four particle thresholds as plain settable properties.
 * FXController compares its screenCount against the thresholds and passes QualitySetter to
 * LodResManager when choosing LOD paths.
 */
using cybeZo;
using System;

namespace galvaTra.FX
{
    public class QualityManager : TSingleton<QualityManager>, IDisposable
    {

        public QualityManager()
        {

        }

        public void Dispose()
        {
   
        }

        public EffectQuality QualitySetter { get; set; }

        public EffectQuality QualityScene { get; set; }

        public EffectQuality QualityModel { get; set; }

        public int FirstLevelParticle { get; set; }

        public int SecondLevelParticle { get; set; }

        public int ThirdLevelParticle { get; set; }

        public int FourthLevelParticle { get; set; }
        
    }
}
