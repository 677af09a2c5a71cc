/*
 * Throttles room list refreshes. A click requests a new list only while refresh is enabled and
 * records the time. Each frame, Update compares the elapsed time with clickInterval to switch
 * between the enabled and disabled visuals and show the seconds left.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using cybeZo;

namespace selneRo.Project.UIScript
{
    // 刷新按钮
    public class Room_RefreshButton : MonoBehaviour
    {
        public UILabel lbCooldownTime;
        public GameObject objEnabledState;
        public GameObject objDisableState;
        public GameObject objRefreshButton;

        /// <summary>
        /// Starts at 0, so the button is also cooling down during the first clickInterval seconds
        /// after startup.
        /// </summary>
        private float mLastRefreshTime;
        public float clickInterval = 5f;
        private bool mRefreshEnabled = true;

        void Awake()
        {
            var xui = GetComponent<XDataRoom_RefreshButton>();
            if (xui != null)
            {
                enabled = xui.enabled;
                clickInterval = xui.clickInterval;
                lbCooldownTime = xui.lbCooldownTime;
                objEnabledState = xui.objEnabledState;
                objDisableState = xui.objDisableState;
                objRefreshButton = xui.objRefreshButton;
            }

            // Assigning onClick replaces any handler already on that listener, and
            // objRefreshButton must already be set at this point.
            UIEventListener.Get(objRefreshButton).onClick = OnClickRefreshButton;
        }

        void OnClickRefreshButton(GameObject go)
        {
            if (mRefreshEnabled)
            {
                TSingleton<RoomSystem>.GetInstance().RequestRefreshRoomList();
                mLastRefreshTime = Time.time;
            }
        }

        void Update()
        {
            // Example: clicked at 10.0 s with an interval of 5, at 11.2 s dt is 1.2 and the label
            // shows （4）. At exactly 15.0 s the button is still disabled and shows （0）.
            var dt = (Time.time - mLastRefreshTime);
            if (dt <= clickInterval)
            {
                SetEnable(false);
                var remainTime = clickInterval - dt;
                DisplayCooldownTime(remainTime);
            }
            else
            {
                SetEnable(true);
            }
        }

        // 设置刷新按钮是否冷却中
        private void SetEnable(bool enabled)
        {
            // The visuals change only on a transition, so Update can call this every frame.
            if (mRefreshEnabled != enabled)
            {
                mRefreshEnabled = enabled;
                if (objEnabledState) { objEnabledState.SetActive(enabled); }
                if (objDisableState) { objDisableState.SetActive(!enabled); }
            }
        }

        // 显示剩余冷却时间
        private void DisplayCooldownTime(float remainTime)
        {
            if (lbCooldownTime)
            {
                lbCooldownTime.text = string.Format("（{0}）", Mathf.CeilToInt(remainTime));
            }
        }
    }
}
