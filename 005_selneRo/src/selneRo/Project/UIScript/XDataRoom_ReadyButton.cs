/*
 * Holds an enabled and a disabled button object, and binds its GameObject to CodeUpdateManager
 * when Awake runs.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataRoom_ReadyButton : MonoBehaviour
    {
        public GameObject objReadyButton;
        public GameObject objDisableButton;
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
