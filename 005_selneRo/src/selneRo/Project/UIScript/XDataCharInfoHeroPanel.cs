/*
 * Hero tab panel holding a reference to an XDataHeroListPanel component; Awake binds it by type
 * name, and Start is empty.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    ///<summary>
    ///for script generate ingore
    ///</summary>
    public class XDataCharInfoHeroPanel : XDataNGUIBasePanel
    {
        public XDataHeroListPanel heroListPanel;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        void Start()
        {

        }
    }
}
