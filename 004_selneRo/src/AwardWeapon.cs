/*
 * Fills a 2D weapon award slot made of an icon texture and a name label, both read from an
 * XDataAwardWeapon on the same object. Both ShowItemInfo overloads set the icon first. If
 * BattlePropManager knows the item, they then build the label from the first hero that
 * WeaponHelper lists for the weapon, followed by UI string 3009; the three-argument form also
 * calls the base and appends the limit text. SetShow and SetBelong both work on the same name
 * label.
 */
using System.Collections.Generic;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.Prop;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using cybeZo;

/// <summary>
/// 
/// 
/// 类描述:装备预览面板
/// 创建时间: 2015/3/8 20:41:13
/// </summary>
public class AwardWeapon : BaseAward
{
    private UITexture mIconTex;
    private UILabel mNameLabel;

    protected override void Awake()
    {
        base.Awake();
        XDataAwardWeapon pXData = this.GetComponent<XDataAwardWeapon>();
        if (null != pXData)
        {
            this.enabled = pXData.enabled;
            mIconTex = pXData.icon;
            mNameLabel = pXData.name;
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        if (itemId > 0)
        {
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            // The icon is set before the prop check, so an id missing from BattlePropManager still
            // gets an icon when the slot size allows it.
            SetIcon(itemId);

            if (prop != null)
            {
                List<DynamicCharactorData> heroList = selneRo.DataManager.WeaponData.WeaponHelper.GetWeaponCanUseHeroDataList(itemId);
                // Only the first hero is named; a null or empty list, or a null first entry,
                // leaves the label unchanged.
                if (heroList != null && heroList.Count > 0 && heroList[0]!=null)
                {
                    string name = heroList[0].Name + UIStringHelper.GetUIStringInfo(3009);
                    SetName(name);
                }
            }
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount, string limitTime)
    {
        base.ShowItemInfo(itemId, itemCount, limitTime);
        if (itemId > 0)
        {
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            SetIcon(itemId);

            if (prop != null)
            {
                List<DynamicCharactorData> heroList = selneRo.DataManager.WeaponData.WeaponHelper.GetWeaponCanUseHeroDataList(itemId);
                if (heroList != null && heroList.Count > 0 && heroList[0] != null)
                {
                    // limitTime is appended exactly as given, with no separator, after the hero
                    // name and string 3009.
                    string name = heroList[0].Name + UIStringHelper.GetUIStringInfo(3009) + limitTime;
                    SetName(name);
                }
            }
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        // Unlike SetBelong, this reads mNameLabel without a null check, so the label must have
        // been assigned in Awake.
        NGUITools.SetActive(mNameLabel.cachedGameObject, bShowDesc);
    }

    public override void SetBelong(bool bBelongDesc)
    {
        base.SetBelong(bBelongDesc);
        if (mNameLabel)
        {
            // This replaces whatever name ShowItemInfo wrote; calling ShowItemInfo afterwards
            // writes the hero name back.
            this.SetLabelContent(mNameLabel, "( " + UIStringHelper.GetUIStringInfo(104) + " )");
        }
    }

    #region 图标设置函数
    /// <summary>
    /// Only the MID size loads a texture, fetched from TextureResMgr by item id; SMALL and BIG
    /// leave the icon untouched.
    /// </summary>
    private void SetIcon(int itemId)
    {
        if (this.mSize == AwardItemSize.SMALL)
        {
        }
        else if (this.mSize == AwardItemSize.MID)
        {
            AwardWeapon.SetWeaponIcon(mIconTex, itemId);
        }
        else if (this.mSize == AwardItemSize.BIG)
        {
        }
    }

    private void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
    #endregion
}
