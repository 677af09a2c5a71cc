/*
 * Menu entry that takes its enabled flag and its selected and unselected labels from a sibling
 * XDataDynamicMenuItem on Awake. SetItemName writes the same text to whichever labels were found.
 */
using UnityEngine;

public class DynamicMenuItem : MonoBehaviour
{
    private UILabel mSelectedLb = null;
    private UILabel mUnselectedLb = null;

    void Awake()
    {
        XDataDynamicMenuItem data = this.GetComponent<XDataDynamicMenuItem>();
        if (data != null)
        {
            enabled = data.enabled;
            mSelectedLb = data.selected;
            mUnselectedLb = data.unselected;
        }
    }
    //设置标签名称
    public void SetItemName(string name)
    {
        if (mSelectedLb)
        {
            mSelectedLb.text = name;
        }
        if (mUnselectedLb)
        {
            mUnselectedLb.text = name;
        }
    }

}
