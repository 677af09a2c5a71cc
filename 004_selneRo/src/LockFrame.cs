/*
 * Runs an on/off switch whose current value is exposed through isLock. Awake applies the enabled
 * flag and button from XDataLockFrame, then finds the "SwitchButton" and "Green" children under
 * that button and hooks its click. A click flips mIsOpen and goes through SetState, which animates
 * the switch and updates isLock. Nothing is loaded or saved here, so the state starts as false
 * until SetState is called.
 */
using UnityEngine;

using selneRo.GameLogic.Others;

public class LockFrame : BaseSystemSetting
{
        /// <summary>
        /// Only SetState writes this, so it always matches mIsOpen.
        /// </summary>
        public bool isLock { get; private set; }

        private  GameObject mlockbutton;
        private Transform mSwitchTrans;
        private Vector3 mSwitchInitPos;
        private GameObject mGreenObj;
        private bool mIsOpen;

        protected  override  void Awake()
        {
                base.Awake();

                XDataLockFrame xData = GetComponent<XDataLockFrame>();
                if (xData != null)
                {
                        this.enabled = xData.enabled;
                        mlockbutton = xData.lockFrame;
                }
                Init();
        }

        void Init()
        {
                InitComponent();
        }

        private void InitComponent()
        {
                if (mlockbutton != null)
                {
                        UIEventListener.Get(mlockbutton).onClick = OnClickSwitch;

                        Transform trans = mlockbutton.transform;
                        // If either child is missing, its field stays null or zero and is passed
                        // to SetSwitchState as such.
                        Transform transTmp = trans.Find("SwitchButton");
                        if (transTmp != null)
                        {
                                mSwitchTrans = transTmp;
                                mSwitchInitPos = transTmp.localPosition;
                        }

                        transTmp = trans.Find("Green");
                        if (transTmp != null)
                        {
                                mGreenObj = transTmp.gameObject;
                        }


                }
        }
        private void OnClickSwitch(GameObject go)
        {
                mIsOpen = !mIsOpen;

                SetState(mIsOpen, true);
        }

        /// <summary>
        /// Callers can use this to force a state, and the next click flips from that state.
        /// </summary>
        public void SetState(bool bOpen, bool bTween)
        {
                SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
                mIsOpen = bOpen;
                isLock = mIsOpen;
        }
}
