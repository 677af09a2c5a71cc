/*
 * Skin manage panel holding the root transform for skin items. It binds by type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataHeroSkinManagePanel : XDataNGUIBasePanel
    {
        public Transform skinItemRoot;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
