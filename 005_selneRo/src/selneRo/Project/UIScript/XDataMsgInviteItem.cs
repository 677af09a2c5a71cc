/*
 * Derives from XDataNGUIBasePanel, declares no fields, and binds its GameObject to
 * CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataMsgInviteItem : XDataNGUIBasePanel
    {
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
