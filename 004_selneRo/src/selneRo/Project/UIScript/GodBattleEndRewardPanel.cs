/*
 * Drives the god-battle result panel: the win or lose banner, honor, god stone and god power
 * rewards, attack, defense and time figures, and a god power cap warning. Awake copies label
 * references and audio ids from XDataGodBattleEndRewardPanel, finds the other children by path and
 * subscribes to the battle award result event, which OnDestroy unsubscribes. Show reads the values
 * from the current combat report and fills the panel. Clicking Next shows a loading panel and
 * requests the award. When the result event arrives, the loading panel and the main hero are
 * hidden, the info animation plays and the sibling BattleEndPanel is shown.
 */
using System.Collections;
using System.Collections.Generic;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.Utility;
using galvaTra.Audio;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class GodBattleEndRewardPanel : MonoBehaviour
    {
        private UILabel mGodHonorLabel;
        private UILabel mGodStoneLabel;
        private UILabel mGodPowerLabel;
        private UILabel mAttackLabel;
        private UILabel mDefendLabel;
        private UILabel mTimeLabel;

        private int mWinAudioID;
        private int mLoseAudioID;

        /// <summary>
        /// mResult through mTime are filled by InitReport and passed to ShowReportInfo; without a
        /// combat report they keep their earlier values, initially zero.
        /// </summary>
        private Combat_Result mResult;
        private int mGodHonorValue;
        private int mGodStone;
        private int mGodPower;
        private int mAttack;
        private int mDefend;
        private int mTime;
        private GameObject mGodStoneObj;
        private GameObject mGodPowerObj;
        private GameObject mWinObj;
        private GameObject mLoseObj;
        private GameObject mActorObj;

        /// <summary>
        /// Flipped by each Report click; true shows string 1051 on the report label and false shows
        /// 1057.
        /// </summary>
        private bool mIsAddFriend = true; 
        private LoadingGrayPanel mLoadingPanel;
        private BattleEndPanel mBattleEndPanel;
        private UILabel mReportLabel;
        private UIGrid mGrid;
        private UILabel mWarnLabel;
        private Animation mAnimation;
        private Animation mReportAnimation;

        /// <summary>
        /// Default cap, replaced in Initialize by UserData's charGodPowerMax.
        /// </summary>
        private int mMaxGodPowerLimit = 9000;

        private string mShowRewardAnim = "GodResultAnimation";
        private string mShowInfoAnim = "GodResultAnimation2";
        private string mReportAnimName = "ReportAnimation";

        void Awake()
        {
            XDataGodBattleEndRewardPanel Datas = this.gameObject.GetComponent<XDataGodBattleEndRewardPanel>();
            if (null != Datas)
            {
                this.enabled = Datas.enabled;

                this.mGodHonorLabel = Datas.godHonor;
                this.mGodStoneLabel = Datas.godStone;
                this.mGodPowerLabel = Datas.godPower;
                this.mAttackLabel = Datas.attack;
                this.mDefendLabel = Datas.defend;
                this.mTimeLabel = Datas.time;

                mWinAudioID = Datas.winAudioID;
                mLoseAudioID = Datas.loseAudioID;
            }
            Initialize();
        }

        public void Show()
        {
            // Turns off the joystick instances keyed "0" and "1"; nothing in this class turns them
            // back on.
            EasyJoystickNGUI.Instance("0").enabled = false;
            EasyJoystickNGUI.Instance("1").enabled = false;
            // InitReport must run before ShowReportInfo, because it loads the fields passed on the
            // next line.
            InitReport();
            ShowReportInfo(mResult, mGodHonorValue, mGodStone, mGodPower, mAttack, mDefend, mTime);
            // Runs after ShowReportInfo has turned the grid's Coin and Power entries on or off.
            Reposition();
            WarnGodPower();
            // Only the Gorge map mode records the god guide flag.
            if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_Gorge)
                SetGodGuideOpen();
        }

        /// <summary>
        /// Only deactivates the GameObject; the event listener stays registered until OnDestroy.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            RemoveListener();
        }

        private void Initialize()
        {
            InitComponent();
            InitListener();
            mMaxGodPowerLimit = UserData.GetInstance().charGodPowerMax;
        }

        private void InitComponent()
        {
            Transform mTransform = transform;

            // Legacy Component.animation shortcut, null when the root has no Animation;
            // ShowBattleEndInfo checks for that.
            mAnimation = mTransform.animation;
            Transform nextButtonTrans = mTransform.Find("Bottom/Button_Next");
            if (nextButtonTrans != null)
            {
                UIEventListener.Get(nextButtonTrans.gameObject).onClick = OnClickGoOn;
            }

            Transform victoryTrans = mTransform.Find("Center/Victory");
            if (victoryTrans != null)
            {
                mWinObj = victoryTrans.gameObject;
            }

            Transform failTrans = mTransform.Find("Center/Failure");
            if (failTrans != null)
            {
                mLoseObj = failTrans.gameObject;
            }
			
			Transform reportTrans = mTransform.Find("Bottom/Report");
            if (reportTrans)
            {
                mReportLabel = reportTrans.Find("Label").GetComponent<UILabel>();
                UIEventListener.Get(reportTrans.gameObject).onClick = OnClickReport;
            }
			
			Transform centertrans = mTransform.Find("Center");
            if (centertrans)
            {
                mReportAnimation = centertrans.animation;
            }
			
			Transform gridTrans = mTransform.Find("Center/Reward/Grid");
            if (gridTrans)
            {
                mGrid = gridTrans.GetComponent<UIGrid>();
            }

            Transform godStoneTrans = mTransform.Find("Center/Reward/Grid/Coin");
            if (godStoneTrans)
            {
                mGodStoneObj = godStoneTrans.gameObject;
            }

            Transform godPowerTrans = mTransform.Find("Center/Reward/Grid/Power");
            if (godPowerTrans)
            {
                mGodPowerObj = godPowerTrans.gameObject;
            }

            Transform warnTrans = mTransform.Find("Center/Warn");
            if (warnTrans)
            {
                mWarnLabel = warnTrans.GetComponent<UILabel>();
            }
			
            // The BattleEndPanel is taken from the same GameObject and is shown once the award
            // result arrives.
            if (mBattleEndPanel == null)
            {
                mBattleEndPanel = this.GetComponent<BattleEndPanel>();
            }
        }
		
		private void InitListener()
        {
            // Paired with RemoveListener in OnDestroy; without the removal, the manager would keep
            // calling OnNotifyGetAwardResult on a destroyed panel.
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_GET_BATTLE_AWARD_RESULT, OnNotifyGetAwardResult);
        }

        private void RemoveListener()
		{
			UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_GET_BATTLE_AWARD_RESULT, OnNotifyGetAwardResult);
		}

        private void InitReport()
        {
            CombatReporterData reportData = LevelInfoManager.GetInstance().CurrentCombatReporterData;
            if (reportData != null)
            {
                // The stored int is cast to Combat_Result; only Win and Lose change the banner in
                // ShowReportInfo.
                int result = reportData.GetValue((int)Combat_Report.UIgetmarkResult);
                mResult = (Combat_Result)result;
                mGodHonorValue = reportData.GetValue((int)Combat_Report.UIGetHonor);
                
                mGodStone = reportData.GetValue((int)Combat_Report.UIGetGodStone);
                mGodPower = reportData.GetValue((int)Combat_Report.UIGetGodPower);
                mAttack = reportData.GetValue((int)Combat_Report.UIAttackNum);
                mDefend = reportData.GetValue((int)Combat_Report.UIDefenseNnum);
                mTime = reportData.GetValue((int)Combat_Report.UIcostTime);
            }
        }

        private void ShowReportInfo(Combat_Result result, int godValue, int godStone, int godPower, int attack, int defend, int time)
        {
            // Any other result leaves both banners as they were and plays no audio.
            if (result == Combat_Result.Win)
            {
                mWinObj.SetActive(true);
                mLoseObj.SetActive(false);
                AudioController.GetInstance().PlayAudio(mWinAudioID);
            }
            else if (result == Combat_Result.Lose)
            {
                mWinObj.SetActive(false);
                mLoseObj.SetActive(true);
                AudioController.GetInstance().PlayAudio(mLoseAudioID);
            }

            if (mGodHonorLabel)
            {
                // Zero and positive values get a plus sign: 15 shows "+15", 0 shows "+0" and -3
                // shows "-3".
                if (godValue >= 0)
                {
                    mGodHonorLabel.text = string.Format("+{0}", godValue);
                }
                else
                {
                    mGodHonorLabel.text = string.Format("{0}", godValue);
                }
            }

            // A god stone count of zero hides the Coin entry and leaves its label untouched; god
            // power below follows the same rule.
            if (mGodStone != 0)
            {
                if (mGodStoneObj)
                {
                    mGodStoneObj.SetActive(true);
                }
                if (mGodStoneLabel)
                {
                    mGodStoneLabel.text = string.Format("+{0}", godStone);
                }
            }
            else
            {
                if (mGodStoneObj)
                {
                    mGodStoneObj.SetActive(false);
                }
            }

            if (mGodPower != 0)
            {
                if (mGodPowerObj)
                {
                    mGodPowerObj.SetActive(true);
                }
                 if(mGodPowerLabel)
                 {
                    mGodPowerLabel.text = string.Format("+{0}", mGodPower);
                }
            }
            else
            {
                if (mGodPowerObj)
                {
                    mGodPowerObj.SetActive(false);
                }
            }

            if (mAttackLabel)
            {
                mAttackLabel.text = attack.ToString();
            }

            if (mDefendLabel != null)
            {
                mDefendLabel.text = defend.ToString();
            }

            if (mTimeLabel != null)
            {
                // The value is multiplied by 1000 before formatting, so 75 is passed as 75000.
                mTimeLabel.text = TimerFun.getStopwatchString(time * 1000);
            }
        }

        private void WarnGodPower()
        {
            // Warns when the reward would reach the cap. With a cap of 9000, holding 8950 and
            // earning 60 gives 9010, so string 3108 is shown; below the cap the label is cleared.
            if (mGodPower + UserData.GetInstance().charGodPower >= mMaxGodPowerLimit)
            {
                if (mWarnLabel)
                {
                    mWarnLabel.text = UIStringHelper.GetUIStringInfo(3108);
                }
            }
            else
            {
                if (mWarnLabel)
                {
                    mWarnLabel.text = string.Empty;
                }
            }
        }

        private void Reposition()
        {
            if (mGrid)
            {
                mGrid.Reposition();
            }
        }
		
		private void SetCharactorState(bool bActive)
        {
            // The main hero is looked up once and cached; if it is not found, the lookup repeats
            // on the next call.
            if (mActorObj == null)
            {
                DynamicCharactor mainHero = DynamicCharactorMgr.GetInstance().FindCharactor(LevelInfoManager.GetInstance().GetMainHeroMasterID());
                if (mainHero != null)
                {
                    mActorObj = mainHero.gameObject;
                }
            }
            if (mActorObj != null)
            {
                mActorObj.SetActive(bActive);
            }
        }

        private void OnClickGoOn(GameObject go)
        {
            // Fetched on the first click and reused afterwards.
            if(mLoadingPanel == null)
            {
                mLoadingPanel = PlayerUIManager.UIManager.Instance.
                    GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"]);
            }
            if (mLoadingPanel != null)
            {
                mLoadingPanel.Show();
                // Hides the loading panel after 10 seconds even if no award result arrives;
                // OnNotifyGetAwardResult may hide it sooner.
                StartCoroutine(DelayHideLoading(10.0f));
            }

            // The panel moves on only when EVENT_GET_BATTLE_AWARD_RESULT reaches
            // OnNotifyGetAwardResult; this call alone does not advance it.
            selneRo.GameLogic.Others.PowerSystem.PowerSystem.GetInstance().RequestGetBattleAward();
        }
		
		private void OnClickReport(GameObject go)
        {
            mIsAddFriend = !mIsAddFriend;
            
            if (mReportLabel != null)
            {
                mReportLabel.text = !mIsAddFriend ? UIStringHelper.GetUIStringInfo(1057) : UIStringHelper.GetUIStringInfo(1051);
            }
            
            if (mReportAnimation != null)
            {
                // Stops a running play first, so a quick second click restarts the animation with
                // the opposite flag.
                if (mReportAnimation.isPlaying)
                {
                    mReportAnimation.Stop();
                }
                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mReportAnimation, mReportAnimName, !mIsAddFriend);
            }
        }
     
        private IEnumerator DelayHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            if (mLoadingPanel != null)
            {
                mLoadingPanel.Hide();
            }
        }

        private void OnNotifyGetAwardResult(object param)
        {
            // The event parameter must be a boxed int; any other type throws InvalidCastException.
            int result = (int)param;
            if (mLoadingPanel != null)
            {
                mLoadingPanel.Hide();
            }
            ShowBattleEndInfo();
        }

        private void ShowBattleEndInfo()
        {
            // Hides the main hero before the info animation plays and BattleEndPanel is shown.
            SetCharactorState(false);
            if (mAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mShowInfoAnim, true);
            }
            if (mBattleEndPanel != null)
            {
                mBattleEndPanel.Show();
            }
        }

        private void SetGodGuideOpen()
        {
            // Stores 1 under the SettingDefine.IsGodGuide PlayerPrefs key; Show calls this only in
            // Gorge mode.
            PlayerPrefs.SetInt(SettingDefine.IsGodGuide, 1);
        }
    }
}
