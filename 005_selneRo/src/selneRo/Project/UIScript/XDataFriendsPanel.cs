/*
 * Friends hub holding the my-friends, add-friends, group-mode and near-friends panels, all from
 * this namespace; Awake binds it to CodeUpdateManager.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataFriendsPanel : XDataNGUIBasePanel
    {

        public XDataMyFriendsPanel myFriendsPanel;
        public XDataAddFriendsPanel addFriendsPanel;
        public XDataGroupModePanel groupModePanel;
        public XDataNearFriendsPanel nearFriendsPanel;
        public XDataFriendsPanel() : base()
        {
            
        }

        /// <summary>
        /// Type.Name omits the namespace, so the key passed is XDataFriendsPanel, not
        /// selneRo.Project.UIScript.XDataFriendsPanel.
        /// </summary>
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
