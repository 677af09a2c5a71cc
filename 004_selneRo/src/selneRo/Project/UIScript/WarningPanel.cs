/*
 * Notice panel whose Button child either starts the third-party SDK login or, once the player is
 * logged in, reports a copy-right-enter event and hides itself. Initialize wires the click handler
 * and needs a child named Button to exist.
 */
using selneRo.RemoteScript;
using selneRo.Project.Assets.Scripts.DataManager;
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class WarningPanel : NGUIBasePanel
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Initialize()
        {
            this._InitButtonEvent();
        }

        private void _InitButtonEvent()
        {
            UIEventListener.Get(base.transform.FindChild("Button").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClicOk);
        }

        public override void Show()
        {
            base.Show();
        }

        private void OnClicOk(GameObject go)
        {
            if (!ThirdPtfMgr.Instance.IsSDKLoginIn)
            {
                // Without a publish gate from ServerInfoManager the click does nothing and the
                // panel stays open.
                if(ServerInfoManager.GetInstance().GetPublisGate() == null)
                {
                    return;
                }

                ThirdPtfMgr.Instance.ShowLoginView();
            }
            else
            {
                ThirdPtfMgr.Instance.EventNotifyCustom("copy-right-enter", 1);
                base.Hide();
            }
        }
    }
}
