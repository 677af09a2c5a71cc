/*
 * Builds and shows the list of current activities and promotions, together with a row of bubble
 * previews and a reminder toggle. Initialize finds the widgets, loads the row template into a
 * dynamic scroll view and defers the bubble setup to the end of the frame. Each Show call rebuilds
 * mActiveList from operator activities, time-limited store packages, gem polish discounts and
 * discounted goods, sorts it, and passes it to the scroll view, whose rows are filled through
 * OnInitItem and ActiveProfileItem.ShowItemInfo. Hide runs an animation coroutine before hiding,
 * while ImmediateHide closes at once. The static helpers compute remaining time and map raw type
 * values onto ItemType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using selneRo.GameLogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Helper;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.Config.ConfigDefine;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using cybeZo;
using galvaTra.Audio;
using UnityEngine;
using InscriptionSystem = selneRo.GameLogic.Others.InscriptionSystem;

namespace selneRo.Project.UIScript
{
    public class ActiveProfilePanel : NGUIBasePanel
    {
        /// <summary>
        /// Resolved once per instance through the UIDefine lookup and used by InitData to load the
        /// row template.
        /// </summary>
        public readonly string activeProfileItemPath = UIPrefabManager.UIDefine["activeProfileItem"];

        /// <summary>
        /// StorePackage and GemPolish are the type values of rows this panel builds itself. The
        /// lower values act as range bounds in ConvertToItemType.
        /// </summary>
        public enum ItemType
        {
            // 临时活动 Sort倒序
            TempTextureActivity = 60,
            TempActivity = 80,
            // 运营活动 Sort倒序
            OperatorActivity = 100,
            // 精品包 Sort倒序
            DiscountCommodity = 1000,
            // 限时礼包
            StorePackage = 10000,
            // 宝石大师
            GemPolish = 10001,
        }

        /// <summary>
        /// type holds either an operator activity page number or an ItemType value. A time left as
        /// default(DateTime) is read by GetRemainTime as having no end.
        /// </summary>
        public struct ItemParam
        {
            public int type;
            //名称
            public string name;
            //活动开启时间
            public DateTime beginTime;
            //活动结束时间
            public DateTime endTime;
            //排序
            public int sort;
        }

        /// <summary>
        /// Filled from XDataActiveProfilePanel. DelayInit builds mBubbleItems from it with the same
        /// length and order.
        /// </summary>
        private GameObject[] mBubbleObjs;
        private GameObject mCheckBtn;
        private GameObject mCheckMarkObj;
        private ActivityBubbleItem[] mBubbleItems;
        /// <summary>
        /// Mirrors the reminder setting. It is true when the stored value is 0 or below.
        /// </summary>
        private bool mIsActive;
        /// <summary>
        /// Stays false until ShowListInfo has given the scroll view its data. From then on
        /// LateUpdate calls DynamicLoad every frame.
        /// </summary>
        private bool mIsLateUpdate = false;
        /// <summary>
        /// Set by Show and read at the end of PlayHideAnimation to decide whether the menu is
        /// notified.
        /// </summary>
        private bool mIsGuide = false;

        /// <summary>
        /// Cleared and rebuilt on each show. The scroll view and the bubbles are both fed from this
        /// list.
        /// </summary>
        private List<ItemParam> mActiveList = new List<ItemParam>();
        private UIScrollView mScrollView;
        private UIGrid mGrid;
        private GameObject mItemRoot;
        private DynamicScrollView<ItemParam> mDynamicSV;
        /// <summary>
        /// Set only after DelayInit has built the bubble components. Before that, InitShow skips
        /// the bubbles and DelayInit shows them itself.
        /// </summary>
        private bool mIsInitFinished;

        private Animation mAnimation;
        /// <summary>
        /// The same clip is played on show and on hide, with a different flag passed to
        /// PlayAnimation.
        /// </summary>
        private string hideAnim = "ActivitiesAnimation";

        protected override void Awake()
        {
            // Without this component the bubbles, check button and check mark stay null, and the
            // code that uses them skips them.
            XDataActiveProfilePanel temp = this.GetComponent<XDataActiveProfilePanel>();
            if (temp != null)
            {

                this.enabled = temp.enabled;
                this.mBubbleObjs = temp.bubbles;
                this.mCheckBtn = temp.checkBtn;
                this.mCheckMarkObj = temp.checkMark;
            }
            base.Awake();
        }

        //每次显示
        public void Show(bool bGuide)
        {
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);
            mIsGuide = bGuide;
            if (mAnimation != null)
            {
                if(mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, hideAnim, true);
            }
            InitShow();
        }

        /// <summary>
        /// The coroutine is started only while the object is active, since Unity cannot start a
        /// coroutine on an inactive object. The method always reports success.
        /// </summary>
        public override bool Hide()
        {
            if (this.gameObject.activeSelf)
            {
                StartCoroutine("PlayHideAnimation");
            }
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), this.gameObject.name);
            return true;

        }

        /// <summary>
        /// Skips the animation, the wait and the guide broadcast that Hide performs. It is used
        /// after a row's detail button has already jumped elsewhere.
        /// </summary>
        public void ImmediateHide()
        {
            PlayHideAudio();
            base.Hide();
        }

        void LateUpdate()
        {
            if (mIsLateUpdate)
            {
                if (mDynamicSV != null)
                {
                    mDynamicSV.DynamicLoad();
                }
            }
        }

        //初始化
        protected override void Initialize()
        {
            base.Initialize();
            InitComponent();
            StartCoroutine(DelayInit());
            InitData();
        }

        private void InitComponent()
        {
            Transform trans = this.transform;
            Transform tempTrans = trans;
            if (tempTrans)
            {
                mAnimation = tempTrans.animation;
            }
            //ok
            tempTrans = trans.Find("Button");
            if (tempTrans)
            {
                UIEventListener.Get(tempTrans.gameObject).onClick = OnClickOk;
            }
            //列表
            tempTrans = trans.Find("Activity_sv");
            if (tempTrans)
            {
                mScrollView = tempTrans.GetComponent<UIScrollView>();
            }
            mItemRoot = GetObj("Activity_sv/ActivityRoot");
            //check Btn
            if (mCheckBtn != null)
            {
                UIEventListener.Get(this.mCheckBtn).onClick = this.OnClickSetWarn;
            }
        }

        //延迟初始化
        private IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();
            //Bubble
            if (mBubbleObjs != null)
            {
                int bubbleCount = mBubbleObjs.Length;
                mBubbleItems = new ActivityBubbleItem[bubbleCount];
                for (int i = 0; i < bubbleCount; i++)
                {
                    mBubbleItems[i] = mBubbleObjs[i].GetComponent<ActivityBubbleItem>();
                }
            }
            mIsInitFinished = true;
            ShowBubblesInfo(mActiveList);
        }

        private void InitData()
        {
            // If the template, the scroll view or the root is missing, Init is skipped and the
            // scroll view is left uninitialised.
            GameObject itemTpl = cybeZo.FS.LoadUI(activeProfileItemPath, typeof(GameObject)) as GameObject;
            mDynamicSV = new DynamicScrollView<ItemParam>();
            if (mDynamicSV != null && mScrollView != null && itemTpl != null)
            {
                mDynamicSV.Init(itemTpl, mScrollView, mItemRoot);
            }
        }

        /// <summary>
        /// The warning state is refreshed from the saved setting on every show, so changes made
        /// elsewhere are picked up.
        /// </summary>
        private void InitShow()
        {
            mIsActive = IsActive();
            SetWarnState(mIsActive);
            UpdateActiveList();
            if (mIsInitFinished)
            {
                ShowBubblesInfo(mActiveList); //打开时保证气泡显示排序优先级正确
            }
        }

        private void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()))     //设置返回键
            {
                // Escape behaves like the OK button while this panel holds the back-key check.
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    this.OnClickOk(null);
                }
            }
        }

        void OnClickOk(GameObject go)
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            Hide();
        }

        /// <summary>
        /// Flips the reminder, updates the check mark and persists the change at once.
        /// </summary>
        void OnClickSetWarn(GameObject go)
        {
            mIsActive = !mIsActive;
            SetWarnState(mIsActive);
            SaveSetting();
        }

        /// <summary>
        /// Waits for the clip length minus 0.25 s, so a 0.75 s clip waits 0.5 s before the panel is
        /// hidden. In guide mode two messages are broadcast through the menu panel with
        /// DontRequireReceiver, so objects without a handler are ignored.
        /// </summary>
        private IEnumerator PlayHideAnimation()
        {
            PlayHideAudio();
            if (mAnimation != null)
            {
                if (mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, hideAnim, false);
                float length = mAnimation.animation[hideAnim].length - 0.25f;
                yield return new WaitForSeconds(length);   
            }
            if (mIsGuide)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true).BroadcastMessage("ActiveActivity", SendMessageOptions.DontRequireReceiver);
                PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true).BroadcastMessage("SetShowCountryBoxCollider", SendMessageOptions.DontRequireReceiver);
              
            }

            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            base.Hide();
        }

        private void PlayHideAudio()
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(1151);
        }

        private void SetWarnState(bool bActive)
        {
            if (mCheckMarkObj) mCheckMarkObj.SetActive(bActive);
        }

        //刷新活动列表
        private void UpdateActiveList()
        {
            mActiveList.Clear();

            //运营活动
            ProcessOperatorActivity();

            //限时礼包
            ProcessStorePackage();

            //宝石大师
            ProcessGemPolish();

            //精品包
            ProcessDiscountStore();

            //显示列表
            ShowList();
        }

        private void ProcessOperatorActivity()
        {
            Dictionary<int, OperatorActivityInfo> dic = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.GetValidActivityDic();
            if (dic != null)
            {
                foreach (OperatorActivityInfo activityInfo in dic.Values)
                {
                    // Only pages below 900 become rows.
                    if (activityInfo != null && activityInfo.activityPage < 900)
                    {
                        ItemParam item = new ItemParam();
                        item.type = activityInfo.activityPage;
                        item.name = activityInfo.mainTitle;
                        item.sort = activityInfo.sort;
                        // For tag 1 the window is the overlap of the activity window with the span
                        // from actor creation plus newPlayerHonorValidTime seconds. Example: an
                        // activity from day 1 to day 20 and an actor created on day 5 with 7 days
                        // of validity gives day 5 to day 12.
                        if (activityInfo.tag == 1)
                        {
                            DateTime season1Create = TimeHelper.GetTimeFromSeconds(TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.createActorTime);
                            DateTime season1End = season1Create.AddSeconds(TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.newPlayerHonorValidTime);
                            season1Create = TimeHelper.MaxDateTime(activityInfo.beginTime, season1Create);
                            season1End = TimeHelper.MinDateTime(activityInfo.endTime, season1End);
                            item.beginTime = season1Create;
                            item.endTime = season1End;
                        }
                        else
                        {
                            item.beginTime = activityInfo.beginTime;
                            item.endTime = activityInfo.endTime;
                        }

                        mActiveList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Uses ONCEBAG items, falling back to SPECIALEVENTS only when that list is null or empty.
        /// All items are merged into one row running from the earliest begin time to the latest end
        /// time.
        /// </summary>
        private void ProcessStorePackage()
        {
            IList<StoreItem> bagSellItemList = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.ONCEBAG);
            if (bagSellItemList == null || bagSellItemList.Count == 0)
            {
                bagSellItemList = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.SPECIALEVENTS);
            }
            if (bagSellItemList != null && bagSellItemList.Count > 0)
            {
                ItemParam item = new ItemParam();
                item.type = (int)ItemType.StorePackage;
                item.name = UIStringHelper.GetUIStringInfo(619);

                DateTime beginTime = new DateTime();
                DateTime endTime = new DateTime();
                for (int i = 0, num = bagSellItemList.Count; i < num; i++)
                {
                    StoreItem bagInfo = bagSellItemList[i];
                    if (bagInfo != null)
                    {
                        // default(DateTime) works as an unset marker. An item whose own time is
                        // the default leaves the marker in place, and the next item replaces it.
                        if (beginTime == new DateTime())
                        {
                            beginTime = bagInfo.BeginTime;
                        }
                        else
                        {
                            beginTime = TimeHelper.MinDateTime(beginTime, bagInfo.BeginTime);
                        }
                        if (endTime == new DateTime())
                        {
                            endTime = bagInfo.EndTime;
                        }
                        else
                        {
                            endTime = TimeHelper.MaxDateTime(endTime, bagInfo.EndTime);
                        }
                    }
                }
                item.beginTime = beginTime;
                item.endTime = endTime;
                // Built-in rows use -1, so in SortFunc they fall below any row with a sort of 0 or
                // more.
                item.sort = -1;

                mActiveList.Add(item);
            }
        }

        /// <summary>
        /// Diamond mode wins, so at most one gem row is added. If the mode info is null, the row
        /// keeps default times and shows as having no end.
        /// </summary>
        private void ProcessGemPolish()
        {
            bool isDiamondDiscount = TSingleton<InscriptionSystem.InscriptionSystem>.GetInstance().polishMgr.HasPolishDiscount(InscriptionSystem.GemPolishMgr.PolishMode.DIAMOND);
            if (isDiamondDiscount)
            {
                ItemParam item = new ItemParam();
                item.type = (int)ItemType.GemPolish;
                item.name = UIStringHelper.GetUIStringInfo(620);
                InscriptionSystem.GemPolishModeInfo modeInfo = TSingleton<InscriptionSystem.InscriptionSystem>.GetInstance().polishMgr.GetPolishModeInfo(InscriptionSystem.GemPolishMgr.PolishMode.DIAMOND, false);
                if (modeInfo != null)
                {
                    item.beginTime = modeInfo.discountBeginTime;
                    item.endTime = modeInfo.discountEndTime;
                }
                item.sort = -1;
                mActiveList.Add(item);
            }
            else
            {
                bool isItemDiscount = TSingleton<InscriptionSystem.InscriptionSystem>.GetInstance().polishMgr.HasPolishDiscount(InscriptionSystem.GemPolishMgr.PolishMode.ITEM);
                if (isItemDiscount)
                {
                    ItemParam item = new ItemParam();
                    item.type = (int)ItemType.GemPolish;
                    item.name = UIStringHelper.GetUIStringInfo(620);
                    InscriptionSystem.GemPolishModeInfo modeInfo = TSingleton<InscriptionSystem.InscriptionSystem>.GetInstance().polishMgr.GetPolishModeInfo(InscriptionSystem.GemPolishMgr.PolishMode.ITEM, false);
                    if (modeInfo != null)
                    {
                        item.beginTime = modeInfo.discountBeginTime;
                        item.endTime = modeInfo.discountEndTime;
                    }
                    item.sort = -1;
                    mActiveList.Add(item);
                }
            }
        }

        /// <summary>
        /// Applies the same earliest-begin and latest-end merge as ProcessStorePackage to a list of
        /// polish price entries. list must not be null, because its Count is read directly.
        /// </summary>
        private ItemParam CreateItemParamByPolishPrice(int type, string name, int sort, IList<InscriptionSystem.GemPolishPriceParam> list)
		{
			ItemParam item = new ItemParam();
			item.type = type;
			item.name = name;
			DateTime beginTime = new DateTime();
			DateTime endTime = new DateTime();
			for (int i = 0, num = list.Count; i < num; i++)
			{
				InscriptionSystem.GemPolishPriceParam polishPriceParam = list[i];
				if (beginTime == new DateTime())
				{
					beginTime = polishPriceParam.discountBeginTime;
				}
				else
				{
					beginTime = TimeHelper.MinDateTime(beginTime, polishPriceParam.discountBeginTime);
				}
				if (endTime == new DateTime())
				{
					endTime = polishPriceParam.discountEndTime;
				}
				else
				{
					endTime = TimeHelper.MaxDateTime(endTime, polishPriceParam.discountEndTime);
				}
			}
			item.beginTime = beginTime;
			item.endTime = endTime;
			item.sort = sort;
			return item;
		}

        /// <summary>
        /// A row is added whenever the discount check passes and the item array is non-null. If no
        /// item qualifies, both times stay at their defaults and the row shows as having no end.
        /// </summary>
        private void ProcessDiscountStore()
        {
            if (PackageMenuPanel.HasDiscountCommodity() == false)
            {
                return;
            }
            StoreItem[] itemArray = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem();
            if (itemArray == null)
            {
                return;
            }
            ItemParam item = new ItemParam();
            item.type = (int)ItemType.DiscountCommodity;
            item.name = UIStringHelper.GetUIStringInfo(805);

            DateTime maxEndTime = new DateTime();
            DateTime minBeginTime = new DateTime();
            for (int i = 0; i < itemArray.Length; i++)
            {
                if (itemArray[i] == null)
                {
                    continue;
                }
                // Both bounds are inclusive, so an item is counted exactly at its begin or end
                // time.
                bool timeMark = (itemArray[i].BeginTime.CompareTo(ServerTime.CurServerTime) <= 0
                   && itemArray[i].EndTime.CompareTo(ServerTime.CurServerTime) >= 0);

                if (itemArray[i].SellsType == StoreItem.SellType.LIMITSNUM
                    || itemArray[i].SellsType == StoreItem.SellType.NEWSELL)
                {
                    // The price must be strictly between 1 and 10000, and the item must be on
                    // sale.
                    if (timeMark && itemArray[i].Price_1 < 10000 && itemArray[i].Price_1 > 1 && itemArray[i].OnSell == StoreItem.OnSellType.ON_SALE)
                    {
                        if (minBeginTime == new DateTime())
                        {
                            minBeginTime = itemArray[i].BeginTime;
                        }
                        else
                        {
                            minBeginTime = TimeHelper.MinDateTime(minBeginTime, itemArray[i].BeginTime);
                        }
                        if (maxEndTime == new DateTime())
                        {
                            maxEndTime = itemArray[i].EndTime;
                        }
                        else
                        {
                            maxEndTime = TimeHelper.MaxDateTime(maxEndTime, itemArray[i].EndTime);
                        }
                    }
                }
            }
            item.beginTime = minBeginTime;
            item.endTime = maxEndTime;
            item.sort = -1;
            mActiveList.Add(item);
        }

        //刷新列表
        private void ShowList()
        {
            SortActiveList(); //list内排序 不然气泡显示中commonActivity都为-1
            ShowListInfo(mActiveList);
            //恢复列表到最上
            if (mDynamicSV != null)
            {
                mDynamicSV.ResetPosition();
            }
        }

        //排序
        private void SortActiveList()
        {
            if (mActiveList != null && mActiveList.Count > 0)
            {
                //sort desc && begintime asc
                mActiveList.Sort(new System.Comparison<ItemParam>(SortFunc));
            }
        }

        /// <summary>
        /// Example: with sorts 5 and -1, 5.CompareTo(-1) is 1, negated to -1, so the sort-5 row
        /// comes first. With equal sorts, the comparison of begin times is negated in the same way.
        /// </summary>
        private int SortFunc(ItemParam a1, ItemParam a2)
        {
            int result = a1.sort.CompareTo(a2.sort) * -1;      //大的在前
            if (result == 0)
            {
                return DateTime.Compare(a1.beginTime, a2.beginTime) * -1; //开启时间晚的(数值大的)在前
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Hands the list itself, not a copy, to the scroll view along with OnInitItem as the
        /// per-row callback, then turns on LateUpdate loading.
        /// </summary>
        private void ShowListInfo(List<ItemParam> list)
        {
            if (list == null)
            {
                Debug.LogError("The active list is null!");
                return;
            }
            if (mDynamicSV != null)
            {
                mDynamicSV.InitData(list, OnInitItem);
                mIsLateUpdate = true;
            }
        }

        /// <summary>
        /// Called by the scroll view for each row it binds. Rows without an ActiveProfileItem are
        /// skipped.
        /// </summary>
        void OnInitItem(DynamicScrollItem item, ItemParam info)
        {
            if (item != null)
            {
                ActiveProfileItem script = item.GetComponent<ActiveProfileItem>();
                if (script != null)
                {
                    script.ShowItemInfo(info);
                }
            }
        }

        //只显示4个泡泡
        private void ShowBubblesInfo(List<ItemParam> list)
        {
            if (list == null)
            {
                Debug.LogError("The active list is null!");
                return;
            }
            if (mBubbleItems != null)
            {
                int activeCount = list.Count;
                for (int i = 0, num = mBubbleItems.Length; i < num; i++)
                {
                    if (i < activeCount)
                    {
                        mBubbleItems[i].ShowItemInfo(list[i]);
                    }
                    else
                    {
                        ItemParam info = new ItemParam();
                        info.type = -1;
                        mBubbleItems[i].ShowItemInfo(info);         //播放关闭动画
                    }
                }
            }
        }

        #region 静态辅助方法

        //计算剩余时间
        public static TimeSpan GetRemainTime(DateTime endTime)
        {
            if (endTime.Ticks > 0 && endTime != TimeHelper.MinTime)
            {
                return endTime - ServerTime.CurServerTime;
            }
            else
            {
                return TimeSpan.MaxValue;
            }
        }

        //计算活动持续时间
        public static TimeSpan GetRemainTime(DateTime beginTime, DateTime endTime)
        {
            if (endTime.Ticks > 0 && endTime != TimeHelper.MinTime)
            {
                if (DateTime.Compare(beginTime, endTime) < 0)
                {
                    return endTime - beginTime;
                }
                else
                {
                    return TimeSpan.MinValue;
                }
            }
            else
            {
                return TimeSpan.MaxValue;
            }
        }

        #endregion

        #region 设置

        /// <summary>
        /// The stored setting is inverted: 0 or below means reminders are on. SaveSetting writes
        /// the matching 0 or 1.
        /// </summary>
        private bool IsActive()
        {
            float activeProfileWarn = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ActiveProfileWarn);
            return (activeProfileWarn <= 0);
        }

        private void SaveSetting()
        {
            SystemSettingManager settingInstance = TSingleton<SystemSettingManager>.GetInstance();
            settingInstance.SaveSetting(SettingDefine.ActiveProfileWarn, (mIsActive == true) ? 0 : 1);
        }

        #endregion

        /// <summary>
        /// The discount value 1000 is tested before the operator range because 1000 also falls
        /// within 100–9999.
        /// </summary>
        public static ItemType ConvertToItemType(int type)
        {
            // Ranges: 60–79 temp texture, 80–99 temp, 100–9999 operator (except 1000, which is
            // discount); anything else, such as 10000, 10001 or under 60, is cast as is.
            if (type >= (int)ItemType.TempTextureActivity
                && type < (int)ItemType.TempActivity)
            {
                return ItemType.TempTextureActivity;
            }
            else if (type >= (int)ItemType.TempActivity
                && type < (int)ItemType.OperatorActivity)
            {
                return ItemType.TempActivity;
            }
            else if (type == (int)ItemType.DiscountCommodity)
            {
                return ItemType.DiscountCommodity;
            }
            else if (type >= (int)ItemType.OperatorActivity
                && type < (int)ItemType.StorePackage)
            {
                return ItemType.OperatorActivity;
            }
            else
            {
                return (ItemType)type;
            }
        }

        //是否有活动
        public static bool HasActivity()
        {
            return TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.GetValidActivityDic().Count > 0
                || StoreMenuPanel.HasStorePackage()
                || TSingleton<InscriptionSystem.InscriptionSystem>.GetInstance().polishMgr.HasPolishDiscount(InscriptionSystem.GemPolishMgr.PolishMode.DIAMOND)
                || TSingleton<InscriptionSystem.InscriptionSystem>.GetInstance().polishMgr.HasPolishDiscount(InscriptionSystem.GemPolishMgr.PolishMode.ITEM)
                || PackageMenuPanel.HasDiscountCommodity();
        }

    }

}
