/*
 * Holds the menu item, pages root and up and down tags for the package menu, and binds them to
 * CodeUpdateManager under its type name on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataPackageMenuPanel : XDataNGUIBasePanel
    {
        public GameObject menuItem;
        public Transform pagesRoot;

        public GameObject upTag;
        public GameObject downTag;

        // Use this for initialization
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
          
    }
}
