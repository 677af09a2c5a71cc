/*
 * Holds an item root transform; Awake passes its type name and object to CodeUpdateManager's bind.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataScaleItemDepthMgr : MonoBehaviour
    {
        public Transform itemRoot;
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
