/*
 * Centres the children of a UITable on this object's starting local position. It sums the sizes of
 * the active children plus padding along one axis and shifts the transform back by half that
 * total. The table's columns set the axis: a positive count means vertical, zero means horizontal.
 * Awake positions the children once and disables the component. Setting IsRepositionNow to true
 * re-enables it, so LateUpdate repositions once more and disables it again. The child count is
 * read once, in _Init.
 */
using UnityEngine;

public class UICenterShow : MonoBehaviour
{


    protected bool mResposition = false;

    public bool IsRepositionNow { set { if (value) { mResposition = true; enabled = true; } } }

    protected Direction direction = Direction.Horizontal;

    private Transform mTrans = null;

    private UITable mTable = null;

    private Vector3 initLocalPosition = Vector3.zero;

    private float offsetX = 0;
    private float offsetY = 0;

    int columnsValue = 0;
    int childCount = 0;

    public void Reposition()
    {
        _ResetPosition();
        //----------------
        float tmpTotalWidth = 0;

        int i = 0;
        for (; i < childCount; ++i)
        {
            Transform t = mTrans.GetChild(i);

            if (t.gameObject.activeSelf)
            {
                UIWidget label = t.GetComponent<UIWidget>();
                if (direction == Direction.Horizontal)
                {
                    // Each active child adds its widget width plus padding on both sides. With
                    // padding.x 5 and widths 100 and 80, the total is 210, so the object moves 105
                    // to the left.
                    tmpTotalWidth += (offsetX * 2 + label.width);
                }
                else if (direction == Direction.Vertical)
                {
                    tmpTotalWidth += (offsetY * 2 + label.height);
                }
            }
        }
        if (i >= childCount)
        {
            if (direction == Direction.Horizontal)
            {
                mTrans.localPosition = new Vector3(mTrans.localPosition.x - tmpTotalWidth * 0.5f,
                                                mTrans.localPosition.y,
                                                mTrans.localPosition.z);
            }
            else if (direction == Direction.Vertical)
            {
                mTrans.localPosition = new Vector3(mTrans.localPosition.x,
                                                mTrans.localPosition.y - tmpTotalWidth * 0.5f,
                                                mTrans.localPosition.z);
            }
        }
    }

    void _ResetPosition()
    {
        // Restoring the initial position first keeps repeated calls from adding their shifts
        // together.
        mTrans.localPosition = initLocalPosition;
    }

    void Awake()
    {
        _Init();
        Reposition();
        enabled = false;
    }

    void _Init()
    {
        mTrans = transform;
        initLocalPosition = mTrans.localPosition;
        mTable = transform.GetComponent<UITable>();

        offsetX = mTable.padding.x;
        offsetY = mTable.padding.y;
        columnsValue = mTable.columns;

        // A negative column count matches neither branch and keeps the default horizontal axis.
        if (columnsValue > 0)
        {
            direction = Direction.Vertical;
        }
        else if (columnsValue == 0)
        {
            direction = Direction.Horizontal;
        }

        childCount = mTrans.childCount;
    }

    void LateUpdate()
    {
        if (mResposition)
        {
            Reposition();
        }

        enabled = false;
    }

    public enum Direction
    {
        Horizontal,
        Vertical
    }
    
}
