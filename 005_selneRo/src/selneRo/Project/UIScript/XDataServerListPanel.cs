/*
 * Server list panel holding a background texture and a name label. It binds on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataServerListPanel : XDataNGUIBasePanel
    {
        public UITexture background;
        /// <summary>
        /// Inside this class, this field hides the inherited Object.name.
        /// </summary>
        public UILabel name;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
