/*
 * Ban and select hero panel data: a hero list hide node, buttons to quit and speed up the video,
 * the hero item root, popup and chat menus, left and right ban team backgrounds, and blue and red
 * background effects.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataBanSelHeroPanel : XDataNGUIBasePanel
    {
        public GameObject objHeroListHideNode;
        public GameObject objQuitPlayVideoBtn;
        public GameObject objSpeedPlayVideoBtn;
        public Transform heroItemRoot;
        public GameObject objPopupMenuPanel;
        public GameObject objChatMenuPanel;
        public UISprite lBanTeamBg;
        public UISprite rBanTeamBg;
        public GameObject objBuleBgEffect;
        public GameObject objRedBgEffect;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
