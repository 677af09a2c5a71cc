/*
 * Shows one gift package at a time from the purchasable festival and time-limited skin package
 * lists. Prior/next buttons, drag paging, a list button and a buy button drive it. Initialize
 * gathers the list and wires the clicks, and a coroutine waits one frame before reading the item
 * view and drawing the entry at currentIndex. Later Show calls go through InitShow, which plays
 * the chest animation and redraws. Each redraw sets currentStore, refreshes the buy button from
 * ownership and sale time, and toggles the paging buttons. Buy results arrive through a store
 * callback registered in Initialize and removed in OnDestroy, and IsOwn decides ownership from the
 * package's suit contents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.DataManager;
using galvaTra.Audio;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.Store;
using selneRo.Project.UIScript;
using selneRo.GameLogic;
using UnityEngine.Events;
using PlayerUIManager;

public class StorePackagePanel : NGUIBasePanel
{
	/// <summary>
	/// The four object references below are filled only from XDataStorePackagePanel in Awake and
	/// stay null if that component is missing; InitComponent checks them before wiring clicks.
	/// </summary>
	private GameObject mPriorBtn;
	private GameObject mNextBtn;
	private GameObject mBuyBtn;
	private GameObject mPackageItemObj;

	private UIWidget mBuyWgt;
	private UILabel mBuyLabel;
	private GameObject mListBtn;
	/// <summary>
	/// Set once DelayInit has fetched the item view; until then InitShow hands drawing over to
	/// DelayInit.
	/// </summary>
	private bool mIsInitFinished;
	private StorePackageItem mPackageItem;

	/// <summary>
	/// Paging indices point into this list; InitData rebuilds it with festival packages first, then
	/// time-limited skin packages, so that order decides what prior and next show.
	/// </summary>
	List<StoreItem> mPackageList = new List<StoreItem>();
	private UnityAction mOnAnimationFinished;

    private Animation mAnimation;
    private string mShowAnim = "TreasureruchangAnim";
    private string mOpenAnim = "TreasureopenAnim";

	#region UI 初始化构造函数

	/// <summary>
	/// Raised by WaitAnimationFinished once the chest animation started by PlayAnimation has had
	/// its full length to play.
	/// </summary>
	public event UnityAction onAnimationFinished
	{
		add
		{
			mOnAnimationFinished += value;
		}
		remove 
		{
			if (mOnAnimationFinished != null)
			{
				mOnAnimationFinished -= value;
			}
		}
	}

	/// <summary>
	/// Can become -1 when Show(int) gets an item ID that is not in the list; then no package is
	/// drawn and currentStore is null.
	/// </summary>
	public int currentIndex { get; private set; }

	public StoreItem currentStore { get; private set; }

    /// <summary>
    /// Read by the parameterless Show to pick the package by item ID; Hide resets it to 0, so a
    /// value only lasts until the next Hide.
    /// </summary>
    public static int defaultStoreItemID { get; set; }
	#endregion

	#region public 方法

    /// <summary>
    /// The serialized references are copied before base.Awake runs.
    /// </summary>
    protected override void Awake()
    {
        XDataStorePackagePanel dataScript = GetComponent<XDataStorePackagePanel>();
        if (dataScript != null)
        {
            this.enabled = dataScript.enabled;
            mPriorBtn = dataScript.priorBtn;
            mNextBtn = dataScript.nextBtn;
            mBuyBtn = dataScript.buyBtn;

            mAnimation = dataScript.animation;
            mPackageItemObj = dataScript.packageItem;
        }

        base.Awake();
    }
    
	public override void Show()
	{
		base.Show();

        // A value of 0 or less means no preset item, so the first package is shown.
        if (defaultStoreItemID > 0)
        {
            InitShow(GetIndex(defaultStoreItemID));
        }
        else
        {
            InitShow(0);
        }
	}

	public  void Show(int itemId)
	{
		base.Show();

		InitShow(GetIndex(itemId));
	}

	public override bool Hide()
	{
        defaultStoreItemID = 0;
		return base.Hide();
	}
	#endregion

	/// <summary>
	/// 初始化方法
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		InitComponent();
		AddListener();

		//获得基础数据
		InitData();	

		// Coroutines cannot start on an inactive object, so an inactive panel waits for InitShow
		// to start DelayInit.
		if (this.gameObject.activeSelf)
		{
			StartCoroutine("DelayInit");
		}
	}
	protected override void OnDestroy()
	{
		RemoveListener();

		base.OnDestroy();
	}

	/// <summary>
	/// 初始赋值
	/// </summary>
	private void InitComponent()
	{
		Transform trans = this.transform;

		mListBtn = trans.GetUIGameObject("PageRoot/Right/ListButton");
		if (mListBtn)
		{
			UIEventListener.Get(mListBtn).onClick = OnClickListBtn;
		}

		//向上
		if (mPriorBtn)
		{
			UIEventListener.Get(mPriorBtn).onClick = OnClickPrior;
		}
		//向下
		if (mNextBtn)
		{
			UIEventListener.Get(mNextBtn).onClick = OnClickNext;
		}
		//购买
		if (mBuyBtn)
		{
			UIEventListener.Get(mBuyBtn).onClick = OnClickBuy;
			// A drag ending on the buy button pages through packages; see OnDragEndButton for the
			// direction.
			UITools.OnDragEndButton(mBuyBtn, OnDragEndButton);
			mBuyWgt = mBuyBtn.GetComponent<UIWidget>();
			mBuyLabel = mBuyBtn.transform.GetUIComponent<UILabel>("Label");
		}
	}

	private void AddListener()
	{
		//添加监听
		GameStoreStrategy.AddBuyGameStoreItemResultCallback(OnNotifyBuyResult);
	}

	private void RemoveListener()
	{
		GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(OnNotifyBuyResult);
	}

	// 延迟初始化组件(因为 初始赋值时还是初始值)
	private IEnumerator DelayInit()
	{
		// Only the first run gets through; InitShow starts this by name whenever initialization
		// has not finished yet.
		if (mIsInitFinished)
		{
			yield break;
		}

		yield return new WaitForEndOfFrame();

		if (mPackageItemObj != null)
		{
            mPackageItem = mPackageItemObj.GetComponent<StorePackageItem>();
		}

		mIsInitFinished = true;

        // Draws whichever index is current by now: 0 by default, or the one InitShow set
        // meanwhile.
        ShowPackageInfo(currentIndex);
	}	

	/// <summary>
	/// 初始化基础数据
	/// </summary>
	private void InitData()
	{
        // Cleared first so a repeated call does not duplicate entries; a null result from either
        // query adds nothing.
        mPackageList.Clear();

        var packageFestivalList = GameStoreDataManager.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.PackageFestival);
        if (packageFestivalList != null)
            mPackageList.AddRange(packageFestivalList);

        var packageTimeSkinList = GameStoreDataManager.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.PackageTimeSkin);
        if (packageTimeSkinList != null)
            mPackageList.AddRange(packageTimeSkinList);

        // With ListMinCount at 2, the list button is hidden when there are zero or one packages.
        UITools.SetActive(mListBtn, mPackageList.Count >= ListMinCount);
    }

    private static readonly int ListMinCount = 2;


	private void InitShow(int index)
	{
		// Set first because IsOwnByIndex, ShowPackageInfo and DelayInit all read currentIndex.
		currentIndex = index;

		//默认播动画
		if (IsOwnByIndex(currentIndex))
		{
            //箱子打开动画
			PlayAnimation(false);
		}
		else
		{
            //箱子出现动画
			PlayAnimation(true);
		}

		//显示内容
		if (mIsInitFinished)
		{
            ShowPackageInfo(currentIndex);
		}
		else{
			StartCoroutine("DelayInit");
		}
	}

	//向上
	private void OnClickPrior(GameObject go)
	{		
        ShowPriorPackage();
	}

    private void ShowPriorPackage()
    {
        // At either end HasNextOrPrior is false, so the input does nothing, not even the
        // animation.
        if (HasNextOrPrior(currentIndex, false))
        {
            // Paging always replays only the open clip, whether or not the next package is owned.
            PlayAnimation(false);
            currentIndex = GetItemIndex(currentIndex, false);
            ShowPackageInfo(currentIndex);
        }	
    }

    private void ShowNextPackage()
    { 
        if (HasNextOrPrior(currentIndex, true))
        {
            PlayAnimation(false);

            currentIndex = GetItemIndex(currentIndex, true);
            ShowPackageInfo(currentIndex);
        }	
        
    }

	//向下
	private void OnClickNext(GameObject go)
	{
        ShowNextPackage();
	}

	//购买
	private void OnClickBuy(GameObject go)
	{
        // Null when the index is out of range, for example -1 from an unknown item ID.
        if (currentStore == null)
        {
            return;
        }

        var msgPanel = UIManager.Instance.GetPanel<StorePackageMsgPanel>(UIPrefabManager.UIDefine["StorePackageMsgPanel"], true);
        msgPanel.Show(currentStore);
	}

    private void OnClickListBtn(GameObject go)
    {
        UIManager.Instance.GetPanel<PackageListPanel>(UIPrefabManager.UIDefine["PackageListPanel"], true).Show(mPackageList);
    }

    private void OnDragEndButton(GameObject go,Vector2 delta)
    {
        // A leftward drag (negative x) goes to the next package and a rightward drag to the prior
        // one; zero x does nothing.
        if (delta.x < 0)
        {
            ShowNextPackage();
        }
        else if (delta.x > 0)
        {
            ShowPriorPackage();
        }
    }


	private void PlayAnimation(bool bInit)
	{
        if(mAnimation != null)
		{
            if(mAnimation.isPlaying)
			{
                mAnimation.Stop();
			}	
				
			if (bInit)
			{
                // Queues the show clip then the open clip. With a 1.0 s show clip and a 0.5 s open
                // clip, audio 3995 plays now, audio 3996 after 1.0 s, and onAnimationFinished
                // fires after 1.5 s.
                UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1, mShowAnim, mOpenAnim);

                //播放音效
                cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(3995);

                float waitTime = mAnimation[mShowAnim].length;
                // These coroutines are started and stopped by method name, so renaming
                // DelayPlayAudio or WaitAnimationFinished breaks the calls without a compile
                // error. Stopping first leaves one pending timer per name.
                StopCoroutine("DelayPlayAudio");
                StartCoroutine("DelayPlayAudio", waitTime);

                float waitTimeOne = mAnimation[mShowAnim].length + mAnimation[mOpenAnim].length;
                this.StopCoroutine("WaitAnimationFinished");
                this.StartCoroutine("WaitAnimationFinished", waitTimeOne);
			}
			else
			{
                // Only the open clip plays here, so the callback waits just that clip's length.
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mOpenAnim, true, 1);

                //播放音效
                cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(3996);

                float waitTimeOne = mAnimation[mOpenAnim].length;
                this.StopCoroutine("WaitAnimationFinished");
                this.StartCoroutine("WaitAnimationFinished", waitTimeOne);
			}
            
		}
	}

	private IEnumerator WaitAnimationFinished(float length)
	{
		yield return new WaitForSeconds(length);
		
		if (mOnAnimationFinished != null)
		{
			mOnAnimationFinished();
		}
	}

    private IEnumerator DelayPlayAudio(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        //播放音效
        cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(3996);
    }

	/// <summary>
	/// 根据范围内索引显示礼包信息
	/// </summary>
	/// <param name="index"></param>
	private void ShowPackageInfo(int index)
	{
        // currentStore must be set before CheckCurrentPackageState runs. currentIndex must already
        // equal index, because that method reads currentIndex, not this argument.
        StoreItem itemData = GetStoreItemByIndex(index);
        currentStore = itemData;

		CheckCurrentPackageState();

		if (mPackageItem != null)
		{	
				mPackageItem.ShowItemInfo(itemData);
		}

        CheckNextAndPriorState(index);
	}

	/// <summary>
	/// 响应购买结果
	/// </summary>
	private void OnNotifyBuyResult(int buyId,ErrorData error, int count)
	{
		// Results for other items are ignored, as are results that arrive while the panel is
		// inactive or has no current package.
		if (!this.gameObject.activeInHierarchy
         || currentStore == null
         || buyId != currentStore.ID)
		{
			return;
		}

		// A null error means the purchase succeeded.
		if (error == null)
		{
            MessageOKPanel msgPanel = UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
            msgPanel.ShowMessage(UIStringHelper.GetUIStringInfo(356), MessageTipType.Default);

            //设置为已购买
            SetPackageOwnState(true);
		}
		else
		{
            // Only the charge system's quick-jump error code opens recharge; any other error shows
            // its description as a tip.
            if (error.ErrorCode == ChargeSystem.GetInstance().QuickJumpChargeErrorID)
            {
                UILogicManager.GetInstance().RaiseUIEvent(EUILogicEvent.EUILogicEvent_Recharge, error.ErrorDesc);
            }
            else
            {
                UILogicManager.GetInstance().RaiseUIEvent(EUILogicEvent.EUILogicEvent_RequestDisplayTip, error.ErrorDesc);
            }
		}
	}
	#region 数据方面

	//首先依次获得当前生效 物品数据集合，然后针对其赋值，完成初始化
	private StoreItem GetStoreItemByIndex(int index)
	{
		// Any index outside 0..Count-1, including -1, yields null.
		if (index >= mPackageList.Count || index < 0)
		{
			return null;
		}	

		return mPackageList[index];
	}

    private int GetIndex(int itemId)
    {
        if (mPackageList != null)
        {
            // FindIndex returns -1 when no package has the ID.
            return mPackageList.FindIndex(data => data.ItemID == itemId);
        }

        return 0;
    }

	//检测上一个或者下一个按钮状态
    private void CheckNextAndPriorState(int curIndex)
	{
        // Buttons are hidden at the ends: with 3 packages, index 0 hides prior and index 2 hides
        // next.
        NGUITools.SetActive(mPriorBtn, HasNextOrPrior(curIndex, false));
        NGUITools.SetActive(mNextBtn, HasNextOrPrior(curIndex, true));
	}

	public void CheckCurrentPackageState()
	{
		var data = GetStoreItemByIndex(currentIndex);
		bool bOwn = IsOwnByIndex(currentIndex);
        // The buy button is dimmed to 0.3 when the package is owned or outside its sale time. The
        // label switches from string 107 to string 104 once owned.
        bool bValidTime = GameStoreDataManager.GetInstance().IsValidTime(data);
		if (mBuyWgt != null)
		{
            mBuyWgt.alpha = bOwn || !bValidTime ? 0.3f : 1.0f;
		}

		if (mBuyLabel != null)
		{
			mBuyLabel.text = !bOwn ? UIStringHelper.GetUIStringInfo(107) :
				UIStringHelper.GetUIStringInfo(104);
		}
	}
	
	//设置已购买状态
	private void SetPackageOwnState(bool bOwn)
	{
		//设置购买是否可用
		if (mBuyWgt != null
            && mBuyWgt.alpha > 0.9f)
		{
            if(bOwn)
            {
			    mBuyWgt.alpha = 0.3f;
            }
		}

        if (mBuyLabel != null)
        {
            mBuyLabel.text = !bOwn ? UIStringHelper.GetUIStringInfo(107) :
                UIStringHelper.GetUIStringInfo(104);
        }
	}

	//获得礼包索引按照上下
	private int GetItemIndex(int cur, bool bNext)
	{
		// Clamps to the list: with 3 items, next from 2 stays 2 and prior from 0 stays 0; an empty
		// list gives 0.
		if (mPackageList == null)
		{
			return 0;
		}

		int count = mPackageList.Count;
		if (count > 0)
		{
			if (bNext)
			{
				if (cur + 1 >= count)
				{
					return cur;
				}
				else
				{
					return cur + 1;
				}
			}
			else
			{
				if (cur - 1 < 0)
				{
					return cur;
				}
				else
				{
					return cur - 1;
				}
			}
		}
		else
		{
			return 0;
		}
	}

	//礼包是否有上下
	private bool HasNextOrPrior(int cur, bool bNext)
	{
		if (mPackageList == null)
		{
			return false;
		}

		// An empty list reports no neighbour either way. At index -1, next is true because 0 is
		// below any positive count.
		int count = mPackageList.Count;
		if (count > 0)
		{
			if (bNext)
			{
				return cur + 1 < count;
			}
			else
			{
				return cur - 1 >= 0;
			}
		}
		else
		{
			return false;
		}
	}

	//礼包是否已经购买
	private bool IsOwnByIndex(int index)
	{
		StoreItem data = GetStoreItemByIndex(currentIndex);
		return data != null && IsOwn(data);
	}

    /// <summary>
    /// Looks up each suit entry's own store data and skips entries that have none. Only Soul,
    /// Mounts, GodSculpture and Fashion entries are recorded, each with its permanence from
    /// TimeLimitItemMgr.
    /// </summary>
    public static bool IsOwn(StoreItem item)
    {
        if (item != null)
        {
            List<bool> bVaildList = new List<bool>();
            for (int i = 0; i < item.suitList.Count; i++)
            {
                StoreItem suitItemData = GameStoreDataManager.GetInstance().GetDataByFunc((data) =>
                {
                    return data.ItemID == item.suitList[i].itemID;
                });

                if (suitItemData == null)
                {
                    continue;
                }

                if (suitItemData.Beloning == StoreItem.BelongingType.Soul
                    || suitItemData.Beloning == StoreItem.BelongingType.Mounts
                    || suitItemData.Beloning == StoreItem.BelongingType.GodSculpture
                    || suitItemData.Beloning == StoreItem.BelongingType.Fashion)
                {
                    //判断此物品是否失效
                    bool bVaild = TimeLimitItemMgr.GetInstance().IsPermanentItem(suitItemData.Beloning, suitItemData.ItemID);
                    bVaildList.Add(bVaild);
                }
            }

            //层里面有一个没有失效，整合判断为未失效
            for (int j = 0; j < bVaildList.Count; j++)
            {
                if (!bVaildList[j])
                {
                    return GameStoreStrategy.HasBuy(item.ItemID);
                }
            }

            //子集里面都为失效
            if (bVaildList.Count == item.suitList.Count)
            {
                return true;
            }

            // Mixed cases, such as one permanent Soul plus an entry of another type, fall back to
            // HasBuy.
            return GameStoreStrategy.HasBuy(item.ItemID);
        }

        return false;
    }

	#endregion
}
