/*
 * Battle history row: selection, win, lose and video flags, hero icon, rank and map labels, kill,
 * death and assist counts and date; Awake binds it.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    public class XDataBattleDetailItem : MonoBehaviour
    {
        public GameObject m_SelectFlag;
        public UITexture m_UseHeroIcon;
        public GameObject m_WinFlag;
        public GameObject m_LoseFlag;
        public UILabel m_RankType;
        public UILabel m_ModeMap;
        public GameObject m_VideoFlag;
        public UILabel m_KillHeroCount;
        public UILabel m_DeadCount;
        public UILabel m_AssistCount;
        public UILabel m_Date;
        
        void Awake()
        {
            // Type.Name gives the class name without its namespace.
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
