/*
 * One class serves several hall message families: operator activities, kings activities, charge
 * awards and double-award config. Each family is kept in its own fields and handlers, while
 * sign-in and daily tasks live in separate objects that register their own messages. The
 * properties operatorActivityMgr, kingsMgr, chargeMgr, warnMgr and doubleMgr all return this, so
 * every one of them reaches the same state. Operator entries feed per-page award notifiers, and
 * the red point hasGotWarn follows whichever of those notifiers were watched when
 * AddOperatorActivityListener last ran. List messages replace state wholesale; state messages
 * patch single entries found by ID.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.DataManager.Others;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// The award and activity side of the hall: sign-in, operator activities, daily tasks, kings
    /// activities, charge awards and double-award activities, plus the package red point.
    /// </summary>
    public class PackageSystem : TSingleton<PackageSystem>, IDisposable
    {
        public static PackageSystem Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// Set by _RefreshWarn from the watched notifiers, and forced true by
        /// OpenActiveProfileWarn. The next refresh overrides that forced value when no watched page
        /// has an award.
        /// </summary>
        public TSimpleNotifier<bool> hasGotWarn = new TSimpleNotifier<bool>();
        /// <summary>The story page URL the server sends with the activities.</summary>
        public string storyUrl = string.Empty;

        public SignActivityMgr signMgr;
        /// <summary>Operator activities: the pages and entries the server sends, entry progress, and the award
        /// claims (an award counts as got only when the server says so); the system itself.</summary>
        public PackageSystem operatorActivityMgr
        {
            get { return this; }
        }

        public EverydayTaskMgr everydayTaskMgr;

        /// <summary>Kings (free skin) activities: pages, entry states and the claim request; the system itself.</summary>
        public PackageSystem kingsMgr
        {
            get { return this; }
        }

        /// <summary>First-charge and accumulated-charge awards: what may be claimed and what was; the system itself.</summary>
        public PackageSystem chargeMgr
        {
            get { return this; }
        }

        /// <summary>Keeps hasGotWarn (the package button's red point) true while any operator activity page has an
        /// award to claim; the system itself.</summary>
        public PackageSystem warnMgr
        {
            get { return this; }
        }

        /// <summary>Double-award activities: the configured ones and the one valid now; the system itself.</summary>
        public PackageSystem doubleMgr
        {
            get { return this; }
        }

        /// <summary>
        /// Field initializers, including those of the dictionaries declared further down, run
        /// before this body, so every handler registered here already has its collections.
        /// EverydayTaskMgr's own constructor registers the task messages.
        /// </summary>
        public PackageSystem()
        {
            signMgr = new SignActivityMgr();
            HallRequest.Listen(MSG_ACTIVITY_LIST, OnActivityList);
            HallRequest.Listen(MSG_ACTIVITY_STATE, OnActivityState);
            HallRequest.Listen(MSG_GET_AWARD, OnGetAward);
            everydayTaskMgr = new EverydayTaskMgr();
            HallRequest.Listen(MSG_KINGS_ACTIVITY, OnKingsActivityList);
            HallRequest.Listen(MSG_GET_KING_SKIN, OnKingsActivityState);
            HallRequest.Listen(MSG_CHARGE_AWARD_STATE, OnChargeAwardState);
            // The claim reply shares the state handler, so a successful claim and a state push
            // update the same fields.
            HallRequest.Listen(MSG_GET_CHARGE_AWARD, OnChargeAwardState);
            HallRequest.Listen(MSG_DOUBLE_CONFIG, OnConfig);
        }

        public void Dispose()
        {
            // Listeners come off the watched notifiers first, while m_watched still lists them.
            // The notifiers themselves stay in m_awardNotifiers.
            warnMgr.RemoveOperatorActivityListener();
            signMgr.Clear();
            HallRequest.Unlisten(MSG_ACTIVITY_LIST, OnActivityList);
            HallRequest.Unlisten(MSG_ACTIVITY_STATE, OnActivityState);
            HallRequest.Unlisten(MSG_GET_AWARD, OnGetAward);
            activityDic.Clear();
            m_itemDict.Clear();
            // Clear also unregisters the task messages and empties the task lists.
            everydayTaskMgr.Clear();
            HallRequest.Unlisten(MSG_KINGS_ACTIVITY, OnKingsActivityList);
            HallRequest.Unlisten(MSG_GET_KING_SKIN, OnKingsActivityState);
            pageDict.Clear();
            m_infoDict.Clear();
            HallRequest.Unlisten(MSG_CHARGE_AWARD_STATE, OnChargeAwardState);
            HallRequest.Unlisten(MSG_GET_CHARGE_AWARD, OnChargeAwardState);
            HallRequest.Unlisten(MSG_DOUBLE_CONFIG, OnConfig);
            _ClearDoubleActivities();
        }

        public const int MSG_ACTIVITY_LIST = 5301;
        public const int MSG_ACTIVITY_STATE = 5302;
        public const int MSG_GET_AWARD = 5303;
        public const int MSG_OPEN_STORY_URL = 5304;

        /// <summary>
        /// Keyed by page number; a later page with the same number in one list replaces the earlier
        /// one.
        /// </summary>
        public Dictionary<int, OperatorActivityInfo> activityDic = new Dictionary<int, OperatorActivityInfo>();
        /// <summary>Seconds since 1970 when my player was created.</summary>
        public long createActorTime;
        /// <summary>How long the new player activities last after creation, in seconds.</summary>
        public double newPlayerHonorValidTime;

        /// <summary>
        /// Keyed by entry ID across all pages, so GetItemInfoByID needs no page. A duplicate ID
        /// keeps only the last entry here, while both stay in their pages' lists.
        /// </summary>
        private Dictionary<int, OperatorActivityItemInfo> m_itemDict = new Dictionary<int, OperatorActivityItemInfo>();
        /// <summary>
        /// One notifier per page, created lazily and never removed, so listeners keep the same
        /// object across ReInit and new lists.
        /// </summary>
        private Dictionary<int, TSimpleNotifier<bool>> m_awardNotifiers = new Dictionary<int, TSimpleNotifier<bool>>();
        private UnityAction<int> m_infoChanged;
        /// <summary>
        /// Called after OnActivityList rebuilds everything. m_infoChanged, by contrast, carries one
        /// entry ID after OnActivityState.
        /// </summary>
        private UnityAction m_listChanged;

        /// <summary>Forgets the activities of the last login (a new one sends them again).</summary>
        public void ReInit()
        {
            activityDic.Clear();
            m_itemDict.Clear();
            foreach (TSimpleNotifier<bool> n in m_awardNotifiers.Values)
                n.Value = false;
        }

        public void AddActivityInfoChangedListener(UnityAction<int> l) { m_infoChanged += l; }
        public void RemoveActivityInfoChangedListener(UnityAction<int> l) { m_infoChanged -= l; }
        public void AddActivityListChangedListener(UnityAction l) { m_listChanged += l; }
        public void RemoveActivityListChangedCallback(UnityAction l) { m_listChanged -= l; }

        public OperatorActivityItemInfo GetItemInfoByID(int id)
        {
            OperatorActivityItemInfo info;
            return m_itemDict.TryGetValue(id, out info) ? info : null;
        }

        public List<OperatorActivityItemInfo> GetItemInfoListByPage(int page)
        {
            OperatorActivityInfo info;
            if (activityDic.TryGetValue(page, out info))
                return new List<OperatorActivityItemInfo>(info.activityItemList);
            return new List<OperatorActivityItemInfo>();
        }

        public OperatorActivityInfo GetActivityInfoByFunc(Predicate<OperatorActivityInfo> func)
        {
            // Returns the first match in Dictionary order, which is not defined, so the predicate
            // should match at most one page.
            foreach (OperatorActivityInfo info in activityDic.Values)
            {
                if (func(info))
                    return info;
            }
            return null;
        }

        /// <summary>Pages open now by server time (begun, not ended).</summary>
        public Dictionary<int, OperatorActivityInfo> GetValidActivityDic()
        {
            Dictionary<int, OperatorActivityInfo> dic = new Dictionary<int, OperatorActivityInfo>();
            DateTime now = ServerTime.CurServerTime;
            foreach (KeyValuePair<int, OperatorActivityInfo> pair in activityDic)
            {
                // Example: a page sent with endTime 0 was stored as default(DateTime), whose Ticks
                // are 0, so it stays valid from beginTime on. Any other page needs now within both
                // inclusive bounds.
                if (pair.Value.beginTime <= now && (pair.Value.endTime.Ticks == 0 || now <= pair.Value.endTime))
                    dic.Add(pair.Key, pair.Value);
            }
            return dic;
        }

        /// <summary>A page is in preheat while it is listed but has not begun yet.</summary>
        public bool IsActivityInPreheat(OperatorActivityInfo info)
        {
            // False for null and for pages that have already begun, including ended ones.
            return info != null && info.beginTime > ServerTime.CurServerTime;
        }

        public bool IsActivityInPreheat(int page)
        {
            OperatorActivityInfo info;
            // A page that is not listed is never in preheat.
            return activityDic.TryGetValue(page, out info) && IsActivityInPreheat(info);
        }

        /// <summary>True while the page has an entry whose award can be claimed.</summary>
        public TSimpleNotifier<bool> GetActivityGetAwardNotifier(int page)
        {
            TSimpleNotifier<bool> notifier;
            // The first request for a page builds the notifier and computes its value at once;
            // later calls return that same object.
            if (!m_awardNotifiers.TryGetValue(page, out notifier))
            {
                notifier = new TSimpleNotifier<bool>();
                m_awardNotifiers[page] = notifier;
                _RefreshAwardNotifier(page);
            }
            return notifier;
        }

        public IEnumerable<TSimpleNotifier<bool>> GetAllAwardNotifiers()
        {
            // Makes sure every known page has a notifier. Notifiers of pages no longer listed are
            // still returned, and the last list refresh set them false.
            foreach (int page in activityDic.Keys)
                GetActivityGetAwardNotifier(page);
            // Returns the live Values view, which grows if another notifier is added later.
            return m_awardNotifiers.Values;
        }

        /// <summary>A new client version shows the activity profile's red point.</summary>
        public void OpenActiveProfileWarn()
        {
            hasGotWarn.Value = true;
        }

        public void RequestUpdateActivityState()
        {
            HallRequest.Send(MSG_ACTIVITY_STATE, HallRequest.NewBody());
        }

        public void RequestGetAward(int id)
        {
            JsonData body = HallRequest.NewBody();
            body["ID"] = id;
            // Nothing changes here; the entry updates when the MSG_GET_AWARD reply reaches
            // OnGetAward.
            HallRequest.Send(MSG_GET_AWARD, body);
        }

        public void RequestOpenStoryUrl()
        {
            HallRequest.Send(MSG_OPEN_STORY_URL, HallRequest.NewBody());
        }

        /// <summary>The whole activity list (pages, entries, awards).</summary>
        public void OnActivityList(JsonData data)
        {
            // Everything is rebuilt from the message, so ItemInfo objects from an earlier list are
            // no longer reached through GetItemInfoByID.
            activityDic.Clear();
            m_itemDict.Clear();
            // Passing the current values as fallbacks keeps them when the message omits these
            // keys. The valid time is read as a long, so it always holds whole seconds.
            createActorTime = HallRequest.GetLong(data, "createActorTime", createActorTime);
            newPlayerHonorValidTime = HallRequest.GetLong(data, "newPlayerValidTime", (long)newPlayerHonorValidTime);
            storyUrl = HallRequest.GetString(data, "storyUrl", storyUrl);
            foreach (JsonData p in HallRequest.GetList(data, "pages"))
            {
                OperatorActivityInfo info = new OperatorActivityInfo();
                info.activityPage = HallRequest.GetInt(p, "page");
                info.sort = HallRequest.GetInt(p, "sort");
                info.tag = HallRequest.GetInt(p, "tag");
                info.mainTitle = HallRequest.GetString(p, "mainTitle");
                info.intro = HallRequest.GetString(p, "intro");
                info.beginTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(p, "beginTime"));
                long end = HallRequest.GetLong(p, "endTime");
                // A nonpositive end becomes default(DateTime), the zero-tick marker that
                // GetValidActivityDic reads as no end. Example: endTime 0 gives a page that never
                // closes.
                info.endTime = end > 0 ? ServerTime.GetServerTimeFromSeconds(end) : default(DateTime);
                foreach (JsonData t in HallRequest.GetList(p, "types"))
                    info.types.Add((int)t);
                foreach (JsonData e in HallRequest.GetList(p, "items"))
                {
                    OperatorActivityItemInfo item = new OperatorActivityItemInfo();
                    item.ID = HallRequest.GetInt(e, "ID");
                    item.finishNum = HallRequest.GetInt(e, "finishNum");
                    item.isGotAward = HallRequest.GetBool(e, "gotAward");
                    item.data = new OperatorActivityData();
                    item.data.ID = item.ID;
                    item.data.activityPage = info.activityPage;
                    item.data.activityType = HallRequest.GetInt(e, "activityType");
                    item.data.sort = HallRequest.GetInt(e, "sort");
                    item.data.title = HallRequest.GetString(e, "title");
                    item.data.description = HallRequest.GetString(e, "description");
                    item.data.conditionItemID = HallRequest.GetInt(e, "conditionItemID");
                    item.data.conditionCount = HallRequest.GetInt(e, "conditionCount");
                    item.data.buttonJumpType = (ButtonJumpType)HallRequest.GetInt(e, "buttonJumpType");
                    // Entries take the page's window and carry no time of their own.
                    item.data.beginTime = info.beginTime;
                    item.data.endTime = info.endTime;
                    foreach (JsonData a in HallRequest.GetList(e, "awards"))
                    {
                        OperatorActivityAward award = new OperatorActivityAward();
                        award.itemID = HallRequest.GetInt(a, "itemID");
                        award.itemCount = HallRequest.GetInt(a, "itemCount");
                        award.endTime = HallRequest.GetInt(a, "endTime");
                        item.data.awardList.Add(award);
                    }
                    info.activityItemList.Add(item);
                    m_itemDict[item.ID] = item;
                }
                activityDic[info.activityPage] = info;
            }
            // Only pages that already have a notifier are refreshed, and a page dropped from the
            // list goes false. Iterating a copy of the keys keeps the loop valid even if a
            // listener adds a notifier for another page.
            foreach (int page in new List<int>(m_awardNotifiers.Keys))
                _RefreshAwardNotifier(page);
            // Fires after the notifiers are up to date, so a listener that reads them sees this
            // list.
            if (m_listChanged != null)
                m_listChanged();
        }

        /// <summary>Progress or claim state of one entry.</summary>
        public void OnActivityState(JsonData data)
        {
            // An ID that is not held, for example before the first list arrives, is ignored
            // without any event.
            OperatorActivityItemInfo item = GetItemInfoByID(HallRequest.GetInt(data, "ID"));
            if (item == null)
                return;
            // Fields missing from the message keep their values through the fallback argument.
            item.finishNum = HallRequest.GetInt(data, "finishNum", item.finishNum);
            item.isGotAward = HallRequest.GetBool(data, "gotAward", item.isGotAward);
            // data is never null here, since entries come only from OnActivityList, which always
            // sets it.
            _RefreshAwardNotifier(item.data.activityPage);
            if (m_infoChanged != null)
                m_infoChanged(item.ID);
        }

        /// <summary>
        /// A claim's answer: the entry's state; its award, taken, shows in the award popup (the
        /// entry queued it at the claim).
        /// </summary>
        public void OnGetAward(JsonData data)
        {
            // The popup event is raised whenever the reply says gotAward, even when the ID was not
            // held and OnActivityState returned early.
            OnActivityState(data);
            if (HallRequest.GetBool(data, "gotAward"))
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_LOGI_CONMOD_ACQUIRED_PROPS, null);
        }

        private void _RefreshAwardNotifier(int page)
        {
            TSimpleNotifier<bool> notifier;
            if (!m_awardNotifiers.TryGetValue(page, out notifier))
                return;
            OperatorActivityInfo info;
            // Example: a page whose entry has conditionCount 5, finishNum 5 and isGotAward false
            // gives true. Once the page is gone from activityDic, its notifier goes false.
            notifier.Value = activityDic.TryGetValue(page, out info) && info.activityItemList.Exists(i => i.isCanGet);
        }

        public const int MSG_KINGS_ACTIVITY = 5201;
        public const int MSG_GET_KING_SKIN = 5202;

        /// <summary>
        /// Keyed by page number; the entries are also indexed by ID in m_infoDict.
        /// </summary>
        public Dictionary<int, KingsActivityPage> pageDict = new Dictionary<int, KingsActivityPage>();
        public event Action<int> activityInfoChanged;

        private Dictionary<int, KingsActivityInfo> m_infoDict = new Dictionary<int, KingsActivityInfo>();

        public KingsActivityInfo GetInfoByID(int id)
        {
            KingsActivityInfo info;
            return m_infoDict.TryGetValue(id, out info) ? info : null;
        }

        public void RequestGetKingSkin(int heroID)
        {
            JsonData body = HallRequest.NewBody();
            body["heroID"] = heroID;
            HallRequest.Send(MSG_GET_KING_SKIN, body);
        }

        /// <summary>
        /// Rebuilds both dictionaries. Unlike the operator list, no event is raised, so pages are
        /// read only after this answer has arrived.
        /// </summary>
        public void OnKingsActivityList(JsonData data)
        {
            pageDict.Clear();
            m_infoDict.Clear();
            foreach (JsonData p in HallRequest.GetList(data, "pages"))
            {
                KingsActivityPage page = new KingsActivityPage();
                page.page = HallRequest.GetInt(p, "page");
                page.menu = HallRequest.GetString(p, "menu");
                page.desc = HallRequest.GetString(p, "desc");
                page.beginTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(p, "beginTime"));
                // The end time is converted even when it is zero, unlike operator pages.
                // KingsActivityPage.isValid treats only a zero-tick DateTime as having no end.
                page.endTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(p, "endTime"));
                foreach (JsonData a in HallRequest.GetList(p, "list"))
                {
                    KingsActivityInfo info = new KingsActivityInfo();
                    info.ID = HallRequest.GetInt(a, "ID");
                    info.data = new KingsActivityData();
                    info.data.ID = info.ID;
                    info.data.page = page.page;
                    info.data.heroID = HallRequest.GetInt(a, "heroID");
                    info.data.skinID = HallRequest.GetInt(a, "skinID");
                    info.data.angelWeaponID = HallRequest.GetInt(a, "angelWeaponID");
                    // The state number is cast to the enum without a range check.
                    info.state = (KingsActivityInfo.State)HallRequest.GetInt(a, "state");
                    page.activityList.Add(info);
                    m_infoDict[info.ID] = info;
                }
                pageDict[page.page] = page;
            }
        }

        /// <summary>An entry's state changed (for instance claimed).</summary>
        public void OnKingsActivityState(JsonData data)
        {
            KingsActivityInfo info = GetInfoByID(HallRequest.GetInt(data, "ID"));
            if (info == null)
                return;
            // A missing state keeps the old one. The event fires for every handled reply, whether
            // or not the state changed.
            info.state = (KingsActivityInfo.State)HallRequest.GetInt(data, "state", (int)info.state);
            if (activityInfoChanged != null)
                activityInfoChanged(info.ID);
        }

        public const int MSG_CHARGE_AWARD_STATE = 5601;
        public const int MSG_GET_CHARGE_AWARD = 5602;

        /// <summary>
        /// A separate notifier from PackageAwardSystem's field of the same name; only
        /// OnChargeAwardState sets this one.
        /// </summary>
        public TSimpleNotifier<bool> ChargeAwardCanGet = new TSimpleNotifier<bool>();
        public bool IsFirstChargeGet;
        public bool IsAccumulateChargeGet;

        public void RequestGetChargeAward(int chargeAwardID)
        {
            JsonData body = HallRequest.NewBody();
            // The reply goes to OnChargeAwardState, the same handler that takes state pushes.
            body["ID"] = chargeAwardID;
            HallRequest.Send(MSG_GET_CHARGE_AWARD, body);
        }

        public void OnChargeAwardState(JsonData data)
        {
            // Any nonzero result leaves all charge fields as they were.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            // The got flags keep their values when absent, but canGet has no fallback.
            IsFirstChargeGet = HallRequest.GetBool(data, "firstGot", IsFirstChargeGet);
            IsAccumulateChargeGet = HallRequest.GetBool(data, "accumulateGot", IsAccumulateChargeGet);
            ChargeAwardCanGet.Value = HallRequest.GetBool(data, "canGet");
        }

        public const int MSG_DOUBLE_CONFIG = 5701;

        public event Action onReceiveConfig;

        public void RequestConfig()
        {
            HallRequest.Send(MSG_DOUBLE_CONFIG, HallRequest.NewBody());
        }

        public void OnConfig(JsonData data)
        {
            // The list is rebuilt before listeners are told.
            _ReadActivities(data);
            if (onReceiveConfig != null)
                onReceiveConfig();
        }

        private List<DoubleActivityParam> m_activities = new List<DoubleActivityParam>();

        /// <summary>The activity running now by server time, or null.</summary>
        public DoubleActivityParam GetValidActivity()
        {
            DateTime now = ServerTime.CurServerTime;
            // Both bounds are inclusive, and there is no open end: a zero end time is converted
            // like any other. When windows overlap, the one earliest in the server's list wins.
            return m_activities.Find(a => a.beginTime <= now && now <= a.endTime);
        }

        private void _ClearDoubleActivities()
        {
            m_activities.Clear();
        }

        private void _ReadActivities(JsonData data)
        {
            // Replaced in full on each config reply; an empty list leaves no double activity.
            m_activities.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                DoubleActivityParam param = new DoubleActivityParam();
                param.type = (selneRo.GameLogic.Others.Config.ConfigDefine.ConfigType)HallRequest.GetInt(one, "type");
                param.descID = HallRequest.GetInt(one, "descID");
                param.beginTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(one, "beginTime"));
                param.endTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(one, "endTime"));
                m_activities.Add(param);
            }
        }

        /// <summary>
        /// Holds the notifiers that AddOperatorActivityListener subscribed to, so
        /// RemoveOperatorActivityListener unsubscribes exactly these.
        /// </summary>
        private List<TSimpleNotifier<bool>> m_watched = new List<TSimpleNotifier<bool>>();

        /// <summary>
        /// Watches only the pages known now; pages that arrive later are not watched until this
        /// runs again. Calling it twice without a Remove in between adds every notifier twice.
        /// </summary>
        public void AddOperatorActivityListener()
        {
            foreach (TSimpleNotifier<bool> notifier in GetAllAwardNotifiers())
            {
                notifier.AddListener(OnAwardStateChanged);
                m_watched.Add(notifier);
            }
            // Computes the red point once here, since nothing else sets it until a watched
            // notifier fires.
            _RefreshWarn();
        }

        public void RemoveOperatorActivityListener()
        {
            foreach (TSimpleNotifier<bool> notifier in m_watched)
                notifier.RemoveListener(OnAwardStateChanged);
            m_watched.Clear();
        }

        /// <summary>
        /// Both values are ignored; the red point is recomputed over all watched notifiers.
        /// </summary>
        private void OnAwardStateChanged(bool cur, bool last)
        {
            _RefreshWarn();
        }

        private void _RefreshWarn()
        {
            // True when any watched page has an award to claim; with nothing watched it is false.
            hasGotWarn.Value = m_watched.Exists(n => n.Value);
        }

        /// <summary>
        /// Daily tasks, the weekly score awards and the selectable task awards: progress and claims
        /// as the server reports them.
        /// </summary>
        public class EverydayTaskMgr
        {
            public const int MSG_TASK_LIST = 5401;
            public const int MSG_TASK_STATE = 5402;
            public const int MSG_GET_TASK_AWARD = 5403;
            public const int MSG_GET_WEEK_AWARD = 5404;
            public const int MSG_GET_SELECT_AWARD = 5405;

            /// <summary>Today's tasks.</summary>
            public class DayTaskInfo
            {
                public List<EverydayTaskItemInfo> everydayTaskItemList = new List<EverydayTaskItemInfo>();
            }

            /// <summary>
            /// Rebuilt by OnTaskList; single entries are patched by ID afterwards.
            /// </summary>
            public DayTaskInfo dayTaskInfo = new DayTaskInfo();
            public List<WeekTaskAwardData> TaskWeekAwardList = new List<WeekTaskAwardData>();
            /// <summary>Items of the weekly award just claimed.</summary>
            public List<WeekTaskAwardItemData> GainTaskWeekAwardList = new List<WeekTaskAwardItemData>();
            public List<TaskAwardData> TaskAwardList = new List<TaskAwardData>();
            /// <summary>Activity score needed before the score award can be claimed.</summary>
            public int NeedScoreGainAward;
            /// <summary>
            /// True while any of today's tasks reports isCanGet. It is recomputed after every task
            /// list, task state and task award reply.
            /// </summary>
            public TSimpleNotifier<bool> onCanGetEverydayTaskAwardNotifier = new TSimpleNotifier<bool>();
            public event Action<int> onGetEverydayTaskAward;

            private UnityAction<int> m_infoChanged;
            private UnityAction m_listChanged;
            private UnityAction m_gainAward;
            private UnityAction<int> m_gainWeekAward;

            /// <summary>
            /// Registers its own messages, so the owner only creates it and later calls Clear.
            /// </summary>
            public EverydayTaskMgr()
            {
                HallRequest.Listen(MSG_TASK_LIST, OnTaskList);
                HallRequest.Listen(MSG_TASK_STATE, OnTaskState);
                HallRequest.Listen(MSG_GET_TASK_AWARD, OnGetTaskAward);
                HallRequest.Listen(MSG_GET_WEEK_AWARD, OnGetWeekAward);
                HallRequest.Listen(MSG_GET_SELECT_AWARD, OnGetSelectAward);
            }

            public void Clear()
            {
                HallRequest.Unlisten(MSG_TASK_LIST, OnTaskList);
                HallRequest.Unlisten(MSG_TASK_STATE, OnTaskState);
                HallRequest.Unlisten(MSG_GET_TASK_AWARD, OnGetTaskAward);
                HallRequest.Unlisten(MSG_GET_WEEK_AWARD, OnGetWeekAward);
                HallRequest.Unlisten(MSG_GET_SELECT_AWARD, OnGetSelectAward);
                ReInit();
            }

            public void ReInit()
            {
                dayTaskInfo.everydayTaskItemList.Clear();
                TaskWeekAwardList.Clear();
                GainTaskWeekAwardList.Clear();
                TaskAwardList.Clear();
                // Resetting the notifier to false clears the task red point along with the lists.
                onCanGetEverydayTaskAwardNotifier.Value = false;
            }

            public void AddEverydayTaskInfoChangedListener(UnityAction<int> l) { m_infoChanged += l; }
            public void RemoveEverydayTaskInfoChangedListener(UnityAction<int> l) { m_infoChanged -= l; }
            public void AddEverydayTaskListChangedListener(UnityAction l) { m_listChanged += l; }
            public void RemoveEverydayTaskListChangedCallback(UnityAction l) { m_listChanged -= l; }
            public void AddGainEverydayTaskAwardListener(UnityAction l) { m_gainAward += l; }
            public void RemoveGainEverydayTaskAwardListener(UnityAction l) { m_gainAward -= l; }
            public void AddGainEverydayWeekTaskAwardListener(UnityAction<int> l) { m_gainWeekAward += l; }
            public void RemoveGainEverydayWeekTaskAwardListener(UnityAction<int> l) { m_gainWeekAward -= l; }

            public EverydayTaskItemInfo GetItemInfoByID(int id)
            {
                // Searches one item at a time; returns null when the ID is not among today's
                // tasks.
                return dayTaskInfo.everydayTaskItemList.Find(i => i.ID == id);
            }

            public void RequestUpdateTaskState()
            {
                // Asks for the whole task list; the reply reaches OnTaskList.
                HallRequest.Send(MSG_TASK_LIST, HallRequest.NewBody());
            }

            public void RequestGetEverydayTaskAward(int id)
            {
                JsonData body = HallRequest.NewBody();
                body["ID"] = id;
                // Nothing is marked here; the reply reaches OnGetTaskAward.
                HallRequest.Send(MSG_GET_TASK_AWARD, body);
            }

            public void RequestGetWeekAward(int id)
            {
                JsonData body = HallRequest.NewBody();
                body["ID"] = id;
                // The reply reaches OnGetWeekAward, which fills GainTaskWeekAwardList.
                HallRequest.Send(MSG_GET_WEEK_AWARD, body);
            }

            public void RequestGetAward(int id)
            {
                JsonData body = HallRequest.NewBody();
                body["ID"] = id;
                // Claims a selectable award; the reply reaches OnGetSelectAward.
                HallRequest.Send(MSG_GET_SELECT_AWARD, body);
            }

            public void OnTaskList(JsonData data)
            {
                // Tasks are always replaced. The score threshold keeps its value when the key is
                // missing.
                dayTaskInfo.everydayTaskItemList.Clear();
                NeedScoreGainAward = HallRequest.GetInt(data, "needScore", NeedScoreGainAward);
                foreach (JsonData t in HallRequest.GetList(data, "tasks"))
                {
                    EverydayTaskItemInfo info = new EverydayTaskItemInfo();
                    info.ID = HallRequest.GetInt(t, "ID");
                    info.finishNum = HallRequest.GetInt(t, "finishNum");
                    info.isGotAward = HallRequest.GetBool(t, "gotAward");
                    info.data = new EverydayTaskData();
                    info.data.ID = info.ID;
                    info.data.activityType = HallRequest.GetInt(t, "activityType");
                    info.data.description = HallRequest.GetString(t, "description");
                    info.data.conditionCount = HallRequest.GetInt(t, "conditionCount");
                    info.data.buttonJumpType = (ButtonJumpType)HallRequest.GetInt(t, "buttonJumpType");
                    // Each task gets a fresh award list, so _ReadAwards only has to append.
                    _ReadAwards(info.data.awardList, HallRequest.GetList(t, "awards"));
                    info.data.awardScore = HallRequest.GetInt(t, "awardScore");
                    dayTaskInfo.everydayTaskItemList.Add(info);
                }
                List<JsonData> weeks = HallRequest.GetList(data, "weekAwards");
                // The weekly and selectable award lists are replaced only when the message carries
                // entries, so a task-only update keeps them.
                if (weeks.Count > 0)
                {
                    TaskWeekAwardList.Clear();
                    foreach (JsonData w in weeks)
                    {
                        WeekTaskAwardData week = new WeekTaskAwardData();
                        week.ID = HallRequest.GetInt(w, "ID");
                        week.needScore = HallRequest.GetInt(w, "needScore");
                        week.getState = HallRequest.GetBool(w, "got");
                        // Items are read into a new list for each week entry.
                        week.AwardItem = _ReadWeekItems(HallRequest.GetList(w, "items"));
                        TaskWeekAwardList.Add(week);
                    }
                }
                List<JsonData> selects = HallRequest.GetList(data, "selectAwards");
                if (selects.Count > 0)
                {
                    TaskAwardList.Clear();
                    foreach (JsonData s in selects)
                    {
                        TaskAwardData award = new TaskAwardData();
                        award.ID = HallRequest.GetInt(s, "ID");
                        award.ItemID = HallRequest.GetInt(s, "itemID");
                        award.num = HallRequest.GetInt(s, "num");
                        TaskAwardList.Add(award);
                    }
                }
                // The red point is set first and listeners run after, so the notifier already
                // matches the new list when they run.
                _RefreshCanGet();
                if (m_listChanged != null)
                    m_listChanged();
            }

            public void OnTaskState(JsonData data)
            {
                // Unknown IDs are ignored without any event.
                EverydayTaskItemInfo info = GetItemInfoByID(HallRequest.GetInt(data, "ID"));
                if (info == null)
                    return;
                info.finishNum = HallRequest.GetInt(data, "finishNum", info.finishNum);
                info.isGotAward = HallRequest.GetBool(data, "gotAward", info.isGotAward);
                _RefreshCanGet();
                if (m_infoChanged != null)
                    m_infoChanged(info.ID);
            }

            /// <summary>The server gave a task's award.</summary>
            public void OnGetTaskAward(JsonData data)
            {
                // Only a success changes state. The task is marked got here, even before any state
                // message arrives.
                if (HallRequest.GetInt(data, "result") != 0)
                    return;
                int id = HallRequest.GetInt(data, "ID");
                EverydayTaskItemInfo info = GetItemInfoByID(id);
                if (info != null)
                    info.isGotAward = true;
                _RefreshCanGet();
                // Both events fire for any successful reply, even when the ID was not among
                // today's tasks.
                if (onGetEverydayTaskAward != null)
                    onGetEverydayTaskAward(id);
                if (m_gainAward != null)
                    m_gainAward();
            }

            public void OnGetWeekAward(JsonData data)
            {
                if (HallRequest.GetInt(data, "result") != 0)
                    return;
                int id = HallRequest.GetInt(data, "ID");
                WeekTaskAwardData week = TaskWeekAwardList.Find(w => w.ID == id);
                // Cleared first, so an unknown ID still raises the event, with an empty list.
                // Otherwise the list holds that award's items.
                GainTaskWeekAwardList.Clear();
                if (week != null)
                {
                    week.getState = true;
                    // The items are the same objects as in the week entry, not copies.
                    GainTaskWeekAwardList.AddRange(week.AwardItem);
                }
                if (m_gainWeekAward != null)
                    m_gainWeekAward(id);
            }

            public void OnGetSelectAward(JsonData data)
            {
                // A success changes no state here. It only tells the gain-award listeners, the
                // same ones the task award uses.
                if (HallRequest.GetInt(data, "result") != 0)
                    return;
                if (m_gainAward != null)
                    m_gainAward();
            }

            private void _RefreshCanGet()
            {
                // An empty task list gives false.
                onCanGetEverydayTaskAwardNotifier.Value = dayTaskInfo.everydayTaskItemList.Exists(i => i.isCanGet);
            }

            /// <summary>
            /// Appends to the given list and keeps whatever it already holds.
            /// </summary>
            private static void _ReadAwards(List<OperatorActivityAward> list, List<JsonData> src)
            {
                foreach (JsonData a in src)
                {
                    OperatorActivityAward award = new OperatorActivityAward();
                    award.itemID = HallRequest.GetInt(a, "itemID");
                    award.itemCount = HallRequest.GetInt(a, "itemCount");
                    award.endTime = HallRequest.GetInt(a, "endTime");
                    list.Add(award);
                }
            }

            private static List<WeekTaskAwardItemData> _ReadWeekItems(List<JsonData> src)
            {
                List<WeekTaskAwardItemData> list = new List<WeekTaskAwardItemData>();
                foreach (JsonData a in src)
                {
                    WeekTaskAwardItemData item = new WeekTaskAwardItemData();
                    item.ItemID = HallRequest.GetInt(a, "itemID");
                    item.num = HallRequest.GetInt(a, "num");
                    item.endTime = HallRequest.GetInt(a, "endTime");
                    list.Add(item);
                }
                return list;
            }
        }
    }
}
