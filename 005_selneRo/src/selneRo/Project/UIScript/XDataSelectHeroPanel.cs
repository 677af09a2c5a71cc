/*
 * Hero select panel: hide root, return and quit-video buttons, inscription page and chat message
 * components, and a sound time.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataSelectHeroPanel : XDataNGUIBasePanel
    {
        public GameObject objHideRoot;
        public GameObject objReturnBtn;
        public GameObject objQuitPlayVideoBtn;
        public XDataChooseInscriptionPage GemPag;
        public XDataChooseChatMessage chatMessage;
        /// <summary>
        /// Defaults to 1 unless the scene stores another value.
        /// </summary>
        public float playSoundTime = 1f;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
