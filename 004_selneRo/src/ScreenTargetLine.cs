using UnityEngine;
using Assets.GameScripts.UIScript.BattleStage;

/// <summary>
/// A line on the screen from its own place to a target point: the head sits on the point and the
/// tail is turned toward it and stretched over the distance (the tail's sprite is as wide as the
/// line is long; without one its x scale is), as TargetLine does for a followed object.
/// </summary>
public class ScreenTargetLine : MonoBehaviour
{
    private GameObject m_LineArrowTail;
    private GameObject m_LineArrowHead;

    void Awake()
    {
        XDataScreenTargetLine data = GetComponent<XDataScreenTargetLine>();
        if (data != null)
        {
            m_LineArrowTail = data.LineArrowTail;
            m_LineArrowHead = data.LineArrowHead;
        }
    }

    public void SetTargetWorldPos(Vector3 to)
    {
        TargetLine.Draw(m_LineArrowHead, m_LineArrowTail, transform.position, to);
    }
}
