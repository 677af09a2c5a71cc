using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The ward areas of the current map (the scene's eye_point children): a ward dropped without
    /// aiming goes to the nearest ward spot of the area it was dropped in, if one lies within reach.
    /// </summary>
    public class EyeAiInfoManager : TSingleton<EyeAiInfoManager>, IDisposable
    {
        private List<EyeAIArea> m_Areas = new List<EyeAIArea>();

        public void AddEyeAIArea(EyeAIArea area)
        {
            m_Areas.Add(area);
        }

        /// <summary>
        /// The ward spot nearest to pos within radius in the area holding pos; pos itself when no
        /// area holds it or none of its spots is near enough.
        /// </summary>
        public Vector2 GetAutoEyePos(Vector2 pos, float radius)
        {
            Vector2 best = pos;
            float bestDist = radius;
            for (int i = 0; i < m_Areas.Count; ++i)
            {
                if (!m_Areas[i].Contains(pos))
                    continue;
                List<Vector2> spots = m_Areas[i].posList;
                for (int j = 0; j < spots.Count; ++j)
                {
                    float dist = Vector2.Distance(pos, spots[j]);
                    if (dist <= bestDist)
                    {
                        bestDist = dist;
                        best = spots[j];
                    }
                }
            }
            return best;
        }

        public void Dispose()
        {
            m_Areas.Clear();
        }
    }
}
