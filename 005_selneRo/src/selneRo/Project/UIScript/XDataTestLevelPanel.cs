/*
 * A panel with no fields that binds to CodeUpdateManager under its type name without the namespace
 * on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataTestLevelPanel : XDataNGUIBasePanel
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
