/*
 * Shows an on/off switch for one stored boolean setting and keeps it in step with the value saved
 * under the base class's key. Awake copies the switch, green marker, button and linked-setting
 * references from XDataBooleanSetting, then Init hooks the click, records the switch's starting
 * position, reads the stored value and draws it. A click flips the state through ClickSetState,
 * which also dims or enables a linked setting and pushes the same state into that setting's own
 * BooleanSetting. The value is written back only in OnDisable.
 */
using UnityEngine;

using selneRo.GameLogic.Others;

public class BooleanSetting : BaseSystemSetting
{
        private GameObject mGreenObj;
        private Transform mSwitchTag;
        private GameObject mBtn;
        /// <summary>
        /// Optional linked setting; when this switch is off it is faded to alpha 0.4 and its
        /// collider is disabled.
        /// </summary>
        private GameObject mRelevanceSetting;

        /// <summary>
        /// Position of the switch tag at startup, passed to every SetSwitchState call as the base
        /// position.
        /// </summary>
        private Vector3 mInitPos;
        private bool mActived;

        protected override void Awake()
        {
                base.Awake();

                XDataBooleanSetting xData = GetComponent<XDataBooleanSetting>();
                if (xData != null)
                {
                        mGreenObj = xData.green;
                        mSwitchTag = xData.switchTag;
                        mBtn = xData.button;
                        mRelevanceSetting = xData.relevanceSetting;
                }

                // Runs after the XData copy; if XDataBooleanSetting is missing, every reference
                // stays null and Init skips the click hook and the position capture.
                Init();
        }

        private void Init()
        {
                if (mBtn != null) { UIEventListener.Get(mBtn).onClick = OnClickBoolean; }
                // Taken before the first SetState call, so SetSwitchState always gets the position
                // the tag had when the component started.
                if (mSwitchTag != null) { mInitPos = mSwitchTag.localPosition; }

                mActived = GetBoolean(key);
                // SetState rather than ClickSetState, so startup only fades or enables the linked
                // setting and does not change that setting's own stored state.
                SetState(mActived, true);
        }

        private void OnClickBoolean(GameObject go)
        {
                mActived = !mActived;
                ClickSetState(mActived, true);

                // For the vibration setting the shared UIHelper flag follows the switch, and
                // turning it on plays one vibration as feedback.
                if (settingType == SystemSettingType.MOBILE_TYPE_VIBRATION)
                {
                        UIHelper.isVibrate = mActived;
                        if (mActived)
                        {
                                UIHelper.SetHandheldVibrate();
                                Debug.Log("vibrancy");
                        }
                }
        }

        /// <summary>
        /// Redraws the switch and the linked setting's look without touching mActived or the linked
        /// setting's own switch.
        /// </summary>
        public void SetState(bool bOpen, bool bTween)
        {
                if (mRelevanceSetting != null)
                {
                        UIWidget widget = mRelevanceSetting.GetComponent<UIWidget>();
                        // The widget is added on demand so that its alpha can be set even on a
                        // plain object.
                        if (widget == null) { widget = mRelevanceSetting.AddComponent<UIWidget>(); }
                        if (widget == null) { return; }
                        if (bOpen)
                        {
                                widget.alpha = 1.0f;
                                mRelevanceSetting.GetComponentInChildren<BoxCollider>().enabled = true;
                        }
                        else
                        {
                                widget.alpha = 0.4f;
                                mRelevanceSetting.GetComponentInChildren<BoxCollider>().enabled = false;
                        }
                }
                SetSwitchState(mSwitchTag, mInitPos, mGreenObj, bOpen, bTween);
        }

        /// <summary>
        /// Sets mActived and then calls the linked object's ClickSetState with the same value.
        /// Linked settings therefore cascade: turning A off turns its linked B off, which then
        /// turns off B's own linked setting, and so on. Each of them saves its value in its own
        /// OnDisable.
        /// </summary>
        public  void ClickSetState(bool bOpen, bool bTween)
        {
                mActived = bOpen;
                if (mRelevanceSetting != null)
                {
                        UIWidget widget = mRelevanceSetting.GetComponent<UIWidget>();
                        if (widget == null) { widget = mRelevanceSetting.AddComponent<UIWidget>(); }
                        if (widget == null) { return; }
                        if (bOpen)
                        {
                                widget.alpha = 1.0f;
                                mRelevanceSetting.GetComponentInChildren<BoxCollider>().enabled = true;
                                mRelevanceSetting.GetComponent<BooleanSetting>().ClickSetState(true, true);
                        }
                        else
                        {
                                widget.alpha = 0.4f;
                                mRelevanceSetting.GetComponentInChildren<BoxCollider>().enabled = false;
                                mRelevanceSetting.GetComponent<BooleanSetting>().ClickSetState(false, true);
                        }
                }
                SetSwitchState(mSwitchTag, mInitPos, mGreenObj, bOpen, bTween);
        }

        /// <summary>
        /// Persistence happens only here, so a toggle is stored only once the component is
        /// disabled.
        /// </summary>
        void OnDisable()
        {
                SaveBoolean(key, mActived);
        }
}
