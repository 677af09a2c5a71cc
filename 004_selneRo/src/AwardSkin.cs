/*
 * Fills an award widget for a hero skin, with a size-dependent picture and a name that may carry a
 * time limit or an ownership note. Awake copies the enabled flag, texture, name label and
 * description object from an XDataAwardSkin. ShowItemInfo draws the picture by item id and writes
 * the prop name. The inherited mSize decides which picture SetIcon draws, so it must already hold
 * the intended size when ShowItemInfo runs.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class AwardSkin : BaseAward 
{
    UITexture mIconTex;
    UILabel mNameLabel;
    GameObject mDescObj;

    public AwardSkin()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        XDataAwardSkin tData = this.GetComponent<XDataAwardSkin>();
        if (tData != null)
        {
            this.enabled = tData.enabled;

            mIconTex = tData.icon;
            mNameLabel = tData.name;
            mDescObj = tData.desc;
        }
    }


    public override void ShowItemInfo(int itemId, int itemCount)
    {
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

            // The picture is drawn even when the prop lookup fails, since SetIcon needs only the
            // id.
            this.SetIcon(itemId);
            if (battleProp != null)
            {
                string strContent = battleProp.Name;
                this.SetName(strContent);
            }
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount, string limitTime)
    {
        // The base overload runs first, and this one then draws the picture and writes the name.
        base.ShowItemInfo(itemId, itemCount, limitTime);
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

            this.SetIcon(itemId);
            string strContent = string.Empty;
            if (battleProp != null)
            {
                strContent = battleProp.Name;
            }
            // limitTime is appended with no separator, so "Knight" plus " (limited)" gives "Knight
            // (limited)". With no prop found, the label holds limitTime alone.
            strContent += limitTime;
            this.SetName(strContent);
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        NGUITools.SetActive(mDescObj, bShowDesc);
    }

    public override void SetBelong(bool bBelongDesc)
    {
        base.SetBelong(bBelongDesc);
        if (mNameLabel)
        {
            // Replaces the name with UI string 104 wrapped in "( " and " )", so calling this after
            // ShowItemInfo overwrites the prop name.
            SetLabelContent(mNameLabel, "( " + selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(104) + " )");
        }
    }

    void SetIcon(int itemId)
    {
        // Big draws the skin's head and Big_2 its half body, while Normal and Big_3 draw nothing
        // here.
        if (mSize == AwardItemSize.Normal)
        {
        }
        else if (mSize == AwardItemSize.Big)
        {
            SetHeroSkinHead(this.mIconTex, itemId);
        }
        else if (mSize == AwardItemSize.Big_2)
        {
            SetHeroSkinHalfBody(this.mIconTex, itemId);
        }
    }

    void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
}
