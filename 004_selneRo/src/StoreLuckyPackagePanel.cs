/*
 * Shows purchasable lucky-package store items one at a time, handles buying them, and plays the
 * animation sequence that reveals what a purchase yielded. Awake copies scene references from a
 * sibling data component, and Initialize wires buttons and event listeners, loads the package list
 * and starts DelayInit. Show or InitShow picks an index, plays the entry animation and fills the
 * UI through ShowPackageInfo. A buy click sends a request, and the store callback
 * OnNotifyBuyResult leads to BuyLuckyPackage and the gain animation. The gain event then drives
 * GainPackageAward, while WaitAnimationFinished branches on the shared flags bItemConflict,
 * bBuyAgain and bShowPackage. ButtonColliderState locks and unlocks input around each step.
 */
using selneRo.Project.UIScript;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using galvaTra.Audio;
using selneRo.GameLogic.Others.Config;
using selneRo.GameLogic.Others.Config.Struct;
using cybeZo;

/// <summary>
/// Panel state comes from three places: references copied from XDataStoreLuckyPackagePanel in
/// Awake, objects found by path in InitComponent, and the flags in the region at the end that
/// coordinate the coroutines.
/// </summary>
public class StoreLuckyPackagePanel : NGUIBasePanel
{
    // 上个，下个物品按键
#pragma warning disable 649, 169
    private GameObject mPriorBtn; 
#pragma warning disable 649, 169
    private GameObject mNextBtn;   
    /*购买钻石按键*/
    #pragma warning disable 649
    private GameObject buyBtn_1;
    /*购买RMB按键*/
    #pragma warning disable 649
    private GameObject buyBtn_2;
    /*购买按键所在块*/
    #pragma warning disable 649
    private GameObject objButtom;
    /*继续购买钻石按键*/
    #pragma warning disable 649
    private GameObject buyAgainBtn_1;
    /*继续购买RMB按键*/
    #pragma warning disable 649
    private GameObject buyAgainBtn_2;
    //物品图标
    private GameObject mPackageItemObj;
    //展示的物品挂载点
    private Transform mAwardRoots;
    //物品名
    private UILabel lbItemName;
    //点缀底板
    private UISprite spBg;
    /// <summary>
    /// Parent of the item-name backdrop; ClearAwardItem hides it and ShowItemName shows it again.
    /// </summary>
    private GameObject bgRoot;
    //提示文字
    private UILabel lbTips;
    //物品聚拢前的特效
    private GameObject objInEffect;
    //物品Item容器
    private GameObject objBoxCollider;
    //福袋购买幸运币容器
    private GameObject mLuckyPriceObj;
    /// <summary>
    /// Lucky-stone price containers and their BasePriceItem components, fetched lazily by
    /// SetPriceState or by the delayed coroutines when GetComponent first returns null.
    /// </summary>
    private GameObject mLuckyAgainPriceObj;
    private BasePriceItem mLuckyPriceItem;
    private BasePriceItem mLuckyAgainPriceItem;
    //福袋的价格容器
    private GameObject mPriceObj;
    //福袋再次的价格容器
    private GameObject mAgainPriceObj;
    /// <summary>
    /// StoreItemPriceInfo components of mPriceObj and mAgainPriceObj, cached the same lazy way.
    /// </summary>
    private StoreItemPriceInfo mPriceInfo;
    private StoreItemPriceInfo mAgainPriceInfo;
    //用户的幸运钻石数量
    private UILabel mLuckyStoneCountLb;

    /// <summary>
    /// Packages the user can buy, filled by InitData and indexed by currentIndex.
    /// </summary>
    private List<StoreItem> mPackageList = new List<StoreItem>();

    /// <summary>
    /// Each audio id is passed with the clip name beside it to PlayAnimation or played directly:
    /// show on entry, gain after purchase, split on the second reveal, out when leaving.
    /// </summary>
    private int mShowAudioID = 1196;
    private string mShowAnim = "BoonSackRuchangAnim";
    private int mGainAudioID = 1197;
    private string mGainAnim = "BoonSackGroupAnim";
    private int mSplitAudioID = 1198;
    private string mSplitAnim = "BoonSackBoomAnim";
    private int mOutAudioID = 1199;
    private string mOutAnim = "BoonSackTuichangAnim";
    /// <summary>
    /// Loop clips played forward once a reveal or entry finishes, on the main and child Animation
    /// respectively.
    /// </summary>
    private string mLoopAnim = "BoonSackGroupLoopAnim";
    private string mLoopChildAnim = "BoonSackContainerAnim";
    /*分享按键*/
    private GameObject mShareBtn;//hight
    /*已经购买过的物品Buy*/
    private GameObject alreadyButBtn;//hight
    /*限购一次文件提示*/
    private GameObject limitTip;//hight
    /*福袋列表按键*/
    private GameObject mListBtn;//hight

    /// <summary>
    /// Becomes true after DelayInit fetches mPackageItem; until then InitShow hands the display to
    /// DelayInit instead of calling ShowPackageInfo.
    /// </summary>
    private bool mIsInitFinished = false;
    private StoreLuckyPackageItem mPackageItem;
    /// <summary>
    /// Multicast delegate invoked at the end of each WaitAnimationFinished run.
    /// </summary>
    private UnityEngine.Events.UnityAction mOnAnimationFinished;

    /*打开动画播放完毕回调*/
    public event UnityEngine.Events.UnityAction onAnimationFinished
    {
        // Delegate.Combine accepts a null first argument, so the first subscriber needs no special
        // case.
        add { this.mOnAnimationFinished = (UnityEngine.Events.UnityAction)System.Delegate.Combine(this.mOnAnimationFinished, value); }
        remove
        {
            // Remove is skipped while no handler is attached.
            if (this.mOnAnimationFinished != null)
            {
                this.mOnAnimationFinished = (UnityEngine.Events.UnityAction)System.Delegate.Remove(this.mOnAnimationFinished, value);
            }
        }
    }

    /// <summary>
    /// Index into mPackageList; ShowPackageInfo resets it to 0 when it falls outside a non-empty
    /// list.
    /// </summary>
    public int currentIndex
    {
        get;
        private set;
    }

    /// <summary>
    /// Package currently displayed; null when the list is empty, in which case the buy handlers
    /// return without sending anything.
    /// </summary>
    public StoreItem currentStore
    {
        get;
        private set;
    }

    /// <summary>
    /// StoreItem.ItemID that the parameterless Show opens on when positive; Hide resets it to 0, so
    /// it applies to one showing.
    /// </summary>
    public static int defaultStoreItemID { get; set; }

    /// <summary>
    /// Copies references before base.Awake runs; without the data component the fields stay null
    /// and the later null checks skip those parts.
    /// </summary>
    protected override void Awake()
    {
        XDataStoreLuckyPackagePanel uiData = this.GetComponent<XDataStoreLuckyPackagePanel>();

        if (null != uiData)
        {
            this.enabled = uiData.enabled;
            mPriorBtn = uiData.priorBtn;
            mNextBtn = uiData.nextBtn;
            buyBtn_1 = uiData.buyBtn_1;
            buyBtn_2 = uiData.buyBtn_2;
            objButtom = uiData.objButtom;
            buyAgainBtn_1 = uiData.buyAgainBtn_1;
            buyAgainBtn_2 = uiData.buyAgainBtn_2;
            mAnimation = uiData.animation;
            mAnimationChild = uiData.animationChild;
            mPackageItemObj = uiData.packageItem;
            mAwardRoots = uiData.mAwardRoots;
            lbItemName = uiData.lbItemName;
            alreadyButBtn = uiData.alreadyButBtn;
            limitTip = uiData.limitTip;
            spBg = uiData.spBg;
            bgRoot = uiData.bgRoot;
            lbTips = uiData.lbTips;
            objInEffect = uiData.objInEffect;
            objBoxCollider = uiData.objBoxCollider;
            mLuckyStoneCountLb = uiData.luckyStoneCount;
        }
        base.Awake();
    }

    /// <summary>
    /// A positive default ID is converted to a list index through GetIndex; otherwise the first
    /// package is shown.
    /// </summary>
    public override void Show()
    {
        base.Show();
        if (StoreLuckyPackagePanel.defaultStoreItemID > 0)
        {
           InitShow(GetIndex(StoreLuckyPackagePanel.defaultStoreItemID));
        }
        else
        {
            InitShow(0);
        }
    }

    /// <summary>
    /// Opens on the given item ID without consulting defaultStoreItemID.
    /// </summary>
    public void Show(int itemId)
    {
        base.Show();
        InitShow(GetIndex(itemId));
    }

    /// <summary>
    /// Hides the objBoxCollider object and clears the default ID before the base class hides the
    /// panel.
    /// </summary>
    public override bool Hide()
    {
        if (objBoxCollider)
        {
            objBoxCollider.SetActive(false);
        }
        defaultStoreItemID = 0;
        return base.Hide();
    }

    /// <summary>
    /// InitData must run before DelayInit because DelayInit calls ShowPackageInfo, which reads
    /// mPackageList. StartCoroutine is guarded because Unity cannot start a coroutine on an
    /// inactive object. The config request for type 10 is sent after AddListener, so
    /// OnReceiveConfig is already subscribed when the reply arrives.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        InitComponent();
        AddListener();
        InitData();
        if (gameObject.activeSelf)
        {
            StartCoroutine("DelayInit");
        }
        UpdateUserInfo(null, null);
        cybeZo.TSingleton<ServerConfigManager>.GetInstance().RequestConfig(10, false);
    }

    /// <summary>
    /// Unsubscribes from the store, UI logic, user data and config singletons so they stop calling
    /// into a destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {
        if (objBoxCollider)
        {
            objBoxCollider.SetActive(false);
        }
        RemoveListener();
        base.OnDestroy();
    }

    /// <summary>
    /// The two "again" buy buttons share handlers with the first-time buttons, and both lucky-stone
    /// price containers route to OnClickBuy3.
    /// </summary>
    private void InitComponent()
    {
        Transform trans = this.transform;

        if (mPriorBtn)
        {
            UIEventListener.Get(mPriorBtn).onClick = OnClickPrior;
        }

        if (mNextBtn)
        {
            UIEventListener.Get(mNextBtn).onClick = OnClickNext;
        }

        if (buyBtn_1)
        {
            UIEventListener.Get(buyBtn_1).onClick = OnClickBuy1;
            // Only buyBtn_1 is checked; the other three buttons are expected to be assigned
            // whenever it is.
            UIEventListener.Get(buyBtn_2).onClick = OnClickBuy2;
            UIEventListener.Get(buyAgainBtn_1).onClick = OnClickBuy1;
            UIEventListener.Get(buyAgainBtn_2).onClick = OnClickBuy2;
        }

        // Paths are relative to this panel's transform; a null result leaves that control without
        // a click handler.
        mLuckyPriceObj = UITools.GetUIGameObject(trans, "Anchor/Anima/Bottom/Button/Blessing/CanBuyRoot/Price");
        mLuckyAgainPriceObj = UITools.GetUIGameObject(trans, "Anchor/Anima/Bottom/Button/Blessing/CanBuyRoot/Again");
        if (mLuckyPriceObj != null)
        {
            UIEventListener.Get(mLuckyPriceObj).onClick = OnClickBuy3;
        }

        if (mLuckyAgainPriceObj != null)
        {
            UIEventListener.Get(mLuckyAgainPriceObj).onClick = OnClickBuy3;
        }

        mPriceObj = UITools.GetUIGameObject(trans, "Anchor/Anima/Bottom/Button/PriceInfo");
        mAgainPriceObj = UITools.GetUIGameObject(trans, "Anchor/Anima/Bottom/Button/Again");

        mShareBtn = UITools.GetUIGameObject(trans, "Anchor/Anima/Right/Button_Share");
        if (mShareBtn != null)
        {
            UIEventListener.Get(mShareBtn).onClick = OnClickShare;
        }
        mListBtn = UITools.GetUIGameObject(trans, "Anchor/Right/ListButton");
        if (mListBtn)
        {
            UIEventListener.Get(mListBtn).onClick = OnClickListBtn;
        }
    }

    /// <summary>
    /// Each registration here has a matching removal in RemoveListener.
    /// </summary>
    private void AddListener()
    {
        GameStoreStrategy.AddBuyGameStoreItemResultCallback(OnNotifyBuyResult);
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EVENT_NOTIFY_GAIN_LUCKYPACKAGEITEM, NotifyGainLuckyPackage);
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EVENT_CONNECT_GAMESERVER, OnReConnectGameServer);
        cybeZo.TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
        cybeZo.TSingleton<ServerConfigManager>.GetInstance().onReceiveCallback += OnReceiveConfig;
    }

    private void RemoveListener()
    {
        GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(OnNotifyBuyResult);
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EVENT_NOTIFY_GAIN_LUCKYPACKAGEITEM, NotifyGainLuckyPackage);
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EVENT_CONNECT_GAMESERVER, OnReConnectGameServer);
        cybeZo.TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
        cybeZo.TSingleton<ServerConfigManager>.GetInstance().onReceiveCallback -= OnReceiveConfig;
    }

    /// <summary>
    /// Exits at once after the first completed run. Otherwise it waits for the end of the frame,
    /// fetches the StoreLuckyPackageItem component and displays currentIndex.
    /// </summary>
    IEnumerator DelayInit()
    {
        if (mIsInitFinished)
        {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        if (mPackageItemObj != null)
        {
            mPackageItem = mPackageItemObj.GetComponent<StoreLuckyPackageItem>();
        }
        mIsInitFinished = true;
        ShowPackageInfo(currentIndex);
    }
    /// <summary>
    /// The list button appears only with two or more packages; with exactly one package it is
    /// hidden.
    /// </summary>
    private void InitData()
    {
        mPackageList.Clear();
        IList<StoreItem> items = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.TYPE_LUCKYPACKAGE);
        if (items != null)
        {
            mPackageList.AddRange(items);
        }
        UITools.SetActive(mListBtn, mPackageList.Count >= 2);
        mPackageList.Sort(sortByLimit);
    }
    /// <summary>
    /// Returns 1 when a is an already-bought item limited to one purchase, so Sort moves it after
    /// b; every other pair compares as 0.
    /// </summary>
    private int sortByLimit(StoreItem a, StoreItem b)
    {
        if (GameStoreStrategy.HasBuy(a.ID) && a.MaxBuy == 1)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Clears bItemConflict before the show animation starts, because WaitAnimationFinished reads
    /// it when that clip ends.
    /// </summary>
    public void InitShow(int index)
    {
        currentIndex = index;
        bItemConflict = false;
        PlayAnimation(mShowAnim, mShowAudioID);
        if (objBoxCollider)
        {
            objBoxCollider.SetActive(false);
        }
        if (objInEffect)
        {
            objInEffect.SetActive(false);
        }

        if (mIsInitFinished)
        {
            ShowPackageInfo(currentIndex);
        }
        else
        {
            StartCoroutine("DelayInit");
        }
    }

    /// <summary>
    /// Matches the UserData event signature; Initialize also calls it with nulls to fill the label
    /// once at startup.
    /// </summary>
    private void UpdateUserInfo(object sender, System.EventArgs param)
    {
        if (mLuckyStoneCountLb != null)
        {
            mLuckyStoneCountLb.text = cybeZo.TSingleton<UserData>.GetInstance().charLuckyStone.ToString();
        }
    }

    /// <summary>
    /// Starts ShowPriorPackage, which plays the exit animation before moving.
    /// </summary>
    private void OnClickPrior(GameObject go)
    {
        StopCoroutine("ShowPriorPackage");
        StartCoroutine(ShowPriorPackage());
    }

    /// <summary>
    /// Buttons are re-enabled even when there is no earlier package; at index 0 the exit animation
    /// plays and the index stays 0.
    /// </summary>
    private IEnumerator ShowPriorPackage()
    {
        yield return StartCoroutine("PackageOutRest");
        ButtonColliderState(true);
        if (HasNextOrPrior(currentIndex, false))
        {
            PlayAnimation(mShowAnim, mShowAudioID);
            currentIndex = GetItemIndex(currentIndex, false);
            ShowPackageInfo(currentIndex);
        }
    }

    private IEnumerator ShowNextPackage()
    {
        yield return StartCoroutine("PackageOutRest");
        ButtonColliderState(true);
        if (HasNextOrPrior(currentIndex, true))
        {
            PlayAnimation(mShowAnim, mShowAudioID);
            currentIndex = GetItemIndex(currentIndex, true);
            ShowPackageInfo(currentIndex);
        }
    }
    /// <summary>
    /// Resets the info state with objInEffect hidden, then plays the exit clip and waits its
    /// length. Without an Animation it waits one frame end instead.
    /// </summary>
    private IEnumerator PackageOutRest()
    {
        RestInfoSate(false);
        if (mAnimation != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mOutAnim, true, 1);
            cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(mOutAudioID);
            float length = this.mAnimation[mOutAnim].length;
            yield return new WaitForSeconds(length);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Same flow as OnClickPrior, moving forward.
    /// </summary>
    private void OnClickNext(GameObject go)
    {
        StopCoroutine("ShowNextPackage");
        StartCoroutine(ShowNextPackage());
    }

    /// <summary>
    /// Uses the second price type when Price_1 is zero or less; for example Price_1 = 0 buys with
    /// ItemPriceType_2. On BuyResult_OK, RestInfoSate(true) locks input until OnNotifyBuyResult
    /// answers.
    /// </summary>
    private void OnClickBuy1(GameObject go)
    {
        if (currentStore == null)
        {
            return;
        }

        UserData.USERDATETYPE buyType = currentStore.Price_1 <= 0 ? currentStore.ItemPriceType_2 : currentStore.ItemPriceType_1;
        if (GameStoreStrategy.RequestBuyGameStoreItem(currentStore.ID, 1, buyType) == GameStoreStrategy.BuyResult.BuyResult_OK)
        {
            //修正本地客户端状态，等待服务器发来的用户信息更新消息
            RestInfoSate(true);
        }
    }

    /// <summary>
    /// Buys with the second price type unconditionally, locking input on success like OnClickBuy1.
    /// </summary>
    private void OnClickBuy2(GameObject go)
    {
        if (currentStore == null)
        {
            return;
        }

        if (GameStoreStrategy.RequestBuyGameStoreItem(currentStore.ID, 1, currentStore.ItemPriceType_2) == GameStoreStrategy.BuyResult.BuyResult_OK)
        {
            //修正本地客户端状态，等待服务器发来的用户信息更新消息
            RestInfoSate(true);
        }
    }

    /// <summary>
    /// Buys with the third price type, the one SetPriceState checks against the user's lucky
    /// stones.
    /// </summary>
    private void OnClickBuy3(GameObject go)
    {
        if (currentStore == null)
        {
            return;
        }
        if (GameStoreStrategy.RequestBuyGameStoreItem(currentStore.ID, 1, currentStore.ItemPriceType_3) == GameStoreStrategy.BuyResult.BuyResult_OK)
        {
            //修正本地客户端状态，等待服务器发来的用户信息更新消息
            RestInfoSate(true);
        }
    }

    /// <summary>
    /// mShareParam is filled by GainPackageAward; the share button becomes visible only through
    /// SetShareState(true) after a reveal.
    /// </summary>
    private void OnClickShare(GameObject go)
    {

        if (currentStore != null)
        {
            StoreLuckySharePanel mStoreLuckySharePanel = PlayerUIManager.UIManager.Instance.GetPanel<StoreLuckySharePanel>(UIPrefabManager.UIDefine["StoreLuckySharePanel"], true);
            mStoreLuckySharePanel.Show(mShareParam);
        }
    }

    /// <summary>
    /// Passes the full package list, including already-bought single-purchase items.
    /// </summary>
    private void OnClickListBtn(GameObject go)
    {
        PackageListPanel mPackageListPanel = PlayerUIManager.UIManager.Instance.GetPanel<PackageListPanel>(UIPrefabManager.UIDefine["PackageListPanel"], true);
        mPackageListPanel.Show(mPackageList);
    }
    /// <summary>
    /// A negative horizontal drag shows the next package, a positive one the previous, and zero
    /// does nothing.
    /// </summary>
    private void OnDragEndButton(GameObject go, Vector2 delta)
    {

        if (delta.x < 0f)
        {
            StopCoroutine("ShowNextPackage");
            StartCoroutine(ShowNextPackage());
        }
        else if (delta.x > 0f)
        {
            StopCoroutine("ShowPriorPackage");
            StartCoroutine(ShowPriorPackage());
        }
    }

    /// <summary>
    /// Clears earlier awards, unlocks input and sets bShowPackage so the next WaitAnimationFinished
    /// starts the child loop. An out-of-range index, such as -1 from GetIndex, falls back to 0 when
    /// packages exist. With an empty list currentStore becomes null and only the arrow buttons are
    /// updated.
    /// </summary>
    private void ShowPackageInfo(int index)
	{
        if (objInEffect)
        {
            objInEffect.SetActive(true);
        }
        ClearAwardItem();
        ButtonColliderState(true);
        bShowPackage = true;

        StoreItem store = GetStoreItemByIndex(index);
        if (store == null && mPackageList.Count > 0)
        {
            index = 0;
            currentIndex = 0;
            store = GetStoreItemByIndex(index);
        }
        currentStore = store;
        if (store == null)
        {
            CheckNextAndPriorState(index);
            return;
        }
        // Reloads mRevertData so the GetRevertData lookup below uses current config.
        SetCoinNumByConfig(10);
        if (lbTips)
        {
            lbTips.gameObject.SetActive(true);
            // A zero discounted price formats tip 3213 with the fixed value 60. Otherwise it uses
            // the revert count of the config entry whose price equals Price_1.
            if (currentStore.GetDiscountPrice_1() == 0)
            {
                lbTips.text = string.Format(UIStringHelper.GetUIStringInfo(3213), 60);
            }
            else
            {
                var data = GetRevertData(currentStore.Price_1);
                lbTips.text = string.Format(UIStringHelper.GetUIStringInfo(3213), data.revertItemCount);
            }
        }


        // mLuckyStonePriceParam must be built before SetPriceState, which passes it to the
        // lucky-stone price components.
        limitTip.SetActive(currentStore.MaxBuy == 1);
        mLuckyStonePriceParam = new BasePriceItem.PriceParam(BasePriceType.RECHARGE_LUCKY, currentStore.Price_3, null);
        SetPriceState(false);
        SetShareState(false);
        if (mPackageItem != null)
        {
            mPackageItem.ShowItemInfo(store);
        }
        CheckNextAndPriorState(index);
    }

    /// <summary>
    /// Picks one of three displays. An already-bought single-purchase item shows alreadyButBtn. A
    /// positive lucky-stone third price that the user can afford shows the lucky containers.
    /// Otherwise the regular price containers show. bAgain selects the "again" variant in both
    /// price cases. Example: Price_3 = 5 with 4 stones falls through to the regular price.
    /// </summary>
    private void SetPriceState(bool bAgain)
    {
        if (GameStoreStrategy.HasBuy(currentStore.ID) && currentStore.MaxBuy == 1)
        {
            alreadyButBtn.SetActive(true);
            UITools.SetActive(mPriceObj, false);
            UITools.SetActive(mAgainPriceObj, false);
        }
        else
        {
            alreadyButBtn.SetActive(false);
            if (currentStore != null)
            {
                if (currentStore.ItemPriceType_3 == UserData.USERDATETYPE.CHAR_LUCKYSTONE && currentStore.Price_3 > 0 && cybeZo.TSingleton<UserData>.GetInstance().charLuckyStone >= currentStore.Price_3)
                {
                    UITools.SetActive(mPriceObj, false);
                    UITools.SetActive(mAgainPriceObj, false);
                    if (bAgain)
                    {
                        UITools.SetActive(mLuckyPriceObj, false);
                        UITools.SetActive(mLuckyAgainPriceObj, true);
                        if (mLuckyAgainPriceItem == null && mLuckyAgainPriceObj != null)
                        {
                            mLuckyAgainPriceItem = mLuckyAgainPriceObj.GetComponent<BasePriceItem>();
                        }
                        // When the component is still missing and the panel is active, a coroutine
                        // retries at frame end.
                        if (mLuckyAgainPriceItem == null)
                        {
                            if (gameObject.activeInHierarchy)
                            {
                                StartCoroutine("DelayShowLuckyAgainPrice");
                            }
                        }
                        else
                        {
                            mLuckyAgainPriceItem.ShowPrice(mLuckyStonePriceParam);
                        }
                    }
                    else
                    {
                        UITools.SetActive(mLuckyPriceObj, true);
                        UITools.SetActive(mLuckyAgainPriceObj, false);
                        if (mLuckyPriceItem == null && mLuckyPriceObj != null)
                        {
                            mLuckyPriceItem = mLuckyPriceObj.GetComponent<BasePriceItem>();
                        }
                        if (mLuckyPriceItem == null)
                        {
                            if (gameObject.activeInHierarchy)
                            {
                                StartCoroutine("DelayShowLuckyPrice");
                            }
                        }
                        else
                        {
                            mLuckyPriceItem.ShowPrice(mLuckyStonePriceParam);
                        }
                    }

                }
                else
                {

                    UITools.SetActive(mLuckyPriceObj, false);
                    UITools.SetActive(mLuckyAgainPriceObj, false);
                    if (bAgain)
                    {
                        UITools.SetActive(mPriceObj, false);
                        UITools.SetActive(mAgainPriceObj, true);
                        if (mAgainPriceInfo == null && mAgainPriceObj != null)
                        {
                            mAgainPriceInfo = mAgainPriceObj.GetComponent<StoreItemPriceInfo>();
                        }
                        if (mAgainPriceInfo == null)
                        {
                            if (gameObject.activeInHierarchy)
                            {
                                StartCoroutine("DelayShowAgainPrice");
                            }
                        }
                        else
                        {
                            mAgainPriceInfo.ShowPriceInfo(StoreItem.BelongingType.TYPE_LUCKYPACKAGE, currentStore.ItemID);
                        }
                        // After the again container is activated, the grid is flagged for
                        // repositioning so its price layout updates on NGUI's next pass.
                        Transform grid = mAgainPriceObj.transform.FindChild("CanBuyRoot/Grid");
                        if (grid != null)
                        {
                            UIGrid gridCom = grid.GetComponent<UIGrid>();
                            if (gridCom)
                            {
                                gridCom.repositionNow = true;
                            }
                        }
                    }
                    else
                    {
                        UITools.SetActive(mPriceObj, true);
                        UITools.SetActive(mAgainPriceObj, false);
                        if (mPriceInfo == null && mPriceObj != null)
                        {
                            mPriceInfo = mPriceObj.GetComponent<StoreItemPriceInfo>();
                        }
                        if (mPriceInfo == null)
                        {
                            if (gameObject.activeInHierarchy)
                            {
                                StartCoroutine("DelayShowPrice");
                            }
                        }
                        else
                        {
                            mPriceInfo.ShowPriceInfo(StoreItem.BelongingType.TYPE_LUCKYPACKAGE, currentStore.ItemID);
                        }

                    }
                }

            }
        }

    }

    /// <summary>
    /// Activates objButtom if it was inactive, waits for frame end, fetches and fills the
    /// component, then deactivates objButtom only if this coroutine activated it.
    /// </summary>
    IEnumerator DelayShowLuckyAgainPrice()
    {
        bool bReset = false;
        if (objButtom != null && !objButtom.activeSelf)
        {
            bReset = true;
            objButtom.SetActive(true);
        }
        yield return new WaitForEndOfFrame();
        if (mLuckyAgainPriceObj != null)
        {
            mLuckyAgainPriceItem = mLuckyAgainPriceObj.GetComponent<BasePriceItem>();
        }
        if (mLuckyAgainPriceItem != null)
        {

            mLuckyAgainPriceItem.ShowPrice(mLuckyStonePriceParam);
        }
        if (bReset && objButtom != null && objButtom.activeSelf)
        {
            bReset = false;
            objButtom.SetActive(false);
        }
    }

    /// <summary>
    /// Retries the BasePriceItem lookup after one frame end and shows the lucky-stone price if
    /// found.
    /// </summary>
    IEnumerator DelayShowLuckyPrice()
    {
        yield return new WaitForEndOfFrame();
        if (mLuckyPriceObj != null)
        {
            mLuckyPriceItem = mLuckyPriceObj.GetComponent<BasePriceItem>();
        }
        if (mLuckyPriceItem != null)
        {
            mLuckyPriceItem.ShowPrice(mLuckyStonePriceParam);
        }
    }

    /// <summary>
    /// Retries the regular price component after one frame end; currentStore is read after the
    /// wait, so it shows whichever package is current then.
    /// </summary>
    IEnumerator DelayShowPrice()
    {
        yield return new WaitForEndOfFrame();
        if (mPriceObj != null)
        {
            mPriceInfo = mPriceObj.GetComponent<StoreItemPriceInfo>();
        }
        if (mPriceInfo != null)
        {

            mPriceInfo.ShowPriceInfo(StoreItem.BelongingType.TYPE_LUCKYPACKAGE, currentStore.ItemID);
        }
    }
    /// <summary>
    /// Same activate, wait and restore pattern as DelayShowLuckyAgainPrice, for the regular again
    /// price.
    /// </summary>
    IEnumerator DelayShowAgainPrice()
    {
        bool bReset = false;
        if (objButtom != null && !objButtom.activeSelf)
        {
            bReset = true;
            objButtom.SetActive(true);
        }
        yield return new WaitForEndOfFrame();
        if (mAgainPriceObj != null)
        {
            mAgainPriceInfo = mAgainPriceObj.GetComponent<StoreItemPriceInfo>();
        }
        if (mAgainPriceInfo != null)
        {

            mAgainPriceInfo.ShowPriceInfo(StoreItem.BelongingType.TYPE_LUCKYPACKAGE, currentStore.ItemID);
        }
        if (bReset && objButtom != null && objButtom.activeSelf)
        {
            bReset = false;
            objButtom.SetActive(false);
        }
    }

	/// <summary>
	/// Ignores results while the panel is inactive or for another store ID. On success the panel
	/// locks and plays the gain sequence. On failure it unlocks, and the error code decides between
	/// the quick-jump charge event and a plain message, both carrying ErrorDesc.
	/// </summary>
	void OnNotifyBuyResult(int buyId, ErrorData error, int count)
	{
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (buyId != currentStore.ID)
        {
            return;
        }
		if (null == error) 
		{
            RestInfoSate(true);
            BuyLuckyPackage();
	    }
		else
		{
            ButtonColliderState(true);
            if (error.ErrorCode == cybeZo.TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance().QuickJumpChargeErrorID)
            {
                cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_NOTIFY_QUICK_JUMP_CHARGE, error.ErrorDesc);
            }
            else
            {
                cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_NOTIFY_BIG_MESSAGE, error.ErrorDesc);
            }
		}
	}

    /// <summary>
    /// An itemIDAgo of 0 means a single reveal. Otherwise itemIDAgo and gainItem are kept in
    /// mLuckyPackage, and the first reveal shows itemIDAgo with count 1 and no time limit. The
    /// reveal waits half the gain clip; a 2 s clip gives 1 s.
    /// </summary>
    void NotifyGainLuckyPackage(object param)
    {
        LuckyPackageParam data = new LuckyPackageParam();
        data = (LuckyPackageParam)param;
        if (data.itemIDAgo == 0)
        {

            bItemConflict = false;
        }
        else
        {
            bItemConflict = true;
            mLuckyPackage = new LuckyPackageParam();
            mLuckyPackage.itemIDAgo = data.itemIDAgo;
            mLuckyPackage.gainItem = data.gainItem;
            data.gainItem.itemID = data.itemIDAgo;
            data.gainItem.itemCount = 1;
            data.gainItem.limitedTime = 0;
        }

        Color ageInColor = new Color(0.80784315f, 0.03137255f, 0.4666667f, 0.3921569f);
        StartCoroutine(GainPackageAward(data.gainItem, ageInColor, this.mAnimation[mGainAnim].length * 0.5f));
    }
    //网络状态是-1的时候激活按键状态
    void OnReConnectGameServer(object param)
    {
        ButtonColliderState(true);

    }

    /// <summary>
    /// Only type 10, the type requested in Initialize, refreshes the tip.
    /// </summary>
    void OnReceiveConfig(int type)
    {
        if (type == 10)
        {
            SetCoinNumByConfig(type);
        }
    }

    /// <summary>
    /// 根据物品Index获取物品信息
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    StoreItem GetStoreItemByIndex(int index)
    {

        if (index >= mPackageList.Count || index < 0)
        {
            return null;
        }
        else
        {

            return mPackageList[index];
        }
    }
    /// <summary>
    /// FindIndex returns -1 when no package matches; ShowPackageInfo then falls back to index 0.
    /// </summary>
    int GetIndex(int itemId)
    {

        if (mPackageList != null)
        {
            return mPackageList.FindIndex((StoreItem data) => { return data.ItemID == itemId; });
        }
        return 0;
    }
	/// <summary>
	/// Shows each arrow only when a move in that direction exists.
	/// </summary>
	void CheckNextAndPriorState (int curIndex)
	{
        NGUITools.SetActive(mPriorBtn, HasNextOrPrior(curIndex, false));
        NGUITools.SetActive(mNextBtn, HasNextOrPrior(curIndex, true));
	}

    /// <summary>
    /// 获取下一个,或者Perior的index
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="bNext"></param>
    /// <returns></returns>
    int GetItemIndex(int cur, bool bNext)
    {
        if (mPackageList == null)
        {
            return 0;
        }
        else
        {

            int maxCount = mPackageList.Count;
            if (maxCount > 0)
            {

                if (bNext)
                {                  
                    return cur + 1 >= maxCount ? cur : cur + 1;
                }
                else
                {
                    return (cur - 1) < 0 ? cur : cur - 1;
                }
            }
            else
            {
                return 0;
            }
        }
    }
	/// <summary>
	/// With 3 packages and cur = 2, next is false and prior is true; an empty list yields false
	/// both ways.
	/// </summary>
	bool HasNextOrPrior (int cur, bool bNext)
	{
        if (mPackageList == null)
        {
            return false;
        }
        else
        {

            int maxCount = mPackageList.Count;
			if (maxCount > 0) 
			{
				if(bNext)
				{
					return cur +1 < maxCount;
				}
				else
				{
					return (cur - 1) >= 0;
				}
			}
			else
			{
                return false;
			}
		}
	}

	/// <summary>
	/// 购买成功之后进入的方法
	/// </summary>
	void BuyLuckyPackage()
	{
        ButtonColliderState(false);
        SetPriceState(true);
        if (mPackageItem != null)
        {
            mPackageItem.HideName();
        }
        if (bBuyAgain)
        {
            PlayAnimation(mGainAnim, mGainAudioID);
        }
        else
        {
            PlayAnimation(mGainAnim, mGainAudioID);
        }
	}

	/// <summary>
	/// Waits time, then looks up the prop and stops if it is unknown. It adds the award model and
	/// builds the name with a time-limit suffix, plus " xN" for the listed consumable classes when
	/// the count exceeds 1; for example count 3 gives "Name x3". The share data is recorded.
	/// Without a second reveal pending, it waits time again and shows the share button; with one,
	/// ShowSplitItem does that.
	/// </summary>
	IEnumerator GainPackageAward(ItemSuitParam itmeParam, Color awardColor, float time)
	{
        ClearAwardItem();
        yield return new WaitForSeconds(time);
		var Item = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itmeParam.itemID);
		if (Item == null) 
		{
			yield break;
		}
		if (mAwardRoots != null)
		{
			AddAwardItem(this.mAwardRoots, itmeParam.itemID, itmeParam.itemCount ,itmeParam.limitedTime);
		}
		string NameStr = Item.Name;
        if (itmeParam.limitedTime > 0)
        {
            NameStr = NameStr + GiftHelper.ConvertTimeLimitToString(itmeParam.limitedTime);
        }
		if (itmeParam.itemCount > 1 && 
			(Item.ClassType == PropClassType.PCT_AMULET || Item.ClassType == PropClassType.PCT_PHYSICAL_MEDICINE 
			|| Item.ClassType == PropClassType.PCT_MAGIC_MEDICINE || Item.ClassType == PropClassType.PCT_ENERGY 
			|| Item.ClassType == PropClassType.PCT_BLOOD))
		{
			NameStr += " x" + itmeParam.itemCount;
		}
        if (Item != null)
        {

            ShowItemName(NameStr, awardColor);
        }
        mShareParam = new StoreLuckySharePanel.ShareParam();
        mShareParam.storeID = currentStore.ID;
        mShareParam.luckyID = currentStore.ItemID;
        mShareParam.itemID = itmeParam.itemID;
        mShareParam.itemCount = itmeParam.itemCount;
        mShareParam.limitTime = itmeParam.limitedTime;
		if (!bItemConflict)
		{
			yield return new WaitForSeconds(time);
            SetShareState(true);
        }
	}
	/// <summary>
	/// Instantiates the big award prefab under root. Pet, wing and partner models are shown; equip
	/// and buty models are shown at 1.2x width and height; other classes are hidden.
	/// </summary>
	void AddAwardItem(Transform root, int itemId, int itemCount, int limitTime)
	{		
		GameObject go = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.BIG, itemId);
		if (go != null && root != null)
		{
			GameObject one = NGUITools.AddChild(root.gameObject, go);
			if (one != null) 
			{
				one.SetActive(true);
				BaseAward baseAward = one.GetComponent<BaseAward>();
				if (baseAward != null)
				{
                    if (limitTime > 0)
                    {
                        string limit = GiftHelper.ConvertTimeLimitToString(limitTime);
                        baseAward.ShowItemInfo(itemId, itemCount, limit);
                    }
                    else
                    {
                        baseAward.ShowItemInfo(itemId, itemCount);
                    }
                    var item = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
					if (item.ClassType == PropClassType.PCT_PET || item.ClassType == PropClassType.PCT_WING || item.ClassType == PropClassType.PCT_PARTNER) 
					{
						baseAward.SetShow(true);
					} 
					else if (item.ClassType == PropClassType.PCT_EQUIP || item.ClassType == PropClassType.PCT_BUTY)
					{
						Vector3 ModelScale = new Vector3(1.2f,1.2f,1f);
                        baseAward.SetShow(true);
                        baseAward.SetScale(ModelScale);
					}
					else
					{
						baseAward.SetShow(false);
					}
				}
			}
		}
	}
	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay
	/// valid through the loop.
	/// </summary>
	void ClearAwardItem()
	{
        if (mAwardRoots != null)
        {
            int maxCount = mAwardRoots.childCount;
            for (int i = 0; i < maxCount; i++)
            {
                if (mAwardRoots.GetChild(i) != null)
                {
                    Destroy(mAwardRoots.GetChild(i).gameObject);
                }
            }
        }
        if (bgRoot)
        {
            bgRoot.SetActive(false);
        }
	}

	/// <summary>
	/// An item ID of 0 shows message 391 and unlocks input. Otherwise it locks input, waits
	/// waitTime and plays the split clip. The award is revealed 30% into the split clip, then the
	/// panel waits the remaining 70% before starting the loop and unlocking; with a 2 s clip that
	/// is about 0.6 s, then 1.4 s more.
	/// </summary>
	IEnumerator ShowSplitItem(float waitTime,LuckyPackageParam param)
	{
        if (param.gainItem.itemID == 0)
        {
            // 没抽到的东西
            MessageOKPanel _panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"],true);
            _panel.ShowMessage(UIHelper.getString(391), MessageTipType.Default);
            ButtonColliderState(true);
            yield break;
        }
        ButtonColliderState(false);
        yield return new WaitForSeconds(waitTime);
        if (this.mAnimation != null)
        {
            if (this.mAnimation.isPlaying)
            {
                this.mAnimation.Stop();
            }
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mSplitAnim, true, 1);
            cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(mSplitAudioID);            
        }
        Color awardColor = new Color(0.22352941f, 1f, 0f, 0.39215687f);

		yield return StartCoroutine(GainPackageAward(param.gainItem, awardColor, this.mAnimation[mSplitAnim].length * 0.3f));
		yield return new WaitForSeconds(this.mAnimation[mSplitAnim].length * 0.7f);		
        if (this.mAnimation)
        {
            UIHelper.PlayAnimationForward(this.mAnimation, this.mLoopAnim);//响铃之后福袋滚动
        }
        ButtonColliderState(true);
        SetShareState(true);
	}
	
	/// <summary>
	/// Shows the name backdrop, sets the label and tints the backdrop sprite with the color given
	/// by the caller.
	/// </summary>
	void ShowItemName(string name, Color bgColor)
	{
        if (bgRoot) 
		{
            bgRoot.SetActive(true);
		}
		if (lbItemName)
		{
			lbItemName.text = name;
		}
		if (spBg) 
		{
			spBg.color = bgColor;
		}
	}
	/// <summary>
	/// Restarts WaitAnimationFinished by name, so a new clip cancels the pending end handler of the
	/// previous one. Only one end handler is pending at a time.
	/// </summary>
	void PlayAnimation(string mAnimStr, int audioID)
    {
        if (this.mAnimation != null)
        {
            if (this.mAnimation.isPlaying)
            {
                this.mAnimation.Stop();
            }
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mAnimStr, true, 1);
            cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(audioID);
            float length = this.mAnimation[mAnimStr].length;
            StopCoroutine("WaitAnimationFinished");
            StartCoroutine("WaitAnimationFinished", length);
        }
    }

    /// <summary>
    /// After the clip length, a pending second reveal shows tip 3218 and starts ShowSplitItem with
    /// mLuckyPackage after 1 s, leaving input locked for it. Otherwise it handles the again tip and
    /// loop, starts the child loop once if bShowPackage is set, and unlocks input. Subscribers are
    /// notified in both cases.
    /// </summary>
    private IEnumerator WaitAnimationFinished(float length)
    {
        yield return new WaitForSeconds(length);
        if (bItemConflict)
        {
            if (lbTips)
            {
                lbTips.gameObject.SetActive(true);
                lbTips.text = UIStringHelper.GetUIStringInfo(3218);
            }
            StopCoroutine("ShowSplitItem");
            StartCoroutine(ShowSplitItem(1f, mLuckyPackage));
            
        }
        else
        {
            
            if (bBuyAgain)
            {
                if (lbTips)
                {
                    lbTips.gameObject.SetActive(true);
                    lbTips.text = UIStringHelper.GetUIStringInfo(3217);
                }
                if (mAnimation)
                {
                    UIHelper.PlayAnimationForward(mAnimation, mLoopAnim);
                }
            }
            if (bShowPackage)
            {
                bShowPackage = false;
                if (mAnimationChild)
                {
                    UIHelper.PlayAnimationForward(mAnimationChild, mLoopChildAnim);
                }
            }
            ButtonColliderState(true);
        }
        
        if (mOnAnimationFinished != null)
        {
            mOnAnimationFinished();
        }
    }
    /// <summary>
    /// Delay Audio
    /// </summary>
    /// <param name="waitTime"></param>
    /// <param name="audioID"></param>
    /// <returns></returns>
    IEnumerator DelayPlayAudio(float waitTime, int audioID)
    {
        yield return new WaitForSeconds(waitTime);
        cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(audioID);
    }
    /// <summary>
    /// Sets bBuyAgain to the opposite of isBuyButton and shows either the PriceInfo or the Again
    /// child of objButtom. The again price is refreshed and its grid repositioned before
    /// activation.
    /// </summary>
    void ButtonState(bool isBuyButton)
    {
        bBuyAgain = !isBuyButton;
        if (objButtom != null)
        {
            Transform price = objButtom.transform.FindChild("PriceInfo");
            Transform again = objButtom.transform.FindChild("Again");
            if (price)
            {
                price.gameObject.SetActive(isBuyButton);
            }
            if (again)
            {
                StoreItemPriceInfo info = again.GetComponent<StoreItemPriceInfo>();
                if (info != null && currentStore != null)
                {
                    info.ShowPriceInfo(StoreItem.BelongingType.TYPE_LUCKYPACKAGE, currentStore.ItemID);
                }
                // 修正 价格 显示问题
                Transform grid = again.FindChild("CanBuyRoot/Grid");
                if (grid != null)
                {
                    UIGrid gridCom = grid.GetComponent<UIGrid>();
                    if (gridCom)
                    {
                        gridCom.repositionNow = true;
                    }
                }
                
                again.gameObject.SetActive(!isBuyButton);
            }
        }
    }

    /// <summary>
    /// Passing true shows objButtom, enables the colliders of the buy and arrow buttons, and hides
    /// objBoxCollider. Passing false does the reverse.
    /// </summary>
    void ButtonColliderState(bool isBuyButton)
    {
        if (objBoxCollider)
        {
            objBoxCollider.SetActive(!isBuyButton);
        }
        if (objButtom)
        {
            objButtom.SetActive(isBuyButton);
        }

        if (buyBtn_1)
        {
            SetButtonCollider(buyBtn_1, isBuyButton);
        }
        if (buyBtn_2)
        {
            SetButtonCollider(buyBtn_2, isBuyButton);
        }
        if (buyAgainBtn_1)
        {
            SetButtonCollider(buyAgainBtn_1, isBuyButton);
        }
        if (buyAgainBtn_2)
        {
            SetButtonCollider(buyAgainBtn_2, isBuyButton);
        }
        if (mNextBtn)
        {
            SetButtonCollider(mNextBtn, isBuyButton);
        }
        if (mPriorBtn)
        {
            SetButtonCollider(mPriorBtn, isBuyButton);
        }
    }

    /// <summary>
    /// Only a BoxCollider is toggled; a button without one is left unchanged.
    /// </summary>
    void SetButtonCollider(GameObject button, bool isOpen)
    {
        BoxCollider collider = button.GetComponent<BoxCollider>();
        if (collider)
        {
            collider.enabled = isOpen;
        }
    }

    /// <summary>
    /// Stops the child loop, locks input, clears the second-reveal flag and hides the tips and the
    /// share button. The purchase paths pass true, which keeps objInEffect visible; leaving a
    /// package passes false, which hides it.
    /// </summary>
    void RestInfoSate(bool isBuyButton)
    {
        bShowPackage = false;
        if (mAnimationChild)
        {
            mAnimationChild.Stop();
        }
        ButtonColliderState(false);
        bItemConflict = false;
		if (!isBuyButton && objInEffect)
		{
			objInEffect.SetActive(false);
		}
        if (lbTips)
        {
            lbTips.gameObject.SetActive(false);
        }
        SetShareState(false);
    }

    void SetShareState(bool bOpen)
    {
        UITools.SetActive(mShareBtn, bOpen);
    }

    /// <summary>
    /// 设置钻石回馈的金钱数
    /// </summary>
    void SetCoinNumByConfig(int type)
    {
        mRevertData = cybeZo.TSingleton<ServerConfigManager>.GetInstance().GetConfigData<StoreLuckyRevertMoneyConfigData>(type);
        if (mRevertData == null)
        {
            return;
        }
        if (currentStore != null)
        {
            if (lbTips && lbTips.cachedGameObject.activeSelf)
            {
                var data = GetRevertData(currentStore.Price_1);
                if (currentStore.GetDiscountPrice_1() == 0)
                {
                    lbTips.text = string.Format(UIStringHelper.GetUIStringInfo(3213), 60);
                }
                else
                {
                    data = GetRevertData(currentStore.Price_1);
                    lbTips.text = string.Format(UIStringHelper.GetUIStringInfo(3213), data.revertItemCount);
                }

            }
        }
    }

    /// <summary>
    /// Without config it returns a freshly constructed param. Otherwise it returns the first entry
    /// whose price equals the argument, or List.Find's default when none matches.
    /// </summary>
    StoreLuckyRevertMoneyConfigData.LuckyRevertParam GetRevertData(int price)
    {
        if (mRevertData == null)
        {
            return new StoreLuckyRevertMoneyConfigData.LuckyRevertParam();
        }

        return mRevertData.revertList.Find((StoreLuckyRevertMoneyConfigData.LuckyRevertParam data)=>
        {

            return data.price == price;
        });
    }

    #region 声明变量区
    /// <summary>
    /// Main panel Animation driven by PlayAnimation, PackageOutRest and ShowSplitItem;
    /// mAnimationChild runs the child loop and is stopped by RestInfoSate.
    /// </summary>
    UnityEngine.Animation mAnimation;
    UnityEngine.Animation mAnimationChild;

    /// <summary>
    /// Set when the gain event carries a nonzero itemIDAgo; it selects the second-reveal branch in
    /// WaitAnimationFinished and holds back the share step in GainPackageAward.
    /// </summary>
    private bool bItemConflict;
    /// <summary>
    /// Written only by ButtonState; read by BuyLuckyPackage and WaitAnimationFinished.
    /// </summary>
    private bool bBuyAgain;
    /// <summary>
    /// Data for the second reveal, stored by NotifyGainLuckyPackage and consumed by ShowSplitItem.
    /// </summary>
    private LuckyPackageParam mLuckyPackage;
    /// <summary>
    /// Set by ShowPackageInfo and cleared after the child loop starts or by RestInfoSate, so the
    /// loop starts once per displayed package.
    /// </summary>
    private bool bShowPackage;
    /// <summary>
    /// Lucky-stone price for the current package, rebuilt in ShowPackageInfo from Price_3.
    /// </summary>
    private BasePriceItem.PriceParam mLuckyStonePriceParam;

    /// <summary>
    /// Filled by GainPackageAward and passed to the share panel.
    /// </summary>
    private StoreLuckySharePanel.ShareParam mShareParam;
    /// <summary>
    /// Revert-money config for type 10, reloaded by SetCoinNumByConfig and read by GetRevertData.
    /// </summary>
    private StoreLuckyRevertMoneyConfigData mRevertData;

    #endregion
}
