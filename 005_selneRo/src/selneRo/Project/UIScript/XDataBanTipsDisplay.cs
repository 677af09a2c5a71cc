/*
 * Tip display for banning and selecting. It holds friend and enemy ban tips, ban and select button
 * texts and states, and select tips. It also has a top countdown and a button countdown, each a
 * label with a circle sprite, plus a confirm button and a sound time.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataBanTipsDisplay : MonoBehaviour
    {
        public GameObject objFriendBanTips;
        public GameObject objEnemyBanTips;
        public UILabel lbFriendBanTips;
        public UILabel lbEnemyBanTips;
        public GameObject objBanButtonText;
        public GameObject objBanPickState;
        public GameObject objSelectTips;
        public UILabel lbSelectTips;
        public GameObject objSelectButtonText;
        public GameObject objSelectHeroState;
        public UILabel lbLimitTime;
        public UISprite sprCircleTime;
        public UILabel lbButtonLimitTime;
        public UISprite sprButtonCircleTime;
        public GameObject objConfirmBtn;
        public GameObject objTopTime;
        /// <summary>
        /// Defaults to 4, and a value saved in the scene replaces it.
        /// </summary>
        public float playSoundTime = 4f;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
