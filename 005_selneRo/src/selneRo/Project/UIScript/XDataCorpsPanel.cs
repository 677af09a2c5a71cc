/*
 * Corps panel holding a single root object; Awake binds its GameObject to CodeUpdateManager under
 * its runtime type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    ///<summary>
    ///for script generate ingore
    ///</summary>
    public class XDataCorpsPanel : XDataNGUIBasePanel
    {
        public GameObject panelRoot;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
