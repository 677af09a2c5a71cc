/*
 * Drives a detail view for one cloud-store item, picked by its index in the CloudSystem item list.
 * Show and the left/right arrows set mCurrIdx and mCurrInfo, redraw the item visuals in UpdateUI,
 * and send detail and award-list requests through StoreLogic. The replies come back as
 * UILogicManager events that are bound in Awake and unbound in OnDestroy. OnGetDetailInfo fills
 * the stock, price, progress and status widgets, and OnGetAwardList feeds a DynamicScrollView that
 * LateUpdate keeps loading. Update re-requests the detail every two seconds, and the panel shares
 * state with StoreCloudPanel through its static refresh flag and its cached buy-confirm panel.
 */
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic.Others.CloudSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Most widget references are filled in InitComponent, which Awake calls. The ones read from
    /// XDataStoreCloudDetailPanel stay null if that component is absent.
    /// </summary>
    public class StoreCloudDetailPanel : NGUIBasePanel
    {
		private UITexture mItemImage = null;
		private UILabel mRemainCnt = null;
		private UILabel mCanBuyCnt = null;
		private UILabel mItemName1 = null;
		private UILabel mItemName2 = null;
		private UILabel mWeaponName1 = null;
		private UILabel mWeaponName2 = null;
		private UILabel mCenterName = null;
		private UISprite mProgressBar = null;
		private UILabel mProgress = null;
		private UILabel mUnitPrice = null;
		private UISprite mPriceIcon = null;
		
		private UISlider mSlider = null;
		private GameObject mLeftBtn = null;
		private GameObject mRightBtn = null;
		private GameObject mWeaponRoot = null;
		private GameObject mRoot = null;
		private GameObject mNotOpen = null;
		private GameObject mOver = null;
		private GameObject mPossess = null;
		private GameObject mPriceObj = null;
		private UILabel mOverLbl = null;

		/// <summary>
		/// The item shown now and its position in CloudSystem.cloudItemList. Show, the arrow
		/// handlers and the detail reply change them together, and the reply re-reads the entry at
		/// mCurrIdx.
		/// </summary>
		private CloudItemInfo mCurrInfo = null;
		private int mCurrIdx = 0;

		/// <summary>
		/// Recycling list of award rows, built in InitComponent against mScrollView with the
		/// StoreCloudAwardItem prefab.
		/// </summary>
		private DynamicScrollView<CloudAwardInfo> mDynamicSV = null;
		private UIScrollView mScrollView;

		private GameObject itemPrefab = null;

		/// <summary>
		/// Set once award data has been handed to mDynamicSV; until then LateUpdate does not call
		/// DynamicLoad.
		/// </summary>
		private bool mIsUpdate = false;
		/// <summary>
		/// While false, the next award-list reply must fully initialise the scroll view and reset
		/// its position rather than just update it. It is cleared whenever a different item is
		/// shown.
		/// </summary>
		private bool isInit = false;
		private bool firstRefresh = true;
		private int awardCount = -1;
		/// <summary>
		/// Seconds since the last periodic detail request; Update resets it once it reaches 2.
		/// </summary>
		private float mWaitTime = 0.0f;

		/// <summary>
		/// Static, so other code can tell whether a detail panel is open. Show sets it and Hide
		/// clears it.
		/// </summary>
		public static bool showing = false;

		/// <summary>
		/// Both this and hasBuyTimes are overwritten from mCurrInfo in UpdateUI and again from each
		/// detail reply.
		/// </summary>
		private int winnerId = 0;	//中奖id
		private int hasBuyTimes = 0;	//商品已购次数

		/// <summary>
		/// Invoked by OnClickClose before the panel hides.
		/// </summary>
		private StoreCloudPanel.DetailCloseFunc mCloseCallback;
		private Animation mAnim;

		/// <summary>
		/// Order matters here. The index and flags are set before base.Show, and mCurrInfo is
		/// loaded before the two requests because both use its keyId. UpdateUI runs without waiting
		/// for the replies, so the picture and names appear first and the counters fill in later.
		/// </summary>
		public void Show(int idx, StoreCloudPanel.DetailCloseFunc dcf)
		{	
			// Registers this panel for back-key handling, which Update checks through
			// IsSupportKeyBack; Hide reverses it.
			ThirdPtfMgr.Instance.SetCheckKeyBack (GetInstanceID (), gameObject.name);
			mCloseCallback = dcf;
			mCurrIdx = idx;
			
			showing = true;
			firstRefresh = true;
			isInit = false;
			base.Show();

			mCurrInfo = cybeZo.TSingleton<CloudSystem>.GetInstance().GetItemInfo(mCurrIdx);
			cybeZo.TSingleton<StoreLogic>.GetInstance().ReqCloudDetailInfo(new object[]{mCurrInfo.keyId});
			cybeZo.TSingleton<StoreLogic>.GetInstance().ReqCloudItemAwardList(new object[]{mCurrInfo.keyId});
			UpdateUI();
			
			// The intro animation is started only when it is not already playing, so it is not cut
			// off and restarted.
			if( !mAnim.isPlaying ) {
				mAnim.Play("StoreCloudDetailAnimation");
			}
		}
		
		public void Hide()
		{
			showing = false;
			ThirdPtfMgr.Instance.ResetKeyCheckOnly (GetInstanceID (), gameObject.name);
			base.Hide();
		}

		/// <summary>
		/// Arrow buttons show only where a neighbour exists: with five items, index 0 hides the
		/// left arrow and index 4 hides the right. If the item id has no BattleProp data, the
		/// method returns after the arrows and leaves the previous visuals in place.
		/// </summary>
		private void UpdateUI()
		{
			mLeftBtn.SetActive( mCurrIdx > 0 );
			mRightBtn.SetActive( mCurrIdx < cybeZo.TSingleton<CloudSystem>.GetInstance().cloudItemList.Count - 1 );
			BattleProp itemData = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(mCurrInfo.itemId);
			if (null == itemData)
				return;
			
			// 英雄
			mItemImage.gameObject.SetActive( itemData.ClassType == PropClassType.Model || PropClassType.HeroSkin == itemData.ClassType);
			mWeaponRoot.SetActive( itemData.ClassType != PropClassType.Model && !(PropClassType.HeroSkin == itemData.ClassType) );
			mRoot.SetActive(itemData.ClassType == PropClassType.Other || PropClassType.Headwear == itemData.ClassType);

			winnerId = mCurrInfo.winnerId;
			hasBuyTimes = mCurrInfo.hasBuyTimes;

			// Class types outside these four cases only get the visibility toggles above.
			switch( itemData.ClassType )
			{ 
			case PropClassType.Model:
			case PropClassType.HeroSkin:	// 英雄
				PlayHeroVoice( mCurrInfo.itemId );
				// 动态读取小图片
				StoreCloudItem.SetTypeInfo( mCurrInfo.itemId, mItemImage, mItemName1, mItemName2, null, 3);
				break;
			
			case PropClassType.Wp: // 武器
				{
					SetWeaponCamera(mWeaponRoot.transform);
					mWeaponName1.gameObject.SetActive(true);
					mWeaponName2.gameObject.SetActive(true);
					mCenterName.gameObject.SetActive(false);
					
					// Loads level data for the default hero that can use this weapon before the
					// icon and names are set.
					cybeZo.TSingleton<ActorLevelDataManager>.GetInstance().LoadHerolLevel(WeaponHelper.GetWeaponCanUseDefaultHeroID(mCurrInfo.itemId));//预加载
					UILabel attrLabel = mWeaponRoot.transform.Find("Attr/WeaponName").GetComponent<UILabel>();
					StoreCloudItem.SetTypeInfo( mCurrInfo.itemId, mItemImage, mWeaponName1, mWeaponName2, null, 3);
					// 标题栏
					StoreCloudItem.SetWeaponIcon(mCurrInfo.itemId, mWeaponRoot.transform.Find("ItemRoot").gameObject, true);
					
					cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(1123);
				}
				break;
			
			case PropClassType.Headwear: // 头饰
				{
					SetWeaponCamera(mWeaponRoot.transform);

					mWeaponName1.gameObject.SetActive(false);
					mWeaponName2.gameObject.SetActive(false);
					mCenterName.gameObject.SetActive(true);
					
					StoreCloudItem.SetTypeInfo( mCurrInfo.itemId, mItemImage, mCenterName, mWeaponName2, null, 3);
					                                                                                       
					// Clears any weapon icon left in ItemRoot by a weapon shown earlier, since
					// mWeaponRoot stays visible for this class.
					GameObject tempRoot = mWeaponRoot.transform.Find("ItemRoot").gameObject;
					NGUITools.DestroyChildren(tempRoot.transform);
					
					// Headwear uses the 150x150 award item size; the Other case uses 120x120.
					StoreCloudItem.AddAwardItem(mRoot, mCurrInfo.itemId, 1, AwardItemSize._150_150_);
										
					//IphoneX兼容
					float screen_ratio = Screen.width / (float)Screen.height;//宽高比
					// Nudges the first nested child of the added award item to x=16 only for
					// aspect ratios between 1.3 and 1.49. For example, 2048x1536 gives 1.333 and
					// is moved, while 1920x1080 gives 1.778 and is not.
					if(screen_ratio >= 1.3f && screen_ratio <= 1.49f && mRoot.transform.childCount > 0)
					{
						Transform temp = mRoot.transform.GetChild(0).GetChild(0).GetChild(0);
						if (null != temp)
						{
							temp.localPosition = new Vector3(16,0,0);
						}
					}
					cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(1123);
				}
				break;

			case PropClassType.Other: // 称号
				{
					SetWeaponCamera(mWeaponRoot.transform);
					
					mWeaponName1.gameObject.SetActive(false);
					mWeaponName2.gameObject.SetActive(false);
					mCenterName.gameObject.SetActive(true);
					
					StoreCloudItem.SetTypeInfo( mCurrInfo.itemId, mItemImage, mCenterName, mWeaponName2, null, 3);
					
					GameObject tempRoot = mWeaponRoot.transform.Find("ItemRoot").gameObject;
					NGUITools.DestroyChildren(tempRoot.transform);
					
					StoreCloudItem.AddAwardItem(mRoot, mCurrInfo.itemId, 1, AwardItemSize._120_120_);

					cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(1123);
				}
				break;
			}
		}

		/// <summary>
		/// Wires every widget and click handler once, from Awake. The fields read from
		/// XDataStoreCloudDetailPanel and the Find paths under ClickMask fix the prefab layout this
		/// panel expects.
		/// </summary>
		private void InitComponent()
		{
			XDataStoreCloudDetailPanel dataComponent = GetComponent<XDataStoreCloudDetailPanel>();
			if (dataComponent != null) {
				// The panel's own enabled flag follows the data component's, and that flag decides
				// whether Unity calls Update and LateUpdate.
				enabled = dataComponent.enabled;
				
				//道具图片及类型
				mItemImage = dataComponent.ItemImage;
				//库存
				mRemainCnt = dataComponent.RemainCnt;
				mCanBuyCnt = dataComponent.CanBuyCnt;
				mItemName2 = dataComponent.ItemName2;
				mItemName1 = dataComponent.ItemName1;
				mProgressBar = dataComponent.ProgressBar;
				mUnitPrice = dataComponent.UnitPrice;
				mProgress = dataComponent.Progress;
				mWeaponRoot = dataComponent.WeaponRoot;
				mRoot = dataComponent.GemRoot;

				mSlider = gameObject.transform.Find("ClickMask/Right/Group/Schedule").GetComponent<UISlider>();

				//状态
				mNotOpen = gameObject.transform.Find("ClickMask/Right/Group/ButtonStatus/NotOpen").gameObject;
				mOver = gameObject.transform.Find("ClickMask/Right/Group/ButtonStatus/Over").gameObject;
				mPossess = gameObject.transform.Find("ClickMask/Right/Group/ButtonStatus/Possess").gameObject;
				mPriceObj = gameObject.transform.Find("ClickMask/Right/Group/ButtonStatus/ButtonBuy").gameObject;
				
				// The three name labels are found under mWeaponRoot, so WeaponRoot must be
				// assigned on the data component.
				mWeaponName1 = mWeaponRoot.transform.Find("Attr/WeaponName").GetComponent<UILabel>();
				mWeaponName2 = mWeaponRoot.transform.Find("Attr/WeaponName2").GetComponent<UILabel>();
				mCenterName = mWeaponRoot.transform.Find("Attr/CenterName").GetComponent<UILabel>();
				
				mOverLbl = mOver.GetComponent<UILabel>();
			}
			
			
			//Btn
			Transform objTrans = transform.Find("ClickMask/Return/ReturnButton");
			if(objTrans != null){
				UIEventListener.Get(objTrans.gameObject).onClick = OnClickClose;
			}
			
			objTrans = transform.Find("ClickMask/Arrow/LeftBtn");
			if(objTrans != null){
				UIEventListener.Get(objTrans.gameObject).onClick = OnClickLeft;
			}
			
			objTrans = transform.Find("ClickMask/Arrow/RightBtn");
			if(objTrans != null){
				UIEventListener.Get(objTrans.gameObject).onClick = OnClickRight;
			}
			
			objTrans = transform.Find("ClickMask/Right/Group/ButtonStatus/ButtonBuy");
			if(objTrans != null){
				UIEventListener.Get(objTrans.gameObject).onClick = OnClickBuy;
			}

			objTrans = transform.Find("ClickMask/WeaponRoot/Attr/AttrButton");
			if(objTrans != null){
				UIEventListener.Get(objTrans.gameObject).onClick = OnClickWeaponDetail;
			}

			mPriceIcon = mPriceObj.transform.Find("Icon").GetComponent<UISprite>();

			mLeftBtn = transform.Find("ClickMask/Arrow/LeftBtn").gameObject;
			mRightBtn = transform.Find("ClickMask/Arrow/RightBtn").gameObject;

			// 滑动面板
			objTrans = transform.Find("ClickMask/Right/Group/Center/AwardList");
			if (objTrans) {
				mScrollView = objTrans.GetComponent<UIScrollView>();
			}
			
			// 滑动面板
			mDynamicSV = new DynamicScrollView<CloudAwardInfo>();
			
			// The row prefab is loaded only when an address is defined for it, and the scroll view
			// is initialised only if the prefab loaded; otherwise no rows are ever created.
			string address = DragPanelItemDefine.GetPrefabAddress("StoreCloudAwardItem");
			if(address != string.Empty){
				itemPrefab = FS.LoadUI(address);
			}
			
			if (mDynamicSV != null && itemPrefab) {
				mDynamicSV.Init(itemPrefab, mScrollView, null);
			}
			
			mAnim = gameObject.GetComponent<Animation>();
		}


		/// <summary>
		/// Widget lookup runs before event registration, so every reply handler is bound only after
		/// the fields are set.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			
			InitComponent();
			AddEvent();
		}
		
		/// <summary>
		/// Unbinds the three UILogicManager listeners so the singleton stops calling this panel
		/// once it is destroyed.
		/// </summary>
		protected override void OnDestroy()
		{
			RemoveEvent();
			base.OnDestroy();
		}

		private void AddEvent()
		{
			cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.CloudDetailInfo,OnGetDetailInfo);
			cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.CloudAwardList,OnGetAwardList);
			cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.CloudBuyItemResult,OnBuyItemResult);
		}
		
		private void RemoveEvent()
		{
			cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.CloudDetailInfo,OnGetDetailInfo);
			cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.CloudAwardList,OnGetAwardList);
			cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.CloudBuyItemResult,OnBuyItemResult);
		}

		/// <summary>
		/// Runs the caller's callback first, then hides the panel and sets StoreCloudPanel.refresh.
		/// The Escape key in Update routes here with a null argument.
		/// </summary>
		private void OnClickClose(GameObject go)
		{
			if( mCloseCallback != null ) {
				mCloseCallback.Invoke();
			}
			
			Hide();
			StoreCloudPanel.refresh = true;
		}
		
		
		/// <summary>
		/// Steps to the previous item. It reloads mCurrInfo, marks the award list for full
		/// re-initialisation, redraws, then requests fresh detail and award data for the new keyId.
		/// OnClickRight mirrors this, bounded by the length of the item list.
		/// </summary>
		private void OnClickLeft(GameObject go)
		{
			Debug.Log("StoreCloudDetailPanel.OnClickLeft()");
			
			if( mCurrIdx > 0 )
			{
				mCurrInfo = cybeZo.TSingleton<CloudSystem>.GetInstance().GetItemInfo(mCurrIdx - 1);
				mCurrIdx--;
				isInit = false;
				firstRefresh = true;
				UpdateUI();
				
				cybeZo.TSingleton<StoreLogic>.GetInstance().ReqCloudDetailInfo(new object[]{mCurrInfo.keyId});
				cybeZo.TSingleton<StoreLogic>.GetInstance().ReqCloudItemAwardList(new object[]{mCurrInfo.keyId});
				
				if( !mAnim.isPlaying ) {
					mAnim.Play("StoreCloudDetailAnimation");
				}
			}
		}
		
		private void OnClickRight(GameObject go)
		{
			Debug.Log("StoreCloudDetailPanel.OnClickRight()");
			
			if( mCurrIdx < cybeZo.TSingleton<CloudSystem>.GetInstance().cloudItemList.Count - 1 )
			{
				mCurrInfo = cybeZo.TSingleton<CloudSystem>.GetInstance().GetItemInfo(mCurrIdx + 1);
				mCurrIdx++;
				isInit = false;
				firstRefresh = true;
				UpdateUI();
				
				cybeZo.TSingleton<StoreLogic>.GetInstance().ReqCloudDetailInfo(new object[]{mCurrInfo.keyId});
				cybeZo.TSingleton<StoreLogic>.GetInstance().ReqCloudItemAwardList(new object[]{mCurrInfo.keyId});
				
				if( !mAnim.isPlaying ) {
					mAnim.Play("StoreCloudDetailAnimation");
				}
			}
		}
		
		/// <summary>
		/// If the player has not yet accepted the cloud-store disclaimer, the confirm panel opens
		/// only from the disclaimer's callback; otherwise it opens at once. Both paths re-read the
		/// item at mCurrIdx and skip items whose keyId is not positive. The confirm panel is
		/// created on first use and cached in StoreCloudPanel.sBuyConfirmPanel.
		/// </summary>
		private void OnClickBuy(GameObject go)
		{
			if (!cybeZo.TSingleton<UserData>.GetInstance().IsSignCouldStore)
			{
				PlayerUIManager.UIManager.Instance.GetPanel<MessageDisclaimerPanel>(UIPrefabManager.UIDefine["MessageDisclaimerPanel"], true).Show(MessageDisclaimerPanel.PanelType.Cloud,
				                                                                                                               delegate
				                                                                                                               {
					mCurrInfo = cybeZo.TSingleton<CloudSystem>.GetInstance().GetItemInfo(mCurrIdx);
					if(null != mCurrInfo && mCurrInfo.keyId > 0)
					{
						if (null == StoreCloudPanel.sBuyConfirmPanel)
						{
							StoreCloudPanel.sBuyConfirmPanel = PlayerUIManager.UIManager.Instance.GetPanel<StoreBuyManyConfirmPanel>(UIPrefabManager.UIDefine["StoreBuyManyConfirmPanel"], true);
						}
						StoreCloudPanel.sBuyConfirmPanel.Show(mCurrInfo);
					}
				});
			}
			else
			{
	            Debug.Log("StoreCloudDetailPanel.OnClickBuy()");
	            mCurrInfo = cybeZo.TSingleton<CloudSystem>.GetInstance().GetItemInfo(mCurrIdx);
				if(null != mCurrInfo && mCurrInfo.keyId > 0)
				{
					if (null == StoreCloudPanel.sBuyConfirmPanel)
					{
						StoreCloudPanel.sBuyConfirmPanel = PlayerUIManager.UIManager.Instance.GetPanel<StoreBuyManyConfirmPanel>(UIPrefabManager.UIDefine["StoreBuyManyConfirmPanel"], true);
					}
					StoreCloudPanel.sBuyConfirmPanel.Show(mCurrInfo);
				}
			}
		}
		
		/// <summary>
		/// Opens the attribute view for the current item's class type. It does nothing when there
		/// is no current item or no BattleProp data for it.
		/// </summary>
		private void OnClickWeaponDetail(GameObject go)
		{
			Debug.Log("StoreCloudDetailPanel.OnClickWeaponDetail()");
			if(null == mCurrInfo){
				return;
			}
			
			BattleProp itemData = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(mCurrInfo.itemId);
			if (itemData != null)
				PlayerUIManager.UIManager.Instance.GetPanel<StoreBuyConfirmPanel>(UIPrefabManager.UIDefine["StoreBuyConfirmPanel"], true).ShowCloudInfo(itemData.ClassType, mCurrInfo.itemId);
		}

		/// <summary>
		/// Keeps loading the recycled award rows each frame once data has been assigned.
		/// </summary>
		private void LateUpdate()
		{
			if (mIsUpdate && null != mDynamicSV) {
				mDynamicSV.DynamicLoad();
			}
		}

		/// <summary>
		/// Polls the detail every two seconds while the component is enabled, so the stock and
		/// progress shown stay current. At 0.016 s per frame, that is about every 125 frames.
		/// </summary>
		private void Update()
		{
			mWaitTime += Time.deltaTime;
			
			if (mWaitTime >= 2.0f) {
				cybeZo.TSingleton<StoreLogic>.GetInstance().ReqCloudDetailInfo(new object[]{mCurrInfo.keyId});
				mWaitTime = 0.0f;
			}

			// Escape closes the panel only when the platform manager reports back-key support for
			// this instance.
			if (ThirdPtfMgr.Instance.IsSupportKeyBack (GetInstanceID ()) && Input.GetKeyUp (KeyCode.Escape)) {
				OnClickClose(null);	
			}
		}

		/// <summary>
		/// Points WeaponViewCamera at the three marker transforms under the given root, if the
		/// camera exists; any marker not found is passed as null.
		/// </summary>
		private void SetWeaponCamera(Transform weaponRoot)
		{
			if (null == weaponRoot) return;
			
			//设置武器显示3d窗口参数			
			Transform viewTopLeft = weaponRoot.Find("ViewTopLeft");
			Transform viewBottomRight = weaponRoot.Find("ViewBottomRight");
			Transform cameraView = weaponRoot.Find("CameraView");
			
			if (WeaponViewCamera.Instance != null) {
				WeaponViewCamera.Instance.SetViewParam(viewTopLeft,viewBottomRight,cameraView);
			}
		}
		
		private void InitScrollView(List<CloudAwardInfo> list)
		{ 
			if (mDynamicSV != null) {
				mDynamicSV.InitData(list, OnInitItemCallback);
				mIsUpdate = true;
			}
		}
		
		private void UpdateScrollView(List<CloudAwardInfo> list)
		{
			if (null == mDynamicSV) {
				return;
			}
			
			mDynamicSV.UpdateDataList(list);
			mIsUpdate = true;
		}
		
		/// <summary>
		/// Uses isInit to choose between full setup and a data update. The first list after an item
		/// change runs Init, assigns data with the row callback and resets the scroll position;
		/// later lists for the same item only replace the data.
		/// </summary>
		private void showAwardList (List<CloudAwardInfo> listItem)
		{ 
			if( !isInit )
			{
				isInit = true;
				Init();
				InitScrollView(listItem);
				
				if (mDynamicSV != null) {
					mDynamicSV.ResetPosition();
				}
			}
			else
			{
				UpdateScrollView(listItem);
			}
		}
		
		/// <summary>
		/// Picks the skin record by class: a Model id is looked up as a hero id and a HeroSkin id
		/// as a skin id. Any playing sound is stopped before the selected voice plays.
		/// </summary>
		private void PlayHeroVoice(int itemid)
		{
			BattleProp itemData = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemid);
			HeroSkinsData heroSkinsData = null;
			if( itemData.ClassType == PropClassType.Model )
			{
				heroSkinsData = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByHeroID(itemid);
			}else  if( itemData.ClassType == PropClassType.HeroSkin )
			{
				heroSkinsData = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(itemid);
			}
			if(heroSkinsData != null)
			{
				cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().StopAudioSound();
				cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(heroSkinsData.SelectVoice);
			}
		}
		
		//========================事件响应======================
		private void _OnUserGoldChanged(int icur,int ilast)
		{
			
		}
		
		private void _OnUserCreditChanged(int iCur,int iLast)
		{
		}
		
		private void _OnUserStoneChanged(int iCur)
		{
		}
		
		/// <summary>
		/// Names each row by its data index padded to four digits, so index 7 becomes 0007, then
		/// fills the row from its award entry.
		/// </summary>
		private void OnInitItemCallback(DynamicScrollItem item, CloudAwardInfo param) {
			
			if (item != null) {
				item.name = item.dataIndex.ToString("D4");
				
				StoreCloudAwardItem awardItem = item.GetComponent<StoreCloudAwardItem>();
				awardItem.UpdateItemInfo(param);
			}
		}
		
		/// <summary>
		/// Handles a detail reply by writing it into CloudSystem and then re-reading the item at
		/// mCurrIdx. The widgets therefore describe whichever item is current now, while the stock
		/// count uses the reply's keyId.
		/// </summary>
		private void OnGetDetailInfo(object obj)
		{
			CloudDetailInfo temp = (CloudDetailInfo) obj;
			var cItem = cybeZo.TSingleton<CloudSystem>.GetInstance().FindItemInfo(temp.keyId);
			winnerId = temp.winnerId;
			hasBuyTimes = temp.hasBuyTimes;
			cybeZo.TSingleton<CloudSystem>.GetInstance().UpdateDetailInfo(temp, -1);
			
			mCurrInfo = cybeZo.TSingleton<CloudSystem>.GetInstance().GetItemInfo(mCurrIdx);
			
			CloudMineItemInfo tempItem = cybeZo.TSingleton<CloudSystem>.GetInstance().FindBuyInfo(mCurrInfo.keyId);
			Debug.Log("===============StoreCloudDetailPanel.OnGetDetailInfo() " + temp.keyId + temp.hasBuyTimes);

			// Appending string.Empty turns the number into its text.
			mRemainCnt.text = cybeZo.TSingleton<CloudSystem>.GetInstance().GetAwardableNum(temp.keyId, mCurrInfo.itemId) + string.Empty;
			
			// When the per-player cap is at least the total cap, a fixed string is shown.
			// Otherwise the label reads bought/cap, e.g. 2/5, with 0 when there is no purchase
			// record.
			if (mCurrInfo.cfgMaxTimesPerOne >= mCurrInfo.cfgMaxBuyTimes) {
				mCanBuyCnt.text = UIHelper.getString(3503);
			} else {
				mCanBuyCnt.text = ( tempItem == null ? 0 : tempItem.buyNum ) + "/" + mCurrInfo.cfgMaxTimesPerOne;
			}
			
			mUnitPrice.text = mCurrInfo.costUnit + string.Empty;
			mProgress.text = temp.hasBuyTimes + "/" + mCurrInfo.cfgMaxBuyTimes;
			// Fraction of the total sold; for example, 30 of 120 gives 0.25.
			mSlider.value = temp.hasBuyTimes * 1.0f / mCurrInfo.cfgMaxBuyTimes;
			mPriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon((UserData.USERDATETYPE)mCurrInfo.costType);
			
			CloudDefine.CloudStatus status = mCurrInfo.GetStatus();
			
			// One of these three shows for NOTOPEN, POSSESS or NORMAL; any other status hides all
			// three.
			mNotOpen.SetActive(CloudDefine.CloudStatus.NOTOPEN == status );
			mPossess.SetActive(CloudDefine.CloudStatus.POSSESS == status );
			mPriceObj.SetActive(CloudDefine.CloudStatus.NORMAL == status );
			
			// For SOLDOUT and NOSTOCK, the over label appears when everything is sold out, with
			// its text chosen by whether the period has ended. It also appears when only the
			// period has ended, and stays hidden otherwise.
			if( status == CloudDefine.CloudStatus.SOLDOUT || status == CloudDefine.CloudStatus.NOSTOCK )
			{
				bool isPhraseOver = cybeZo.TSingleton<CloudSystem>.GetInstance().IsPhraseOver(mCurrInfo.keyId, -1);
				
				// 和服务器确定, 该商品已售罄时, 不再进一步判断"本期已结束购买"
				if( cybeZo.TSingleton<CloudSystem>.GetInstance().AllSoldOut(mCurrInfo.keyId, mCurrInfo.itemId) )
				{
					mOver.SetActive(true);
					mOverLbl.text = !isPhraseOver ? UIHelper.getString(3492) : UIHelper.getString(3504);
				}
				else if( isPhraseOver )
				{ 
					mOver.SetActive(true);
					mOverLbl.text = UIHelper.getString(3504);
				}
				else
				{
					mOver.SetActive(false);
				}
			}
			else
			{
				mOver.SetActive(false);
			}			
		}
		
		private void OnGetAwardList(object obj)
		{
			// The event payload is the keyId, used here only for logging; the list shown is always
			// CloudSystem.awardList.
			int keyId = (int)obj;
			
			Debug.Log("===============StoreCloudDetailPanel.OnGetAwardList() keyId = " + keyId);
			
			showAwardList(cybeZo.TSingleton<CloudSystem>.GetInstance().awardList);
		}
		
		/// <summary>
		/// Hides the shared confirm panel and requests the buy list again, whatever error code came
		/// back.
		/// </summary>
		private void OnBuyItemResult(object obj)
		{
			int error = (int)obj;
			Debug.Log("===============StoreCloudDetailPanel.OnBuyItemResult() error = " + error);

			StoreCloudPanel.sBuyConfirmPanel.Hide();
			cybeZo.TSingleton<StoreLogic>.GetInstance().ReqCloudBuyList(null);
		}
    }
}
