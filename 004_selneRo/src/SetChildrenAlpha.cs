using UnityEngine;

/// <summary>
/// Sets the alpha of every widget under a parent at once.
/// </summary>
public class SetChildrenAlpha
{
    private Transform m_parent;

    public void SetParent(Transform parent)
    {
        m_parent = parent;
    }

    public float ChildrenAlpha
    {
        set
        {
            if (m_parent == null)
            {
                return;
            }
            foreach (UIWidget widget in m_parent.GetComponentsInChildren<UIWidget>(true))
            {
                widget.alpha = value;
            }
        }
    }
}
