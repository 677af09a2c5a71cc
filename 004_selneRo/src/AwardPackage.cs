/*
 * Shows a package prop's name in an award widget. Awake takes the enabled flag and name label from
 * an XDataAwardPackage on the same object, and ShowItemInfo writes the name of the prop found by
 * id, ignoring the count.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class AwardPackage : BaseAward
{
    UILabel mNameLabel;

    public AwardPackage()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        XDataAwardPackage tData = this.GetComponent<XDataAwardPackage>();
        if (tData != null)
        {
            this.enabled = tData.enabled;

            mNameLabel = tData.name;
        }
    }


    public override void ShowItemInfo(int itemId, int itemCount)
    {
        // Ids of zero or below, and ids with no prop in BattlePropManager, leave the label
        // unchanged.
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
        // Skipped when Awake found no XDataAwardPackage and the label is null, but the base widget
        // is still toggled first.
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
