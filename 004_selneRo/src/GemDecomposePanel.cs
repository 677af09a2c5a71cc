/*
 * A Unity NGUI panel that lists the player's unequipped gems, filtered by a level popup and a
 * colour popup, and lets the player decompose them one at a time or in a batch. Showing the panel
 * returns it to single mode and asks the gem item manager to rebuild its shown-gem dictionary for
 * the current level. When the manager reports that list change, OnShowListChanged rebuilds
 * mItemList, sorts it and feeds it to a DynamicScrollView. Batch mode keeps selected instance IDs
 * in mBatchList, shows the total stones they would yield, and hands the list to a confirmation
 * panel. A successful decompose plays a flying effect and clears the selection, and listeners are
 * added in Initialize and removed in OnDestroy.
 */
using UnityEngine;
using cybeZo;
using selneRo;
using selneRo.Project;
using selneRo.DataManager;
using selneRo.DataManager.Gem;
using selneRo.DataManager.UI;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using System.Collections;
using System.Collections.Generic;
using selneRo.GameLogic;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Helper;
using selneRo.GameLogic.Others.GemSystem;

public class GemDecomposePanel : NGUIBasePanel
{
	private bool mIsAllSeleced = false; // 当前是否全选
	private GameObject mLevelPopupObj = null;
	private GameObject mColorPopupObj = null;
	private GameObject mRootObj = null;

	private UIScrollView mSv = null;
	/// <summary>
	/// 等级弹出页面
	/// </summary>
	private PopupMenuPanel mLevelPopup = null;

	/// <summary>
	/// 类型弹出页面
	/// </summary>
	private PopupMenuPanel mColorPopup = null;

	private UILabel mStoneCountLb = null;
	private Animation mAnimation = null;
	private UILabel mBatchSelectLb = null;
	private UILabel mCanGetStoneCountLb = null;

	/// <summary>
	/// Instance IDs chosen in batch mode. AddBatch and RemoveBatch keep it free of duplicates, and
	/// each change recomputes the stone total shown in mCanGetStoneCountLb.
	/// </summary>
	private List<int> mBatchList = new List<int>();
	private GameObject mBatchTag = null;
	private GameObject mBatchBtn = null;
	private GameObject mBuyBtn = null;

	/// <summary>
	/// Recycling list view over mItemList. InitData binds it to the item prefab and mSv, and once
	/// mIsLateUpdate is set, LateUpdate calls DynamicLoad on it every frame.
	/// </summary>
	private DynamicScrollView<GemInstanceItemInfo> mDynamicSv = new DynamicScrollView<GemInstanceItemInfo>();

	private string mBatchEnter = "GemResolveSideInAnim"; // 向左切换的动画
	private string mBatchExit = "GemResolveSideOutAnim"; // 向右切换动画

	private GameObject mDecomposeEffectObj = null;
	private TweenPosition mDecomposeEffectTweenPosition = null;
	private GameObject mGemStoneEffect = null;
	private Vector3 mDecomposeEffectBeginPos = Vector3.zero;
	private Vector3 mDecomposeEffectEndPos = Vector3.zero;
	/// <summary>
	/// Puts the effect back at its start point and tweens it over 0.5 seconds to the stone icon in
	/// the top-right corner. The finish callback is attached only to the first tween, because
	/// NGUI's TweenPosition.Begin reuses the component already on the object and a second
	/// AddOnFinished would stack. Nothing happens if the effect object was not found.
	/// </summary>
	private void PlayEffect(){
		if(mDecomposeEffectObj != null){
			mDecomposeEffectObj.transform.position = mDecomposeEffectBeginPos;
			mDecomposeEffectObj.SetActive(true);
			TweenPosition tweenPosition = TweenPosition.Begin(mDecomposeEffectObj,0.5f,mDecomposeEffectEndPos,true);
			if(mDecomposeEffectTweenPosition == null){
				mDecomposeEffectTweenPosition = tweenPosition;
				mDecomposeEffectTweenPosition.AddOnFinished(()=>{
					OnEffectFinished();
				});
			}
		}
		
	}

	/// <summary>
	/// Shows the sparkle on the stone counter and hides both effects 0.3 seconds later. Coroutines
	/// cannot start on an inactive GameObject, so a hidden panel skips the delay and leaves the
	/// effects for ResetUI to switch off.
	/// </summary>
	private void OnEffectFinished(){
		
		mGemStoneEffect.SetActive(true);
		if(gameObject.activeInHierarchy){
			StartCoroutine("DelayEffectFinished");
		}

	}

	private IEnumerator DelayEffectFinished(){
		yield return new WaitForSeconds(0.3f);
		mGemStoneEffect.SetActive(false);
		mDecomposeEffectObj.SetActive(false);
	}

	private List<GemInstanceItemInfo> mItemList = new List<GemInstanceItemInfo>();

	/// <summary>
	/// Level popup labels. Only the chosen index is kept, as currentGemLevel, and that index is
	/// what UpdateShowGemDict receives.
	/// </summary>
	string[] mGemLevelArray = new string[]{
		UIStringHelper.GetUIStringInfo(3443),
		UIStringHelper.GetUIStringInfo(312),
		UIStringHelper.GetUIStringInfo(313),
		UIStringHelper.GetUIStringInfo(314),
		UIStringHelper.GetUIStringInfo(315),
		UIStringHelper.GetUIStringInfo(316)
	};

	/// <summary>
	/// Colour popup labels. The chosen index becomes currentGemType and is cast to
	/// GemItemInfo.GemType in UpdateItemList, so the order of these entries must line up with that
	/// enum.
	/// </summary>
	private string[] mGemColorStrArray = new string[]{
		UIStringHelper.GetUIStringInfo(3450),
		UIStringHelper.GetUIStringInfo(96),
		UIStringHelper.GetUIStringInfo(97),
		UIStringHelper.GetUIStringInfo(98),
		UIStringHelper.GetUIStringInfo(99),
	};


	/// <summary>
	/// 当前宝石等级
	/// </summary>
	public int currentGemLevel{get; private set;}

	/// <summary>
	/// 当前宝石类型
	/// </summary>
	public int currentGemType{get; private set;}


	/// <summary>
	/// The order matters. InitXData supplies mRootObj, InitComponent needs it to find mSv, and
	/// InitData needs mSv to bind the list view.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		InitXData();
		InitComponent();
		InitData();
		AddListener();
	}

	protected override void OnDestroy()
	{
		RemoveListener();
		base.OnDestroy();
	}



	void InitXData()
	{
		// Without this component the popups and scroll root stay null, and the filters and list
		// have nothing to work on.
		XDataGemDecomposePanel xdata = GetComponent<XDataGemDecomposePanel>();
		if(xdata != null){
			enabled = xdata.enabled;
			mLevelPopupObj = xdata.levelPopup;
			mColorPopupObj = xdata.colorPopup;
			mRootObj = xdata.root;
		}
	}



	private void InitData()
	{
		GameObject itemObj = FS.LoadUI(UIPrefabManager.UIDefine["GemDecomposeItem"], typeof(GameObject)) as GameObject;
		if(mDynamicSv != null && itemObj != null && mSv != null){
			mDynamicSv.Init(itemObj,mSv,null);
		}		
	}

	void InitComponent()
	{
		Transform root = transform;
		mAnimation = root.animation;
		mStoneCountLb = UITools.GetUIComponent<UILabel>(root, "TopRight/Diamond/Label");
		mBatchSelectLb = UITools.GetUIComponent<UILabel>(root,"BottomRight/Resolve/Button/Button_AllSelected/Label");
		mCanGetStoneCountLb = UITools.GetUIComponent<UILabel>(root,"BottomRight/Resolve/Button/Diamond/Label_2");
		mBatchTag = UITools.GetUIGameObject(root,"BottomRight/Resolve");

		mBatchBtn = UITools.GetUIGameObject(root,"BottomRight/Button_BatchResolve");
		if(mBatchBtn){
			UIEventListener.Get(mBatchBtn).onClick = OnClickBatch;
		}

		mBuyBtn = UITools.GetUIGameObject(root,"BottomRight/GetGemButton");
		if(mBuyBtn){
			UIEventListener.Get(mBuyBtn).onClick = OnClickBuy;
		}

		GameObject gameObj = UITools.GetUIGameObject(root,"BottomRight/Resolve/Button/Button_AllSelected/");
		if(gameObj){
			UIEventListener.Get(gameObj).onClick = OnClickAllSelect;
		}

		gameObj = UITools.GetUIGameObject(root,"BottomRight/Resolve/Button/Button_Cancel");
		if(gameObj){
			UIEventListener.Get(gameObj).onClick = OnClickCancel;
		}

		gameObj = UITools.GetUIGameObject(root,"BottomRight/Resolve/Button/Button_Resolve");
		if(gameObj){
			UIEventListener.Get(gameObj).onClick = OnClickDecompose;
		}

		if(mRootObj){
			mSv = mRootObj.GetComponent<UIScrollView>();
		}

		// The effect's scene position at start-up is kept as the point each PlayEffect flies from.
		mDecomposeEffectObj = UITools.GetUIGameObject(root,"GemPage/PageRoot/Effect");
		if(mDecomposeEffectObj){
			mDecomposeEffectBeginPos = mDecomposeEffectObj.transform.position;
		}

		Transform tmpObj = root.Find("TopRight/Diamond/Sprite");
		if(tmpObj){
			mDecomposeEffectEndPos = tmpObj.position;
		}

		mGemStoneEffect = UITools.GetUIGameObject(root,"TopRight/Diamond/Effect");
	}

	/// <summary>
	/// Waits until the end of the frame, then fills the popups and subscribes to their changes. The
	/// null checks on mLevelPopup and mColorPopup prevent a second subscription. Setting
	/// mIsLateUpdate also marks setup as done, so InitShow does not start this again.
	/// </summary>
	private IEnumerator DelayInit(){
		yield return new WaitForEndOfFrame();
		if(mLevelPopupObj && mLevelPopup == null){
			mLevelPopup = mLevelPopupObj.GetComponent<PopupMenuPanel>();
			if(mLevelPopup != null){
				mLevelPopup.ModifyContents(mGemLevelArray);
				mLevelPopup.OnChanged += OnLevelChanged;
			}
		}
		
		if(mColorPopupObj && mColorPopup == null){
			mColorPopup = mColorPopupObj.GetComponent<PopupMenuPanel>();
			if(mColorPopup != null){
				mColorPopup.ModifyContents(mGemColorStrArray);
				mColorPopup.OnChanged += OnColorChanged;
			}
		}
		mIsLateUpdate = true;
	}

	private bool mIsLateUpdate = false;

	/// <summary>
	/// Once mIsLateUpdate is true, DynamicLoad runs every frame, because nothing sets the flag back
	/// to false.
	/// </summary>
	private void LateUpdate(){
		if(mIsLateUpdate){
			if(mDynamicSv != null){
				mDynamicSv.DynamicLoad();
			}			
		}
		
	}
	

	
	
	public override void Show ()
	{
		base.Show();

		InitShow();
	}

	/// <summary>
	/// Order: return to single mode, refresh the batch total, and set up the popups on the first
	/// show. It then asks the item manager to rebuild the shown gems for currentGemLevel and
	/// finally refreshes the stone count label directly.
	/// </summary>
	void InitShow()
	{
		SetDecomposeType(DecomposeType.One);
		UpdateBatchCanGetStoneCount();
		if(!mIsLateUpdate){
			StartCoroutine("DelayInit");
		}
		TSingleton<GemSystem>.GetInstance().itemMgr.UpdateShowGemDict(currentGemLevel);
		OnUpdateCharInfo(null,null);
	}

	public override bool Hide ()
	{
		// Batch state and effects are cleared before the base class hides the panel.
		ResetUI();
		return base.Hide();
	}

	/// <summary>
	/// The batch button shows only when at least one gem is listed, and the buy button only when
	/// none are. The data is then rebound and the scroll position reset.
	/// </summary>
	void ShowList()
	{
		UITools.SetActive(mBatchBtn,mItemList.Count > 0);
		UITools.SetActive(mBuyBtn,mItemList.Count == 0);
		
		if(mDynamicSv != null){
			mDynamicSv.InitData(mItemList,OnInitItem);
		}
		if(mDynamicSv != null){
			mDynamicSv.ResetPosition();
		}
		mIsLateUpdate = true;
	}

	/// <summary>
	/// Rebinds the same mItemList so visible items pass through OnInitItem again, which redraws
	/// selection marks after a change of mode or selection.
	/// </summary>
	void UpdateList()
	{
		if(mDynamicSv != null){
			mDynamicSv.UpdateDataList(mItemList,true);
			mIsLateUpdate = true;
		}
	}

	private void OnInitItem(DynamicScrollItem item, GemInstanceItemInfo insItem)
	{
		if(item != null){
			// Names each item after its data index padded to four digits, so index 7 becomes
			// "0007".
			item.name = item.dataIndex.ToString("D4");
			GemDecomposeItem itemInfo = item.GetComponent<GemDecomposeItem>();
			if(itemInfo != null){
				itemInfo.ShowItem(insItem);//显示物品
				// In single mode every item shows no selection. In batch mode the mark follows
				// membership in mBatchList.
				if(mDecomposeType == DecomposeType.One){
					itemInfo.SetSelectState(GemDecomposeItem.SelectState.NoSelect);
				}else{
					if(IsBatch(insItem.instanceID)){
						itemInfo.SetSelectState(GemDecomposeItem.SelectState.Batch_YesSelect);
					}else{
						itemInfo.SetSelectState(GemDecomposeItem.SelectState.Batch_NoSelect);
					}				
				}
			}
		}
		
	}

	public enum DecomposeType{
		/// <summary>
		/// 单个宝石分解
		/// </summary>
		One = 0x00,
		/// <summary>
		/// 批量分解
		/// </summary>
		Batch = 0x01,
	}

	private DecomposeType mDecomposeType = DecomposeType.One;

	/// <summary>
	/// Redraws only when the mode actually changes, so passing the current mode does nothing.
	/// </summary>
	private void SetDecomposeType(DecomposeType state)
	{
		if(mDecomposeType != state){
			mDecomposeType = state;
			UpdateList();
		}
	}

	/// <summary>
	/// Adds up stoneCountOfDecompose for each selected instance, and IDs whose instance or gem data
	/// is not found add nothing. For example, two selected gems yielding 5 and 12 stones show 17,
	/// and an empty selection shows 0.
	/// </summary>
	private void UpdateBatchCanGetStoneCount()
	{
		int totalCount = 0;
		for (int i = 0; i < mBatchList.Count; i++) {
			GemInstanceItemInfo instanceInfo = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(mBatchList[i]);
			if(instanceInfo != null){
				GemData gemInfo = TSingleton<GemSystem>.GetInstance().dataMgr.GetGemData(instanceInfo.itemID);
				if(gemInfo != null){
					totalCount += gemInfo.stoneCountOfDecompose;
				}
			}
		}
		if(mCanGetStoneCountLb){
			mCanGetStoneCountLb.text = totalCount.ToString();
		}
	}

	/// <summary>
	/// Always clears the selection and hides both effects. Only in batch mode does it switch back
	/// to single mode, move the batch bar straight to y = -100 with no animation, and reset the All
	/// Select label.
	/// </summary>
	void ResetUI()
	{
		mBatchList.Clear();
		if(mDecomposeType == DecomposeType.Batch){
			SetDecomposeType(DecomposeType.One);
			if(mBatchTag != null){
				Vector3 pos = mBatchTag.transform.localPosition;
				pos.y = -100;	//立刻关闭辅助界面
				mBatchTag.transform.localPosition = pos;
			}
			SetBatchSelect(false);
		}
		mDecomposeEffectObj.SetActive(false);
		mGemStoneEffect.SetActive(false);
	}

	/// <summary>
	/// Every subscription here is removed in RemoveListener. The popup handlers are added in
	/// DelayInit instead, but they are removed there too.
	/// </summary>
	void AddListener()
	{
		GemItemMgr itemMgr = TSingleton<GemSystem>.GetInstance().itemMgr;
		itemMgr.onOwnGemCountChanged += OnOwnGemCountChanged;
		itemMgr.onOwnGemInfoChanged += OnOwnGemInfoChanged;
		itemMgr.onShowGemListChanged += OnShowListChanged;

		GemDecomposeMgr decomposeMgr = TSingleton<GemSystem>.GetInstance().decomposeMgr;
		decomposeMgr.onDecomposeOK += OnDecomposeOK;
		
		TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO",OnUpdateCharInfo);
	}

	void RemoveListener()
	{
		GemItemMgr itemMgr = TSingleton<GemSystem>.GetInstance().itemMgr;
		itemMgr.onOwnGemCountChanged -= OnOwnGemCountChanged;
		itemMgr.onOwnGemInfoChanged -= OnOwnGemInfoChanged;
		itemMgr.onShowGemListChanged -= OnShowListChanged;

		GemDecomposeMgr decomposeMgr = TSingleton<GemSystem>.GetInstance().decomposeMgr;
		decomposeMgr.onDecomposeOK -= OnDecomposeOK;

		TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO",OnUpdateCharInfo);

		if(mLevelPopup != null){
			mLevelPopup.OnChanged -= OnLevelChanged;
		}		
		if(mColorPopup != null){
			mColorPopup.OnChanged -= OnColorChanged;
		}
	}

	/// <summary>
	/// Count and info changes only ask the manager to rebuild for the current level, and the
	/// visible list follows in OnShowListChanged. Events that arrive while the panel is inactive
	/// are dropped, and the next Show rebuilds anyway.
	/// </summary>
	void OnOwnGemCountChanged()
	{
		if(!gameObject.activeInHierarchy)	return;
		TSingleton<GemSystem>.GetInstance().itemMgr.UpdateShowGemDict(currentGemLevel);
	}

	void OnOwnGemInfoChanged(int insId)
	{
		if(!gameObject.activeInHierarchy)	return;
		TSingleton<GemSystem>.GetInstance().itemMgr.UpdateShowGemDict(currentGemLevel);	//数量变化需要刷新数据
	}

	void OnShowListChanged()
	{
		if(!gameObject.activeInHierarchy)	return;
		UpdateItemList();
		ShowList();
	}

	/// <summary>
	/// A level change goes back to the gem manager because the shown-gem dictionary is built per
	/// level. A colour change, below, only refilters that dictionary locally.
	/// </summary>
	void OnLevelChanged()
	{
		if(mLevelPopup != null && currentGemLevel != mLevelPopup.Index){
			currentGemLevel = mLevelPopup.Index;
			TSingleton<GemSystem>.GetInstance().itemMgr.UpdateShowGemDict(currentGemLevel);
		}
	}

	void OnColorChanged()
	{
		if(mColorPopup != null && currentGemType != mColorPopup.Index){
			currentGemType = mColorPopup.Index;
			UpdateItemList();
			ShowList();
		}
	}

	void OnUpdateCharInfo(object sender,System.EventArgs param)
	{
		if(!gameObject.activeInHierarchy)	return;
		if(mStoneCountLb){
			mStoneCountLb.text = TSingleton<UserData>.GetInstance().charGemStoneCount.ToString();
		}
	}

	/// <summary>
	/// Clears the selection and zeroes the total, but stays in batch mode and leaves the All Select
	/// state as it is.
	/// </summary>
	private void OnDecomposeOK()
	{
		if(!gameObject.activeInHierarchy)	return;

		PlayEffect();
		mBatchList.Clear();
		UpdateBatchCanGetStoneCount();
	}

	void OnClickBatch(GameObject go)
	{
		SetDecomposeType(DecomposeType.Batch);
		UIAnimationHelper.Instance.PlayAnimation(mAnimation,mBatchEnter,true,1f);
	}

	void OnClickBuy(GameObject go)
	{
		// Sets the store to open on its gem page, then switches the game state to InGame.
		TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.Main_Gem;
		TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.InGame);
	}

	void OnClickAllSelect(GameObject go)
	{
		SetBatchSelect(!mIsAllSeleced);
	}

	/// <summary>
	/// Selecting all adds each listed gem through AddBatch, which recomputes the total once per
	/// newly added ID. Deselecting empties the whole list, including IDs picked under other
	/// filters, and recomputes once.
	/// </summary>
	void SetBatchSelect(bool all)
	{
		mIsAllSeleced = all;
		if(all){//选中
			if(mBatchSelectLb){
				mBatchSelectLb.text = UIStringHelper.GetUIStringInfo(3437);
			}
			for (int i = 0; i < mItemList.Count; i++) {
				AddBatch(mItemList[i].instanceID);
			}
			UpdateList();
		}else{
			if(mBatchSelectLb){
				mBatchSelectLb.text = UIStringHelper.GetUIStringInfo(3436);
			}
			mBatchList.Clear();
			UpdateBatchCanGetStoneCount();
			UpdateList();
		}
	}

	void OnClickCancel(GameObject go)
	{
		SetDecomposeType(DecomposeType.One);
		UIAnimationHelper.Instance.PlayAnimation(mAnimation,mBatchExit,true,1f);
	}

	/// <summary>
	/// A non-empty batch goes to the confirmation panel as one group. An empty selection shows
	/// message 3463 instead.
	/// </summary>
	void OnClickDecompose(GameObject go)
	{
		if(mBatchList.Count > 0){
			GemDecomposeConfirmPanel grainGiftTipPanel=PlayerUIManager.UIManager.Instance.GetPanel<GemDecomposeConfirmPanel>(UIPrefabManager.UIDefine["GemDecomposeConfirmPanel"],true);
			grainGiftTipPanel.Show(GemDecomposeConfirmPanel.PanelType.Group, mBatchList);
		}else{
			MessageOKPanel msgOkPanel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"],true);
			msgOkPanel.ShowMessage(UIStringHelper.GetUIStringInfo(3463),MessageTipType.Default);
		}
	}

	/// <summary>
	/// With the ALL type it merges every list in showGemDict, and otherwise it takes the single
	/// list for that type. AddItem drops nulls, equipped gems and repeated instance IDs before the
	/// list is sorted.
	/// </summary>
	void UpdateItemList()
	{
		mItemList.Clear();
		if(currentGemType == (int)GemItemInfo.GemType.ALL){//全部
			foreach(List<GemInstanceItemInfo> list in TSingleton<GemSystem>.GetInstance().itemMgr.showGemDict.Values)
			{
				for (int j = 0; j < list.Count; j++) {
					AddItem(list[j]);
				}
			}
		}else{
			List<GemInstanceItemInfo> list = TSingleton<GemSystem>.GetInstance().itemMgr.GetShowGemList((GemItemInfo.GemType)currentGemType);
			if(list != null){
				for (int j = 0; j < list.Count; j++) {
					AddItem(list[j]);
				}
			}
		}
		mItemList.Sort(Sort);
	}

	/// <summary>
	/// Sorts by gem level, then type, then instance ID, all ascending. For example, two level-2
	/// gems of the same type with IDs 40 and 15 sort as 15 then 40. Any null argument returns 1.
	/// </summary>
	int Sort(GemInstanceItemInfo a, GemInstanceItemInfo b) {

		int ret = 0;
		if(a == null || b == null)	return 1;
		GemItemInfo am = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(a.itemID);
		GemItemInfo bm = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(b.itemID);

		//等级
		ret = am.level.CompareTo(bm.level);
		if(ret == 0){
			ret = am.type.CompareTo(bm.type);
			if(ret == 0){
				ret = a.instanceID.CompareTo(b.instanceID);
			}
		}			
		return ret;
	}

	void AddItem(GemInstanceItemInfo insItem)
	{
		if(insItem == null)	return;
		if(insItem.isEquipped)	return;		//装备的宝石不能分解
		// Keeps at most one entry per instance ID, found by a linear scan of mItemList.
		if (!mItemList.Exists((GemInstanceItemInfo info) => {return info.instanceID == insItem.instanceID;})) {
			mItemList.Add(insItem);
		}
	}

	/// <summary>
	/// Both methods ignore an ID that is already present or absent, so repeated calls neither
	/// double count nor redo the total.
	/// </summary>
	internal void AddBatch(int insId)
	{
		if(!mBatchList.Contains(insId)){
			mBatchList.Add(insId);
			UpdateBatchCanGetStoneCount();
		}
	}

	internal void RemoveBatch(int insId)
	{
		if(mBatchList.Contains(insId)){
			mBatchList.Remove(insId);
			UpdateBatchCanGetStoneCount();
		}
	}

	bool IsBatch(int insId){
		return mBatchList.Contains(insId);
	}





}
