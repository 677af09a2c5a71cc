/*
 * Shows the end-of-battle result screen for ladder, 5v5 ladder and other map modes, and handles
 * leaving it. Awake copies serialized references from an XDataLadderBattleEndPanel component;
 * Initialize finds child nodes by path, works out the battle result and ladder state, and
 * registers listeners; Show calls InitShow, which fills the awards, the win or lose display and
 * the grade or promotion display, then starts the first animation. Pressing Next (or Escape once)
 * requests the battle award, and OnNotifyGetAwardResult, registered for the ShareFB event, moves
 * on to ShowScore, which plays the score animation and fills player rows and team scores. In
 * observer mode rewards are hidden and ShowScore runs after a short delay, while Return tears down
 * the battle scene and switches to the loading state.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using AbMgr;
using evvaRa;
using selneRo.GameLogic.Others.PowerSystem;
using selneRo.GameLogic.Others;
using galvaTra.Audio;

using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Helper;
using selneRo.Others;
using selneRo.RemoteScript;
using selneRo.DataManager.Corps;
using selneRo.DataManager.HonorData;

namespace selneRo.Project.UIScript
{
	public class LadderBattleEndPanel : NGUIBasePanel
	{


		private const int recordMinTime = 6;

		

		/// <summary>
		/// Set by the first Escape press so that a later Escape goes to Return instead of Continue;
		/// Show clears it each time the panel opens.
		/// </summary>
		private bool b_click_go = false;

		private bool mIsAddFriend = true;  // true:添加好友；false:取消好友
		/// <summary>
		/// Clip names played on mAnimation or mReportAnimation; PlayAnimation, ShowScore and
		/// OnClickReport pick one by map mode, and mShowLadderAnim is only queued after
		/// mShowAwardAnim when a promotion animation is due.
		/// </summary>
		private string mShow5v5AwardAnim = "GodResultAnimation2_5v5";
		private string mShowAwardAnim = "GodResultAnimation";
		private string mShowScoreAnim = "GodResultAnimation2";
		private string mShowLadderAnim = "GodResultAnimation3";
		private string mShowReportAnim = "ReportAnimation";
		private string mShow5v5ReportAnim = "5V5ResultReportAnimation";
		private string mShowYisiteAnim = "YisiteResultAnimation";
		private string mShowYisiteScoreAnim = "YisiteResultAnimation1";

		/// <summary>
		/// Fields from here through mHeroTexs are copied from XDataLadderBattleEndPanel in Awake,
		/// except mWinObj to mAwardTagRoot and the two share effect tags, which InitComponent finds
		/// by path.
		/// </summary>
		private UILabel mTimeLabel;
		private UILabel mTime_5v5;
		/// <summary>
		/// Every element must be non-null, because SetAward and GetAwardItem call GetComponent on
		/// each one without a check.
		/// </summary>
		private GameObject[] mAwardItems;
		private GameObject[] mTalentStoneItems;
		private GameObject mDoubleCardObj;
		private GameObject mXTimesCoinObj;
		private GameObject mActivityAwardTimes;
		/// <summary>
		/// DelayInit turns these into mPlayers in the same order, taking the BattleEndItem_UI
		/// component of each.
		/// </summary>
		private GameObject[] mPlayerItems;
		private GameObject mGradeObj;
		private GameObject mPromotionObj;
		/// <summary>
		/// One slot per promotion match; SetPromotionInfo looks up GreenLight and RedLight children
		/// under each non-null slot and needs both to exist.
		/// </summary>
		private Transform[] mPromotionTrans;
		private UILabel mAllyScore;
		private UILabel mEnemyScore;
		private UILabel mWarnLabel;
		/// <summary>
		/// Played by DelaySound 0.1 s after SetResult; the talent stone sound is played from
		/// PlayAnimationCallback instead.
		/// </summary>
		private int mWinAudioID;
		private int mLoseAudioID;
		private int mTalentStoneAudioID;
		private GameObject mWechatShareBtn;
		private GameObject mFacebookShareBtn;
		/// <summary>
		/// Played by PlayScoreAudio only when the ID is above zero.
		/// </summary>
		private int mWinScoreAudioID;
		private int mLoseScoreAudioID;
		private UILabel mMvpCoinAwardLb;
		private GameObject mWinCardTag;

		private GameObject mWinObj;                   // 胜利节点
		private GameObject mLoseObj;                  // 失败节点
		private GameObject mLadderWinObj;             // 晋级成功节点
		private GameObject mLadderLoseObj;            // 晋级失败节点
		private UILabel mDescLabel;                   // 文字描述
		private UILabel mGradeBeforeNum;              // 排位等级前标签
		private UILabel mGradeNum;                    // 排位等级后标签
		private GameObject mTalentStoneRoot;
		private GameObject mAwardRoot;
		private GameObject mAwardTagRoot;

		private Transform mWechatShareEffectTag;
		private Transform mFbShareEffectTag;

		//头像
		private UITexture[] mHeroTexs;

		/// <summary>
		/// Counts talent stone sounds played so far, so PlayAnimationCallback stops once it reaches
		/// the number of dropped stones.
		/// </summary>
		private int mTalentStoneIndex;

		private int mCorpsServerId;
		private int mCorpsIconId;
		private int mCorpsLevel;

		/// <summary>
		/// Created in InitData if still null and disposed in OnDestroy; almost every display method
		/// skips its work when it is null.
		/// </summary>
		private BaseBattleEnd mBattleEndData;
		private CorpsInfo mMyCorpsInfo;

		/// <summary>
		/// Stays null until DelayInit runs a frame after Initialize; SetScore only passes it to
		/// SetPlayerInfo once it exists.
		/// </summary>
		private BattleEndItem_UI[] mPlayers;

		/// <summary>
		/// Fetched on the first Continue click and hidden either by the award result or by
		/// DelayHideLoading after 10 seconds.
		/// </summary>
		private LoadingGrayPanel mLoadingPanel;
		private UILabel mReportLabel;
		/// <summary>
		/// Raised by SetGradeInfo when the grade is full or by SetPromotionInfo when the series is
		/// decided; PlayAnimation reads it, so SetLadderState must run before PlayAnimation.
		/// </summary>
		private bool mIsPlayPromotionAnim;
		private UILabel mXTimesCoinLabel;

		private bool mIsPromotionSuccess;

		/// <summary>
		/// Animation on the panel root, used for award and score clips; mReportAnimation below is
		/// the one on the Center node, used by the report button.
		/// </summary>
		private Animation mAnimation;
		private Animation mReportAnimation;

		/// <summary>
		/// The Record node stays hidden from InitComponent until StopRecordSuc shows it after a
		/// successful recording stop.
		/// </summary>
		private GameObject objReplayButton;       //回放按钮
		private Transform objReplayButtonTrans;       //回放按钮

		#region 回放数据
		private bool bCanStopRecord = false;
		private float recordTime = 0;
		/// <summary>
		/// Filled by _GetReporterInfo from the combat reporter in PVP or from the PVE report's
		/// winning team otherwise.
		/// </summary>
		private Combat_Result mResult;
		/// <summary>
		/// Both Num tags are hidden in InitComponent; _SetResultTag shows one and hides the other
		/// with no null check.
		/// </summary>
		private GameObject objWinTag;
		private GameObject objLoseTag;
		/// <summary>
		/// Observer-only labels under Center/VictoryLabel, switched by _SetOBResultTag.
		/// </summary>
		private GameObject objOBRedWinTag;
		private GameObject objOBBlueWinTag;
		#endregion
		protected override void Awake()
		{
			// When the data component is missing, every field below keeps its default and the
			// panel's enabled flag is left unchanged.
			XDataLadderBattleEndPanel uiData = GetComponent<XDataLadderBattleEndPanel>();
			if (uiData != null)
			{
				enabled = uiData.enabled;
				mTimeLabel = uiData.time;
				mAwardItems = uiData.battleAwardItems;
				mTalentStoneItems = uiData.talentStoneItems;
				mDoubleCardObj = uiData.doubleCard;
				mXTimesCoinObj = uiData.xTimesCoin;
				mPlayerItems = uiData.playerItems;
				mGradeObj = uiData.grade;
				mPromotionObj = uiData.promotion;
				mPromotionTrans = uiData.promotionTrans;
				mAllyScore = uiData.allyScore;
				mEnemyScore = uiData.enemyScore;
				mWarnLabel = uiData.warn;
				mWinAudioID = uiData.winAudioID;
				mLoseAudioID = uiData.loseAudioID;
				mTalentStoneAudioID = uiData.talentStoneAudioID;
				mActivityAwardTimes = uiData.activityAwardTimes;
				mFacebookShareBtn = uiData.facebookShareBtn;
				mWechatShareBtn = uiData.wechatShareBtn;
				mTime_5v5 = uiData.time_5v5;
				mWinScoreAudioID = uiData.winScoreAudioID;
				mLoseScoreAudioID = uiData.loseScoreAudioID;
				mMvpCoinAwardLb = uiData.mvpCoinAward;
				mWinCardTag = uiData.winCard;
				mHeroTexs = uiData.heroTextures;
			}
			// The fields are copied before base.Awake runs.
			base.Awake();
		}

		void Update()
		{
			// Escape is only handled where ThirdPtfMgr reports key-back support for this instance,
			// which Show registers and Hide removes.
			if(ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
			{
				if(!b_click_go)
				{
					b_click_go = true;
					OnClickGoOn(null);
				}
				else
				{
					OnClickReturn(null);
				}
			}
		}

		public override void Show()
		{
			base.Show();

			b_click_go = false;

			// The registration uses both the instance ID and the object name; Hide passes the same
			// pair to ResetKeyCheck.
			ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

            // InitShow runs on every Show, so awards, result and animations are rebuilt each time
            // the panel opens.
            InitShow();
		}

		public override bool Hide()
		{
			ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
				
			return base.Hide();
		}

		/// <summary>
		/// InitComponent must run before InitData, because InitData's observer path calls
		/// _SetOBResultTag, which uses the labels InitComponent finds.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			InitComponent();
			InitData();
			InitListener();

			//延迟更新数据
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine("DelayInit");
			}
			// Friend data is requested each time Initialize runs.
			FriendSystem.Instance.RequestNewFriendDataList();
			
		}

		protected override void	OnDestroy()
		{
			if(mBattleEndData != null)
			{
				mBattleEndData.Dispose();
			}
			// Listeners added in InitListener are removed here so that CorpsSystem and
			// UILogicManager stop calling into a destroyed panel.
			RemoveListener();

			base.OnDestroy();
		}

		/// <summary>
		/// Each child is looked up by a fixed path; a missing node leaves its field null, and later
		/// code checks most of these before use.
		/// </summary>
		private void InitComponent()
		{
			Transform myTransform = transform;

            // 动画组件
            mAnimation = myTransform.animation;

            Transform tempTransform = myTransform.Find("Center/Victory");
            if (tempTransform)
            {
                mWinObj = tempTransform.gameObject;
            }

            tempTransform = myTransform.Find("Center/Failure");
            if (tempTransform)
            {
                mLoseObj = tempTransform.gameObject;
            }

            //晋级成功失败节点
            tempTransform = myTransform.Find("Center/RankWin");
            if (tempTransform)
            {
                mLadderWinObj = tempTransform.gameObject;
            }

            tempTransform = myTransform.Find("Center/RankLose");
            if (tempTransform)
            {
                mLadderLoseObj = tempTransform.gameObject;
            }

            tempTransform = myTransform.Find("Center/Label_Win");
            if (tempTransform)
            {
                mDescLabel = tempTransform.GetComponent<UILabel>();
            }

			tempTransform = myTransform.Find("Center");
			if(tempTransform)
			{
				mReportAnimation = tempTransform.animation;
			}

            // 按钮注册
            tempTransform = myTransform.Find("Bottom/Button_Next");
			if (tempTransform)
			{
				UIEventListener.Get(tempTransform.gameObject).onClick = OnClickGoOn;
			}

            tempTransform = myTransform.Find("Bottom/Button_Return");
            if (tempTransform)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick = OnClickReturn;
            }

            // In observer mode the report button is hidden and its collider, label and background
            // are switched off; otherwise clicking it toggles the report state.
            tempTransform = myTransform.Find("Bottom/Report");
            if (tempTransform)
            {
                if (LevelInfoManager.GetInstance().m_bObserverMode)
                {
                    tempTransform.gameObject.SetActive(false);

                    // 禁用碰撞组件
                    var gameObj = tempTransform.gameObject;

				    if(gameObj)
				    {
					    BoxCollider box = gameObj.GetComponent<BoxCollider>();

                        if (box)
                        {
                            box.enabled = false;
                        }

					    Transform trans = gameObj.transform.FindChild("Label");

                        if (trans)
                        {
                            trans.gameObject.SetActive(false);
                        }

					    trans = gameObj.transform.FindChild("Bg_Battle_EndWindow");

                        if (trans)
                        {
                            trans.gameObject.SetActive(false);
                        }
				    }
                }
                else
                {
				    UIEventListener.Get(tempTransform.gameObject).onClick = OnClickReport;
				    // A Label child is required here, since GetComponent is called on the Find
				    // result directly.
				    mReportLabel = tempTransform.Find("Label").GetComponent<UILabel>();
                }
            }

			if(mFacebookShareBtn)
			{
				UIEventListener.Get(mFacebookShareBtn).onClick = OnClickShare;
				mFbShareEffectTag = mFacebookShareBtn.transform.Find("Share_battleend");
			}

			if(mWechatShareBtn)
			{
				UIEventListener.Get(mWechatShareBtn).onClick = OnClickShare;
				mWechatShareEffectTag = mWechatShareBtn.transform.Find("Share_battleend");
			}


			if (LevelInfoManager.GetInstance().m_bObserverMode)
			{
                UITools.SetActive(mFacebookShareBtn, false);
                UITools.SetActive(mWechatShareBtn, false);
			}
			else if (mFacebookShareBtn != null && mWechatShareBtn != null && mFacebookShareBtn != mWechatShareBtn)
			{
				UITools.SetActive(mFacebookShareBtn, !ServerInfoManager.GetInstance().IsChina);
				UITools.SetActive(mWechatShareBtn, ServerInfoManager.GetInstance().IsChina);
			}

			if(mFacebookShareBtn)
			{
				UIEventListener.Get(mFacebookShareBtn).onClick = OnClickShare;
			}

			tempTransform = myTransform.Find("Center/Reward/DingWei/Num");
			if(tempTransform)
			{
				mGradeBeforeNum = tempTransform.GetComponent<UILabel>();
			}

            tempTransform = myTransform.Find("Center/Reward/DingWei/Num_1");
            if (tempTransform)
            {
                mGradeNum = tempTransform.GetComponent<UILabel>();
            }

			if(mXTimesCoinObj != null)
			{
				mXTimesCoinLabel = mXTimesCoinObj.transform.Find("Label").GetComponent<UILabel>();
			}

			tempTransform = myTransform.Find("Center/Reward/Talentstone");
			if(tempTransform)
			{
				mTalentStoneRoot = tempTransform.gameObject;
			}

			tempTransform = myTransform.Find("Center/Reward/Grid");
			if(tempTransform)
			{
				mAwardRoot = tempTransform.gameObject;
			}

            tempTransform = myTransform.Find("Center/Reward/Reward");
            if (tempTransform)
            {
                mAwardTagRoot = tempTransform.gameObject;
            }

			// The replay button and its Picture child are found here, then the Record node is
			// hidden until a recording stop succeeds.
			tempTransform = myTransform.FindChild("TopRight/Record");
			if(tempTransform)
			{
				objReplayButtonTrans = tempTransform;
			}
			
			if(objReplayButtonTrans)
				tempTransform = objReplayButtonTrans.FindChild("Picture");

			if(tempTransform)
			{
                objReplayButton = tempTransform.gameObject;
			}

            if (objReplayButton)
            {
                UIEventListener.Get(objReplayButton).onClick = ReplayButtonClick;
            }

			if (objReplayButtonTrans)
			{
				objReplayButtonTrans.gameObject.SetActive(false);
			}

			// StopRecordSuc becomes the platform callback for a finished screen recording,
			// replacing any handler set earlier.
			if(ThirdPtfMgr.Instance != null)
			{
				ThirdPtfMgr.Instance.OnStopRecordSuc = StopRecordSuc;
			}

			tempTransform = myTransform.FindChild("Center/Num/Victory");
			if(tempTransform)
			{
				objWinTag = tempTransform.gameObject;
			}
			if(objWinTag)
			{
				objWinTag.SetActive(false);
			}

			tempTransform = myTransform.FindChild("Center/Num/Failure");
			if(tempTransform)
			{
				objLoseTag = tempTransform.gameObject;
			}
			if(objLoseTag)
			{
				objLoseTag.SetActive(false);
			}

			// The VictoryLabel group is shown only in observer mode; _SetOBResultTag chooses the
			// red or blue label inside it.
			tempTransform = myTransform.FindChild("Center/VictoryLabel");
			if(tempTransform)
			{
				tempTransform.gameObject.SetActive(LevelInfoManager.GetInstance().m_bObserverMode);
			}

			tempTransform = myTransform.FindChild("Center/VictoryLabel/Label_Red");
			if(tempTransform)
			{
				objOBRedWinTag = tempTransform.gameObject;
			}

			tempTransform = myTransform.FindChild("Center/VictoryLabel/Label_Blue");
			if(tempTransform)
			{
				objOBBlueWinTag = tempTransform.gameObject;
			}
		}

		private void InitData()
		{
			// The battle end data object is created once and reused on later calls.
			if(mBattleEndData == null)
			{
				mBattleEndData = new BaseBattleEnd();
			}

			// For 3v3 ladder, the ladder type is worked out from the total ladder count, server
			// version and map mode; during a promotion series this battle's result is recorded
			// before the panel displays the series.
			if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER)
			{
				BattleModeManager.GetInstance().SetLadderType(UserData.GetInstance().ladderTotalNum, UIHelper.GetVersionOfServer(), CombatDataRemoteManager.GetInstance().MapMode);

				if (BattleModeManager.GetInstance().ladderType == LadderType.PROMOTION && mBattleEndData != null)
				{
					BattleModeManager.GetInstance().UpdateLadderPromotionResult((int)mBattleEndData.battleResult);
				}
			}
			// Same step for 5v5 ladder, using the 5v5 count and the 5v5 promotion record.
			if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER_5V5)
			{
				BattleModeManager.GetInstance().SetLadderType(UserData.GetInstance().ladder5v5TotalCount, UIHelper.GetVersionOfServer(), CombatDataRemoteManager.GetInstance().MapMode);

				if (BattleModeManager.GetInstance().ladderType5v5 == LadderType.PROMOTION && mBattleEndData != null)
				{
					BattleModeManager.GetInstance().Update5v5LadderPromotionResult((int)mBattleEndData.battleResult);
				}
			}
			// A screen recording still running after battle recording has ended is stopped here.
			if (LevelInfoManager.GetInstance().videoRecordState == VideoRecordState.END_RECORD)
			{
				if(SysServer.IsRecording())
					SysServer.StopRecord();
			}
			_GetReporterInfo();
		}

		/// <summary>
		/// PVP takes the result from the reporter value under key 1007, cast to Combat_Result; PVE
		/// counts a Win only when the report's winning team equals the player's team, and anything
		/// else is a Loss.
		/// </summary>
		private void _GetReporterInfo()
		{
			int _iResult = 0;
			if (CombatDataRemoteManager.GetInstance().comBatModel == CombatModel.PVP)
			{
				var _Reporter = LevelInfoManager.GetInstance().CurrentCombatReporterData;
				_iResult = _Reporter.GetValue(1007);

				if (LevelInfoManager.GetInstance().m_bObserverMode)
				{
					_SetOBResultTag();
				}
			}
			else
			{
				var _Reporter = LevelInfoManager.GetInstance().CurrentCombatReporterData;
				var _CombatDatas = LevelInfoManager.GetInstance().PVECombatReport;
				if (_CombatDatas.WinTeam == LevelInfoManager.GetInstance().PlayerTeamID)
				{
					_iResult = (int)Combat_Result.Win;
				}
				else
				{
					_iResult = (int)Combat_Result.Lost;
				}
			}
			mResult = (Combat_Result)_iResult;
		}

		private void _SetOBResultTag()
		{
			// Blue label for a player-team win and red for an enemy-team win; if the winning team
			// matches neither, both labels keep their state.
			if(LevelInfoManager.GetInstance().WinTeam.Value == LevelInfoManager.GetInstance().PlayerTeamID)
			{
				if (objOBBlueWinTag)
				{
					objOBBlueWinTag.SetActive(true);
				}
				if (objOBRedWinTag)
				{
					objOBRedWinTag.SetActive(false);
				}
			}
			else if(LevelInfoManager.GetInstance().WinTeam.Value == LevelInfoManager.GetInstance().EnmyTeamID)
			{
				if (objOBBlueWinTag)
				{
					objOBBlueWinTag.SetActive(false);
				}
				if (objOBRedWinTag)
				{
					objOBRedWinTag.SetActive(true);
				}
			}
		}

		private void _SetResultTag(Combat_Result _Result)
		{
			// Only Win and Lost change the tags; any other result leaves them as they were.
			if(_Result == Combat_Result.Win)
			{
				objWinTag.SetActive(true);
				objLoseTag.SetActive(false);
			}
			else if(_Result == Combat_Result.Lost)
			{
				objWinTag.SetActive(false);
				objLoseTag.SetActive(true);
			}
		}

		private IEnumerator DelayInit()
		{
			// Waiting to the end of the frame lets the player item objects finish setting up
			// before their components are collected.
			yield return new WaitForEndOfFrame();

			int playerCount = mPlayerItems.Length;

			if(playerCount > 0)
			{
				mPlayers = new BattleEndItem_UI[playerCount];

				for(int i = 0; i < playerCount; i++)
				{
					mPlayers[i] = mPlayerItems[i].GetComponent<BattleEndItem_UI>();
				}
			}

			// Cached corps info sets the icon at once; otherwise the info is requested and
			// OnNotifyCorpsInfoChanged sets the icon when it arrives.
			if(CorpsSystem.GetInstance().isJoinCorps)
			{
				if(CorpsSystem.GetInstance().myCorpsInfo == null)
				{
					CorpsSystem.GetInstance().RequestCorpsBaseInfo(CorpsSystem.GetInstance().myCorpsID);
				}
				else
				{
					CorpsInfo corpsInfo = CorpsSystem.GetInstance().myCorpsInfo;
					SetAwardCorpsIcon(corpsInfo.level, corpsInfo.serverID, corpsInfo.iconID);
				}
			}
		}

		private void InitListener()
		{
			CorpsSystem.GetInstance().AddCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
			// The ShareFB event is routed to OnNotifyGetAwardResult, which moves the panel on to
			// the score view.
			UILogicManager.GetInstance().AddEventListener(EUILogicEvent.ShareFB, OnNotifyGetAwardResult);
		}

		private void RemoveListener()
		{
			CorpsSystem.GetInstance().RemoveCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
			UILogicManager.GetInstance().RemoveEventListener(EUILogicEvent.ShareFB, OnNotifyGetAwardResult);
		}

        /// <summary>
        /// 开始阅览
        /// </summary>
		private void InitShow()
		{
			// Pending resource loads are cleared, both joysticks are disabled and the battle
			// loading object is destroyed, so no battle input or loading screen stays over the
			// panel.
			AbResMgr.Instance().ClearResLoadTask(true);

            EasyJoystickNGUI.Instance("0").enabled = false;
            EasyJoystickNGUI.Instance("1").enabled = false;

			if(BattleLoading.ObjInstance != null)
			{
				Destroy(BattleLoading.ObjInstance);
			}
			if(mBattleEndData != null)
			{
				// Other objects under the same parent are hidden so that only this panel shows,
				// and the hero portraits are filled.
				mBattleEndData.HideOtherObject(transform.parent,transform);
				mBattleEndData.SetHeroTextures(mHeroTexs);
			}

			SetAward();
			SetTalentStoneAward();

			SetShowInfo();

			// Observers get no win or lose and reward display and go straight to scores; players
			// get result, ladder state, the first animation and the warning text, in that order.
			if (LevelInfoManager.GetInstance().m_bObserverMode)
			{
				HideUnusedOfOB();
				StartCoroutine("DelayShowScore");
			}
			else
			{
				SetResult();
				SetLadderState();
				PlayAnimation();
				SetWarn();
			}
		}

		IEnumerator DelayShowScore()
		{
			// The 0.1 s delay gives InitShow's setup time to apply before the score view starts.
			yield return new WaitForSeconds(0.1f);
			ShowScore();
		}

        /// <summary>
        /// 动画播放回调
        /// </summary>
        public void PlayAnimationCallback()
		{
			// Each call plays the talent stone sound once until every dropped stone has had one;
			// with 3 stones the fourth and later calls are silent.
			if(mBattleEndData != null)
			{
				int count = mBattleEndData.dropTalentStoneDic.Count;

				if(mTalentStoneIndex < count)
				{
					AudioController.GetInstance().PlayAudio(mTalentStoneAudioID);
					mTalentStoneIndex ++;
				}
			}
		}

		//设置战斗结果
		private void SetResult()
		{
			if(mBattleEndData != null)
			{
                // Any result other than Win shows the failure node.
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

					
                }

			 if (mDoubleCardObj)
                {
                    // The double card shows only when the battle has a double bonus and
                    // isPositiveBattle is set; the multiplier coin below also needs the multiplier
                    // to be above 1.0.
                    mDoubleCardObj.SetActive(mBattleEndData.isHasDouble && mBattleEndData.isPositiveBattle);
                }

                if (mXTimesCoinObj)
                {
                    mXTimesCoinObj.SetActive(mBattleEndData.xTimesCoin > 1.0f && mBattleEndData.isPositiveBattle);
                }

				if(mXTimesCoinLabel)
				{
					// The multiplier is followed by UI string 4160; a multiplier of 1.5 gives
					// "1.5" then that suffix.
					mXTimesCoinLabel.text = string.Format("{0}{1}", mBattleEndData.xTimesCoin, UIStringHelper.GetUIStringInfo(4160));
				}

                if (mActivityAwardTimes)
                {
                    mActivityAwardTimes.SetActive(mBattleEndData.activityAwardTimes > 0);
                }

				// The win card tag needs the player to own at least one win double card and the
				// battle to count for it.
				UITools.SetActive(mWinCardTag, (UserData.GetInstance().charWinDoubleCardCount > 0 && mBattleEndData.IsValidOfWinCard));
			}

			StartCoroutine(DelaySound());
		}

		//设置勋章奖励
		private void SetAward()
		{
			if(mBattleEndData != null)
			{
				int itemCount = mAwardItems.Length;
				for(int i=0; i<itemCount; i++)
				{
					BattleEndAwardItem item = mAwardItems[i].GetComponent<BattleEndAwardItem>();
					// Award items of other types, or items with no BattleEndAwardItem component,
					// are left untouched.
					if(item != null)
					{
						if(item.type == BattleEndAwardType.COIN)
						{
							// On a first win the base coins and the first-win bonus are passed
							// separately; otherwise the total is passed with a bonus of 0.
							if(mBattleEndData.isFirstWin)
							{
								item.SetCoinData(mBattleEndData.totalBaseCoin, mBattleEndData.firstWinCoin);
							}
							else
							{
								item.SetCoinData(mBattleEndData.totalCoin, 0);
							}
						}
						else if(item.type == BattleEndAwardType.HONOUR)
						{
							item.SetData(mBattleEndData.godHonor, true);
						}
						else if(item.type == BattleEndAwardType.CORPS_CONTRIBUTION)
						{
							// Corps contribution is shown only for a corps team; otherwise the
							// item is hidden.
							if(mBattleEndData.isCorpsTeam)
							{
								item.SetData(mBattleEndData.corpsScore, false);
							}
							else
							{
								item.gameObject.SetActive(false);
							}
						}
					}
				}
			}

			SetMvpCoinAward();
		}

		private void SetMvpCoinAward()
		{
			if(mBattleEndData != null)
			{
				// The MVP label shows only when a positive MVP character ID equals this player's
				// ID; an MVP coin award of 20 reads "MVP+20".
				if(mBattleEndData.MvpCharID > 0 && mBattleEndData.MvpCharID == UserData.GetInstance().charId)
				{
					if(mMvpCoinAwardLb != null)
					{
						UITools.SetActive(mMvpCoinAwardLb.cachedGameObject, true);
						mMvpCoinAwardLb.text = string.Format("MVP+{0}", mBattleEndData.MvpCoinAward);
					}
				}
				else
				{
					if(mMvpCoinAwardLb != null)
					{
						UITools.SetActive(mMvpCoinAwardLb.cachedGameObject, false);
					}
				}
			}
		}

		private void SetTalentStoneAward()
		{
			if(mBattleEndData != null)
			{
				mBattleEndData.SetTalentStoneAward(mTalentStoneItems, false);
			}
		}

		private void SetLadderState()
		{
			if(mBattleEndData != null)
			{
				// 3v3 ladder uses ladderType, 5v5 ladder uses ladderType5v5, and any other mode
				// falls back to ladderType.
				LadderType type = LadderType.NONE;
				if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER)
				{
					type = BattleModeManager.GetInstance().ladderType;
				}
				else if(CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER_5V5)
				{
					type = BattleModeManager.GetInstance().ladderType5v5;
				}
				else
				{
					type = BattleModeManager.GetInstance().ladderType;
				}

                // DAN and XING show the grade counter, ENTER hides grade and promotion, and
                // PROMOTION shows the match lights; NONE or any other type leaves both nodes as
                // they are.
                if (type == LadderType.DAN || type == LadderType.XING)
                {
                    // 显示排位积分
                    if (mGradeObj)
                    {
                        mGradeObj.SetActive(true);
                    }

                    if (mPromotionObj)
                    {
                        mPromotionObj.SetActive(false);
                    }

                    SetGradeInfo();
                }
                else if (type == LadderType.ENTER)
                {
                    if (mGradeObj)
                    {
                        mGradeObj.SetActive(false);
                    }

                    if (mPromotionObj)
                    {
                        mPromotionObj.SetActive(false);
                    }
                }
                else if (type == LadderType.PROMOTION)
                {
                    if (mGradeObj)
                    {
                        mGradeObj.SetActive(false);
                    }

                    if (mPromotionObj)
                    {
                        mPromotionObj.SetActive(true);
                    }

                    SetPromotionInfo();
                }
			}
			else
			{
				if (mGradeObj)
				{
					mGradeObj.SetActive(false);
				}

				if (mPromotionObj)
				{
					mPromotionObj.SetActive(false);
				}
			}
		}

		private void PlayAnimation()
		{
            if (mAnimation != null)
            {
                // A promotion plays the award clip then the ladder clip in a queue; otherwise
                // YISITE has its own clip and every other mode plays the award clip.
                if (mIsPlayPromotionAnim)
                {
                    //UI动画队列
                    UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1.0f, new string[] { mShowAwardAnim, mShowLadderAnim });
                }
                else
                {
					if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.YISITE)
					{
						UIAnimationHelper.Instance.PlayAnimation(mAnimation, mShowYisiteAnim, true, 1.0f);
					}
					else
					{
						UIAnimationHelper.Instance.PlayAnimation(mAnimation, mShowAwardAnim, true, 1.0f);
					}
                }
            }
		}

		//设置排位信息
		private void SetGradeInfo()
		{
			// The 3v3 maximum and count are the defaults, replaced by the 5v5 values only in 5v5
			// ladder mode.
			int maxGradeNum = BattleModeManager.GetInstance().GetMaxLadderGradeNum(UIHelper.GetVersionOfServer());
			int curGradeNum = UserData.GetInstance().ladderTotalNum;
			if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER)
			{
				maxGradeNum = BattleModeManager.GetInstance().GetMaxLadderGradeNum(UIHelper.GetVersionOfServer());
				curGradeNum = UserData.GetInstance().ladderTotalNum;
			}
			else if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER_5V5)
			{
				maxGradeNum = BattleModeManager.GetInstance().Get5v5MaxLadderGradeNum(UIHelper.GetVersionOfServer());
				curGradeNum = UserData.GetInstance().ladder5v5TotalCount;
			}
            if (mGradeBeforeNum)
            {                   
                // The before label shows one less than the current count; with 5 of 10, it reads
                // "4/10" and the after label "5/10".
                mGradeBeforeNum.text = string.Format("{0}/{1}", curGradeNum - 1, maxGradeNum);
            }

            if (mGradeNum)
            {
                mGradeNum.text = string.Format("{0}/{1}", curGradeNum, maxGradeNum);
            }

            // Reaching the maximum starts a promotion, so the promotion animation is queued and
            // the success node and text are shown.
            if(curGradeNum == maxGradeNum)
            {
                //晋级赛
                mIsPlayPromotionAnim = true;
				SetPromotionState(true);
            }
		}

		//设置晋级信息
		private void SetPromotionInfo()
		{
			// Each entry is one promotion match: 1 lights green, 2 lights red, 0 switches both
			// off, and any other value leaves the lights unchanged.
			int[] result = BattleModeManager.GetInstance().ladderPromotionResult;
			if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER)
			{
				result = BattleModeManager.GetInstance().ladderPromotionResult;
			}
			else if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER_5V5)
			{
				result = BattleModeManager.GetInstance().ladder5v5PromotionResult;
			}
			if(result == null)
			{
                Debug.LogError("The result is null!");
				return;
			}

			int resultCount = result.Length;
			// When the series has more matches than light slots, no lights are updated, but the
			// finish and success checks below still run.
			if (resultCount <= mPromotionTrans.Length)
			{
				for (int i = 0; i < resultCount; i++)
				{
					if (mPromotionTrans[i] != null)
					{
						GameObject greenLightObj = mPromotionTrans[i].Find("GreenLight").gameObject;
						GameObject redLightObj = mPromotionTrans[i].Find("RedLight").gameObject;

						if (result[i] == 1)
						{
							if (greenLightObj)
							{
								greenLightObj.SetActive(true);
							}

							if (redLightObj)
							{
								redLightObj.SetActive(false);
							}
						}
						else if (result[i] == 2)
						{
							if (greenLightObj)
							{
								greenLightObj.SetActive(false);
							}

							if (redLightObj)
							{
								redLightObj.SetActive(true);
							}
						}
						else if (result[i] == 0)
						{
							if (greenLightObj)
							{
								greenLightObj.SetActive(false);
							}

							if (redLightObj)
							{
								redLightObj.SetActive(false);
							}
						}
					}
				}
			}

			// A promotion animation already requested by SetGradeInfo is kept; otherwise it plays
			// only when the series is decided.
			if(mIsPlayPromotionAnim == false)
			{
				mIsPlayPromotionAnim = CheckIsFinishPromotion(result);
			}

			mIsPromotionSuccess = CheckIsPromotionSuccess(result);

			// Success or failure here decides which of the rank win and lose nodes shows and which
			// message goes in the description label.
			SetPromotionState(mIsPromotionSuccess);
		}

		//设置晋级状态
		private void SetPromotionState(bool bPromotion)
		{
			if (mLadderWinObj)
			{
				mLadderWinObj.SetActive(bPromotion);
			}

			if (mLadderLoseObj)
			{
				mLadderLoseObj.SetActive(!bPromotion);
			}

			SetPromotionResultWarn(bPromotion);
		}

		// 检测是否晋级成功
		private bool CheckIsPromotionSuccess(int[] result)
		{
			if(result == null)
				return false;

			int resultCount = result.Length;

			// A record shorter than maxLadderPromotionNum never counts as success; the same limit
			// is used for both ladder modes.
			if(resultCount < BattleModeManager.GetInstance().maxLadderPromotionNum)
				return false;

			int successNum = 0;
			for (int i = 0; i < resultCount; i++)
			{
				if (result[i] == 1)
				{
					successNum += 1;
				}
			}

			// Integer division sets the bar: with 5 matches, 5 / 2 is 2, so 3 wins are needed.
			if (successNum > BattleModeManager.GetInstance().maxLadderPromotionNum / 2)
			{
				//晋级成功
				return true;
			}

			return false;
		}

		/// <summary>
		/// The series counts as decided once wins or losses exceed half of maxLadderPromotionNum,
		/// or once no entry is still 0.
		/// </summary>
		private bool CheckIsFinishPromotion(int[] result)
		{
			if(result == null)
				return false;

			int resultCount = result.Length;

			if(resultCount < BattleModeManager.GetInstance().maxLadderPromotionNum)
				return false;

			int winNum = 0;
			int loseNum = 0;
			int totalNum = 0;
			for (int i = 0; i < resultCount; i++)
			{
				if (result[i] != 0)
				{
					totalNum += 1;
					if (result[i] == 1)
					{
						winNum += 1;
					}
					else
					{
						loseNum += 1;
					}
				}
			}

			// With 5 matches, [1,2,1,0,0] has 2 wins, 1 loss and 3 played, so it is not decided;
			// [1,1,1,0,0] is decided by 3 wins.
			if (winNum > BattleModeManager.GetInstance().maxLadderPromotionNum / 2
			    || loseNum > BattleModeManager.GetInstance().maxLadderPromotionNum / 2
			    || totalNum == resultCount)
			{
				// 完成晋级赛
				return true;
			}

			return false;
		}

		// 设置晋级结果提示
		private void SetPromotionResultWarn(bool bSuccess)
		{
			string warn = string.Empty;

			if (bSuccess)
			{
				// The rank title comes from the 3v3 ladder value unless the map mode is 5v5
				// ladder.
				PlayerHonorData playerData = PlayerHonorDataManager.GetInstance().GetLadderDataByValue(UserData.GetInstance().charLadderValue);
				if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER)
				{	
					playerData = PlayerHonorDataManager.GetInstance().GetLadderDataByValue(UserData.GetInstance().charLadderValue);
				}
				else if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER_5V5)
				{
					playerData = PlayerHonorDataManager.GetInstance().GetLadderDataByValue(UserData.GetInstance().charLadder5v5Value);
				}
				if (playerData != null)
				{

					// The first four characters of the title are put into UI string 4162, so the
					// title must be at least four characters long.
					warn = string.Format(UIStringHelper.GetUIStringInfo(4162), playerData.Title.Substring(0, 4));
				}
			}
			else
			{
				warn = UIStringHelper.GetUIStringInfo(4163);
			}

			if (mDescLabel)
			{
				mDescLabel.text = warn;
			}
		}

		//设置比分
		private void SetScore()
		{
			if(mBattleEndData != null)
			{
				// Player rows are filled only after DelayInit has built mPlayers.
				if(mPlayers != null)
				{
					mBattleEndData.SetPlayerInfo(mPlayers);
				}

				if(mAllyScore)
				{
					mAllyScore.text = mBattleEndData.allyTotalScore.ToString();
				}

				if(mEnemyScore)
				{
					mEnemyScore.text = mBattleEndData.enemyTotalScore.ToString();
				}
			}

			SetShareEffectState();
		}

		//设置描述语
		private void SetWarn()
		{
			if(mWarnLabel && mBattleEndData != null)
			{
				mWarnLabel.text = mBattleEndData.GetWarnString();
			}

			// When offline, UI string 3272 replaces whatever warning the battle data gave.
			if (RemoteManager.GetInstance().OffLine && mWarnLabel)
			{
				mWarnLabel.text = UIStringHelper.GetUIStringInfo(3272);
			}
		}

        /// <summary>
        /// 设置战报显示
        /// </summary>
        private void SetShowInfo()
        {
            if (mTimeLabel && mBattleEndData != null)
            {
                // battleTotalTime is multiplied by 1000 before formatting, so 125 becomes 125000
                // for TimeToString with the "m-s" pattern.
                mTimeLabel.text = TimeHelper.TimeToString(mBattleEndData.battleTotalTime * 1000, "m-s"); //战斗时间

                if (mTime_5v5)
                {
                    mTime_5v5.text = TimeHelper.TimeToString(mBattleEndData.battleTotalTime * 1000, "m-s");
                }
            }
        }


		//// 按钮回调
		private void OnClickGoOn(GameObject go)
		{
			UnityEngine.Debug.Log("BattleEndRewardPanel::_OnClickGoOn;isLBS=" + ZapyaAndroid.Instance.isLBS() );
			// In LBS mode no award is requested: a loss sets the pay count to 1 and the score view
			// is shown at once.
			if(ZapyaAndroid.Instance.isLBS())
			{
				//支付数
				if(LevelInfoManager.GetInstance().WinTeam.Value != LevelInfoManager.GetInstance().PlayerTeamID)
				{
					ZapyaAndroid.Instance.m_nPayCount = 1;
				}
				OnNotifyGetAwardResult(null);
				return;
			}

            if (mLoadingPanel == null)
            {
                mLoadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"], true);
            }

            if (mLoadingPanel != null)
            {
                mLoadingPanel.Show();

                // The 10 second hide is a fallback in case the award result never arrives to hide
                // the loading panel.
                StartCoroutine(DelayHideLoading(10.0f));
            }

			PowerSystem.GetInstance().RequestGetBattleAward();
		}

		//延时关闭加载页
		private IEnumerator DelayHideLoading(float t)
		{
			yield return new WaitForSeconds(t);

			if(mLoadingPanel != null)
			{
				mLoadingPanel.Hide();
			}
		}

		// 举报按钮
		private void OnClickReport(GameObject go)
		{
			// The text and the direction flag passed to the report animation both follow the
			// toggled state.
			mIsAddFriend = !mIsAddFriend;
			if(mReportLabel != null)
			{
				mReportLabel.text = (!mIsAddFriend ? UIStringHelper.GetUIStringInfo(1057) : UIStringHelper.GetUIStringInfo(1051));
			}

            if (mReportAnimation != null)
            {
                if (mReportAnimation.isPlaying)
                {
                    // A clip still playing is stopped first so the new one starts from its own
                    // beginning.
                    mReportAnimation.Stop();
                }


				// 3v3 ladder uses the report clip; every other mode uses the 5v5 report clip.
				if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER)
				{
					UIAnimationHelper.Instance.PlayAnimation(mReportAnimation, mShowReportAnim, !mIsAddFriend, 1.0f);
				}
				else if(CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER_5V5 || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.YISITE)
				{
					UIAnimationHelper.Instance.PlayAnimation(mReportAnimation, mShow5v5ReportAnim, !mIsAddFriend, 1.0f);
				}
				else
                UIAnimationHelper.Instance.PlayAnimation(mReportAnimation, mShow5v5ReportAnim, !mIsAddFriend, 1.0f);
            }
		}

		// 返回大厅按钮
		private void OnClickReturn(GameObject go)
		{
			ReturnHall();
		}

		private void OnLeaveRoom( string msg )
		{
			ThirdPtfMgr.Instance.getVoiceHelper().Logout();
		}

		// 返回大厅
		private void ReturnHall()
		{
			//更新显示晋级状态
			BattleModeManager.GetInstance().UpdateActivatePromotionState();
			// Promotion states for both ladder modes are updated before leaving.
			BattleModeManager.GetInstance().UpdateActivate5v5PromotionState();
			if(Voice.VoiceMgr.HasInited && UserData.GetInstance().YuYinOpen)
			{
				// The voice channel is left only on iOS or Android, and only when voice is
				// initialized and enabled.
				if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
					Voice.VoiceMgr.GetInstance ().Leave (string.Empty, ( int errcode, string parameters ) => {
						Debug.Log ("LadderBattleEndPanel.ReturnHall() leave callback" + errcode + " params = " + parameters );
					});
				}
			}

			if(mBattleEndData != null)
			{
				// The battle objects that InitShow hid are now destroyed.
				mBattleEndData.DestroyOtherObject(transform.parent, transform, true);
			}

			//销毁keyboard资源
			EasyTouch.ClearEvent();
			GameObject camera = GameObject.Find("camera_root");
			// The battle camera root is removed at once rather than at the end of the frame.
			GameObject.DestroyImmediate(camera);

			// Offline play returns to the main UI and online play to the expedition UI, both
			// through the PVE loading state.
			if(RemoteManager.GetInstance().OffLine)
			{
				LoadingLevelConfig.to_view = GameState.MAIN_MAINUI;
			}
			else
			{
				LoadingLevelConfig.to_view = GameState.EXPEDITION_MAINUI;
			}

			GameStateManager.GetInstance().ChangeState(GameState.PVELOADING);

			RemoteManager.GetInstance().DisposeCombatServer();

			// The server ping and character info request happen only when ZapyaAndroid.Shutdown
			// returns false.
			if (!ZapyaAndroid.Instance.Shutdown())
			{
				RemoteManager.GetInstance().PingCombatServer();

				//请求个人信息
				CharInfoSystem.GetInstance().RequestCharBaseInfo();
			}

			if (LevelInfoManager.GetInstance().videoRecordState == VideoRecordState.END_RECORD)
			{
				if (SysServer.IsRecording())
					SysServer.StopRecord();
			}
		}

		// 分享按钮
		private void OnClickShare(GameObject go)
		{
			// China servers open the WeChat share panel; other servers capture the UI for the
			// Facebook share panel.
			if(ServerInfoManager.GetInstance().IsChina)
			{
                PlayerUIManager.UIManager.Instance.GetPanel<WeChatPanel>("UIPrefab/MainInterface/WeChatShare/WeChatPanel", true).Show();
			}
			else
			{
				StartCoroutine(TakeScreenShot());
			}
		}

		private IEnumerator TakeScreenShot()
		{
			// Waiting to the end of the frame lets the current UI frame finish before the UI
			// camera is rendered again for the capture.
			yield return new WaitForEndOfFrame();

			Camera camOV = GameObject.Find("UI Root (2D)/Camera").camera;
			CameraClearFlags oldClearFlags = camOV.clearFlags;
			Color oldBackgroundColor = camOV.backgroundColor;
			camOV.clearFlags = CameraClearFlags.SolidColor;
			camOV.backgroundColor = Color.black;
			// The UI camera is rendered into a fixed 1280x672 target whatever the screen size. Its
			// clear flags and background color are restored afterwards.
			RenderTexture rt = new RenderTexture(1280, 672, 0);
			camOV.targetTexture = rt;
			camOV.Render();
			// The previously active render texture is saved and restored afterwards, so other
			// rendering is not left pointing at the capture target.
			RenderTexture currentRT = RenderTexture.active;
			RenderTexture.active = rt;
			// The capture is read back into an RGB24 texture the size of the render target and
			// then applied.
			Texture2D imageOverview = new Texture2D(camOV.targetTexture.width, camOV.targetTexture.height, TextureFormat.RGB24, false);
			imageOverview.ReadPixels(new Rect(0, 0, camOV.targetTexture.width, camOV.targetTexture.height), 0, 0);
			imageOverview.Apply();
			camOV.targetTexture = null;
			camOV.clearFlags = oldClearFlags;
			camOV.backgroundColor = oldBackgroundColor;
			RenderTexture.active = currentRT;
			// The render texture is destroyed once its pixels are copied, and the Texture2D is
			// handed on to the share panel.
			GameObject.Destroy(rt);

			CombatCharInfo charInfo = CombatDataRemoteManager.GetInstance().GetCombatChar(UserData.GetInstance().charId);
			if(charInfo != null)
			{
				FBSharePanel.ShareParam param = new FBSharePanel.ShareParam();
				param.heroID = charInfo.combatHero.hero_id;
				// The kill count starts at 0 and is written by the callback InitScore is given for
				// human kills.
				param.killNum = 0;
				param.tex = imageOverview;

				HeroScoreListener HeroScore = HeroScoreListener.Create(LevelInfoManager.GetInstance().GetMainHeroID());
				if(HeroScore != null)
				{
					HeroScore.InitScore(ScoreType.KILL_HUMAN,delegate(int score)
					                    {
						param.killNum = score;
					});
				}

                FBSharePanel panel = PlayerUIManager.UIManager.Instance.GetPanel<FBSharePanel>(UIPrefabManager.UIDefine["FBSharePanel"], true);
                panel.OnShare(param);
			}
		}

		private void OnNotifyCorpsInfoChanged(CorpsInfo corps)
		{
			// Changes to other corps are ignored; only this player's own corps updates the award
			// icon.
			if(corps.corpsID == CorpsSystem.GetInstance().myCorpsID)
			{
				mMyCorpsInfo = CorpsSystem.GetInstance().myCorpsInfo;
				if(mMyCorpsInfo != null)
				{
					SetAwardCorpsIcon(mMyCorpsInfo.level, mMyCorpsInfo.serverID, mMyCorpsInfo.iconID);
				}
			}
		}

		private void OnNotifyGetAwardResult(object param)
		{
            if (mLoadingPanel != null)
            {
                mLoadingPanel.Hide();
            }

			ShowScore();
		}

		/// <summary>
		/// The record is saved to file, then the score clip for the map mode is played, then score
		/// audio, scores and the message panel follow.
		/// </summary>
		private void ShowScore()
		{
			// 保存录像
			OfflineBattleResultMgr.GetInstance().SaveRecordToFile();

            if (mAnimation != null)
            {
                if (mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }


				// Only 3v3 ladder, 5v5 ladder and YISITE have score clips; other modes play no
				// animation here.
				if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER)
				{
					UIAnimationHelper.Instance.PlayAnimation(mAnimation, mShowScoreAnim, true, 1.0f);
				}
				else if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.LADDER_5V5)
				{
					UIAnimationHelper.Instance.PlayAnimation(mAnimation, mShow5v5AwardAnim, true, 1.0f);
				}
				else if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.YISITE)
				{
					UIAnimationHelper.Instance.PlayAnimation(mAnimation, mShowYisiteScoreAnim, true, 1.0f);
				}

            }

			PlayScoreAudio();

			SetScore();

			ShowMessageDownPanel();
		}

		private void PlayScoreAudio()
		{
			if(mBattleEndData != null)
			{
				// Only Win and Lost play a sound, and only when the matching ID is above zero.
				if(mBattleEndData.battleResult == Combat_Result.Win)
				{
					if(mWinScoreAudioID > 0)
					{
						AudioController.GetInstance().PlayAudio(mWinScoreAudioID);
					}
				}
				else if(mBattleEndData.battleResult == Combat_Result.Lost)
				{
					if(mLoseScoreAudioID > 0)
					{
						AudioController.GetInstance().PlayAudio(mLoseScoreAudioID);
					}
				}
			}
		}

		private void ShowMessageDownPanel()
		{
			BaseBattleEnd.ShowMessageDownPanel();
		}

		private void SetShareEffectState()
		{
			// The share buttons' effect shows when this player killed at least 10 heroes: 9 kills
			// leave it off, 10 turn it on; with no entry for this player the effects are
			// unchanged.
			if(mBattleEndData != null && mBattleEndData.battleItemDataDic.ContainsKey(UserData.GetInstance().charId))
			{
				bool effectState = mBattleEndData.battleItemDataDic[UserData.GetInstance().charId].killHeroNum >= 10;
				UITools.SetActive(mWechatShareEffectTag, effectState);
				UITools.SetActive(mFbShareEffectTag, effectState);
			}
		}

		private void HideUnusedOfOB()
		{
			// Observer mode hides rewards, the reward tag and the win and lose nodes, as none of
			// them describe the observer.
			if(mTalentStoneRoot)
			{
				mTalentStoneRoot.SetActive(false);
			}
			if(mAwardRoot)
			{
				mAwardRoot.SetActive(false);
			}
			if(mAwardTagRoot)
			{
				mAwardTagRoot.SetActive(false);
			}
			if(mWinObj)
			{
				mWinObj.SetActive(false);
			}
			if(mLoseObj)
			{
				mLoseObj.SetActive(false);
			}
		}

		private void SetAwardCorpsIcon(int corpsLevel, int corpsServerId, int corpsIconId)
		{
			// The icon goes on the corps contribution award item; nothing happens when no such
			// item exists.
			BattleEndAwardItem item = GetAwardItem(BattleEndAwardType.CORPS_CONTRIBUTION);
			if(item != null)
			{
				string levelSpriteName = CorpsDataManager.GetInstance().GetLevelIcon(corpsLevel);

				Texture2D iconTex = null;
				// The icon file name is the icon ID followed by ".jpg" for the given server; in
				// the callback the texture is fetched at 100 by 100 and applied only when it is
				// not null.
				HttpTextureManager.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.CORPS_ICON, corpsServerId, corpsIconId + ".jpg", delegate(object obj)
				{
					iconTex = HttpTextureManager.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.CORPS_ICON,
					                                                      corpsServerId,
					                                                      corpsIconId + ".jpg",
					                                                      100,
					                                                      100);

					if(iconTex != null)
					{
						item.SetData(iconTex, levelSpriteName);
					}
				},string.Empty);
			}
		}

		public BattleEndAwardItem GetAwardItem(BattleEndAwardType type)
		{
			// Returns the first award item whose type matches, or null when none match.
			int itemCount = mAwardItems.Length;
			for(int i=0; i<itemCount; i++)
			{
				BattleEndAwardItem item = mAwardItems[i].GetComponent<BattleEndAwardItem>();
				if(item != null && item.type == type)
					return item;
			}

			return null;
		}

		private void StopRecordSuc(string param)
		{
			// The recording state becomes END_RECORD_SUC and the replay button is shown.
			LevelInfoManager.GetInstance().videoRecordState = VideoRecordState.END_RECORD_SUC;
			if (objReplayButtonTrans)
			{
				objReplayButtonTrans.gameObject.SetActive(true);
			}
			if (objReplayButton)
			{
				objReplayButton.SetActive(true);
			}
		}

		private void ReplayButtonClick(GameObject go)
		{
			// Sharing happens only when a recording exists; the button is then hidden until
			// another recording stop succeeds.
			if (SysServer.ExistRecord())
			{
				SysServer.ShareRecord();
				if (objReplayButtonTrans)
				{
					objReplayButtonTrans.gameObject.SetActive(false);
				}				
			}
		}

		private IEnumerator DelaySound()
		{
			// The 0.1 s delay lets the result display appear before its sound; any non-Win result
			// plays the lose sound.
			yield return new WaitForSeconds(0.1f);

			if(mBattleEndData != null)
			{
				if(mBattleEndData.battleResult == Combat_Result.Win)
				{
					AudioController.GetInstance().PlayAudio(mWinAudioID);
				}
				else
				{
					AudioController.GetInstance().PlayAudio(mLoseAudioID);
				}
			}
		}
	}
}
