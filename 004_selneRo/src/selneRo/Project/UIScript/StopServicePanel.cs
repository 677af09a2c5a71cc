/*
 * Shows a stop-of-service message and leads back to server selection. Show sets the text, centers
 * single-line messages, left-aligns longer ones and resets the scroll view when the text
 * overflows. Awake wires the Position/Button child, so clicking it opens SelectServerPanel and
 * hides this panel.
 */
using UnityEngine;
using selneRo.DataManager.UIString;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.GameLogic.Others;

namespace selneRo.Project.UIScript
{
    public class StopServicePanel : NGUIBasePanel
    {
        public UILabel lbMsg;
        public UIScrollView scrollView;
        
        public void Show(string msg)
        {
            base.Show();
            if (lbMsg)
            {
                lbMsg.text = msg;
            }
            // The line count is measured after the text is set, so the pivot follows the new
            // message.
            int lineNum = UIHelper.Label_TotalLineNum(lbMsg);
            if (lineNum <= 1)
            {
                if (lbMsg)
                {
                    lbMsg.pivot = UIWidget.Pivot.Center;
                }
            }
            else
            {
                if (lbMsg)
                {
                    lbMsg.pivot = UIWidget.Pivot.Left;
                }
            }

            // The reset happens only when content exceeds the view vertically, so short messages
            // keep their layout.
            if (scrollView && scrollView.shouldMoveVertically)
            {
                scrollView.ResetPosition();
            }
        }

        public new virtual bool Hide()
        {
            return base.Hide();
        }

        private void InitCommponent()
        {
            // The button is found by child path; if the path is missing, no click handler is set.
            Transform okBtnTrans = transform.FindChild("Position/Button");
            if (okBtnTrans != null)
            {
                UIEventListener.Get(okBtnTrans.gameObject).onClick = ClickButton;
            }
        }

        private void ClickButton(GameObject go)
        {
            var selPanel = PlayerUIManager.UIManager.Instance.GetPanel<SelectServerPanel>(UIPrefabManager.UIDefine["SelectServerPanel"], true);
            selPanel.Show();

            Hide();
        }

        protected override void Awake()
        {
            XDataStopServicePanel xdata = GetComponent<XDataStopServicePanel>();

            if (xdata != null)
            {
                enabled = xdata.enabled;
                this.lbMsg = xdata.lbMsg;
                this.scrollView = xdata.scrollView;

                // Button wiring happens only when the XData component exists.
                InitCommponent();
            }
            base.Awake();
        }

    }
}
