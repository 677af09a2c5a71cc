/*
 * Keeps the list of recruit tasks as the server reports it and sends the list and award requests.
 * The singleton subscribes the nested manager's handlers to three hall messages. A full list
 * answer rebuilds every task, while a state or award answer patches a single task by ID. After
 * each change the "can claim" notifier is recomputed before the listeners are called, so they
 * always see the updated flag.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.DataManager.Others;

namespace selneRo.GameLogic.Others.RecruitTaskSystem
{
    /// <summary>Tasks done with recruited friends: progress and award claims as the server reports them.</summary>
    public class RecruitTaskSystem : TSingleton<RecruitTaskSystem>, IDisposable
    {
        public const int MSG_TASK_LIST = 8001;
        public const int MSG_TASK_STATE = 8002;
        public const int MSG_GET_AWARD = 8003;

        /// <summary>The recruit tasks.</summary>
        public class RecruitTaskMgr
        {
            /// <summary>The current task list.</summary>
            public class TaskInfo
            {
                /// <summary>
                /// The list is rebuilt in place, so any reference held to it stays valid across
                /// refreshes.
                /// </summary>
                public List<RecruitTaskItemInfo> TaskItemList = new List<RecruitTaskItemInfo>();
            }

            public TaskInfo dayTaskInfo = new TaskInfo();
            public TSimpleNotifier<bool> CanGetAwardTask = new TSimpleNotifier<bool>();

            /// <summary>
            /// These are plain delegates combined with += and -=. A listener that is never removed
            /// stays attached.
            /// </summary>
            private UnityAction m_listChanged;
            private UnityAction<int> m_infoChanged;

            public void AddTaskListChangedListener(UnityAction l) { m_listChanged += l; }
            public void RemoveTaskListChangedListener(UnityAction l) { m_listChanged -= l; }
            public void AddTaskInfoChangedListener(UnityAction<int> l) { m_infoChanged += l; }
            public void RemoveTaskInfoChangedListener(UnityAction<int> l) { m_infoChanged -= l; }

            /// <summary>
            /// The answer arrives as MSG_TASK_LIST and is handled by OnTaskList.
            /// </summary>
            public void RequestUpdateTaskState()
            {
                HallRequest.Send(MSG_TASK_LIST, HallRequest.NewBody());
            }

            /// <summary>
            /// The answer arrives as MSG_GET_AWARD and is handled by OnTaskState, which marks the
            /// task by the ID the server returns.
            /// </summary>
            public void RequestGetAward(int id)
            {
                JsonData body = HallRequest.NewBody();
                body["ID"] = id;
                HallRequest.Send(MSG_GET_AWARD, body);
            }

            public void OnTaskList(JsonData data)
            {
                // The list is cleared before reading, so an answer without a "tasks" array leaves
                // no tasks and the flag becomes false.
                dayTaskInfo.TaskItemList.Clear();
                foreach (JsonData t in HallRequest.GetList(data, "tasks"))
                {
                    RecruitTaskItemInfo info = new RecruitTaskItemInfo();
                    info.ID = HallRequest.GetInt(t, "ID");
                    info.finishNum = HallRequest.GetInt(t, "finishNum");
                    info.isGotAward = HallRequest.GetBool(t, "gotAward");
                    // The task definition is built entirely from the message, with the same ID as
                    // the progress entry.
                    info.data = new RecruitTaskData();
                    info.data.ID = info.ID;
                    info.data.taskType = HallRequest.GetInt(t, "taskType");
                    info.data.description = HallRequest.GetString(t, "description");
                    info.data.conditionItemID = HallRequest.GetInt(t, "conditionItemID");
                    info.data.conditionCount = HallRequest.GetInt(t, "conditionCount");
                    info.data.buttonJumpType = (ButtonJumpType)HallRequest.GetInt(t, "buttonJumpType");
                    foreach (JsonData a in HallRequest.GetList(t, "awards"))
                    {
                        OperatorActivityAward award = new OperatorActivityAward();
                        award.itemID = HallRequest.GetInt(a, "itemID");
                        award.itemCount = HallRequest.GetInt(a, "itemCount");
                        award.endTime = HallRequest.GetInt(a, "endTime");
                        info.data.awardList.Add(award);
                    }
                    dayTaskInfo.TaskItemList.Add(info);
                }
                // The flag is updated before the list event fires, so listeners read a current
                // value.
                _RefreshCanGet();
                if (m_listChanged != null)
                    m_listChanged();
            }

            /// <summary>A task's progress, or its award given (result 0 of a claim).</summary>
            public void OnTaskState(JsonData data)
            {
                if (HallRequest.GetInt(data, "result") != 0)
                    return;
                int id = HallRequest.GetInt(data, "ID");
                // An ID not in the current list is ignored and no event fires.
                RecruitTaskItemInfo info = dayTaskInfo.TaskItemList.Find(i => i.ID == id);
                if (info == null)
                    return;
                // Fields the answer leaves out keep their current values, passed as the defaults.
                info.finishNum = HallRequest.GetInt(data, "finishNum", info.finishNum);
                info.isGotAward = HallRequest.GetBool(data, "gotAward", info.isGotAward);
                _RefreshCanGet();
                if (m_infoChanged != null)
                    m_infoChanged(id);
            }

            private void _RefreshCanGet()
            {
                // The flag is true if at least one task reports isCanGet, and false for an empty
                // list.
                CanGetAwardTask.Value = dayTaskInfo.TaskItemList.Exists(i => i.isCanGet);
            }
        }

        /// <summary>
        /// Created with the singleton, so the handlers below can be bound in the constructor.
        /// </summary>
        public RecruitTaskMgr recruitTaskMgr = new RecruitTaskMgr();

        public RecruitTaskSystem()
        {
            HallRequest.Listen(MSG_TASK_LIST, recruitTaskMgr.OnTaskList);
            // Progress pushes and award answers share one handler, since both carry an ID with
            // progress and award state.
            HallRequest.Listen(MSG_TASK_STATE, recruitTaskMgr.OnTaskState);
            HallRequest.Listen(MSG_GET_AWARD, recruitTaskMgr.OnTaskState);
        }

        /// <summary>
        /// This only unsubscribes. The task list and the manager's listeners are kept.
        /// </summary>
        public void Dispose()
        {
            HallRequest.Unlisten(MSG_TASK_LIST, recruitTaskMgr.OnTaskList);
            HallRequest.Unlisten(MSG_TASK_STATE, recruitTaskMgr.OnTaskState);
            HallRequest.Unlisten(MSG_GET_AWARD, recruitTaskMgr.OnTaskState);
        }
    }
}
