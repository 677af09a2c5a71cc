/*
 * Holds the red-point object for the total unread marker; Awake binds its GameObject to
 * CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChatRedPoint_TotalUnread : MonoBehaviour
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
