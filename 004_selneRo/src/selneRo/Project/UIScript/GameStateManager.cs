/*
 * Drives the UI's game-state machine. ChangeState finds or creates the GameBaseState for a
 * GameState, exits the current state, raises EVENT_GAMESTATE_CHANGE and pre-enters the new state.
 * Unless the current state's wait panel is active, it then enters the new state at once. Otherwise
 * the new state stays pending in mNextState, and Update enters it on a later tick once that panel
 * is no longer active. Entering swaps mCurrentState, sets CurrentStateNotifier and raises
 * EVENT_GAMESTATE_CHANGE_END. State objects are cached per GameState, and only one transition can
 * be pending at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.UIScript
{
    public class GameStateManager : TSingleton<GameStateManager>, IDisposable
    {
        // 当前状态
        private GameBaseState mCurrentState;
        /// <summary>
        /// Reports invalid until the first state has been entered. While a transition is pending,
        /// it still reports the old state.
        /// </summary>
        public GameState CurrentState
        {
            get { return mCurrentState != null ? mCurrentState.StateType : GameState.invalid; }
        }

        /// <summary>
        /// Starts at invalid and is set only in _EnterNextState, after the new state's OnEnter, so
        /// listeners see the change once entry is done.
        /// </summary>
        private TSimpleNotifier<GameState> mCurrentStateNotifier = new TSimpleNotifier<GameState>(GameState.invalid);
        public TSimpleNotifier<GameState> CurrentStateNotifier { get { return this.mCurrentStateNotifier; } }

        // 下一个要处理的状态
        private GameBaseState mNextState;

        // 状态缓存
        private Dictionary<GameState, GameBaseState> mGameStates = new Dictionary<GameState, GameBaseState>();

        // 切换状态
        public bool ChangeState(GameState nextStateType)
        {
            // Returns false with no hook called when the target is already current.
            if (CurrentState == nextStateType)
            {
                return false;
            }

            // While a change waits on a wait panel, further requests are refused rather than
            // queued.
            if (mNextState != null)
            {
                return false;
            }

            mNextState = _GetState(nextStateType);
            // An unmapped target leaves mNextState null again, so later requests are not blocked.
            if (mNextState == null)
            {
                return false;
            }

            // The old state's OnExit runs now, even if entry is deferred. The old state then stays
            // current, and its Update keeps running, until the wait ends.
            if (mCurrentState != null)
            {
                mCurrentState.OnExit(mNextState.StateType);
            }

            // Raised before the swap, so the event's lastStateType is the old state. The
            // OnPreEnter call that follows also receives the old state, since CurrentState has not
            // changed yet.
            _NotifyChangeState();

            // 场景加载时间可能比较长，进入下个场景的时候切换场景
            mNextState.OnPreEnter(CurrentState);

            // On every change, the observer-mode flag is copied from LevelInfoManager to NGUISize
            // before the new state is entered.
            NGUISize.Instance.OBMode = LevelInfoManager.GetInstance().m_bObserverMode;

            // Returns true whether entry happened now or was deferred to Update.
            if (!_ShouldWaitChange())
            {
                _EnterNextState();
            }

            return true;
        }

        // 驱动
        public void Update()
        {
            // The current state updates first, and then a pending entry is tried. If the wait
            // panel is still active, the entry is retried on the next tick.
            if (mCurrentState != null)
            {
                mCurrentState.Update();
            }

            if (mNextState != null)
            {
                if (_ShouldWaitChange())
                {
                    return;
                }
                _EnterNextState();
            }
        }

        // 释放
        public void Dispose()
        {
            // Drops the cache and both references without calling OnExit or any other hook on
            // them.
            mGameStates.Clear();
            mCurrentState = null;
            mNextState = null;
        }

        // 判断是否要等待状态切换（有进入取消按钮的地方）
        private bool _ShouldWaitChange()
        {
            // The panel checked belongs to the state being left. States that do not override
            // _RegisterWaitPanel have a null WaitPanel and never delay a change.
            if (mCurrentState != null
                && mCurrentState.WaitPanel != null
                && mCurrentState.WaitPanel.IsActive)
            {
                return true;
            }

            return false;
        }
        // 进入下个状态
        private void _EnterNextState()
        {
            if (mNextState != null)
            {
                // Both types are captured before the swap so the END event carries the old and the
                // new state.
                GameState lastState = CurrentState;
                GameState nextState = mNextState.StateType;

                // OnEnter runs while mCurrentState is still the old state, so CurrentState read
                // inside OnEnter returns the old type.
                mNextState.OnEnter(lastState);
                mCurrentState = mNextState;

                CurrentStateNotifier.Value = mNextState.StateType;

                // Cleared before the END event is raised, so a handler of that event may start
                // another ChangeState without being refused as pending.
                mNextState = null;
                _NotifyChangeStateEnd(lastState, nextState);
            }
        }

        // 获取状态
        private GameBaseState _GetState(GameState state)
        {
            // A cached instance is reused on later visits, so any fields it holds persist between
            // visits.
            if (mGameStates.ContainsKey(state))
            {
                return mGameStates[state];
            }

            GameBaseState gameState = null;
            // Each case creates the view class for one GameState; for example, mail maps to
            // MessageView and runestone to InscriptionView. Any other value leaves gameState null.
            switch (state)
            {
                case GameState.login:
                    gameState = new LoginView();
                    break;
                case GameState.hall:
                    gameState = new HallView();
                    break;
                case GameState.tutorial:
                    gameState = new TutorialView();
                    break;
                case GameState.battle:
                    gameState = new BattleView();
                    break;
                case GameState.createPlayer:
                    gameState = new CreatePlayerView();
                    break;
                case GameState.rankChallege:
                    gameState = new RankChallengeView();
                    break;
                case GameState.store:
                    gameState = new StoreView();
                    break;
                case GameState.suggest:
                    gameState = new SuggestView();
                    break;
                case GameState.packageAward:
                    gameState = new PackageAwardView();
                    break;
                case GameState.playDepot:
                    gameState = new PlayerDepotView();
                    break;
                case GameState.missionReward:
                    gameState = new MissionRewardView();
                    break;
                case GameState.matchWait:
                    gameState = new MatchWaitView();
                    break;
                case GameState.selectHeroer:
                    gameState = new SelectHeroView();
                    break;
                case GameState.loadingLevel:
                    gameState = new LoadingLevelView();
                    break;
                case GameState.chat:
                    gameState = new SocialView();
                    break;
                case GameState.strengthen:
                    gameState = new StrengthenView();
                    break;
                case GameState.mail:
                    gameState = new MessageView();
                    break;
                case GameState.player:
                    gameState = new PlayerView();
                    break;
                case GameState.pvp:
                    gameState = new PVPModeView();
                    break;
                case GameState.amulet:
                    gameState = new AmuletView();
                    break;
                case GameState.runestone:
                    gameState = new InscriptionView();
                    break;
                case GameState.pveNewHome:
                    gameState = new PVENewView();
                    break;
                case GameState.lan:
                    gameState = new NearView();
                    break;
                case GameState.honor:
                    gameState = new HonorView();
                    break;
                case GameState.PlayerInfo:
                    gameState = new CharInfoView();
                    break;
                case GameState.groupInvite:
                    gameState = new GroupInviteView();
                    break;
                case GameState.MsgInvite:
                    gameState = new MsgInviteView();
                    break;
                case GameState.talent:
                    gameState = new TalentView();
                    break;
                case GameState.roomList:
                    gameState = new RoomListView();
                    break;
                case GameState.createRoom:
                    gameState = new CreateRoomView();
                    break;
                case GameState.heroManage:
                    gameState = new HeroManageView();
                    break;
                case GameState.customRoom:
                    gameState = new CustomRoomView();
                    break;
                case GameState.corps:
                    gameState = new CorpsView();
                    break;
                case GameState.league:
                    gameState = new LeagueView();
                    break;
                case GameState.observer:
                    gameState = new ObserverView();
                    break;
                case GameState.choosingRankBattle:
                    gameState = new ChoosingRankBattleView();
                    break;
                case GameState.observerList:
                    gameState = new ObLookMenuPanelView();
                    break;
                case GameState.chipStore:
                    gameState = new global::Assets.GameScripts.UIScript.Common.GameStates.ChipStoreView();
                    break;
                case GameState.everydaytask:
                    gameState = new global::Assets.GameScripts.UIScript.Common.GameStates.EverydayTaskView();
                    break;
                case GameState.OfflineHall:
                    gameState = new OffLineHallView();
                    break;
                case GameState.RecruitMenuView:
                    gameState = new Recruitment.RecruitMenuPanelView();
                    break;
                case GameState.GACHA_VIEW:
                    gameState = new TreasureView();
                    break;
            }

            // Only states that were found are cached, so an unmapped value is looked up afresh
            // each time and returns null.
            if (gameState != null)
            {
                this.mGameStates.Add(state, gameState);
            }

            return gameState;
        }
        private void _NotifyChangeState()
        {
            // Guard for a missing next state. ChangeState sets one before calling here, since it
            // returns early when _GetState yields null.
            if (mNextState == null)
            {
                return;
            }

            GameStateChangeParam _event = new GameStateChangeParam();
            _event.lastStateType = CurrentState;
            _event.nextStateType = mNextState.StateType;
            TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_GAMESTATE_CHANGE, _event);
        }
        /// <summary>
        /// Raised after the swap and after mNextState is cleared. The caller passes the types it
        /// captured before OnEnter.
        /// </summary>
        private void _NotifyChangeStateEnd(GameState lastState, GameState nextState)
        {
            GameStateChangeParam _event = new GameStateChangeParam();
            _event.lastStateType = lastState;
            _event.nextStateType = nextState;
            TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_GAMESTATE_CHANGE_END, _event);
        }
    }
}
