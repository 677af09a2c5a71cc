using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// One area of the map where a ward is placed by itself: its bounds on the ground (x, z) and the
    /// ward spots in it. The bounds start empty and widen with each border point added.
    /// </summary>
    public class EyeAIArea
    {
        public Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
        public Vector2 max = new Vector2(float.MinValue, float.MinValue);
        public List<Vector2> posList = new List<Vector2>();

        public bool Contains(Vector2 pos)
        {
            return pos.x >= min.x && pos.x <= max.x && pos.y >= min.y && pos.y <= max.y;
        }
    }
}
