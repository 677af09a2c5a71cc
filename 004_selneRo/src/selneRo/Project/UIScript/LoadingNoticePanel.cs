/*
 * Notice panel that shows a message over a background of chosen alpha, optionally closing itself
 * after a delay. The Show overloads chain down: the timed ones call Show(msg, alpha), which sets
 * the alpha and calls Show(msg), which sets the text and shows the panel. Timed overloads restart
 * one named WaitTime coroutine, so only the latest delay counts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace selneRo.Project.UIScript
{
    public class LoadingNoticePanel : NGUIBasePanel
    {
        private UIWidget mBg;
        private UILabel mContentLb;

        private UnityAction mHideCallback;

        protected override void Awake()
        {
            XDataLoadingNoticePanel data = this.GetComponent<XDataLoadingNoticePanel>();
            if (data != null)
            {
                this.mBg = data.background;
                this.mContentLb = data.content;
            }

            base.Awake();
        }

        public void Show(string msg, float alpha, float waitTime, UnityAction hideCallback)
        {
            Show(msg, alpha);
            StopCoroutine("WaitTime");
            StartCoroutine("WaitTime", waitTime);

            // Only this overload sets mHideCallback and nothing here clears it, so it runs on
            // every later Hide, timed or not.
            mHideCallback = hideCallback;
        }

        public void Show(string msg, float alpha, float waitTime)
        {
            Show(msg, alpha);
            StopCoroutine("WaitTime");
            StartCoroutine("WaitTime", waitTime);
        }

        public void Show(string msg, float alpha)
        {
            if (mBg != null)
            {
                mBg.alpha = alpha;
            }

            Show(msg);
        }

        public void Show(string msg)
        {
            if (mContentLb != null)
            {
                mContentLb.text = msg;
            }

            base.Show();
        }

        public override bool Hide()
        {
            if (mHideCallback != null)
            {
                mHideCallback();
            }

            return base.Hide();
        }

        IEnumerator WaitTime(float time)
        {
            yield return new WaitForSeconds(time);
            Hide();
        }
    }

}
