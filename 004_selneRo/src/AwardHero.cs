/*
 * Shows a hero award. The widgets come from a sibling XDataAwardHero. ShowItemInfo picks an icon
 * by the award's size (head icon at Size100, default skin at Size50) and writes the hero name from
 * BattlePropManager, optionally followed by a limit-time string. SetBelong replaces the name with
 * a bracketed UI string.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

public class AwardHero : BaseAward {
    private UITexture mIconTex; 
    private UILabel mNameLabel;

    protected override void Awake()
    {
        base.Awake();
        XDataAwardHero xdata = GetComponent<XDataAwardHero>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            mIconTex = xdata.icon;
            mNameLabel = xdata.name;
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        if (itemId > 0)
        {
            BattleProp pProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            // The icon is set from itemId alone, so it appears even when no prop data exists; only
            // the name depends on pProp.
            SetIcon(itemId);
            if (pProp != null)
            {
                string strName = pProp.Name;      
                SetName(strName);
            }
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount, string limitTime)
    {
        base.ShowItemInfo(itemId, itemCount, limitTime);

        if (itemId > 0)
        {
            BattleProp pProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            SetIcon(itemId);
            // Because this starts empty, a missing prop still shows limitTime on its own.
            string strName = string.Empty;
            if (pProp != null)
            {
                strName = pProp.Name;
            }

            strName += limitTime;
            SetName(strName);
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

    public override void SetBelong(bool bBelongDesc)
    {
        base.SetBelong(bBelongDesc);
        if (mNameLabel)
        {
            // The label becomes UI string 104 wrapped as "( ... )", which overwrites any name set
            // by ShowItemInfo; the bBelongDesc value does not change this text.
            SetLabelContent(mNameLabel, "( " + UIStringHelper.GetUIStringInfo(104) + " )");
        }
    }

    private void SetIcon(int itemId)
    {
        // Only Size100 and Size50 set a texture; Size150 and any other size leave mIconTex as it
        // was.
        if (mSize == AwardItemSize.Size150)
        {
        }
        else if (mSize == AwardItemSize.Size100)
        {
            SetHeroHeadIcon(mIconTex, itemId);
        }
        else if (mSize == AwardItemSize.Size50)
        {
            SetHeroDefaultSkin(mIconTex, itemId);
        }
    }

    private void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
}
