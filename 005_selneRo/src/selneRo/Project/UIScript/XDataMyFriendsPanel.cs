/*
 * My-friends panel with a serialized enter animation name; the constructor only chains to base,
 * and Awake binds it to CodeUpdateManager.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataMyFriendsPanel : XDataNGUIBasePanel
    {

        public string FriendsListEnterAnimation;
        public XDataMyFriendsPanel() : base()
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
