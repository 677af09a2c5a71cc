/*
 * Ban slot entry with a team type, a slot index and a hero icon. It binds by type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataBanHeroItem : MonoBehaviour
    {
        public XDataTeamType teamType;
        /// <summary>
        /// The index is set per instance in the scene.
        /// </summary>
        public int slotIndex;
        public UITexture heroIcon;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
