/*
 * Holds an array of UISprite button frames and binds to CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataPlayerChoiceNewComerPanel : XDataNGUIBasePanel
    {
        public UISprite[] buttonFrame;

        void Awake()
        {
            // GetType().Name leaves out the namespace, so this binds as
            // "XDataPlayerChoiceNewComerPanel".
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
