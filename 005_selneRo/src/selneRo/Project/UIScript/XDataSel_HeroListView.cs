/*
 * Hero list view holding a hide root and the root transform for hero items. It binds on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataSel_HeroListView : MonoBehaviour
    {
        public GameObject objHideRoot;
        public Transform heroItemRoot;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
