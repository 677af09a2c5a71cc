/*
 * Shows a card-type award. Awake takes the name label, card texture and description object from a
 * sibling XDataAwardCard. The ShowItemInfo overloads look the item up in BattlePropManager and
 * fill the card texture (CARD resource type, keyed by the prop's Icon) and the name. SetShow
 * toggles the name label with the description flag.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.UIDataManager;

public class AwardCard : BaseAward
{
    private UILabel mNameLb;
    private UITexture mCardTex;
    private GameObject mDescTag;

    protected override void Awake()
    {
        base.Awake();
        // Without an XDataAwardCard the widget fields stay null and enabled keeps its current
        // value.
        XDataAwardCard xdata = GetComponent<XDataAwardCard>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            mNameLb = xdata.name;
            mDescTag = xdata.desc;
            mCardTex = xdata.card;
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount, string limitTime)
    {
        base.ShowItemInfo(itemId, itemCount, limitTime);
        BattleProp pProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        // An itemId with no prop data leaves the texture and label as they were after the base
        // call.
        if (pProp != null)
        {
            BaseAward.SetTextureContent(mCardTex, TextureResMgr.Instance.GetTexture(TextureResType.CARD, pProp.Icon));
            // limitTime is appended straight after the name with no separator.
            string sName = pProp.Name + limitTime;
            SetLabelContent(mNameLb, sName);
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        base.ShowItemInfo(itemId, itemCount);
        BattleProp pProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        if (pProp != null)
        {
            BaseAward.SetTextureContent(mCardTex, TextureResMgr.Instance.GetTexture(TextureResType.CARD, pProp.Icon));
            SetLabelContent(mNameLb, pProp.Name);
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        if (mNameLb)
        {
            NGUITools.SetActive(mNameLb.cachedGameObject, bShowDesc);
        }
    }
}
