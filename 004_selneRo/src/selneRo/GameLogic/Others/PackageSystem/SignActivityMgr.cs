/*
 * Keeps the client's copy of the sign-in state and sends the two claim requests. The constructor
 * subscribes to three hall messages, and both claim answers are routed through OnSignInfo, so one
 * parser updates the award lists, the catch-up price list and the notifiers. UI code reads the
 * public lists and listens to the notifiers. Clear must be called to drop the subscriptions, while
 * ReInit only resets the data.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.DataManager.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// Sign-in: the month sign-in (one award a day, catch-up signs for a price) and the
    /// cumulative sign-in, with the counters the award pages listen to.
    /// </summary>
    public class SignActivityMgr
    {
        public enum SignInType
        {
            /// <summary>
            /// Both names map to 0, so either one compares equal to a month value read from the
            /// server.
            /// </summary>
            MonthSignIn = 0, MonthSign = 0,
            CumulateSignIn = 1,
        }

        /// <summary>
        /// These message IDs are used both to send requests and to listen for their answers.
        /// </summary>
        public const int MSG_SIGN_INFO = 5501;
        public const int MSG_GET_MONTH_AWARD = 5502;
        public const int MSG_GET_ACCUMULATE_AWARD = 5503;

        /// <summary>
        /// This is set from "signType" on each info message. ReInit does not reset it.
        /// </summary>
        public TSimpleNotifier<SignInType> signInTypeNotifier = new TSimpleNotifier<SignInType>();
        /// <summary>Days signed this month.</summary>
        public TSimpleNotifier<int> MonthSignDayCount = new TSimpleNotifier<int>();
        /// <summary>Catch-up signs used this month.</summary>
        public TSimpleNotifier<int> MendSignCount = new TSimpleNotifier<int>();
        /// <summary>
        /// When this is true, the next month claim is sent as a catch-up sign.
        /// </summary>
        public TSimpleNotifier<bool> TodayMonthIsGet = new TSimpleNotifier<bool>();
        /// <summary>Cumulative awards taken.</summary>
        public TSimpleNotifier<int> CurGotDays = new TSimpleNotifier<int>();
        public TSimpleNotifier<bool> AccumulateAwardCanGet = new TSimpleNotifier<bool>();
        public TSimpleNotifier<bool> monthSignAwardCanGet = new TSimpleNotifier<bool>();

        public List<MonthAwardData> monthAwardList = new List<MonthAwardData>();
        public List<AccumulateAwardData> accumulateAwardList = new List<AccumulateAwardData>();

        /// <summary>
        /// Filled only from "mendPrices". The value at index i is the price of the catch-up sign
        /// after i were already used.
        /// </summary>
        private List<int> m_mendPrices = new List<int>();

        /// <summary>
        /// The month and cumulative claims both answer into OnGetAward, which reuses the info
        /// parser.
        /// </summary>
        public SignActivityMgr()
        {
            HallRequest.Listen(MSG_SIGN_INFO, OnSignInfo);
            HallRequest.Listen(MSG_GET_MONTH_AWARD, OnGetAward);
            HallRequest.Listen(MSG_GET_ACCUMULATE_AWARD, OnGetAward);
        }

        /// <summary>
        /// Unsubscribes first, so no answer still in flight can refill the state after the reset.
        /// </summary>
        public void Clear()
        {
            HallRequest.Unlisten(MSG_SIGN_INFO, OnSignInfo);
            HallRequest.Unlisten(MSG_GET_MONTH_AWARD, OnGetAward);
            HallRequest.Unlisten(MSG_GET_ACCUMULATE_AWARD, OnGetAward);
            ReInit();
        }

        public void ReInit()
        {
            monthAwardList.Clear();
            accumulateAwardList.Clear();
            // While this list is empty, GetMonthSignAwardPrice returns 0.
            m_mendPrices.Clear();
            MonthSignDayCount.Value = 0;
            MendSignCount.Value = 0;
            TodayMonthIsGet.Value = false;
            CurGotDays.Value = 0;
            AccumulateAwardCanGet.Value = false;
            monthSignAwardCanGet.Value = false;
        }

        /// <summary>
        /// Price of the next catch-up sign after mendCount were used; past the end of the price
        /// list the last price holds.
        /// </summary>
        public int GetMonthSignAwardPrice(int mendCount)
        {
            // With no prices received yet, the price is 0.
            if (m_mendPrices.Count == 0)
                return 0;
            if (mendCount < 0)
                mendCount = 0;
            // Example with prices [10, 20, 50]: mendCount 1 gives 20, mendCount 7 clamps to index
            // 2 and gives 50, and mendCount -3 becomes 0 and gives 10.
            return m_mendPrices[Math.Min(mendCount, m_mendPrices.Count - 1)];
        }

        /// <summary>Signs today, or catches up a missed day once today is signed.</summary>
        public void RequestGetMonthAccumulateAward()
        {
            JsonData body = HallRequest.NewBody();
            // The request carries no day. The mend flag alone tells the server whether this is
            // today's sign or a catch-up sign.
            body["mend"] = TodayMonthIsGet.Value;
            HallRequest.Send(MSG_GET_MONTH_AWARD, body);
        }

        public void RequestGetAccumulateAward()
        {
            HallRequest.Send(MSG_GET_ACCUMULATE_AWARD, HallRequest.NewBody());
        }

        /// <summary>
        /// A claim's answer: the sign-in state; an award given shows in the award popup (the page
        /// queued it at the claim).
        /// </summary>
        public void OnGetAward(JsonData data)
        {
            // The state is parsed before the popup event is raised, so the popup and the counters
            // agree. On a non-zero result the parser returns early and no popup is raised.
            OnSignInfo(data);
            if (HallRequest.GetInt(data, "result") == 0)
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_LOGI_CONMOD_ACQUIRED_PROPS, null);
        }

        /// <summary>The sign-in state (sent on login and after every claim).</summary>
        public void OnSignInfo(JsonData data)
        {
            // A failed result leaves every list and counter unchanged.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            List<JsonData> month = HallRequest.GetList(data, "monthAwards");
            // An empty or missing array keeps the previous list, so a reply with only counters
            // does not wipe the award table.
            if (month.Count > 0)
            {
                monthAwardList.Clear();
                foreach (JsonData m in month)
                {
                    MonthAwardData award = new MonthAwardData();
                    award.Month = HallRequest.GetInt(m, "month");
                    award.Day = HallRequest.GetInt(m, "day");
                    award.ItemID = HallRequest.GetInt(m, "itemID");
                    award.Num = HallRequest.GetInt(m, "num");
                    award.TimeLimit = HallRequest.GetInt(m, "timeLimit");
                    award.Sign = HallRequest.GetInt(m, "sign");
                    monthAwardList.Add(award);
                }
            }
            List<JsonData> accumulate = HallRequest.GetList(data, "accumulateAwards");
            if (accumulate.Count > 0)
            {
                accumulateAwardList.Clear();
                foreach (JsonData a in accumulate)
                {
                    AccumulateAwardData award = new AccumulateAwardData();
                    award.Day = HallRequest.GetInt(a, "day");
                    award.ItemID = HallRequest.GetInt(a, "itemID");
                    award.Num = HallRequest.GetInt(a, "num");
                    award.TimeLimit = HallRequest.GetInt(a, "timeLimit");
                    accumulateAwardList.Add(award);
                }
            }
            List<JsonData> prices = HallRequest.GetList(data, "mendPrices");
            // Each entry is cast to int, and the whole list is replaced rather than merged.
            if (prices.Count > 0)
                m_mendPrices = prices.ConvertAll(p => (int)p);

            // Each scalar read passes the current value as the default, so fields the message
            // leaves out keep their previous values.
            signInTypeNotifier.Value = (SignInType)HallRequest.GetInt(data, "signType", (int)signInTypeNotifier.Value);
            MonthSignDayCount.Value = HallRequest.GetInt(data, "monthSignDays", MonthSignDayCount.Value);
            MendSignCount.Value = HallRequest.GetInt(data, "mendCount", MendSignCount.Value);
            TodayMonthIsGet.Value = HallRequest.GetBool(data, "todayGot", TodayMonthIsGet.Value);
            CurGotDays.Value = HallRequest.GetInt(data, "gotDays", CurGotDays.Value);
            AccumulateAwardCanGet.Value = HallRequest.GetBool(data, "accumulateCanGet", AccumulateAwardCanGet.Value);
            // This flag is derived after the fields above are updated. Example: 30 month awards,
            // 12 days signed and todayGot false gives true. Once todayGot is true, or 30 days are
            // signed, it gives false.
            monthSignAwardCanGet.Value = !TodayMonthIsGet.Value && MonthSignDayCount.Value < monthAwardList.Count;
        }
    }
}
