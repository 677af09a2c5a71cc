/*
 * Renders one row of a player's battle history and reports clicks on it. Awake copies the widget
 * references from an XDataBattleDetailItem. Init stores the battle record and click callback, then
 * refreshes every widget from the record: hero head, kill, death and assist counts, date, win or
 * loss flag, replay flag, and the map and match-type names. For the names, CombatDataRemoteManager
 * splits the record's remote game mode into a map mode and a team mode, and each is mapped to a UI
 * string.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using CharactorInfoSystem = selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
using System;

namespace selneRo.Project.UIScript
{
    public class BattleDetailItem : MonoBehaviour {
        //所有需要的组件和内容
        public selneRo.GameLogic.Others.CharactorInfoSystem.CharBattleData m_CharBattleData;
        private GameObject m_selectFlag;                    //选中标记
        private UITexture m_useHeroIcon;                    //使用人物头像
        private GameObject m_winFlag;                       //胜利
        private GameObject m_loseFlag;                      //失败
        private UILabel m_rankType;                         //排位赛
        private UILabel m_modeMap;                          //地图
        private GameObject m_videoFlag;                     //录像标志
        private UILabel m_killHeroCount;                    //击杀英雄个数
        private UILabel m_deadCount;                        //死亡次数
        private UILabel m_assistCount;                      //助攻次数
        private UILabel m_date;                             //对战日期
        /// <summary>
        /// Set only by Init; OnClick calls it without a null check, so a click on a row that never
        /// received a callback throws.
        /// </summary>
        private Action<BattleDetailItem> m_onClick;             //点击回调


        private void Awake()
        {
            XDataBattleDetailItem pXData = this.GetComponent<XDataBattleDetailItem>();
            if (null != pXData)
            {
                m_selectFlag = pXData.m_SelectFlag;
                m_useHeroIcon = pXData.m_UseHeroIcon;
                m_winFlag = pXData.m_WinFlag;
                m_loseFlag = pXData.m_LoseFlag;
                m_rankType = pXData.m_RankType;
                m_modeMap = pXData.m_ModeMap;
                m_videoFlag = pXData.m_VideoFlag;
                m_killHeroCount = pXData.m_KillHeroCount;
                m_deadCount = pXData.m_DeadCount;
                m_assistCount = pXData.m_AssistCount;
                m_date = pXData.m_Date;
            }
        }

        /// <summary>
        /// Null arguments keep the previously stored record or callback, so Init(null, null) on a
        /// filled row just refreshes it; if no record was ever stored, the widgets are left alone.
        /// </summary>
        public void Init(CharactorInfoSystem.CharBattleData battleData, Action<BattleDetailItem> onclick)
        {
            if (battleData != null)
            {
                m_CharBattleData = battleData;
            }
            if (onclick != null)
            {
                m_onClick = onclick;
            }
            if (m_CharBattleData != null)
                updataUI();
        }
        //控制选中框可见性
        public void SetSelectFlag(bool isSelect)
        {
            // Requires the flag object from Awake; a missing data component leaves it null.
            m_selectFlag.SetActive(isSelect);
        }
        //刷新UI
        void updataUI()
        {
            setHeroIcon();
            setBattleDetail();
            setBattleResult();
            setVideoFlag();
            setBattleType();
        }
        //置战斗结果
        private void setBattleResult()
        {
            // A result of 0 shows the loss flag and 1 shows the win flag; any other value hides
            // both.
            m_loseFlag.SetActive(m_CharBattleData.BattleResult == 0);
            m_winFlag.SetActive(m_CharBattleData.BattleResult == 1);
        }
        //设置英雄icon
        private void setHeroIcon()
        {
            // The head texture is applied asynchronously and is skipped if the widget or the
            // texture is null when the callback runs.
            HeroPictureManager.Instance.GetHeroHeadTexture2(m_CharBattleData.UseHeroId, (tex) =>
            {
                if (m_useHeroIcon!=null && tex!=null)
                    m_useHeroIcon.mainTexture = tex;
            });
        }
        //设置战斗详情
        private void setBattleDetail()
        {
            m_assistCount.text = m_CharBattleData.AssistCount.ToString();
            m_killHeroCount.text = m_CharBattleData.KillHeroCount.ToString();
            m_deadCount.text = m_CharBattleData.HeroDeadCount.ToString();
            // CombatCreateTime is read as seconds after 1970-01-01: 86400 becomes 1970-1-2,
            // formatted without leading zeros in month and day.
            DateTime dt = new System.DateTime(1970, 1, 1);
            DateTime dtConverted=dt.AddSeconds(m_CharBattleData.CombatCreateTime);
            m_date.text= string.Format("{0:yyyy-M-d}", dtConverted);
        }
        ///设置战斗方式
        private void setBattleType()
        {
            m_modeMap.text = getMapNameByRomoteMode(m_CharBattleData.GameMode);
            m_rankType.text = getGameNameByRomoteMode(m_CharBattleData.GameMode);
        }

        private string getMapNameByRomoteMode(int mode)
        {
            CombatMapMode _MapMode;
            CombatTeamMode _TeamMode;
            TSingleton<CombatDataRemoteManager>.GetInstance().GetMapModeAndTeamMode((RemoteCombatMode)mode, out _MapMode, out _TeamMode);
            // MAP_SANGUO and MAP_MOBA share string 1288, and any unlisted map falls back to 1290,
            // the same text as MAP_JUSTICE.
            switch (_MapMode)
            {
                case CombatMapMode.MAP_SANGUO:
                    return UIStringHelper.GetUIStringInfo(1288);
                case CombatMapMode.MAP_MOBA:
                    return UIStringHelper.GetUIStringInfo(1288);
                case CombatMapMode.MAP_CARNIVAL:
                    return UIStringHelper.GetUIStringInfo(1289);
                case CombatMapMode.MAP_JUSTICE:
                    return UIStringHelper.GetUIStringInfo(1290);
                case CombatMapMode.MAP_OPERA:
                    return UIStringHelper.GetUIStringInfo(1291);
                case CombatMapMode.MAP_PLOT:
                    return UIStringHelper.GetUIStringInfo(1292);
                case CombatMapMode.MAP_SANQI:
                    return UIStringHelper.GetUIStringInfo(1294);
                case CombatMapMode.MAP_MANAGER:
                    return UIStringHelper.GetUIStringInfo(1293);
                default:
                    return UIStringHelper.GetUIStringInfo(1290);
            }
        }

        private string getGameNameByRomoteMode(int mode)
        {
            CombatMapMode _MapMode;
            CombatTeamMode _TeamMode;
            TSingleton<CombatDataRemoteManager>.GetInstance().GetMapModeAndTeamMode((RemoteCombatMode)mode, out _MapMode, out _TeamMode);
            // The checks run in order, so team mode ONE_FOR_ALL wins even on a MAP_JUSTICE or
            // MAP_OPERA map, and anything matching no branch gets 1234.
            if (_TeamMode == CombatTeamMode.ONE_FOR_ALL)//1V1
            {
                return UIStringHelper.GetUIStringInfo(1235);
            }
            else if (_MapMode == CombatMapMode.MAP_JUSTICE || _MapMode == CombatMapMode.MAP_OPERA)//自定义模式
            {
                return UIStringHelper.GetUIStringInfo(1287);
            }
            else if (_TeamMode == CombatTeamMode.MANAGER_4V1 || _TeamMode == CombatTeamMode.MANAGER_4V2 || _TeamMode == CombatTeamMode.MANAGER_4AI1)//云游戏模式
            {
                return UIStringHelper.GetUIStringInfo(1233);
            }
            else//匹配模式
            {
                return UIStringHelper.GetUIStringInfo(1234);
            }
        }
        //视频标志
        private void setVideoFlag()
        {
            // When the user data's VideoColse is set, the flag is hidden whatever the game mode.
            if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().VideoColse)
            {
                m_videoFlag.SetActive(false);
                return;
            }
            // Only these raw GameMode values show the replay flag; all other values hide it.
            if (m_CharBattleData.GameMode == 8 || m_CharBattleData.GameMode == 11 || m_CharBattleData.GameMode == 15 || m_CharBattleData.GameMode == 17 || m_CharBattleData.GameMode == 19 || m_CharBattleData.GameMode == 20 || m_CharBattleData.GameMode == 26)
                m_videoFlag.SetActive(true);
            else
                m_videoFlag.SetActive(false);
        }
        //点击回调
        void OnClick()
        {
            // Reached through the OnClick message NGUI sends when the row is clicked; it passes
            // the row itself, so the handler can read m_CharBattleData or call SetSelectFlag.
            m_onClick(this);
        }
    }
}
