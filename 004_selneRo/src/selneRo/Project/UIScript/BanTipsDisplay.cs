/*
 * Shows the ban-phase hints, countdown and confirm button of the hero ban/pick screen by mirroring
 * the global ban state of BanSelHeroModel into a small local state machine. BanTipsDisplay listens
 * for global state changes while enabled and forwards each one to BanTipsStateMgr. The manager
 * lazily builds one state object per type and calls OnExit on the old state before OnEnter on the
 * new one. Each frame Update ticks the active state. The ban state refreshes the countdown text
 * and fill rings from the ban operation manager, and whenever the current operator changes it
 * rewrites the team tip panels and the confirm button.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.Utility;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.OB;


namespace selneRo.Project.UIScript
{
    public class BanTipsDisplay : MonoBehaviour
    {
        [Header("Friend Ban Tips")]
        public GameObject objFriendBanTips;
        public GameObject objEnemyBanTips;
        public UILabel lbFriendBanTips;
        public UILabel lbEnemyBanTips;
        public GameObject objBanButtonText;
        public GameObject objBanPickState;

        [Header("Select Tips")]
        public GameObject objSelectTips;
        public UILabel lbSelectTips;
        public GameObject objSelectButtonText;
        public GameObject objSelectHeroState;
        public UILabel lbLimitTime;
        public UISprite sprCircleTime;

        public UILabel lbButtonLimitTime;
        public UISprite sprButtonCircleTime;

        public GameObject objConfirmBtn;

        [Header("顶部公共提示时间")]
        public GameObject objTopTime;

        [Header("倒计时最后4秒读秒音效播放时间")]
        public float playSoundTime = 4.0f;

        private BanTipsStateMgr mStateMgr;

        void Awake()
        {
            // When an XDataBanTipsDisplay sits on the same object, every reference and
            // playSoundTime are taken from it, overwriting inspector values, and this component's
            // enabled flag follows it.
            XDataBanTipsDisplay xData = this.GetComponent<XDataBanTipsDisplay>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                objFriendBanTips = xData.objFriendBanTips;
                objEnemyBanTips = xData.objEnemyBanTips;
                lbFriendBanTips = xData.lbFriendBanTips;
                lbEnemyBanTips = xData.lbEnemyBanTips;
                objBanButtonText = xData.objBanButtonText;
                objBanPickState = xData.objBanPickState;
                objSelectTips = xData.objSelectTips;
                lbSelectTips = xData.lbSelectTips;
                objSelectButtonText = xData.objSelectButtonText;
                objSelectHeroState = xData.objSelectHeroState;
                lbLimitTime = xData.lbLimitTime;
                sprCircleTime = xData.sprCircleTime;
                lbButtonLimitTime = xData.lbButtonLimitTime;
                sprButtonCircleTime = xData.sprButtonCircleTime;
                objConfirmBtn = xData.objConfirmBtn;
                objTopTime = xData.objTopTime;
                playSoundTime = xData.playSoundTime;
            }

            // Initial layout: both ban tip panels, the select tips, the confirm button and the top
            // timer start hidden, the ban/pick view starts shown and the select-hero view starts
            // hidden.
            if (objFriendBanTips)
            {
                objFriendBanTips.SetActive(false);
            }
            
            if (objEnemyBanTips)
            {
                objEnemyBanTips.SetActive(false);
            }            

            if (objSelectTips)
            {
                objSelectTips.SetActive(false);
            }

            if (objConfirmBtn)
            {
                objConfirmBtn.SetActive(false);
            }

            if (objTopTime)
            {
                objTopTime.SetActive(false);
            }

            if (objBanPickState)
            {
                objBanPickState.SetActive(true);
            }

            if (objSelectHeroState)
            {
                objSelectHeroState.SetActive(false);
            }

            // Built in Awake, which Unity runs before the first OnEnable, so the state manager
            // exists before any global state callback can reach it.
            mStateMgr = new BanTipsStateMgr(this);
        }

        /// <summary>
        /// The listener is added in OnEnable and removed in OnDisable, so it is active only while
        /// the component is enabled.
        /// </summary>
        void OnEnable()
        {
            InitEvent();
        }

        private void InitEvent()
        {
            TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().AddGlobalStateListener(OnBanGlobalStateChanged);
        }

        private void RemoveEvent()
        {
            TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().RemoveGlobalStateListener(OnBanGlobalStateChanged);
        }

        /// <summary>
        /// Each global state maps onto the tips state of the same name; any other value leaves the
        /// current tips state untouched.
        /// </summary>
        private void OnBanGlobalStateChanged(BanGlobalState curState, BanGlobalState lastState)
        {
            if (curState == BanGlobalState.None)
            {
                mStateMgr.ChangeState(BanTips_StateType.None);
            }
            else if (curState == BanGlobalState.BanState)
            {
                mStateMgr.ChangeState(BanTips_StateType.BanState);
            }
            else if (curState == BanGlobalState.SelectState)
            {
                mStateMgr.ChangeState(BanTips_StateType.SelectState);
            }
            else if (curState == BanGlobalState.Finish)
            {
                mStateMgr.ChangeState(BanTips_StateType.Finish);
            }
        }

        void Update()
        {
            mStateMgr.Update();
        }

        void OnDisable()
        {
            RemoveEvent();
        }
    }

    /// <summary>
    /// Owns the tips state objects for one BanTipsDisplay and tracks which one is active; states
    /// are cached and reused, so anything a state's OnEnter turns on must be turned off again by
    /// its OnExit.
    /// </summary>
    class BanTipsStateMgr
    {
        private TSimpleNotifier<BanTips_StateType> mCurrentStateNotifier = new TSimpleNotifier<BanTips_StateType>(BanTips_StateType.None);
        private Dictionary<BanTips_StateType, BanTipsBaseState> mAllStates = new Dictionary<BanTips_StateType, BanTipsBaseState>();

        private BanTipsBaseState mCurrentState;
        protected BanTipsDisplay mContext;

        public BanTipsStateMgr(BanTipsDisplay context)
        {
            mContext = context;
        }

        public BanTips_StateType CurrentState
        {
            get
            {
                return (null == mCurrentState) ? BanTips_StateType.None : mCurrentState.StateType;
            }
        }

        public TSimpleNotifier<BanTips_StateType> CurrentStateNotifier
        {
            get
            {
                return mCurrentStateNotifier;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns false for the current type or a type with no state. Before any state is entered
        /// CurrentState already reads None, so a first ChangeState(None) enters nothing; a first
        /// ChangeState(BanState) skips OnExit and enters with lastState None.
        /// </summary>
        public bool ChangeState(BanTips_StateType nextStateType)
        {
            if (CurrentState == nextStateType)
            {
                return false;
            }

            BanTipsBaseState nextState = _GetState(nextStateType);
            if (null == nextState)
            {
                return false;
            }

            if (null != mCurrentState)
            {
                mCurrentState.OnExit(nextState.StateType);
            }
            // OnEnter runs before mCurrentState is replaced, so it receives the outgoing state
            // type; moving the assignment above this call would pass the new type instead.
            nextState.OnEnter(CurrentState);

            mCurrentState = nextState;
            // Notifier listeners hear the change only after the old state has exited and the new
            // one has entered.
            CurrentStateNotifier.Value = nextState.StateType;

            return true;
        }

        public void Update()
        {
            if (null == mCurrentState)
            {
                return;
            }

            mCurrentState.Update();
        }

        /// <summary>
        /// Creates a state on first request and caches it with this manager's display as its
        /// context; a type with no case returns null and nothing is cached for it.
        /// </summary>
        private BanTipsBaseState _GetState(BanTips_StateType stateType)
        {
            if (mAllStates.ContainsKey(stateType))
            {
                return mAllStates[stateType];
            }

            BanTipsBaseState result = null;
            switch (stateType)
            {
                case BanTips_StateType.None:
                    result = new BT_NoneState();
                    break;
                case BanTips_StateType.BanState:
                    result = new BT_BanState();
                    break;
                case BanTips_StateType.SelectState:
                    result = new BT_SelectState();
                    break;
                case BanTips_StateType.Finish:
                    result = new BT_FinishState();
                    break;
                default:
                    break;
            }

            if (null != result)
            {
                result.SetContext(mContext);
                mAllStates.Add(stateType, result);
            }
            return result;
        }
    }

    /// <summary>
    /// Base for the tips states: each reports its type, reacts to enter and exit with the
    /// neighbouring state type, and may do per-frame work in Update; the manager sets mContext
    /// before first use.
    /// </summary>
    abstract class BanTipsBaseState
    {
        public abstract BanTips_StateType StateType { get; }
        public abstract void OnEnter(BanTips_StateType lastState);
        public abstract void OnExit(BanTips_StateType nextState);

        protected BanTipsDisplay mContext;

        public virtual void Update()
        {

        }

        public void SetContext(BanTipsDisplay context)
        {
            mContext = context;
        }
    }

    /// <summary>
    /// State with no visible effect, entered when the global ban state returns to None.
    /// </summary>
    class BT_NoneState : BanTipsBaseState
    {
        public override BanTips_StateType StateType
        {
            get
            {
                return BanTips_StateType.None;
            }
        }

        public override void OnEnter(BanTips_StateType lastState)
        {
        }

        public override void OnExit(BanTips_StateType nextState)
        {
            
        }
    }

    /// <summary>
    /// Active during the ban phase: shows the shared timer, updates it each frame, and rebuilds the
    /// team tips and confirm button whenever the ban operator listener fires.
    /// </summary>
    class BT_BanState : BanTipsBaseState
    {
        public override BanTips_StateType StateType
        {
            get
            {
                return BanTips_StateType.BanState;
            }
        }

        public override void Update()
        {
            if (null == mContext)
            {
                return;
            }

            // Example: 6 seconds left of a 15-second limit gives a fill of 6 / 15 = 0.4; the
            // remaining time is multiplied by 1000 before being formatted for the label.
            float remainTime = TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().GetRemainTime();
            string remainString = TimerFun.getStopwatchString(remainTime * 1000);
            float fillAmount = remainTime / TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().GetTotalLimitTime();

            if (mContext.lbLimitTime)
            {
                mContext.lbLimitTime.text = remainString;
            }

            if (mContext.sprCircleTime)
            {
                mContext.sprCircleTime.fillAmount = fillAmount;
            }

            // The button's own timer follows the countdown only while the local character holds
            // the ban turn; otherwise it keeps its last value.
            if (TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().GetCurOperationPlayer() == TSingleton<UserData>.GetInstance().charId)
            {
                if (mContext.lbButtonLimitTime)
                {
                    mContext.lbButtonLimitTime.text = remainString;
                }

                if (mContext.sprButtonCircleTime)
                {
                    mContext.sprButtonCircleTime.fillAmount = fillAmount;
                }                
            }

            // Applied again every frame, so the ban/pick view stays shown and the select-hero view
            // stays hidden for as long as this state is active.
            if (mContext.objBanPickState)
            {
                mContext.objBanPickState.SetActive(true);
            }

            if (mContext.objSelectHeroState)
            {
                mContext.objSelectHeroState.SetActive(false);
            }
        }

        public override void OnEnter(BanTips_StateType lastState)
        {
            // The state object is reused across entries, so this subscription relies on the
            // matching removal in OnExit.
            TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().AddCurOperatorListener(_OnBanOperatorChanged);

            if (null != mContext)
            {
                if (null != mContext.objConfirmBtn)
                {
                    // Assigning onClick replaces any handler already on the button rather than
                    // adding another one.
                    UIEventListener.Get(mContext.objConfirmBtn).onClick = _OnClickConfirmBan;
                }

                if (mContext.objTopTime)
                {
                    mContext.objTopTime.SetActive(true);
                }

                if (mContext.objBanButtonText)
                {
                    mContext.objBanButtonText.SetActive(true);
                }

                if (mContext.objSelectButtonText)
                {
                    mContext.objSelectButtonText.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides both tip panels, the confirm button and the top timer, which OnEnter or
        /// _OnBanOperatorChanged may have shown, and detaches the click handler so the button no
        /// longer calls _OnClickConfirmBan.
        /// </summary>
        public override void OnExit(BanTips_StateType nextState)
        {
            TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().RemoveCurOperatorListener(_OnBanOperatorChanged);

            if (null != mContext)
            {
                if (null != mContext.objConfirmBtn)
                {
                    UIEventListener.Get(mContext.objConfirmBtn).onClick = null;
                }

                if (mContext.objFriendBanTips)
                {
                    mContext.objFriendBanTips.SetActive(false);
                }

                if (mContext.objEnemyBanTips)
                {
                    mContext.objEnemyBanTips.SetActive(false);
                }

                if (mContext.objConfirmBtn)
                {
                    mContext.objConfirmBtn.SetActive(false);
                }

                if (mContext.objTopTime)
                {
                    mContext.objTopTime.SetActive(false);
                }
            }            
        }

        /// <summary>
        /// Receives the new and previous ban operator ids; if the new operator belongs to neither
        /// team in the select info, nothing on screen changes.
        /// </summary>
        private void _OnBanOperatorChanged(int cur, int last)
        {
            if (null == mContext)
            {
                return;
            }

            int curPlayer = cur;
            // The count of heroes banned so far serves as the zero-based index of the ban in
            // progress and is shown plus one, so after 2 bans the tip names ban 3 of 4, or of 6 on
            // the Roast map mode.
            int nextPlayer = TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().GetBannedInfo().BannedHeroSum();
            TeamType team = TeamType.TeamType_Friended;
            if (!TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerTeam(curPlayer, out team))
            {
                return;
            }
            
            // 双方提示
            if (TeamType.TeamType_Friended == team)
            {
                if (mContext.objFriendBanTips)
                {
                    mContext.objFriendBanTips.SetActive(true);
                }

                if (mContext.objEnemyBanTips)
                {
                    mContext.objEnemyBanTips.SetActive(false);
                }
            }
            else if (TeamType.TeamType_Enemiy == team)
            {
                if (mContext.objFriendBanTips)
                {
                    mContext.objFriendBanTips.SetActive(false);
                }

                if (mContext.objEnemyBanTips)
                {
                    mContext.objEnemyBanTips.SetActive(true);
                }
            }

            // On the local player's turn only the friendly label is rewritten, with a fixed
            // string; the enemy label keeps its previous text.
            if (TSingleton<UserData>.GetInstance().charId == curPlayer)
            {
                if (mContext.lbFriendBanTips)
                {
                    mContext.lbFriendBanTips.text = UIHelper.getString(728);
                }
            }
            else
            {
                CombatCharInfo player = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(curPlayer);
                // Falls back to an empty name when the combat data has no entry for this player.
                string playerName = (null == player) ? string.Empty : player.charName;

                LevelInfoManager manager = TSingleton<LevelInfoManager>.GetInstance();
                // Outside observer mode, an enemy's name is replaced by a fixed text plus a
                // one-based seat number, so seat 0 reads as 1.
                if (!(manager != null && manager.m_bObserverMode))
                {
                    if (team == TeamType.TeamType_Enemiy)
                    {
                        BanPlayerInfo curPlayerInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(curPlayer);
                        if (null != curPlayerInfo)
                        {
                            playerName = UIHelper.getString(846) + (curPlayerInfo.SeatPosition + 1);
                        }
                    }
                }
                

                int totalCount = (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CombatMapMode_Roast) ? 
                    6 : 4;
                string nextBannerName = string.Format(UIHelper.getString(719), playerName, nextPlayer + 1, totalCount);
                if (TeamType.TeamType_Friended == team)
                {
                    if (mContext.lbFriendBanTips)
                    {
                        mContext.lbFriendBanTips.text = nextBannerName;
                    }
                }
                else if (TeamType.TeamType_Enemiy == team)
                {
                    if (mContext.lbEnemyBanTips)
                    {
                        mContext.lbEnemyBanTips.text = nextBannerName;
                    }
                }
            }

            // The confirm button appears only on the local player's turn, and only when the OB
            // record system is not in NORMAL mode; on any other player's turn it is hidden.
            if (TSingleton<UserData>.GetInstance().charId == curPlayer)
            {
                if (!TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.NORMAL))
                {
                    if (mContext.objConfirmBtn)
                    {
                        mContext.objConfirmBtn.SetActive(true);
                    }
                }
                
            }
            else 
            {
                if (mContext.objConfirmBtn)
                {
                    mContext.objConfirmBtn.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sends the confirmation through BanSelHeroSystem; this method is the button's handler
        /// only between this state's OnEnter and OnExit.
        /// </summary>
        private void _OnClickConfirmBan(GameObject go)
        {
            TSingleton<BanSelHeroSystem>.GetInstance().BanSelection.RequestConfirmSelection();
        }
    }
}
