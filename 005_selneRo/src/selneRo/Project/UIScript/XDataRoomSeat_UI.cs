/*
 * Holds one seat's team and position numbers and its widgets: filled and empty nodes, name, head
 * and frame textures, a frame effect, ready and unready states, a close button, corps parts, and
 * country and mic icons. Awake binds its GameObject to CodeUpdateManager under its runtime type
 * name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataRoomSeat_UI : MonoBehaviour
    {
        /// <summary>
        /// Plain ints with no range check here; each seat object carries its own pair.
        /// </summary>
        public int teamId;
        public int seatPosition;

        public GameObject objHasPlayerNode;// 房主才显示 踢出按钮
        public GameObject objNoPlayerNode;
        public UILabel lbPlayerName;
        public UITexture texPlayerHead;
        public UITexture texPlayerHeadFrame;
        /// <summary>
        /// 只有自己才有这个特效
        /// </summary>
        public GameObject objFrameEffect;

        public GameObject objReadyState;
        public GameObject objUnreadyState;
        public GameObject objCloseButton;


        /// <summary>
        /// PVE限定的UI 部件
        /// </summary>
        public GameObject corps;
        public UITexture corpsIcon;

        /// <summary>
        /// Country and mic status use UISprites, while the head, frame and corps images are
        /// UITextures.
        /// </summary>
        public UISprite countryIcon;

        public UISprite micStatusIcon;


        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
