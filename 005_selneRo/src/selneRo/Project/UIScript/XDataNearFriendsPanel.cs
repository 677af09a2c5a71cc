/*
 * Near-friends panel holding an item prefab; the constructor only chains to base, and Awake
 * registers it with CodeUpdateManager by class name.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataNearFriendsPanel : XDataNGUIBasePanel
    {
        public GameObject nearFriendsItemPrefab;
        public XDataNearFriendsPanel() : base()
        {
            
        }

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        // Use this for initialization
        void Start()
        {
        }
    }

}
