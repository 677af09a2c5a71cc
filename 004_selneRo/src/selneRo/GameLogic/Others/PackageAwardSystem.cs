/*
 * Tracks the award package screen from three server replies. The package state sets the three
 * can-get notifiers, the open flag and the activity news. The daily-award reply clears the daily
 * notifier on success. The activation-code reply either fills ActivationGiftList and raises
 * GotActivationGift, or shows the server's error. Requests only send; every visible state comes
 * from the matching On handler.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.DataManager.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// The award package screen: daily award, seven-day and charge award states, activation code
    /// gifts and the activity news. States change only on the server's answers.
    /// </summary>
    public class PackageAwardSystem : TSingleton<PackageAwardSystem>, IDisposable
    {
        public const int MSG_PACKAGE_STATE = 5101;
        public const int MSG_GET_DAILY_AWARD = 5102;
        public const int MSG_GET_ACTIVATION_CODE_AWARD = 5103;

        /// <summary>
        /// Set only by OnPackageState, and for the daily award also cleared by OnGetDailyAward on
        /// success.
        /// </summary>
        public TSimpleNotifier<bool> DailyAwardCanGet = new TSimpleNotifier<bool>();
        public TSimpleNotifier<bool> AccumulateAwardCanGet = new TSimpleNotifier<bool>();
        public TSimpleNotifier<bool> ChargeAwardCanGet = new TSimpleNotifier<bool>();
        public bool DailyAwardOpen;
        public string ActivationGiftTitle = string.Empty;
        /// <summary>
        /// Filled only by the last activation-code answer; a refused code leaves it empty.
        /// </summary>
        public List<GiftParam> ActivationGiftList = new List<GiftParam>();

        private List<ActivityData> m_activityList = new List<ActivityData>();

        public PackageAwardSystem()
        {
            HallRequest.Listen(MSG_PACKAGE_STATE, OnPackageState);
            HallRequest.Listen(MSG_GET_DAILY_AWARD, OnGetDailyAward);
            HallRequest.Listen(MSG_GET_ACTIVATION_CODE_AWARD, OnGetActivationCodeAward);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_PACKAGE_STATE, OnPackageState);
            HallRequest.Unlisten(MSG_GET_DAILY_AWARD, OnGetDailyAward);
            HallRequest.Unlisten(MSG_GET_ACTIVATION_CODE_AWARD, OnGetActivationCodeAward);
            ActivationGiftList.Clear();
            m_activityList.Clear();
        }

        public List<ActivityData> GetActivityList()
        {
            // Returns the live list, not a copy. OnPackageState clears and refills this same
            // object, so a held reference sees the new news, and a caller's changes alter the
            // system's own list.
            return m_activityList;
        }

        public void RequestPackageState()
        {
            HallRequest.Send(MSG_PACKAGE_STATE, HallRequest.NewBody());
        }

        public void RequestGetDailyAward()
        {
            HallRequest.Send(MSG_GET_DAILY_AWARD, HallRequest.NewBody());
        }

        public void RequestGetActivationCodeAward(string code)
        {
            JsonData body = HallRequest.NewBody();
            body["code"] = code;
            HallRequest.Send(MSG_GET_ACTIVATION_CODE_AWARD, body);
        }

        public void OnPackageState(JsonData data)
        {
            // The current value is passed as the fallback, which keeps the open flag when the key
            // is absent. The three can-get flags get no such fallback.
            DailyAwardOpen = HallRequest.GetBool(data, "dailyOpen", DailyAwardOpen);
            DailyAwardCanGet.Value = HallRequest.GetBool(data, "dailyCanGet");
            AccumulateAwardCanGet.Value = HallRequest.GetBool(data, "accumulateCanGet");
            ChargeAwardCanGet.Value = HallRequest.GetBool(data, "chargeCanGet");
            List<JsonData> news = HallRequest.GetList(data, "activities");
            // News is replaced only when the server sends at least one entry; an empty or missing
            // list keeps the earlier news.
            if (news.Count > 0)
            {
                m_activityList.Clear();
                foreach (JsonData one in news)
                {
                    ActivityData activity = new ActivityData();
                    activity.Title = HallRequest.GetString(one, "title");
                    activity.Content = HallRequest.GetString(one, "content");
                    m_activityList.Add(activity);
                }
            }
        }

        public void OnGetDailyAward(JsonData data)
        {
            // A nonzero result leaves the flag true, so the award still shows as claimable.
            if (HallRequest.GetInt(data, "result") == 0)
                DailyAwardCanGet.Value = false;
        }

        /// <summary>The gift the code gave, which the code's page shows; nothing is listed when the server refused the
        /// code, whose error it tells.</summary>
        public void OnGetActivationCodeAward(JsonData data)
        {
            // Cleared before the result check, so a refused code leaves an empty list but keeps
            // the previous ActivationGiftTitle.
            ActivationGiftList.Clear();
            if (HallRequest.GetInt(data, "result") != 0)
            {
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(HallRequest.GetInt(data, "result"));
                return;
            }
            ActivationGiftTitle = HallRequest.GetString(data, "title");
            foreach (JsonData one in HallRequest.GetList(data, "items"))
            {
                GiftParam gift = new GiftParam();
                gift.ItemID = HallRequest.GetInt(one, "itemID");
                gift.ItemCount = HallRequest.GetInt(one, "count");
                int limit = HallRequest.GetInt(one, "timeLimit");
                // Example: timeLimit 0 gives HasTimeLimit false and 3600 gives true. Either way
                // the number is passed to GiftHelper for the display text.
                gift.HasTimeLimit = limit > 0;
                gift.TimeLimit = GiftHelper.ConvertTimeLimitToString(limit);
                ActivationGiftList.Add(gift);
            }
            // Raised only after the title and list are filled, so a page reading them on this
            // event sees the new gift.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.GotActivationGift, null);
        }
    }
}
