/*
 * Group mode panel without fields of its own; its constructor only calls base, and Awake binds it
 * to CodeUpdateManager by class name.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataGroupModePanel : XDataNGUIBasePanel
    {
        public XDataGroupModePanel() : base()
        {
            
        }

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        // Use this for initialization
        void Start()
        {
        }
    }
}
