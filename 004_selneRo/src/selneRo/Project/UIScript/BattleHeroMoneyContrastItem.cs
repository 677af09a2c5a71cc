/*
 * Builds one comparison row pairing one hero of our team with one hero of the opposing team. Each
 * side shows a head texture, the gold carried in brackets and the gold contributed in thousands. A
 * slider shows our share of the pair's combined contribution, with the opponent's share as a
 * percentage on the thumb. InitItem finds each side's live character and subscribes to its money
 * changes. Each money callback stores that side's values and redraws both sides through showMoney.
 */
using System;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.UIDataManager;
using galvaTra.Charactor;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.Utility;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor;

using UnityEngine;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 金币贡献对比Item
    /// </summary>
    public class BattleHeroMoneyContrastItem : MonoBehaviour
    {
        private int i_playerContributeMoney;//玩家贡献金币
        private int i_teamMoney;//总队伍金币数
        private int i_playerBagMoney;//玩家包裹中的金币数

        private int i_enemyContributeMoney;//对方贡献金币

        private int i_enemyTeamMoney;//对方总队伍金币数
        private int i_enemyPlayerBagMoney;//对方包裹中的金币数

        private UITexture m_heroIcon;//头像
        private UILabel m_contributeMoney;//贡献钱数
        private UILabel m_bagMoney;//身上钱数

        private UITexture m_enemyHeroIcon;//头像
        private UILabel m_enemyContributeMoney;//贡献钱数
        private UILabel m_enemyBagMoney;//身上钱数

        private UILabel m_enemyProgress;
        /// <summary>
        /// Slider value is our contribution divided by the sum of both contributions.
        /// </summary>
        private UISlider m_slider;//钱数比较滑动槽

        private DynamicCharactor m_ourActor;//自己的对象
        private DynamicCharactor m_enemyActor;//对方的对象


        /// <summary>
        /// Widgets are found by fixed child paths, so a prefab missing any of these children makes
        /// Find return null and the GetComponent call fail.
        /// </summary>
        void Awake()
        {
            m_heroIcon = transform.Find("OurHeroMoneyItem/HeroHead/Icon").GetComponent<UITexture>();
            m_contributeMoney = transform.Find("OurHeroMoneyItem/MoneyNum").GetComponent<UILabel>();
            m_bagMoney = transform.Find("OurHeroMoneyItem/MoneyNum2").GetComponent<UILabel>();

            m_enemyHeroIcon = transform.Find("EnemyHeroMoneyItem/HeroHead/Icon").GetComponent<UITexture>();
            m_enemyContributeMoney = transform.Find("EnemyHeroMoneyItem/MoneyNum").GetComponent<UILabel>();
            m_enemyBagMoney = transform.Find("EnemyHeroMoneyItem/MoneyNum2").GetComponent<UILabel>();

            m_enemyProgress = transform.Find("Money/Thumb/enemy").GetComponent<UILabel>();
            m_slider = transform.Find("Money").GetComponent<UISlider>();
        }

        /// <summary>
        /// For each side with a combatHero, it scans each player tag up to ePlayerMax for a live
        /// character whose role matches the hero and whose TeamID equals the given team id. It
        /// subscribes to the first match only and requests the head texture for the hero's role.
        /// Labels and slider stay unchanged until the first money event arrives.
        /// </summary>
        public void InitItem(CombatCharInfo ourCharInfo,int ourTeamId, CombatCharInfo enemyCharInfo, int enemyTeamId)
        {
            if (ourCharInfo.combatHero != null)
            {
                DynamicCharactor.DynamicCharactorData dynaData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(ourCharInfo.combatHero.hero_id);

                for (int i = 0; i < (int)PlayerTag.ePlayerMax; ++i)
                {
                    var tag = (PlayerTag)i;
                    DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(TSingleton<LevelInfoManager>.GetInstance().GetPlayerInstanceIDByTag(tag));
                    if (actor != null && ourCharInfo.combatHero.hero_id == actor.staticData.RoleID)
                    {
                        if (ourTeamId == actor.TeamID)
                        {

                            m_ourActor = actor;

                            // Subscribed to money changes of this character; the event's cur value
                            // is the gold carried.
                            m_ourActor.DynamicData.AddDataChangeListener((int)DynamicCharactorData.DataMemberType.eMoney, onUpdatePlayerGold);

                            break;
                        }
                    }
                }

                if (dynaData != null)
                {
                    HeroPictureManager.Instance.GetHeroHeadTexture2(dynaData.RoleID, (tex2d)=> 
                    {
                        // The widget is checked when the texture callback runs, not when the
                        // texture was requested.
                        if (m_heroIcon != null)
                        {
                            m_heroIcon.mainTexture = tex2d;
                        }
                    });
                }
            }

            if (enemyCharInfo.combatHero != null)
            {
                DynamicCharactor.DynamicCharactorData dynaData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(enemyCharInfo.combatHero.hero_id);

                for (int i = 0; i < (int)PlayerTag.ePlayerMax; ++i)
                {
                    var tag = (PlayerTag)i;
                    DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(TSingleton<LevelInfoManager>.GetInstance().GetPlayerInstanceIDByTag(tag));
                    if (actor != null && enemyCharInfo.combatHero.hero_id == actor.staticData.RoleID)
                    {
                        if (enemyTeamId == actor.TeamID)
                        {

                            m_enemyActor = actor;

                            m_enemyActor.DynamicData.AddDataChangeListener((int)DynamicCharactorData.DataMemberType.eMoney, onUpdateEnemyPlayerGold);

                            break;
                        }
                    }
                }

                if (dynaData != null)
                {
                    HeroPictureManager.Instance.GetHeroHeadTexture2(dynaData.RoleID, (tex2d) =>
                    {
                        if (m_enemyHeroIcon != null)
                        {
                            m_enemyHeroIcon.mainTexture = tex2d;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Looks up the enemy character's combat entry by team and role to find its charId. The
        /// contribution comes from that player's TotalGold statistic, while carried money is the
        /// event's cur value.
        /// </summary>
        private void onUpdateEnemyPlayerGold(int cur, int last)
        {
            CombatCharInfo charInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetComBatCharByHero(m_enemyActor.TeamID, m_enemyActor.staticData.RoleID);
            PlayerStatics playerStatistics = TSingleton<LevelInfoManager>.GetInstance().GetPlayerStatics(charInfo.charId);
            i_enemyPlayerBagMoney = cur;
            i_enemyContributeMoney = playerStatistics.TotalGold.Value;
            showMoney();
        }

        private void onUpdatePlayerGold(int cur,int last)
        {
            CombatCharInfo charInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetComBatCharByHero(m_ourActor.TeamID, m_ourActor.staticData.RoleID);
            PlayerStatics playerStatistics = TSingleton<LevelInfoManager>.GetInstance().GetPlayerStatics(charInfo.charId);
            i_playerBagMoney = cur;
            i_playerContributeMoney = playerStatistics.TotalGold.Value;
            showMoney();
        }

        /// <summary>
        /// Redraws both sides from stored values, so one side's update reuses the last values
        /// stored for the other side, which stay 0 until its first event.
        /// </summary>
        private void showMoney()
        {
            m_bagMoney.text = "(" + i_playerBagMoney + ")";
            m_enemyBagMoney.text = "(" + i_enemyPlayerBagMoney + ")";
            // Divides by 1000 and rounds to one decimal, away from zero at a midpoint, so 12345
            // gold shows as "12.3K".
            m_contributeMoney.text = Math.Round(i_playerContributeMoney / 1000.0f, 1, MidpointRounding.AwayFromZero) + "K";
            m_enemyContributeMoney.text = Math.Round(i_enemyContributeMoney / 1000.0f, 1, MidpointRounding.AwayFromZero) + "K";


            // With no contribution on either side, the slider is full, so the enemy label shows
            // "0%".
            if ((i_playerContributeMoney + i_enemyContributeMoney) == 0)
            {

                m_slider.value = 1.0f;
            }
            else
            {
                // For example, 3000 for us and 1000 for the enemy give 0.75, and the thumb label
                // shows "25%".
                m_slider.value = ((float)i_playerContributeMoney / (i_playerContributeMoney + i_enemyContributeMoney));
            }

            float enemyValue = 1 - m_slider.value;

            // Rounded to two decimals before scaling, so the percentage is a whole number when the
            // float value is exact.
            m_enemyProgress.text = (Math.Round(enemyValue, 2, MidpointRounding.AwayFromZero) * 100).ToString()+"%";
        }
    }
}
