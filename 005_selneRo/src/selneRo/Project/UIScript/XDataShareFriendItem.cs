/*
 * Share friend row with the same fields as the chat friend row; Awake binds its GameObject by type
 * name.
 */
using selneRo;

namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataShareFriendItem : MonoBehaviour
    {
        public UILabel lbFriendName;
        public UITexture texFriendHead;
        public UITexture texHeadFrame;
        /// <summary>
        /// Three separate state objects; this class sets none of them itself.
        /// </summary>
        public GameObject objOffLineState;
        public GameObject objSpareState;
        public GameObject objInGameState;
        public GameObject objSelectHighlight;

        /// <summary>
        /// A UISprite, like the country icons on the other friend rows.
        /// </summary>
        public UISprite countryIcon;



        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
