/*
 * Lets the player pick a match mode for a group invitation to a friend. Show(friendData) binds the
 * mode buttons once, finding each by child name under this panel, and stores the friend. Each mode
 * handler writes one map mode, team mode and player-number mode into a GroupModeInfo,
 * GroupInviteDataMgr and CombatDataRemoteManager. It then raises UEVT_GROUP_MODE_CHOOSEIVITE_MODE
 * with that info, hides the panel, marks this side as owner and switches to StateInvite. Without a
 * friend passed to Show, those handlers do nothing.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Combat;

namespace selneRo.Project.UIScript
{
    public class GroupModePanel : NGUIBasePanel
    {
        #region var

        /// <summary>
        /// The friend whose CharID goes into every GroupModeInfo. It stays null until Show passes
        /// one, and while it is null every handler that builds a GroupModeInfo returns without
        /// effect.
        /// </summary>
        private Assets.Scripts.DataManager.Friend.FriendData mFriendData;

        /// <summary>
        /// Set at the end of _Init, so the buttons are bound on the first Show only.
        /// </summary>
        private bool _bInit = false;

        /// <summary>
        /// The Button_Rank object found in _InitComponent. It is the only button kept in a field;
        /// the other lookups go into locals.
        /// </summary>
        GameObject mBtnTianTi;

        #endregion
        
        #region unity function
        
        public GroupModePanel()
        {
        }
        
        protected override void Awake()
        {
            base.Awake();
        }

        #endregion

        #region inherit function

        /// <summary>
        /// Calls the base Show and binds buttons on first use, then replaces mFriendData, so each
        /// opening targets the friend passed this time. Passing null leaves the panel open with all
        /// mode buttons inert. _InitWhenShow runs after the friend is stored.
        /// </summary>
        public void Show(Assets.Scripts.DataManager.Friend.FriendData friendData)
        {
            base.Show();

            if (!_bInit)
            {
                _Init();
            }
            mFriendData = friendData;
            _InitWhenShow();
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        #endregion

        #region clickEvent

        /// <summary>
        /// 2V2 button: map ComBat2V2Map3, player number 2V2, human team. The same map value is
        /// written three times (info, CurSelGroupMode, CombatDataRemoteManager), so a change must
        /// touch all three to keep them equal. The managers are filled before the event is raised
        /// and before the state changes. Hide comes before isOwner and ChangeState.
        /// </summary>
        private void _OnClick2V2(GameObject go)
        {
            if (mFriendData != null)
            {
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.ComBat2V2Map3;
                info.TeamMode = CombatTeamMode.HumanTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode = CombatMapMode.ComBat2V2Map3;

                // PlayerNumberMode is not part of GroupModeInfo; only CombatDataRemoteManager
                // receives it.
                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber2V2;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.ComBat2V2Map3;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.HumanTeam;

                // The event carries the info object, that is, the friend's CharID with the chosen
                // map and team modes.
                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                // Owner is set on this side for every mode chosen from this panel.
                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;

                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }

        /// <summary>
        /// 3V3 button: ComBat3V3Map4 with a 3V3 player number and human team. OnClickRobotTeam uses
        /// the same map and player number and differs only by RobotTeam. The log line here runs
        /// only when a friend is set.
        /// </summary>
        private void _OnClick3V3(GameObject go)
        {
            if (mFriendData != null)
            {
                Debug.Log("_OnClick3V3");
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.ComBat3V3Map4;
                info.TeamMode = CombatTeamMode.HumanTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode = CombatMapMode.ComBat3V3Map4;

                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber3V3;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.ComBat3V3Map4;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.HumanTeam;

                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;
                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }

        /// <summary>
        /// Button_Rank handler: ComBat3V3Map5, 3V3, human team. It differs from _OnClick3V3 only by
        /// the map value.
        /// </summary>
        private void _OnClickTianTi(GameObject go)
        {
            if (mFriendData != null)
            {
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.ComBat3V3Map5;
                info.TeamMode = CombatTeamMode.HumanTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode =CombatMapMode.ComBat3V3Map5;

                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber3V3;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.ComBat3V3Map5;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.HumanTeam;

                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;
                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }

        /// <summary>
        /// Solo button: writes Combat2V2Map1 as the map but CombatPlayerNumber1V1 as the
        /// player-number mode. The player count is therefore not taken from the map; each handler
        /// sets both values by hand. The log line runs before the friend check, so it prints even
        /// when the click does nothing else.
        /// </summary>
        private void _OnClickSolo(GameObject go)
        {
            Debug.Log("click solo");
            if (mFriendData != null)
            {               
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.Combat2V2Map1;
                info.TeamMode = CombatTeamMode.HumanTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode =CombatMapMode.Combat2V2Map1;

                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber1V1;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.Combat2V2Map1;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.HumanTeam;

                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;
                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }

        #endregion

        #region init

        void _InitWhenShow()
        {
             
        }

        /// <summary>
        /// Only binds buttons. Friend-dependent work belongs to Show, which calls _InitWhenShow
        /// after each assignment of mFriendData.
        /// </summary>
        private void _Init()
        {
            _InitComponent();

            _bInit = true;
        }

        /// <summary>
        /// Binds each button by its child name directly under this panel. Each onClick is assigned,
        /// not added, which replaces any handler set earlier on that object. The later blocks test
        /// the lookup result before binding, so a missing child there just leaves that mode
        /// unbound.
        /// </summary>
        private void _InitComponent()
        {
            Transform tabTransForm = transform;

            GameObject go2v2 = tabTransForm.Find("Button_2V2").gameObject;
            if (null != go2v2)
            {
                UIEventListener.Get(go2v2).onClick = _OnClick2V2;
            }

            GameObject go3v3 = tabTransForm.Find("Button_3V3").gameObject;
            if (null != go3v3)
            {
                UIEventListener.Get(go3v3).onClick = _OnClick3V3;
            }

            {
                GameObject go2 = tabTransForm.Find("Button_solo").gameObject;
                if (null != go2)
                {
                    UIEventListener.Get(go2).onClick = _OnClickSolo;
                }
            }

            mBtnTianTi = tabTransForm.Find("Button_Rank").gameObject;
            if (null != mBtnTianTi)
            {
                UIEventListener.Get(mBtnTianTi).onClick = _OnClickTianTi;
            }

            {
                Transform trans = tabTransForm.Find("Button_God");
                if (null != trans)
                    UIEventListener.Get(trans.gameObject).onClick = OnClickGod;
            }

            {
                var trans = tabTransForm.Find("Button_3V3AI");
                // Unity's implicit bool on the Transform is false when Find returns nothing, so
                // the binding is skipped without error.
                if (trans)
                    UIEventListener.Get(trans.gameObject).onClick = OnClickRobotTeam;
            }

            {
                var trans = tabTransForm.Find("Button_5V5AI");
                if (trans)
                    UIEventListener.Get(trans.gameObject).onClick = OnClick5v5RobotTeam;
            }

            {
                // GetObj is used here instead of Find. Its result goes straight to
                // UIEventListener.Get, so it is the button object itself rather than a Transform.
                var trans = GetObj("Button_5V5");
                if (trans)
                    UIEventListener.Get(trans).onClick = OnClick5v5;
            }

            {
                var trans = tabTransForm.Find("Button_Rank_5v5");
                if (trans)
                    UIEventListener.Get(trans.gameObject).onClick = OnClick5v5TianTiTeam;
            }

            {
                var trans = tabTransForm.Find("Button_Yisite");
                if (trans)
                    UIEventListener.Get(trans.gameObject).onClick = OnClick5v5RelaxTeam;
            }
        }

        /// <summary>
        /// Has no friend check and changes no state. It fetches UI string 4155 and shows it in a
        /// MessageOKPanel with the Long tip type, leaving this panel open.
        /// </summary>
        void OnClickGod(GameObject go)
        {
            string str = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4155);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(str, MessageTipType.Long);
        }

        /// <summary>
        /// Button_3V3AI: same map and 3V3 player number as _OnClick3V3, but RobotTeam in both the
        /// info and CombatDataRemoteManager. Both TeamMode writes must match.
        /// </summary>
        private void OnClickRobotTeam(GameObject go)
        {
            if (mFriendData != null)
            {
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.ComBat3V3Map4;
                info.TeamMode = CombatTeamMode.RobotTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode = CombatMapMode.ComBat3V3Map4;

                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber3V3;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.ComBat3V3Map4;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.RobotTeam;

                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;
                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }

        /// <summary>
        /// Button_5V5: Combat5V5Map7, 5V5 player number, human team.
        /// </summary>
        void OnClick5v5(GameObject go)
        {
            if (mFriendData != null)
            {
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.Combat5V5Map7;
                info.TeamMode = CombatTeamMode.HumanTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode = CombatMapMode.Combat5V5Map7;

                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber5V5;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.Combat5V5Map7;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.HumanTeam;

                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;
                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }

        /// <summary>
        /// Button_5V5AI: Combat5V5Map7 as in OnClick5v5, with RobotTeam instead of HumanTeam in
        /// both places.
        /// </summary>
        void OnClick5v5RobotTeam(GameObject go)
        {
            if (mFriendData != null)
            {
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.Combat5V5Map7;
                info.TeamMode = CombatTeamMode.RobotTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode = CombatMapMode.Combat5V5Map7;

                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber5V5;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.Combat5V5Map7;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.RobotTeam;

                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;
                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }

        /// <summary>
        /// Button_Rank_5v5: Combat5V5Map8, 5V5, human team. It is the 5V5 counterpart of
        /// _OnClickTianTi.
        /// </summary>
        void OnClick5v5TianTiTeam(GameObject go)
        {
            if (mFriendData != null)
            {
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.Combat5V5Map8;
                info.TeamMode = CombatTeamMode.HumanTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode = CombatMapMode.Combat5V5Map8;

                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber5V5;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.Combat5V5Map8;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.HumanTeam;

                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;
                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }

        /// <summary>
        /// Button_Yisite: Combat5V5Map10, 5V5, human team. Apart from the map value it repeats
        /// OnClick5v5 step for step.
        /// </summary>
        void OnClick5v5RelaxTeam(GameObject go)
        {
            if (mFriendData != null)
            {
                var info = new Assets.Scripts.DataManager.Friend.GroupModeInfo();
                info.CharID = mFriendData.CharID;
                info.MapMode = CombatMapMode.Combat5V5Map10;
                info.TeamMode = CombatTeamMode.HumanTeam;

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().CurSelGroupMode = CombatMapMode.Combat5V5Map10;

                CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumber5V5;
                CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.Combat5V5Map10;
                CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.HumanTeam;

                cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UEVT_GROUP_MODE_CHOOSEIVITE_MODE, info);

                Hide();

                Assets.Scripts.DataManager.Friend.GroupInviteDataMgr.GetInstance().isOwner = true;
                GameStateManager.GetInstance().ChangeState(Assets.Scripts.GameStates.GameState.StateInvite);
            }
        }
        #endregion
    }
}
