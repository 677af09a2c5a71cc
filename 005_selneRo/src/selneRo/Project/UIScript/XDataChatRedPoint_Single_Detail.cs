/*
 * Red-point object plus an unread count label; Awake binds its GameObject to CodeUpdateManager by
 * type name, Start empty.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChatRedPoint_Single_Detail : MonoBehaviour
    {

        public GameObject objRedPoint;
        public UILabel lbUnreadCount;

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
