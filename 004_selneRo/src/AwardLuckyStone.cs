/*
 * Fills an award widget for a lucky-stone prop. Awake copies the enabled flag, icon sprite and
 * name label from an XDataAwardLuckyStone on the same object, and ShowItemInfo writes the prop's
 * name with an " xN" suffix when more than one is awarded. The sprite is kept in mIconSpt, but no
 * method here changes it.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class AwardLuckyStone : BaseAward
{
    UISprite mIconSpt;
    UILabel mNameLabel;

    public AwardLuckyStone()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        XDataAwardLuckyStone tData = this.GetComponent<XDataAwardLuckyStone>();
        if(tData != null)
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
                // A count of 5 gives "<name> x5", while a count of 1, 0 or below leaves the bare
                // name.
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
        // Skipped when Awake found no XDataAwardLuckyStone, but the base widget is still toggled
        // first.
        if(mNameLabel)
        {
            NGUITools.SetActive(mNameLabel.cachedGameObject, bShowDesc);
        }
    }

    void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
}
