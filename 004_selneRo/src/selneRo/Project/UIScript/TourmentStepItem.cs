/*
 * Draws one tournament stage in an observer stage list. Init stores the stage, its index and a
 * click callback, writes a two-line description and colors the label and icon by whether the stage
 * is finished. Clicks reach the callback only for finished stages. SetSelectStatues likewise
 * changes only finished stages, switching the selection flag and label color.
 */
using System;
using UnityEngine;
using selneRo.GameLogic.OB;
using selneRo.Project.UIScript.Observer;

namespace selneRo.Project.UIScript
{
    public class TourmentStepItem : MonoBehaviour
    {
        private UILabel Lab_tourmentStepDesc;
        private UISprite labIcon;
        private GameObject obj_selectFlag; //标记为选中的状态
        private Action<TourmentStepItem> m_onClick;
        private OBTourmentStep m_tourmentStep;
        public int Index = 0; 
        /// <summary>
        /// Fixed color shared by finished stages and deselected finished stages, so deselecting
        /// restores the look set in initColor.
        /// </summary>
        private Color selectColor = new Color(11/ 255f, 150/ 255f, 196/ 255f, 255/ 255f);

        /// <summary>
        /// Reads the stage's finish flag, so Init must run before it is used.
        /// </summary>
        public bool IsEnd
        {       
            get
            {
                return m_tourmentStep.m_bFinish;
            }
        }

        void Awake()
        { 
            XDataTourmentStepItem bind = GetComponent<XDataTourmentStepItem>();
            if (bind != null)
            {
                Lab_tourmentStepDesc = bind.Lab_TourmentStepDesc;
                obj_selectFlag = bind.obj_SelectFlag;
                labIcon = bind.labIcon;
            }
        }
        
        /// <summary>
        /// Must run after Awake, because it writes to the label taken from the bind there.
        /// </summary>
        public void Init(OBTourmentStep step, Action<TourmentStepItem> onClick,int index)
        {
            Index = index;
            m_tourmentStep = step;
            Lab_tourmentStepDesc.text = getStepDesc(step.m_strStep);
            m_onClick = onClick;
            initColor();
        } 

        private void OnClick()
        {
            //点击到未结束的阶段　无效
            if (m_tourmentStep.m_bFinish) 
            {
                // Passes this item, so the receiver can read Index and call SetSelectStatues.
                m_onClick.Invoke(this);
            }
        }

        public void SetSelectStatues(bool isSelect)
        {          
            // Unfinished stages keep their fixed colors and never show the selection flag.
            if (!IsEnd)
            {
                return;
            } 
            obj_selectFlag.SetActive(isSelect);
            if (isSelect) {
                Lab_tourmentStepDesc.color = new Color(242 / 255f, 151 / 255f, 0 / 255f, 255 / 255f);
            } else
            {
                Lab_tourmentStepDesc.color = selectColor; 
            }
        }

        private void initColor()
        {
            if (m_tourmentStep.m_bFinish)
            {
                Lab_tourmentStepDesc.color = selectColor;
                labIcon.color = selectColor;
            }
            else
            {
                // Unfinished stages give the label and icon one fixed color, separate from
                // selectColor.
                Lab_tourmentStepDesc.color = new Color(214 / 255f, 214 / 255f, 214 / 255f, 255 / 255f);
                labIcon.color = new Color(214 / 255f, 214 / 255f, 214 / 255f, 255 / 255f);
            }
        }

        private string getStepDesc(string stepType)
        {
            string part1 = string.Empty;                 
            string part2 = string.Empty;
            // Split on '@' always returns at least one part. For example, "A@B" becomes "A\nB",
            // "A" becomes "A\n", and parts after the second are dropped.
            string[] desArr = stepType.Split(new char[] { '@' });
            if (desArr.Length > 0)
            {
                part1 = desArr[0];
            }
            if (desArr.Length > 1)
            {
                part2 = desArr[1];
            } 
            return part1 + "\n" + part2;
        }

        void OnDestory()
        {
            if (m_onClick != null)
            {
                m_onClick = null;
            }
        }
    }
}
