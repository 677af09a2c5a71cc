/*
 * Sends clicks on price widgets to one shared listener, tagged with a price type. It also fades
 * price widgets by setting their alpha and re-lays out the NGUI table or grid on a root object.
 * Init must run before Reposition, or there is nothing to lay out. AddOnClickListener can be
 * called before or after subscribers attach, because each click handler reads mOnClickPrice only
 * when the click happens.
 */
using UnityEngine;

public class BasePriceDisplay : MonoBehaviour {

    public event UnityEngine.Events.UnityAction<BasePriceType> onClickPrice
    {
        add
        {
            mOnClickPrice += value;
        }
        remove
        {
            if (mOnClickPrice != null)
            {
                mOnClickPrice -= value;
            }
        }
    }
    private UITable mTable;
    private UIGrid mGrid;
    private UnityEngine.Events.UnityAction<BasePriceType> mOnClickPrice;
    public const int MAX_INVALID_PRICE = 999999;
    public void Init(GameObject root)
    {
        if (root != null)
        {
            // A UITable on the root wins, and the grid is looked up only when there is no table.
            // At most one of the two is set, and Reposition uses that one.
            mTable = root.GetComponent<UITable>();
            if (mTable == null)
            {
                mGrid = root.GetComponent<UIGrid>();
            }
        }
    }

    public void AddOnClickListener(GameObject go, BasePriceType type)
    {
        if (go)
        {
            // Assigning onClick replaces any earlier handler on that object rather than adding
            // one. The lambda captures type, so each object reports the price type it was
            // registered with.
            UIEventListener.Get(go).onClick = (go1) =>
            {
                if (mOnClickPrice != null)
                {
                    mOnClickPrice(type);
                }
            };
        }
    }

    public void AddOnClickListener(GameObject[] gos, BasePriceType type)
    {
        if (gos != null)
        {
            for (int i = 0; i < gos.Length; i++)
            {
                AddOnClickListener(gos[i], type);
            }
        }
    }

    public void ShowState(GameObject go, BasePriceType type, float alpha)
    {
        // Only diamond and coin types change alpha; any other type leaves the object as it is.
        if (type == BasePriceType.BPT_DRAMOND)
        {
            SetState(go, alpha);
        }
        else if (type == BasePriceType.BPT_COIN)
        {
            SetState(go, alpha);
        }
    }

    public static void SetState(GameObject obj, float alpha)
    {
        if (obj == null)
            return;

        // A widget on the object itself takes precedence, and children are faded only when the
        // object has none. MarkAsChanged makes NGUI redraw with the new alpha.
        UIWidget widget = obj.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = alpha;
            widget.MarkAsChanged();
            return;
        }

        UIWidget[] widgets = obj.GetComponentsInChildren<UIWidget>();
        if (widgets != null)
        {
            for (int j = 0, jmax = widgets.Length; j < jmax; ++j)
            {
                widgets[j].alpha = alpha;
                widgets[j].MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// 判断是否为有效值
    /// </summary>
    public static bool IsValid(int price)
    {
        // Both bounds are exclusive: 0 and 999999 are rejected, while 1 and 999998 pass.
        return price < MAX_INVALID_PRICE && price > 0;
    }

    /// <summary>
    /// 判断是否为有折扣
    /// </summary>
    public static bool HasDiscount(int pre, int dis)
    {
        // Equal prices count as no discount: pre 100 with dis 100 gives false, and dis 80 gives
        // true.
        return dis < pre;
    }

    public void Reposition()
    {
        if (mGrid != null)
        {
            mGrid.Reposition();
        }
        else if (mTable != null)
        {
            mTable.Reposition();
        }
    }
}
