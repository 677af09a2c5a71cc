/*
 * Holds a name input, tip label, confirm button and random-name button, and binds its GameObject
 * to CodeUpdateManager when Awake runs, keyed by GetType().Name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataCreateNewComerPanel : XDataNGUIBasePanel
    {
        public UIInput nameInput;
        public UILabel tip;
        public GameObject ensureButton;
        public GameObject randomNameButton;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {
        }
    }
}
