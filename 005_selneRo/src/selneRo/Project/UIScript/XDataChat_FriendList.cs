/*
 * Friend list view with an item root Transform and a scroll view; Awake binds its GameObject to
 * CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChat_FriendList : MonoBehaviour
    {
        public Transform itemRoot;
        public UIScrollView scrollView;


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
