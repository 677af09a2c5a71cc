/*
 * Holds a friend entry's name, head texture and country icon plus three state objects, and binds
 * its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataInviteFriendItem : MonoBehaviour
    {
        public UILabel lbFriendName;
        public UITexture texFriendHead;
        public UISprite countryIcon;

        /// <summary>
        /// Normal, waiting and entered-room states each have their own object.
        /// </summary>
        public GameObject objNormalState;
        public GameObject objWaitState;
        public GameObject objEnterRoomState;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
