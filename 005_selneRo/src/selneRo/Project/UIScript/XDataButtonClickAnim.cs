/*
 * Holds click animation values; Awake passes its type name and object to CodeUpdateManager's bind.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataButtonClickAnim : MonoBehaviour
    {
       
        public float sizeExpand = 0f;
        /// <summary>
        /// The defaults are from (1,1,1) and to (0,0,0), and sizeExpand starts at 0.
        /// </summary>
        public Vector3 fromV3 = Vector3.one;
        public Vector3 toV3 = Vector3.zero;
        public Vector3 pos = Vector3.zero;//局部坐标
        public Vector3 rot = Vector3.zero;//局部坐标
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }

    }
}
