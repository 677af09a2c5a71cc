/*
 * Shows one gem stack in a list. Awake copies widget references from a sibling XDataGemItem and
 * finds the equipped tag by child path. UpdateItemInfo then looks up the gem's static data in the
 * gem system and fills in the icon, frame, attribute text, count and equipped tag. OnSelected only
 * toggles the highlight, so the caller tracks which item is selected.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others.GemSystem;
using cybeZo;

public class GemItem : MonoBehaviour
{
    private UITexture mIconTex;
    private UITexture mFrameTex;
    private UILabel mCountLb;
    private GameObject mChoosedObj;
    private UILabel mAttrValueLb;
    private UILabel mAttrDescLb;
    private GameObject mEquippedTag;

    public SameGemItemInfo mItemInfo;
    private bool mIsSelected;

    void Awake()
    {
        XDataGemItem xDataGemItem = this.GetComponent<XDataGemItem>();
        // Without XDataGemItem the widget fields stay null, and the label writes below are guarded
        // for that case.
        if (xDataGemItem != null)
        {
            this.enabled = xDataGemItem.enabled;
            mIconTex = xDataGemItem.icon;
            mFrameTex = xDataGemItem.frame;
            mCountLb = xDataGemItem.count;
            mAttrValueLb = xDataGemItem.AttrValue;
            mChoosedObj = xDataGemItem.ChooseObj;
            mAttrDescLb = xDataGemItem.AttrDesc;
        }
        Init();
    }

    void Init()
    {
        InitComponent();
    }

    void InitComponent()
    {
        Transform trans = transform;
        mEquippedTag = UITools.GetUIGameObject(trans, "Icon/GemIcon/Label");
    }

    public void UpdateItemInfo(SameGemItemInfo Item)
    {
        // A null item is ignored, so the previous display and mItemInfo stay as they were.
        if (Item == null) return;
        mItemInfo = Item;
        GemItemInfo gemInfo = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(Item.itemID);
        // If the ID has no static info, the icon, frame and attribute text keep their old values,
        // but the count and equipped tag still update.
        if (gemInfo != null)
        {
            BaseAward.SetGemIcon(mIconTex, gemInfo.icon);
            BaseAward.SetGemFrame(mFrameTex, gemInfo.icon, gemInfo.level);

            if (mAttrDescLb)
                mAttrDescLb.text = gemInfo.attributeInfo.attributeName;

            if (mAttrValueLb)
            {
                // A value of 5 prints "+5.00%" for percent gems and "+5.00" for all others.
                if (gemInfo.attributeInfo.addType == GemAttributeInfo.AddType.Percent)
                    mAttrValueLb.text = string.Format("+{0}%", gemInfo.attributeInfo.value.ToString("0.00"));
                else
                    mAttrValueLb.text = string.Format("+{0}", gemInfo.attributeInfo.value.ToString("0.00"));
            }
        }

        if (mCountLb)
            mCountLb.text = string.Format("x{0}", mItemInfo.itemCount);

        UITools.SetActive(mEquippedTag, (mItemInfo.itemTag == SameGemItemInfo.ItemTag.Equip));
    }

    public void OnSelected(bool bSelected)
    {
        mIsSelected = bSelected;
        UITools.SetActive(mChoosedObj, mIsSelected);
    }
}
