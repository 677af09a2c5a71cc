using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// The map's walk grid, logic twin of XDataPathfinder: the area from MapStartPosition to MapEndPosition
    /// split in Tilesize cells, each probed from HighestPoint down to LowestPoint. A cell is blocked when
    /// an object with a disallowed tag stands in it, and grass when a grass-tagged object does.
    /// </summary>
    public class Pathfinder : MonoBehaviour
    {
        public static Pathfinder Instance = null;

        private float m_tileSize = 1;
        private Vector2 m_start;
        private int m_width = 0;
        private int m_height = 0;
        private bool[,] m_blocked;
        private int[,] m_grass;

        void Awake()
        {
            Instance = this;
            XDataPathfinder data = GetComponent<XDataPathfinder>();
            if (data == null)
            {
                return;
            }

            m_tileSize = data.Tilesize > 0 ? data.Tilesize : 1;
            m_start = new Vector2(Mathf.Min(data.MapStartPosition.x, data.MapEndPosition.x), Mathf.Min(data.MapStartPosition.y, data.MapEndPosition.y));
            m_width = Mathf.CeilToInt(Mathf.Abs(data.MapEndPosition.x - data.MapStartPosition.x) / m_tileSize);
            m_height = Mathf.CeilToInt(Mathf.Abs(data.MapEndPosition.y - data.MapStartPosition.y) / m_tileSize);
            m_blocked = new bool[m_width, m_height];
            m_grass = new int[m_width, m_height];

            for (int x = 0; x < m_width; x++)
            {
                for (int y = 0; y < m_height; y++)
                {
                    Vector3 top = new Vector3(m_start.x + (x + 0.5f) * m_tileSize, data.HighestPoint, m_start.y + (y + 0.5f) * m_tileSize);
                    RaycastHit[] hits = Physics.RaycastAll(new Ray(top, Vector3.down), data.HighestPoint - data.LowestPoint);
                    foreach (RaycastHit hit in hits)
                    {
                        if (hit.collider == null)
                        {
                            continue;
                        }
                        string tag = hit.collider.gameObject.tag;
                        if (_Has(data.IgnoreTags, tag))
                        {
                            continue;
                        }
                        if (_Has(data.DisallowedTags, tag))
                        {
                            m_blocked[x, y] = true;
                        }
                        if (_Has(data.GrassTags, tag))
                        {
                            m_grass[x, y] = 1;
                        }
                    }
                }
            }
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private static bool _Has(List<string> tags, string tag)
        {
            return tags != null && tags.Contains(tag);
        }

        private bool _Cell(Vector3 pos, out int x, out int y)
        {
            x = Mathf.FloorToInt((pos.x - m_start.x) / m_tileSize);
            y = Mathf.FloorToInt((pos.z - m_start.y) / m_tileSize);
            return m_blocked != null && x >= 0 && y >= 0 && x < m_width && y < m_height;
        }

        /// <summary>True when the position is off the grid or in a blocked cell.</summary>
        public bool CheckPositionInWall(Vector3 pos)
        {
            return !CheckPositionWalkable(pos);
        }

        public bool CheckPositionWalkable(Vector3 pos)
        {
            int x, y;
            return _Cell(pos, out x, out y) && !m_blocked[x, y];
        }

        /// <summary>The grass id of the position's cell, 0 where there is no grass.</summary>
        public int GetPositionGrass(Vector3 pos)
        {
            int x, y;
            return _Cell(pos, out x, out y) ? m_grass[x, y] : 0;
        }
    }
}
