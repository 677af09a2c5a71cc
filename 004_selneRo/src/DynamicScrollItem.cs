using UnityEngine;

/// <summary>
/// One row of a DynamicScrollView: its size, the data index it shows and whether it is in use.
/// The widget and the size come from the XDataDynamicScrollItem placeholder.
/// </summary>
public class DynamicScrollItem : MonoBehaviour
{
    /// <summary>
    /// The row's container; the view asks it whether the row is on screen.
    /// </summary>
    public UIWidget widget;

    public float width;

    public float height;

    /// <summary>
    /// Extra height of the row; a negative value leaves that much room below it.
    /// </summary>
    public float extraHeight;

    /// <summary>
    /// Index in the view's data list; -1 while pooled.
    /// </summary>
    public int dataIndex = -1;

    public bool isUsing;

    /// <summary>
    /// Sets the row's extra height (negative: room left below it while the row is opened).
    /// </summary>
    public void SetExtraParam(float extra)
    {
        extraHeight = extra;
    }

    /// <summary>
    /// The row back to its own height.
    /// </summary>
    public void Reset()
    {
        extraHeight = 0f;
    }

    void Awake()
    {
        XDataDynamicScrollItem data = GetComponent<XDataDynamicScrollItem>();
        if (data != null)
        {
            widget = data.widget;
            width = data.width;
            height = data.height;
        }
        if (widget == null)
        {
            widget = GetComponent<UIWidget>();
        }
    }
}
