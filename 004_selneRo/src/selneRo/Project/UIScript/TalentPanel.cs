/*
 * Drives an NGUI screen that shows one hero's talents, star level, stone count and five cluster
 * frames, and lets the player activate talents or reset them. Awake copies references from an
 * XDataTalentPanel component; Initialize finds child widgets, binds click handlers, subscribes to
 * TalentSystem and ChipSystem events and asks for the player's talent data; DelayInit then
 * resolves the TalentItem and HeroListPanel components one frame-end later. Show runs
 * InitWhenShow, which waits for DelayInit if needed and then selects the starting hero. A reset is
 * tracked by bReset and iResetHeroID and changes only local HeroTalentInfo lists. It is settled,
 * by a reset request or by restoring the backup list, when the active list is long enough again,
 * when another hero is clicked, or on Hide. mWarnList holds the heroes that have an activatable
 * talent and is pushed to the hero list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Object = UnityEngine.Object;


using UnityEngine;
using UnityEngine.Events;

using cybeZo;

namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using selneRo.DataManager;
    using selneRo.DataManager.Talent;
    using selneRo.UIDataManager;
    using selneRo.GameLogic.UILogic;
    using selneRo.GameLogic.Others;
    using selneRo.GameLogic.Others.TalentSystem;
	using selneRo.GameLogic.Others.ChargeSystem;
	using selneRo.Project.Assets.Scripts.DataManager;
    using galvaTra.Audio;
	using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
	using selneRo.Project.Assets.Scripts.DataManager.Error;
	using selneRo.Project.Assets.Scripts.DataManager.Stroe;
	using selneRo.GameLogic.GameHallLogic.Chip;
    using selneRo.Project.Assets.Scripts.DataManager.Char;
	using selneRo.Project.Assets.Scripts.DataManager.CharactorData;

    /// <summary>
    /// Reads player talent state from TalentSystem, static talent rows from TalentDataManager and
    /// chip counts from ChipSystem, and writes only to widgets, local HeroTalentInfo objects during
    /// a reset, and server requests.
    /// </summary>
    public class TalentPanel : NGUIBasePanel
    {
        #region 属性
        /// <summary>
        /// Changed only in _ClickHeroItem, and only when a different hero is clicked; activation,
        /// star and frame refreshes all key on it.
        /// </summary>
        public int currentHeroID { get; private set; }
        /// <summary>
        /// Set only by _ShowSelectedTalentInfo, and only when TalentDataManager has a row for the
        /// ID; otherwise the previous value stays.
        /// </summary>
        public int currentTalentID { get; private set; }

        /// <summary>
        /// Set together with currentTalentID and null when no slot carries that talent ID;
        /// _SetActiveTalentEffect checks it before lighting an item.
        /// </summary>
        public TalentItem currentSelectedTalentItem { get; set; }
        #endregion

        #region 成员变量
        /// <summary>
        /// Alpha given to the Active and Reset buttons when their action is not available; 1.0 is
        /// used otherwise.
        /// </summary>
        private const float CAN_NOT_ALPHA = 0.5f;
        /// <summary>
        /// Five activated talents is the top of the star scale, but the fifth star also needs
        /// FIVE_STAR_PVP_TIMES matches (see _GetHeroStars).
        /// </summary>
        private const int MAX_STARS_COUNT = 5;
        private const int FIVE_STAR_PVP_TIMES = 100;

        /// <summary>
        /// Filled in DelayInit in the same order as mTalentItemObjs; a talent's Position p is shown
        /// in slot p - 1.
        /// </summary>
        private TalentItem[] mTalentItems;
	    private HeroListPanel heroListPanel;
		
        private UILabel HeroName;                   //英雄名称
        private UILabel TalentTotalNum;             //天赋总数量
        private UILabel TalentName;                 //天赋名称
        private UILabel TalentDesc;                 //天赋描述
        private UILabel ActiveDepleteNum;           //激活消耗数量
        private GameObject[] HeroStars;             //星级
        private GameObject[] HeroStarsEffect;       //星级特效

        /// <summary>
        /// Hero IDs that currently have an activatable talent; UpdateWarnList checks Contains
        /// before adding, so no ID appears twice.
        /// </summary>
        private List<int> mWarnList = new List<int>();

        private HeroTalentInfo currentHeroTalentInfo;           //当前英雄天赋信息
        /// <summary>
        /// Maps a talent cluster (1 to 5) to the state used for that cluster's frame alpha; entries
        /// are added or overwritten and never removed.
        /// </summary>
        private Dictionary<int, HeroTalentState> mHeroTalentRankState = new Dictionary<int, HeroTalentState>();

        /// <summary>
        /// Talent for which activation was last started; a second Active click on the same talent
        /// returns at once. Cleared to 0 in _ResetWhenHide.
        /// </summary>
        private int mActivingTalentID = 0;		//记录当前正在激活的天赋ID
        /// <summary>
        /// Cast to byte and sent with every RequestActiveTalent call.
        /// </summary>
        private TalentSystem.ActiveTalentCostType mCurrentActiveCostType;    //记录当前消耗类型
        #region NGUI object
        private GameObject[] mTalentItemObjs;			//天赋项组对象
	    private GameObject mHeroListObj;			    //英雄列表对象
        private UISprite mIcon;                         //英雄图标				
	    #endregion
        /// <summary>
        /// Set at the end of DelayInit; InitWhenShow runs DelayInit again while it is still false.
        /// </summary>
        private bool mIsInitFinished = false;                               //是否初始化完成

        private bool bInit = false;

        /// <summary>
        /// True between the confirmed reset and its settlement; while true, Active clicks change
        /// the local talent list of iResetHeroID instead of sending requests.
        /// </summary>
        private bool bReset = false;                //是否重置操作
        /// <summary>
        /// Cost quoted in the reset dialog, compared with charMoneyAS once the player confirms.
        /// </summary>
        private int iResetConsume;                  //记录重置消耗
        /// <summary>
        /// Hero whose talents are being reset; captured at confirmation so a later hero switch
        /// still settles the right hero.
        /// </summary>
        private int iResetHeroID;                   //记录重置英雄的ID
        /// <summary>
        /// Hero to open on Show; 0 or less means the first hero in the list. Show() without an
        /// argument reuses the last value.
        /// </summary>
        private int iInitHeroID;                    //记录初始显示的英雄ID

        private UIWidget mActive;                   //激活对象
        private UIWidget mReset;                    //重置对象

        private UILabel lbWarning;      //警告
        private UILabel lbPVPTime;      //5星对战场次
        private GameObject objActiveButtonEffect;           //激活按钮特效

        /// <summary>
        /// One frame per talent cluster; index cluster - 1 is used by _SetFrameAlpha.
        /// </summary>
        private UIWidget[] wgtFrames = new UIWidget[5];		//5个边框对象
        /// <summary>
        /// The four frame alphas below are defaults that Awake replaces with the XDataTalentPanel
        /// values when that component exists.
        /// </summary>
        private float fActivedAlpha = 0.15f;                //已激活
        private float fCanActivedApha = 0.8f;               //可激活
        private float fFutureActivedAlpha = 0.4f;           //未开启
        private float fLockAlpha = 0.4f;                    //未达到条件

        /// <summary>
        /// Success sounds are chosen by the talent's Cluster value in PlayActiveAudio; the fail and
        /// button-effect sounds are separate.
        /// </summary>
        private int ActiveOneStarAudioID;
        private int ActiveTwoStarAudioID;
        private int ActiveThreeStarAudioID;
        private int ActiveFourStarAudioID;
        private int ActiveFiveStarAudioID;
        private int ActiveFailAudioID;
        private int ActiveButtonEffectAudioID;

        #endregion
        
        #region 重写 NGUIBasePanel 方法以及生命周期函数

        /// <summary>
        /// Copies widget, audio and alpha settings from the XDataTalentPanel on the same object
        /// before base.Awake runs; without that component the fields keep their defaults and the
        /// arrays stay null.
        /// </summary>
        protected override void Awake()
        {
            XDataTalentPanel uidata = GetComponent<XDataTalentPanel>();
            if (uidata != null)
            {
                // The panel's enabled flag mirrors the data component's flag.
                enabled = uidata.enabled;
                mTalentItemObjs = uidata.talentItems;
                mHeroListObj = uidata.heroListPanel;
                HeroName = uidata.HeroName;
                TalentTotalNum = uidata.TalentTotalNum;
                TalentName = uidata.TalentName;
                TalentDesc = uidata.TalentDesc;
                ActiveDepleteNum = uidata.ActiveDepleteNum;
                HeroStars = uidata.HeroStars;
                ActiveOneStarAudioID = uidata.ActiveOneStarAudioID;
                ActiveTwoStarAudioID = uidata.ActiveTwoStarAudioID;
                ActiveThreeStarAudioID = uidata.ActiveThreeStarAudioID;
                ActiveFourStarAudioID = uidata.ActiveFourStarAudioID;
                ActiveFiveStarAudioID = uidata.ActiveFiveStarAudioID;
                ActiveFailAudioID = uidata.ActiveFailAudioID;
                ActiveButtonEffectAudioID = uidata.ActiveButtonEffectAudio;
                HeroStarsEffect = uidata.HeroStarsEffect;
                fActivedAlpha = uidata.ActivedAlpha;
                fCanActivedApha = uidata.CanActivedApha;
                fFutureActivedAlpha = uidata.FutureActivedAlpha;
                fLockAlpha = uidata.LockAlpha;
                mIcon = uidata.icon;
            }
            base.Awake();
        }

        /// <summary>
        /// Widgets and handlers are bound before listeners are added; DelayInit is started only
        /// when the object is active, since Unity cannot run a coroutine on an inactive GameObject.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            _InitComponent();
            _InitListener();

            if (gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }

        /// <summary>
        /// Looks up the warning label, PVP label, five cluster frames and the Active, Reset and
        /// Return buttons by fixed child paths, and points every talent slot at one shared click
        /// handler.
        /// </summary>
        private void _InitComponent()
        {
            Transform tranRootObj = transform;

            lbWarning = tranRootObj.Find("Right/Warning").GetComponent<UILabel>();
            lbPVPTime = tranRootObj.Find("Right/Label_PVPTime").GetComponent<UILabel>();

            //5边框对象
            for (int i = 0; i < wgtFrames.Length; i++)
            {
                // For i = 0 this gives "Center/TalentFrame_1/TalentFrame", so wgtFrames[0] is the
                // frame of cluster 1.
                string sandModule = string.Format("Center/TalentFrame_{0}/TalentFrame", i + 1);
                UIWidget template = tranRootObj.Find(sandModule).GetComponent<UIWidget>();
                wgtFrames[i] = template;
            }

            GameObject objActive = tranRootObj.Find("Right/ActiveButton").gameObject;
            if (objActive)
            {
                mActive = objActive.GetComponent<UIWidget>();
                UIEventListener.Get(objActive).onClick = _OnClickActive;
            }

            GameObject objReset = tranRootObj.Find("Center/ResetButton").gameObject;
            if (objReset)
            {
                mReset = objReset.GetComponent<UIWidget>();
                UIEventListener.Get(objReset).onClick = _OnClickReset;
            }

            GameObject objReturn = tranRootObj.Find("TopRight/Button_Return").gameObject;
            if (objReturn)
            {
                UIEventListener.Get(objReturn).onClick = _OnClickReturn;
            }

            if (mTalentItemObjs != null)
            {
                for (int i = 0, max = mTalentItemObjs.Length; i < max; i++)
                {
                    // The shared handler reads the TalentItem from the clicked object to know
                    // which slot was hit.
                    UIEventListener.Get(mTalentItemObjs[i]).onClick = _OnClickTalentItem;
                }
            }
        }

        /// <summary>
        /// Waits until the end of the frame, then fetches the TalentItem of each slot object and
        /// the HeroListPanel, and subscribes to hero clicks.
        /// </summary>
        private IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();
            
            if (mTalentItemObjs != null)
            {
                int count = mTalentItemObjs.Length;
                mTalentItems = new TalentItem[count];
                for (int i = 0; i < count; i++)
                {
                    mTalentItems[i] = mTalentItemObjs[i].GetComponent<TalentItem>();
                }
            }

            if (mHeroListObj != null)
            {
                heroListPanel = mHeroListObj.GetComponent<HeroListPanel>();
            }

			// Hero clicks reach _ClickHeroItem from here on; _RemoveListener removes the same
			// handler.
			if(heroListPanel != null)
				heroListPanel.ClickHeroItem += _ClickHeroItem;

            mIsInitFinished = true;
        }

        /// <summary>
        /// The info-change listener is added before RequestPlayerTalentInfo, so a notification
        /// raised by that request reaches _NotifyHeroTalentInfoChanged.
        /// </summary>
        private void _InitListener()
        {
            TalentSystem.GetInstance().AddPlayerHeroTalentInfoChangeListener(_NotifyHeroTalentInfoChanged);
            TalentSystem.GetInstance().AddHeroStarChangedListener(_NotifyHeroStarChanged);
            TalentSystem.GetInstance().RequestPlayerTalentInfo();
            ChipSystem.GetInstance().onChipCountChanged += OnChipCountChanged;
        }

        /// <summary>
        /// Undoes every subscription made in _InitListener and DelayInit; called from OnDestroy.
        /// </summary>
        private void _RemoveListener()
        {
            if(heroListPanel != null)
                heroListPanel.ClickHeroItem -= _ClickHeroItem;

            TalentSystem.GetInstance().RemovePlayerHeroTalentInfoChangeListener(_NotifyHeroTalentInfoChanged);
            TalentSystem.GetInstance().RemoveHeroStarChangedListener(_NotifyHeroStarChanged);
            ChipSystem.GetInstance().onChipCountChanged -= OnChipCountChanged;
        }

        /// <summary>
        /// Registers this instance for back-key checks, then starts InitWhenShow if the object is
        /// active.
        /// </summary>
        public override void Show()
        {
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

			if(gameObject.activeSelf)
			{
				StartCoroutine("InitWhenShow");
			}
        }

        /// <summary>
        /// Stores the hero to open before the normal Show path reads it in InitWhenShow.
        /// </summary>
        public void Show(int heroId)
        {
            iInitHeroID = heroId;
            Show();
        }

        /// <summary>
        /// When back-key support is on for this instance, Escape acts exactly like the Return
        /// button.
        /// </summary>
        void Update()
        {
            if(ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                _OnClickReturn(null);
            }
        }

        /// <summary>
        /// A reset still pending is settled first: if the local list is at least as long as the
        /// backup it is sent to the server, otherwise the backup is restored. Warnings are then
        /// pushed with false, the GainWarnManager hero-talent list is cleared and item effects are
        /// turned off.
        /// </summary>
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);

            if(bReset)
            {
                bool bSuccess = _CheckResetIsSuccess(iResetHeroID);
                _ModifyNewActivedList(iResetHeroID, bSuccess);
                bReset = false;
            }

			if(heroListPanel != null )
			{
				heroListPanel.SetHerosWarn(mWarnList.AsReadOnly(), false);
			}

            GainWarnManager.GetInstance().ClearHeroTalentList();

            _ResetWhenHide();

            return base.Hide();
        }


        /// <summary>
        /// Removes listeners before disposing TalentPictureManager and handing over to the base
        /// class.
        /// </summary>
        protected override void OnDestroy()
        {
            _RemoveListener();

            TalentPictureManager.Instance.Dispose();
            base.OnDestroy();
        }
        #endregion

        #region 响应事件

        /// <summary>
        /// DelayInit is awaited when it has not finished, so heroListPanel and mTalentItems exist
        /// before the hero is chosen.
        /// </summary>
        private IEnumerator InitWhenShow()
        {
            if (!mIsInitFinished)
            {
                yield return StartCoroutine("DelayInit");
            }

			if(heroListPanel != null)
			{
				heroListPanel.InitShow(iInitHeroID);
				// Passing HeroTalentChip runs the full warning pass over all listed heroes, so the
				// list shows markers as soon as it opens.
				OnChipCountChanged(ChipType.HeroTalentChip);
			}
			
            // With no starting hero the list clicks its first entry; otherwise the hero's info is
            // drawn at once and the list is also told to click that hero.
            if (iInitHeroID <= 0)
            {
                _ClickFirstHero();
            }
            else
            {
                _ShowHeroInfo(iInitHeroID);
				_ClickHero(iInitHeroID);
            }
        }

        /// <summary>
        /// Normal mode: shows the first reason the talent cannot be activated, plays the success or
        /// fail sound, and if all checks pass sends the request, directly or after a chip-cost
        /// confirmation. Reset mode: activates locally from stones only, then settles the reset
        /// once the local list is long enough.
        /// </summary>
        private void _OnClickActive(GameObject go)
        {
			// Blocks repeat clicks on the talent whose activation was last started.
			if (mActivingTalentID == currentTalentID)
			{
				return;
			}

            if (!bReset)
            {
                _ShowActiveTalentMessageInfo(currentHeroID, currentTalentID);

                bool bActive = _CheckIsCanActived(currentHeroID, currentTalentID);
                PlayActiveAudio(currentTalentID, bActive);
                if (bActive)
                {
                    // Stones missing beyond what the hero owns, to be paid in chips; e.g. cost 30
                    // with 20 stones gives 10, and the confirmation shows 10.
                    int needCount = NeedCostChipCount(currentHeroID, currentTalentID);

                    if (needCount == 0)
                    {
                        TalentSystem.GetInstance().RequestActiveTalent(currentHeroID, currentTalentID, (byte)mCurrentActiveCostType);
                        _SetActiveTalentEffect(currentHeroID, currentTalentID);
                    }
                    else if (needCount > 0)
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).
                            ShowMessage(string.Format(UIStringHelper.GetUIStringInfo(3273), needCount), delegate()
                            {
                                TalentSystem.GetInstance().RequestActiveTalent(currentHeroID, currentTalentID, (byte)mCurrentActiveCostType);
                                _SetActiveTalentEffect(currentHeroID, currentTalentID);
                            });
                    }

                    // Set as soon as the request is sent or the confirmation is opened, before the
                    // player answers the dialog.
                    mActivingTalentID = currentTalentID;
                }
            }
            else
            {
                // During a reset the hero being reset is used, not necessarily the selected one.
                HeroTalentInfo heroTalentInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(iResetHeroID);
                if (heroTalentInfo != null)
                {
                    _ShowActiveTalentMessageInfo(iResetHeroID, currentTalentID);

                    // Only a talent in Next state can be taken again during a reset, and only
                    // stones count here; chips are not considered.
                    if (heroTalentInfo.GetTalentState(currentTalentID) == HeroTalentState.Next)
                    {
                        int depleteTotalCount = TalentDataManager.GetInstance().GetDepleteCountByTalentID(currentTalentID);
                        bool bDeplete = heroTalentInfo.TalentStoneTotalCount >= depleteTotalCount;
                        PlayActiveAudio(currentTalentID, bDeplete);
                        if (bDeplete)
                        {
                            // Adds the talent, spends its stones and raises the change
                            // notification locally; no request is sent until the reset is settled.
                            heroTalentInfo.AddActivedTalentID(currentTalentID);
                            //播放激活特效
                            _SetActiveTalentEffect(iResetHeroID, currentTalentID);

                            mActivingTalentID = currentTalentID;
                            heroTalentInfo.DepleteTalentStone(depleteTotalCount);
                            _NotifyHeroTalentInfoChanged(iResetHeroID);
                        }
                    }
                    else
                    {
                        PlayActiveAudio(currentTalentID, false);
                    }
                }


                // Example: the backup held 3 talents and the reset emptied the list; after the
                // third re-activation 3 <= 3 holds and the reset is sent.
                if (bReset)
                {
                    bool bSuccess = _CheckResetIsSuccess(iResetHeroID);
                    if (bSuccess)
                    {
                        _ModifyNewActivedList(iResetHeroID, bSuccess);
                        bReset = false;
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while a reset is pending and when the current hero has no activated talent;
        /// otherwise the cost depends on the hero's stars and is shown in a confirmation dialog.
        /// </summary>
        private void _OnClickReset(GameObject go)
        {
            if (bReset)
            {
                return;
            }

            if (_CheckIsReset(currentHeroID))
            {
                iResetConsume = TalentSystem.GetInstance().ResetTalentConsume(3, _GetHeroStars(currentHeroID));
                string strInfo = string.Format(UIHelper.getString(376), iResetConsume);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).
			    ShowMessage(strInfo, _OnClickMessageOKButton);
            }
        }

        /// <summary>
        /// Runs on confirmation: if charMoneyAS covers the cost, reset mode starts at once.
        /// Otherwise the shortfall is asked in charCredit, e.g. cost 100 with 60 gives needCredit
        /// 40 and a second dialog; with too little credit the charge panel is opened.
        /// </summary>
        private void _OnClickMessageOKButton()
        {
            if (UserData.GetInstance().charMoneyAS >= iResetConsume)
            {
                bReset = true;
                iResetHeroID = currentHeroID;
                // PreResetHeroTalent prepares the hero's local lists; the active list and its
                // backup are later compared by _CheckResetIsSuccess.
                TalentSystem.GetInstance().PreResetHeroTalent(iResetHeroID);
            }
            else
            {
                int needCredit = iResetConsume - UserData.GetInstance().charMoneyAS;
                if (UserData.GetInstance().charCredit >= needCredit)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage
                        (string.Format(UIStringHelper.GetUIStringInfo(3255), needCredit),
                        delegate()
                        {
                            bReset = true;
                            iResetHeroID = currentHeroID;
                            TalentSystem.GetInstance().PreResetHeroTalent(iResetHeroID);
                        }
                        );
                }
                else
                {
                    if (this.gameObject.activeInHierarchy)
                    {
                        // Stopping by name first keeps a single pending _ShowQuickCharge
                        // coroutine.
                        StopCoroutine("_ShowQuickCharge");
                        StartCoroutine("_ShowQuickCharge");
                    }
                }
            }
        }

        /// <summary>
        /// After the frame ends, looks up the quick-charge error entry and raises ShowChargePanel
        /// with its description; nothing happens if the entry is missing.
        /// </summary>
        private IEnumerator _ShowQuickCharge()
        {
            yield return new WaitForEndOfFrame();

            ErrorData errorData;
            ErrorManager.GetInstance().GetData(ChargeSystem.GetInstance().QuickJumpChargeErrorID, out errorData);
            if (errorData != null)
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ShowChargePanel, errorData.ErrorDesc);
            }
        }

        /// <summary>
        /// Leaves the screen by switching the game state to the quit state held by
        /// TalentPanelJumpMgr.
        /// </summary>
        private void _OnClickReturn(GameObject go)
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(TSingleton<TalentPanelJumpMgr>.GetInstance().QuitJumpState);
        }

        /// <summary>
        /// Selects the clicked talent, then redraws every slot: the clicked one becomes Selected,
        /// or Active if already in the hero's active list, and the others take their state from
        /// HeroTalentInfo, or Lock when the hero has none.
        /// </summary>
        private void _OnClickTalentItem(GameObject go)
        {
            TalentItem item = go.GetComponent<TalentItem>();
            if (item == null)
            {
                return;
            }

            _ShowSelectedTalentInfo(item.talentID);

            if (mTalentItems != null)
            {
                for (int i = 0, max = mTalentItems.Length; i < max; i++)
                {
                    if (mTalentItems[i].talentID == item.talentID)
                    {
                        int iTalentID = mTalentItems[i].talentID;
                        bool bActived = _CheckIsActived(currentHeroID, iTalentID);
                        HeroTalentState iHeroTalentState = !bActived ? HeroTalentState.Selected : HeroTalentState.Active;
                        mTalentItems[i].UpdateTalentItemInfo(iTalentID, iHeroTalentState);
                    }
                    else
                    {
                        int iTalentID = mTalentItems[i].talentID;
                        HeroTalentInfo heroTalentInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(currentHeroID);
                        if (heroTalentInfo != null)
                        {
                            HeroTalentState iHeroTalentState = heroTalentInfo.GetTalentState(iTalentID);
                            mTalentItems[i].UpdateTalentItemInfo(iTalentID, iHeroTalentState);
                        }
                        else
                        {
                            mTalentItems[i].UpdateTalentItemInfo(iTalentID, HeroTalentState.Lock);
                        }
                    }
                }
            }

            // Recomputes the Active button for currentTalentID, which _ShowSelectedTalentInfo has
            // just updated.
            _SetActivedButtonState(_CheckIsCanActived(currentHeroID, currentTalentID));
        }


        /// <summary>
        /// A pending reset is settled before the new hero is drawn; it uses iResetHeroID, so
        /// updating currentHeroID first does not change which hero is settled. The hero is redrawn
        /// even when it is clicked again.
        /// </summary>
        private void  _ClickHeroItem(int heroId)
        {
            if (currentHeroID != heroId)
            {
                currentHeroID = heroId;

                if (bReset)
                {
                    bool bSuccess = _CheckResetIsSuccess(iResetHeroID);
                    _ModifyNewActivedList(iResetHeroID, bSuccess);
                    bReset = false;
                }
            }

            _ShowHeroInfo(heroId);
        }

        /// <summary>
        /// For the shown hero the stars are redrawn with the top-star effect and the frames are
        /// recoloured; the warning state is updated for any hero.
        /// </summary>
        private void _NotifyHeroTalentInfoChanged(int heroId)
        {
            if (heroId == currentHeroID)
            {
                _SetHeroStars(_GetHeroStars(heroId), true);

                _SetFrameAlpha(heroId);
            }

            UpdateWarnList(heroId);
        }

        /// <summary>
        /// Only talent-chip changes matter, since chips can cover missing stones; the pass is
        /// skipped while the panel is not active in the hierarchy.
        /// </summary>
        private void OnChipCountChanged(ChipType type)
        {
            if (type == ChipType.HeroTalentChip)
            {
                if(!gameObject.activeInHierarchy)
                {
                    return;
                }
                
                CheckAllHeroTalentState();
                
                if (heroListPanel != null)
                {
                    heroListPanel.SetHerosWarn(mWarnList.AsReadOnly(), true);
                }
            }
        }

        /// <summary>
        /// Rechecks every non-null hero entry of the hero list by its ItemID.
        /// </summary>
        private void CheckAllHeroTalentState()
        {
            if (heroListPanel != null)
            {
                for (int i = 0; i < heroListPanel.allHeroList.Count; i++)
                {
                    if (heroListPanel.allHeroList[i] != null)
                    {
                        UpdateWarnList(heroListPanel.allHeroList[i].ItemID);
                    }
                }
            }
        }

        /// <summary>
        /// 根据该heroId是否有可激活天赋更新警告列表
        /// </summary>
        /// <param name="heroId"></param>
        private void UpdateWarnList(int heroId)
        {
            // Adding a hero pushes the whole list with true; removing one clears only that hero's
            // marker.
            bool bCanActive = CheckHasCanActived(heroId);
            if (bCanActive)
            {
                if (!mWarnList.Contains(heroId))
                {
                    mWarnList.Add(heroId);
                }

                if (heroListPanel != null)
                {
                    heroListPanel.SetHerosWarn(mWarnList.AsReadOnly(), true);
                }
            }
            else
            {
                if (mWarnList.Contains(heroId))
                {
                    mWarnList.Remove(heroId);
                }

                if (heroListPanel != null)
                {
                    heroListPanel.SetHeroWarn(heroId, false);
                }
            }
            
        }

        /// <summary>
        /// After a star change the shown hero's slots are refreshed and a default talent is
        /// selected again.
        /// </summary>
        private void _NotifyHeroStarChanged(int heroId)
        {
            if (heroId == currentHeroID)
            {
                UpdateHeroTalentInfo(heroId);
                _DefaultSelectedTalentItem(heroId);
            }
        }

        #endregion

        #region 实现

        /// <summary>
        /// Puts each configured talent into its slot by Position (1-based); positions outside
        /// 1..slot count are skipped, so with 5 slots Position 6 is ignored and Position 1 fills
        /// slot 0. Slots with no configured talent keep their previous ID.
        /// </summary>
        private void _InitShowHeroAllTalentInfo(int heroId)
        {
            List<TalentData> dataList = TalentDataManager.GetInstance().GetDataListByHeroID(heroId);
            for (int i = 0, max = dataList.Count; i < max; i++)
            {
                int talentPos = dataList[i].Position;
                if (talentPos > mTalentItems.Length || talentPos <= 0)
                {
                    continue;
                }


                mTalentItems[talentPos - 1].UpdateTalentItemInfo(dataList[i].TalentID);
            }

            UpdateHeroTalentInfo(heroId);

            _DefaultSelectedTalentItem(heroId);
        }

        /// <summary>
        /// Stone count and frames are refreshed even when the hero has no talent info; slot states
        /// and the Reset button alpha are updated only when it exists.
        /// </summary>
        public void UpdateHeroTalentInfo(int heroId)
        {
            HeroTalentInfo info = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);

            _UpdateHeroInfo(heroId);

            _SetFrameAlpha(heroId);

            if (info == null)
            {
                return;
            }

            if (mTalentItems != null)
            {
                for (int i = 0, max = mTalentItems.Length; i < max; i++)
                {
                    int talentId = mTalentItems[i].talentID;
                    HeroTalentState heroTalentState = info.GetTalentState(talentId);
                    mTalentItems[i].UpdateTalentItemInfo(talentId, heroTalentState);
                }
            }

            _SetResetButtonState(_CheckIsReset(heroId));
        }

        /// <summary>
        /// Lets the hero list click its first entry, which raises the hero-click event handled by
        /// _ClickHeroItem.
        /// </summary>
        private void _ClickFirstHero()
        {
			if(heroListPanel != null)
			{
				heroListPanel.ClickFristHeroItem();
				heroListPanel.DelayFresh(0.15f);
			}
        }

		private void _ClickHero(int heroId)
		{
			if(heroListPanel != null)
			{
				heroListPanel.ClickHeroByHeroID(heroId);
				heroListPanel.DelayFresh(0.15f);
			}
		}

        private void _InitShowTalentItem(int heroId)
        {
            _DefaultSelectedTalentItem(heroId);
        }

        /// <summary>
        /// Turns off the activation effect on every slot and clears mActivingTalentID, so the same
        /// talent can be activated again after the next Show.
        /// </summary>
        private void _ResetWhenHide()
        {
            for (int i = 0, max = mTalentItems.Length; i < max; i++)
            {
                TalentItem item = mTalentItems[i];
                if (item != null)
                {
                    item.SetActiveEffect(false);
                }
            }

            mActivingTalentID = 0;
        }

        /// <summary>
        /// Walks the slots in order: the first Lock or Next slot is marked Selected and ends the
        /// search; Active slots are remembered but the search goes on. States [Active, Active,
        /// Next, Lock, Lock] pick slot 2; all Active picks the last slot. Other states are passed
        /// over, and with no match talentId stays 0.
        /// </summary>
        private void _DefaultSelectedTalentItem(int heroId)
        {
            if (mTalentItems != null)
            {
                int talentId = 0;
                if (mTalentItems.Length > 0)
                {
                    for (int i = 0, max = mTalentItems.Length; i < max; i++)
                    {
                        TalentItem item = mTalentItems[i];
                        int iTalentID = item.talentID;
                        HeroTalentState iHeroTalentState = item.CurrentTalentState;
                        if (iHeroTalentState == HeroTalentState.Lock)
                        {
                            item.UpdateTalentItemInfo(iTalentID, HeroTalentState.Selected);
                            talentId = iTalentID;
                            break;
                        }
                        else if (iHeroTalentState == HeroTalentState.Active)
                        {
                            item.UpdateTalentItemInfo(iTalentID, iHeroTalentState);
                            talentId = iTalentID;
                        }
                        else if (iHeroTalentState == HeroTalentState.Next)
                        {
                            item.UpdateTalentItemInfo(iTalentID, HeroTalentState.Selected);
                            talentId = iTalentID;
                            break;
                        }
                    }

                    _ShowSelectedTalentInfo(talentId);
                }
            }
        }

        /// <summary>
        /// Nothing is drawn when DynamicCharactorDataMgr has no data for the hero; otherwise name,
        /// slots and stars are set, with no star effect.
        /// </summary>
        private void _ShowHeroInfo(int heroId)
        {
			DynamicCharactorData heroData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroId);
			if(heroData == null)
				return;
			
            if (HeroName)
            {
                HeroName.text = string.Format("{0}", heroData.Name);
            }

            _InitShowHeroAllTalentInfo(heroId);

            int heroStars = _GetHeroStars(heroId);
            _SetHeroStars(heroStars, false);
        }

        /// <summary>
        /// Shows the hero's stone total, or 0 when the hero has no talent info.
        /// </summary>
        private void _UpdateHeroInfo(int heroId)
        {
            if (TalentTotalNum != null)
            {
                HeroTalentInfo targetInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
                if (targetInfo != null)
                {
                    int totalCount = targetInfo.TalentStoneTotalCount;
                    TalentTotalNum.text = string.Format("{0}", totalCount);
                }
                else
                {
                    TalentTotalNum.text = string.Format("{0}", 0);
                }
            }
        }

        /// <summary>
        /// Labels and current IDs change only when the talent row exists; the cost shows "????"
        /// while the talent is not open. The Active button is recomputed with the given ID in
        /// either case.
        /// </summary>
        private void _ShowSelectedTalentInfo(int talentId)
        {
            TalentData data = TalentDataManager.GetInstance().GetDataByTalentID(talentId);
            if (data != null)
            {
                currentTalentID = talentId;
                currentSelectedTalentItem = _GetTalentItemByTalentID(talentId);

                if (TalentName)
                {
                    TalentName.text = string.Format("{0}", data.Name);
                }
                if (TalentDesc)
                {
                    TalentDesc.text = string.Format("{0}", data.Description);
                }
                if (ActiveDepleteNum)
                {
                    if (data.IsOpen)
                    {
                        ActiveDepleteNum.text = string.Format("{0}", data.DepleteCount);
                    }
                    else
                    {
                        ActiveDepleteNum.text = string.Format("????");
                    }
                }
            }

            _SetActivedButtonState(_CheckIsCanActived(currentHeroID, talentId));
        }

        /// <summary>
        /// Returns null when the hero has no talent info; the callers treat null as no activated
        /// talents.
        /// </summary>
        private List<int> _GetHeroActivedListByHeroID(int heroId)
        {
            HeroTalentInfo info = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            if (info == null)
            {
                return null;
            }
            return info.ActivedTalentList;
        }

        /// <summary>
        /// The backup list is what _CheckResetIsSuccess compares the current list against.
        /// </summary>
        private List<int> _GetHeroActivedListBackupByHeroID(int heroId)
        {
            HeroTalentInfo info = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            if (info == null)
            {
                return null;
            }
            return info.ActivedTalentListBackup;
        }

		//获取英雄某个天赋的状态
        private HeroTalentState _GetHeroTalentState(int heroId, int talentId)
        {
            HeroTalentInfo info = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            if (info != null)
            {
                return info.GetTalentState(talentId);
            }
            return HeroTalentState.Lock;
        }
		
        /// <summary>
        /// Shows the first count star objects; e.g. count 3 of 5 shows indices 0 to 2 and, when
        /// bEffect is true, plays the effect only on index 2. Count 0 hides all stars.
        /// </summary>
        private void _SetHeroStars(int count, bool bEffect)
        {
            if (HeroStars != null)
            {
                for (int i = 0, max = HeroStars.Length; i < max; i++)
                {
                    bool bShow = i > (count - 1) ? false : true;
                    HeroStars[i].SetActive(bShow);
                    _SetHeroStarEffect(HeroStars[i].transform, i == (count - 1) && bEffect ? true : false);
                }
            }
        }

        /// <summary>
        /// Toggles the child object named "Effect" under the given star.
        /// </summary>
        private void _SetHeroStarEffect(Transform heroStar, bool bEffect)
        {
            if (heroStar != null)
            {
                GameObject effectObj = heroStar.Find("Effect").gameObject;
                if (effectObj != null)
                {
                    effectObj.SetActive(bEffect);
                }
            }
        }

        /// <summary>
        /// 通过heroId 获取星级
        /// </summary>
        /// <param name="heroId"></param>
        /// <returns></returns>
        private int _GetHeroStars(int heroId)
        {
            int iStar = 0;

            List<int> time = _GetHeroActivedListByHeroID(heroId);
            if (time != null)
            {
                int count = time.Count;
                if (count == MAX_STARS_COUNT)
                {
					IList<CharHeroData> charHeroes = UserData.GetInstance().heroList;
					for(int i = 0, iMax = charHeroes.Count; i < iMax; i ++)
					{
						if(charHeroes[i].hero_id == heroId)
						{
							if(charHeroes[i].FiveStarsPVPTime >= FIVE_STAR_PVP_TIMES)
							{
								iStar = MAX_STARS_COUNT;
                                _SetFiveStarsPVPTimes(false);
							}
							else
							{
								iStar = MAX_STARS_COUNT - 1;
                                _SetFiveStarsPVPTimes(true, charHeroes[i].FiveStarsPVPTime);
							}
						}
					}
                }
                else
                {
                    iStar = count;
                    _SetFiveStarsPVPTimes(false);
                }
            }
            else
            {
                _SetFiveStarsPVPTimes(false);
            }

            return iStar;
        }

		/// <summary>
		/// Shows or hides the PVP progress label; when shown, the text is UI string 378 followed by
		/// "[matches/FIVE_STAR_PVP_TIMES]".
		/// </summary>
		void _SetFiveStarsPVPTimes(bool bShow, int pvpTimes = 0)
		{
            NGUITools.SetActive(lbPVPTime.cachedGameObject, bShow);
            if (bShow)
            {
                lbPVPTime.text = string.Format("{0} [{1}/{2}]", UIHelper.getString(378), pvpTimes, FIVE_STAR_PVP_TIMES);
            }
		}
		
        /// <summary>
        /// 播放激活音效
        /// </summary>
        /// <param name="talentId"></param>
        private void PlayActiveAudio(int talentId, bool bActive)
        {
            if (bActive)
            {
                TalentData data = TalentDataManager.GetInstance().GetDataByTalentID(talentId);
                if (data != null)
                {
                    int heroStar = data.Cluster;
                    int audioId = 0;
                    switch (heroStar)
                    {
                        case 1:
                            audioId = ActiveOneStarAudioID;
                            break;
                        case 2:
                            audioId = ActiveTwoStarAudioID;
                            break;
                        case 3:
                            audioId = ActiveThreeStarAudioID;
                            break;
                        case 4:
                            audioId = ActiveFourStarAudioID;
                            break;
                        case 5:
                            audioId = ActiveFiveStarAudioID;
                            break;
                    }
                    AudioController.GetInstance().PlayAudio(audioId);
                }
            }
            else
            {
                AudioController.GetInstance().PlayAudio(ActiveFailAudioID);
            }
        }

        /// <summary>
        /// False when the hero has no talent info.
        /// </summary>
        private bool _CheckIsActived(int heroId, int talentId)
        {
            List<int> activedTimeList = _GetHeroActivedListByHeroID(heroId);
            return activedTimeList != null && activedTimeList.Contains(talentId);
        }

        /// <summary>
        /// 是否有可激活的按钮
        /// </summary>
        /// <param name="heroId"></param>
        /// <returns></returns>
        private bool CheckHasCanActived(int heroId)
        {
            HeroTalentInfo talentInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            return talentInfo != null && talentInfo.couldActive;
        }

        /// <summary>
        /// 检查是否能够激活
        /// </summary>
        /// <param name="heroId"></param>
        /// <param name="talentId"></param>
        /// <returns></returns>
        private bool _CheckIsCanActived(int heroId, int talentId)
        {
            bool bFillCondition = _CheckIsFillCondition(heroId, talentId);
			
            bool bFillDeplete = _CheckIsFillTalentStone(heroId, talentId);

            bool bFillState = _CheckIsFillTalentState(heroId, talentId);

            if (bFillCondition)
            {
				if(bFillState)
				{
					if (bFillDeplete)
					{
						return true;
					}
				}
            }

            return false;
        }

        /// <summary>
        /// Condition 0 passes for any hero with talent info, even with no talents active; any other
        /// value needs an active talent whose Cluster equals it, e.g. condition 2 needs one active
        /// cluster-2 talent. No talent info fails.
        /// </summary>
        private bool _CheckIsFillCondition(int heroId, int talentId)
        {
            int iCondition = TalentDataManager.GetInstance().GetConditionByTalentID(talentId);

            List<int> activedList = _GetHeroActivedListByHeroID(heroId);
            if (activedList != null)
            {
                int count = activedList.Count;
                if (iCondition == 0)
                {
                    return true;
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        TalentData data = TalentDataManager.GetInstance().GetDataByTalentID(activedList[i]);
                        if (data != null && data.Cluster == iCondition)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 检查魂玉是否足够
        /// </summary>
        /// <param name="heroId"></param>
        /// <param name="talentId"></param>
        /// <returns></returns>
        private bool _CheckIsFillTalentStone(int heroId, int talentId)
        {
            TalentData targetTalentData = TalentDataManager.GetInstance().GetDataByTalentID(talentId);
            if (targetTalentData != null)
            {
                int iDepleteCount = targetTalentData.DepleteCount;
                HeroTalentInfo heroTalentInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
                if (heroTalentInfo != null)
                {
                    if (heroTalentInfo.TalentStoneTotalCount >= iDepleteCount)
                    {
                        return true;
                    }
                    if (ChipSystem.GetInstance().GetChipCount(ChipType.HeroTalentChip) + heroTalentInfo.TalentStoneTotalCount >= iDepleteCount)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Only a talent in Next state counts as next in line.
        /// </summary>
        private bool _CheckIsFillTalentState(int heroId, int talentId)
        {
            HeroTalentInfo heroTalentInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            if (heroTalentInfo != null && heroTalentInfo.GetTalentState(talentId) == HeroTalentState.Next)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Number of chips needed to cover missing stones: 0 when stones suffice or the hero has no
        /// talent info, otherwise cost minus stones.
        /// </summary>
        private int NeedCostChipCount(int heroId, int talentId)
        {
            HeroTalentInfo heroTalentInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            int iDepleteCount = TalentDataManager.GetInstance().GetDepleteCountByTalentID(talentId);
            if (heroTalentInfo != null)
            {
                if (heroTalentInfo.TalentStoneTotalCount >= iDepleteCount)
                {
                    return 0;
                }
                else
                {
                    return (iDepleteCount - heroTalentInfo.TalentStoneTotalCount);
                }
            }
            return 0;
        }

        /// <summary>
        /// Sets the button alpha and restarts the button-effect coroutine; the coroutine is started
        /// only while the object is active.
        /// </summary>
        private void _SetActivedButtonState(bool bActived)
        {
            HeroTalentInfo info = TalentSystem.GetInstance().GetTalentInfoByHeroID(currentHeroID);
            if (mActive)
            {
                mActive.alpha = !bActived ? CAN_NOT_ALPHA : 1.0f;
            }

            if (gameObject.activeSelf)
            {
                StopCoroutine("_SetActiveButtonEffect");
                StartCoroutine("_SetActiveButtonEffect", bActived);
            }
        }

        /// <summary>
        /// Turning the effect off and back on after the frame ends restarts its animation, and the
        /// button sound plays; when not activatable the effect is simply hidden.
        /// </summary>
        private IEnumerator _SetActiveButtonEffect(bool bActived)
        {
            if (bActived)
            {
                if (objActiveButtonEffect != null)
                {
                    objActiveButtonEffect.SetActive(false);
                    yield return new WaitForEndOfFrame();
                    objActiveButtonEffect.SetActive(true);
                    AudioController.GetInstance().PlayAudio(ActiveButtonEffectAudioID);
                }
            }
            else
            {
                if (objActiveButtonEffect != null)
                {
                    objActiveButtonEffect.SetActive(false);
                }
            }
        }

        /// <summary>
        /// An empty message hides the warning label; any other text shows it.
        /// </summary>
        private void _SetWarning(string msg)
        {
            if (msg == string.Empty)
            {
                NGUITools.SetActive(lbWarning.cachedGameObject, false);
            }
            else
            {
                NGUITools.SetActive(lbWarning.cachedGameObject, true);
                lbWarning.text = msg;
            }
        }

        /// <summary>
        /// Lights the effect only when the selected slot still shows this talent and the given hero
        /// is the one shown.
        /// </summary>
        private void _SetActiveTalentEffect(int heroId, int talentId)
        {
            if (currentSelectedTalentItem != null && currentSelectedTalentItem.talentID == talentId && currentHeroID == heroId)
            {
                currentSelectedTalentItem.SetActiveEffect(true);
            }
        }

        /// <summary>
        /// A reset counts as complete once the current active list is at least as long as the
        /// backup; e.g. backup 4 and current 2 fails. Missing lists fail.
        /// </summary>
        private bool _CheckResetIsSuccess(int heroId)
        {
            List<int> olds = _GetHeroActivedListBackupByHeroID(heroId);
            List<int> news = _GetHeroActivedListByHeroID(heroId);
            if (olds != null && news != null && olds.Count <= news.Count)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// On success the new active list of iResetHeroID is sent with the chip cost type;
        /// otherwise the local list is re-synced from its backup and the change notification
        /// redraws the hero.
        /// </summary>
        private void _ModifyNewActivedList(int heroId, bool bSuccess)
        {
            HeroTalentInfo info = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            if (bSuccess)
            {
                TalentSystem.GetInstance().RequestResetHeroTalent(ResetTalentCostType.ResetTalentCostChip, iResetHeroID, info.ActivedTalentList);
            }
            else
            {
                if (info != null)
                {
                    info.SyncActivedList(true);
                }

                _NotifyHeroTalentInfoChanged(iResetHeroID);
            }
        }

        /// <summary>
        /// Reset is offered only when the hero has at least one activated talent.
        /// </summary>
        private bool _CheckIsReset(int heroId)
        {
            List<int> dataList = _GetHeroActivedListByHeroID(heroId);

            return dataList != null && dataList.Count > 0 ? true : false;
        }

        /// <summary>
        /// Dims the Reset button to CAN_NOT_ALPHA when a reset is not possible.
        /// </summary>
        private void _SetResetButtonState(bool bReset)
        {
            if (mReset != null)
            {
                mReset.alpha = !bReset ? CAN_NOT_ALPHA : 1.0f;
            }
        }

        /// <summary>
        /// Shows one dialog for the first check that fails, in this order: hero not owned or
        /// without info (string 31), cluster condition (error 154), Star state (string 30), already
        /// active (error 153), too few stones and chips (error 155). Nothing is shown when all
        /// pass; Lock or Inactive state produce no message here.
        /// </summary>
        private void _ShowActiveTalentMessageInfo(int heroId, int talentId)
        {
            HeroTalentInfo info = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            if (info != null)
            {
                if (!info.IsOwn)
                {
                    string message = UIStringHelper.GetUIStringInfo(31);
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message);
                    return;
                }
            }
            else
            {
                string message = UIStringHelper.GetUIStringInfo(31);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message);
                return;
            }

            bool bFillCondition = _CheckIsFillCondition(heroId, talentId);
            if (!bFillCondition)
            {
                string message = UIStringHelper.GetErrorInfo(154);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message);
                return;
            }

            HeroTalentState state = _GetHeroTalentState(heroId, talentId);
            if(state == HeroTalentState.Star)
			{
				string message = UIStringHelper.GetUIStringInfo(30);
				PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message);
                return;
            }
			else if(state == HeroTalentState.Actived || state == HeroTalentState.Active)
			{
				string message = UIStringHelper.GetErrorInfo(153);
				PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message);
                return;
			}

            bool bFillDeplete = _CheckIsFillTalentStone(heroId, talentId);
            if (!bFillDeplete)
            {
                string message = UIStringHelper.GetErrorInfo(155);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message);
                return;
            }
        }

        /// <summary>
        /// Clears the hero's list marker only when GainWarnManager lists that hero.
        /// </summary>
        private void _CancelHeroWarn(int heroId)
        {
            IList<int> list = GainWarnManager.GetInstance().HeroTalentList;
            if (list.Contains(heroId))
            {
                if (heroListPanel != null)
                {
                    heroListPanel.SetHeroWarn(heroId, false);
                }
            }
        }
        #endregion

        #region Help
        /// <summary>
        /// Rebuilds the cluster-state map, then sets each frame for clusters up to 5: Active, Next,
        /// Inactive, and Star or Lock each get their configured alpha; any other state gives 0.
        /// </summary>
        private void _SetFrameAlpha(int heroId)
        {
            _SetHeroTalentRankState(heroId);

            foreach (int key in mHeroTalentRankState.Keys)
            {
                if (key <= 5)
                {
                    HeroTalentState talentState = mHeroTalentRankState[key];
                    float alpha = 0;
                    if (talentState == HeroTalentState.Active)
                    {
                        alpha = fActivedAlpha;
                    }
                    else if (talentState == HeroTalentState.Next)
                    {
                        alpha = fCanActivedApha;
                    }
                    else if (talentState == HeroTalentState.Inactive)
                    {
                        alpha = fFutureActivedAlpha;
                    }
                    else if (talentState == HeroTalentState.Star)
                    {
                        alpha = fLockAlpha;
                    }
                    else if (talentState == HeroTalentState.Lock)
                    {
                        alpha = fLockAlpha;
                    }

                    // Several talents can share a cluster; the last one written by
                    // _SetHeroTalentRankState decides the frame.
                    wgtFrames[key - 1].alpha = alpha;
                }
            }
        }

        /// <summary>
        /// Actived is folded into Active so both get the same frame alpha; a hero without talent
        /// info gets Lock for every configured cluster.
        /// </summary>
        private void _SetHeroTalentRankState(int heroId)
        {
            List<TalentData> talentData = TalentDataManager.GetInstance().GetDataListByHeroID(heroId);
            HeroTalentInfo info = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
            if (info != null)
            {
                if (talentData != null)
                {
                    for (int i = 0, max = talentData.Count; i < max; i++)
                    {
                        TalentData data = talentData[i];
                        if (data != null)
                        {
                            int iCluster = data.Cluster;
                            HeroTalentState iState = info.GetTalentState(data.TalentID);
                            if (iState == HeroTalentState.Actived)
                            {
                                iState = HeroTalentState.Active;
                            }
                            _SetHeroTalentRankState(iCluster, iState);
                        }
                    }
                }
            }
            else
            {
                if (talentData != null)
                {
                    for (int i = 0, max = talentData.Count; i < max; i++)
                    {
                        TalentData data = talentData[i];
                        if (data != null)
                        {
                            int iCluster = data.Cluster;
                            _SetHeroTalentRankState(iCluster, HeroTalentState.Lock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-null slot showing the talent, or null when none does.
        /// </summary>
        private TalentItem _GetTalentItemByTalentID(int talentId)
        {
            for (int i = 0, max = mTalentItems.Length; i < max; i++)
            {
                TalentItem item = mTalentItems[i];
                if (item != null)
                {
                    if (item.talentID == talentId)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
        #endregion

        #region 辅助事件
        /// <summary>
        /// Inserts or overwrites the state for a cluster key.
        /// </summary>
        private void _SetHeroTalentRankState(int rank, HeroTalentState state)
        {
            if (mHeroTalentRankState.ContainsKey(rank))
            {
                mHeroTalentRankState[rank] = state;
            }
            else
            {
                mHeroTalentRankState.Add(rank, state);
            }
        }
        #endregion

        /// <summary>
        /// Sends the activation request for the current hero and talent and lights its effect, the
        /// same pair of calls made after the chip-cost confirmation.
        /// </summary>
        private void arp()
        {
            TalentSystem.GetInstance().RequestActiveTalent(currentHeroID, currentTalentID, (byte)mCurrentActiveCostType);
            _SetActiveTalentEffect(currentHeroID, currentTalentID);
        }
    }
}
