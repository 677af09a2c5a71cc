/*
 * Ready button data: the ready text label, the button, wait text, a ready effect, the chat menu
 * panel and a skill icon transform. It binds by type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataSel_ReadyButton : MonoBehaviour
    {
        public UILabel lbReadyText;
        public GameObject objReadyButton;
        public GameObject objWaitText;
        public GameObject objReady_Effect;
        public GameObject objChatMenuPanel;
        public Transform skillIconTrans;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
