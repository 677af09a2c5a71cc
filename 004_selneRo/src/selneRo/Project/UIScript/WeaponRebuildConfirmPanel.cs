/*
 * Shows the result of a weapon rebuild on three attribute panels taken from the XData component:
 * slots 0 and 2 show the weapon's current attribute and slot 1 the attribute before the rebuild.
 * Show registers the Escape key and plays the rebuilding animation. Escape plays a closing
 * animation and hides the panel once that clip ends, and a flag blocks repeat presses while it
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript
{
    public class WeaponRebuildConfirmPanel : NGUIBasePanel
    {
        private const string RebuildingAnim = "RebuildingAnim";
        private const string PromptBackAnimation = "PromptBackAnimation";
        private XDataWeaponAttributePanel[] xdataAttributePanelScriptList;

        private Animation manimation;

        private List<WeaponAttributePanel> attributePanelScriptList = new List<WeaponAttributePanel>();
        private int weaponModeId;
        /// <summary>
        /// False while delayHide is running, so repeated Escape presses start only one closing
        /// coroutine.
        /// </summary>
        bool isCanClick = true;

        protected override void Awake()
        {
            XDataWeaponRebuildConfirmPanel xData = this.GetComponent<XDataWeaponRebuildConfirmPanel>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                this.xdataAttributePanelScriptList = xData.attributePanelList;
            }
            base.Awake();
        }


        protected override void Initialize()
        {
            base.Initialize();
            this.manimation = _cachedTransform.Find("Animation").GetComponent<Animation>();

            initEvent();
        }

        private void initEvent()
        {
        }

        void Update()
        {
            // Escape goes through the same animated close as OnClick instead of hiding at once.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClick();
            }
        }

        public void Show(int lastAttributeId,int modeID)
        {
            weaponModeId = modeID;
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);

            Show();

            initWeaponAttributePanel(lastAttributeId, modeID);
        }

        private void initWeaponAttributePanel(int lastAttributeId,int modeId)
        {
            // Only entries whose GameObject has a WeaponAttributePanel are collected; the indexing
            // below needs at least three of them in the list.
            for (int i = 0, imax = xdataAttributePanelScriptList.Count(); i < imax; i++)
            {
                WeaponAttributePanel weaponAttributePanelScript = xdataAttributePanelScriptList[i].gameObject.GetComponent<WeaponAttributePanel>();
                if (weaponAttributePanelScript != null)
                {
                    attributePanelScriptList.Add(weaponAttributePanelScript);
                }
            }

   

            // Read fresh from the data manager, so it gives the attribute after the rebuild, while
            // lastAttributeId holds the one from before.
            int currentAttributeId = WeaponeDataManager.GetInstance().GetDataByID(modeId).AttributeId;

            attributePanelScriptList[0].Show(modeId, currentAttributeId, false);
            attributePanelScriptList[1].Show(modeId, lastAttributeId, false);
            attributePanelScriptList[2].Show(modeId, currentAttributeId,false);

            showAnimation(RebuildingAnim, true);
        }

        private void showAnimation(string animationClip, bool bForward)
        {
            manimation.Stop();
            UIAnimationHelper.Instance.PlayAnimation(manimation, animationClip, bForward, 1.0f);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        public override bool Hide()
        {

            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            return base.Hide();
        }

        private void OnClick()
        {
            if (isCanClick)
            {
                StartCoroutine(delayHide());
            }
        }

        private System.Collections.IEnumerator delayHide()
        {
            isCanClick = false;

            showAnimation(PromptBackAnimation, true);
            // Hiding waits for the full length of the back animation clip, so the closing
            // animation finishes before the panel goes.
            yield return new WaitForSeconds(manimation[PromptBackAnimation].length);

            StopAllCoroutines();
            Hide();

            // Set back so the panel can be closed again the next time it is shown.
            isCanClick = true;
        }

    }
}
