using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The map's ward areas: an eye placed without aiming goes to the nearest ward spot of the
    /// area the aim point is in.
    /// </summary>
    public class EyeAiInfoManager : TSingleton<EyeAiInfoManager>, System.IDisposable
    {
        private List<EyeAIArea> m_listArea = new List<EyeAIArea>();

        public void AddEyeAIArea(EyeAIArea area)
        {
            if (area != null)
            {
                m_listArea.Add(area);
            }
        }

        /// <summary>
        /// The nearest spot within fRadius of pos, in the areas holding pos; pos itself when there
        /// is none.
        /// </summary>
        public Vector2 GetAutoEyePos(Vector2 pos, float fRadius)
        {
            Vector2 best = pos;
            float fBest = fRadius;
            for (int i = 0; i < m_listArea.Count; ++i)
            {
                if (!m_listArea[i].Contains(pos))
                {
                    continue;
                }
                List<Vector2> spots = m_listArea[i].posList;
                for (int j = 0; j < spots.Count; ++j)
                {
                    float fDist = Vector2.Distance(pos, spots[j]);
                    if (fDist <= fBest)
                    {
                        fBest = fDist;
                        best = spots[j];
                    }
                }
            }
            return best;
        }
    
        public void Dispose()
        {
            m_listArea.Clear();
        }
    }
}
