/*
 * Panel in the UIScript namespace with no fields. Awake passes its class name and GameObject to
 * CodeUpdateManager.bind, and Start is empty.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataGameActive : XDataNGUIBasePanel
    {
        private void Awake()
        {
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
        }

        private void Start()
        {
            
        }
    }
}
