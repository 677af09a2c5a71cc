/*
 * Runs a popup that shows the task rewards held in everydayTaskMgr.TaskAwardList in a fixed set of
 * pre-placed slot objects. Awake takes references from XDataTaskSelectRewardPanel, hides every
 * slot and wires the return button. Show plays the entry animation, registers for back-key
 * handling and fills one slot per award, hiding the rest and repositioning the table. Closing by
 * button or Escape plays the exit animation and hides the panel once it finishes, and Hide
 * releases the back-key registration that Show took.
 */
using UnityEngine;
using System.Collections;
using selneRo.DataManager.Others;
using System.Collections.Generic;
using selneRo.GameLogic.Others.PackageSystem;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class TaskSelectRewardPanel : NGUIBasePanel
    {
        /// <summary>
        /// Pre-placed reward slots; the number of awards shown can never exceed this array's
        /// length.
        /// </summary>
        private GameObject[] objAwardItme;
        private UITable tableRoot;
        private GameObject objReturn;

        private Animation mAnim;
        private string mInAnimaStr = "PromptAnimation";
        private string mOutAnimaStr = "PromptBackAnimation";

        public TaskSelectRewardPanel()
        {
        }
             
        void Awake()
        {
            // References come only from XDataTaskSelectRewardPanel, and InitData then indexes
            // objAwardItme, so the panel expects that component to be present.
            XDataTaskSelectRewardPanel xData = GetComponent<XDataTaskSelectRewardPanel>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                objAwardItme = new GameObject[xData.objAwardItme.Length];
                objAwardItme = xData.objAwardItme;
                objReturn = xData.objReturn;
                tableRoot = xData.tableRoot;
                mAnim = xData.mAnim;
            }
            Init();
        }

        private void Init()
        {
            InitData();
            InitComponent();
        }

        private void InitData()
        {
            for (int i = 0; i < objAwardItme.Length; i++)
            {
                objAwardItme[i].SetActive(false);
            }
        }

        private void InitComponent()
        {
            if (objReturn)
            {
                UIEventListener.Get(objReturn).onClick = ReturnClick;
            }
        }

        void Update()
        {
            // Escape closes the panel only while the platform reports back-key support for this
            // instance, which Show registers and Hide resets.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    ReturnClick(null);
                }
            }
        }

        public override void Show()
        {
            base.Show();
            if(mAnim)
            {
                UIHelper.PlayAnimationForward(mAnim, mInAnimaStr);
                // After the entry animation starts, the UI under this panel is refreshed at the
                // end of the frame.
                StartCoroutine(DelayFresh(mAnim[mInAnimaStr].length * 0.2f));
            }
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            WhenShow();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <returns></returns>
        private IEnumerator DelayFresh(float time)
        {
            yield return new WaitForEndOfFrame();

            UIHelper.FreshUI(this.transform);
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            return base.Hide();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void WhenShow()
        { 
            // Worked case: 3 awards and 5 slots fill slots 0-2 and hide slots 3-4. With 7 awards
            // and 5 slots, all five are filled and the last two awards are not shown.
            int count = TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.TaskAwardList.Count;
            for (int i = 0; i < count; i++)
            {
                // Skips indexes past the end of the slot array and null slots.
                if (i < objAwardItme.Length && objAwardItme[i])
                {
                    objAwardItme[i].SetActive(true);
                    TaskSelectRewardItme itme = objAwardItme[i].GetComponent<TaskSelectRewardItme>();
                    if (itme)
                    {
                        itme.UpdateInfo(TSingleton <PackageSystem>.GetInstance().everydayTaskMgr.TaskAwardList[i]);
                    }
                }
            }

            //隐藏多余
            for (int i = count; i < objAwardItme.Length; i++)
            {
                objAwardItme[i].SetActive(false);
            }

            if(tableRoot)
            {
                // Asks the UITable to lay out the slots that are now active.
                tableRoot.repositionNow = true;
            }

        }

        private void ReturnClick(GameObject go)
        {
            if(mAnim != null)
            {
                UIHelper.PlayAnimationForward(mAnim, mOutAnimaStr);
                // Hide waits for the exit clip's full length, so the panel stays up while it
                // plays. Without an Animation, the panel hides at once.
                StartCoroutine(WaitAnimaFinish(mAnim[mOutAnimaStr].length));
            }
            else
            {
                Hide();
            }
        }

        private IEnumerator WaitAnimaFinish(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            Hide();
        }
    }
}
