/*
 * Shows the cloud store's rules panel. The return and confirm buttons both close it, and so does
 * Escape while the platform back-key check, registered in Show and cleared in Hide, reports
 * support for this instance.
 */
using UnityEngine;
using PlayerUIManager;
using galvaTra;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    public class StoreCloudRulePanel : NGUIBasePanel
    {
        private UILabel mRuleLbl;
        private bool isInit = false;
        public StoreCloudRulePanel()
            : base()
        {

        }
        public void Show()
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);
            base.Show();
        }

        override public bool   Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            // Returns the result of base.Hide after clearing the back-key registration.
            return  base.Hide();
        }

        void InitComponent()
        {
            Transform root = this.transform;

            // Both buttons share OnClickClose, and a button that is missing from the hierarchy is
            // skipped.
            Transform trans = root.Find("Animation/Content/Return/ReturnBtn");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = OnClickClose;
            }
            trans = root.Find("Animation/Content/ConfirmBtn");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = OnClickClose;
            }

        }

        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickClose(null);
            }
        }
        protected override void Awake()
        {
            base.Awake();
            this.InitComponent();

        }
        protected override void OnDestroy()
        {
       
        }

        void OnClickClose(GameObject go)
        {
            Debug.Log("StoreCloudRulePanel.OnClickClose()");
            Hide();
        }
    }
}
