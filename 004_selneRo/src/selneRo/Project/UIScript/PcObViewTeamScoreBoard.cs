/*
 * Observer scoreboard for two teams. Awake copies label references from an
 * XDataPcObViewTeamScoreBoard component. Start fetches each team's statistics from
 * LevelInfoManager and subscribes callbacks for hero kills, remaining towers and gold. It also
 * listens for battle end, actor deaths and battle time. Dragon kills are counted locally from
 * death events. The game timer counts down until the battle ends. OnDestroy removes the same
 * listeners, null-checking the team statistics because Start may not have obtained them.
 */
using UnityEngine;
using cybeZo;
using evvaRa.Charactor;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.Project.UIScript
{
    public class PcObViewTeamScoreBoard : MonoBehaviour
    {
        /// <summary>
        /// Destroyed-tower counts are shown as this total minus the remaining towers. With 11 and 8
        /// remaining, the label shows 3.
        /// </summary>
        private const int TOTAL_TOWER_COUNT = 11;

        public UILabel labOurTeamName;
        public UILabel labOurKillHeroNum;
        public UILabel labOurMoneyNum;
        public UILabel labOurDestroyTowerNum;

        public UILabel labEnemyTeamName;
        public UILabel labEnemyKillHeroNum;
        public UILabel labEnemyMoneyNum;
        public UILabel labEnemyDestroyTowerNum;

        public UILabel labGameTimer;

        public UILabel labOurKillDragonCount;
        public UILabel labEnemyKillDragonCount;

        private TeamStatics myTeamStatis;
        private TeamStatics enmTeamStatis;

        private bool isGameOver = false;
        private int OurKillDragonCount = 0;
        private int EnemyKillDragonCount = 0;

        private void Awake()
        {
            XDataPcObViewTeamScoreBoard data = GetComponent<XDataPcObViewTeamScoreBoard>();
            if (data != null)
            {
                this.enabled = data.enabled;
                labOurTeamName = data.LabOurTeamName;
                labOurKillHeroNum = data.LabOurKillHeroNum;
                labOurDestroyTowerNum = data.LabOurDestroyTowerNum;
                labOurKillDragonCount = data.LabOurSmallDragonCount;
                labOurMoneyNum = data.LabOurMoneyNum;
                labEnemyTeamName = data.LabEnemyTeamName;
                labEnemyKillHeroNum = data.LabEnemyKillHeroNum;
                labEnemyDestroyTowerNum = data.LabEnemyDestroyTowerNum;
                labEnemyMoneyNum = data.LabEnemyMoneyNum;
                labEnemyKillDragonCount = data.LabEnemySmallDragonCount;
                labGameTimer = data.LabGameTimer;
            }
        }

        private void Start()
        {
            bool bResult = TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID, out myTeamStatis);
            if (bResult)
            {
                myTeamStatis.m_KillRoles[CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_HERO].AddListener(OnUpdateOurKillHeros);
                // One team's remaining towers drive the other team's destroyed-tower label. Our
                // losses are the enemy's count.
                myTeamStatis.m_RemainTowers.AddListener(OnUpdateEnemyTowers);
                myTeamStatis.m_TotalGold.AddListener(OnUpdateOurGold);
                // Seeds the label with the full tower count so it reads 0 before the first change
                // arrives.
                OnUpdateEnemyTowers(TOTAL_TOWER_COUNT, 0);
            }

            bResult = TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID, out enmTeamStatis);
            if (bResult)
            {
                enmTeamStatis.m_KillRoles[CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_HERO].AddListener(OnUpdateEnemyKillHeros);
                enmTeamStatis.m_RemainTowers.AddListener(OnUpdateOurTowers);
                enmTeamStatis.m_TotalGold.AddListener(OnUpdateEnemyGold);
                OnUpdateOurTowers(TOTAL_TOWER_COUNT, 0);
            }

            // These two level events and the battle-time listener are removed in OnDestroy,
            // like the team statistic listeners.
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.On_BATTLES_END, onBattleEnd);
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.On_ACTOR_DEAD, onActorDrad);
            TSingleton<LevelInfoManager>.GetInstance().m_BattleTime.AddListener(onBattleTimeUpdate);

            setEnemyTeamName();
            setOurTeamName();
            // Writes the initial dragon counts, 0 and 0, to both labels.
            setDragonKillCout();
        }

        private void onActorDrad(object sender, System.EventArgs e)
        {
            DeadEventArgs args = e as DeadEventArgs;
            DynamicCharactor actor = sender as DynamicCharactor;
            // Only deaths of actors with role ID 47013 are counted.
            if (actor.staticData.RoleID == 47013)
            {
                // Attacker team value 1 adds to our count and 2 to the enemy's. Any other value
                // only refreshes the labels.
                if (args.iAttackerTeam == 1)
                {
                    OurKillDragonCount++;
                }
                else if (args.iAttackerTeam == 2)
                {
                    EnemyKillDragonCount++;
                }

                setDragonKillCout();
            }
        }

        private void setDragonKillCout()
        {
            // The dragon labels are not null-checked, unlike the other labels.
            labEnemyKillDragonCount.text = EnemyKillDragonCount.ToString();
            labOurKillDragonCount.text = OurKillDragonCount.ToString();
        }

        private void onBattleTimeUpdate(int arg0, int arg1)
        {
            // The shown time is 7200 minus the battle-time value. 7080 gives 120, which shows as
            // "02:00".
            int time = 7200 - arg0;
            // After onBattleEnd sets isGameOver, the timer label stops changing.
            if (labGameTimer != null && !isGameOver)
            {
                labGameTimer.text = intToTime(time);
            }
        }

        private void onBattleEnd(object sender, System.EventArgs e)
        {
            isGameOver = true;
        }

        private void setOurTeamName()
        {
            int iTeamId = TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID;
            CombatTeamInfo Team;
            TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(iTeamId, out Team);
            // Only the first member's corpsName is used as the team name. If no team info is
            // returned, the label is left as it was.
            if (Team != null && Team.teamCharList[0] != null)
            {
                labOurTeamName.text = Team.teamCharList[0].corpsName;
            }
        }

        private void setEnemyTeamName()
        {
            int iTeamId = TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID;
            CombatTeamInfo Team;
            TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(iTeamId, out Team);
            if (Team != null && Team.teamCharList[0] != null)
            {
                labEnemyTeamName.text = Team.teamCharList[0].corpsName;
            }
        }

        private void OnUpdateOurKillHeros(int cur, int last)
        {
            if (labOurKillHeroNum != null)
            {
                labOurKillHeroNum.text = cur.ToString();
            }
        }

        private void OnUpdateOurTowers(int cur, int last)
        {
            if (labOurDestroyTowerNum != null)
            {
                // 11 remaining enemy towers shows 0 destroyed by us.
                labOurDestroyTowerNum.text = (TOTAL_TOWER_COUNT - cur).ToString();
            }
        }

        private void OnUpdateOurGold(int cur, int last)
        {
            if (labOurMoneyNum != null)
            {
                // Gold is shown in thousands with one decimal. 1500 gives "1.5k" and 12340 gives
                // "12.3k".
                labOurMoneyNum.text = string.Format("{0}k", (cur * 0.001).ToString("0.0"));
            }
        }

        private void OnUpdateEnemyKillHeros(int cur, int last)
        {
            if (labEnemyKillHeroNum != null)
            {
                labEnemyKillHeroNum.text = cur.ToString();
            }
        }

        private void OnUpdateEnemyTowers(int cur, int last)
        {
            if (labEnemyDestroyTowerNum != null)
            {
                labEnemyDestroyTowerNum.text = (TOTAL_TOWER_COUNT - cur).ToString();
            }
        }

        private void OnUpdateEnemyGold(int cur, int last)
        {
            if (labEnemyMoneyNum != null)
            {
                labEnemyMoneyNum.text = string.Format("{0}k", (cur * 0.001).ToString("0.0"));
            }
        }

        private void OnDestroy()
        {
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.On_BATTLES_END, onBattleEnd);
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.On_ACTOR_DEAD, onActorDrad);
            TSingleton<LevelInfoManager>.GetInstance().m_BattleTime.RemoveListener(onBattleTimeUpdate);

            if (myTeamStatis != null)
            {
                // Checks the key before indexing so the removal cannot fail on a missing hero
                // entry.
                if (myTeamStatis.m_KillRoles != null && myTeamStatis.m_KillRoles.ContainsKey(CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_HERO))
                {
                    myTeamStatis.m_KillRoles[CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_HERO].RemoveListener(OnUpdateOurKillHeros);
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
                if (enmTeamStatis.m_KillRoles != null && enmTeamStatis.m_KillRoles.ContainsKey(CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_HERO))
                {
                    enmTeamStatis.m_KillRoles[CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_HERO].RemoveListener(OnUpdateEnemyKillHeros);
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
        }


        /// <summary>
        /// Formats seconds as two-digit minutes and seconds without wrapping into hours. 125 gives
        /// "02:05", 45 gives "00:45" and 3725 gives "62:05".
        /// </summary>
        private string intToTime(int time)
        {
            int second = time % 60;
            int minite = time / 60;
            if (second < 10 && minite <= 0)
            {
                return string.Format("00:0{0}", second);
            }
            else if (second < 10 && minite < 10)
            {
                return string.Format("0{0}:0{1}", minite, second);
            }
            else if (second >= 10 && minite < 10)
            {
                return string.Format("0{0}:{1}", minite, second);
            }
            else if (second < 10 && minite >= 10)
            {
                return string.Format("{0}:0{1}", minite, second);
            }
            else
            {
                return string.Format("{0}:{1}", minite, second);
            }
        }

    }
}
