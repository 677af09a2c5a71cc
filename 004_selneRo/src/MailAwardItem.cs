/*
 * Renders one mail attachment as either a text label or an award icon. ShowAwardInfo stores the
 * MailItem, removes earlier icons, then picks a branch by type. The three voucher types show the
 * prop's name in the label. Every other type instantiates a small award prefab under mRoot,
 * carrying the item id and count.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

public class MailAwardItem : MonoBehaviour
{
    private GameObject mRoot;
    private UILabel mCommonLb;

    /// <summary>
    /// Set only by ShowAwardInfo; it stays null before the first call and is unchanged by a null
    /// argument.
    /// </summary>
    public MailItem data
    {
        get;
        private set;
    }

	private void Awake()
	{
        XDataMailAwardItem xData = GetComponent<XDataMailAwardItem>();
        if (xData != null)
        {
            this.enabled = xData.enabled;

            mRoot = xData.root;
            // 代金券
            mCommonLb = xData.common;
        }
	}

    public void ShowAwardInfo(MailItem info)
    {
        if (info == null)
        {
            return;
        }

        this.data = info;

        // Cleared in both branches, so a voucher shown on a reused entry leaves no icon behind.
        ClearAwardItem();

        // 奖励
        if (data.type == MailItemType.MAIL_ITEM_VOUCHER
            || data.type == MailItemType.MAIL_ITEM_GOLD_VOUCHER
            || data.type == MailItemType.MAIL_ITEM_DIAMOND_VOUCHER)
        {
            // 代金券
            UITools.SetActive(mCommonLb.cachedGameObject, true);
            // Vouchers show only the prop's name; the count is not displayed.
            SetCommonInfo(data);
        }
        else
        {
            UITools.SetActive(mCommonLb.cachedGameObject, false);
            AddAwardItem(mRoot, data.id, data.count);
        }
    }
    

    // 设置属性
    private void SetCommonInfo(MailItem info)
    {
        if (info == null)
        {
            return;
        }

        string name = string.Empty;

        // An unknown id leaves the label empty.
        BattleProp data = TSingleton<BattlePropManager>.GetInstance().GetData(info.id);
        if (data != null)
        {
            name = data.Name;
        }

        if (mCommonLb)
        {
            mCommonLb.text = name;
        }
    }

    // 设置材料
    private void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        // If no prefab exists for the id, nothing is added and mRoot stays empty after the clear.
        GameObject prefab = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.SMALL, itemId);
        if (prefab != null && root != null)
        {
            GameObject go = NGUITools.AddChild(root.gameObject, prefab);
            if (go != null)
            {
                go.SetActive(true);

                BaseAward increment = go.GetComponent<BaseAward>();
                if (increment != null)
                {
                    // The count reaches the award component here, unlike the voucher branch.
                    increment.ShowItemInfo(itemId, itemCount);
                }
            }
        }
    }

    private void ClearAwardItem()
    {
        if (mRoot != null)
        {
            UITools.DestroyImmediateChildren(mRoot.transform);
        }
    }
}
