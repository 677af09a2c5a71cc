/*
 * Derives from XDataNGUIBasePanel, declares no fields, and only binds its GameObject to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataMsgInvitePanel : XDataNGUIBasePanel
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
