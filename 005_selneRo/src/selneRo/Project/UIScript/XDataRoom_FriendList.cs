/*
 * Keeps an item root transform and binds its GameObject to CodeUpdateManager on Awake under its
 * type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataRoom_FriendList : MonoBehaviour
    {
        public Transform itemRoot;
        
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
