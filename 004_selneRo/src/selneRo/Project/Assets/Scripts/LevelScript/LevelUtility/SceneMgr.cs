using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.UIInterface;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// The battle scene on the ground plane (x, z as x, y): the centre being looked at (camera or
    /// fog), the scope worked on around it, the fog's cell grid, and the search for units near a
    /// point.
    /// </summary>
    public class SceneMgr : TSingleton<SceneMgr>, IDisposable
    {
        private Vector2 m_vCenter = Vector2.zero;
        private int m_iRange = 0;
        private Vector4 m_vScope = Vector4.one;

        private OccupyCell[] m_FogCells = null;
        private Vector2 m_vFogOffset = Vector2.zero;
        private float m_fFogScale = 1f;
        private int m_iFogWidth = 0;

        private List<DynamicCharactor> m_listActor = new List<DynamicCharactor>();

        /// <summary>
        /// A new scene starts: no centre yet and no fog grid from the last map.
        /// </summary>
        public void BeginStart()
        {
            m_vCenter = Vector2.zero;
            m_iRange = 0;
            m_vScope = Vector4.one;
            m_FogCells = null;
        }

        public void SetCenter(Vector2 pos, int iRange)
        {
            m_vCenter = pos;
            m_iRange = iRange;
        }

        public Vector2 GetCenter(bool bClampToFog)
        {
            return bClampToFog ? _Clamp(m_vCenter) : m_vCenter;
        }

        /// <summary>
        /// How far the scope reaches, as multiples of the range: left, down, right, up.
        /// </summary>
        public void CaculateScope(float fLeft, float fDown, float fRight, float fUp)
        {
            m_vScope = new Vector4(fLeft, fDown, fRight, fUp);
        }

        /// <summary>
        /// The scope around the centre, kept inside the fog grid when asked.
        /// </summary>
        public void CalScope(ref Vector2 vMin, ref Vector2 vMax, bool bClampToFog)
        {
            vMin = new Vector2(m_vCenter.x - m_iRange * m_vScope.x, m_vCenter.y - m_iRange * m_vScope.y);
            vMax = new Vector2(m_vCenter.x + m_iRange * m_vScope.z, m_vCenter.y + m_iRange * m_vScope.w);
            if (bClampToFog)
            {
                vMin = _Clamp(vMin);
                vMax = _Clamp(vMax);
            }
        }

        public void SetFogOccupyCell(OccupyCell[] cells, float fOffsetX, float fOffsetY, float fScale, int iWidth)
        {
            m_FogCells = cells;
            m_vFogOffset = new Vector2(fOffsetX, fOffsetY);
            m_fFogScale = fScale;
            m_iFogWidth = iWidth;
        }

        /// <summary>
        /// Hands each unit within fRange of pos to fnCheck; those it answers non-zero for go into
        /// listOut. Returns how many went in.
        /// </summary>
        public int ProcessNearObj(Vector2 pos, List<ObjInSceneNode> listOut, float fRange, Func<ObjInSceneNode, int> fnCheck)
        {
            m_listActor.Clear();
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(actor => actor.transform != null
                && (new Vector2(actor.transform.position.x, actor.transform.position.z) - pos).magnitude <= fRange, m_listActor);
            int iCount = 0;
            for (int i = 0; i < m_listActor.Count; ++i)
            {
                ObjInSceneNode node = new ObjInSceneNode(m_listActor[i]);
                if (fnCheck == null || fnCheck(node) != 0)
                {
                    listOut.Add(node);
                    ++iCount;
                }
            }
            m_listActor.Clear();
            return iCount;
        }

        private Vector2 _Clamp(Vector2 pos)
        {
            if (m_FogCells == null || m_iFogWidth <= 0)
            {
                return pos;
            }
            int iHeight = m_FogCells.Length / m_iFogWidth;
            pos.x = Mathf.Clamp(pos.x, m_vFogOffset.x, m_vFogOffset.x + m_iFogWidth * m_fFogScale);
            pos.y = Mathf.Clamp(pos.y, m_vFogOffset.y, m_vFogOffset.y + iHeight * m_fFogScale);
            return pos;
        }

        public void Dispose()
        {
            BeginStart();
            m_listActor.Clear();
        }
    }
}
