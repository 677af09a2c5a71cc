/*
 * Selection timer holding a time label and a filled sprite. It binds under its type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataSel_Timer : MonoBehaviour
    {
        public UILabel lbTime;
        public UISprite filledSprite;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
