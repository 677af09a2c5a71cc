/*
 * Chat friend row: name, head and frame textures, offline, idle and in-game state objects,
 * selection highlight and country icon; Awake binds it.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChatFriendItem_UI : MonoBehaviour
    {
        public UILabel  lbFriendName;
        public UITexture texFriendHead;
		public UITexture texHeadFrame;
        /// <summary>
        /// The three state objects are separate fields; nothing here keeps only one active.
        /// </summary>
        public GameObject objOffLineState;
        public GameObject objSpareState;
        public GameObject objInGameState;
        public GameObject objSelectHighlight;

        public UISprite countryIcon;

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
