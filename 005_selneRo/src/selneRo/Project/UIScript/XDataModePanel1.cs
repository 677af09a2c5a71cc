/*
 * Panel holding enter and exit animation names as strings. Awake passes its class name and
 * GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataModePanel1 : XDataNGUIBasePanel
    {
        public string EnterAnimation;
        public string ExitAnimation;

        private void Awake()
        {
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
        }

        private void Start()
        {
         
        }
    }
}
