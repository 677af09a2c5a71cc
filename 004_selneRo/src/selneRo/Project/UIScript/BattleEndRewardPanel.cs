/*
 * Runs the post-battle reward screen: when shown, it reads the current combat report into its
 * fields, marks win or loss, fills honor, gold, drop items and double-card state, then plays a
 * coroutine-driven animation sequence. The fields filled by _GetReporterInfo are read by every
 * later step, so _InitWhenShow must call _GetReporterInfo, then _SetResult, then UpdateRewardInfo
 * in that order. Pressing continue, the back key or observer mode asks the power system for the
 * battle award. When the award notification arrives, or at once when offline, in replay or in LBS
 * mode, the panel hides itself and opens the results panel for the current player-number mode.
 * Listeners are added in Initialize and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using galvaTra;
using galvaTra.Charactor;
using galvaTra.Audio;
using cybeZo;
using UnityEngine;
using galvaTra.MemCache.GameObjectCachePool;
using selneRo.Others;
using selneRo.Project.Assets.Scripts.RemoteScript;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;


namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Setup is split between Awake, which reads the data component, and Initialize, which finds
    /// child objects, adds listeners and loads score limits; Show then rebuilds the displayed state
    /// every time the panel opens.
    /// </summary>
    public class BattleEndRewardPanel : NGUIBasePanel
    {
        /// <summary>
        /// Continue-button caption, used when _SetGetAwardState finds the reward can be claimed;
        /// strGiveUp below is used otherwise.
        /// </summary>
        String strGoOn = UIHelper.getString(155);
        String strGiveUp = UIHelper.getString(156);
        //英雄
        UITexture[] mHeroTexs = new UITexture[1];          //胜利一个玩家。

        /// <summary>
        /// Label showing the honor change; filled by UpdateRewardInfo with a "+" sign for values of
        /// zero or more.
        /// </summary>
        UILabel lbHonorValue;
        /// <summary>
        /// Designer-side data component on the same GameObject, read in Awake for labels and audio
        /// IDs and used as the source of the animation callback event.
        /// </summary>
        XDataBattleEndRewardPanel baseType;
        bool bInit = false;          //是否初始化。
        int iHonorValue = 0;          //得到积分数。

        /// <summary>
        /// Gold shown on a claimable reward; for non-FreeForAll battles it is also copied into
        /// iNoPowerGold, so both branches of _SetReward show the same amount.
        /// </summary>
        int iGold = 0;          //获取的金币数量
        int iCostPower = 0;          //消耗的体力
        /// <summary>
        /// Gold passed to the reward display in place of iGold when bGetAward is false.
        /// </summary>
        int iNoPowerGold = 0;          //失败返回的金币  
        int iFirstWinGold = 0;                    //第一次反回的金币数量
        int iPromiseFirstWinGold = 0;         //承诺金币数。

        /// <summary>
        /// After _GetReporterInfo in FreeForAll mode this field refers to the report's own
        /// dictionary, not a copy; its Count also limits how many item sounds PlayAnimationCallback
        /// plays.
        /// </summary>
        Dictionary<int, int> mDropRewardDic = new Dictionary<int, int>();       //掉落的物品奖励

        BattleEndReason mReason;          //失败的原因

        /// <summary>
        /// Month-card charge entry found by _SetDoubleCardInfo; the buy-button handler reads its ID
        /// and price type.
        /// </summary>
        selneRo.DataManager.ChargeItemData mDoubleCardData = null;

        /// <summary>
        /// Set only at the end of _PlayAnimation, so UpdateRewardInfo starts the sequence at most
        /// once after it has fully finished.
        /// </summary>
        bool bPlay = false;           //是否有动画的播放。
        bool bGetAward = false;          //是否获得物品。
        /// <summary>
        /// From the report's IsDouble flag in FreeForAll mode, forced false otherwise; adds one to
        /// the doubling count in _SetReward and selects the double animation branch.
        /// </summary>
        bool bHaveDouble = false;          //是否有双倍翻倍卡的可用情况。
        /// <summary>
        /// True when either first-win gold or promised first-win gold is positive.
        /// </summary>
        bool bFirstWin = false;          //是否为第一次赢。
        bool bIdle = false;                 //是否为挂机模式的状态。
        bool bHaveReward = false;
        /// <summary>
        /// Latches on the first charge result so the buy-card animation plays only once; nothing in
        /// this class clears it again.
        /// </summary>
        bool bRevBuyResult = false;//计费结果标注位

        /// <summary>
        /// Numeric result code from _GetReporterInfo cast to Combat_Result; _SetResult,
        /// _IsHaveReward and _SetHonorValueState branch on it.
        /// </summary>
        Combat_Result mResult;          //战斗的结果的情况。

        /// <summary>
        /// BattleEndRewardType component on the reward root; _SetReward passes every reward value
        /// to it.
        /// </summary>
        BattleEndRewardType CurrentRewardType;          //奖励
        Animation mAnimation;          //动画的面板

        /// <summary>
        /// Number of item sounds played so far; reset to zero on each Show.
        /// </summary>
        int index = 0;       //播放音效的下标
        //声音相关
        private int WinAudioID;
        /// <summary>
        /// Played by _SetResult on a loss, as WinAudioID is on a win.
        /// </summary>
        private int LoseAudioID;
        /// <summary>
        /// Played once per drop entry by PlayAnimationCallback.
        /// </summary>
        private int AwardItemAudioID;

        //积分的相关信息
        int iMaxScorePVE = 0;                  //PVE积分上限
        /// <summary>
        /// Score limits loaded in InitData; _SetHonorValueState uses the PVE, 1V1, 3V3 and Pro
        /// limits as range bounds for the no-honor warning.
        /// </summary>
        int iMaxScore1V1 = 0;                 //1V1积分上限
        int iMaxScore2V2 = 0;                 //2V2积分上限
        int iMaxScore3V3 = 0;                 //3V3积分上限
        int iMaxScorePro = 0;                 //专业积分上限


        //动画的名字
        string strEnterAnimation = "BattleRewardAnimation";
        /// <summary>
        /// Clip names looked up on mAnimation; each must exist as a state there because its length
        /// is read to time the waits in _PlayAnimation.
        /// </summary>
        string strDoubleAnimation = "BattleDoubleAnimation";
        string strNoPowerAnimation = "BattleNoPowerAnimation";
        string strBuyPowerAnimation = "BattleBuyPowerAnimation";
        string strFirstWinAnimation = "BattleFirstWinAnimation";
        string strChangeAnimation = "BattleChangeAnimation";
        string strDoubleCardAnimation = "BattleCardAnimation";
        string strBuyDoubleCardAnimation = "BattleBuyCardAnimation";
        string strNoRewardAnimation = "BattleOffLineAnimation";

        /// <summary>
        /// Gold multiplier from the report; values above 1 show the multiplier badge in
        /// _PlayAnimation and are passed on to the reward display.
        /// </summary>
        float mCoinTimes = 0;
        /// <summary>
        /// Grid that holds the multiplier badges; it is repositioned each time a badge is turned on
        /// or off so the visible ones close up.
        /// </summary>
        UIGrid mGrid;

        GameObject mDoubleObj;
        GameObject mCoinTimesObj;
        GameObject mActivityAwardTimesObj;

        /// <summary>
        /// Badge shown when a win double card applies, set in _PlayAnimation.
        /// </summary>
        GameObject mWinCardTag;
        UILabel mCoinTimesLabel;

        GameObject objWinTag;
        GameObject objLoseTag;
        GameObject objCanGetReward;
        GameObject objCannotGetReward;
        GameObject objRewardRoot;
        GameObject objHaveHonor;
        GameObject objNoHonor;
        GameObject objActor;
        /// <summary>
        /// Collider of the buy-card button; disabled when the month card is free so the button
        /// cannot be clicked.
        /// </summary>
        Collider mBuyDoubleCollider;
        GameObject objBuyDoubleFrame;
        /// <summary>
        /// Loading overlay created the first time continue is pressed and reused after that.
        /// </summary>
        LoadingGrayPanel mLoadingPanel;
        UILabel lbNoHonorWarn;
        UILabel lbGoOn;
        UILabel lbNoReward;
        UILabel lbDouleDesc;
        UILabel lbDouleTitle;
        UILabel lbMvpCoinAward;

        /// <summary>
        /// Helper created fresh in InitData; it supplies MVP data, win-card validity, activity
        /// multipliers, the no-reward warning and the hero textures.
        /// </summary>
        BaseBattleEnd mBattleEndData = null;

        /// <summary>
        /// Copies labels and audio IDs from the data component and subscribes to its animation
        /// callback before base setup runs; if the component is missing these fields stay unset.
        /// </summary>
        protected override void Awake()
        {
            baseType = gameObject.GetComponent<XDataBattleEndRewardPanel>();
            if (baseType != null)
            {
                this.enabled = baseType.enabled;
                lbHonorValue = baseType.HonorValue;
                WinAudioID = baseType.WinAudioID;
                LoseAudioID = baseType.LoseAudioID;
                AwardItemAudioID = baseType.AwardItemAudioID;
                lbMvpCoinAward = baseType.mvpCoinAward;
                baseType.AnimationCallback += PlayAnimationCallback;
            }
            base.Awake();
        }



        /// <summary>
        /// Clears pending resource loads, takes over the back key and disables both joysticks so
        /// battle input stops while the panel is up.
        /// </summary>
        public override void Show()
        {
            AbMgr.AbResMgr.Instance().ClearResLoadTask(true);
            base.Show();
            ThirdPtfMgr.Instance.bBattleEnd = true;
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);
            EasyJoystickNGUI.Instance("0").enabled = false;
            EasyJoystickNGUI.Instance("1").enabled = false;
            // Restarts item-sound counting for this showing.
            index = 0;
            if (this.gameObject.activeInHierarchy == true)
            {
                // Stops any earlier init or animation coroutine so a repeated Show does not run
                // two sequences at once.
                StopAllCoroutines();
                // Observer mode outside replay skips the reward step: it goes straight through the
                // continue path, then the init coroutine still starts.
                if (cybeZo.TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
                {
                    if (!TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Replay))
                    {
                        _OnClickGoOn(null);
                    }
                }
                // Started by name, so the coroutine is found by its method name string at run
                // time.
                StartCoroutine("_InitWhenShow");
            }
        }

        /// <summary>
        /// Gives the back key back and deactivates the main hero's character object so it does not
        /// stay in the scene behind the next panel.
        /// </summary>
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), this.gameObject.name);
            int m = cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID();
            DynamicCharactor dynamicCh = DynamicCharactorMgr.GetInstance().FindCharactor(m);
            if (dynamicCh != null && dynamicCh.gameObject != null)
                dynamicCh.gameObject.SetActive(false);
            return base.Hide();
        }

        /// <summary>
        /// Disposes the capitulate system and unsubscribes from every event this panel joined.
        /// </summary>
        protected override void OnDestroy()
        {
            TSingleton<selneRo.GameLogic.Others.CapitulateSystem>.GetInstance().Dispose();
            _RemoveListener();
            base.OnDestroy();
        }

        /// <summary>
        /// Components must be found before listeners are added and data is loaded, since later
        /// steps read the fields set here.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            _InitComponent();          //初始化面板。
            _InitListener();
            InitData();
        }




        /// <summary>
        /// Escape acts like the continue button, but only while ThirdPtfMgr reports that this panel
        /// holds back-key support.
        /// </summary>
        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                _OnClickGoOn(null);
            }
        }


        //初始化的面板
        void _InitComponent()
        {
            // Finds fixed child paths. Lookups that call .gameObject or GetComponent on Find
            // directly throw if the path is missing, so the prefab must contain them; the ones
            // checked for null are optional.
            Transform trans = transform;
            mAnimation = trans.animation;
            objRewardRoot = trans.Find("Content/Center2").gameObject;       //得到角色获取物品面板
            objWinTag = trans.Find("Victory").gameObject;                       //得到胜利的面板
            objLoseTag = trans.Find("Failure").gameObject;                     //得到失败的面板

            objHaveHonor = trans.Find("Content/Left").gameObject;             //获取的面板
            objNoHonor = trans.Find("Content/Left2").gameObject;              //未获取的面板
            lbGoOn = trans.Find("Bottom/Button_Return/Label").GetComponent <UILabel>();          //继续的按钮
            lbNoHonorWarn = trans.Find("Content/Left2/Label").GetComponent<UILabel>();          //获取积分的情况
            lbNoReward = trans.Find("Content/Center2/OffLine").GetComponent<UILabel>();


            GameObject objGoOn = trans.Find("Bottom/Button_Return").gameObject;                  //继续的
            if (objGoOn != null)
            {
                UIEventListener.Get(objGoOn).onClick = _OnClickGoOn;
            }


            // The buy-card button and its frame and label are optional; if the button is missing,
            // _SetDoubleCardInfo skips updating them.
            Transform buyCardBtn = trans.Find("Content/DoubleCard/BuyCardBtn");
            if (buyCardBtn != null)
            {
                mBuyDoubleCollider = buyCardBtn.collider;
                objBuyDoubleFrame = buyCardBtn.Find("Frame").gameObject;
                lbDouleDesc = buyCardBtn.Find("Label").GetComponent<UILabel>();
                UIEventListener.Get(buyCardBtn.gameObject).onClick = _OnClickBuyDoubleCard;
            }
            Transform doubleReward = trans.Find("Content/DoubleReward");
            if (doubleReward != null)
            {
                lbDouleTitle = doubleReward.Find("Label").GetComponent<UILabel>();
            }

            Transform toHero = trans.Find("Content/ToHero");
            if (toHero != null)
            {
                UIEventListener.Get(toHero.gameObject).onClick = _OnClickToHero;
            }

            Transform toCard = trans.Find("Content/ToCard");
            if (toCard != null)
            {
                UIEventListener.Get(toCard.gameObject).onClick = _OnClickToCard;
            }

            Transform grid = trans.Find("Content/Grid");
            if (grid)
            {
                mGrid = grid.GetComponent<UIGrid>();
            }

            grid = trans.Find("Content/Grid/DoubleReward");
            if (grid)
            {
                mDoubleObj = grid.gameObject;
            }

            grid = trans.Find("Content/Grid/DoubleGold");
            if (grid)
            {
                mCoinTimesObj = grid.gameObject;
                mCoinTimesLabel = grid.Find("Label").GetComponent<UILabel>();
            }

            // The activity multiplier badge is fetched with the helper method rather than a direct
            // Find.
            mActivityAwardTimesObj = GetObj("Content/Grid/DoubleActivities");

            mWinCardTag = UITools.GetUIGameObject(trans, "Content/Grid/DoubleBattle");

            UITexture texture = UITools.GetUIComponent<UITexture>(trans, "Content/Hero/Icon");
            // Only one hero texture slot exists, for the single winning player.
            mHeroTexs[0] = texture;
        }


        /// <summary>
        /// Charge results drive the buy-card animation, and the GetAward UI event ends the panel
        /// through _OnNotifyGetAwardResult.
        /// </summary>
        void _InitListener()
        {
            TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance().OnNotifyChargeResult += _OnNotifyChargeResult;
            TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_GetAward, _OnNotifyGetAwardResult);
        }

        /// <summary>
        /// Also drops the animation callback added in Awake; baseType must not be null when this
        /// runs.
        /// </summary>
        void _RemoveListener()
        {
            baseType.AnimationCallback -= PlayAnimationCallback;
            TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance().OnNotifyChargeResult -= _OnNotifyChargeResult;
            TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_GetAward, _OnNotifyGetAwardResult);
        }

        /// <summary>
        /// Each limit is read by ref from the level's global parameters, so any limit the level
        /// does not supply keeps its value of 0.
        /// </summary>
        void InitData()
        {
            mBattleEndData = new BaseBattleEnd();

            cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_MAX_SCORE_PVE, ref iMaxScorePVE);
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_MAX_SCORE_1V1, ref iMaxScore1V1);
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_MAX_SCORE_2V2, ref iMaxScore2V2);
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_MAX_SCORE_3V3, ref iMaxScore3V3);
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_MAX_SCORE_PRO, ref iMaxScorePro);

            // Asks for a fresh friend list while the reward screen is up.
            selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem.Instance.RequestNewFriendDataList();
        }

        /// <summary>
        /// Waits one end-of-frame while bInit is false so drop-item processing finishes before the
        /// report is read.
        /// </summary>
        IEnumerator _InitWhenShow()
        {
            if (!bInit)
            {
                //保证dropitem里处理都执行完了
                yield return new WaitForEndOfFrame();
            }
            _GetReporterInfo();
            _SetResult(this.mResult);
            UpdateRewardInfo();
            // A replay has no server award step, so it finishes at once as if the award had
            // arrived.
            if (cybeZo.TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Replay))
            {
                _OnNotifyGetAwardResult(0);
            }
        }

        /// <summary>
        /// Can be called again after the first showing; it rebuilds labels and rewards, but the
        /// animation sequence starts only while bPlay is still false and the panel is active.
        /// </summary>
        public void UpdateRewardInfo()
        {
            _SetGetAwardState();

            if (lbHonorValue)
            {
                // Zero or positive values get an explicit plus sign, for example 0 becomes "+0"
                // and 12 becomes "+12", while -5 stays "-5".
                if (iHonorValue >= 0)
                {
                    lbHonorValue.text = String.Format("+{0}", iHonorValue);
                }
                else
                {
                    lbHonorValue.text = String.Format("{0}", iHonorValue);
                }
            }

            SetHeroTexture();

            // Must follow _SetGetAwardState, because bGetAward chooses which gold value _SetReward
            // passes.
            _SetReward(objRewardRoot, mDropRewardDic);

            _SetHonorValueState(iHonorValue);

            if (bPlay == false && gameObject.activeInHierarchy == true)
            {
                StartCoroutine(_PlayAnimation(bHaveDouble, bGetAward, bFirstWin));
            }
        }

        /// <summary>
        /// Invoked from the data component's animation event; plays the item sound only for as many
        /// calls as there are drop entries. With 3 drops, the first three calls play and later
        /// calls are silent.
        /// </summary>
        public void PlayAnimationCallback()
        {
            int count = mDropRewardDic.Count;
            if (index < count)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(AwardItemAudioID);
                index++;
            }
        }


        /// <summary>
        /// A result that is neither win nor lose changes neither tag and plays no result sound, but
        /// the reward flag and card info are still updated.
        /// </summary>
        void _SetResult(Combat_Result result)
        {
            if (result == Combat_Result.COMBAT_WIN)
            {
                objWinTag.SetActive(true);
                objLoseTag.SetActive(false);
                cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(WinAudioID);

                // Multi-player PVE wins add a second sound after the win sound.
                if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Multi_PVE)
                {
                    TSingleton<AudioController>.GetInstance().PlayAudio(3811);      //PVE的声音播报
                }
            }
            else if (result == Combat_Result.COMBAT_LOSE)
            {
                objWinTag.SetActive(false);
                objLoseTag.SetActive(true);
                cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(LoseAudioID);
            }
            // Depends on mResult, mReason, iGold and bIdle, so _GetReporterInfo must have run
            // first.
            bHaveReward = _IsHaveReward();

            //是否显示双倍翻倍卡
            _SetDoubleCardInfo();
        }

        /// <summary>
        /// Returns false for single PVE, multi PVE on the POSITIVE team, idle mode, ZOMBIE team
        /// mode, or a loss by quitting with no gold; for example a loss with reason QuitBattle and
        /// iGold 0 gives no reward, while the same loss with iGold 10 does.
        /// </summary>
        bool _IsHaveReward()
        {
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Single_PVE
                || (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Multi_PVE && cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.POSITIVE)
                || bIdle || cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.ZOMBIE
                || (mResult == Combat_Result.COMBAT_LOSE && mReason == BattleEndReason.QuitBattle && iGold <= 0)
                )
            {
                return false;
            }
            return true;
        }

        void _SetDoubleCardInfo()
        {

            // Looks up the month-card charge entry and stores it in mDoubleCardData; bValid
            // reports whether one was found.
            bool bValid = TSingleton<selneRo.DataManager.ChargeDataManager>.GetInstance().GetDataByFunc(item => item.chargeType == selneRo.DataManager.ChargeType.ChargeType_MonthCard, ref mDoubleCardData);
            //设置界面上文字信息
            string title = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(565);      //未购买双倍翻倍卡
            // The title is set even when no card is found; an empty lookup result leaves the label
            // unchanged.
            if (lbDouleTitle != null && title != string.Empty)
            {
                lbDouleTitle.text = title;
            }
            if (bValid)
            {
                string desc = string.Empty;
                // A free card disables the buy button and hides its frame; a priced card turns
                // both on, and each case gets its own description string.
                if (mDoubleCardData.PriceType == selneRo.DataManager.ChargePriceType.PTPT_FREE)
                {
                    desc = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(441);
                    if (mBuyDoubleCollider != null)
                        mBuyDoubleCollider.enabled = false;
                    if (objBuyDoubleFrame != null)
                        objBuyDoubleFrame.SetActive(false);
                }
                else
                {
                    desc = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(442);
                    if (mBuyDoubleCollider != null)
                        mBuyDoubleCollider.enabled = true;
                    if (objBuyDoubleFrame != null)
                        objBuyDoubleFrame.SetActive(true);
                }
                if (lbDouleDesc != null)
                {
                    lbDouleDesc.text = desc;
                }
            }

        }

        /// <summary>
        /// Sets the continue caption and bGetAward together, so the button text always matches
        /// which gold amount _SetReward shows.
        /// </summary>
        void _SetGetAwardState()
        {
            if (_CheckIsCanGetReward())
            {

                if (lbGoOn)
                {
                    lbGoOn.text = strGoOn;
                }

                bGetAward = true;
            }
            else
            {

                if (lbGoOn)
                    lbGoOn.text = strGiveUp;

                bGetAward = false;
            }

            if (mBattleEndData != null)
            {
                // The MVP label appears only when the MVP ID is positive and matches the local
                // character; an ID of 0 always hides it.
                if (mBattleEndData.MvpCharID > 0 && mBattleEndData.MvpCharID == TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charId)
                {
                    UITools.SetActive(lbMvpCoinAward, true);
                    if (lbMvpCoinAward != null)
                    {
                        lbMvpCoinAward.text = string.Format("MVP +{0}", mBattleEndData.MvpCoinAward);
                    }
                }
                else
                {
                    UITools.SetActive(lbMvpCoinAward, false);
                }
            }
        }

        /// <summary>
        /// Picks the first matching reason in this order: single PVE, multi PVE on POSITIVE,
        /// ZOMBIE, a loss by quitting with no gold, then idle. If none matches, the label is set to
        /// an empty string.
        /// </summary>
        void _SetNoRewardReason()
        {
            string warnString = string.Empty;
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Single_PVE)
                warnString = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(1011);
            else if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Multi_PVE && cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.POSITIVE)
                warnString = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(1012);
            else if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.ZOMBIE)
                warnString = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4156);
            else if (mResult == Combat_Result.COMBAT_LOSE && mReason == BattleEndReason.QuitBattle && iGold <= 0)
                warnString = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4157);
            else if (bIdle)
                warnString = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(1009);

            if (lbNoReward != null)
                lbNoReward.text = warnString;
        }


        /// <summary>
        /// Only a win with zero honor outside idle mode shows the no-honor panel; every other win
        /// and every loss shows the honor panel, and any other result leaves both as they were.
        /// </summary>
        void _SetHonorValueState(int honorValue)
        {
            if (mResult == Combat_Result.COMBAT_WIN)
            {
                if (honorValue == 0 && !bIdle)
                {
                    objNoHonor.SetActive(true);
                    objHaveHonor.SetActive(false);
                    // Reports the player's total honor to the Game Center leaderboard, then picks
                    // a warning by range. For example, with PVE limit 1000 and 1V1 limit 2000, a
                    // score of 1500 picks string 27; a score below the PVE limit matches no range
                    // and leaves the text empty.
                    int tScore = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charHonorValue;
                    GameCenter.ReportScore("aoa_leaderboard_online", tScore);
                    string strNoHonorWarn = string.Empty;
                    if (tScore >= iMaxScorePVE && tScore < iMaxScore1V1)
                        strNoHonorWarn = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(27);
                    else if (tScore >= iMaxScore1V1 && tScore < iMaxScore3V3)
                        strNoHonorWarn = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(26);
                    else if (tScore >= iMaxScore3V3 && tScore < iMaxScorePro)
                        strNoHonorWarn = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(25);
                    // Offline mode replaces whatever range message was chosen.
                    if (TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().OffLine)
                    {
                        strNoHonorWarn = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3272);
                    }
                    if (lbNoHonorWarn != null)
                    {
                        lbNoHonorWarn.text = strNoHonorWarn;
                    }
                }
                else
                {
                    objNoHonor.SetActive(false);
                    objHaveHonor.SetActive(true);
                }
            }
            else if (mResult == Combat_Result.COMBAT_LOSE)
            {
                objNoHonor.SetActive(false);
                objHaveHonor.SetActive(true);
            }
        }

        /// <summary>
        /// doubleCount is 1 when the report's double flag is set, plus 1 more when the win card is
        /// valid and the user has at least one; with both it is 2. Claimable rewards show iGold,
        /// otherwise iNoPowerGold.
        /// </summary>
        void _SetReward(GameObject root, Dictionary<int, int> rewardDic)            //用来设置物品的信息
        {
            CurrentRewardType = root.GetComponent<BattleEndRewardType>();
            float doubleCount = bHaveDouble ? 1 : 0;
            if (mBattleEndData != null && mBattleEndData.IsValidOfWinCard)
            {
                doubleCount += TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charWinDoubleCardCount > 0 ? 1 : 0;
            }
            if (bGetAward)
            {
                CurrentRewardType.UpdateRewardInfo(bGetAward, doubleCount, iFirstWinGold, iPromiseFirstWinGold, iGold, mCoinTimes, rewardDic);
            }
            else
            {
                CurrentRewardType.UpdateRewardInfo(bGetAward, doubleCount, iFirstWinGold, iPromiseFirstWinGold, iNoPowerGold, mCoinTimes, rewardDic);
            }
        }

        /// <summary>
        /// Plays the enter clip and waits its length, then the double or first-win and card clips,
        /// each wait using the clip's own length. Without rewards it shows the no-reward warning
        /// instead. bPlay is set at the end even when mAnimation is null.
        /// </summary>
        IEnumerator _PlayAnimation(bool bDouble, bool bCanGet, bool bFirstWin)
        {
            if (mAnimation != null)
            {
                if (bHaveReward)
                {
                    // A multiplier of 2, for example, shows the text 2 followed by UI string 4160
                    // on the gold badge.
                    if (mCoinTimes > 1)
                    {
                        if (mCoinTimesLabel)
                        {
                            mCoinTimesLabel.text = String.Format("{0}{1}", mCoinTimes, selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4160));
                        }

                        if (mCoinTimesObj)
                        {
                            mCoinTimesObj.SetActive(true);
                        }

                        if (mGrid)
                        {
                            mGrid.Reposition();
                        }
                    }
                    if (mBattleEndData != null)
                    {
                        if (mActivityAwardTimesObj)
                        {
                            // The activity badge is visible only while activityAwardTimes is
                            // positive.
                            mActivityAwardTimesObj.SetActive(mBattleEndData.activityAwardTimes > 0);
                        }
                        if (mGrid)
                        {
                            mGrid.Reposition();
                        }
                    }

                    selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strEnterAnimation, true);
                    float enterAnimLength = mAnimation[strEnterAnimation].length;
                    yield return new WaitForSeconds(enterAnimLength);
                    // The win card counts only when the user holds at least one and the battle
                    // data marks it valid.
                    bool bWinCard = TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charWinDoubleCardCount > 0
                        && (mBattleEndData != null && mBattleEndData.IsValidOfWinCard);
                    if (bDouble || bWinCard)
                    {
                        if (mDoubleObj)
                        {
                            // The double-reward badge follows only the report's double flag; the
                            // win-card badge is set separately, so either can show alone.
                            mDoubleObj.SetActive(bDouble);
                        }
                        UITools.SetActive(mWinCardTag, bWinCard);
                        if (mGrid)
                        {
                            mGrid.Reposition();
                        }
                        selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strDoubleAnimation, true);
                        float doubleAnimLength = mAnimation[strDoubleAnimation].length;
                        yield return new WaitForSeconds(doubleAnimLength);
                        if (bCanGet)
                        {
                            if (bFirstWin)
                            {
                                // Extra 0.6 s pause so the first-win clip starts after the double
                                // clip has settled.
                                yield return new WaitForSeconds(0.6f);
                                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strFirstWinAnimation, true);
                                float firstWinAnimLength = mAnimation[strFirstWinAnimation].length;
                                yield return new WaitForSeconds(firstWinAnimLength);
                            }

                        }
                        else
                        {
                            // When the reward can't be claimed, the no-power clip plays instead of
                            // the first-win clip.
                            selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strNoPowerAnimation, true);
                        }
                    }
                    else
                    {
                        if (bCanGet)
                        {
                            if (bFirstWin)
                            {
                                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strFirstWinAnimation, true);
                                float firstWinAnimLength = mAnimation[strFirstWinAnimation].length;
                                yield return new WaitForSeconds(firstWinAnimLength);
                            }

                            // FreeForAll combined with ZOMBIE skips the card clip; every other
                            // claimable case hides the hero textures and shows the card clip.
                            if (TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.FreeForAll && TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.ZOMBIE)
                            {
                                //战斗模式为死亡比赛或者乱斗 
                                //屏蔽翻倍卡
                            }
                            else
                            {
                                SetHeroTextureState(false);
                                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strDoubleCardAnimation, true);
                            }
                        }
                        else
                        {
                            selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strNoPowerAnimation, true);
                        }
                    }
                }
                else
                {
                    // The no-reward path shows BaseBattleEnd's warning string, or an empty one if
                    // no battle data exists.
                    if (lbNoReward != null)
                    {
                        lbNoReward.text = mBattleEndData != null ? mBattleEndData.GetWarnString() : string.Empty;
                    }
                    selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strNoRewardAnimation, true);
                    float NoRewardAnimLength = mAnimation[strNoRewardAnimation].length;
                    yield return new WaitForSeconds(NoRewardAnimLength);
                    // First-win gold is still animated after the no-reward clip, using the same
                    // 0.6 s pause.
                    if (iFirstWinGold > 0)
                    {
                        yield return new WaitForSeconds(0.6f);
                        selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strFirstWinAnimation, true);
                        float firstWinAnimLength = mAnimation[strFirstWinAnimation].length;
                        yield return new WaitForSeconds(firstWinAnimLength);
                    }
                }
            }

            bPlay = true;
        }


        /// <summary>
        /// FreeForAll battles read everything from the combat report, including win team, quit
        /// reason, drops and multiplier. Other modes compare the PVE report's winning team with the
        /// player's team, give code 1 for a match and 2 otherwise, and clear the double and idle
        /// flags. In that branch the drops, quit reason and multiplier keep whatever values they
        /// held before.
        /// </summary>
        void _GetReporterInfo()
        {
            int combat_Result = 0;

            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.FreeForAll)
            {
                selneRo.Project.Assets.Scripts.DataManager.CombatReporter.CombatReporterData reporterData = cybeZo.TSingleton<LevelInfoManager>.GetInstance().CurrentCombatReporterData;
                combat_Result = reporterData.GetValue((int)selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.CombatReportKeyDefine.CR_WIN_TEAM);
                iHonorValue = reporterData.GetValue((int)selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.CombatReportKeyDefine.CR_DeltaRattingPoint); ;         //获得积分信息。；
                iGold = reporterData.GetValue((int)selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.CombatReportKeyDefine.CR_PLAYER_OFFER_COIN);          //胜利后玩家获得的金币
                iCostPower = reporterData.GetValue((int)selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.CombatReportKeyDefine.CR_POWERCOST);          //此次战斗消耗的体力
                iNoPowerGold = reporterData.NoPowerCoinCount;                                                                                 //没有体力之后的返回值
                iFirstWinGold = reporterData.FirstWinCoinCount;                                                                                //胜利后的奖励
                mDropRewardDic = reporterData.DropRewardDataDic;                                                                              //获得的掉落物品。
                iPromiseFirstWinGold = reporterData.PromiseFirstWinCoinCount;                   //承诺奖励

                // For example, first-win gold 0 with promised gold 50 gives true; 0 and 0 gives
                // false.
                bFirstWin = !(iFirstWinGold <= 0 && iPromiseFirstWinGold <= 0) ? true : false;                       //是否有胜利的信息。
                bHaveDouble = reporterData.IsDouble;         //是否应用了双倍翻倍卡。
                bIdle = reporterData.IsIdle;
                // The quit value from the report is cast directly to BattleEndReason.
                mReason = (BattleEndReason)reporterData.GetValue((int)selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.CombatReportKeyDefine.CR_IS_QUIT);                       //获取战斗失败的情况信息，如果失败

                mCoinTimes = reporterData.coinTimes;
            }
            else
            {
                selneRo.Project.Assets.Scripts.DataManager.CombatReporter.CombatReporterData reporterData = cybeZo.TSingleton<LevelInfoManager>.GetInstance().CurrentCombatReporterData;

                iHonorValue = reporterData.GetValue((int)selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.CombatReportKeyDefine.CR_DeltaRattingPoint);
                iGold = reporterData.GetValue((int)selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.CombatReportKeyDefine.CR_PLAYER_OFFER_COIN);          //胜利后玩家获得的金币

                CombatEndArgs combatEndArgs = cybeZo.TSingleton<LevelInfoManager>.GetInstance().PVECombatReport;
                if (combatEndArgs.WinTeam == cybeZo.TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                {
                    combat_Result = 1;
                }
                else
                {
                    combat_Result = 2;
                }

                // Outside FreeForAll no power is spent, and the no-power gold equals the normal
                // gold.
                iNoPowerGold = iGold;
                iCostPower = 0;
                iFirstWinGold = reporterData.FirstWinCoinCount;                                                                                //胜利后的奖励
                iPromiseFirstWinGold = reporterData.PromiseFirstWinCoinCount;
                bFirstWin = !(iFirstWinGold <= 0 && iPromiseFirstWinGold <= 0) ? true : false;                       //是否有胜利的信息。
                bHaveDouble = false;         //是否应用了双倍翻倍卡。
                bIdle = false;
            }
            // The numeric code is cast straight to Combat_Result, so codes 1 and 2 must match that
            // enum's values.
            mResult = (Combat_Result)combat_Result;
            Debug.Log("bIdle =" + bIdle + "bHaveReward =" + bHaveReward + "Coin =" + iGold + "  NoPower=" + iNoPowerGold + "  FirstGold =" + iFirstWinGold);
        }

        bool _CheckIsCanGetReward()
        {
            return true;
        }

        /// <summary>
        /// Flushes some cached objects and saves the offline battle record, then opens the results
        /// prefab for the player-number mode; 3v3 and multi-player PVE also show the message-down
        /// panel, and any other mode opens no panel.
        /// </summary>
        void _ShowBattleEndPanel()
        {
            TSingleton<GameObjectCacheMgr>.GetInstance().WashSome();
            TSingleton<selneRo.RemoteScript.OfflineBattleResultMgr>.GetInstance().SaveRecordToFile();
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.SIGNLE_PVP)
            {
                UIManager.Instance.GetPanel<BattleEndPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleEnd_1v1_Prefab"], true).Show();                    //显示
            }
            else if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Double_PVP)
            {
                UIManager.Instance.GetPanel<BattleEndPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleEnd_2v2_Prefab"], true).Show();                    //显示
            }
            else if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Three_PVP)
            {
                UIManager.Instance.GetPanel<BattleEndPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleEnd_3v3_Prefab"], true).Show();                    //显示
                ShowMessageDownPanel();
            }
            else if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Multi_PVE)
            {
                UIManager.Instance.GetPanel<BattleEndPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleEnd_5v5_Prefab"], true).Show();                    //显示
                ShowMessageDownPanel();
            }
        }

        void ShowMessageDownPanel()
        {
            BaseBattleEnd.ShowMessageDownPanel();
        }

        //体力改变的处理函数。
        void _OnNotifyPowerChanged(int iCur, int iLast)
        {
            if (IsShow && bPlay)
            {
                UpdateRewardInfo();


                if (bGetAward)
                {
                    selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strBuyPowerAnimation, true);
                }
            }
        }

        /// <summary>
        /// Any result code is treated the same: the first result shows the hero textures and plays
        /// the buy-card clip, and later results are ignored.
        /// </summary>
        void _OnNotifyChargeResult(int resultCode)
        {
            if (!bRevBuyResult)
            {
                bRevBuyResult = true;
                SetHeroTextureState(true);
                if (mAnimation != null)
                {
                    selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strBuyDoubleCardAnimation, true);
                }
            }
        }

        /// <summary>
        /// In LBS mode a loss sets the pay count to 1 and the panel closes at once without a server
        /// request. Otherwise a loading overlay appears with a 10-second fallback hide, the award
        /// is requested, and power is spent if the reward is claimable.
        /// </summary>
        void _OnClickGoOn(GameObject go)
        {
            Debug.Log("BattleEndRewardPanel::_OnClickGoOn;isLBS=" + ZapyaAndroid.Instance.isLBS());
            if (ZapyaAndroid.Instance.isLBS())
            {
                if (cybeZo.TSingleton<LevelInfoManager>.GetInstance().WinTeam.Value != cybeZo.TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                    ZapyaAndroid.Instance.m_nPayCount = 1;

                _OnNotifyGetAwardResult(null);
            }
            else
            {
                if (mLoadingPanel == null)
                    mLoadingPanel = UIManager.Instance.GetPanel<LoadingGrayPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["LoadingGrayPanel"], true);
                if (mLoadingPanel != null)
                {
                    mLoadingPanel.Show();
                    StartCoroutine(DelayHideLoading(10.0f));
                }
                cybeZo.TSingleton<selneRo.GameLogic.Others.PowerSystem.PowerSystem>.GetInstance().RequestGetBattleAward();     //向服务器请求消息
                if (bGetAward)
                {
                    cybeZo.TSingleton<selneRo.GameLogic.Others.PowerSystem.PowerSystem>.GetInstance().BattleConsumePower(iCostPower);
                }
                if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Single_PVE)
                {
                    // Offline single PVE gets no server reply, so it finishes at once.
                    if (TSingleton<RemoteManager>.GetInstance().OffLine)
                        _OnNotifyGetAwardResult(0);
                }
            }
        }

        /// <summary>
        /// Opens the month-card purchase panel only for an entry with a positive ID that is not
        /// free; mDoubleCardData must already be set by _SetDoubleCardInfo.
        /// </summary>
        void _OnClickBuyDoubleCard(GameObject go)
        {
            if (mDoubleCardData.ID > 0 && mDoubleCardData.PriceType != selneRo.DataManager.ChargePriceType.PTPT_FREE)
            {
                UIManager.Instance.GetPanel<BuyMonthCardPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BuyMonthCardPanel"], true).Show(mDoubleCardData.ID);
            }
        }

        /// <summary>
        /// Shows the hero textures and plays the change clip; _OnClickToCard hides them and calls
        /// the same clip with false as the last argument.
        /// </summary>
        void _OnClickToHero(GameObject go)
        {
            if (mAnimation != null)
            {
                SetHeroTextureState(true);
                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strChangeAnimation, true);
            }
        }

        void _OnClickToCard(GameObject go)
        {
            if (mAnimation != null)
            {
                SetHeroTextureState(false);
                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strChangeAnimation, false);
            }
        }

        /// <summary>
        /// Shared end point for the server event, the replay case, the offline case and the LBS
        /// path: it hides the loading overlay and this panel, then opens the next results panel.
        /// The result value is read but does not change the flow.
        /// </summary>
        void _OnNotifyGetAwardResult(object param)
        {
            int result = param != null ? (int)param : 0;
            if (mLoadingPanel != null)
            {
                mLoadingPanel.Hide();
            }
            Hide();
            _ShowBattleEndPanel();
        }

        /// <summary>
        /// Backup for a missing award reply: the overlay hides after t seconds, while the panel
        /// itself stays open.
        /// </summary>
        IEnumerator DelayHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            if (mLoadingPanel != null)
                mLoadingPanel.Hide();
        }

        /// <summary>
        /// BaseBattleEnd fills the texture array it is given, which holds one slot here.
        /// </summary>
        private void SetHeroTexture()
        {
            if (mBattleEndData != null)
            {
                mBattleEndData.SetHeroTextures(mHeroTexs);
            }
        }

        /// <summary>
        /// Turns every hero texture on or off together; this is used when switching between the
        /// hero view and the card view.
        /// </summary>
        private void SetHeroTextureState(bool actived)
        {
            for (int i = 0, imax = mHeroTexs.Length; i < imax; i++)
            {
                UITools.SetActive(mHeroTexs[i], actived);
            }
        }
    }
}
