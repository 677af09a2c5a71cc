/*
 * Draws one rank badge for the player, for the honor, 3v3 ladder or 5v5 ladder rank. InitUI picks
 * the rank type, reads the player's value for it from UserData, and asks PlayerHonorDataManager
 * for the matching tier data and level. The tier's icon, a star count and a progress fill are then
 * drawn. Widget references are copied from an XDataCharInfoHonorButton in Awake, so InitUI must
 * run after Awake.
 */
using UnityEngine;
using cybeZo;
using selneRo.DataManager.HonorData;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class CharInfoHonorButton : MonoBehaviour
    {
        UITexture m_icon;
        GameObject[] m_star;
        UISprite m_lvProgress;
        PlayerHonorData m_honorData;

        UIGrid m_grid;
        /// <summary>
        /// Without the XData component every widget reference stays null.
        /// </summary>
        void Awake()
        {
            XDataCharInfoHonorButton xData = GetComponent<XDataCharInfoHonorButton>();
            if (xData != null)
            {
                m_icon = xData.m_Icon;
                m_star = xData.m_Star;
                m_lvProgress = xData.m_LvProgress;
                m_grid = xData.m_Grid;
            }
        }

        /// <summary>
        /// Rank types other than these three leave the badge unchanged.
        /// </summary>
        public void InitUI(PlayerRankTypeDefine type)
        {
            switch (type)
            {
                case PlayerRankTypeDefine.Honor:
                    setHonor();
                    break;
                case PlayerRankTypeDefine.Ladder3v3:
                    set3v3Ladder();
                    break;
                case PlayerRankTypeDefine.Ladder5v5:
                    set5v5Ladder();
                    break;
                default:
                    break;
            }

        }

        void setHonor()
        {
            int value = TSingleton<UserData>.GetInstance().charHonorValue;
            m_honorData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(value);
            // With no tier data for this value, the badge keeps whatever it showed before.
            if (m_honorData == null) {
                return;
            }
            int level = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelByHonorValue(value);
            int starCount;
            if (level == TSingleton<PlayerHonorDataManager>.GetInstance().MaxLevel)
            {
                starCount = 0;
            }else
            {
                // Below the top level the stars cycle from 1 to 3: level 4 gives 4 % 3 + 1 = 2,
                // and level 6 gives 1. The top level shows no stars.
                starCount = level % 3 + 1;
            }
            //显示图标
            setIcon(m_honorData.Icon,PlayerRankTypeDefine.Honor);
            setStar(starCount);
            setExpProgress(value);
        }
      
        /// <summary>
        /// Uses the same star and progress rules as setHonor, with the 3v3 ladder value and tables.
        /// </summary>
        void set3v3Ladder()
        {
            int value =  TSingleton<UserData>.GetInstance().charLadderValue;
            m_honorData = TSingleton<PlayerHonorDataManager>.GetInstance().Get33LadderDataByValue(value);
            if(m_honorData == null)
            {
                return;
            }
            int level = TSingleton<PlayerHonorDataManager>.GetInstance().Get33LadderLevelByValue(value);
            int starCount;
            if (level == TSingleton<PlayerHonorDataManager>.GetInstance().max33LadderLevel)
            {
                starCount = 0;
            }else 
            {
                starCount = level % 3 + 1;
            }
            
            //显示图标
            setIcon(m_honorData.Icon,PlayerRankTypeDefine.Ladder3v3);
            setStar(starCount);
            setExpProgress(value);
        }

        /// <summary>
        /// Uses the same star and progress rules as setHonor, with the 5v5 ladder value and tables.
        /// </summary>
        void set5v5Ladder()
        {
            int value = TSingleton<UserData>.GetInstance().charLadder5v5Value;
            m_honorData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(value);
            if (m_honorData == null)
            {
                return;
            }
            int level = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderLevelByValue(value);
            int starCount;
            if (level == TSingleton<PlayerHonorDataManager>.GetInstance().maxLadderLevel)
            {
                starCount = 0;
            }else
            {
                starCount = level % 3 + 1;
            }
            
            //显示图标
            setIcon(m_honorData.Icon,PlayerRankTypeDefine.Ladder5v5);
            setStar(starCount);
            setExpProgress(value);
        }

        void setIcon(string iconName,PlayerRankTypeDefine type)
        {
            int _id = 0;
            // The tier's icon field holds a numeric id as text; a non-numeric or unknown id leaves
            // the texture unchanged.
            if (int.TryParse(iconName, out _id))
            {
                HonorImageData _data = null;
                if (TSingleton<HonorDataImageManager>.GetInstance().GetImageDateByID(_id, ref _data))
                {
                    m_icon.mainTexture = HonorImageManager.Instance.GetMedelTexture(_data.MedalImageName, type);
                }
            }
        }
      
        void setExpProgress(int honorValue)
        {
            // The fill is the value divided by the tier's MaxLimitation, so 150 over 600 gives
            // 0.25. A limit of zero or less skips the update and avoids dividing by zero.
            int maxValue = m_honorData.MaxLimitation;
            if (maxValue > 0)
            {
                float finalProgress = honorValue * 1.0f / maxValue;
                if (m_lvProgress != null)
                {
                    m_lvProgress.fillAmount = finalProgress;
                }
            }
        }
        void setStar(int starCount)
        {
            // The first starCount stars are shown and the rest are hidden; the grid then
            // repositions so the shown stars close up.
            for (int i = 0; i < m_star.Length; i++)
            {
                m_star[i].SetActive(i < starCount);
            }
            m_grid.repositionNow = true;
        }
    }
}
