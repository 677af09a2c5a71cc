/*
 * Drives the game-mode selection panel. The first Show finds the button background textures, loads
 * the 3v3 background, binds the button clicks and registers a combat-result listener. Show does
 * nothing while a MatchWaitPanel is visible. Hide only starts the exit clip and sets bExit; Update
 * notices when that clip stops, and _AnimFinish then really hides the panel. Click handlers drop
 * input while exiting and within 0.3 s of the last accepted click. They then either write map,
 * team and player-number modes to CombatDataRemoteManager and raise REQUEST_PVP_MODE, or change
 * the game state.
 */
using UnityEngine;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.UILogic;
using cybeZo;
using AbMgr;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
namespace selneRo.Project.UIScript
{
    public class ModePanel1 : NGUIBasePanel
    {

        public const int ROOM_COMBAT = 20;

        /// <summary>
        /// Set by _Init so the lookups, bindings and listener registration happen once per panel
        /// instance, not on every Show.
        /// </summary>
        bool b_init = false;

        /// <summary>
        /// Battle count copied from UserData once, in _InitComponent. Later Shows do not refresh
        /// it.
        /// </summary>
        int iBattleTime;

        int iNeedBattleTimeForPVE;
        int iNeedBattleTimeFor1V1;
        int iNeedBattleTimeFor2V2;
        int iNeedBattleTimeFor3V3;
        int iNeedBattleTimeForTianTi;

        private UITexture texPVE;
        private UITexture tex1V1;
        private UITexture tex2V2;
        private UITexture tex3V3;
        private UITexture texTianTi;
        Animation anim;

        public string EnterAnimation;
        public string ExitAnimation;

        bool bOpenHero;

        /// <summary>
        /// True from the start of the exit clip until Update completes the hide. While it is set,
        /// every click handler returns immediately.
        /// </summary>
        bool bExit;

        public override void Show()
        {
            if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MatchWaitPanel>() && PlayerUIManager.UIManager.Instance.GetPanelWithType<MatchWaitPanel>().IsShow)
            {
                return;
            }

            if (!b_init)
            {
                _Init();
            }
            if (anim != null)
            {
                // Rewinding to time 0 makes the enter clip restart from the beginning even if it
                // played before, here at 1.5× speed.
                anim[EnterAnimation].time = 0;
                anim[EnterAnimation].speed = 1.5f;
                anim.Play(EnterAnimation);
            }
            base.Show();
        }

        public override bool Hide()
        {
            // The panel stays visible after this returns. base.Hide runs only from _AnimFinish,
            // once the exit clip has stopped.
            if (IsShow && anim != null)
            {
                anim[ExitAnimation].speed = 1.5f;

                anim[ExitAnimation].time = 0;
                anim.Play(ExitAnimation);

                bExit = true;

            }
            return true;
        }

        void Update()
        {
            // The check runs only while the panel is shown. Once the exit clip stops and bExit is
            // set, the hide completes once and the flag is cleared.
            if (IsShow && anim != null && !anim.IsPlaying(ExitAnimation))
            {
                if (bExit)
                {
                    _AnimFinish();
                    bExit = false;
                }
            }
        }

        void _AnimFinish()
        {
            // This is the real hide, which Hide postponed until the exit animation ended.
            base.Hide();


            if (bOpenHero)
            {
                // The flag is cleared before the hero panel opens, so it opens once per exit.
                bOpenHero = false;

                var heroPanel = PlayerUIManager.UIManager.Instance.GetPanel<CharInfoHeroPanel>(UIPrefabManager.UIDefine["HeroPanelPrefab"]);
                if (null != heroPanel)
                {
                    heroPanel.Show();
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unregisters the handler added in _InitListener, which was registered only if the
            // panel was ever shown.
            _RemoveListener();
        }
                
        void _Init()
        {
            b_init = true;

            _InitComponent();
            _InitButtonEvent();
            _InitListener();
        }

        void _InitComponent()
        {
            var trans = transform;
            anim = GetComponent<Animation>();

            // The prefab must contain these child paths. If a path is missing, Find returns null
            // and GetComponent throws a NullReferenceException.
            texPVE = trans.Find("Center/Button_Custom/Background").GetComponent<UITexture>();
            tex1V1 = trans.Find("Center/Button_1v1/Background").GetComponent<UITexture>();
            tex2V2 = trans.Find("Center/Button_2v2/Background").GetComponent<UITexture>();
            tex3V3 = trans.Find("Center/Button_3v3/Background").GetComponent<UITexture>();
            texTianTi = trans.Find("Center/Button_Rank/Background").GetComponent<UITexture>();

            iBattleTime = UserData.GetInstance().charBattleTimes;

            if (null != tex3V3)
            {
                string bgPath = string.Format(@"UpdateUITexture/ModePanel/img_3v3");
                // With asset bundles or small updates active, the texture is assigned inside the
                // LoadCacheAb callback, so it may appear after Show returns. A null bundle leaves
                // the texture unchanged.
                if (FS.IS_AB || FS.IS_LitUpdate)
                {
                    string abName = @"UpdateUITexture/ModePanel";
                    AbResMgr.Instance().LoadCacheAb(abName,
                        (ab) =>
                        {
                            if (ab != null)
                            {
                                Texture2D tex3v3 = (Texture2D)FS.LoadFromAssetBundle(ab, bgPath);
                                tex3V3.mainTexture = tex3v3;
                            }
                        });
                }
                else
                {
                    // Without bundles, the same path is loaded by passing a null bundle to
                    // FS.LoadFromAssetBundle, and the texture is assigned immediately.
                    Texture2D tex3v3 = (Texture2D)FS.LoadFromAssetBundle(null, bgPath);
                    tex3V3.mainTexture = tex3v3;
                }

            }
        }

        void _InitButtonEvent()
        {
            // Assigning onClick replaces any delegate already on the listener. This is possible
            // only because _Init runs once.
            UIEventListener.Get(GetObj("Center/Button_1v1")).onClick = _OnClick_1v1_Normal;
            UIEventListener.Get(GetObj("Center/Button_2v2")).onClick = _OnClick_2v2_Normal;
            UIEventListener.Get(GetObj("Center/Button_3v3")).onClick = _OnClick_3v3_Normal;
            UIEventListener.Get(GetObj("Center/Button_Custom")).onClick = _OnClick_Custom;
            UIEventListener.Get(GetObj("Center/Button_OprShow")).onClick = OnClickOperationShow;
            UIEventListener.Get(GetObj("Center/Button_OprShow2")).onClick = OnClickTeach;
            UIEventListener.Get(GetObj("Center/Button_Rank")).onClick = _OnClickTianTi;
            UIEventListener.Get(GetObj("Center/Button_Room")).onClick = _OnClickRoom;
            UIEventListener.Get(GetObj("TopRight/Button_Return")).onClick = _OnClickReturn;
        }

        void _InitListener()
        {
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_REQUEST_COMBAT_RESULT, _OnNotifyRequestCombatResult);
        }

        void _RemoveListener()
        {
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_REQUEST_COMBAT_RESULT, _OnNotifyRequestCombatResult);
        }

        void _SetModeState()
        {
            // PVE
            iNeedBattleTimeForPVE = UILuaManager.GetInstance().BattleTimesForUnLockMode((byte)GAMEPLAY_TYPE.GAMEPLAY_PVE_NORAML, 0, iBattleTime);
            if (null != texPVE)
            {
                texPVE.Gray = iNeedBattleTimeForPVE > 0;
            }

            // 1v1
            iNeedBattleTimeFor1V1 = UILuaManager.GetInstance().BattleTimesForUnLockMode((byte)GAMEPLAY_TYPE.GAMEPLAY_PVP_SINGLE, 0, iBattleTime);
            if (null != tex1V1)
            {
                tex1V1.Gray = iNeedBattleTimeFor1V1 > 0;
            }

            // 2v2
            iNeedBattleTimeFor2V2 = UILuaManager.GetInstance().BattleTimesForUnLockMode((byte)GAMEPLAY_TYPE.GAMEPLAY_PVP_AUTH2, 0, iBattleTime);
            if (null != tex2V2)
            {
                tex2V2.Gray = iNeedBattleTimeFor2V2 > 0;
            }

            //3v3
            iNeedBattleTimeFor3V3 = UILuaManager.GetInstance().BattleTimesForUnLockMode((byte)GAMEPLAY_TYPE.GAMEPLAY_PVP_ZONE, 0, iBattleTime);
            if (null != tex3V3)
            {
                tex3V3.Gray = iNeedBattleTimeFor3V3 > 0;
            }

            // 天梯
            iNeedBattleTimeForTianTi = UILuaManager.GetInstance().BattleTimesForUnLockMode((byte)GAMEPLAY_TYPE.GAMEPLAY_PVP_TOURNEY, 0, iBattleTime);
            if (null != texTianTi)
            {
                texTianTi.Gray = iNeedBattleTimeForTianTi > 0;
            }

           
        }

        void _ShowWarnMessage(int needTimes)
        {
            if (needTimes > 0)
            {
                var uiStr = UIStringHelper.GetUIStringInfo(1020);
                uiStr = string.Format(uiStr, needTimes);
                
                var msgBox = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]);
                msgBox.ShowMessage(uiStr, MessageTipType.Long);
            }
        }
        void _OnClick_1v1_Normal(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;

            CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.MAP_MODE_1V1;
            CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.TEAM_MODE_1V1;
            CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.TEAM_NUMBER_1V1;
            GroupInviteDataMgr.GetInstance().IsStartGroup2v2 = false;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);
        }

        void _OnClick_2v2_Normal(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;
            // The mode is 2v2 with TeamMode TEAM_MODE_1V1, and the local player is placed on team
            // 1 before the PVP mode request is raised.
            LevelInfoManager.GetInstance().PlayerTeamID = 1;
            CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.MAP_MODE_2V2;
            CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.TEAM_MODE_1V1;
            CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.TEAM_NUMBER_2V2;
            GroupInviteDataMgr.GetInstance().IsStartGroup2v2 = false;


            GroupInviteDataMgr.GetInstance().IsStartGroup2v2 = false;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);
        }

        void _OnClick_3v3_Normal(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;
            Debug.Log("3v3");
            LevelInfoManager.GetInstance().PlayerTeamID = 1;
            // 3v3 uses the MAP_MODE_FREE3V3 map, TeamMode TEAM_MODE_1V1 and TEAM_NUMBER_3V3, with
            // the player on team 1.
            CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.MAP_MODE_FREE3V3;
            CombatDataRemoteManager.GetInstance().TeamMode = CombatTeamMode.TEAM_MODE_1V1;
            CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.TEAM_NUMBER_3V3;
            GroupInviteDataMgr.GetInstance().IsStartGroup2v2 = false;

            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);
        }
        void _OnClick_Custom(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;
            // Only MapMode and PlayerNumberMode are written, so TeamMode keeps whatever an earlier
            // selection left in CombatDataRemoteManager.
            CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.MAP_MODE_SCENARIO;
            CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.TEAM_NUMBER_1V1;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);

        }

        void _OnClickRoom(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;
            // The room button skips the mode fields and switches directly to the friend-room
            // state.
            GameStateManager.GetInstance().ChangeState(GameState.SelectFriendRoom);
        }

        void _OnClickTianTi(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;
            Debug.Log("Click Tian Ti");
            // This button starts no mode. It only shows UI string 30 in a MessageOKPanel.
            var uiStr = UIStringHelper.GetUIStringInfo(30);
            var msgBox = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]);
            msgBox.ShowMessage(uiStr, MessageTipType.Long);
        }

        void OnClickOperationShow(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;

            CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.MAP_MODE_NONE;
            // to_view is set before entering LoadingLevel, so the loading state has its
            // destination, SceneLoad, when it starts.
            LoadingLevelConfig.to_view = GameState.SceneLoad;
            GameStateManager.GetInstance().ChangeState(GameState.LoadingLevel);

            // close panel
            base.Hide();
        }

        void OnClickTeach(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;

            CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.MAP_MODE_NONE;
            // Same flow as the operation demo, but the loading state continues to GameState.Teach.
            LoadingLevelConfig.to_view = GameState.Teach;
            GameStateManager.GetInstance().ChangeState(GameState.LoadingLevel);

            // close panel
            base.Hide();
        }
        void _OnClickReturn(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;
            // _CheckCanClick has already recorded this click's time. A click refused here because
            // a clip such as the enter animation is playing still blocks the next 0.3 s.
            if (anim != null && anim.isPlaying)
            {
                return;
            }
            GameStateManager.GetInstance().ChangeState(GameState.SelectCharacter);
        }

        void _OnClickHero(GameObject go)
        {
            if (bExit)
            {
                return;
            }
            if (!_CheckCanClick())
                return;
            if (anim != null && anim.isPlaying)
            {
                return;
            }
            bOpenHero = true;
            GameStateManager.GetInstance().ChangeState(GameState.SelectCharacter);
        }


        /// <summary>
        /// Time of the last accepted click. It starts at 0, so clicks in the first 0.3 s of game
        /// time are refused.
        /// </summary>
        float _lastClickTime;

        bool _CheckCanClick()
        {
            float time = Time.time;

            // One timer is shared by all buttons. For example, after a click accepted at 10.0 s, a
            // click at 10.2 s gives 0.2 and is refused without moving the timer, while a click at
            // 10.31 s is accepted.
            if (time - _lastClickTime > 0.3f)
            {
                _lastClickTime = time;
                return true;
            }

            return false;
        }

        void _OnNotifyRequestCombatResult(object param)
        {
        }

        protected override void Awake()
        {
            // Values from XDataModePanel1 are copied before base.Awake runs, so the base class
            // already sees the configured enabled flag and clip names.
            XDataModePanel1 xData = GetComponent<XDataModePanel1>();
            if (xData != null)
            {
                enabled = xData.enabled;
                EnterAnimation = xData.EnterAnimation;
                ExitAnimation = xData.ExitAnimation;
            }
            base.Awake();
        }
    }
}
