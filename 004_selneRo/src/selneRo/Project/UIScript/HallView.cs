/*
 * Game state for the hall. Before entry, after a level load, it logs an error if the server and
 * local clocks differ by more than five minutes. It also stops a screen recording in progress,
 * resets the record state, ends the observer recording and, on mobile, leaves voice. Entering
 * shows the menu, invite, rank and hero-star panels and drives the newcomer teaching flow. Leaving
 * puts the menu in its exit state, hides the rank and hero-star panels and may request the
 * week-free heroes.
 */
using System;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.GameLogic.Others.WeekFree;

namespace selneRo.Project.UIScript
{
    public class HallView : GameBaseState
    {
        static private Voice.VoiceCallback _voice_callback = null;

        public HallView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.hall;
            }
        }
        public override void OnPreEnter(GameState lastState)
        {
            base.OnPreEnter(lastState);

            // After a level load, the server clock is compared with the local clock. 5*6*100000000
            // is 3,000,000,000 ticks of 100 ns each, which is 300 seconds, so a gap of more than
            // five minutes in either direction is logged.
            if (lastState == GameState.loadingLevel)
            {
                // 重连之后检查服务器时间偏差
                if (Math.Abs(ServerTime.CurServerTime.Ticks - System.DateTime.Now.Ticks) > 5*6*100000000L)
                {
                    // The message is text from UIHelper.getString followed by both times formatted
                    // as "yyyy HH:mm:ss". It is only logged, and the transition goes on.
                    Debug.LogError(string.Format("{0}{1},  {2}", UIHelper.getString(262), ServerTime.CurServerTime.ToString("yyyy HH:mm:ss"), System.DateTime.Now.ToString("yyyy HH:mm:ss")));
                }
            }

            switch (lastState)
            {
                case GameState.login:
                case GameState.createPlayer:
                case GameState.battle:
                    break;
            }

            // A recording is stopped only when a score has been reached and recording is both
            // enabled and running. The record state is reset to Idle in every case.
            if (LevelInfoManager.GetInstance().videoRecordState == VideoRecordState.HasGotScore
                    && SysServer.EnableRecord()
                    && SysServer.IsRecording())
            {
                SysServer.StopRecord();
            }
            LevelInfoManager.GetInstance().videoRecordState = VideoRecordState.Idle;

            // The observer recording is ended on every entry to the hall, whatever the previous
            // state.
            TSingleton<OBRecordSystem>.GetInstance().End();

            // Leaving voice is attempted only after the voice manager is initialized, and only on
            // iPhone or Android players. The callback just logs the error code and the parameters.
            if(Voice.VoiceMgr.HasInited)
            {
                bool _voice_enabled =
                    Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.Android;
                if (_voice_enabled)
                {
                    Debug.Log("HallView.OnPreEnter() yuyin enabled");
                    Voice.VoiceMgr.GetInstance().Leave(string.Empty, (int errcode, string parameters) =>
                    {
                        Debug.Log("Voice.Leave() callback" + errcode.ToString() + " params = " + parameters);
                    });
                }
            }
        }

        void OnLeaveRoom(string msg)
        {
            ThirdPtfMgr.Instance.getVoiceHelper().Logout();
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true).Show();
            PlayerUIManager.UIManager.Instance.GetPanel<InviteMessagePanel>(UIPrefabManager.UIDefine["InviteMessagePanel"], true).Show();
            // Menu enter and exit are both skipped on moves between hall and mail (see OnExit), so
            // a hall → mail → hall round trip calls neither OnExitState nor OnEnterState. Both
            // calls also require an existing MenuPanel.
            if (GameState.mail != lastState && null != PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnEnterState();
            }
            PlayerUIManager.UIManager.Instance.GetPanel<PlayerRankPanel>(UIPrefabManager.UIDefine["PlayerRankPrefab"], true).Show();
            PlayerUIManager.UIManager.Instance.GetPanel<HeroStarPanel>(UIPrefabManager.UIDefine["HeroStarPrefab"], true).Show();
            // The teaching flow runs only while NewComerSystem reports teaching as unfinished.
            if (!NewComerSystem.GetInstance().TeachIsEnd)
            {
                // After a 5v5 match, the teaching step is forced to 950 and marked finished. That
                // step is reported through EVENT_TEACH_GETSTEPSTART with zero cost time, and the
                // teach panel is hidden. The return skips showing the panel.
                if (UserData.GetInstance().IsPlay5v5Match)
                {
                    TeachParam _event = new TeachParam();
                    NewComerSystem.GetInstance().CurStep = 950;
                    NewComerSystem.GetInstance().CurBigStepIsFinsh = true;
                    _event.CostTime = 0;
                    _event.TeachStep = 950;
                    //发一个消息获取当前教学状态更新服务器
                    UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_TEACH_GETSTEPSTART, _event);
                    PlayerUIManager.UIManager.Instance.GetPanel<NewComerTeachPanel>(UIPrefabManager.UIDefine["NewComerTeachPanel"], true).Hide();
                    return;
                }
                else
                {
                    // At step 600, the current big step is marked finished before the teach panel
                    // is shown. At any other step the panel is shown with no change.
                    if (NewComerSystem.GetInstance().CurStep == 600)
                        NewComerSystem.GetInstance().CurBigStepIsFinsh = true;
                }
                PlayerUIManager.UIManager.Instance.GetPanel<NewComerTeachPanel>(UIPrefabManager.UIDefine["NewComerTeachPanel"], true).Show();
            }
        }

        //退出
        public override void OnExit(GameState nextState)
        {
            // Mirrors OnEnter: the menu exit is skipped when the next state is mail.
            if (GameState.mail != nextState && null != PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
            }
            // The rank and hero-star panels are hidden only if GetPanelWithType finds them.
            if (null != PlayerUIManager.UIManager.Instance.GetPanelWithType<PlayerRankPanel>())
            {
                PlayerUIManager.UIManager.Instance.GetPanel<PlayerRankPanel>(UIPrefabManager.UIDefine["PlayerRankPrefab"], true).Hide();
            }
            if (null != PlayerUIManager.UIManager.Instance.GetPanelWithType<HeroStarPanel>())
            {
                PlayerUIManager.UIManager.Instance.GetPanel<HeroStarPanel>(UIPrefabManager.UIDefine["HeroStarPrefab"], true).Hide();
            }

            // The week-free hero request is sent on leaving only when WeekFreeHeroManager flags an
            // update as needed.
            if (TSingleton<WeekFreeHeroManager>.GetInstance().NeedUpdateWeekFreeHero)
            {
                TSingleton<WeekFreeHeroManager>.GetInstance().RequestWeekFreeHero();
            }
        }
    }
}
