/*
 * Holds templates and grids for two sides' hero money items and for the comparison items between
 * them, and binds its type name and GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataBattleMoneyContrastPanel : MonoBehaviour
    {
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
        }
        //己方英雄
        public GameObject OurBattleHeroMoneyItem;
        public GameObject EnemyBattleHeroMoneyItem;

        //英雄对比
        public GameObject BattleHeroMoneyContrastItem;
        //英雄元素摆放网格
        public UIGrid OurBattleHeroMoneyItemGrid;
        public UIGrid EnemyBattleHeroMoneyItemGrid;
        /// <summary>
        /// Each template has its own UIGrid, so the three item kinds are laid out separately.
        /// </summary>
        public UIGrid BattleHeroMoneyContrastItemGrid;
        
    }
}
