/*
 * A panel with no fields that binds to CodeUpdateManager by type name, without the namespace, on
 * Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataTestSkillPanel : XDataNGUIBasePanel
    {
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start()
        {

        }
    }
}
