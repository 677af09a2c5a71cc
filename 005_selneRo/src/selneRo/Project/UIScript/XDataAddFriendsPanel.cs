/*
 * Add-friends panel; the constructor only chains to base, and Awake registers the GameObject under
 * the class name without its namespace.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataAddFriendsPanel : XDataNGUIBasePanel
    {
        public XDataAddFriendsPanel() : base()
        {
            
        }

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        // Use this for initialization
        void Start()
        {
        }
    }
}
