/*
 * Shows and drives the on/off switch for the network acceleration engine started and stopped
 * through SBEngineMgr. Two static flags are shared by all instances: mIsOn, the player's stored
 * choice, and mIsServer, whether the user data's FunctionFlag allows acceleration. The engine runs
 * only when both are true. SetState updates the on/off objects, starts or stops the engine and
 * saves the choice. The component refreshes on user data updates and, while hidden, on setting
 * changes; the listeners are removed in OnDestroy.
 */
using UnityEngine;

using selneRo.GameLogic.Others;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

public class NetAcceleratorSetting : MonoBehaviour
{
        private GameObject mOnObj;
        private GameObject mOffObj;

        /// <summary>
        /// Static, so the choice and the server permission carry over when the panel is destroyed
        /// and rebuilt.
        /// </summary>
        private static bool mIsOn = false;
        private static bool mIsServer = false;  //是否开启加速服务器


        private void Awake()
        {
                XDataNetAcceleratorSetting xData = GetComponent<XDataNetAcceleratorSetting>();
                if (xData != null)
                {
                        this.enabled = xData.enabled;
                        mOnObj = xData.on;
                        mOffObj = xData.off;
                }

                Init();
        }

        void OnDestroy()
        {
                RemoveListener();
        }

        private void Init()
        {
                // ReadSetting first applies the saved choice with the previous mIsServer (false on
                // first use), then the user data check recomputes the permission and applies the
                // state again.
                ReadSetting();
                _OnNotifyUserData(null);
                InitListener();
        }

        private void InitSet()
        {
                gameObject.SetActive(true);
        }

        private void InitListener()
        {
                TSingleton<SystemSettingManager>.GetInstance().AddSettingChangedListener(OnNotifySettingChanged);

                TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_UPDATE_USERDATA, _OnNotifyUserData);
        }

        private void RemoveListener()
        {
                TSingleton<SystemSettingManager>.GetInstance().RemoveSettingChangedListener(OnNotifySettingChanged);
                TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_UPDATE_USERDATA, _OnNotifyUserData);
        }

        void _OnNotifyUserData(object param)
        {
                //服务器是否允许使用加速服务器
                int acceleratorFlag = TSingleton<UserData>.GetInstance().FunctionFlag & 2;
                if (acceleratorFlag != 0)
                {
                        gameObject.SetActive(true);
                        mIsServer = true;
                }
                else
                {
                        gameObject.SetActive(false);
                        mIsServer = false;
                }

                UpdateSetting();
        }

        private void UpdateSetting()
        {
                // For example, with mIsOn true and the server disallowing acceleration, the state
                // is off and the engine stops, but the saved value stays 1.
                SetState(mIsServer && mIsOn);
        }

        private void ReadSetting()
        {
                float value = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.NetAcceleratorSwitch);
                // Any positive stored value counts as on.
                mIsOn = (value > 0f) ? true : false;

                UpdateSetting();
        }

        /// <summary>
        /// Flips only the player's choice; the effective state still depends on mIsServer.
        /// </summary>
        void OnClick()
        {
                mIsOn = !mIsOn;
                UpdateSetting();
        }

        private void OpeSBEngine(bool bOpen)
        {
                if (bOpen) { SBEngineMgr.StartSBEngine(); }
                else
                {
                        SBEngineMgr.StopSBEngine();
                }
        }

        private void SetState(bool bOpen)
        {
                if (mOnObj) { mOnObj.SetActive(bOpen); }
                if (mOffObj) { mOffObj.SetActive(!bOpen); }

                // The engine is started or stopped on every update, even when the state has not
                // changed.
                OpeSBEngine(bOpen);

                SaveSetting();
        }

        private void SaveSetting()
        {
                // Saves the user's choice, independent of whether the server allows acceleration.
                float value = mIsOn ? 1f : 0f;
                TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.NetAcceleratorSwitch, value);
        }

        private void OnNotifySettingChanged(string type)
        {
                if (type == SettingDefine.NetAcceleratorSwitch)
                {
                        // A change to this setting is re-read only while this object is inactive;
                        // while it is active the notification is ignored.
                        if (!gameObject.activeSelf)
                        {
                                ReadSetting();
                        }
                }
        }
}
