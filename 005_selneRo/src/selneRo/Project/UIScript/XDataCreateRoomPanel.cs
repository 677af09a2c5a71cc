/*
 * Holds name and password inputs and binds its GameObject to CodeUpdateManager in Awake, with the
 * same two inputs as XDataLanCreateRoomPanel under other field names.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataCreateRoomPanel : XDataNGUIBasePanel
    {
        public UIInput nameInput;
        public UIInput passwordInput;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {
        }
    }
}
