/*
 * One player's entry on the ban and pick screen. It holds the name label, head icon and frame,
 * effect root, blue and red frames, blue and red effects for banning and selecting, ban and select
 * state markers, country and corps icons, swap and refuse-swap tips, a chat message item and a
 * microphone status sprite.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataBanPlayerItem : MonoBehaviour
    {
        public UILabel lbPlayerName;
        public UITexture texHeadIcon;
        public UITexture texHeadFrame;
        public GameObject objEffectRoot;
        public GameObject objOperatorHighlight;
        public GameObject objBlueFrame;
        public GameObject objRedFrame;
        public GameObject objInBan;
        public GameObject objInSelect;
        public UISprite countryIcon;
        public GameObject objCorpsIcon;
        public GameObject objBanBuleEffect;
        public GameObject objBanRedEffect;
        public GameObject objSelBuleEffect;
        public GameObject objSelRedEffect;
        public GameObject objSwapHeroTips;
        public GameObject objRefuseSwapTips;
        public GameObject objChatMessageItem;
        public UISprite micStatusIcon;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
