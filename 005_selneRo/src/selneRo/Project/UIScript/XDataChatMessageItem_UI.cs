/*
 * Chat message row with separate friend, self and system nodes, each with its own icons, frames,
 * text labels and country icons; Awake binds it.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChatMessageItem_UI : MonoBehaviour
    {
        public GameObject objFriendMsgNode;
        public GameObject objSelfMsgNode;
        public GameObject objSystemMsgNode;

        public UITexture texFriendIcon;
        public UITexture texSelfIcon;

        public UITexture texFriendFrameIcon;
        public UITexture texSelfFrameIcon;

        public UILabel lbFriendMsg;
        public UILabel lbSelfMsg;
        public UILabel lbSystemMsg;

        /// <summary>
        /// A single name label with no self counterpart, unlike the icons and messages.
        /// </summary>
        public UILabel name;
        public UISprite countryIcon;
        public UISprite selfCountryIcon;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        // Use this for initialization
        void Start()
        {

        }
    }
}
