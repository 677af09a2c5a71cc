/*
 * Draws a network traffic graph over an NGUI panel while its Show child is active. OnGUI keeps a
 * sliding window of 1101 message-size samples, one per 100 ms step since the Unix epoch, fetched
 * from the ServerPackInfo singleton. It draws each non-zero sample as a vertical GL line above its
 * slot on the Bg widget, plus an eleven-tick scale. A label shows the last pack rate, refreshed at
 * most once per second. The Btn_NetState button toggles Show on and off.
 */
namespace selneRo.Project.Helper
{
    using System;
    using System.Collections.Generic;
    using selneRo.Project.Assets.Scripts.RemoteScript;
    using UnityEngine;

    public class NetworkStateMgr : UnityEngine.MonoBehaviour
    {
        private Material m_lineMaterial;
        private GameObject m_objTmp;
        private GameObject m_objBg;
        /// <summary>
        /// These offsets are added to both ends of the vertical bars only; the scale ticks are
        /// drawn without them.
        /// </summary>
        private const float m_fmoveX = 0.3f;
        private const float m_fmoveY = -0.4f;
        private int m_posBeg;
        private int m_posEnd;
        private Color lineColor = Color.white;
        private Camera m_curCamera;
        private GameObject m_objShow;
        private float m_fTimeBeg = 0;
        private long m_lBegSeconds = 0;
        private string m_strRate;
        private List<float> m_listMsgSize = new List<float>();
        public NetworkStateMgr()
        {
        }

        private void DrawLineVertical(Vector2 point1, float length)
        {
            Vector3 point2 = new Vector3(point1.x, point1.y + length, 0);
            GL.Vertex3(point1.x + m_fmoveX, point1.y + m_fmoveY, 0);
            GL.Vertex3(point2.x + m_fmoveX, point2.y + m_fmoveY, point2.z);
        }
        private void DrawLineHorizon(Vector2 point, float length)
        {
            Vector3 point2 = new Vector3(point.x + length, point.y, 0);
            GL.Vertex3(point.x, point.y, 0);
            GL.Vertex3(point2.x, point2.y, point2.z);
        }
        private void DrawScale(Vector2 point)
        {
            // Eleven ticks, 0.1 units apart and 0.1 long, spanning one world unit upward.
            for (int i = 0; i <= 10; ++i)
            {
                DrawLineHorizon(new Vector3(point.x, point.y + i * 0.1f, 0), 0.1f);
            }
        }
        void Awake()
        {
            // The material is built from inline shader text that blends by source alpha, with
            // depth writing and culling off.
            m_lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                        "SubShader { Pass {" +
                        "   BindChannels { Bind \"Color\",color }" +
                        "   Blend SrcAlpha OneMinusSrcAlpha" +
                        "   ZWrite Off Cull Off Fog { Mode Off }} } }");
            m_lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            m_lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
            m_objShow = transform.Find("Show").gameObject;
            m_objBg = transform.Find("Show/Bg").gameObject;
            m_objTmp = transform.Find("Show/tmp").gameObject;
            // Half the Bg widget's width on either side of its centre; a width of 300 gives -150
            // and 150.
            m_posBeg = -(int)(m_objBg.GetComponent<UIWidget>().localSize.x) / 2;
            m_posEnd = (int)(m_objBg.GetComponent<UIWidget>().localSize.x) / 2;
            Debug.Log("point beg:" + m_posBeg + " point end:" + m_posEnd);
            m_curCamera = GameObject.Find("UI Root (2D)/Camera").camera;
            UIEventListener.Get(transform.FindChild("Btn_NetState").gameObject).onClick = OnClicChangeState;
        }
        private Vector3 getWorldPosition(int frame)
        {
            // Slot indices past twice m_posEnd, the Bg width, get this fixed point instead.
            if (frame > 2 * m_posEnd)
            {
                return new Vector3(-100, 0, 0);
            }
            Vector3 cur_pos = m_objTmp.transform.localPosition;
            // tmp and Bg are siblings under Show, so each slot index sits one local unit right of
            // Bg's left edge. The helper's world position then feeds GL.
            m_objTmp.transform.localPosition = new Vector3(m_objBg.transform.localPosition.x + m_posBeg + frame, cur_pos.y, cur_pos.z);
            return m_objTmp.transform.position;
        }
        private long getPackSize(long millisecond)
        {
            return cybeZo.TSingleton<ServerPackInfo>.GetInstance().getPackMsgSize(millisecond);
        }
        private void saveMsgSizeToList(long seconds)
        {
            for (int i = 0; i <= 1100; i++)
            {
                long curtime = seconds + i;
                float msgSize = getPackSize(curtime);
                if (msgSize > 0)
                {
                    // Each size is divided by 1024 and used directly as a bar height in world
                    // units.
                    m_listMsgSize.Add(msgSize / 1024.0f);
                }
                else
                {
                    m_listMsgSize.Add(0);
                }
            }
        }
        void OnGUI()
        {
            if (m_objShow.activeSelf == false)
            {
                return;
            }
            DateTime startedMethod = new DateTime(1970, 1, 1);
            TimeSpan span = DateTime.UtcNow - startedMethod;
            // Ticks / 10000 gives milliseconds, and / 100 turns them into 100 ms steps. The window
            // starts 1100 steps back.
            long nowtime = span.Ticks / 10000 / 100;
            long begtime = nowtime - 1100;
            if (m_listMsgSize.Count == 0)
            {
                saveMsgSizeToList(begtime);
            }
            // When the step advances, the oldest sample is dropped and the newest appended, which
            // keeps 1101 entries for the drawing loop.
            if (m_lBegSeconds != begtime)
            {
                m_lBegSeconds = begtime;
                m_listMsgSize.RemoveAt(0);

                float msgSize = getPackSize(nowtime);
                if (msgSize == 0)
                {
                    m_listMsgSize.Add(0);
                }
                else
                {
                    m_listMsgSize.Add(msgSize / 1024.0f);
                }
            }

            // The material's pass is set before GL.Begin, so the lines are drawn with its blending.
            m_lineMaterial.SetPass(0);
            GL.Begin(GL.LINES);
            GL.Color(lineColor);
            // Index i maps to slot i, so the list length must stay at 1101.
            for (int i = 0; i <= 1100; i++)
            {
                long curtime = begtime + i;
                float msgSize = m_listMsgSize[i];
                if (msgSize > 0)
                {
                    DrawLineVertical(getWorldPosition(i), msgSize);
                }
            }

            DrawScale(new Vector3(-1.4f, m_objTmp.transform.position.y + m_fmoveY, 0));
            GL.End();
            // The rate text refreshes at most once per second of game time.
            if (Time.time - m_fTimeBeg > 1)
            {
                m_strRate = cybeZo.TSingleton<ServerPackInfo>.GetInstance().getLastPackRate() + "/s";
                m_fTimeBeg = Time.time;
            }
            GUILayout.Label(m_strRate, GUILayout.MaxHeight(100));
        }


        void OnClicChangeState(GameObject go)
        {
            if (m_objShow.activeSelf)
                m_objShow.SetActive(false);
            else
                m_objShow.SetActive(true);
        }
    }
}
