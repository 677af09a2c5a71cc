/*
 * Corps chat panel with a send button and message input; Awake binds it to CodeUpdateManager by
 * type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataCorpsChatPanel : XDataNGUIBasePanel {

        public GameObject objSendBtn;
        public UIInput msgInput;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
