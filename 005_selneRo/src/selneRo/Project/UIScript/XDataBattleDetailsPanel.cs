/*
 * Battle details panel: equipment sprites, two sets of kill, death and assist labels, damage, gold
 * and tower labels, buttons, a scrolled item list, a friend share list and replay loading
 * controls. Awake only binds the GameObject by type name; all fields come from the Inspector.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    ///<summary>
    ///for script generate ingore
    ///</summary>
    public class XDataBattleDetailsPanel : XDataNGUIBasePanel
    {
        /// <summary>
        /// Equipment slot sprites; the array length is whatever the Inspector assigns.
        /// </summary>
        public UISprite[] m_BattleEquipment;
        public UILabel m_KillHeroCount;
        public UILabel m_DeadCount;
        public UILabel m_AssistCount;
        public UILabel m_KillHeroCount2;
        public UILabel m_DeadCount2;
        public UILabel m_AssistCount2;
        public UILabel m_KillMonestAndSoldierCount;
        public UILabel m_OutputHurt;
        public UILabel m_BearHurt;
        public UILabel m_Money;
        public UILabel m_DestroyTower;
        public UILabel m_KillSoldierCount;
        public UILabel m_KillMonsterCount;
        public GameObject m_SaveVideoButton;
        public GameObject m_ShareButton;
        public GameObject m_BackButton;

        public UIGrid m_BattleDetailItemRoot;
        public UIScrollView m_BattleDetailScroll;
        /// <summary>
        /// Held as a plain GameObject, not as an XDataBattleDetailItem component.
        /// </summary>
        public GameObject m_BattleDetailItem;
        
        public Animation m_Animation;

        public GameObject m_FriendShareListPanel;
        public GameObject m_BackToLastPanel;
        public GameObject m_FriendItem;
        public UIGrid m_FriendItemRoot;
        public UIScrollView m_FriendItemScroll;
        public GameObject m_ShareToFriendButton;
        public GameObject m_BattleDetailRoot;

        /*加载回放的东西*/
        public GameObject m_LoadButton;
        public UILabel m_LoadProgress;
        public GameObject m_PlayButtom;
        public GameObject m_CancelButton;

        void Awake()
        {
            // Type.Name drops the namespace, so the bound name is XDataBattleDetailsPanel.
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
