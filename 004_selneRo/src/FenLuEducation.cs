/*
 * Runs an on/off switch whose current value is exposed through is5v5FemLuEducation for other code
 * to read. Awake applies the enabled flag and button from XDataFenLuEducation, then finds the
 * "SwitchButton" and "Green" children under the button and hooks its click. A click flips mIsOpen
 * and goes through SetState, which animates the switch and updates the public property. Nothing is
 * loaded or saved here, so the state starts as false until SetState is called.
 */
using UnityEngine;

using selneRo.GameLogic.Others;

public class FenLuEducation : BaseSystemSetting
{
        /// <summary>
        /// Only SetState writes this, keeping it equal to mIsOpen.
        /// </summary>
        public bool is5v5FemLuEducation { get; private set; }

        private GameObject mAutoLearnSkillBtn;
        private Transform mSwitchTrans;
        private Vector3 mSwitchInitPos;
        private GameObject mGreenObj;
        private bool mIsOpen;

        protected override void Awake()
        {
                base.Awake();

                XDataFenLuEducation xData = GetComponent<XDataFenLuEducation>();
                if (xData != null)
                {
                        this.enabled = xData.enabled;
                        mAutoLearnSkillBtn = xData.autoLearnSkillBtn;
                }
                Init();
        }

        void Init()
        {
        InitComponent();
    }

    private void InitComponent()
    {
        if (mAutoLearnSkillBtn != null)
        {
                        UIEventListener.Get(mAutoLearnSkillBtn).onClick = OnClickSwitch;

                        Transform trans = mAutoLearnSkillBtn.transform;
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
                is5v5FemLuEducation = mIsOpen;
        }
}
