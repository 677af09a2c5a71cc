/*
 * Holds one red-point object for a single unread marker; Awake binds its GameObject to
 * CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChatRedPoint_SingleUnread : MonoBehaviour
    {

        public GameObject objRedPoint;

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
