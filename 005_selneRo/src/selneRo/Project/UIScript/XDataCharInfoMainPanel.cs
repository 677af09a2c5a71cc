/*
 * Main character info panel holding a list of XDataCommonHighLight menu items; Awake binds its
 * GameObject by type name and Start is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    ///<summary>
    ///for script generate ingore
    ///</summary>
    public class XDataCharInfoMainPanel : XDataNGUIBasePanel
    {
        public List<XDataCommonHighLight> MenuItemsList;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        void Start()
        {

        }
    }
}
