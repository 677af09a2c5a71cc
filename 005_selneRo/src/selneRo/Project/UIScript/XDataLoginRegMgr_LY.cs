/*
 * Panel with no fields of its own. It only binds its GameObject under XDataLoginRegMgr_LY on
 * Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataLoginRegMgr_LY : XDataNGUIBasePanel
    {
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
