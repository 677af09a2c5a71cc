/*
 * Runs the offline AI battle room screen. The return button hands control back to
 * OffLineMenuPanel. The 1V1 button loads a two-team local setup into CombatDataRemoteManager and
 * switches to the OfflinePVEMenu state, while the 3V3, 5V5 and EST 5V5 buttons pass a fixed mode
 * number to startGame. startGame runs the launchBattle coroutine, which shows the loading panel,
 * calls ZapyaAndroid's simPay and connectHost, and steps the modeStage field through its values so
 * that a second launch is refused while one is in progress. Listeners registered in Initialize
 * hide the loading panel on a game socket timeout or disconnect, and OnDestroy removes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Others;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    public class OffLinePVERoomPanel : NGUIBasePanel
    {
        private const CombatPlayerNumberMode DEFAULT_ROOM_MODE = CombatPlayerNumberMode.CPN_3V3;
        
        protected override void Awake()
        {
            //删除XData脚本组件
            XDataOffLinePVERoomPanel xdataOffLinePVERoomOwner = GetComponent<XDataOffLinePVERoomPanel>();
            // Only the enabled flag is taken from the XData component before it is destroyed,
            // because InitButtonEvent finds the buttons by path.
            if (xdataOffLinePVERoomOwner != null)
            {
                enabled = xdataOffLinePVERoomOwner.enabled;   
                Destroy(xdataOffLinePVERoomOwner);
            }

            base.Awake();
        }

        public override bool Hide()
        {
            // Resetting modeStage here lets startGame accept a new launch the next time the panel
            // is used.
            modeStage = 0;
            return base.Hide();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            InitButtonEvent();

            _InitEvent();
        }

        private void _InitEvent()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Logic_ConnectProtoSuccess_TimeOut, OnConnectTimeOut);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifySocketDisconnect, OnDisconnect);
        }

        protected override void OnDestroy()
        {
            _RemoveEvent();
            base.OnDestroy();
        }

        private void _RemoveEvent()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Logic_ConnectProtoSuccess_TimeOut, OnConnectTimeOut);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifySocketDisconnect, OnDisconnect);
        }

        public override void Show()
        {
            base.Show();

            modeStage = 0;
        }

        /// <summary>
        /// 初始化按钮事件
        /// </summary>
        private void InitButtonEvent()
        {
            // The buttons are located by hierarchy path under _cachedTransform. If any of these
            // children is renamed or moved, Find returns null and the .gameObject access throws.
            UIEventListener.Get(_cachedTransform.Find("Animation/Center/TopRight/Button_Return").gameObject).onClick = OnClickReturn;
            
            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_1V1").gameObject).onClick = OnClickMode_1v1;
            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_3V3").gameObject).onClick = OnClickMode_3v3;
            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_5V5").gameObject).onClick = OnClickMode_5v5;
            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_EST_5V5").gameObject).onClick = OnClickMode_EST_5V5;
        }

        /// <summary>
        /// 返回按钮事件
        /// </summary>
        /// <param name="go"></param>
        private void OnClickReturn(GameObject go)
        {
            Hide();
            if ((bool)PlayerUIManager.UIManager.Instance.GetPanelWithType<selneRo.Project.UIScript.OffLineMenuPanel>())
            {
                PlayerUIManager.UIManager.Instance.GetPanelWithType<OffLineMenuPanel>().ShowEffect();
            }
        }

        /// <summary>
        /// Tracks launch progress. startGame refuses to start while this is above 0, and
        /// launchBattle and ThreadZapy move it to 1, then 2, then 3, and back to 0 after a
        /// one-second pause.
        /// </summary>
        int modeStage = 0;// 0: normal 1: running 2: end 3: launch ok
        /// <summary>
        /// The mode number chosen by the last button press, handed on to simPay.
        /// </summary>
        int mode;

        /// <summary>
        /// Runs simPay in the calling frame rather than on a separate thread, setting modeStage to
        /// 1 before the call and to 2 after it returns.
        /// </summary>
        private void ThreadZapy()
        {
            modeStage = 1;
            string data_dir = "";
            ZapyaAndroid.Instance.simPay(mode, data_dir);
            modeStage = 2;
        }

        /// <summary>
        /// Shows the loading panel, waits 0.1 s, runs simPay, waits while modeStage is 1, waits
        /// another 0.1 s and connects to the host. It then hides the loading panel unless the
        /// mask-4 flag in mStartState is set, and holds stage 3 for one second before returning to
        /// 0.
        /// </summary>
        IEnumerator launchBattle(int mode)
        {  
            modeStage = 1;

            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
            yield return new WaitForSeconds(0.1f);

            ThreadZapy();
            while (modeStage == 1) { yield return null; }
            yield return new WaitForSeconds(0.1f);
            ZapyaAndroid.Instance.connectHost();
            // When this flag is set the loading panel stays up; the timeout and disconnect
            // listeners are the other paths that hide it.
            if ((ZapyaAndroid.Instance.mStartState & 4) == 0)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            }
            modeStage = 3;
            yield return new WaitForSeconds(1.0f);
            modeStage = 0;
        }
        // 1V1
        private void OnClickMode_1v1(GameObject go)
        {

            int roomId = 1;
            int mapId = 1;
            List<CombatTeamInfo> allTeamInfo = new List<CombatTeamInfo>();

            int teamCnt =2;
            int charCnt = 1;

            // Builds two teams of one character each. For example, i = 0 gives team 1 holding the
            // local player's charId and charName, and i = 1 gives team 2 holding a character with
            // id 2 named Robot.
            for (int i = 0; i < teamCnt; i++)
            {
                CombatTeamInfo teamInfo = new CombatTeamInfo();
                allTeamInfo.Add(teamInfo);
                teamInfo.teamid = i + 1;

                for (int j = 0; j < charCnt; j++)
                {
                    CombatCharInfo charInfo = new CombatCharInfo();
                    
                    int charId = i+1;
                    if (i == 0)
                    {
                        charId = TSingleton<UserData>.GetInstance().charId;
                    }
                    charInfo.ServerID = 1;
                    charInfo.CharIcon = 1;
                    string charName;
                    if (i == 0)
                    {
                        charName = TSingleton<UserData>.GetInstance().charName;
                    }
                    else
                    {
                        charName = "Robot";
                    }
                    
                    charInfo.setCharInfo(charId, charName);

                    charInfo.CharRank = 1;
                  
                    // After the character joins its team, the local player's loading progress is
                    // set to 0 and the robot's to 100.
                    teamInfo.setCharInfo(charInfo);


                    //Charactor loading Progress init, default to 0
                    if(i==0)
                        TSingleton<LevelInfoManager>.GetInstance().UpdatePlayerLoadingProgress(charId,0);
                    else
                        TSingleton<LevelInfoManager>.GetInstance().UpdatePlayerLoadingProgress(charId,100);
                }
            }


            // Set up params to build battle server
            TSingleton<CombatDataRemoteManager>.GetInstance().UpdatePveInitMsg(roomId, mapId);
            TSingleton<CombatDataRemoteManager>.GetInstance().UpdatePveTeamMsg(allTeamInfo);
            TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.CMM_PVE;
            TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel = CombatModel.CM_MULIT_BATTLE;
            TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CPN_1V1;

            //Launch OfflineMenuPage
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.OfflinePVEMenu);  
            allTeamInfo = null;
            
        }

        /// <summary>
        /// 启动战斗进入AI战
        /// </summary>
        /// <param name="servermode"></param>
        void startGame(int servermode)
        {
            // Any non-zero stage blocks a new start, including the one-second stage 3 hold after a
            // launch, and the press is only logged.
            if (modeStage > 0)
            {
                UnityEngine.Debug.Log("Warning: launchBattle is running, modeStage=" + modeStage);
                return;
            }
            mode = servermode;
            StartCoroutine(launchBattle(mode));
        }


        /// <summary>
        /// The three mode buttons differ only in the number they pass, which reaches simPay
        /// unchanged through the mode field.
        /// </summary>
        private void OnClickMode_3v3(GameObject go)
        {
            startGame(60);
        }

        private void OnClickMode_5v5(GameObject go)
        {
            startGame(80);
        }


        private void OnClickMode_EST_5V5(GameObject go)
        {
            startGame(92);
        }

        // connect host's time out, need to hide  loadingbar effect
        void OnConnectTimeOut(object param)
        {
            // The loading panel is hidden only for a Game socket event, and only when a
            // LoadingPanel is already found by type.
            if ((SocketManagerType)param == SocketManagerType.Game && PlayerUIManager.UIManager.Instance.GetPanelWithType<LoadingPanel>())
                PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
        }


        // disconnected from host, need to hide  loadingbar effect
        void OnDisconnect(object param)
        {
            // Applies the same check as OnConnectTimeOut, this time for a socket disconnect.
            if ((SocketManagerType)param == SocketManagerType.Game && PlayerUIManager.UIManager.Instance.GetPanelWithType<LoadingPanel>())
                PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
        }
    }
}
