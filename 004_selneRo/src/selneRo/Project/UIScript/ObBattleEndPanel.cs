/*
 * Shows a simpler end-of-battle panel with each team's result sprite, the two team scores, the
 * battle time and the player rows, all from a BaseBattleEnd object. The two teams are found
 * through the players tagged PlayerTagSelf and PlayerTagOB1. Awake copies widget references from
 * XDataObBattleEndPanel, Initialize finds children and creates the data, and Show blocks the back
 * key and fills the panel. Player rows are filled one frame later in DelayInit. The Return button
 * or Escape closes the panel through the data object.
 */
using System;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.Utility;
using cybeZo;
using Object = UnityEngine.Object;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;

namespace selneRo.Project.UIScript
{
    public class ObBattleEndPanel : NGUIBasePanel
    {

        /// <summary>
        /// Sprite names for the result sprites; SetResult picks one per team.
        /// </summary>
        private const string victory = "Victory";
        private const string failure = "Failure";

        private bool mIsAddFriend = true;

        private UILabel mTimeLabel;
        private GameObject[] mPlayerItems;
        private UILabel mAllyScore;
        private UILabel mEnemyScore;
        private UISprite mTeam1Result;
        private UISprite mTeam2Result;

        private BaseBattleEnd mBattleEndData;
        private BattleEndItem_UI[] mPlayers;

        protected override void Awake()
        {
            XDataObBattleEndPanel objData = GetComponent<XDataObBattleEndPanel>();
            if (objData != null)
            {
                // Copies the data component's enabled flag, so Update and its Escape handling run
                // only if that component is enabled.
                enabled = objData.enabled;
                
                mTimeLabel = objData.time;
                mPlayerItems = objData.playerItems;
                mAllyScore = objData.allyScore;
                mEnemyScore = objData.enemyScore;
            }
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);  // 封锁返回键
            // The panel contents are filled after the back key is blocked; Hide releases the lock
            // with the same ID and name.
            InitShow();
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), this.gameObject.name);  // 解除返回键封锁
            return base.Hide();
        }

        void Update()
        {
            // Escape acts like Return while the platform manager reports back-key support for this
            // instance.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitComponent();
            InitData();
            // If the panel is inactive here, the coroutine does not start and the player rows are
            // never filled.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("DelayInit");
            }
        }

        protected override void OnDestroy()
        {
            if (mBattleEndData != null)
            {
                // The battle data object is released when the panel is destroyed.
                mBattleEndData.Dispose();
            }
            base.OnDestroy();
        }

        // 初始化组件
        private void InitComponent()
        {
            Transform trans = transform;
            Transform t1 = trans.Find("Center/Team1_Result");
            if (t1)
            {
                mTeam1Result = t1.GetComponent<UISprite>();
            }

            t1 = trans.Find("Center/Team2_Result");
            if (t1)
            {
                mTeam2Result = t1.GetComponent<UISprite>();
            }

            t1 = trans.Find("Bottom/Button_Return");
            if (t1)
            {
                UIEventListener.Get(t1.gameObject).onClick = OnClickReturn;
            }


        }

        // 初始化数据
        private void InitData()
        {
            if (null == mBattleEndData)
            {
                mBattleEndData = new BaseBattleEnd();
            }

            // Refreshes the friend list along with creating the data.
            FriendSystem.Instance.RequestNewFriendDataList();
        }

        System.Collections.IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();

            // After collecting the row components, this panel fills them directly, without waiting
            // for any award event.
            int playerCount = mPlayerItems.Length;
            if (playerCount > 0)
            {
                mPlayers = new BattleEndItem_UI[playerCount];
                for (int i = 0; i < playerCount; i++)
                {
                    mPlayers[i] = mPlayerItems[i].GetComponent<BattleEndItem_UI>();
                }
            }

            if (mBattleEndData != null && mPlayers != null)
            {
                mBattleEndData.SetPlayerInfo(mPlayers);
            }
        }

        private void InitShow()
        {
            AbMgr.AbResMgr.Instance().ClearResLoadTask(true);
            EasyJoystickNGUI.Instance("0").enabled = false;
            EasyJoystickNGUI.Instance("1").enabled = false;

            if (null != BattleLoading.ObjInstance)
            {
                Object.Destroy(BattleLoading.ObjInstance);
            }

            if (mBattleEndData != null)
            {
                // Hands this panel's parent and transform to the data object before any fields are
                // filled.
                mBattleEndData.HideOtherObject(transform.parent,transform);
            }
            SetScore();
            SetResult();
            SetShowInfo();
        }

        private void SetResult()
        {
            if (mBattleEndData != null)
            {

                // Each tagged player's instance ID is mapped to a team ID and then to a camp. For
                // example, if winCamp is camp A, a team in camp A shows Victory and a team in
                // another camp shows Failure.
                int playerInstanceID = LevelInfoManager.GetInstance().GetPlayerInstanceIDByTag(PlayerTag.PlayerTagSelf);
                int team1ID = CombatDataRemoteManager.GetInstance().GetTeamIDByInstanceID(playerInstanceID);
                CampType team1Camp = LevelInfoManager.GetInstance().GetTeamCamp(team1ID);

                int playerInstanceID1 = LevelInfoManager.GetInstance().GetPlayerInstanceIDByTag(PlayerTag.PlayerTagOB1);
                int team2ID = CombatDataRemoteManager.GetInstance().GetTeamIDByInstanceID(playerInstanceID1);
                CampType team2Camp = LevelInfoManager.GetInstance().GetTeamCamp(team2ID);

                CampType winCamp = mBattleEndData.winCamp;
                if (mTeam1Result)
                {
                    mTeam1Result.spriteName = team1Camp == winCamp ? victory : failure;
                }

                if (mTeam2Result)
                {
                    mTeam2Result.spriteName = team2Camp == winCamp ? victory : failure;
                }
            }
        }

        private void SetScore()
        {
            if (mBattleEndData != null)
            {
                if (mAllyScore)
                {
                    // Ally and enemy totals are written as plain integers from the data object.
                    mAllyScore.text = mBattleEndData.allyTotalScore.ToString();
                }
                if (mEnemyScore)
                {
                    mEnemyScore.text = mBattleEndData.enemyTotalScore.ToString();
                }
            }
        }

        private void SetShowInfo()
        {
            // 时间
            if ((mTimeLabel) && (mBattleEndData != null))
            {  
                // The value scaled by 1000 is formatted by TimerFun.getStopwatchString.
                mTimeLabel.text = TimerFun.getStopwatchString(mBattleEndData.battleTotalTime * 1000);
             }
        }

        // 返回按钮点击
        private void OnClickReturn(GameObject go)
        {
            if (mBattleEndData != null)
            {
                // Closing goes through the shared data object, which is given this panel's
                // transform.
                mBattleEndData.CloseBattleEndPanel(transform);
            }
        }
    }
}
