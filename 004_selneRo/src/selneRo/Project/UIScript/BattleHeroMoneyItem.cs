/*
 * Shows one hero of a single team with a head texture, gold carried, gold contributed in
 * thousands, and a slider of that contribution against the team's total gold. InitItem subscribes
 * to the team statistics' total gold and to the matching live character's money changes. Either
 * event stores its value and redraws all three widgets through showMoney. OnDestroy removes both
 * listeners.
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
    /// 金币贡献比对item
    /// </summary>
    public class BattleHeroMoneyItem : MonoBehaviour
    {
        /// <summary>
        /// Team statistics whose m_TotalGold is watched; kept so OnDestroy can remove the listener.
        /// </summary>
        private TeamStatics myTeamStatis;
        private int i_playerContributeMoney;//玩家贡献金币
        private int i_teamMoney;//总队伍金币数
        private int i_playerBagMoney;//玩家包裹中的金币数

        private UITexture m_heroIcon;//头像
        private UILabel m_contributeMoney;//贡献钱数
        private UILabel m_bagMoney;//身上钱数
        private UISlider m_slider;//钱数比较滑动槽

        private DynamicCharactor m_actor;//自己的对象

        void Awake()
        {
            m_heroIcon = transform.Find("HeroHead/Icon").GetComponent<UITexture>();
            m_contributeMoney = transform.Find("MoneyNum").GetComponent<UILabel>();
            m_bagMoney = transform.Find("MoneyNum2").GetComponent<UILabel>();

            m_slider = transform.Find("Money").GetComponent<UISlider>();
        }

        public void InitItem(CombatCharInfo charInfo, int teamId)
        {
            //这里要注册一个对应战队的金币变动的事件
            bool b;
            // Team id 1 reads the statistics of PlayerTeamID, and any other id reads EnmyTeamID.
            // The same teamId is still compared directly with actor.TeamID further down.
            if (teamId == 1)
            { 
                b=TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID, out myTeamStatis);
            }else
            {
                b = TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID, out myTeamStatis);
            }

            // Subscribes only when the lookup succeeded and the total gold field exists; OnDestroy
            // applies the matching checks before removing.
            if (b && null!=myTeamStatis.m_TotalGold)
            {
                myTeamStatis.m_TotalGold.AddListener(onUpdateOurGold);
            }


            if (charInfo.combatHero !=null)
            {
                DynamicCharactor.DynamicCharactorData dynaData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(charInfo.combatHero.hero_id);

                // Takes the first live character over the player tags whose role equals the hero
                // and whose TeamID equals teamId. No match leaves m_actor null, and then no money
                // listener is added.
                for (int i = 0; i < (int)PlayerTag.ePlayerMax; ++i)
                {
                    var tag = (PlayerTag)i;
                    DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(TSingleton<LevelInfoManager>.GetInstance().GetPlayerInstanceIDByTag(tag));
                    if (actor != null && charInfo.combatHero.hero_id == actor.staticData.RoleID)
                    {
                        if (teamId == actor.TeamID)
                        {

                            m_actor = actor;

                            // The cur value of this event is the gold carried; the contribution is
                            // read from player statistics inside the handler.
                            m_actor.DynamicData.AddDataChangeListener((int)DynamicCharactor.DynamicCharactorData.DataMemberType.eMoney, onUpdatePlayerGold);
                            
                            break;
                        }
                    }
                }

                if (dynaData != null)
                {
                    HeroPictureManager.Instance.GetHeroHeadTexture2(dynaData.RoleID, (tex2d) => 
                    {
                        if (m_heroIcon != null)
                        {
                            m_heroIcon.mainTexture = tex2d;
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Removes both listeners, so the data sources no longer call into this object after it is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            if (myTeamStatis != null && null != myTeamStatis.m_TotalGold)
            {
                myTeamStatis.m_TotalGold.RemoveListener(onUpdateOurGold);
            }
            if (m_actor != null && m_actor.DynamicData != null)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)DynamicCharactor.DynamicCharactorData.DataMemberType.eMoney, onUpdatePlayerGold);
            }
        }

        /// <summary>
        /// 更新个人金钱
        /// </summary>
        /// <param name="cur"></param>
        /// <param name="last"></param>
        private void onUpdatePlayerGold(int cur,int last)
        {
            // Resolves the charId through the combat data by team and role, then reads that
            // player's TotalGold as the contribution.
            CombatCharInfo charInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetComBatCharByHero(m_actor.TeamID, m_actor.staticData.RoleID);
            PlayerStatics playerStatistics = TSingleton<LevelInfoManager>.GetInstance().GetPlayerStatics(charInfo.charId);
            i_playerBagMoney = cur;
            i_playerContributeMoney = playerStatistics.TotalGold.Value;
            showMoney();
        }

        /// <summary>
        /// 更新队伍金钱
        /// </summary>
        /// <param name="cur"></param>
        /// <param name="last"></param>
        private void onUpdateOurGold(int cur, int last)
        {
            // The team total arrives as the event value; the player values shown with it are the
            // last stored ones, 0 until the first player event.
            i_teamMoney = cur;
            showMoney();
        }

        private void showMoney()
        {
            m_bagMoney.text = "(" + i_playerBagMoney + ")";
            // Shown in thousands, rounded to one decimal, so 2800 gold becomes "2.8K".
            m_contributeMoney.text =Math.Round( i_playerContributeMoney / 1000.0f ,1,MidpointRounding.AwayFromZero)+ "K";

            if (i_teamMoney != 0)
            {
                // For example, a contribution of 1500 against a team total of 6000 gives 0.25.
                m_slider.value = ((float)i_playerContributeMoney / i_teamMoney);
            }
            else
            {
                //测试时会为0
                m_slider.value = 1.0f;
            }
        }

    }
}
