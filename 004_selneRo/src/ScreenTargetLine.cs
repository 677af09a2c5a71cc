using UnityEngine;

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
        Vector3 from = transform.position;
        Vector3 dir = to - from;
        Quaternion rot = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        if (m_LineArrowHead != null)
        {
            m_LineArrowHead.transform.position = to;
            m_LineArrowHead.transform.rotation = rot;
        }
        if (m_LineArrowTail != null)
        {
            Transform tail = m_LineArrowTail.transform;
            tail.position = from;
            tail.rotation = rot;
            // The length is measured in the tail's parent space, as its width and scale are.
            float parentScale = tail.parent != null ? tail.parent.lossyScale.x : 1f;
            float length = new Vector2(dir.x, dir.y).magnitude / (parentScale != 0f ? parentScale : 1f);
            UIWidget widget = m_LineArrowTail.GetComponent<UIWidget>();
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
