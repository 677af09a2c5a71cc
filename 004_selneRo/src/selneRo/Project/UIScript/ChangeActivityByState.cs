/*
 * Shows or hides a target object whenever the game state changes, depending on whether the new
 * state's integer value is in activeStateList. It listens to GameStateManager's state notifier
 * only while enabled, so changes that happen while disabled are not seen. Awake may take settings
 * from an XDataChangeActivityByState companion and records the target's starting x position. The
 * offset mode uses that position to move the target far to the side instead of deactivating it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 更改GameObjec active状态
    /// </summary>
    public class ChangeActivityByState : MonoBehaviour
    {

        public GameObject objTarget; //要控制的目标
        public List<int> activeStateList = new List<int>(); //GameState
        public bool useOffsetSetActive = false;

        void Awake()
        {
            XDataChangeActivityByState xData = GetComponent<XDataChangeActivityByState>();
            if (xData != null)
            {
                enabled = xData.enabled;
                objTarget = xData.objTarget;
                useOffsetSetActive = xData.useOffsetSetActive;
                // The list is shared by reference with the companion, not copied.
                activeStateList = xData.activeStateList;
            }
            if (objTarget != null)
            {
                mTargetInitPos_x = objTarget.transform.localPosition.x;
            }
        }

        void OnEnable()
        {
            GameStateManager.GetInstance().CurrentStateNotifier.AddListener(OnGameStateChanged);
        }

        void OnDisable()
        {
            GameStateManager.GetInstance().CurrentStateNotifier.RemoveListener(OnGameStateChanged);
        }

        void OnGameStateChanged(selneRo.Project.Assets.Scripts.GameStates.GameState curState, selneRo.Project.Assets.Scripts.GameStates.GameState lastState)
        {
            // A null list, or one that does not contain the state, hides the target.
            if (activeStateList != null && activeStateList.Contains((int)curState))
            {
                SetTargetActive(true);
            }
            else
            {
                SetTargetActive(false);
            }
        }

        private float mTargetInitPos_x;
        private void SetTargetActive(bool active)
        {
            if (null == objTarget)
            {
                return;
            }

            if (useOffsetSetActive)
            {
                Transform trans = objTarget.transform;
                if (active)
                {
                    // The 10-unit tolerance on x means each move happens only once. Showing snaps
                    // the target back only when it is away from its start, and hiding moves it to
                    // x = 10000 only when it is still near its start. Y and z are kept in both
                    // cases.
                    if (Mathf.Abs(trans.localPosition.x - mTargetInitPos_x) > 10)
                    {
                        trans.localPosition = new Vector3(mTargetInitPos_x, trans.localPosition.y, trans.localPosition.z);
                    }
                }
                else
                {
                    if (Mathf.Abs(trans.localPosition.x - mTargetInitPos_x) < 10)
                    {
                        trans.localPosition = new Vector3(10000, trans.localPosition.y, trans.localPosition.z);
                    }
                }
            }
            else
            {
                objTarget.SetActive(active);
            }
        }
    }
}
