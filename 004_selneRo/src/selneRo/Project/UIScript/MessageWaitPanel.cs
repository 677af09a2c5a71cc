/*
 * Waiting panel with a message that can pulse trailing dots. ShowMessage shows the panel and
 * resets the label to centre layout: 300 wide, centre pivot, x at 0. With showAnim it switches to
 * a top-left pivot and starts a coroutine that rewrites the text with zero to three dots every 0.4
 * seconds; Hide and a plain ShowMessage stop it.
 */
using System.Collections;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class MessageWaitPanel : NGUIBasePanel
    {
        private const int maxLineWidth = 300;

        private const float dotIntervalTime = 0.4f;
        private const int maxDotCount = 3;

        private UILabel _lbShowText;

        protected override void Awake()
        {
            base.Awake();

            // Child widget found by the name "Label".
            _lbShowText = this.GetWidget<UILabel>("Label");
        }

        public override bool Hide()
        {
            StopAllCoroutines();
            return base.Hide();
        }

        public void ShowMessage(string msg, bool showAnim)
        {
            Show();

            SetLabelMode_Default();
            _lbShowText.text = msg;

            if (showAnim)
            {
                // The left pivot keeps the text from shifting as dots are added and removed. A
                // second call with showAnim stops the previous animation before starting another.
                SetLabelMode_FixLeft();
                StopAllCoroutines();
                StartCoroutine(PlayWaitAnimation(msg));
            }
            else
            {
                StopAllCoroutines();
            }
        }

        private void SetLabelMode_Default()
        {
            _lbShowText.lineWidth = maxLineWidth;
            _lbShowText.pivot = UIWidget.Pivot.Center;
            _lbShowText.cachedTransform.localPosition = new Vector3(0, 
                                                                    _lbShowText.cachedTransform.localPosition.y, 
                                                                    _lbShowText.cachedTransform.localPosition.z);
        }

        private void SetLabelMode_FixLeft()
        {
            _lbShowText.lineWidth = 0;
            _lbShowText.pivot = UIWidget.Pivot.TopLeft;
        }

        IEnumerator PlayWaitAnimation(string msg)
        {
            int dotCount = 0;
            // Runs while the panel object is active; Hide stops it anyway.
            while (this.gameObject.activeSelf)
            {
                yield return new WaitForSeconds(dotIntervalTime);

                ++dotCount;
                // Counts go 1, 2, 3, 0, 1 and so on, so the bare message comes back on every
                // fourth step; the first dot appears after 0.4 seconds.
                if (dotCount > maxDotCount)
                {
                    dotCount = 0;
                }

                _lbShowText.text = _GetMsgWithDot(msg, dotCount);
            }
        }

        private string _GetMsgWithDot(string msg, int dotNum)
        {
            // Example: "Waiting" with 2 gives "Waiting..", and 0 returns the message as it is.
            string resultMsg = msg;
            for (int i = 0; i < dotNum; ++i)
            {
                resultMsg += ".";
            }

            return resultMsg;
        }
    }

}
