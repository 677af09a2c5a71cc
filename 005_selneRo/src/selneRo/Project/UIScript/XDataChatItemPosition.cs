/*
 * Holds three Transforms for friend, system and self chat items; Awake binds the GameObject to
 * CodeUpdateManager by type name and Start is empty.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChatItemPosition : MonoBehaviour
    {
        public Transform friendItemTrans;
        public Transform systemItemTrans;
        public Transform selfItemTrans;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        // Use this for initialization
        void Start()
        {

        }
    }
}
