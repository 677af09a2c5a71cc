/*
 * Drives one row of the package list. ShowItemInfo stores a StoreItem, fills in the name, icon and
 * ownership state, fills the collapsed price at the end of the frame, and builds one child per
 * suit entry under the grid root. Clicking the check button toggles the Desc section through
 * SetDetailState. That swaps the button caption, fills the detail price, and asks the owning
 * PackageListPanel to re-lay its table. A buy-result callback, registered in Awake and removed in
 * OnDestroy, redraws the row when its own item is bought successfully.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager.Error;

using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.GameLogic.Store;

using selneRo.GameLogic.UILogic;
using cybeZo;
using selneRo.Project;
using selneRo.Project.UIScript;
using selneRo.Project.Helper;

public class PackageListItem : MonoBehaviour 
{
	/// <summary>
	/// Grid root that holds one PackageListItemSuit child per suit entry; it is supplied by
	/// XDataPackageListItem.
	/// </summary>
	private Transform mRoot;
	private UILabel mNameLb;
	private UITexture mIconTex;
	/// <summary>
	/// Prefab cloned for each suit entry; it is loaded once in InitData.
	/// </summary>
	private GameObject itemPrefab;

	private UIGrid mGrid;
	private UIWidget mBg;
	private Transform mBtnTrans;
	private GameObject mDescTag;

	/// <summary>
	/// Owning list panel, looked up lazily on the first ShowItemInfo call and used to re-lay the
	/// table whenever the Desc section opens or closes.
	/// </summary>
	private PackageListPanel mPanel;

	/// <summary>
	/// Collapsed-row price, filled by DelayInit.
	/// </summary>
	private GameObject mPriceTag;
	private ManyPriceDisplay mPriceDisplay;

	/// <summary>
	/// Price inside the Desc section, shown only for unowned suits and filled by
	/// DelayShowDetailPrice.
	/// </summary>
	private GameObject mDetailPriceTag;
	private ManyPriceDisplay mDetailPriceDisplay;

	private UILabel mCheckBtnLb;

	private UIWidget mWgt;

	/// <summary>
	/// Shown in place of the detail price once the suit is owned.
	/// </summary>
	private GameObject mOwnTag;

	private GameObject mJumpBtn;

	//商店数据
	private StoreItem mStore;

	//行高
	private float mRowHeight;
	//背景高度
	private int mBgDefaultHeight;
	//按钮默认位置
	private Vector3 mBtnDefaultPos;

	/// <summary>
	/// True while the Desc section is shown; it changes only through SetDetailState.
	/// </summary>
	public bool isOpenDetail { get; private set; }

	/// <summary>
	/// InitXData supplies the grid and row height, and InitComponent captures the default
	/// background height and button position. SetTranform offsets from all of these, so both must
	/// run before any ShowItemInfo call.
	/// </summary>
	void Awake() 
	{
		InitXData();
		InitData();
		InitComponent();
		AddListener();
	}

	void OnDestroy()
	{
		RemoveListener();
	}
	
	private void InitXData() 
	{
		XDataPackageListItem mXData = base.GetComponent<XDataPackageListItem>();
		if (mXData != null) 
		{
			// Copies the configured enabled state from the XData component onto this row.
			base.enabled = mXData.enabled;
			mRoot = mXData.root;
			mNameLb = mXData.name;
			mIconTex = mXData.icon;
		}

		if(mRoot)
		{
			mGrid = mRoot.GetComponent<UIGrid>();
			if (mGrid != null)
			{
				// The grid's cell height is the amount added to the background for each extra row
				// of suits.
				mRowHeight = mGrid.cellHeight;
			}
		}		
	}

	private void InitData()
	{
		itemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["PackageListItemSuit"],typeof(GameObject));
	}

    private void InitComponent()
	{
		Transform mTrans = transform;

        mDescTag = UITools.GetUIGameObject(mTrans,"Desc");
        mBg = UITools.GetUIComponent<UIWidget>(mTrans, "Desc/BG");
		if(mBg)
		{
			// Unstretched background height. SetTranform always adds to this stored value, not to
			// the current height, so repeated calls do not accumulate.
			mBgDefaultHeight = mBg.height;
		}

        mBtnTrans = UITools.GetUIComponent<Transform>(mTrans, "Desc/Buttons");
		if(mBtnTrans)
		{
			// Default button position, which SetTranform shifts down from on every call.
			mBtnDefaultPos = mBtnTrans.localPosition;
		}

        mPriceTag = UITools.GetUIGameObject(mTrans,"Main/Grid");
        mDetailPriceTag = UITools.GetUIGameObject(mTrans,"Desc/Buttons/ButtonGrid");

        mCheckBtnLb = UITools.GetUIComponent<UILabel>(mTrans, "Main/Button_Check/Title");

        mWgt = GetComponent<UIWidget>();

        mOwnTag = UITools.GetUIGameObject(mTrans, "Desc/Buttons/Button_OK");

        mJumpBtn = UITools.GetUIGameObject(mTrans, "Desc/Buttons/Button_GO");
		if(mJumpBtn)
		{
			UIEventListener.Get(mJumpBtn).onClick = OnClickJump;
		}

        GameObject clickObj = UITools.GetUIGameObject(mTrans,"Main/Button_Check");
		if(clickObj)
		{
			 UIEventListener.Get(clickObj).onClick = OnClickItem;
		}
    }

	/// <summary>
	/// Waits until the end of the frame, fetches the ManyPriceDisplay once, then fills the
	/// collapsed price. ShowItemInfo starts it only while the row is active, because Unity cannot
	/// start coroutines on inactive objects.
	/// </summary>
	private IEnumerator DelayInit()
	{
		yield return new WaitForEndOfFrame();

		if(mPriceTag)
		{
			if(mPriceDisplay == null)
			{
				mPriceDisplay = mPriceTag.GetComponent<ManyPriceDisplay>();
			}
			if(mPriceDisplay != null)
			{
				ShowPrice(mPriceDisplay);
			}
		}
	}
	
	/// <summary>
	/// Only on the first call does it wait one frame, fetch the display and subscribe OnClickPrice,
	/// so the handler is added once. Later calls redraw the price immediately.
	/// </summary>
	private IEnumerator DelayShowDetailPrice()
	{
		if(mDetailPriceTag != null)
		{
			if(mDetailPriceDisplay == null)
			{
				yield return new WaitForEndOfFrame();

				mDetailPriceDisplay = mDetailPriceTag.GetComponent<ManyPriceDisplay>();
				if(mDetailPriceDisplay)
					mDetailPriceDisplay.onClickPrice += OnClickPrice;
			}
			
			if(mDetailPriceDisplay != null)
			{
				ShowPrice(mDetailPriceDisplay);
			}
		}
	}

	private void AddListener()
	{
		GameStoreStrategy.AddBuyGameStoreItemResultCallback(OnNotifyBuyResult);
	}

	private void RemoveListener()
	{
		// Removes the price click handler added in DelayShowDetailPrice, if that display was ever
		// found.
		if(mDetailPriceDisplay)
			mDetailPriceDisplay.onClickPrice -= OnClickPrice;

		GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(OnNotifyBuyResult);
	}

	/// <summary>
	/// Ignores results for other items and results that arrive while this row is hidden. A null
	/// error means success, and the row is then redrawn so ownership and prices reflect the
	/// purchase.
	/// </summary>
	private void OnNotifyBuyResult(int buyId, ErrorData error, int count)
	{
		if(mStore == null || !gameObject.activeInHierarchy || buyId != mStore.ID)
			return;

		//购买成功
		if(error == null)
		{
			ShowItemInfo(mStore);
		}
	}

	public void ShowItemInfo(StoreItem info)
	{
		if(mPanel == null)
		{
			mPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<PackageListPanel>();
		}

		// Hides the optional parts first so a reused row never keeps the jump button, detail price
		// or owned tag of its previous item.
		UITools.SetActive(mJumpBtn, false);
		UITools.SetActive(mDetailPriceTag, false);
		UITools.SetActive(mOwnTag,false);

		mStore = info;

		if (null != mStore)
		{
			bool isOwned = false;

			if (null != mNameLb)
				mNameLb.text = UIStringHelper.GetLanguageString(mStore.name.Replace("\\n", "\n"));

			// The prop type decides the extra controls. A LuckyItem gets the jump button; an
			// ItemSuit gets the detail price unless StorePackagePanel reports it owned; any other
			// type leaves all three hidden.
			AbstractProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(mStore.ItemID);
			if(prop != null)
			{
				//幸运礼包
				if(prop.ClassType == PropClassType.LuckyItem)
				{
					UITools.SetActive(mJumpBtn,true);
				}
                //套装
                else if (prop.ClassType == PropClassType.ItemSuit)
                {
                    //是否拥有
                    isOwned = StorePackagePanel.IsOwn(mStore);

                    //赠送拥有之后 价格隐藏
                    UITools.SetActive(mDetailPriceTag, !isOwned);
                }

				if(mIconTex)
				{
					mIconTex.mainTexture =  TextureResMgr.Instance.GetTexture(TextureResType.ICON, prop.Icon);
				}
			}

			// Owned rows are dimmed to 0.6 alpha; isOwned stays false for every non-suit item.
			if (null != mWgt) mWgt.alpha = isOwned ? 0.6f : 1f;
			UITools.SetActive(mOwnTag,isOwned);

			if(gameObject.activeInHierarchy)
				StartCoroutine("DelayInit");

			// With a null suitList, ShowItemSuit returns early, leaving the previous suit children
			// and row height as they were.
			ShowItemSuit(info.suitList);
		}
	}

	/// <summary>
	/// Chooses between two layouts. If the third price is a lottery price above zero and the player
	/// holds at least that many lucky stones, only that lucky-stone price is shown. Otherwise the
	/// discounted buy price is shown, plus an original price whose source depends on the package
	/// kind. Example: with Price_3 = 5, a player holding 3 stones sees the buy layout and one
	/// holding 5 sees the lucky price.
	/// </summary>
	private void ShowPrice(ManyPriceDisplay price)
	{
		if((int)mStore.ItemPriceType_3 == (int)PriceTypeList.PriceType_Lottery
			&& mStore.Price_3 > 0
			&& TSingleton<UserData>.GetInstance().charLuckyStone >= mStore.Price_3)
		{
			if(price != null)
			{
				price.ShowPrice(BasePriceType.Store_Lucky, (uint)mStore.Price_3, new int[0]);
			}
		}
		else if(price != null 
			&& price != null )
		{
			//右 执行价格
			price.ShowPrice(BasePriceType.Store_Buy, (uint)mStore.GetDiscountPrice_2(), new int[0]);
			//左 原价
			if(mStore.Beloning == StoreItem.BelongingType.LuckyPackage)
			{
				price.ShowPrice(BasePriceType.Store_Item, (uint)mStore.GetDiscountPrice_1(), new int[0]);
			}
			else if(mStore.Beloning == StoreItem.BelongingType.SuitPackage)
			{
				price.ShowPrice(BasePriceType.Store_Item, (uint)StorePackageMsgPanel.GetPackageDiscountPrice(mStore, BasePriceType.Store_Item), new int[0]);
			}
			// Lays out the price entries after they are set; the lucky-stone branch does not call
			// this.
			price.Reposition();
		}
	}

	/// <summary>
	/// Asks PreparePrefab for list.Count children. The loop still stops at childCount in case fewer
	/// exist, and the row is then resized for the full count.
	/// </summary>
	private void ShowItemSuit(List<ItemSuitParam> list)
	{
		if(list == null || mRoot == null || itemPrefab == null) return;

		UIHelper.PreparePrefab(mRoot,list.Count,itemPrefab);
		for (int i = 0; i < list.Count; i++) 
		{
			if(i >= mRoot.childCount)
				break;
			Transform child = mRoot.GetChild(i);
			PackageListItemSuit item = child.GetComponent<PackageListItemSuit>();
			if(item != null)
			{
				item.ShowSuitInfo(list[i]);
			}
		}

		SetTranform(list.Count);
	}

	private void SetTranform(int count)
	{
		if(mGrid)
		{
			// Rows are count divided by maxPerLine, rounded up and at least 1, and each row beyond
			// the first adds one cell height. Example: 5 suits, 4 per line and cell height 120
			// give 2 rows and dis = 120, so the background grows by 120 and the buttons move down
			// 120.
			int row = Mathf.CeilToInt(count * 1f / mGrid.maxPerLine);
			// Zero suits still count as one row, so the background never shrinks below its default
			// height.
			if(row < 1) row = 1;
			
			int dis = Mathf.CeilToInt((row - 1) * mRowHeight);
			if(mBg) mBg.height = dis + mBgDefaultHeight;

			Vector3 pos = mBtnDefaultPos;
			pos.y -= dis;
			if(mBtnTrans) mBtnTrans.localPosition = pos;

			mGrid.Reposition();
		}
	}

	public void SetDetailState(bool bOpen)
	{
		// Does nothing when the state is unchanged, so repeated calls neither restart coroutines
		// nor re-lay the table.
		if(isOpenDetail != bOpen)
		{
			isOpenDetail = bOpen;

			UITools.SetActive(mDescTag,bOpen);

			if(bOpen)
			{
				if(mCheckBtnLb)
					mCheckBtnLb.text = UIStringHelper.GetUIStringInfo(3653);

				// The detail price is filled only if ShowItemInfo turned it on, which happens only
				// for unowned suits.
				if(mDetailPriceTag.activeSelf)
					StartCoroutine("DelayShowDetailPrice");

				if(mBg)
				{
					// Refreshes the collider and widget so the resized background takes clicks and
					// redraws at its current height.
					mBg.ResizeCollider();
					mBg.MarkAsChanged();
				}
			}
			else 
			{
				if(mCheckBtnLb)
					mCheckBtnLb.text = UIStringHelper.GetUIStringInfo(3652);
			}

			if(mPanel)
			{
				// The table must be re-laid because the row's height changes with the Desc
				// section.
				mPanel.RepositionTable();
			}
		}
	}

	void OnClickItem(GameObject go)
	{
		SetDetailState(!isOpenDetail);
	}

	/// <summary>
	/// Only suit packages open the message panel with this store item; price clicks on other kinds
	/// do nothing.
	/// </summary>
	void OnClickPrice(BasePriceType type)
	{
		if(mStore != null
			&& mStore.Beloning == StoreItem.BelongingType.SuitPackage)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<StorePackageMsgPanel>
				(UIPrefabManager.UIDefine["StorePackageMsgPanel"],true).Show(mStore);

		}
	}

	/// <summary>
	/// For lucky packages, opens the lucky-package panel inside the store menu with this item's ID,
	/// then hides the package list.
	/// </summary>
	void OnClickJump(GameObject go)
	{
		if(mStore != null
			&& mStore.Beloning == StoreItem.BelongingType.LuckyPackage)
		{
			StoreLuckyPackagePanel luckyPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<StoreMenuPanel>().GetPanel<StoreLuckyPackagePanel>(UIPrefabManager.UIDefine["LuckyPackagePanel"]);
			luckyPanel.Show(mStore.ItemID);
			if(mPanel)
			{
				mPanel.Hide();
			}
		}
	}
}
