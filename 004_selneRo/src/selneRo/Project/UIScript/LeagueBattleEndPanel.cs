/*
 * Shows the end-of-battle result panel for league-type battles and fills it from one BaseBattleEnd
 * object. Show blocks the back key and fills the first stage: win or lose banner with its sound,
 * coin and league-score awards, talent stone awards, the warning text and the battle time, then
 * plays the award animation. Pressing Next shows a loading panel and requests the battle award.
 * When the MSG_ON_GET_AWARD_RESULT event arrives, the panel hides the loading panel, switches to
 * the score animation and fills the player rows and team scores. The player row components are
 * only collected one frame after Initialize, in DelayInit. InitData stops any SysServer recording,
 * and the ThirdPtfMgr stop callback later shows a replay button whose click shares the recording.
 */
using UnityEngine;
using PlayerUIManager;
using selneRo.GameLogic.Helper;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.Others.PowerSystem;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 梦境战&荣耀战 结算面板
    /// </summary>
    public class LeagueBattleEndPanel : NGUIBasePanel
    {
        /// <summary>
        /// 表示录制视频的最小时长6s
        /// </summary>
        private const int recordMinTime = 6;


        /// <summary>
        /// OnClickReport flips this flag on each click, and it picks both the report label text and
        /// the flag passed to the report animation.
        /// </summary>
        private bool mIsAddFriend = true;

        private UILabel mTimeLabel;
        private UILabel mTime_5v5;  // 防止时间图标重叠问题
        private GameObject[] mAwardItems;
        private GameObject[] mTalentStoneItems;
        private GameObject mDoubleCardObj;
        private GameObject mXTimesCoinObj;
        private GameObject[] mPlayerItems;
        private Transform[] mPromotionTrans;
        private UILabel mAllyScore;
        private UILabel mEnemyScore;
        private UILabel mWarnLabel;
        /// <summary>
        /// The win, lose and talent stone audio IDs come from the XData component in Awake and are
        /// passed to AudioController as they are.
        /// </summary>
        private int mWinAudioID;
        private int mLoseAudioID;
        private int mTalentStoneAudioID;
        private string mShowScoreAnimName;
        private string mReportAnimName;
        /// <summary>
        /// This clip plays on the panel root when the panel is shown; mShowScoreAnimName replaces
        /// it once the award result arrives.
        /// </summary>
        private string mShowAwardAnim = "GodResultAnimation";
        private string mShowLadderAnim = "GodResultAnimation3";

        private GameObject mShareBtn;
        private GameObject mWinObj;
        private GameObject mLoseObj;
        private GameObject mLadderWinObj;
        private GameObject mLadderLoseObj;
        private UILabel mDescLabel;
        private UILabel mGradeBeforeNum;
        private UILabel mGradeNum;
        private Transform mShareEffectTag;
        private UITexture[] mHeroTexs;
        /// <summary>
        /// Counts the talent stone sounds PlayAnimationCallback has played so far; it never goes
        /// past the number of entries in dropTalentStoneDic.
        /// </summary>
        private int mTalentStoneIndex;
        private int mCorpsServerId;
        private int mCorpsIconId;
        private int mCorpsLevel;
        /// <summary>
        /// InitData creates this once and OnDestroy disposes it; every Set method and the click
        /// handlers read from it.
        /// </summary>
        private BaseBattleEnd mBattleEndData;
        private CorpsInfo mMyCorpsInfo;
        /// <summary>
        /// Stays null until DelayInit runs, and also when mPlayerItems is empty; SetScore then
        /// skips the player rows.
        /// </summary>
        private BattleEndItem_UI[] mPlayers;
        /// <summary>
        /// Fetched from UIManager on the first Next click and reused on later clicks.
        /// </summary>
        private LoadingGrayPanel mLoadingPanel;
        private UILabel mReportLabel;
        private bool mIsPlayPromotionAnim;
        private UILabel mXTimesCoinLabel;
        private bool mIsPromotionSuccess;

        /// <summary>
        /// 录制烧饼图像GameObject
        /// </summary>
        private GameObject objReplayButton;
        /// <summary>
        /// 录制烧饼的父组件
        /// </summary>
        private Transform objReplayButtonTrans;
        /// <summary>
        /// 战斗是否超过了最小时长
        /// </summary>
        private bool bCanStopRecord;
        /// <summary>
        /// 战斗时长
        /// </summary>
        private float recordTime;


        // 播动画
        private Animation mAnimation;
        /// <summary>
        /// Animation on the Center child; OnClickReport restarts it on each toggle.
        /// </summary>
        private Animation mReportAnimation;

        protected override void Awake()
        {
            // Copies the serialized widget references from the companion XData component before
            // base.Awake; without that component these fields stay at their defaults.
            XDataLeagueBattleEndPanel objData = GetComponent<XDataLeagueBattleEndPanel>();
            if (objData != null)
            {
                // Copies the data component's enabled flag, so Update, and with it the Escape
                // handling, runs only if that component is enabled.
                enabled = objData.enabled;

                mTimeLabel = objData.time;
                mAwardItems = objData.battleAwardItems;
                mTalentStoneItems = objData.talentStoneItems;
                mDoubleCardObj = objData.doubleCard;
                mXTimesCoinObj = objData.xTimesCoin;
                mPlayerItems = objData.playerItems;
                mPromotionTrans = objData.promotionTrans;
                mAllyScore = objData.allyScore;
                mEnemyScore = objData.enemyScore;
                mWarnLabel = objData.warn;
                mWinAudioID = objData.winAudioID;
                mLoseAudioID = objData.loseAudioID;
                mTalentStoneAudioID = objData.talentStoneAudioID;
                mShowScoreAnimName = objData.showScoreAnimName;
                mReportAnimName = objData.reportAnimName;
                mShareBtn = objData.shareBtn;
                mHeroTexs = objData.heroTextures;
            }
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);  // 封锁返回键
            // InitShow runs after the back key is blocked, so the panel contents are rebuilt on
            // every Show.
            InitShow();
        }

        void Update()
        {
            // Escape acts like the Return button, but only while the platform manager reports
            // back-key support for this instance ID.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        public override bool Hide()
        {
            // Releases the lock that Show registered, using the same instance ID and object name.
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), this.gameObject.name);  // 解除返回键封锁
            return base.Hide();
        }


        /// <summary>
        /// 初始化面板
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            InitComponent();
            InitData();
            InitListener();
            // Unity cannot start a coroutine on an inactive object. If the panel is inactive here,
            // mPlayers stays null and SetScore fills no player rows.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("DelayInit");
            }
            FriendSystem.Instance.RequestNewFriendDataList();
        }

        /// <summary>
        /// 面板销毁
        /// </summary>
        protected override void OnDestroy()
        {
            if (mBattleEndData != null)
            {
                // The battle data object is disposed before the listener is removed and before
                // base cleanup.
                mBattleEndData.Dispose();
            }
            // Pairs with InitListener so the event manager stops calling back into a destroyed
            // panel.
            RemoveListener();
            base.OnDestroy();
        }

        // 初始化组件
        private void InitComponent()
        {
            // Each child is looked up by its path. A missing child leaves its field null, and
            // later code checks those fields before use.
            Transform trans = transform;
            mAnimation = trans.animation;

            Transform t1 = trans.Find("Center/Victory");
            if (t1)
            {
                mWinObj = t1.gameObject;
            }

            t1 = trans.Find("Center/Failure");
            if (t1)
            {
                mLoseObj = t1.gameObject;
            }

            t1 = trans.Find("Center/RankWin");
            if (t1)
            {
                mLadderWinObj = t1.gameObject;
            }

            t1 = trans.Find("Center/RankLose");
            if (t1)
            {
                mLadderLoseObj = t1.gameObject;
            }

            t1 = trans.Find("Center/Label_Win");
            if (t1)
            {
                mDescLabel = t1.GetComponent<UILabel>();
            }

            t1 = trans.Find("Center");
            if (t1)
            {
                mReportAnimation = t1.animation;
            }

            t1 = trans.Find("Bottom/Button_Next");
            if (t1)
            {
                UIEventListener.Get(t1.gameObject).onClick = OnClickGoOn;
            }

            t1 = trans.Find("Bottom/Button_Return");
            if (t1)
            {
                UIEventListener.Get(t1.gameObject).onClick = OnClickReturn;
            }

            t1 = trans.Find("Bottom/Report");
            if (t1)
            {
                UIEventListener.Get(t1.gameObject).onClick = OnClickReport;
                // This assumes the Report node has a child named Label with a UILabel.
                mReportLabel = t1.Find("Label").GetComponent<UILabel>();
            }

            if (mShareBtn)
            {
                UIEventListener.Get(mShareBtn).onClick = OnClickShare;
                // SetShareEffectState turns this effect node on or off after the scores are set.
                mShareEffectTag = mShareBtn.transform.Find("Share_battleend");
            }

            // 乘以倍数奖励
            if ((mXTimesCoinObj != null))
            {
                mXTimesCoinLabel = mXTimesCoinObj.transform.Find("Label").GetComponent<UILabel>();
            }

            // The lookup chain goes from the TopRight/Record parent to its Picture child. If
            // either is missing, t1 ends as null and the click handler is not attached.
            t1 = trans.FindChild("TopRight/Record");
            if (t1)
            {
                objReplayButtonTrans = t1;
            }

            if (objReplayButtonTrans)
            {
                t1 = objReplayButtonTrans.FindChild("Picture");
            }

            if (t1)
            {
                this.objReplayButton = t1.gameObject;
            }

            if (objReplayButton)
            {
                UIEventListener.Get(objReplayButton).onClick = this.ReplayButtonClick;
            }

            // 默认 录制烧饼 隐藏
            if (objReplayButtonTrans)
            {
                // The replay button starts hidden, and StopRecordSuc shows it again.
                objReplayButtonTrans.gameObject.SetActive(false);
            }

            // 如果SysServer停止录制视频
            if (ThirdPtfMgr.Instance != null)
            {
                // Plain assignment, so this panel replaces any stop-record handler that was
                // registered before.
                ThirdPtfMgr.Instance.OnStopRecordSuc = this.StopRecordSuc;
            }

            t1 = trans.FindChild("Center/Center/Time/Num");
            if (t1)
            {
                // A second time label; SetShowInfo writes the same text into both.
                mTime_5v5 = t1.GetComponent<UILabel>();
            }
        }

        // 初始化数据
        private void InitData()
        {
            // The data object is created only once, so calling Initialize again reuses the
            // existing instance.
            if (null == mBattleEndData)
            {
                mBattleEndData = new BaseBattleEnd();
            }

            // A recording is stopped only when the level state says Recording and SysServer
            // confirms a recording is active. The state becomes Recorded in StopRecordSuc.
            if (LevelInfoManager.GetInstance().videoRecordState == VideoRecordState.Recording)
            {
                if (SysServer.IsRecording())
                {
                    SysServer.StopRecord();
                }
            }
        }

        private System.Collections.IEnumerator DelayInit()
        {
            // Waits until the end of the frame before reading the BattleEndItem_UI components.
            // mPlayerItems must be non-null here.
            yield return new WaitForEndOfFrame();

            int playerCount = mPlayerItems.Length;
            if (playerCount > 0)
            {
                mPlayers = new BattleEndItem_UI[playerCount];
                for (int i = 0; i < playerCount; i++)
                {
                    mPlayers[i] = mPlayerItems[i].GetComponent<BattleEndItem_UI>();
                }
            }
        }

        private void InitListener()
        {
            // 通知获取战斗奖励结果
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.MSG_ON_GET_AWARD_RESULT, OnNotifyGetAwardResult);
        }

        private void RemoveListener()
        {
            // 通知获取战斗奖励结果
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.MSG_ON_GET_AWARD_RESULT, OnNotifyGetAwardResult);
        }

        private void InitShow()
        {
            // Clears pending resource load tasks and disables both virtual joysticks, "0" and "1",
            // so battle input stops while the panel is shown.
            AbMgr.AbResMgr.Instance().ClearResLoadTask(true);
            EasyJoystickNGUI.Instance("0").enabled = false;
            EasyJoystickNGUI.Instance("1").enabled = false;

            if (null != BattleLoading.ObjInstance)
            {
                // Removes the battle loading object if it still exists.
                UnityEngine.Object.Destroy(BattleLoading.ObjInstance);
            }

            if (mBattleEndData != null)
            {
                mBattleEndData.HideOtherObject(transform.parent, transform);
                mBattleEndData.SetHeroTextures(mHeroTexs);
            }

            // Only the first stage is filled here. SetScore waits for the award result event.
            SetResult();
            SetAward();
            SetTalentStoneAward();
            PlayAnimation();
            SetWarn();
            SetShowInfo();
        }

        /// <summary>
        /// 显示分数部分播放动画结束后需要播的增幅特效
        /// </summary>
        public void PlayAnimationCallback()
        {
            if (mBattleEndData != null)
            {
                // 使用播放音效代替
                int dropTalentStoneCount = mBattleEndData.dropTalentStoneDic.Count;
                // Each call plays one talent stone sound until the count is reached. With 3
                // dropped stones, the first three calls play a sound and later calls do nothing.
                if (mTalentStoneIndex < dropTalentStoneCount)
                {
                    AudioController.GetInstance().PlayAudio(mTalentStoneAudioID);
                    mTalentStoneIndex++;
                }
            }
        }

        private void SetResult()
        {
            if (mBattleEndData != null)
            {
                // Any result other than Win uses the lose banner and the lose sound.
                if (mBattleEndData.battleResult == Combat_Result.Win)
                {
                    if (mWinObj)
                    {
                        mWinObj.SetActive(true);
                    }
                    if (mLoseObj)
                    {
                        mLoseObj.SetActive(false);
                    }
                    AudioController.GetInstance().PlayAudio(mWinAudioID);
                }
                else
                {
                    if (mWinObj)
                    {
                        mWinObj.SetActive(false);
                    }
                    if (mLoseObj)
                    {
                        mLoseObj.SetActive(true);
                    }
                    AudioController.GetInstance().PlayAudio(mLoseAudioID);
                }

                if (mDoubleCardObj)
                {
                    // Both flags must be true: a double card on a battle where isPositiveBattle is
                    // false stays hidden.
                    mDoubleCardObj.SetActive(mBattleEndData.isHasDouble && mBattleEndData.isPositiveBattle);
                }

                if (mXTimesCoinObj)
                {
                    // For example, an xTimesCoin of 2 in a positive battle shows the badge, while
                    // 1 or less hides it.
                    mXTimesCoinObj.SetActive(mBattleEndData.xTimesCoin > 1 && mBattleEndData.isPositiveBattle);
                }

                if (mXTimesCoinLabel)
                {
                    // The label is written even when the badge is hidden: the multiplier number
                    // followed by UI string 4160.
                    mXTimesCoinLabel.text = string.Format("{0}{1}", mBattleEndData.xTimesCoin,UIStringHelper.GetUIStringInfo(4160)); // xx倍
                }
            }
        }

        private void SetAward()
        {
            if (mBattleEndData != null)
            {
                // Each award slot is matched by its component's type. Slots of other types, or
                // slots without the component, are left as they are.
                int awardItemCount = mAwardItems.Length;
                for (int i = 0; i < awardItemCount; i++)
                {
                    BattleEndAwardItem item = mAwardItems[i].GetComponent<BattleEndAwardItem>();
                    if (item != null)
                    {
                        // 铜钱
                        if (item.type == BattleEndAwardType.Coin)
                        {
                            if (mBattleEndData.isFirstWin) // 是否是首胜
                            {
                                // On a first win, the base coin and the first-win bonus go in
                                // separately; otherwise the total coin is passed with a bonus of
                                // 0.
                                item.SetCoinData(mBattleEndData.totalBaseCoin, mBattleEndData.firstWinCoin);
                            }
                            else
                            {
                                item.SetCoinData(mBattleEndData.totalCoin, 0);
                            }
                        }
                        // 战功
                        else if (item.type == BattleEndAwardType.LeagueScore)
                        {
                            item.SetData(mBattleEndData.leagueScore, GetLeagueIcon(), false);
                        }
                    }
                }
            }
        }

        private string GetLeagueIcon()
        {
            // Modes other than the four listed return an empty icon name.
            string strIconName = string.Empty;
            if (CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.COMBAT_DREAMLAND)
            {
                strIconName = "Leagueicon_2";
            }
            else if (CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.COMBAT_LEAGUE_A)
            {
                strIconName = "Leagueicon_1";
            }
            else if (CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.COMBAT_LEAGUE_B)
            {
                strIconName = "Leagueicon_3";
            }
            else if (CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.COMBAT_LEAGUE_C)
            {
                strIconName = "Leagueicon_4";
            }
            return strIconName;
        }

        private void SetTalentStoneAward()
        {
            if (mBattleEndData != null)
            {
                // The talent stone items are filled by the data object itself, with false as the
                // second argument.
                mBattleEndData.SetTalentStoneAward(mTalentStoneItems, false);
            }
        }

        // 播放动画
        private void PlayAnimation()
        {
            if (null != mAnimation)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mShowAwardAnim, true, 1f);
            }
        }
        private void SetScore()
        {
            if (mBattleEndData != null)
            {
                // Player rows are filled only if DelayInit has already collected them.
                if (mPlayers != null)
                {
                    mBattleEndData.SetPlayerInfo(mPlayers);
                }

                if (mAllyScore)
                {
                    mAllyScore.text = mBattleEndData.allyTotalScore.ToString();
                }
                if (mEnemyScore)
                {
                    mEnemyScore.text = mBattleEndData.enemyTotalScore.ToString();
                }
            }
            // Runs even without battle data, because SetShareEffectState checks that itself.
            SetShareEffectState();
        }

        // 设置分享特效
        private void SetShareEffectState()
        {
            if (mBattleEndData != null)
            {
                // 判断是否满足杀10个人
                if (mBattleEndData.battleItemDataDic.ContainsKey(UserData.GetInstance().charId))
                {
                    // The share effect shows only when the local character has at least 10 hero
                    // kills: 10 turns it on, 9 turns it off. If the character is not in the
                    // dictionary, the tag is left unchanged.
                    bool enableShareEffect = mBattleEndData.battleItemDataDic[UserData.GetInstance().charId].killHeroNum >= 10;
                    UITools.SetActive(mShareEffectTag, enableShareEffect);
                }
            }
        }

        private void SetWarn()
        {
            if ((mWarnLabel) && (mBattleEndData != null))
            {
                // The warning text is built entirely by the data object.
                mWarnLabel.text = mBattleEndData.GetWarnString();
            }
        }

        private void SetShowInfo()
        {
            // 时间
            if ((mTimeLabel) && (mBattleEndData != null))
            {
                // battleTotalTime is multiplied by 1000 before formatting with the "m-s" pattern.
                mTimeLabel.text = TimeHelper.TimeToString(mBattleEndData.battleTotalTime * 1000, "m-s");
                if (mTime_5v5)
                {
                    mTime_5v5.text = TimeHelper.TimeToString(mBattleEndData.battleTotalTime * 1000, "m-s");
                }
            }
        }

        // 继续按钮点击回调
        private void OnClickGoOn(GameObject go)
        {
            if (null == mLoadingPanel)
            {
                // The LoadingGrayPanel is fetched through the prefab table; its second argument is
                // true.
                mLoadingPanel = UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"], true);
            }

            if (null != mLoadingPanel)
            {
                mLoadingPanel.Show();
                
                // The loading panel hides after 10 seconds even if no award result arrives.
                // OnNotifyGetAwardResult hides it earlier when the result comes in.
                StartCoroutine(DelayHideLoading(10.0f));
            }

            // 请求获取战斗奖励
            PowerSystem.GetInstance().RequestGetBattleAward();
        }

        System.Collections.IEnumerator DelayHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            // The null check covers a panel that was never fetched.
            if (mLoadingPanel != null)
            {
                mLoadingPanel.Hide();
            }
        }

        // 添加好友按钮点击回调
        private void OnClickReport(GameObject go)
        {
            mIsAddFriend = !mIsAddFriend;
            if (mReportLabel != null)
            {
                // The true state shows UI string 1051, and the false state shows 1057.
                mReportLabel.text = mIsAddFriend ? UIStringHelper.GetUIStringInfo(1051) : UIStringHelper.GetUIStringInfo(1057);
            }

            if (null != mReportAnimation)
            {
                if (mReportAnimation.isPlaying)
                {
                    // Stopping first makes the clip restart from its beginning. The inverted flag
                    // is then passed, so each click sends the opposite value from the last.
                    mReportAnimation.Stop();
                }
                UIAnimationHelper.Instance.PlayAnimation(mReportAnimation, mReportAnimName, !mIsAddFriend, 1f);
            }
        }

        // 返回按钮点击
        private void OnClickReturn(GameObject go)
        {
            if (mBattleEndData != null)
            {
                // Closing goes through the data object, which is given this panel's transform.
                mBattleEndData.CloseBattleEndPanel(transform);
            }
        }

        // 分享按钮点击
        private void OnClickShare(GameObject go)
        {
            // When IsChina is true, the WeChatPanel prefab is shown; otherwise a screenshot is
            // captured and handed to FBSharePanel.
            if (ServerInfoManager.GetInstance().IsChina)
            {
                UIManager.Instance.GetPanel<WeChatPanel>("UIPrefab/MainInterface/WeChatShare/WeChatPanel", true).Show();
            }
            else
            {
                StartCoroutine(TakeScreenShot());
            }
        }

        // 截屏并分享
        private System.Collections.IEnumerator TakeScreenShot()
        {
            // Waits until the end of the frame so the frame is fully drawn before capturing.
            yield return new WaitForEndOfFrame();

            // Needs an object at "UI Root (2D)/Camera" with a camera. Its clear flags and
            // background are switched to solid black for the capture.
            Camera camOV = GameObject.Find("UI Root (2D)/Camera").camera;
            CameraClearFlags oldClearFlags = camOV.clearFlags;
            Color oldBackgroundColor = camOV.backgroundColor;
            camOV.clearFlags = CameraClearFlags.SolidColor;
            camOV.backgroundColor = Color.black;

            // A fixed 1280x672 target; the third argument 0 means no depth buffer.
            RenderTexture rt = new RenderTexture(1280, 672, 0);
            camOV.targetTexture = rt;
            camOV.Render();

            // The active RenderTexture is saved so it can be restored after ReadPixels, which
            // copies from whatever texture is active.
            RenderTexture currentRT = RenderTexture.active;
            RenderTexture.active = rt;

            int width = camOV.targetTexture.width;
            int height = camOV.targetTexture.height;
            Texture2D imageOverview = new Texture2D(width, height, TextureFormat.RGB24, false);
            imageOverview.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
            // Apply uploads the pixels that were read into the texture.
            imageOverview.Apply();

            // Restores the camera's target, clear flags and background and the active
            // RenderTexture, then destroys the temporary target.
            camOV.targetTexture = null;
            camOV.clearFlags = oldClearFlags;
            camOV.backgroundColor = oldBackgroundColor;
            RenderTexture.active = currentRT;
            UnityEngine.Object.Destroy(rt);

            CombatCharInfo charInfo = CombatDataRemoteManager.GetInstance().GetCombatChar(UserData.GetInstance().charId);
            if (charInfo != null)
            {
                FBSharePanel.ShareParam shareParam = new FBSharePanel.ShareParam();
                shareParam.heroID = charInfo.combatHero.hero_id;
                // The kill count starts at 0. The InitScore callback writes the kill score into
                // this same shareParam object.
                shareParam.killNum = 0;
                shareParam.tex = imageOverview;

                HeroScoreListener heroScore = HeroScoreListener.Create(LevelInfoManager.GetInstance().GetMainHeroID());
                if (heroScore != null)
                {
                    heroScore.InitScore(ScoreType.Kill, score =>
                    {
                        shareParam.killNum = score;
                    });
                }

                UIManager.Instance.GetPanel<FBSharePanel>(UIPrefabManager.UIDefine["FBSharePanel"], true).OnShare(shareParam);
            }
        }

        // 通知获取战斗奖励结果
        void OnNotifyGetAwardResult(object param)
        {
            if (null != mLoadingPanel)
            {
                // Hides the loading panel as soon as the award result arrives, before the
                // 10-second timeout.
                mLoadingPanel.Hide();
            }

            if (null != mAnimation)
            {
                if (mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }
                // The running award animation is stopped before the score animation starts.
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mShowScoreAnimName, true, 1f);
            }

            SetScore();
        }

        
        public BattleEndAwardItem GetAwardItem(BattleEndAwardType type)
        {
            // Returns the first award slot whose BattleEndAwardItem has the requested type, or
            // null if none matches.
            int awardItemCount = mAwardItems.Length;
            for (int i = 0; i < awardItemCount; i++)
            {
                BattleEndAwardItem item = mAwardItems[i].GetComponent<BattleEndAwardItem>();
                if (item != null && item.type == type)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// 录制视频结束的回调函数
        /// </summary>
        /// <param name="param"></param>
        private void StopRecordSuc(string param)
        {
            // 设置录制状态为完成
            LevelInfoManager.GetInstance().videoRecordState = VideoRecordState.Recorded;
            // 显示烧饼
            if (objReplayButtonTrans)
            {
                // Undoes the default hide from InitComponent by showing the Record parent and its
                // Picture child after the state is marked Recorded.
                objReplayButtonTrans.gameObject.SetActive(true);
            }

            if (objReplayButton)
            {
                objReplayButton.SetActive(true);
            }

        }
        /// <summary>
        /// 播放录制视频按钮
        /// </summary>
        /// <param name="go"></param>
        private void ReplayButtonClick(GameObject go)
        {
            // Sharing happens only if SysServer reports an existing record. After sharing, the
            // Record parent is hidden so the button cannot be pressed again.
            if (SysServer.ExistRecord())
            {
                SysServer.ShareRecord();
                // 唤醒IOS分享界面
                if (objReplayButtonTrans)
                {
                    objReplayButtonTrans.gameObject.SetActive(false);
                }
            }
        }
    }
}
