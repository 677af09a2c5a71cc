/*
 * Fills one share card for a store lucky-draw reward. ShowItemInfo rebuilds the award icon under
 * the item root and sets a "lucky" label, whose wording depends on ServerInfoManager.IsChina. It
 * also sets an item-name label. For Hero and HeroSkin props it loads a picture before running the
 * callback; for other props it runs the callback immediately. StoreLuckySharePanel passes its
 * OnLoadFinished as that callback, so the capture starts only once the card is fully drawn.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using System.Text;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using UnityEngine.Events;

public class StoreLuckyShareItem : MonoBehaviour
{
    private UILabel mItemNameLb;
    private UILabel mLuckyNameLb;
    private GameObject mItemRoot;
    private UITexture mTex;

    /// <summary>
    /// Copies widget references from a sibling XDataStoreLuckyShareItem; if that component is
    /// absent every field stays null and each use below is skipped.
    /// </summary>
    void Awake()
    {
        XDataStoreLuckyShareItem xdata = GetComponent<XDataStoreLuckyShareItem>();
        if (xdata != null)
        {
            this.enabled = xdata.enabled;
            mItemRoot = xdata.itemRoot;
            mItemNameLb = xdata.itemName;
            mLuckyNameLb = xdata.luckyName;
            mTex = xdata.tex;
        }
    }

    public void ShowItemInfo(StoreLuckySharePanel.ShareParam param, UnityEngine.Events.UnityAction callback)
    {
        if (mItemRoot != null)
        {
            // Old award icons are destroyed at once, so repeated calls do not stack icons before
            // AddItem adds the new one.
            UITools.DestroyImmediateChildren(mItemRoot.transform);
        }
        AddItem(param.itemID, param.itemCount);

        BattleProp vdata = TSingleton<BattlePropManager>.GetInstance().GetData(param.itemID);
        if (mLuckyNameLb != null)
        {
            // In China the label is built from the store entry for storeID, its name and its
            // discount price. Elsewhere it is built from the prop looked up by itemID.
            if (TSingleton<ServerInfoManager>.GetInstance().IsChina)
            {
                StoreItem sdata = TSingleton<GameStoreDataManager>.GetInstance().GetData(param.storeID);
                if (sdata != null)
                {
                    mLuckyNameLb.text = string.Format(UIStringHelper.GetUIStringInfo(ProtoTable.UIStringInfoTable.EIndex.LuckyShare), UIStringHelper.GetLanguageString(sdata.name), sdata.GetDiscountPrice_1());
                }
                else
                {
                    mLuckyNameLb.text = string.Empty;
                }
            }
            else
            {
                // When the prop is unknown, this branch leaves the label's previous text in place.
                if (vdata != null)
                {
                    StringBuilder builder = new StringBuilder();
                    // GamePlay props show the store-coupon string instead of their own name.
                    if (vdata.ClassType == PropClassType.GamePlay)
                    {
                        builder.Append(UIStringHelper.GetUIStringInfo(ProtoTable.UIStringInfoTable.EIndex.StoreCoupon));
                    }
                    else
                    {
                        builder.Append(vdata.Name);
                    }
                    // The count is appended only above one and with a "*" separator, so a name "X"
                    // with count 3 becomes "X*3".
                    if (param.itemCount > 1)
                    {
                        builder.Append("*" + param.itemCount);
                    }
                    mLuckyNameLb.text = string.Format(UIStringHelper.GetUIStringInfo(ProtoTable.UIStringInfoTable.EIndex.LuckyPlayer), builder.ToString());
                }
            }
        }

        if (mItemNameLb != null)
        {
            if (vdata != null)
            {
                StringBuilder builder = new StringBuilder();
                if (vdata.ClassType == PropClassType.GamePlay)
                {
                    builder.Append(UIStringHelper.GetUIStringInfo(ProtoTable.UIStringInfoTable.EIndex.StoreCoupon));
                }
                else
                {
                    builder.Append(vdata.Name);
                }
                if (param.itemCount > 1)
                {
                    // In this label the count follows the name with no separator, so "X" with
                    // count 3 becomes "X3".
                    builder.Append(param.itemCount);
                }
                if (param.limitTime > 0)
                {
                    // limitTime is divided by 86400 and rounded up to whole days, so 90000 gives
                    // 1.04 and then 2, and "(2" plus the day string and ")" is appended.
                    builder.Append(string.Format("({0}{1})", Mathf.CeilToInt(param.limitTime * 1.0f / (3600.0f * 24.0f)), UIStringHelper.GetUIStringInfo(ProtoTable.UIStringInfoTable.EIndex.Day)));
                }
                mItemNameLb.text = builder.ToString();
            }
        }
        // When the prop is unknown the callback runs at once, so the owning panel still learns
        // loading finished.
        if (vdata != null)
        {
            // For Hero props itemID is treated as a hero id whose default skin is fetched; for
            // HeroSkin props it is used directly as a skin id.
            if (vdata.ClassType == PropClassType.Hero)
            {
                HeroPictureManager.Instance.GetHeroDefaultSkin(param.itemID, delegate(Texture2D tex)
                {
                    // Unity's bool check also skips a destroyed texture, but the callback still
                    // runs.
                    if (mTex)
                    {
                        mTex.mainTexture = tex;
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else if (vdata.ClassType == PropClassType.HeroSkin)
            {
                HeroPictureManager.Instance.GetHeroSkinPicture(param.itemID, delegate(Texture2D tex)
                {
                    if (mTex)
                    {
                        mTex.mainTexture = tex;
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }
        else if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Instantiates the big-size award prefab for itemId under the item root and fills it with the
    /// id and count; nothing is added if the prefab or the root is missing.
    /// </summary>
    private void AddItem(int itemId, int itemCount)
    {
        GameObject prefab = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.Big, itemId);
        if (prefab != null && mItemRoot != null)
        {
            GameObject go = NGUITools.AddChild(mItemRoot, prefab);
            if (go != null)
            {
                BaseAward award = go.GetComponent<BaseAward>();
                if (award != null)
                {
                    award.ShowItemInfo(itemId, itemCount);
                    award.SetShow(false);
                }
            }
        }
    }


}
