/*
 * Panel deriving from XDataNGUIBasePanel holding a main Animation and a message label; Awake
 * registers its runtime class name with CodeUpdateManager.
 */
using UnityEngine;

/// <summary>
/// 战场连杀提示面板
/// </summary>

namespace selneRo.Project.UIScript
{
    public class XDataPVPBroadcastPanel : XDataNGUIBasePanel
    {
        

        public Animation mainAnimation;
        public UILabel lbMsg;
        /// <summary>
        /// 监听广播
        /// </summary>
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start()
        {
        }
    }
}
