/*
 * Avatar view holding its avatar type, the page it is used on, a hide root and the root transform
 * for avatar items. It binds on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataHeroAvatarView : MonoBehaviour
    {
        public AvatarType avatarType;
        public UsePage usePage;
        public GameObject objHideRoot;
        public Transform avatarItemRoot;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
