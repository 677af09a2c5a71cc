/*
 * Chat panel with return and send buttons and a message input; Awake binds its GameObject to
 * CodeUpdateManager by type name, Start empty.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChatPanel : XDataNGUIBasePanel
    {

        public GameObject objReturnBtn;
        public GameObject objSendBtn;
        public UIInput msgInput;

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
