/*
 * Holds a message label and a scroll view, the same first two widgets as XDataLoginNoticePanel,
 * and binds to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataStopServicePanel : XDataNGUIBasePanel
    {
        public UILabel lbMsg;
        public UIScrollView scrollView;
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }

        void Start()
        {

        }
    }
}
