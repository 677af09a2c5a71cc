/*
 * Holds a cooldown label, enabled and disabled state objects, the button object and a click
 * interval, and binds to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataRoom_RefreshButton : MonoBehaviour
    {
        public UILabel lbCooldownTime;
        public GameObject objEnabledState;
        public GameObject objDisableState;
        public GameObject objRefreshButton;

        /// <summary>
        /// 刷新请求间隔
        /// </summary>
        public float clickInterval = 5f;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
