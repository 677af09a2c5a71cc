using UnityEngine;

namespace Assets.GameScripts.UIScript.BattleStage
{
    /// <summary>
    /// A line from its own place to a target: each frame the head sits on the target and the
    /// tail is turned toward it and stretched over the distance (the tail's sprite is as wide as
    /// the line is long; without one its x scale is).
    /// </summary>
    public class TargetLine : MonoBehaviour
    {
        private GameObject m_LineArrowTail;
        private GameObject m_LineArrowHead;
        private Transform m_Target;

        void Awake()
        {
            XDataTargetLine data = GetComponent<XDataTargetLine>();
            if (data != null)
            {
                m_LineArrowTail = data.LineArrowTail;
                m_LineArrowHead = data.LineArrowHead;
            }
        }

        public void SetTargetTranform(Transform t)
        {
            m_Target = t;
            _UpdateLine();
        }

        void LateUpdate()
        {
            _UpdateLine();
        }

        private void _UpdateLine()
        {
            if (m_Target == null)
            {
                return;
            }
            Draw(m_LineArrowHead, m_LineArrowTail, transform.position, m_Target.position);
        }

        /// <summary>
        /// Puts the head on the point and turns the tail from its start toward it, stretched over the distance.
        /// </summary>
        public static void Draw(GameObject lineArrowHead, GameObject lineArrowTail, Vector3 from, Vector3 to)
        {
            Vector3 dir = to - from;
            Quaternion rot = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
            if (lineArrowHead != null)
            {
                lineArrowHead.transform.position = to;
                lineArrowHead.transform.rotation = rot;
            }
            if (lineArrowTail != null)
            {
                Transform tail = lineArrowTail.transform;
                tail.position = from;
                tail.rotation = rot;
                // The length is measured in the tail's parent space, as its width and scale are.
                float parentScale = tail.parent != null ? tail.parent.lossyScale.x : 1f;
                float length = new Vector2(dir.x, dir.y).magnitude / (parentScale != 0f ? parentScale : 1f);
                UIWidget widget = lineArrowTail.GetComponent<UIWidget>();
                if (widget != null)
                {
                    widget.width = Mathf.RoundToInt(length);
                }
                else
                {
                    tail.localScale = new Vector3(length, tail.localScale.y, tail.localScale.z);
                }
            }
        }
    }
}
