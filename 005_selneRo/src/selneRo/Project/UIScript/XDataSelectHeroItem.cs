/*
 * Hero entry in the select list, holding the icon, a tag root and a selected background. It binds
 * on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataSelectHeroItem : MonoBehaviour
    {
        public UITexture heroIcon;
        public GameObject tagRoot;
        public GameObject selectedBg;
        /// <summary>
        /// Defaults to true, and the scene can set it to false for each item.
        /// </summary>
        public bool disableAfterSelected = true;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
