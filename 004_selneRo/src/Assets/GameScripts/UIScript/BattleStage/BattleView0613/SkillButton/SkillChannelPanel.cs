/*
 * Shows a timed progress bar with a name for a channelled skill or for a timed description. Two
 * events can start it: the level event START_SKILL_CHANNEL, which carries a character and a skill
 * index, and the "ChannelDesc" router event, which carries a string id and a number of seconds.
 * ShowPanel sets the label and the bar's start value and turns the panel on. Update then moves the
 * bar by speed × deltaTime each frame until it reaches its end, and then calls HidePanel. Awake
 * copies references from XDataSkillChannelPanel before Start reads ShowObj; Start adds both
 * listeners and OnDestroy removes them.
 */
using System;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using ESkillChannelType = evvaRa.Skill.SkillModelDefine.ESkillChannelType;

namespace Assets.GameScripts.UIScript.BattleStage.BattleView0613.SkillButton
{
    public class SkillChannelPanel : MonoBehaviour
    {
        public UILabel SkillNameLabel;
        public GameObject ShowObj;

        /// <summary>
        /// Taken from ShowObj in Start; while it is null, Update, ShowPanel and HidePanel do
        /// nothing.
        /// </summary>
        private UISlider SkillSlider;
        private float m_CurTotalTime = 0;
        /// <summary>
        /// Fraction of the bar covered per second, so the bar crosses its full length in the
        /// channel duration. For example, a duration of 2 gives 0.5, which fills 0 to 1 in 2
        /// seconds.
        /// </summary>
        private float m_SliderSpeed = 0;

        /// <summary>
        /// Gates Update, and also stops ChannelDesc from replacing a bar that is already showing.
        /// </summary>
        private bool m_Enable = false;
        private ESkillChannelType m_PanelType = ESkillChannelType.CT_None;

        /// <summary>
        /// String id of a bar started by ChannelDesc, or 0 when the bar came from a skill event or
        /// is hidden. A ChannelDesc stop request hides the bar only if its id matches this.
        /// </summary>
        private int curStirngId = 0;

        void Awake()
        {
            XDataSkillChannelPanel xDataComponent = GetComponent<XDataSkillChannelPanel>();
            if (xDataComponent != null)
            {
                SkillNameLabel = xDataComponent.SkillNameLabel;
                ShowObj = xDataComponent.ShowObj;
            }
        }

        void Start()
        {
            selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.START_SKILL_CHANNEL, StartSkillChannel);
            SkillSlider = ShowObj.GetComponent<UISlider>();

            Singleton<EventRouter>.GetInstance().AddListener<int, int>("ChannelDesc", ChannelDesc);
        }

        void Update()
        {
            if (!m_Enable)
            {
                return;
            }

            if (null == SkillSlider)
            {
                return;
            }

            // At a speed of 0.5 and a deltaTime of 0.02, each frame adds 0.01, so the bar reaches
            // 1 after about 100 frames. CT_SubtractOne runs the same way from 1 down to 0.
            if (m_PanelType == ESkillChannelType.CT_PlusOne)//够力值
            {
                SkillSlider.value += m_SliderSpeed * Time.deltaTime;
                if (SkillSlider.value >= 1f)
                {
                    HidePanel();
                }
            }
            else if (m_PanelType == ESkillChannelType.CT_SubtractOne)//减少力值
            {
                SkillSlider.value -= m_SliderSpeed * Time.deltaTime;
                if (SkillSlider.value <= 0f)
                {
                    HidePanel();
                }
            }
        }

        void OnDestroy()
        {
            selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.START_SKILL_CHANNEL, StartSkillChannel);
            Singleton<EventRouter>.GetInstance().RemoveListener<int, int>("ChannelDesc", ChannelDesc);
        }

        #region InnerMethod

        private void ShowPanel(ESkillChannelType type, string skillname)
        {
            // If any reference is missing, nothing changes, including m_Enable.
            if (null == ShowObj || null == SkillNameLabel || null == SkillSlider)
            {
                return;
            }

            // Only these two types set the label and the start value. Any other type still turns
            // the panel on, but Update then neither moves the bar nor hides it.
            if (type == ESkillChannelType.CT_PlusOne)//够力值
            {
                SkillNameLabel.text = skillname;
                SkillSlider.value = 0f;
            }
            else if (type == ESkillChannelType.CT_SubtractOne)//减少力值
            {
                SkillNameLabel.text = skillname;
                SkillSlider.value = 1f;
            }

            m_PanelType = type;
            m_Enable = true;
            ShowObj.SetActive(true);
        }

        private void HidePanel()
        {
            if (null == ShowObj || null == SkillNameLabel || null == SkillSlider)
            {
                return;
            }
            m_PanelType = ESkillChannelType.CT_PlusOne;
            m_Enable = false;
            ShowObj.SetActive(false);

            curStirngId = 0;
        }

        private void StartSkillChannel(object sender, EventArgs arg)
        {
            DynamicCharactor curSkillCharactor = sender as DynamicCharactor;
            ChannelSkillParam eventParam = arg as ChannelSkillParam;

            if (null == eventParam)
            {
                return;
            }

            // Runs before the sender is checked, so a CT_None event hides any bar, even one
            // started by ChannelDesc and even with no character.
            if (eventParam.SkillChannelType == (int)ESkillChannelType.CT_None)//不需要显示条
            {
                HidePanel();
                return;
            }

            if (null == curSkillCharactor)
            {
                return;
            }

            // The bar type comes from the skill's LevelModel.ChantType. The event's
            // SkillChannelType is only checked against CT_None.
            var skilltModel = curSkillCharactor.GetSkillModelByIndex(eventParam.SkillIndex);

            if (skilltModel == null || skilltModel.Model == null || skilltModel.LevelModel == null)
            {
                return;
            }

            this.m_SliderSpeed = 1f / skilltModel.ChannelTime;
            ShowPanel(skilltModel.LevelModel.ChantType, skilltModel.Model.Name);
            // Clearing the id means no ChannelDesc stop request can match this skill bar.
            curStirngId = 0;
        }


        void ChannelDesc(int stringId, int second)
        {
            // A positive second count starts a bar only when none is showing. A count of zero or
            // less is a stop request: ChannelDesc(12, 3) followed by ChannelDesc(12, 0) hides the
            // bar, but ChannelDesc(7, 0) leaves it showing.
            if (second > 0)
            {
                if (!m_Enable)
                {
                    curStirngId = stringId;
                    // Seconds are whole numbers, so a value of 4 gives 0.25 of the bar per second.
                    m_SliderSpeed = 1f / second;
                    string sName = UIStringHelper.GetUIStringInfo(stringId);
                    ShowPanel(ESkillChannelType.CT_PlusOne, sName);
                }
            }
            else if (curStirngId == stringId)
            {
                HidePanel();
            }
        }
        #endregion
    }
}
