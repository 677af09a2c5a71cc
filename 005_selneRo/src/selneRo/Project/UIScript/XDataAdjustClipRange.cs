/*
 * Holds a target UIPanel and a width defaulting to 100; Awake passes its type name and object to
 * CodeUpdateManager's bind.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public  class XDataAdjustClipRange : MonoBehaviour
    {
        public UIPanel targetPanel;
        //宽度
        public float widthIn_16_9 = 100f;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
