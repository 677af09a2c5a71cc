/*
 * Gathers a room panel's mode objects, an OB object, room ID label, start, ready and close buttons
 * and a VS object. Awake binds the GameObject to CodeUpdateManager by runtime class name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataCustomRoomPanel : XDataNGUIBasePanel
    {
        // 标记按钮：
        /// <summary>
        /// 右侧游戏模式
        /// </summary>
        public GameObject objMode_1v1;
        public GameObject objMode_2v2;
        public GameObject objMode_3v3;
        public GameObject objMode_5v5;

        /// <summary>
        /// obj_OB stands apart from the four mode objects above it.
        /// </summary>
        public GameObject obj_OB;

        public UILabel lbRoomID;
        public GameObject objStartGameBtn;
        public GameObject objReadyBtn;
        public GameObject objCloseBtn;

        public GameObject objVS;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
