/*
 * Holds a UIPanel for the item list and a title transform, and binds its GameObject to
 * CodeUpdateManager on Awake under its type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataCreateMasterScreenAdapter : MonoBehaviour
    {
        public UIPanel itemListPanel;
        public Transform titleTrans;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
