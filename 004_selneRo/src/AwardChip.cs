/*
 * Shows a chip award. The widget references come from a sibling XDataAwardChip. ShowItemInfo looks
 * the item up in BattlePropManager, picks the chip icon from the prop's class type, and writes the
 * name with an optional count suffix.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.Chip;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

public class AwardChip : BaseAward
{
    private UISprite mIconSpt;
    private UILabel mNameLabel;

    protected override void Awake()
    {
        base.Awake();
        XDataAwardChip xdata = GetComponent<XDataAwardChip>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            mIconSpt = xdata.icon;
            mNameLabel = xdata.name;
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        // Ids of zero or below, and ids without prop data, leave the icon and name unchanged.
        if (itemId > 0)
        {
            var chipProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            if (chipProp != null)
            {
                SetIcon(chipProp.ClassType);
                string strName = chipProp.Name;

                // Counts above one add a suffix, so a prop named "Chip" with itemCount 3 shows
                // "Chip x3"; a count of 0 or 1 shows the bare name.
                if (itemCount > 1)
                {
                    strName += " x" + itemCount;
                }

                SetName(strName);
            }
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        if (mNameLabel)
        {
            NGUITools.SetActive(mNameLabel.cachedGameObject, bShowDesc);
        }
    }

    /// <summary>
    /// EnumHelper.ChipTypeOf converts the prop class type to a chip type before UITools picks the
    /// sprite.
    /// </summary>
    private void SetIcon(selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType classType)
    {
        UITools.SetChipIcon(mIconSpt, selneRo.Project.Helper.EnumHelper.ChipTypeOf(classType));
    }

    private void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
}
