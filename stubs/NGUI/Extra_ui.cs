// Stand-in for NGUI (Tasharen Entertainment): members the xGame UI core needs; UIWidget.isVisible
// tells whether a widget lies inside its panel's clip area.
using UnityEngine;

public partial class UIWidget
{
    /// <summary>
    /// Active, and (when the nearest UIPanel clips) overlapping that panel's clip area.
    /// </summary>
    public bool isVisible
    {
        get
        {
            if (!gameObject.activeInHierarchy)
            {
                return false;
            }
            UIPanel panel = null;
            for (Transform t = transform.parent; t != null && panel == null; t = t.parent)
            {
                panel = t.GetComponent<UIPanel>();
            }
            return panel == null || panel.IsVisible(this);
        }
    }
}
