/*
 * Invite message panel holding one message object; the constructor calls base only, and Awake
 * binds it by class name.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataInviteMessagePanel : XDataNGUIBasePanel
    {
        public GameObject Message;

        public XDataInviteMessagePanel() : base()
        {
            
        }

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
