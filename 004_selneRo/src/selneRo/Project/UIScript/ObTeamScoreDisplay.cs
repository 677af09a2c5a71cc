/*
 * Shows hero kills, destroyed towers and gold for both teams in a score bar, and toggles a
 * detailed score panel. Start picks the tower total from the match mode, reads both teams'
 * statistics from LevelInfoManager and subscribes a label updater to each observed value. It also
 * pushes an initial tower count so both tower labels begin at 0. A click on the TeamScore child or
 * a UI pause event goes through ShowTeamScore, which creates the detail panel for the match mode
 * on first use and toggles it afterwards. OnDestroy removes each subscription behind null checks.
 */
namespace selneRo.Project.UIScript
{
	using System;
	
	using UnityEngine;
	
	using selneRo;
	using selneRo.GameLogic;
	using selneRo.GameLogic.Others.ChargeSystem;
	using selneRo.GameLogic.Helper;
	using selneRo.Project.Assets.Scripts.DataManager;
	using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
    using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
	using selneRo.Project.Assets.Scripts.DataManager.Combat;
	using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

	using evvaRa.Charactor;
	
	using galvaTra;
	using galvaTra.Charactor;
	using cybeZo;

	using EACTORROLETYPE = evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE;

    public class ObTeamScoreDisplay : MonoBehaviour
    {
        /// <summary>
        /// Tower total per side is 6 by default and 11 in 5v5. The tower labels show this total
        /// minus a team's remaining towers.
        /// </summary>
        private const int TOTAL_TOWER_COUNT = 6;
        private const int TOTAL_TOWER_COUNT_5V5 = 11;

        public UILabel lbOurKillHeroNum;        
        public UILabel lbEnemyKillHeroNum;
        public UILabel lbOurTowerNum;
        public UILabel lbEnemyTowerNum;
        public UILabel lbOurMoneyNum;
        public UILabel lbEnemyMoneyNum;

        private TeamStatics myTeamStatis;
        private TeamStatics enmTeamStatis;

        private int m_iTotalTower = TOTAL_TOWER_COUNT;

        void Awake()
        {
            XDataObTeamScoreDisplay _comD = gameObject.GetComponent<XDataObTeamScoreDisplay>();
            if (_comD != null)
            {
                enabled = _comD.enabled;
                lbOurKillHeroNum = _comD.lab_OurKillHeroNum;
                lbOurTowerNum = _comD.lab_OurTowerNum;
                lbOurMoneyNum = _comD.lab_OurMoneyNum;
                lbEnemyKillHeroNum = _comD.lab_EnemyKillHeroNum;
                lbEnemyTowerNum = _comD.lab_EnemyTowerNum;
                lbEnemyMoneyNum = _comD.lab_EnemyMoneyNum;
            }
        }

        void Start()
        {
            if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PlayerNumber5v5)
            {
                m_iTotalTower = TOTAL_TOWER_COUNT_5V5;
            }
            else
            {
                m_iTotalTower = TOTAL_TOWER_COUNT;
            }

            // When GetTeamStatics returns false, no listeners are added for that team and its
            // labels keep their existing text.
            bool b = TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID, out myTeamStatis);
            if (b)
            {
                myTeamStatis.m_KillRoles[EACTORROLETYPE.HERO].AddListener(OnUpdateOurKillHeros);
                // Our team's remaining towers drive the enemy tower label: a total of 6 with 4
                // remaining shows 2.
                myTeamStatis.m_RemainTowers.AddListener(OnUpdateEnemyTowers);
                myTeamStatis.m_TotalGold.AddListener(OnUpdateOurGold);

                // Passing the full total shows 0 until the first change arrives.
                OnUpdateEnemyTowers(m_iTotalTower, 0);
            }

            b = TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID, out enmTeamStatis);
            if (b)
            {
                enmTeamStatis.m_KillRoles[EACTORROLETYPE.HERO].AddListener(OnUpdateEnemyKillHeros);
                // The enemy's remaining towers drive our tower label, mirroring the case above.
                enmTeamStatis.m_RemainTowers.AddListener(OnUpdateOurTowers);
                enmTeamStatis.m_TotalGold.AddListener(OnUpdateEnemyGold);

                OnUpdateOurTowers(m_iTotalTower, 0);
            }

            // Needs a child named TeamScore under this transform; clicking it toggles the detail
            // panel.
            UIEventListener.Get(transform.Find("TeamScore").gameObject).onClick = OnClick;

            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.UI_PAUSE, InitDetailInfoPanel);
        }

        /// <summary>
        /// 初始化详细信息界面
        /// </summary>
        private void InitDetailInfoPanel(object sender, EventArgs e)
        {
            // On UI pause, ShowTeamScore toggles the panel or creates and shows it, and the panel
            // is then hidden. Either way it ends hidden.
            ShowTeamScore();

            var panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>();
            if (panel != null)
            {
                panel.Hide();
            }
        }

        private void OnUpdateOurKillHeros(int cur, int last)
        {
            if (lbOurKillHeroNum != null)
            {
                lbOurKillHeroNum.text = cur.ToString();
            }
        }

        private void OnUpdateOurTowers(int cur, int last)
        {
            if (lbOurTowerNum != null)
            {
                // Shows total minus remaining, for example 11 - 9 = 2 in 5v5.
                lbOurTowerNum.text = (m_iTotalTower - cur).ToString();
            }
        }

        private void OnUpdateOurGold(int cur, int last)
        {
            if (lbOurMoneyNum != null)
            {
                // Shows gold in thousands with one decimal: 12345 becomes 12.3k and 0 becomes
                // 0.0k.
                lbOurMoneyNum.text = string.Format("{0}k", (cur * 0.001).ToString("0.0"));
            }
        }

        private void OnUpdateEnemyKillHeros(int cur, int last)
        {
            if (lbEnemyKillHeroNum != null)
            {
                lbEnemyKillHeroNum.text = cur.ToString();
            }
        }

        private void OnUpdateEnemyTowers(int cur, int last)
        {
            if (lbEnemyTowerNum != null)
            {
                lbEnemyTowerNum.text = (m_iTotalTower - cur).ToString();
            }
        }

        private void OnUpdateEnemyGold(int cur, int last)
        {
            if (lbEnemyMoneyNum != null)
            {
                lbEnemyMoneyNum.text = string.Format("{0}k", (cur * 0.001).ToString("0.0"));
            }
        }

        private void OnDestroy()
        {
            if (myTeamStatis != null)
            {
                // These guards allow destruction when the statistics were never read or lack a
                // hero-kill entry. Each listener is removed from the same value it was added to.
                if (myTeamStatis.m_KillRoles != null && myTeamStatis.m_KillRoles.ContainsKey(EACTORROLETYPE.HERO))
                {
                    myTeamStatis.m_KillRoles[EACTORROLETYPE.HERO].RemoveListener(OnUpdateOurKillHeros);
                }

                if (myTeamStatis.m_RemainTowers != null)
                {
                    myTeamStatis.m_RemainTowers.RemoveListener(OnUpdateEnemyTowers);
                }

                if (myTeamStatis.m_TotalGold != null)
                {
                    myTeamStatis.m_TotalGold.RemoveListener(OnUpdateOurGold);
                }
            }

            if (enmTeamStatis != null)
            {
                if (enmTeamStatis.m_KillRoles != null && enmTeamStatis.m_KillRoles.ContainsKey(EACTORROLETYPE.HERO))
                {
                    enmTeamStatis.m_KillRoles[EACTORROLETYPE.HERO].RemoveListener(OnUpdateEnemyKillHeros);
                }

                if (enmTeamStatis.m_RemainTowers != null)
                {
                    enmTeamStatis.m_RemainTowers.RemoveListener(OnUpdateOurTowers);
                }

                if (enmTeamStatis.m_TotalGold != null)
                {
                    enmTeamStatis.m_TotalGold.RemoveListener(OnUpdateEnemyGold);
                }
            }

            // Removes the pause subscription added at the end of Start.
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.UI_PAUSE, InitDetailInfoPanel);
        }

        /// <summary>
        /// Static, so other code can toggle the panel too. An existing panel is toggled by IsShow.
        /// Otherwise a prefab is chosen by match mode: 2v2, 3v3 and 5v5 have their own, while 1v1
        /// and any other mode use DetailInfoTipPanel. The new panel is then created and shown.
        /// </summary>
        public static void ShowTeamScore()
        {
            var panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>();
            if (panel != null)
            {
                if (panel.IsShow)
                {
                    panel.Hide();
                }
                else
                {
                    panel.Show();
                }
            }
            else
            {
                if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PlayerNumber2v2)
                {
                    panel = PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel2v2"], true);
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PlayerNumber1v1)
                {
                    panel = PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel"], true);
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PlayerNumber3v3)
                {
                    panel = PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel3v3"], true);
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PlayerNumber5v5)
                {
                    panel = PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel5v5"], true);
                }
                else
                {
                    panel = PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel"], true);
                }
                // A newly created panel is shown at once, so the first call opens it.
                panel.Show();
            }
        }

        private void OnClick(GameObject go)
        {
            ShowTeamScore();
        }
    }
}
