/*
 * Broadcast panel holding an animation, a message label and a horizontal label; Awake binds its
 * GameObject to CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    ///<summary>
    ///for script generate ingore
    ///</summary>
    public class XDataBroadcastPanel : XDataNGUIBasePanel
    {
        public Animation mainAnimation;
        public UILabel lbMsg;
        public UILabel horizontalLabel;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
