/*
 * Runs the end-of-battle results panel. Awake copies widget references from a sibling
 * XDataBattleEndPanel. Initialize hooks the buttons and system events and creates the
 * BaseBattleEnd holder that most setters read, and Show then fills the panel from that holder and
 * from global singletons such as the combat, user, ladder and corps managers. After this first
 * fill, the panel either plays a victory or failure intro animation or, in observer mode, goes
 * straight to OnNotifyGetAwardResult, which plays the team-size detail animation and fills the
 * buttons and per-player scores. Later charge, corps, record-stop and battle-end events refresh
 * parts of the panel in place, and Hide and OnDestroy undo the back-key registration and the
 * listeners.
 */
using System.Collections.Generic;
using PlayerUIManager;
using System;
using UnityEngine;
using selneRo.DataManager;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.GameLogic.Helper;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.PowerSystem;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.DataManager.Corps;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using galvaTra.Audio;
using cybeZo;
using System.Collections;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// NGUI panel whose widget fields start out null and are only filled in Awake from a sibling
    /// XDataBattleEndPanel. Any setter that runs without that component would dereference null
    /// widgets, so the component must sit on the same GameObject.
    /// </summary>
    public class BattleEndPanel : NGUIBasePanel
    {
        private GameObject VictoryFlag;
        private GameObject FailureFlag;
        private GameObject ObBattleResultRoot;
        private GameObject ObBattleRedVictoryFlag;
        private GameObject ObBattleBlueVictoryFlag;
        private GameObject RecordButton;

        private GameObject TeamRoot;

        private GameObject HonorRoot;

        private GameObject GradeRoot;

        private GameObject mShareEffectTag;

        private UIGrid AllRoot;
        private GameObject[] talentStoneItems;

        /// <summary>
        /// Parallel arrays for the stacked gold bar. Indexes 0 to 4 are the multiplier, double
        /// card, first win, activity and MVP segments, and goldTypeValue[5] is the base coin
        /// segment. SetGoldAward needs at least five flags and six values.
        /// </summary>
        private UIWidget[] goldTypeFlag;
        private UISprite[] goldTypeValue;
        private UILabel time;
        private UILabel warn;

        private UITexture heroTextures;
        private UILabel rewardGold;
        private UILabel heroExp;
        private UISprite heroExpFlag;

        private UITexture teamIcon;
        private UILabel teamExp;
        private UISprite teamExpFlag;
        private UISprite teamLv;

        private UILabel honorExp;
        private UILabel ladderType;
        private UISprite honorExpFlag;
        public UISprite honorLvDesc;
        public UITexture heroSkillHightLv; // 等级
        public UITexture laderFlag;        // 梯段图标
        private UITexture honorFlag;
        public UITexture leagueFlag;

        private UILabel jinjisai;
        /// <summary>
        /// One indicator per promotion match. SetPromotionInfo colours them and only touches them
        /// when the result array is no longer than this array.
        /// </summary>
        private UISprite[] jinjisaiFlag;

        private GameObject DoubleCardButton;
        private UISprite heroSkillSprit;
        private GameObject nextButton;

        private UILabel redScore;
        private UILabel blueScore;
        private GameObject[] playerItems;

        private GameObject wechatShareBtn;
        private GameObject facebookShareBtn;

        private GameObject reportButton;
        private GameObject addFriendButton;
        private GameObject backButton;

        #region variable
        /// <summary>
        /// Counts how many talent-stone sounds PlayAnimationCallback has already played. It stops
        /// advancing once it reaches the number of dropped stones, so each stone gets at most one
        /// sound.
        /// </summary>
        private int talentStoneAudioID = 0;
        private int mTalentStoneIndex = 0;
        /// <summary>
        /// Holds the battle results that almost every setter reads. InitData creates it once, and
        /// OnDestroy disposes it.
        /// </summary>
        private BaseBattleEnd mBattleEndData;

        /// <summary>
        /// Rank row picked by setHonor, set3v3Ladder or set5v5Ladder. setExpProgress reads it
        /// straight after, so those setters must assign it before calling setExpProgress.
        /// </summary>
        private DataManager.HonorData.PlayerHonorData m_honorData;

        /// <summary>
        /// Created lazily on the first continue click and reused after that. OnNotifyGetAwardResult
        /// or DelayHideLoading hides it, whichever runs first.
        /// </summary>
        private LoadingGrayPanel mLoadingPanel; //加载

        private CorpsInfo mMyCorpsInfo; //我的军团信息

        /// <summary>
        /// Filled by reference in SetDoubleCardInfo. _OnClickBuyDoubleCard reads its ID and price
        /// type, so the buy button only works after SetDoubleCardInfo has run.
        /// </summary>
        private ChargeItemData mDoubleCardData;

        /// <summary>
        /// Player rows sized to both teams, with ally and enemy rows packed one after the other
        /// (see DelayInit). It stays null when the player count is zero, and the friend, report and
        /// PvE handlers check for that.
        /// </summary>
        private BattleEndItem_UI[] mPlayers;
        private Animation mAnimation;
        private Animation  mReportAnimation;

        private UILabel nextTime;

        /// <summary>
        /// Gold amount that fills a bar completely. Every segment fill divides by it, so a total of
        /// 500 gives a fill of 0.5, and totals above 1000 give fills above 1.
        /// </summary>
        private float MaxGold = 1000f;

        /// <summary>
        /// Clip names on the Anima object. The first two are the intro clips chosen by
        /// PlayAnimation, and the four detail clips are chosen by team size in
        /// OnNotifyGetAwardResult, with 5v5 used for any size it does not name.
        /// </summary>
        private string ViectorAnima = "BattleWinStartNoTeamAnima";
        private string LoseAnimation = "BattleEndFailureAnima";
        private string m1V1Anima = "BattleWinNoTeamToDetails_1v1Anima";
        private string m2V2Anima = "BattleWinNoTeamToDetails_2v2Anima";
        private string m3V3Anima = "BattleWinNoTeamToDetails_3v3Anima";
        private string m5V5Anima = "BattleWinNoTeamToDetailsAnima";

        /// <summary>
        /// Audio ids passed to AudioController.PlayAudio. SetResult plays the open sounds when the
        /// result appears, and OnClickGoOn plays the close sounds when the player continues.
        /// </summary>
        private int winsoundOpen = 2037;
        private int winsoundClose = 2038;
        private int losesoundOpen = 2039;
        private int losesoundClocse = 2040;

        #endregion

        /// <summary>
        /// Copies every widget reference from the XDataBattleEndPanel on the same object, including
        /// its enabled state. Without that component all these fields stay null. The Anima child is
        /// looked up outside that branch, so it has to exist in the hierarchy either way.
        /// base.Awake runs last, so the base panel already sees the copied references.
        /// </summary>
        protected override void Awake()
        {
            XDataBattleEndPanel mBase = gameObject.GetComponent<XDataBattleEndPanel>();
            if (mBase != null)
            {
                enabled = mBase.enabled;
                VictoryFlag = mBase.VictoryFlag;
                FailureFlag = mBase.FailureFlag;
                ObBattleResultRoot = mBase.ObBattleResultRoot;
                ObBattleRedVictoryFlag = mBase.ObBattleRedVictoryFlag;
                ObBattleBlueVictoryFlag = mBase.ObBattleBlueVictoryFlag;
                RecordButton = mBase.RecordButton;
                talentStoneItems = mBase.talentStoneItems;
                goldTypeFlag = mBase.goldTypeFlag;
                goldTypeValue = mBase.goldTypeValue;
                time = mBase.time;
                warn = mBase.warn;
                mShareEffectTag = mBase.ShareEffectTag;
                GradeRoot = mBase.GradeRoot;
                heroTextures = mBase.heroTextures;
                leagueFlag = mBase.leagueFlag;
                rewardGold = mBase.rewardGold;
                laderFlag = mBase.laderFlag;
                heroExp = mBase.heroExp;
                heroExpFlag = mBase.heroExpFlag;
                honorLvDesc = mBase.honorLvDesc;
                heroSkillSprit = mBase.heroSkillSprit;
                teamIcon = mBase.teamIcon;
                teamExpFlag = mBase.teamExpFlag;
                teamLv = mBase.teamLv;
                teamExp = mBase.teamExp;
                ladderType = mBase.LadderType;
                TeamRoot = mBase.TeamRoot;
                honorExp = mBase.honorExp;
                honorExpFlag = mBase.honorExpFlag;
                honorFlag = mBase.honorFlag;

                jinjisai = mBase.jinjisai;

                heroSkillHightLv = mBase.heroSkillHightLv;
                jinjisaiFlag = mBase.jinjisaiFlag;
                DoubleCardButton = mBase.DoubleCardButton;
                nextButton = mBase.nextButton;
                redScore = mBase.redScore;
                blueScore = mBase.blueScore;
                playerItems = mBase.playerItems;
                wechatShareBtn = mBase.wechatShareBtn;
                facebookShareBtn = mBase.facebookShareBtn;
                reportButton = mBase.reportButton;
                addFriendButton = mBase.addFriendButton;
                backButton = mBase.backButton;
            }
            //播放动画
            mAnimation = transform.Find("Anima").GetComponent<Animation>();
            base.Awake();
        }
        /// <summary>
        /// show处理
        /// </summary>
        public override void Show()
        {
            base.Show();
            // Registers this instance for back-key handling under its instance id. Hide releases
            // the same registration, and Update checks it before treating Escape as a return.
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);
            InitShow();
        }

        /// <summary>
        /// Escape acts like the close button, but only while the platform manager reports back-key
        /// support for this instance.
        /// </summary>
        void Update()
        {

            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }

            // Auto-start countdown. nCurTime is the remaining seconds, NextGameTime minus the real
            // time elapsed since NextGameBeginTime. The label shows four less, and the panel
            // closes once fewer than five seconds remain. For example, with NextGameTime 15 and 7
            // s elapsed, nCurTime is 8 and the label shows 4; at 11 s elapsed nCurTime is 4, so
            // the panel closes as the label reaches 0.
            if (TSingleton<LevelInfoManager>.GetInstance().NextGameTime > 0)
            {
                int nCurTime = TSingleton<LevelInfoManager>.GetInstance().NextGameTime - (int)(Time.realtimeSinceStartup - TSingleton<LevelInfoManager>.GetInstance().NextGameBeginTime);
                if (nCurTime < 5)
                {
                    // This check repeats every frame while the time is under five seconds, so
                    // CloseBattleEndPanel may be called on more than one frame.
                    if (mBattleEndData != null)
                        mBattleEndData.CloseBattleEndPanel(transform);
                }
                if (nextTime != null)
                {
                    nextTime.text = string.Empty + (nCurTime - 4);
                }
            }
        }

        /// <summary>
        /// 隐藏处理
        /// </summary>
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            return base.Hide();
        }

        /// <summary>
        /// Runs the one-time setup. Listeners are bound before the data holder exists, so the
        /// handlers guard for a null mBattleEndData. The friend list request starts here so its
        /// data can arrive while the result is on screen.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            //绑定事件
            InitListener();
            //初始化数据
            InitData();
            FriendSystem.Instance.RequestNewFriendDataList();
        }

        /// <summary>
        /// Disposes the battle data and removes every subscription made in InitListener, so the
        /// singletons no longer call back into a destroyed panel. The texture references are then
        /// cleared.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mBattleEndData != null)
            {
                mBattleEndData.Dispose();
            }

            RemoveListener();
            base.OnDestroy();
            heroTextures = null;
            teamIcon = null;
            laderFlag = null;
            honorFlag = null;
            leagueFlag = null;
        }
        #region private_function
        /// <summary>
        /// Creates the data holder only once, so showing the panel again reuses it. When a video
        /// recording is set to stop at battle end and is still running, the recording is stopped
        /// here. StopRecordSuc then reacts if the platform reports that the stop succeeded.
        /// </summary>
        private void InitData()
        {
            if (mBattleEndData == null)
            {
                mBattleEndData = new BaseBattleEnd();
            }

            if (TSingleton<LevelInfoManager>.GetInstance().videoRecordState == VideoRecordState.RecordAndStop &&
                 SysServer.IsRecording())
            {
                SysServer.StopRecord();
            }

        }


        /// <summary>
        /// Sizes mPlayers to both teams and binds each row. Ally rows come from playerItems 0–4
        /// with even tags, and enemy rows from 5–9 with odd tags; rows beyond the team size are
        /// hidden. For example, if the number mode casts to 3, playerNum is 6: items 0–2 become
        /// mPlayers 0–2 with tags 0, 2, 4, items 3 and 4 are hidden, and items 5–7 map to mPlayers
        /// 3–5 with tags 1, 3, 5.
        /// </summary>
        private void DelayInit()
        {
            int playerNum = (int)TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatPlayerNumberMode(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode) * 2;
            // A zero count skips row setup entirely. mPlayers then stays null and all ten items
            // keep their prefab state.
            if (playerNum > 0)
            {
                mPlayers = new BattleEndItem_UI[playerNum];
                // The loop always walks ten items, so playerItems must hold ten entries whenever
                // playerNum is positive.
                for (int i = 0; i < 10; i++)
                {
                    if (i < 5)
                    {
                        if (i < playerNum / 2)
                        {
                            mPlayers[i] = playerItems[i].GetComponent<BattleEndItem_UI>();
                            mPlayers[i].Init((PlayerTag)(i * 2));
                        }
                        else
                        {
                            playerItems[i].SetActive(false);
                        }
                    }
                    else
                    {
                        if (i < 5 + playerNum / 2)
                        {
                            mPlayers[i - (5 - playerNum / 2)] = playerItems[i].GetComponent<BattleEndItem_UI>();
                            mPlayers[i - (5 - playerNum / 2)].Init((PlayerTag)((i - 5) * 2 + 1));
                        }
                        else
                        {
                            playerItems[i].SetActive(false);
                        }
                    }
                }
            }

            // Corps display. If the corps info is not cached yet, it is only requested here, and
            // OnNotifyCorpsInfoChanged draws the icon when the info arrives. Players outside a
            // corps get the team row hidden.
            if (TSingleton<CorpsSystem>.GetInstance().isJoinCorps)
            {
                if (TSingleton<CorpsSystem>.GetInstance().myCorpsInfo == null)
                {
                    TSingleton<CorpsSystem>.GetInstance().RequestCorpsBaseInfo(TSingleton<CorpsSystem>.GetInstance().myCorpsID);
                }
                else
                {
                    CorpsInfo corpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
                    SetTeamIcon(corpsInfo.level, corpsInfo.serverID, corpsInfo.iconID);
                }
            }
            else
            {
                TeamRoot.SetActive(false);
            }
        }
        /// <summary>
        /// 初始化展示
        /// </summary>
        private void InitShow()
        {
            if (gameObject.activeInHierarchy)
            {
                DelayInit();
            }

            // Clears pending resource loads, disables both virtual joysticks and destroys the
            // battle loading screen if one is still alive, so battle input and loading stop before
            // the results are drawn.
            AbMgr.AbResMgr.Instance().ClearResLoadTask(true);
            EasyJoystickNGUI.Instance("0").enabled = false;
            EasyJoystickNGUI.Instance("1").enabled = false;

            if (BattleLoading.ObjInstance != null)
            {
                Destroy(BattleLoading.ObjInstance);
            }
            InitUI();

            // Observers skip the victory or failure intro: the share buttons and centre content
            // are hidden, and the detail animation and scores start at once through the award
            // handler with a null parameter.
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                hideObGameObject();
                OnNotifyGetAwardResult(null);
            }
            else
            {
                PlayAnimation();
                //动画回调函数中，talentStoneAudioID++,以上过程都是为了播放天赋石音效
            }

            //通知新手引导结束
            if (PlayerPrefs.GetInt("GuideBegin", 0) == 1)
            {
                ThirdPtfMgr.Instance.EventNotifyCustom("guide-end", 1);
                PlayerPrefs.DeleteKey("GuideBegin");
            }

            if (PlayerPrefs.GetInt("ReportGuide", 0) == 1)
            {
                GameCenter.Report_guide();
                PlayerPrefs.DeleteKey("ReportGuide");
            } 
        }

        /// <summary>
        /// Wires every button. Only one share button is visible, chosen by the China server flag,
        /// but both lead to OnClickShare, which branches on the same flag. The replay button starts
        /// hidden and StopRecordSuc reveals it.
        /// </summary>
        private void initButtonEvent()
        {
            UIEventListener.Get(RecordButton).onClick = ReplayButtonClick;
            UIEventListener.Get(DoubleCardButton).onClick = _OnClickBuyDoubleCard;
            UIEventListener.Get(nextButton).onClick = OnClickGoOn;
            UIEventListener.Get(backButton).onClick = OnClickReturn;
            UIEventListener.Get(addFriendButton).onClick = OnClickAddFried;
            UIEventListener.Get(reportButton).onClick = OnClickReport;
            UIEventListener.Get(facebookShareBtn).onClick = OnClickShare;
            UIEventListener.Get(wechatShareBtn).onClick = OnClickShare;
            facebookShareBtn.SetActive(!TSingleton<ServerInfoManager>.GetInstance().IsChina);
            wechatShareBtn.SetActive(TSingleton<ServerInfoManager>.GetInstance().IsChina);
            GameObjectExtension.CustomSetActive(RecordButton, false);
        }

        /// <summary>
        /// Switches every player row into add-friend mode and moves the Select highlight to the
        /// friend button. It does nothing when mPlayers is null, for example in a zero-player mode.
        /// </summary>
        private void OnClickAddFried(GameObject go)
        {
            if (mPlayers != null)
            {
                addFriendButton.transform.Find("Select").gameObject.SetActive(true);
                reportButton.transform.Find("Select").gameObject.SetActive(false);
                foreach (BattleEndItem_UI item in mPlayers)
                {
                    item.SwitchAddFriend(true);
                }
            }
        }

        /// <summary>
        /// 购买双倍奖励
        /// </summary>
        /// <param name="go"></param>
        private void _OnClickBuyDoubleCard(GameObject go)
        {
            if (mDoubleCardData.ID > 0 && mDoubleCardData.PriceType != ChargePriceType.FreePrice)
            {
                UIManager.Instance.GetPanel<BuyMonthCardPanel>(UIPrefabManager.UIDefine["BuyMonthCardPanel"], true).Show(mDoubleCardData.ID);
            }
        }

        /// <summary>
        /// Applies a charge result to the panel. Only result code 0 changes anything, and the event
        /// is ignored while the panel object is inactive. Setting isHasDouble makes SetGoldAward
        /// add the double segment (c2 becomes 1), hides the buy button through SetDoubleCardInfo,
        /// and redraws the talent stones.
        /// </summary>
        private void OnNotifyChargeResult(int resultCode)
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            if (resultCode == 0)
            {
                mBattleEndData.isHasDouble = true;
                SetGoldAward();
                SetDoubleCardInfo();
                SetTalentStoneAward();
            }
        }


        /// <summary>
        /// 继续游戏
        /// </summary>
        /// <param name="go"></param>
        private void OnClickGoOn(GameObject go)
        {
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapMulityTeachMode)
            {
                TeachPanelShow();
                return;
            }

            // The loading panel is fetched once and reused. DelayHideLoading hides it after 10
            // seconds if no award result arrives first.
            if (mLoadingPanel == null)
            {
                mLoadingPanel = UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"], true);
            }
            if (null != mLoadingPanel)
            {
                mLoadingPanel.Show();
                StartCoroutine(DelayHideLoading(10.0f));
            }

            // The close sound follows the result shown: observers always hear the win close sound,
            // and players hear the lose close sound only for a failure.
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(winsoundClose);
            }
            else
            {
                if (mBattleEndData.battleResult == Combat_Result.Combat_Result_Failure)
                {
                    TSingleton<AudioController>.GetInstance().PlayAudio(losesoundClocse);
                }
                else
                {
                    TSingleton<AudioController>.GetInstance().PlayAudio(winsoundClose);
                }
            }
            //返回请求数据
            TSingleton<PowerSystem>.GetInstance().RequestGetBattleAward();
            TSingleton<CharInfoSystem>.GetInstance().RequestCharBaseInfo();
        }

        /// <summary>
        /// 举报这个人信息
        /// </summary>
        /// <param name="go"></param>
        private void OnClickReport(GameObject go)
        {
            if (mPlayers != null)
            {
                addFriendButton.transform.Find("Select").gameObject.SetActive(false);
                reportButton.transform.Find("Select").gameObject.SetActive(true);
                foreach (BattleEndItem_UI item in mPlayers)
                {
                    item.SwitchAddFriend(false);
                }
            }
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="go"></param>
        private void OnClickReturn(GameObject go)
        {
            if (mBattleEndData != null)
            {
                mBattleEndData.CloseBattleEndPanel(transform);

                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EUILogicEvent_GameToLogin, null);
            }
        }
        /// <summary>
        /// China servers open the share panel loaded from its prefab path. Other servers capture
        /// the screen first through the TakeScreenShot coroutine.
        /// </summary>
        private void OnClickShare(GameObject go)
        {
            if (TSingleton<ServerInfoManager>.GetInstance().IsChina)
            {
                UIManager.Instance.GetPanel<WeChatPanel>("UIPrefab/MainInterface/WeChatShare/WeChatPanel", true).Show();
            }
            else
            {
                StartCoroutine(TakeScreenShot());
            }
        }

        #region 教学返回
        /// <summary>
        /// Only the three listed teaching stages return to the hall through their tips manager. Any
        /// other stage value destroys the other objects but leaves no route out.
        /// </summary>
        private void TeachPanelShow()
        {
            // The training's panels (its shop, its tips) go with its end, as a battle's do when its end panel closes.
            mBattleEndData.DestroyOtherObject(transform.parent, transform, true);
            switch (TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value)
            {
                case BattleTeachSys.BattleTeachType.EteachOne:
                    BattleTeachBaseTipsManager.Instance.ReturnHall();
                    break;
                case BattleTeachSys.BattleTeachType.EteachTwo:
                    BattleTeachNormalTipsManager.Instance.ReturnHall();
                    break;
                case BattleTeachSys.BattleTeachType.EteachThree:
                    BattleTeachAdvanceTipsManager.Instance.ReturnHall();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Waits for the end of the frame, then renders the UI camera once into a 1280×672 render
        /// texture over a solid black background and copies the pixels into an RGB24 texture. The
        /// camera's target, clear flags and background colour are restored, the previously active
        /// render texture is put back, and the temporary render texture is destroyed.
        /// </summary>
        private IEnumerator TakeScreenShot()
        {
            yield return new WaitForEndOfFrame();
            Camera camOV = GameObject.Find("UI Root (2D)/Camera").camera;
            CameraClearFlags oldClearFlags = camOV.clearFlags;
            Color oldBackgroundColor = camOV.backgroundColor;
            camOV.clearFlags = CameraClearFlags.SolidColor;
            camOV.backgroundColor = Color.black;
            RenderTexture rt = new RenderTexture(1280, 672, 0);
            camOV.targetTexture = rt;
            camOV.Render();
            RenderTexture currentRT = RenderTexture.active;
            RenderTexture.active = rt;
            Texture2D imageOverview = new Texture2D(camOV.targetTexture.width, camOV.targetTexture.height, TextureFormat.RGB24, false);
            imageOverview.ReadPixels(new Rect(0, 0, camOV.targetTexture.width, camOV.targetTexture.height), 0, 0);
            imageOverview.Apply();
            camOV.targetTexture = null;
            camOV.clearFlags = oldClearFlags;
            camOV.backgroundColor = oldBackgroundColor;
            RenderTexture.active = currentRT;
            UnityEngine.Object.Destroy(rt);

            // The share is only built when the player's own combat entry exists, otherwise the
            // captured texture is not used. killNum stays 0 unless InitScore's callback sets the
            // main hero's kill count.
            CombatCharInfo charInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(TSingleton<UserData>.GetInstance().charId);
            if (charInfo != null)
            {
                FBSharePanel.ShareParam shareParam = new FBSharePanel.ShareParam();
                shareParam.heroID = charInfo.combatHero.hero_id;
                shareParam.killNum = 0;
                shareParam.tex = imageOverview;
               var  HeroScore = HeroScoreListener.Create(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID());
                if (HeroScore != null)
                {
                    HeroScore.InitScore(ScoreType.eScoreTypeMainHeroKillCount, (score) =>
                    {
                        shareParam.killNum = score;
                    });
                }
                UIManager.Instance.GetPanel<FBSharePanel>(UIPrefabManager.UIDefine["FBSharePanel"], true).OnShare(shareParam);
            }
        }

        /// <summary>
        /// Handler for the battle-end UI event, also called directly in observer mode. It hides the
        /// loading panel and picks the detail clip by team size, with any size other than 1v1, 2v2
        /// or 3v3 falling back to the 5v5 clip.
        /// </summary>
        private void OnNotifyGetAwardResult(object param)
        {
            if (mLoadingPanel != null)
            {
                mLoadingPanel.Hide();
            }
            string aniamtionName = string.Empty;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatPlayerNumberMode(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode) == CombatPlayerNumberMode.CombatPlayerNumberMode_1V1)
            {
                aniamtionName = m1V1Anima;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatPlayerNumberMode(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode) == CombatPlayerNumberMode.CombatPlayerNumberMode_2V2)
            {
                aniamtionName = m2V2Anima;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatPlayerNumberMode(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode) == CombatPlayerNumberMode.CombatPlayerNumberMode_3V3)
            {
                aniamtionName = m3V3Anima;
            }
            else
            {
                aniamtionName = m5V5Anima;
            }

            // If a clip is still playing, the method returns before SetButton and SetScore. In
            // that case the player rows and buttons are not filled by this call.
            if (mAnimation != null )
            {
                if(mAnimation.isPlaying == true)
                {
                    return;
                }

                UIAnimationHelper.Instance.PlayAnimation(mAnimation, aniamtionName, true);
            }

            SetButton();
            SetScore();
        }

        /// <summary>
        /// Corps updates for other corps are ignored. For the player's own corps, the cached info
        /// from CorpsSystem is read rather than the argument, and the team icon is drawn only when
        /// that cache is non-null.
        /// </summary>
        private void OnNotifyCorpsInfoChanged(CorpsInfo corps)
        {
            if (corps.corpsID == TSingleton<CorpsSystem>.GetInstance().myCorpsID)
            {
                mMyCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
                if (mMyCorpsInfo != null)
                {
                    SetTeamIcon(mMyCorpsInfo.level, mMyCorpsInfo.serverID, mMyCorpsInfo.iconID);
                }
            }
        }

        /// <summary>
        /// Marks the recording as stopped successfully and reveals the replay button that
        /// initButtonEvent hid.
        /// </summary>
        private void StopRecordSuc(string param)
        {
            TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.StopSuccess;
            if (RecordButton)
            {
                RecordButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shares the recording only if one exists, then hides the button so the same recording is
        /// not shared again from this panel.
        /// </summary>
        private void ReplayButtonClick(GameObject go)
        {
            if (SysServer.ExistRecord())
            {
                SysServer.ShareRecord();

                if (RecordButton)
                {
                    RecordButton.SetActive(false);
                }
            }
        }

        #endregion

        #region Listener

        /// <summary>
        /// Each subscription here has a matching removal in RemoveListener, with the same null
        /// check on ThirdPtfMgr. Both methods must be changed together.
        /// </summary>
        private void InitListener()
        {
            initButtonEvent();
            TSingleton<ChargeSystem>.GetInstance().OnNotifyChargeResult += OnNotifyChargeResult;
            if (ThirdPtfMgr.Instance != null)
            {
                ThirdPtfMgr.Instance.OnStopRecordSuc += StopRecordSuc;
            }

            TSingleton<CorpsSystem>.GetInstance().AddCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEvent_Function_BattleEnd, OnNotifyGetAwardResult);
        }

        private void RemoveListener()
        {
            TSingleton<ChargeSystem>.GetInstance().OnNotifyChargeResult -= OnNotifyChargeResult;

            if (ThirdPtfMgr.Instance != null)
            {
                ThirdPtfMgr.Instance.OnStopRecordSuc -= StopRecordSuc;
            }

            TSingleton<CorpsSystem>.GetInstance().RemoveCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_Function_BattleEnd, OnNotifyGetAwardResult);
        }

        #endregion

        #region ShowUI

        /// <summary>
        /// Shows the auto-start countdown only when a next game is scheduled and the AutoStart node
        /// exists next to the back button. nextTime is only assigned on that path, so Update skips
        /// the label otherwise. The setters then fill the rest of the panel from mBattleEndData and
        /// the singletons.
        /// </summary>
        private void InitUI()
        {
            if (backButton.transform.parent && backButton.transform.parent.FindChild("AutoStart"))
            {
                if (TSingleton<LevelInfoManager>.GetInstance().NextGameTime > 0)
                {
                    nextTime = backButton.transform.parent.FindChild("AutoStart/Num").GetComponent<UILabel>();
                    nextTime.text = string.Empty + TSingleton<LevelInfoManager>.GetInstance().NextGameTime;
                }
                else
                {
                    backButton.transform.parent.FindChild("AutoStart").gameObject.SetActive(false);
                }
            }

            SetHeroIcon();      //设置玩家头像
            SetDoubleCardInfo();//设置双倍
            SetResult();        //设置结果
            SetGoldAward();     //设置金钱奖励
            SetTimeInfo();      //设置战斗时间
            SetWarn();          //设置警告（断线后连接上的恢复信息）
            SetTalentStoneAward();
            SetHonor();
        }

        /// <summary>
        /// 观察时隐藏按钮
        /// </summary>
        private void hideObGameObject()
        {
            transform.Find("Anima/Center").gameObject.SetActive(false);
            wechatShareBtn.SetActive(false);
            facebookShareBtn.SetActive(false);
        }
        /// <summary>
        /// 设置比赛结果图片
        /// </summary>
        private void SetResult()
        {
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                if (mBattleEndData != null)
                {
                    VictoryFlag.SetActive(false);
                    FailureFlag.SetActive(false);
                    ObBattleResultRoot.SetActive(true);
                    TSingleton<AudioController>.GetInstance().PlayAudio(winsoundOpen);
                    // Only ECAMP_SPECIAL lights the red flag and only ECAMP_NORTH lights the blue
                    // one. Any other winCamp leaves both flags hidden.
                    ObBattleRedVictoryFlag.SetActive(mBattleEndData.winCamp == CampType.ECAMP_SPECIAL);
                    ObBattleBlueVictoryFlag.SetActive(mBattleEndData.winCamp == CampType.ECAMP_NORTH);
                }
            }
            else  
            {
                if (mBattleEndData != null)
                {
                    VictoryFlag.SetActive(mBattleEndData.battleResult == Combat_Result.Combat_Result_Success);
                    FailureFlag.SetActive(mBattleEndData.battleResult == Combat_Result.Combat_Result_Failure);

                    if (mBattleEndData.battleResult == Combat_Result.Combat_Result_Failure)
                    {
                        TSingleton<AudioController>.GetInstance().PlayAudio(losesoundOpen);
                    }
                    else
                    {
                        TSingleton<AudioController>.GetInstance().PlayAudio(winsoundOpen);
                    }
                    ObBattleResultRoot.SetActive(false);
                }
            }

            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapMulityTeachMode)
            {
                VictoryFlag.SetActive(true);
                FailureFlag.SetActive(false);
                TSingleton<AudioController>.GetInstance().PlayAudio(winsoundOpen);
                ObBattleResultRoot.SetActive(false);
            }

        }

        /// <summary>
        /// 设置自己的头像
        /// </summary>
        private void SetHeroIcon()
        {
            if (mBattleEndData != null)
            {
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapMulityTeachMode)
                {

                    mBattleEndData.SetHeroTextures(heroTextures, TSingleton<BattleTeachSys>.GetInstance().heroID);
                }
                else
                {
                    mBattleEndData.HideOtherObject(transform.parent, transform);
                    mBattleEndData.SetHeroTextures(heroTextures);
                }

                heroExpFlag.fillAmount = 1f;
                // The plus sign is only added for zero or positive experience, because a negative
                // value already prints its own minus sign: 0 becomes "+0", and -5 becomes "-5".
                string strFlag = mBattleEndData.HeroExp < 0 ? string.Empty : "+";
                heroExp.text = strFlag + mBattleEndData.HeroExp;
            }
        }

        /// <summary>
        /// 军团头像设置
        /// </summary>
        private void SetTeamIcon(int corpsLevel, int corpsServerId, int corpsIconId)
        {
            if (mBattleEndData.isCorpsTeam)
            {
                TeamRoot.SetActive(true);
                string level = TSingleton<CorpsDataManager>.GetInstance().GetLevelIcon(corpsLevel);
                Texture2D iconTex = null;
                teamExp.text = "+" + mBattleEndData.corpsScore;
                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Corps, corpsServerId, corpsIconId + ".jpg", (obj) =>
                {
                    iconTex = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.Corps, corpsServerId, corpsIconId + ".jpg", 100, 100);
                    if (iconTex != null)
                    {
                        teamIcon.mainTexture = iconTex;
                    }
                }, string.Empty);

                if (teamLv != null)
                {
                    teamLv.spriteName = level;
                }
            }
            else
            {
                TeamRoot.SetActive(false);
            }
        }

        /// <summary>
        /// 设置金币奖励
        /// </summary>
        private void SetGoldAward()
        {
            if (mBattleEndData != null)
            {
                // c1 is the multiplier minus one, so a multiplier of 1 adds no segment. For
                // example, base 100, multiplier 2 (c1 = 1), double card (c2 = 1), first win 50, no
                // activity and MVP 20 give a total of 100 × 3 + 50 + 20 = 370. The fills are then
                // 0.1 for the base, 0.2, 0.3, 0.35, 0 for the activity segment and 0.37 for MVP.
                float begin = mBattleEndData.baseCoin, c1 = mBattleEndData.xTimesCoin - 1, c2 = mBattleEndData.isHasDouble ? 1 : 0, d = mBattleEndData.firstWinCoin, c3 = mBattleEndData.activityAwardTimes, coin3 = mBattleEndData.MvpCoinAward;
                // Teaching battles show the first reward entry of the current step instead of the
                // formula, or 0 if that list is empty, and hide the honour label. The bar segments
                // below are still computed from the battle data.
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapMulityTeachMode)
                {
                    // 奖励金币默认为0
                    string coinNum = "0";
                    if (TSingleton<BattleTeachSys>.GetInstance().currStepArawdList.Count > 0)
                    {

                        TeachRewardData data = TSingleton<BattleTeachSys>.GetInstance().currStepArawdList[0];
                        coinNum = data.ItemCount.ToString();
                    }
                    rewardGold.text = "+" + coinNum;
                    honorExp.gameObject.SetActive(false);
                }
                else
                {
                    rewardGold.text = "+" + (begin * (1 + c1 + c2 + c3) + d + coin3);
                }
                goldTypeValue[5].fillAmount = begin / MaxGold;
                if (c1 > 0)
                {
                    goldTypeFlag[0].gameObject.SetActive(true);
                    goldTypeValue[0].fillAmount = begin * (1 + c1) / MaxGold;
                }
                else
                {
                    goldTypeFlag[0].gameObject.SetActive(false);
                    goldTypeValue[0].fillAmount = 0;
                }

                if (c2 > 0)
                {
                    goldTypeFlag[1].gameObject.SetActive(true);
                    goldTypeValue[1].fillAmount = begin * (1 + c1 + c2) / MaxGold;
                }
                else
                {
                    goldTypeFlag[1].gameObject.SetActive(false);
                    goldTypeValue[1].fillAmount = 0;
                }

                if (d > 0)
                {
                    goldTypeFlag[2].gameObject.SetActive(true);
                    goldTypeValue[2].fillAmount = (begin * (1 + c1 + c2) + d) / MaxGold;
                }
                else
                {
                    goldTypeFlag[2].gameObject.SetActive(false);
                    goldTypeValue[2].fillAmount = 0;
                }
                //活动奖励
                if (c3 > 0)
                {
                    goldTypeFlag[3].gameObject.SetActive(true);
                    goldTypeValue[3].fillAmount = (begin * (1 + c1 + c2 + c3) + d) / MaxGold;
                }
                else
                {
                    goldTypeFlag[3].gameObject.SetActive(false);
                    goldTypeValue[3].fillAmount = 0;
                }

                //MVP奖励
                if (coin3 > 0)
                {
                    goldTypeFlag[4].gameObject.SetActive(true);
                    goldTypeValue[4].fillAmount = (begin * (1 + c1 + c2 + c3) + d + coin3) / MaxGold;
                }
                else
                {
                    goldTypeFlag[4].gameObject.SetActive(false);
                    goldTypeValue[4].fillAmount = 0;
                }
            }
            else
            {
                for (int i = 0; i < goldTypeFlag.Length; i++)
                {
                    goldTypeFlag[i].gameObject.SetActive(false);
                }

                // 奖励金币默认为0
                string coinNum = "0";
                if (TSingleton<BattleTeachSys>.GetInstance().currStepArawdList.Count > 0)
                {

                    TeachRewardData data = TSingleton<BattleTeachSys>.GetInstance().currStepArawdList[0];
                    coinNum = data.ItemCount.ToString();
                }
                rewardGold.text = "+" + coinNum;
            }

            // Asks the reward grid to reposition on its next update, so the hidden segments close
            // their gaps. This local lookup is used instead of the AllRoot field.
            UIGrid AllRoot = transform.Find("Anima/Center/Content/Reward/Root").GetComponent<UIGrid>();
            if (AllRoot != null)
            {
                AllRoot.repositionNow = true;
            }
        }
        /// <summary>
        /// Chooses which rank block to show. For 3v3 and 5v5 training maps, team modes ordered
        /// before the matching Battle_2 value show the ladder, and later ones show the league
        /// score. All other maps show honour. This depends on the declaration order of
        /// CombatTeamMode.
        /// </summary>
        private void SetHonor()
        {
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_3V3)
            {
                if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode < CombatTeamMode.KD3V3_Battle_2)
                {
                    set3v3Ladder();
                    SetLadderState();
                }
                else
                {
                    setLeague();
                }
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_5V5)
            {
                if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode < CombatTeamMode.KD5V5_Battle_2)
                {
                    set5v5Ladder();
                    SetLadderState();
                }
                else
                {
                    setLeague();
                }
            }
            else
            {
                setHonor();
            }
        }

        /// <summary>
        /// Reads the ladder type for the current map, with 3v3 and other maps using the 3v3 type.
        /// Challenger and rank ladders show grade progress, the Lian ladder hides the grade row,
        /// and promotion ladders show the series. Any other type, including LadderNone, leaves
        /// GradeRoot as it was.
        /// </summary>
        private void SetLadderState()
        {
            if (mBattleEndData != null)
            {
                LadderType type = LadderType.LadderNone;
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_3V3)
                {
                    type = TSingleton<BattleModeManager>.GetInstance().ladderType;
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_5V5)
                {
                    type = TSingleton<BattleModeManager>.GetInstance().ladderType5v5;
                }
                else
                {
                    type = TSingleton<BattleModeManager>.GetInstance().ladderType;
                }

                if (type == LadderType.LadderChallenger || type == LadderType.LadderDuanWei)
                {
                    if (GradeRoot)
                    {
                        GradeRoot.SetActive(true);
                    }

                    SetGradeInfo();
                }
                else if (type == LadderType.LadderLian)
                {
                    if (GradeRoot)
                    {
                        GradeRoot.SetActive(false);
                    }
                }
                else if (type == LadderType.LadderJinJi)
                {
                    if (GradeRoot)
                    {
                        GradeRoot.SetActive(true);
                    }
                    SetPromotionInfo();
                }
            }
        }

        /// <summary>
        /// Shows the ladder game count as "current/max" for the 3v3 or 5v5 ladder. When the count
        /// reaches the maximum, SetPromotionState replaces that text with the promotion message.
        /// </summary>
        private void SetGradeInfo()
        {
            honorExp.gameObject.SetActive(false);
            ladderType.text = UIStringHelper.GetUIStringInfo(700);

            int maxLadderNum = TSingleton<BattleModeManager>.GetInstance().GetMaxLadderGradeNum(UIHelper.GetVersionOfServer());
            int nCurLadderNum = TSingleton<UserData>.GetInstance().ladderTotalNum;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_3V3)
            {
                maxLadderNum = TSingleton<BattleModeManager>.GetInstance().GetMaxLadderGradeNum(UIHelper.GetVersionOfServer());
                nCurLadderNum = TSingleton<UserData>.GetInstance().ladderTotalNum;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_5V5)
            {
                maxLadderNum = TSingleton<BattleModeManager>.GetInstance().Get5v5MaxLadderGradeNum(UIHelper.GetVersionOfServer());
                nCurLadderNum = TSingleton<UserData>.GetInstance().ladder5v5TotalCount;
            }

            if (jinjisai)
            {
                jinjisai.text = string.Format("{0}/{1}", nCurLadderNum, maxLadderNum);
            }

            if (nCurLadderNum == maxLadderNum)
            {
                SetPromotionState(true);
            }
        }

        /// <summary>
        /// Colours one indicator per promotion match: 1 is green, 2 is red and 0 is white, while
        /// other values keep the previous colour. Each fill is i / count, so with five results the
        /// fills are 0, 0.2, 0.4, 0.6 and 0.8.
        /// </summary>
        private void SetPromotionInfo()
        {

            ladderType.text = UIStringHelper.GetUIStringInfo(709);
            honorExp.gameObject.SetActive(false);

            int[] result = TSingleton<BattleModeManager>.GetInstance().ladderPromotionResult;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_3V3)
            {
                result = TSingleton<BattleModeManager>.GetInstance().ladderPromotionResult;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_5V5)
            {
                result = TSingleton<BattleModeManager>.GetInstance().ladder5v5PromotionResult;
            }

            // No result array means no indicators and no message, and the method returns before
            // SetPromotionState.
            if (result == null)
            {
                return;
            }

            if (result.Length <= jinjisaiFlag.Length)
            {
                for (int i = 0, count = result.Length; i < count; i++)
                {
                    if (jinjisaiFlag[i] != null)
                    {
                        if (result[i] == 1)
                        {
                            jinjisaiFlag[i].color = Color.green;
                        }
                        else if (result[i] == 2)
                        {
                            jinjisaiFlag[i].color = Color.red;
                        }
                        else if (result[i] == 0)
                        {
                            jinjisaiFlag[i].color = Color.white;
                        }
                        jinjisaiFlag[i].fillAmount = (float)i / count;
                    }
                }
            }

            bool isSuccess = CheckIsPromotionSuccess(result);
            SetPromotionState(isSuccess);
        }

        private void SetPromotionState(bool bPromotion)
        {
            SetPromotionResultWarn(bPromotion);
        }

        /// <summary>
        /// The series counts as won only once the array holds at least maxLadderPromotionNum
        /// entries and the wins are more than half of that number, using integer division. With 5
        /// matches, 5 / 2 is 2, so 3 wins are needed; with 3 matches, 2 wins are needed.
        /// </summary>
        private bool CheckIsPromotionSuccess(int[] result)
        {
            if (result == null)
            {
                return false;
            }
            int nHasResLen = result.Length;
            //结果没收到之前为已配置的数量
            if (nHasResLen < TSingleton<BattleModeManager>.GetInstance().maxLadderPromotionNum)
            {
                return false;
            }

            //检查胜利次数是否达到要求
            int nSuccessNum = 0;
            for (int i = 0; i < nHasResLen; i++)
            {
                if (result[i] == 1)
                {
                    nSuccessNum++;
                }
            }

            if (nSuccessNum > TSingleton<BattleModeManager>.GetInstance().maxLadderPromotionNum / 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports the series finished when the wins or the losses are more than half the
        /// configured count, or when no entry is 0. Any non-zero value other than 1 counts as a
        /// loss. Arrays shorter than the configured count are never finished.
        /// </summary>
        private bool CheckIsFinishPromotion(int[] result)
        {
            if (result == null)
            {
                return false;
            }

            int nHasResLen = result.Length;
            //结果没收到之前为已配置的数量
            if (nHasResLen < TSingleton<BattleModeManager>.GetInstance().maxLadderPromotionNum)
            {
                return false;
            }

            //检查胜利次数是否达到要求
            int nSuccessNum = 0;
            int nFailedNum = 0;
            int nFinishNum = 0;
            for (int i = 0; i < nHasResLen; i++)
            {
                if (result[i] != 0)
                {
                    nFinishNum++;
                    if (result[i] == 1)
                    {
                        nSuccessNum++;
                    }
                    else
                    {
                        nFailedNum++;
                    }

                }
            }

            if ((nSuccessNum > TSingleton<BattleModeManager>.GetInstance().maxLadderPromotionNum / 2) || (nFailedNum > TSingleton<BattleModeManager>.GetInstance().maxLadderPromotionNum / 2) || (nFinishNum == nHasResLen))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The success text formats the current ladder rank title into UI string 4162, using the
        /// 5v5 ladder value on 5v5 maps and the 3v3 value otherwise. Failure uses UI string 4163.
        /// If the rank row is not found on success, the label is set to an empty string.
        /// </summary>
        private void SetPromotionResultWarn(bool bSuccess)
        {
            string warnString = string.Empty;
            //晋级成功
            if (bSuccess)
            {
                PlayerHonorData levelData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(TSingleton<UserData>.GetInstance().charLadderValue);
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_3V3)
                {
                    levelData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(TSingleton<UserData>.GetInstance().charLadderValue);
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapTrainMode_5V5)
                {
                    levelData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(TSingleton<UserData>.GetInstance().charLadder5v5Value);
                }

                if (levelData != null)
                {
                    // Only the first four characters of the rank title are used. A shorter title
                    // is used whole.
                    warnString = string.Format(UIStringHelper.GetUIStringInfo(4162), levelData.Title.Substring(0, Math.Min(4, levelData.Title.Length)));
                }
            }
            else
            {
                warnString = UIStringHelper.GetUIStringInfo(4163);
            }

            if (jinjisai)
            {
                jinjisai.text = warnString;
            }
        }

        /// <summary>
        /// Parses the icon name as a number and looks up its image data; if either step fails,
        /// nothing changes. Honour ranks show the honour medal, and ladder ranks show the ladder
        /// medal. Only one of the two medals is visible at a time.
        /// </summary>
        private void setIcon(string iconName, PlayerRankTypeDefine type)
        {
            int iconID = 0;
            if (int.TryParse(iconName, out iconID))
            {
                HonorImageData dt = null;
                if (TSingleton<HonorDataImageManager>.GetInstance().GetImageDateByID(iconID, ref dt))
                {
                    if (honorLvDesc != null)
                    {
                        honorLvDesc.spriteName = dt.RankDesc;
                    }

                    if (type == PlayerRankTypeDefine.PRT_HONOR)
                    {
                        honorFlag.gameObject.SetActive(true);
                        honorFlag.mainTexture = HonorImageManager.Instance.GetMedelTexture(dt.MedalImageName, type);
                        laderFlag.gameObject.SetActive(false);
                    }
                    else
                    {
                        laderFlag.gameObject.SetActive(true);
                        laderFlag.mainTexture = HonorImageManager.Instance.GetMedelTexture(dt.MedalImageName, type);
                        honorFlag.gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the bar to value / MaxLimitation, for example 450 of 1000 gives 0.45. A limit of
        /// zero or below leaves the previous fill, which also avoids dividing by zero.
        /// </summary>
        private void setExpProgress(int honorValue)
        {
            int maxHonor = m_honorData.MaxLimitation;
            if (maxHonor > 0)
            {
                float percent = honorValue * 1.0f / maxHonor;
                if (honorExpFlag != null)
                {
                    honorExpFlag.fillAmount = percent;
                }
            }
        }
        /// <summary>
        /// Shows the honour rank, progress and gained honour. If no rank row matches the current
        /// value, the icon, bar and gain label are all left untouched.
        /// </summary>
        private void setHonor()
        {
            int honorValue = TSingleton<UserData>.GetInstance().charHonorValue;
            m_honorData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(honorValue);
            if (m_honorData == null)
            {
                return;
            }
            setIcon(m_honorData.Icon, PlayerRankTypeDefine.PRT_HONOR);
            setExpProgress(honorValue);
            honorExp.text = "+" + mBattleEndData.honor;
        }

        /// <summary>
        /// The 3v3 ladder uses its own lookup, Get33LadderDataByValue, and shows godHonor, with a
        /// plus sign only when it is not negative.
        /// </summary>
        private void set3v3Ladder()
        {
            int ladder3v3Value = TSingleton<UserData>.GetInstance().charLadderValue;
            m_honorData = TSingleton<PlayerHonorDataManager>.GetInstance().Get33LadderDataByValue(ladder3v3Value);
            if (m_honorData == null)
            {
                return;
            }

            setIcon(m_honorData.Icon, PlayerRankTypeDefine.PRT_LADDER_3V3);
            setExpProgress(ladder3v3Value);
            string strFlag = mBattleEndData.godHonor < 0 ? string.Empty : "+";
            honorExp.text = strFlag + mBattleEndData.godHonor;
        }
        /// <summary>
        /// The 5v5 ladder uses the 5v5 value with GetLadderDataByValue and shows the same godHonor
        /// gain as 3v3.
        /// </summary>
        private void set5v5Ladder()
        {
            int ladder5v5Value = TSingleton<UserData>.GetInstance().charLadder5v5Value;
            m_honorData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(ladder5v5Value);
            if (m_honorData == null)
            {
                return;
            }

            setIcon(m_honorData.Icon, PlayerRankTypeDefine.PRT_LADDER_5V5);
            setExpProgress(ladder5v5Value);
            string strFlag = mBattleEndData.godHonor < 0 ? string.Empty : "+";
            honorExp.text = strFlag + mBattleEndData.godHonor;
        }
        /// <summary>
        /// League battles have no rank row: the bar is filled completely, and the rank text and
        /// both medals are hidden in favour of the league flag.
        /// </summary>
        private void setLeague()
        {
            string strFlag = mBattleEndData.leagueScore < 0 ? string.Empty : "+";
            honorExp.text = strFlag + mBattleEndData.leagueScore;

            honorExpFlag.fillAmount = 1f;
            honorLvDesc.gameObject.SetActive(false);
            honorFlag.gameObject.SetActive(false);
            laderFlag.gameObject.SetActive(false);
            leagueFlag.gameObject.SetActive(true);
        }
        #region 双倍奖励
        /// <summary>
        /// Finds the first charge item of type CashCardBegin and stores it by reference for the buy
        /// handler. The button shows only when such an item exists and the double reward is not
        /// already owned.
        /// </summary>
        private void SetDoubleCardInfo()
        {
            bool bRet = TSingleton<ChargeDataManager>.GetInstance().GetDataByFunc((item) => { return item.chargeType == ChargeType.CashCardBegin; }, ref mDoubleCardData);
            DoubleCardButton.SetActive((!mBattleEndData.isHasDouble) ? bRet : false);
        }
        #endregion

        private void SetTalentStoneAward()
        {
            if (mBattleEndData != null)
            {
                mBattleEndData.SetTalentStoneAward(talentStoneItems);
            }
        }

        /// <summary>
        /// Ally scores go to the blue label and enemy scores to the red one. PvP fills the player
        /// rows from the battle data, and anything else switches the rows to the PvE view.
        /// </summary>
        private void SetScore()
        {
            blueScore.text = mBattleEndData.allyTotalScore.ToString();
            redScore.text = mBattleEndData.enemyTotalScore.ToString();
            if (TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.PvP)
            {
                _SetPVPResult();
            }
            else
            {
                _SetPVEResult();
            }
        }

        /// <summary>
        /// The friend and report buttons appear only in PvP team battles for players, not
        /// observers. They start with add-friend selected to match the rows' default, but the rows
        /// themselves are not switched here.
        /// </summary>
        private void SetButton()
        {
            if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.Combat_NULL
                || TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.PvE
                || TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                addFriendButton.SetActive(false);
                reportButton.SetActive(false);
            }
            else
            {
                addFriendButton.SetActive(true);
                reportButton.SetActive(true);

                addFriendButton.transform.Find("Select").gameObject.SetActive(true);
                reportButton.transform.Find("Select").gameObject.SetActive(false);
            }
        }

        private void _SetPVPResult()
        {
            if (mBattleEndData != null)
            {
                mBattleEndData.SetPlayerInfo(mPlayers);
            }
            SetShareEffectState();
        }

        private void _SetPVEResult()
        {
            if (mPlayers != null)
            {
                foreach (BattleEndItem_UI item in mPlayers)
                {
                    item.ShowPve();
                }
            }
        }

        /// <summary>
        /// Shows the share effect when the player's own kill count is 10 or more, so 10 shows it
        /// and 9 hides it. If the player's id is not in the result dictionary, the effect keeps its
        /// current state.
        /// </summary>
        private void SetShareEffectState()
        {
            if (mBattleEndData != null && mBattleEndData.battleItemDataDic.ContainsKey(TSingleton<UserData>.GetInstance().charId))
            {
                bool stateValue = mBattleEndData.battleItemDataDic[TSingleton<UserData>.GetInstance().charId].killHeroNum >= 10;
                UITools.SetActive(mShareEffectTag, stateValue);
            }
        }

        /// <summary>
        /// Success, and every teaching battle, plays the victory intro. Any other result, not only
        /// failure, plays the failure intro.
        /// </summary>
        private void PlayAnimation()
        {
            if (mAnimation != null)
            {
                if (mBattleEndData.battleResult == Combat_Result.Combat_Result_Success || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapMulityTeachMode)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mAnimation, ViectorAnima, true);
                }
                else
                {
                    UIAnimationHelper.Instance.PlayAnimation(mAnimation, LoseAnimation, true);
                }
            }
        }

        /// <summary>
        /// Teaching battles clear the warning text. Other battles show the warning string built by
        /// the battle data. Nothing happens without the label or the data.
        /// </summary>
        private void SetWarn()
        {
            if (warn && mBattleEndData != null)
            {
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MapMulityTeachMode)
                {
                    warn.text = string.Empty;
                }
                else
                {
                    warn.text = mBattleEndData.GetWarnString();
                }
            }
        }

        /// <summary>
        /// battleTotalTime is multiplied by 1000 before it is passed to TimeHelper with the "m-s"
        /// pattern, so a value of 125 is passed as 125000.
        /// </summary>
        private void SetTimeInfo()
        {
            if (time && mBattleEndData != null)
            {
                time.text = TimeHelper.TimeToString(mBattleEndData.battleTotalTime * 1000, "m-s");
            }
        }

        #endregion

        /// <summary>
        /// 动画结束后的回调函数
        /// </summary>
        public void PlayAnimationCallback()
        {
            if (mBattleEndData != null)
            {
                int stoneNum = mBattleEndData.dropTalentStoneDic.Count;
                if (talentStoneAudioID < stoneNum)
                {
                    TSingleton<AudioController>.GetInstance().PlayAudio(talentStoneAudioID);
                    talentStoneAudioID++;
                }
            }
        }

        /// <summary>
        /// Hides the loading panel after t seconds even if no award result has arrived, so it
        /// cannot stay on screen indefinitely. OnClickGoOn passes 10 seconds.
        /// </summary>
        private IEnumerator DelayHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            if (mLoadingPanel != null)
            {
                mLoadingPanel.Hide();
            }
        }
    }
}
