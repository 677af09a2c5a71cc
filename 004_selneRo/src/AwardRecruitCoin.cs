/*
 * Fills an award widget for recruit coins. Awake copies the enabled flag, a texture and the name
 * label from an XDataAwardRecruitCoin on the same object. ShowItemInfo writes the prop's name with
 * an " xN" suffix for counts above one. The texture is stored in mIconSpt, but nothing here
 * assigns it an image.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class AwardRecruitCoin : BaseAward
{
    UITexture mIconSpt;
    UILabel mNameLabel;

    public AwardRecruitCoin()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        XDataAwardRecruitCoin tData = this.GetComponent<XDataAwardRecruitCoin>();
        if (tData != null)
        {
            this.enabled = tData.enabled;

            mIconSpt = tData.icon;
            mNameLabel = tData.name;

        }
    }


    public override void ShowItemInfo(int itemId, int itemCount)
    {
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

            if (battleProp != null)
            {
                string strContent = battleProp.Name;
                // A count of 10 gives "<name> x10", while a count of one, zero or below shows the
                // name alone.
                if (itemCount > 1)
                {
                    strContent += " x" + itemCount;
                }
                SetName(strContent);
            }
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        // The check covers a missing XDataAwardRecruitCoin, where the label is never assigned.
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
