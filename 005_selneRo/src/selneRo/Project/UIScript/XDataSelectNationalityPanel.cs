/*
 * Holds the scroll view, grid, alpha root, return button and alpha tips for the nationality
 * picker, and registers them with CodeUpdateManager in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataSelectNationalityPanel : XDataNGUIBasePanel
    {
        public UIScrollView scrollView;
        public UIGrid grid;
        public Transform alphaRoot;
        public GameObject returnBtn;
        public GameObject alphaTips;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
