/*
 * Runs the matchmaking wait panel: it shows an estimated wait and a per-second elapsed counter
 * while the player is queued, and reacts to UI logic events by tearing the match down or moving
 * the game into combat. Awake finds the child widgets, wires the cancel button and registers every
 * listener, hides the panel, then resumes any join or pre-battle entry left pending on the
 * singletons. Show is reached through the eRequestCombatResult event and restarts a coroutine that
 * ticks CurrentWaitTime, whose setter redraws the time label. Cancel, group-exit,
 * monitor-disconnect and player-status events lead back to the Hall, while the InCombatSever
 * notifier moves the game to Combat. Listeners are added in Initialize and removed only in
 * OnDestroy, so a hidden panel still receives events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.RemoteScript;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.GameLogic.GameHallLogic.PreBattle;

namespace selneRo.Project.UIScript
{
    public class MatchWaitButton : MonoBehaviour
    {
        /// <summary>
        /// Seconds counted since the counter coroutine last restarted; it is written only through
        /// CurrentWaitTime so the label stays in step.
        /// </summary>
        private int _currentWaitTime = 0;

        private UILabel _lbPreWaitTime = null;

        private UILabel _lbTime;
        private UILabel _lbTitle = null; 

        private UILabel mInfoLabel;

        /// <summary>
        /// The "Bg" child, shown or hidden by MatchPanelState whenever ISMatchPanelState changes.
        /// </summary>
        private GameObject objBg = null;

        private GameObject _btnCancel = null;

        private UISprite backLine = null;

        /// <summary>
        /// Static notifier shared by every instance and any other code that sets it; it starts as
        /// true and Show forces it back to true.
        /// </summary>
        public static TSimpleNotifier<bool> ISMatchPanelState = new TSimpleNotifier<bool>(true);
        /// <summary>
        /// Sets the shared state before activating, keeps the screen awake while waiting, then
        /// refreshes the estimate and restarts the elapsed counter from zero.
        /// </summary>
        public void Show()
        {
            ISMatchPanelState.Value = true;
            this.gameObject.SetActive(true);

            _isShowing = true;

            //屏幕常亮
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            ShowPreWaitTime();
            ShowCurrentWaitTime();
             
          
        }
        /// <summary>
        /// Clearing InCombatSever notifies NotifyInCombatSever with false, which does nothing;
        /// StopAllCoroutines halts both the counter and any pending DelayChanageSate.
        /// </summary>
        public void Hide()
        {
            TSingleton<LevelInfoManager>.GetInstance().InCombatSever.Value = false;
            _isShowing = false;
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The only place listeners are removed, so they stay subscribed for the object's whole
        /// lifetime.
        /// </summary>
        protected void OnDestroy()
        {
            _RemoveListener();
        }

        /// <summary>
        /// The setter redraws _lbTime only when the value changes, so _InitComponent must have run
        /// before the first write.
        /// </summary>
        public int CurrentWaitTime
        {
            get {return _currentWaitTime;}
            private set
            {
                if (_currentWaitTime != value)
                {
                    _currentWaitTime = value;
                    _lbTime.text = _IntParseTime(_currentWaitTime);
                }
            }
        }

        /// <summary>
        /// Initialize must come before the pending-join block: raising eRequestCombatResult there
        /// reaches this instance's OnNotifyRequestCombatResult and shows the panel again right
        /// after Hide.
        /// </summary>
        private void Awake()
        {
            Initialize();
            Hide();

            // The WaitJoin flag is cleared after use, so this resume path runs once per pending
            // join.
            if (TSingleton<MatchWaitMgr>.GetInstance().WaitJoin)
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.eRequestCombatResult, null);
                TSingleton<UserData>.GetInstance().IsMatchingGame = true;

                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Hall);
                TSingleton<MatchWaitMgr>.GetInstance().WaitJoin = false;
            }

            // The flag is cleared before Enter, so the pre-battle entry is consumed once.
            if (TSingleton<PreBattlePrepareSystem>.GetInstance().WaitEnter)
            {
                TSingleton<PreBattlePrepareSystem>.GetInstance().WaitEnter = false;
                TSingleton<PreBattlePrepareSystem>.GetInstance().Enter();
            }
        }

        /// <summary>
        /// Escape acts like the cancel button only when the platform manager allows the back key
        /// for this instance id; null is passed because _OnClickCancel ignores its argument.
        /// </summary>
        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                _OnClickCancel(null);
            }
        }

        #region

        /// <summary>
        /// Components must be found first because _InitButtonEvent uses _btnCancel.
        /// </summary>
        protected void Initialize()
        {
            _InitComponent();
            _InitButtonEvent();
            _InitListenter();
        }

        /// <summary>
        /// Paths are relative to this transform; if a child is missing, Find returns null and the
        /// chained call throws.
        /// </summary>
        private void _InitComponent()
        {
            Transform transParent = this.transform;
            _lbPreWaitTime = transform.Find("Bg/Label2").GetComponent<UILabel>();
            _lbTime = transform.Find("Line/Time").GetComponent<UILabel>();
            _btnCancel = transParent.Find("Bg/Cancel_Button").gameObject;
            objBg = transform.Find("Bg").gameObject;
        }

        private void _InitButtonEvent()
        {
            UIEventListener.Get(_btnCancel).onClick = _OnClickCancel;
        }

        private void _InitListenter()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.eNotifyCancelMatch, _OnNotifyCancelCombatMatch);
            //队伍退出通知
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.eNotifyGroupExitMatch, _OnNotifyGroupExitMatch);
            //monitor server 断链处理
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.eNotifySocketDisconnect, _OnNotifySocketDisconnect);
            // Both disconnect events share one handler, which tells them apart by the socket type
            // passed as the parameter.
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.eNotifyScoketDisconnect_ConnectingCombat, _OnNotifySocketDisconnect);
            //玩家状态改变
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ePlayerStatus_Update, _OnNotifyPlayerStatus);
            //进入战场
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.eRequestCombatResult, OnNotifyRequestCombatResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.eNotifyConfirmSelectHero_Result, _OnNotifyConfirmSelectHeroResult);
            ISMatchPanelState.AddListener(MatchPanelState);

            TSingleton<LevelInfoManager>.GetInstance().InCombatSever.AddListener(NotifyInCombatSever);
            
        }

        private void _RemoveListener()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.eNotifyCancelMatch, _OnNotifyCancelCombatMatch);
            //队伍退出通知
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.eNotifyGroupExitMatch, _OnNotifyGroupExitMatch);
            //monitor server 断链处理
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.eNotifySocketDisconnect, _OnNotifySocketDisconnect);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.eNotifyScoketDisconnect_ConnectingCombat, _OnNotifySocketDisconnect);
            //玩家状态改变
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.ePlayerStatus_Update, _OnNotifyPlayerStatus);
            //进入战场
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.eRequestCombatResult, OnNotifyRequestCombatResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.eNotifyConfirmSelectHero_Result, _OnNotifyConfirmSelectHeroResult);
            ISMatchPanelState.RemoveListener(MatchPanelState);

            TSingleton<LevelInfoManager>.GetInstance().InCombatSever.RemoveListener(NotifyInCombatSever);
        }

        #endregion

        #region 事件处理
        /// <summary>
        /// 选择完英雄
        /// </summary>
        /// <param name="param"></param>
        private void _OnNotifyConfirmSelectHeroResult(System.Object param)
        {
            Hide();
        }


        /// <summary>
        /// 通知进入战斗服务器
        /// </summary>
        private void NotifyInCombatSever(bool cur, bool last)
        {
            // During playback the combat server flag is ignored, and so is any change to false.
            if (TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Playback))
            {
                return;
            }

            if (cur)
            {
                // In these two PVP modes the panel hides and the game goes Hall then Combat at
                // once, whether or not the panel is showing.
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.eCombatMode_PVP_CONTEND ||
                    TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.eCombatMode_PVP_AREANA)
                {          
                    Hide();
                    TSingleton<UserData>.GetInstance().IsMatchingGame = false;
                    if (TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.Combat ||
                        TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.Hall)
                    {
                        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Hall);
                        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Combat);
                    }
                }
                else
                {
                    // For other modes the switch happens only if the panel is visible, and after a
                    // short delay.
                    if (_isShowing)
                    {
                        StartCoroutine(DelayChanageSate());
                    }
                }
               
            }
        }

        /// <summary>
        /// Waits 0.4 s, then hides, clears the matching flag and steps through Hall into Combat.
        /// </summary>
        IEnumerator DelayChanageSate()
        {
            yield return new WaitForSeconds(0.4f);
            Hide();
            TSingleton<UserData>.GetInstance().IsMatchingGame = false;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Hall);
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Combat);
        }

        /// <summary>
        /// 回调匹配状态
        /// </summary>
        private void MatchPanelState(bool cur,bool last)
        {
            // objBg is null until _InitComponent runs, so the check skips notifications that
            // arrive before that.
            if (objBg)
            {
                objBg.SetActive(cur);
            }
        }

        /// <summary>
        /// 收到回调
        /// </summary>
        /// <param name="param"></param>
        private void OnNotifyRequestCombatResult(object param)
        {
            Show();
        }

        /// <summary>
        /// 玩家状态改变
        /// </summary>
        /// <param name="param"></param>
        private void _OnNotifyPlayerStatus(System.Object param)
        {
            // The status is a bit field; the player counts as no longer matching when none of the
            // bits 2, 4, 8, 16 or 32 is set. For example status 1 gives 1 & 0x3E = 0 and resets to
            // the Hall, while status 8 gives 8 and leaves the panel as it is.
            int eStatus = (int)param;
            //0000 0011 1110
            if ((eStatus & 0x003E) == 0)
            {
                TSingleton<UserData>.GetInstance().IsMatchingGame = false;
                TSingleton<LevelInfoManager>.GetInstance().InCombatSever.Value = false;
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Hall);
                
                Hide();
            }
        }

        /// <summary>
        /// The panel is not hidden here; hiding comes from the handlers for the resulting
        /// notifications. A started 2v2 group invite is cancelled instead of the match, and its
        /// flag is cleared.
        /// </summary>
        private void _OnClickCancel(GameObject go)
        {
            //取消匹配
            if (TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2)
            {
                TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.eFriendGroupInviteCancel, null);
            }
            else
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.eCancelCombatMatch, null);
            }
        }

        /// <summary>
        /// 队伍退出
        /// </summary>
        /// <param name="param"></param>
        private void _OnNotifyGroupExitMatch(System.Object param)
        {
            UnityEngine.Debug.Log("_OnNotifyGroupExitMatch");
            // Runs the full cancel path first, so the panel is already torn down before the
            // message appears.
            _OnNotifyCancelCombatMatch(null);

            int iExitCharID = (int)param;
            // Shows the message only when another member left; the parameter must be a boxed int
            // or the cast throws.
            if (iExitCharID != TSingleton<UserData>.GetInstance().charId)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(332), MessageTipType.Default);
            }
        }

        /// <summary>
        /// 匹配时断链
        /// </summary>
        /// <param name="param"></param>
        private void _OnNotifySocketDisconnect(System.Object param)
        {
            // A null parameter is ignored; both branches below also require the panel to be
            // showing.
            if (param == null)
            {
                return;
            }

            // Losing the monitor socket cancels the match; losing the combat socket only restarts
            // the elapsed counter from zero.
            if (IsShowing && (SocketManagerType)param == SocketManagerType.eMonitor)
            {
                _OnNotifyCancelCombatMatch(null);
            }
            if (IsShowing && (SocketManagerType)param == SocketManagerType.eCombat)
            {
                ShowCurrentWaitTime();
            }
        }

        /// <summary>
        /// 取消匹配
        /// </summary>
        /// <param name="param"></param>
        private void _OnNotifyCancelCombatMatch(System.Object param)
        {
            UnityEngine.Debug.Log("_OnNotifyCancelCombatMatch");
            // With char_status equal to 8 the whole teardown is skipped and the panel stays
            // visible.
            if (TSingleton<UserData>.GetInstance().char_status != 8)
            {
                TSingleton<RemoteManager>.GetInstance().DisposeCombatServer();
                TSingleton<UserData>.GetInstance().IsMatchingGame = false;
                TSingleton<LevelInfoManager>.GetInstance().InCombatSever.Value = false;
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Hall);
                // While the tutorial is unfinished, its current step is paused and refreshed so it
                // matches the return to the Hall.
                if(!TSingleton<selneRo.GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().TeachIsEnd)
                {
                    TSingleton<selneRo.GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStepPasue = true;
                    TSingleton<selneRo.GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.RefreshStepType, null);
                }
                Hide();
            }
        }

        #endregion

        #region

        /// <summary>
        /// 显示 预计等待时间
        /// </summary>
        private void ShowPreWaitTime()
        {
            // The text is string 334, the estimate, string 285 and a period, joined with no spaces
            // between them.
            _lbPreWaitTime.text = string.Format("{0}{1}{2}.", UIHelper.getString(334), TSingleton<MatchWaitMgr>.GetInstance().EstimatedWaitTime, UIHelper.getString(285));
        }

        private void ShowCurrentWaitTime()
        {
            // StopAllCoroutines also cancels a pending DelayChanageSate. The coroutine is started
            // by name, so that name must match the method below.
            StopAllCoroutines();
            StartCoroutine("_ShowCurrentWaitTime");
        }

        //开始时是 0
        IEnumerator _ShowCurrentWaitTime()
        {
            // On the first run the field is already 0, so the setter skips and the label keeps its
            // prior text until the first tick; on later restarts it shows 00:00.
            CurrentWaitTime = 0;
            // Ticks once a second, so the bound is effectively never reached.
            while (CurrentWaitTime < int.MaxValue)
            {
                yield return new WaitForSeconds(1.0f);
                CurrentWaitTime += 1;
            }
        }

        /// <summary>
        /// 将时间转换成分：秒形式
        /// </summary>
        /// <param name="iTime"></param>
        /// <returns></returns>
        private string _IntParseTime(int iTime)
        {
            // Minutes are not zero-padded but seconds are: 75 gives 1:15, 65 gives 1:05, 600 gives
            // 10:00, 45 gives 00:45 and 7 gives 00:07.
            string strTime = string.Empty;
            if (iTime >= 60)
            {
                int minute = iTime / 60;
                int sec = iTime % 60; ;

                if (sec < 10)
                {
                    strTime = String.Format("{0}:0{1}", minute, sec);
                }
                else
                {
                    strTime = String.Format("{0}:{1}", minute, sec);
                }
            }
            else
            {
                if (iTime < 10)
                {
                    strTime = String.Format("00:0{0}", iTime);
                }
                else
                {
                    strTime = String.Format("00:{0}", iTime);
                }
            
            }
            return strTime;
        }


        /// <summary>
        /// Set by Show and cleared by Hide; the delayed combat switch and the disconnect handler
        /// act only while it is true.
        /// </summary>
        private bool _isShowing = false;
        public bool IsShowing { get { return _isShowing; } }
        #endregion
    }
}
