using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// One area of the map where wards are placed automatically: its ground bounds (x, z as x, y)
    /// and the ward spots inside it. The bounds start empty and grow as corner points are added.
    /// </summary>
    public class EyeAIArea
    {
        public Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
        public Vector2 max = new Vector2(float.MinValue, float.MinValue);
        public List<Vector2> posList = new List<Vector2>();
    }
}
