/*
 * Shows one entry of a suit. ShowSuitInfo clears any award icon under mRoot, adds one extra-large
 * award for the item, and writes a label with the prop name and count. If the store data has an
 * entry for the item that TimeLimitItemMgr marks permanent, an extra localized line is added and
 * the entry is dimmed to 0.6 alpha.
 */
using UnityEngine;
using System.Text;

using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

using selneRo.GameLogic.UILogic;
using cybeZo;

using selneRo.GameLogic.Store;
using selneRo.GameLogic;

public class PackageListItemSuit : MonoBehaviour 
{
	#region 引用
	private GameObject mRoot;
	private UILabel mDescLb;
	private UIWidget mWgt;
	#endregion

	
	void Awake() 
	{
		InitXData();
	}
	
	private void InitXData() 
	{
		XDataPackageListItemSuit mXData = base.GetComponent<XDataPackageListItemSuit>();
		if (mXData != null) 
		{
			base.enabled = mXData.enabled;
			mRoot = mXData.root;
			mDescLb = mXData.desc;
		}
		mWgt = transform.GetComponent<UIWidget>();
	}

	public void ShowSuitInfo(ItemSuitParam suit)
	{
		if(mRoot == null)	return;

		ClearAwardItem();
		AddAwardItem(mRoot,suit.itemID,suit.itemCount);

		SetStoreInfo(suit.itemID,suit.itemCount);
	}

	private void SetStoreInfo(int itemId,int itemCount)
	{
		// Resets to full alpha first so a dimmed state from an earlier call does not carry over.
		if(mWgt)
			mWgt.alpha = 1f;

		StringBuilder sb = new StringBuilder();
		AbstractProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
		if(prop != null)
		{
			// Example: a prop named Hat with count 3 gives "Hat*3". If the prop is unknown, this
			// part is left empty.
			sb.AppendFormat("{0}*{1}",prop.Name,itemCount);
		}

		// Looks up a store entry with the same ItemID; it is used only for the permanence check.
		StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetDataByFunc(
			data=>{ return data.ItemID == itemId; });

		if(item != null 
		    && TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(item.Beloning,item.ItemID))
		{
			sb.AppendFormat("\n{0}",UIStringHelper.GetUIStringInfo(104));
			if(mWgt) mWgt.alpha = 0.6f;
		}

		if(mDescLb)
			mDescLb.text = sb.ToString();
	}

	private void AddAwardItem(GameObject root,int itemId,int itemCount)
	{
		GameObject awardPrefab = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.XL,itemId);
		if(awardPrefab != null && root != null)
		{
			GameObject go = NGUITools.AddChild(root.gameObject, awardPrefab);
			if(go != null)
			{
				go.SetActive(true);
				BaseAward award = go.GetComponent<BaseAward>();
				if(award != null)
				{
					award.ShowItemInfo(itemId,itemCount);
					award.SetShow(false);
				}
			}
		}
	}

	private void ClearAwardItem()
	{
		// Destroys children from last to first so the indices stay valid. DestroyImmediate empties
		// the root at once, before AddAwardItem adds the new child in the same call.
		if(mRoot != null)
		{
			//倒序删除
			for (int i = mRoot.transform.childCount - 1; i >= 0; i--) 
			{
				DestroyImmediate(mRoot.transform.GetChild(i).gameObject);
			}
		}
	}
}
