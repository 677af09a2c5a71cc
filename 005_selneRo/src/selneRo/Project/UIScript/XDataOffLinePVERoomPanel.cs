/*
 * Declares no fields and only binds its GameObject to CodeUpdateManager when Awake runs.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataOffLinePVERoomPanel : XDataNGUIBasePanel
    {

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
