/*
 * Holds the left background sprite and the hero-texture and partner-info transforms. On Awake it
 * binds its GameObject by type name.
 */
namespace selneRo.Project.UIScript
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class XDataAdjustScreenSize_SHP : MonoBehaviour
    {
        public UISprite sprLeftBg;
        public Transform heroTextureTrans;
        public Transform partnerInfoTrans;

        private void Awake()
        {
            // Unity finds Awake by its name, so private access does not stop the call.
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
