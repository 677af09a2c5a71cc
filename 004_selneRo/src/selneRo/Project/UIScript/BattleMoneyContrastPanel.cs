/*
 * Builds the gold comparison display once the level reports that everything is loaded. Awake takes
 * item prefabs and grids from XDataBattleMoneyContrastPanel and subscribes InitItem to
 * m_AllLoaded. InitItem then creates up to five hero items for each of teams 1 and 2, plus up to
 * five contrast items pairing equal indices, and unsubscribes itself. In Update, M switches
 * between the two team grids and the contrast grid, and N plays the panel animation forward or
 * backward.
 */
using System;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using UnityEngine;
namespace selneRo.Project.UIScript
{   
    /// <summary>
    /// 金币对比面板
    /// </summary>
    public class BattleMoneyContrastPanel : MonoBehaviour
    {
        private GameObject m_ourBattleHeroMoneyItem;
        private GameObject m_enemyBattleHeroMoneyItem;
        private GameObject m_battleHeroMoneyContrastItem;
        private UIGrid m_ourBattleHeroMoneyItemGrid;
        private UIGrid m_EnemyBattleHeroMoneyItemGrid;
        private UIGrid m_battleHeroMoneyContrastItemGrid;
        /// <summary>
        /// true means the next changePanel shows the team grids and hides the contrast grid.
        /// </summary>
        private bool startStatues = true;
        /// <summary>
        /// true means the next switch plays the animation forward; false means it plays it backward
        /// from its end.
        /// </summary>
        private bool isOpen = true;

        void Awake()
        {
            XDataBattleMoneyContrastPanel m_moneyContrastPanelData = transform.GetComponent<XDataBattleMoneyContrastPanel>();
            m_ourBattleHeroMoneyItem = m_moneyContrastPanelData.OurBattleHeroMoneyItem;
            m_enemyBattleHeroMoneyItem = m_moneyContrastPanelData.EnemyBattleHeroMoneyItem;
            m_battleHeroMoneyContrastItem = m_moneyContrastPanelData.BattleHeroMoneyContrastItem;
            m_ourBattleHeroMoneyItemGrid = m_moneyContrastPanelData.OurBattleHeroMoneyItemGrid;
            m_EnemyBattleHeroMoneyItemGrid = m_moneyContrastPanelData.EnemyBattleHeroMoneyItemGrid;
            m_battleHeroMoneyContrastItemGrid = m_moneyContrastPanelData.BattleHeroMoneyContrastItemGrid;

            //数据初始化
            TSingleton<LevelInfoManager>.GetInstance().m_AllLoaded.AddListener(InitItem);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                changePanel();
            }
            if (Input.GetKeyDown(KeyCode.N))
            {
                controllPanelSwitch();
            }
        }

        /// <summary>
        /// After the first call, made in InitItem, the team grids are visible; the next M press
        /// shows only the contrast grid, and so on alternately.
        /// </summary>
        private void changePanel() {

            m_ourBattleHeroMoneyItemGrid.gameObject.SetActive(startStatues);
            m_EnemyBattleHeroMoneyItemGrid.gameObject.SetActive(startStatues);
            m_battleHeroMoneyContrastItemGrid.gameObject.SetActive(!startStatues);
            startStatues = !startStatues;
        }

        private void controllPanelSwitch()
        {
            if (isOpen)
            {
                GetComponent<Animation>()["PcBattleContrast_ON"].speed = 1;
                GetComponent<Animation>().Play("PcBattleContrast_ON");
                isOpen = !isOpen;
            }
            else
            {
                // Reverse playback starts at the clip's end time with speed -1, so the same clip
                // runs backward.
                GetComponent<Animation>()["PcBattleContrast_ON"].time = GetComponent<Animation>()["PcBattleContrast_ON"].length;
                GetComponent<Animation>()["PcBattleContrast_ON"].speed = -1;
                GetComponent<Animation>().Play("PcBattleContrast_ON");
                isOpen = !isOpen;
            }
        }

        /// <summary>
        /// 初始化金钱Item
        /// </summary>
        public void InitItem(bool cur,bool last)
        {
            // Acts only on a cur value of true, and then removes itself, so the items are built
            // once.
            if (cur)
            {
                //我的金钱Item
                for (int i = 0; i < 5; i++)
                {
                    initBattleHeroMoney(1, i);
                }

                //对方金钱Item
                for (int i = 0; i < 5; i++)
                {
                    initBattleHeroMoney(2, i);
                }

                //金钱对比Item
                for (int i = 0; i < 5; i++)
                {
                    // Pairs the hero at index i of team 1 with the hero at index i of team 2; the
                    // pair is skipped if either team lacks that index.
                    initBattleHeroMoneyContrast(1, i, 2, i);
                }

                // NGUI lays out the newly added children on the grid's next update.
                m_ourBattleHeroMoneyItemGrid.repositionNow = true;
                m_EnemyBattleHeroMoneyItemGrid.repositionNow = true;
                m_battleHeroMoneyContrastItemGrid.repositionNow = true;

                // Runs once from the initial state, so the team grids become visible and the panel
                // animation plays forward.
                changePanel();
                controllPanelSwitch();

                TSingleton<LevelInfoManager>.GetInstance().m_AllLoaded.RemoveListener(InitItem);
            }
        }

        private void initBattleHeroMoney(int teamId ,int playerIndex)
        {
            CombatTeamInfo info= null;
            if(!TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(teamId,out info))
            {
                return;
            }

            if(info.teamCharList.Count <= playerIndex)
            {
                return;
            } 

            CombatCharInfo charInfo = info.teamCharList[playerIndex];

            // Team 1 items go under our grid from our prefab, and every other team id goes under
            // the enemy grid from the enemy prefab. Both prefabs must carry BattleHeroMoneyItem.
            if (teamId == 1)
            {
                var item = NGUITools.AddChild(m_ourBattleHeroMoneyItemGrid.gameObject, m_ourBattleHeroMoneyItem).GetComponent<BattleHeroMoneyItem>();
                item.InitItem(charInfo, teamId);
            }
            else {

                var item = NGUITools.AddChild(m_EnemyBattleHeroMoneyItemGrid.gameObject, m_enemyBattleHeroMoneyItem).GetComponent<BattleHeroMoneyItem>();
                item.InitItem(charInfo, teamId);
            }
        }

        private void initBattleHeroMoneyContrast(int team1Id, int team1playerIndex, int team2Id, int team2playerIndex)
        {
            CombatTeamInfo info = null;
            if (!TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(team1Id, out info))
            {
                return;
            }

            if (info.teamCharList.Count <= team1playerIndex)
            {
                return;
            }
            CombatCharInfo charInfo = info.teamCharList[team1playerIndex];

            CombatTeamInfo info2 = null;
            if (!TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(team2Id, out info2))
            {
                return;
            }

            if (info2.teamCharList.Count <= team2playerIndex)
            {
                return;
            }

            CombatCharInfo charInfo2 = info2.teamCharList[team2playerIndex];
            // The prefab must carry BattleHeroMoneyContrastItem, or GetComponent returns null and
            // InitItem cannot be called.
            var item = NGUITools.AddChild(m_battleHeroMoneyContrastItemGrid.gameObject, m_battleHeroMoneyContrastItem).GetComponent<BattleHeroMoneyContrastItem>();
            item.InitItem(charInfo, team1Id, charInfo2, team2Id);
        }
      }
}
