/*
 * Skill button for a skill with a limited number of uses, counted by the model's CurReleaseTime.
 * Awake finds a count label and an operation-CD slider under fixed child paths. Each time the base
 * class sets a skill model, the button subscribes to that model's count and drops the earlier
 * subscription. A count change updates the label, the icon's gray state, whether the button can be
 * used and whether the cooldown slider shows text. The cooldown override shows the slider while
 * time remains; when the cooldown ends, it hides the slider and makes the button usable again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using selneRo.Project.Assets.Scripts.Utility;

namespace selneRo.Project.UIScript
{
    public class TimoSkillButton : NormalSkillButton
    {
        // 可使用次数
        private UILabel usableCount;
        /// <summary>
        /// Optional slider for the half-second operation lockout. If it is absent, the lockout
        /// coroutine ends at once.
        /// </summary>
        private SliderControl operationCD;

        protected override void Awake()
        {
            base.Awake();

            Transform tran = this.transform.Find("TweenAlpha/HideNode/UsableCount");
            if (tran != null)
            {
                usableCount = tran.GetComponent<UILabel>();                        
            }

            tran = this.transform.Find("TweenAlpha/HideNode/OperationCD");
            if (tran != null)
            {
                operationCD = tran.GetComponent<SliderControl>();
            }
 
            UIHelper.CheckComponent(usableCount);
        }

        protected override void OnSetSkillModel()
        {
            InitEvent();
        }

        /// <summary>
        /// Unsubscribe action bound to the model that was subscribed, so it still targets that
        /// model after mCurSkillModel has changed.
        /// </summary>
        private System.Action mRemoveLastEvent;

        private void InitEvent()
        {
            // Subscribes every time a skill model is set, dropping the previous subscription first.
            if (mRemoveLastEvent != null)
            {
                mRemoveLastEvent();
            }
            // A local copy, so the closure keeps this model rather than reading the field later.
            var model = mCurSkillModel;
            model.CurReleaseTime.AddListener(OnUsableCountChange);
            mRemoveLastEvent = () => model.CurReleaseTime.RemoveListener(OnUsableCountChange);
        }

        private void RemoveEvent()
        {
            mCurSkillModel.CurReleaseTime.RemoveListener(OnUsableCountChange);
        }

        private void OnUsableCountChange(int cur, int last)
        {
            if (usableCount != null)
            {
                if (cur > 0)
                {
                    usableCount.gameObject.SetActive(true);

                    usableCount.text = cur.ToString();
                }
                else
                {
                    usableCount.gameObject.SetActive(false);
                }
            }

            // Only a skill with a level above 0 has its icon grayed or its use blocked by the
            // count; at level 0 these are left alone.
            if(mCurSkillModel != null && mCurSkillModel.level.Value > 0)
            {
                if (cur <= 0)
                {
                    skillIcon.Gray = true;
                    TryChangeCanUseState(false);
                }
                else
                {
                    skillIcon.Gray = false;
                    TryChangeCanUseState(true);
                }
            }

            ChangeSliderPerformance();
        }

        private void ShowOperationCDTime()
        {
            // Stopping by name first restarts the countdown instead of running two at once.
            StopCoroutine("_ShowOperationCDTime");

            StartCoroutine("_ShowOperationCDTime");
        }

        private IEnumerator _ShowOperationCDTime()
        {
            if (null == operationCD)
            {
                yield break;
            }

            // The lockout lasts 0.5 seconds of frame time; at 60 frames per second that is about
            // 30 frames. The button stays unusable until the loop ends.
            float cd = 0.5f; 
            operationCD.Format = "{0}";
         
            operationCD.SetMaxPower(cd);
            operationCD.gameObject.SetActive(true);

            TryChangeCanUseState(false);

            while(cd > 0.0f)
            {
                operationCD.Power = cd;
                // Waits one frame; Power is set before this, so the slider shows the time still
                // left.
                yield return 0;

                cd -= Time.deltaTime;
            }

            TryChangeCanUseState(true);

            operationCD.gameObject.SetActive(false);
        }

        private void ChangeSliderPerformance()
        {
            if (null == mCurSkillModel)
            {
                return;
            }

            // With uses left, the cooldown slider hides its number; at zero uses it shows it.
            if(mCurSkillModel.CurReleaseTime.Value > 0)
            {  
                skillCDSlider.DisplayText = false;
            }
            else
            {  
                skillCDSlider.DisplayText = true;
            }
        }

        protected override void OnSkillCDTimeChange(float curCDTime, float totalCDTime)
        {
            if (curCDTime > 0.0f)
            {
                if (!skillCDSlider.gameObject.activeSelf)
                {
                    skillCDSlider.gameObject.SetActive(true);
                }

                // Values are written only when they differ from what the slider already holds.
                if (curCDTime != skillCDSlider.Power)
                {
                    skillCDSlider.Power = curCDTime;
                }

                if (totalCDTime != skillCDSlider.MaxPower)
                {
                    skillCDSlider.MaxPower = totalCDTime;
                }
            }
            else
            {
                // Clean-up runs only when the slider changes from active to hidden, so repeated
                // zero ticks do nothing more.
                if (skillCDSlider.gameObject.activeSelf)
                {
                    skillCDSlider.gameObject.SetActive(false);
                    skillIcon.Gray = false;
                    TryChangeCanUseState(true);
                }
            }
        }
    }

}
