/*
 * Shows a skill's level as a row of up to five pips over a background bar sized to the skill's
 * maximum level. Awake copies settings from an optional config component. InitMaxLevel sizes and
 * re-centres the bar, and the SkillLevel setter turns pips on or off.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class ShowSkillLevel_UI : MonoBehaviour
    {

        const int maxSkillLevelNum = 5;
        const int gridSize = 10;

        public GameObject[] levelForground;

        public GameObject[] levelBg;
        public Vector3 startPostion;

        Vector3 pos = new Vector3(0, 0, 0);
        /// <summary>
        /// Set after the first InitMaxLevel call that runs to the end, so later calls reuse the
        /// recorded base position instead of reading an already shifted one.
        /// </summary>
        bool force = false;

        int skillLevel = 0;
        public int SkillLevel
        {
            set
            {
                // Values outside 0 to 5 are ignored. With fewer than five pips the value is
                // stored, but no pip changes.
                if (value < 0 || value > maxSkillLevelNum)
                    return;
                skillLevel = value;
                if (levelForground == null)
                {
                    levelForground = gameObject.GetComponent<XDataShowSkillLevel_UI>().levelForground;
                }
                if (levelForground.Length < maxSkillLevelNum)
                    return;
                // The first skillLevel pips turn on and the rest turn off; level 3 shows pips 0 to
                // 2 and hides 3 and 4.
                for (int i = 0; i < skillLevel; i++)
                {
                    levelForground[i].SetActive(true);
                }
                for (int i = skillLevel; i < maxSkillLevelNum; i++)
                {
                    levelForground[i].SetActive(false);
                }
            }

            get
            {
                return skillLevel;
            }
        }

        public void InitMaxLevel(int maxSkillLevel)
        {
            if (!force)
            {
                pos = transform.localPosition;
            }
            if (maxSkillLevel < 1 || maxSkillLevel > maxSkillLevelNum)
                return;
            // The third background piece is shown only when the maximum is above 2.
            if (levelBg != null && levelBg.Length > 2 && maxSkillLevel > 2)
            {
                if (levelBg[2] != null)
                {
                    levelBg[2].SetActive(true);
                }
            }
            Transform bg = transform.Find("Bg");
            if (bg == null)
                return;
            UISprite bgSprite = bg.GetComponent<UISprite>();
            if (bgSprite == null)
                return;
            // Width is 10 per level, and the bar moves right by half the unused width: a maximum
            // of 3 gives width 30 and an offset of (5-3)*10*0.5 = 10.
            bgSprite.width = maxSkillLevel * gridSize;
            transform.localPosition = pos + Vector3.right * (maxSkillLevelNum - maxSkillLevel) * gridSize * 0.5f;
            force = true;
        }

        void Awake()
        {
            XDataShowSkillLevel_UI xdata = GetComponent<XDataShowSkillLevel_UI>();
            if (xdata != null)
            {
                enabled = xdata.enabled;
                levelForground = xdata.levelForground;
                startPostion = xdata.startPostion;
                levelBg = xdata.levelBg;
            }
        }
    }
}
