/*
 * Holds an item root, a name input, a warning object, and a country icon and name, and binds its
 * GameObject to CodeUpdateManager in Awake under its type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataCreateMasterPanel : XDataNGUIBasePanel
    {
        public Transform itemRoot;
        public UIInput nameInput;
        public GameObject warnObj;
        public UISprite _lbCountryIcon;
        public UILabel _lbCountryName;
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
