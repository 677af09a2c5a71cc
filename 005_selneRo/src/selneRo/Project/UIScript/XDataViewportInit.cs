/*
 * Holds a UIViewport and its top-left and bottom-right Transforms; Awake binds its GameObject to
 * CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
   public class XDataViewportInit : MonoBehaviour {

        public UIViewport viewport;
        public Transform topLeft;
        public Transform bottomRight;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
