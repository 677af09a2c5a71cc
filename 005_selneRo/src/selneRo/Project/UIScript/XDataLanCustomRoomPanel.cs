/*
 * Holds four mode objects, a room name label and start, ready and close buttons, and binds to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataLanCustomRoomPanel : XDataNGUIBasePanel
    {
        /// <summary>
        /// Same four mode objects as XDataCustomRoomPanel, with no OB or VS object.
        /// </summary>
        public GameObject objMode_1v1;
        public GameObject objMode_2v2;
        public GameObject objMode_3v3;
        public GameObject objMode_5v5;
        public UILabel lbRoomName;
        public GameObject objStartGameBtn;
        public GameObject objReadyBtn;
        public GameObject objCloseBtn;
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }

    }
}
