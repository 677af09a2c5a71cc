/*
 * Holds a message label, OK button and scroll view, and binds its GameObject to CodeUpdateManager
 * in Awake by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataLoginNoticePanel : XDataNGUIBasePanel
    {
        public UILabel lbMsg;
        public GameObject objButtonOK;
        public UIScrollView scrollView;

        /// <summary>
        /// Besides the message, it carries a rank slider, an honor label and two level-name
        /// sprites.
        /// </summary>
        public UISlider Slider_Rank;
        public UILabel lbHonor;
        public UISprite spr_HonorLevelName;
        public UISprite spr_GodLevelName;
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
