using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The map's auto-ward areas (read from the scene's eye_point markers by the battle view): a ward
    /// aimed inside an area snaps to that area's nearest ward spot within reach.
    /// </summary>
    public class EyeAiInfoManager : TSingleton<EyeAiInfoManager>, IDisposable
    {
        private List<EyeAIArea> m_areas = new List<EyeAIArea>();

        public void AddEyeAIArea(EyeAIArea area)
        {
            if (area != null)
            {
                m_areas.Add(area);
            }
        }

        /// <summary>
        /// The ward spot for an aim point (ground x, z): the nearest spot of an area holding the point,
        /// no farther than radius; the aim point itself when there is none.
        /// </summary>
        public Vector2 GetAutoEyePos(Vector2 pos, float radius)
        {
            Vector2 best = pos;
            float bestDist = radius * radius;
            bool found = false;
            for (int i = 0; i < m_areas.Count; ++i)
            {
                EyeAIArea area = m_areas[i];
                if (pos.x < area.min.x || pos.x > area.max.x || pos.y < area.min.y || pos.y > area.max.y)
                {
                    continue;
                }
                for (int j = 0; j < area.posList.Count; ++j)
                {
                    float dist = (area.posList[j] - pos).sqrMagnitude;
                    if (dist <= bestDist && (!found || dist < bestDist))
                    {
                        best = area.posList[j];
                        bestDist = dist;
                        found = true;
                    }
                }
            }
            return best;
        }

        public void Dispose()
        {
            m_areas.Clear();
        }
    }
}
