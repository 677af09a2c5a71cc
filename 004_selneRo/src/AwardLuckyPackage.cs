/*
 * Shows a lucky-package prop's name in an award widget. Awake takes the enabled flag and name
 * label from an XDataAwardLuckyPackage on the same object, and ShowItemInfo writes the name of the
 * prop found by id. No icon is set and the count is not shown.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class AwardLuckyPackage : BaseAward
{
    UILabel mNameLabel;

    public AwardLuckyPackage()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        XDataAwardLuckyPackage tData = this.GetComponent<XDataAwardLuckyPackage>();
        if (tData != null)
        {
            this.enabled = tData.enabled;
            mNameLabel = tData.name;

        }
    }


    /// <summary>
    /// itemCount is ignored here, and an id of zero or below, or one BattlePropManager doesn't
    /// find, leaves the label as it was.
    /// </summary>
    public override void ShowItemInfo(int itemId, int itemCount)
    {
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

            if (battleProp != null)
            {
                string strContent = battleProp.Name;
                SetName(strContent);
            }
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        // The check covers a missing XDataAwardLuckyPackage, where Awake never assigns the label.
        if (mNameLabel)
        {
            NGUITools.SetActive(mNameLabel.cachedGameObject, bShowDesc);
        }
    }

    void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
}
