/*
 * Hero entry in the ban/select list. It holds the hero icon, a selection highlight and a banned
 * marker, and binds by type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataBanSelHeroItem : MonoBehaviour
    {
        public UITexture texHeroIcon;
        public GameObject objSelectHighlight;
        public GameObject objBannedIcon;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
