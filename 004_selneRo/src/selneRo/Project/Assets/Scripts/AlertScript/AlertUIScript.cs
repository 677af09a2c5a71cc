/*
 * Lays out the alert dialog from the strings stored in AlertManager. show copies title and text
 * into the labels, activates the buttons named by the flags, then sizes the background and places
 * title, text and buttons. Height is summed from NGUI widget bounds times local scale plus the
 * manager's gaps, width is the wider of title and text, and both are raised to the manager's
 * minimums. BtnList keeps the buttons activated by the last show so clearBtn can hide them before
 * the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo;
using cybeZo;
using galvaTra.MemCache.GameObjectCachePool;

namespace selneRo.Project.Assets.Scripts.AlertScript
{
    public class AlertUIScript : MonoBehaviour
    {
        public UILabel titleLabel;
        public UILabel textLabel;
        public UIButton sureBtn;
        public UIButton canceBtn;
        public UISprite bg;

        /// <summary>
        /// Holds the buttons activated for the current alert, in flag order; their count drives the
        /// horizontal layout.
        /// </summary>
        private List<UIButton> BtnList = new List<UIButton>();

        public void show()
        {
            titleLabel.text = AlertManager.GetInstance().strTitle;
            textLabel.text = AlertManager.GetInstance().strText;
            // initBtn must run before setSize, because button positions depend on how many buttons
            // BtnList holds.
            initBtn();
            setSize();
        }

        private void setSize()
        {
            float height = 0;
            float width = 0;
            float tempWidth = 0;
            Vector3 vect;

            // 计算标题
            Bounds bControlBounds = NGUIMath.CalculateRelativeWidgetBounds(this.titleLabel.transform);
            // The title bounds are kept apart because bControlBounds is reused for the text and
            // the button.
            Bounds titleBounds = bControlBounds;
            if (titleLabel.text != string.Empty)
            {
                // Label height is rounded up before scaling; a title 20.3 high at scale 1 adds 21
                // + 10 = 31, and the title's width plus the left gap is a candidate width.
                height += Mathf.CeilToInt(bControlBounds.size.y) * this.titleLabel.transform.localScale.y + AlertManager.titleGapTop;
                tempWidth = bControlBounds.size.x * this.titleLabel.transform.localScale.x + AlertManager.buttonGapLeft;
                if (tempWidth > width)
                {
                    width = tempWidth;
                }
            }
            

            // 计算内容
            bControlBounds = NGUIMath.CalculateRelativeWidgetBounds(this.textLabel.transform);
            // An empty text label adds nothing to height or width.
            if (textLabel.text != string.Empty)
            {
                height += Mathf.CeilToInt(bControlBounds.size.y) * this.textLabel.transform.localScale.y + AlertManager.textGapTop;
                tempWidth = bControlBounds.size.x * this.textLabel.transform.localScale.x + AlertManager.textPadding;
                if (tempWidth > width)
                {
                    width = tempWidth;
                }
            }
            
            // 计算按钮
            bControlBounds = NGUIMath.CalculateRelativeWidgetBounds(this.sureBtn.transform);

            // 计算总高度
            height += bControlBounds.size.y + AlertManager.buttonGapTop + AlertManager.buttonGapBotton;

            // Both dimensions are raised to the minimums, so a title-only alert still gets at
            // least 300 by 125.
            if (height < AlertManager.MinHeight)
            {
                height = AlertManager.MinHeight;
            }
            if (width < AlertManager.MinWidth)
            {
                width = AlertManager.MinWidth;
            }
            // 重新设置背景图大小
            this.bg.transform.localScale = new Vector3(width, height, 1);

            // 设置标题坐标
            vect = titleLabel.transform.localPosition;
            vect.y = height / 2;
            if (titleLabel.text != string.Empty)
            {
                // Top-aligns the title: with height 125 and a title 21 high, y = (125 - 21) / 2 -
                // 10 = 42; an empty title keeps its old position.
                vect.y = (height - Mathf.CeilToInt(titleBounds.size.y) * titleLabel.transform.localScale.y) / 2 - AlertManager.titleGapTop;
                titleLabel.transform.localPosition = vect;
            }


            // 设置内容坐标
            vect = textLabel.transform.localPosition;
            // The text is centred vertically at y = 0 and keeps its x.
            vect.y = 0;
            if (textLabel.text != string.Empty)
            {
                textLabel.transform.localPosition = vect;
            }


            // 设置按钮
            Vector3 startVect = new Vector3(0, 0, 0);
            Debug.Log(bControlBounds.size.x);
            Debug.Log(width);
            // Centres the button row around x = 0 using the confirm button's width for every
            // button: width 100, two buttons, gap 20 gives (100 - 220) / 2 = -60, so buttons sit
            // at -60 and +60.
            startVect.x = (bControlBounds.size.x - (bControlBounds.size.x * BtnList.Count + AlertManager.buttonGapLeft * (BtnList.Count - 1))) / 2;
            // Places the row near the bottom edge: height 125 and a button 40 high give 10 - 42.5
            // = -32.5.
            startVect.y = AlertManager.buttonGapTop - (height - bControlBounds.size.y) / 2;
            for (int i = 0; i < BtnList.Count; i++)
            {
                vect = BtnList[i].transform.localPosition;
                vect.x = startVect.x + i * (bControlBounds.size.x + AlertManager.buttonGapLeft);
                vect.y = startVect.y;

                BtnList[i].transform.localPosition = vect;
            }
        }

        private void initBtn()
        {
            clearBtn();
            string str = AlertManager.GetInstance().strFlags;
            // Empty pieces are dropped, unknown tokens are ignored, and a repeated token adds the
            // same button twice, so it is counted twice in the layout.
            string[] btnType = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in btnType)
            {
                switch (item)
                {
                    case AlertManager.YES:
                        // isYes is set here so the button reports the right answer even if the
                        // prefab was set up differently.
                        sureBtn.GetComponent<AlertBtnScript>().isYes = true;
                        BtnList.Add(sureBtn);
                        break;
                    case AlertManager.NO:
                        canceBtn.GetComponent<AlertBtnScript>().isYes = false;
                        BtnList.Add(canceBtn);
                        break;
                    default:

                        break;

                }
            }
            for (int i = 0; i < BtnList.Count; i++)
            {
                NGUITools.SetActive(BtnList[i].gameObject, true);
            }

        }

        private void clearBtn()
        {
            // Hides the buttons from the previous alert before the list is cleared, so a button
            // not named this time stays hidden.
            for (int i = 0; i < BtnList.Count; i++)
            {
                NGUITools.SetActive(BtnList[i].gameObject, false);
            }
            BtnList.Clear();
        }

        void Awake()
        {
            // When a data component is present it supplies the enabled state and all widget
            // references.
            XDataAlertUIScript data = GetComponent<XDataAlertUIScript>();
            if (data != null)
            {
                enabled = data.enabled;
                titleLabel = data.titleLabel;
                textLabel = data.textLabel;
                sureBtn = data.sureBtn;
                canceBtn = data.canceBtn;
                bg = data.bg;
            }
        }
    }
}
