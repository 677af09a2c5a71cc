/*
 * Holds a scale-root transform and binds its GameObject by type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class XDataAdjustScreenSize_SHI : MonoBehaviour
    {
        public Transform scaleRoot;

        private void Awake()
        {
            // Unity calls Awake by name even when it is private. The name bound here is
            // XDataAdjustScreenSize_SHI.
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
