using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.DataManager.Others;

namespace selneRo.GameLogic.Others.PackageSystem
{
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

        public DayTaskInfo dayTaskInfo = new DayTaskInfo();
        public List<WeekTaskAwardData> TaskWeekAwardList = new List<WeekTaskAwardData>();
        /// <summary>Items of the weekly award just claimed.</summary>
        public List<WeekTaskAwardItemData> GainTaskWeekAwardList = new List<WeekTaskAwardItemData>();
        public List<TaskAwardData> TaskAwardList = new List<TaskAwardData>();
        /// <summary>Activity score needed before the score award can be claimed.</summary>
        public int NeedScoreGainAward;
        public TSimpleNotifier<bool> onCanGetEverydayTaskAwardNotifier = new TSimpleNotifier<bool>();
        public event Action<int> onGetEverydayTaskAward;

        private UnityAction<int> m_infoChanged;
        private UnityAction m_listChanged;
        private UnityAction m_gainAward;
        private UnityAction<int> m_gainWeekAward;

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
            return dayTaskInfo.everydayTaskItemList.Find(i => i.ID == id);
        }

        public void RequestUpdateTaskState()
        {
            HallRequest.Send(MSG_TASK_LIST, HallRequest.NewBody());
        }

        public void RequestGetEverydayTaskAward(int id)
        {
            JsonData body = HallRequest.NewBody();
            body["ID"] = id;
            HallRequest.Send(MSG_GET_TASK_AWARD, body);
        }

        public void RequestGetWeekAward(int id)
        {
            JsonData body = HallRequest.NewBody();
            body["ID"] = id;
            HallRequest.Send(MSG_GET_WEEK_AWARD, body);
        }

        public void RequestGetAward(int id)
        {
            JsonData body = HallRequest.NewBody();
            body["ID"] = id;
            HallRequest.Send(MSG_GET_SELECT_AWARD, body);
        }

        public void OnTaskList(JsonData data)
        {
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
                _ReadAwards(info.data.awardList, HallRequest.GetList(t, "awards"));
                info.data.awardScore = HallRequest.GetInt(t, "awardScore");
                dayTaskInfo.everydayTaskItemList.Add(info);
            }
            List<JsonData> weeks = HallRequest.GetList(data, "weekAwards");
            if (weeks.Count > 0)
            {
                TaskWeekAwardList.Clear();
                foreach (JsonData w in weeks)
                {
                    WeekTaskAwardData week = new WeekTaskAwardData();
                    week.ID = HallRequest.GetInt(w, "ID");
                    week.needScore = HallRequest.GetInt(w, "needScore");
                    week.getState = HallRequest.GetBool(w, "got");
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
            _RefreshCanGet();
            if (m_listChanged != null)
                m_listChanged();
        }

        public void OnTaskState(JsonData data)
        {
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
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            int id = HallRequest.GetInt(data, "ID");
            EverydayTaskItemInfo info = GetItemInfoByID(id);
            if (info != null)
                info.isGotAward = true;
            _RefreshCanGet();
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
            GainTaskWeekAwardList.Clear();
            if (week != null)
            {
                week.getState = true;
                GainTaskWeekAwardList.AddRange(week.AwardItem);
            }
            if (m_gainWeekAward != null)
                m_gainWeekAward(id);
        }

        public void OnGetSelectAward(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            if (m_gainAward != null)
                m_gainAward();
        }

        private void _RefreshCanGet()
        {
            onCanGetEverydayTaskAwardNotifier.Value = dayTaskInfo.everydayTaskItemList.Exists(i => i.isCanGet);
        }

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
