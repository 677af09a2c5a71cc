/*
 * Shows a gold award as a number. The label and description object come from a sibling
 * XDataAwardGold. ShowItemInfo writes itemCount for positive ids, SetShow shows or hides the
 * description, and SetScale applies the scale to the Content/Icon child too.
 */
using UnityEngine;

public class AwardGold : BaseAward 
{
    private UILabel mNumLabel;
    private GameObject mDescObj; 

    protected override void Awake()
    {
        base.Awake();
        XDataAwardGold xdata = GetComponent<XDataAwardGold>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            mNumLabel = xdata.num;
            mDescObj = xdata.desc;
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        base.ShowItemInfo(itemId, itemCount);

        // Ids of 0 or below keep whatever count was shown before.
        if (itemId > 0)
        {
            SetNum(itemCount);
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        NGUITools.SetActive(mDescObj, bShowDesc);
    }

    public override void SetScale(Vector3 scale)
    {
        base.SetScale(scale);
        // Only the base scaling happens when Content/Icon cannot be found.
        Transform iconBg = transform.FindChild("Content/Icon");
        if (iconBg != null)
        {
            iconBg.localScale = scale;
        }
    }

    private void SetNum(int count)
    {
        SetLabelContent(mNumLabel, count.ToString());
    }
}
