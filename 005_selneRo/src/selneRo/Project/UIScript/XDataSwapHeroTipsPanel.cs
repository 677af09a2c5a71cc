/*
 * Swap-hero tip panel: textures for the applying and dealt heroes, agree and refuse buttons, and
 * an animation. It binds by type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataSwapHeroTipsPanel : XDataNGUIBasePanel
    {
        public UITexture applyHeroTexture;
        public UITexture dealHeroTexture;
        public GameObject objAgreeButton;
        public GameObject objRefuseButton;
        public Animation mAnimation;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
