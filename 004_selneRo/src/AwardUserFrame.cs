/*
 * Fills an award widget for a user frame. Awake copies the enabled flag, texture and name label
 * from an XDataAwardUserFrame. Both ShowItemInfo overloads draw the frame by item id and write the
 * prop name, and the three-argument one also appends a time limit. SetBelong replaces the name
 * with UI string 104 in brackets, and SetShow toggles the name label.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class AwardUserFrame : BaseAward
{
    UITexture mIconTex;
    UILabel mNameLabel;

    public AwardUserFrame()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        XDataAwardUserFrame tData = this.GetComponent<XDataAwardUserFrame>();
        if (tData != null)
        {
            this.enabled = tData.enabled;

            mIconTex = tData.icon;
            mNameLabel = tData.name;
        }
    }


    public override void ShowItemInfo(int itemId, int itemCount)
    {
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

            // Unlike the three-argument overload, this one draws the frame only when the prop
            // lookup succeeds.
            if (battleProp != null)
            {
                this.SetTex(itemId);
                this.SetName(battleProp.Name);
            }
        }
    }

    public override void SetBelong(bool bBelongDesc)
    {
        base.SetBelong(bBelongDesc);
        if (mNameLabel)
        {
            // Overwrites whatever name ShowItemInfo wrote, so the order of the two calls decides
            // which text remains.
            SetLabelContent(mNameLabel, "( " + selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(104) + " )");
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount, string limitTime)
    {
        // The base overload runs first. The frame is then drawn by id even if the prop is missing.
        base.ShowItemInfo(itemId, itemCount, limitTime);
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

            this.SetTex(itemId);
            string strContent = string.Empty;
            if (battleProp != null)
            {
                strContent = battleProp.Name;

            }
            // With no prop the label shows limitTime alone. Otherwise "Gold Frame" plus "
            // (limited)" gives "Gold Frame (limited)".
            strContent += limitTime;
            this.SetName(strContent);
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        // Skipped when Awake found no XDataAwardUserFrame and the label was never assigned.
        if (mNameLabel)
        {
            NGUITools.SetActive(mNameLabel.cachedGameObject, bShowDesc);
        }
    }

    void SetTex(int itemId)
    {
        // SetUserFrame draws the frame for this item id into mIconTex.
        SetUserFrame(mIconTex, itemId);
    }

    void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
}
