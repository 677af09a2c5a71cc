/*
 * Plays queued broadcast messages, one after another, on an animated banner. Update polls
 * BroadcastSystem every frame while idle and, once a message is queued, starts _ShowMessage.
 * _ShowMessage plays the move-in animation and pulls messages until the queue is empty, then waits
 * for move-in to end and plays move-out. The isShowing flag stops a second run from starting
 * meanwhile. Show chooses the mode: Vertical pages a multi-line label upward one line at a time,
 * while Horizontal slides a single-line label to the left.
 */
using System;
using System.Collections;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 广播面板
    /// </summary>
    public class BroadcastPanel : NGUIBasePanel
    {
        /// <summary>
        /// 广播类型
        /// </summary>
        public enum BroadcastType
        {
            /// <summary>
            /// 竖型滚动
            /// </summary>
            Vertical,
            /// <summary>
            /// 横向滚动
            /// </summary>
            Horizontal,
        }

        private const float LabelDefaultPos_y = 0;  //该值要与预设体一致
        private const float LabelDefaultPos_x = 0;  //该值要与预设体一致
        /// <summary>
        /// Seconds that each visible line of a vertical message stays before the next step.
        /// </summary>
        private const int TextStayTime = 5;

        private string _moveInAnim = "MoveIn";
        private string _moveOutAnim = "MoveOut";

        public Animation mainAnimation;
        public UILabel lbMsg;
        private UILabel mHorizontalLabel;

        public string MoveInAnimation
        {
            get { return _moveInAnim; }
        }

        public string MoveOutAnimation
        {
            get { return _moveOutAnim; }
        }

        /// <summary>
        /// 当前广播类型
        /// </summary>
        public BroadcastType type { get; private set; }

        protected override void Awake()
        {
            XDataBroadcastPanel pXData = this.GetComponent<XDataBroadcastPanel>();
            if (null != pXData)
            {
                this.enabled = pXData.enabled;
                mainAnimation = pXData.mainAnimation;
                lbMsg = pXData.lbMsg;
                mHorizontalLabel = pXData.horizontalLabel;
            }
            base.Awake();
            UIHelper.CheckComponent(mainAnimation);
            UIHelper.CheckComponent(lbMsg);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Stays set for the whole in-and-out cycle, so Update and a second _ShowMessage do nothing
        /// until the banner has moved out.
        /// </summary>
        bool isShowing; //是否在工作中

        void Update()
        {
          

            // Because polling happens only while idle, messages that arrive mid-cycle are picked
            // up by the running loop instead.
            if (isShowing)
                return;

            //只有在当前消息队列中才能继续播放,不然就会跳过缓存时间，直接播放
            if (TSingleton<BroadcastSystem>.GetInstance().HasMessage() == true)  //有消息
            {
                ShowMessage();
            }
        }

        public void Show(BroadcastType type = BroadcastType.Vertical)
        {
            // type is read again for each message, so calling Show during a cycle changes the mode
            // from the next message on; both labels must be assigned, as each is read without a
            // null check.
            base.Show();
            this.type = type;

            NGUITools.SetActive(lbMsg.cachedGameObject, type == BroadcastType.Vertical);
            NGUITools.SetActive(mHorizontalLabel.cachedGameObject, type == BroadcastType.Horizontal);
        }

        void ShowMessage()
        {
            StartCoroutine(_ShowMessage());
        }

       IEnumerator _ShowMessage()
        {
            if (isShowing)
            {
                yield break;
            }

            isShowing = true;
            // Move-in is started without waiting, so the first message is written while the banner
            // is still sliding in.
            MoveIn();

            while (TSingleton<BroadcastSystem>.GetInstance().HasMessage() == true)  //有消息
            {
                if (type == BroadcastType.Horizontal)
                {
                    if (mHorizontalLabel)
                    {
                        mHorizontalLabel.text = TSingleton<BroadcastSystem>.GetInstance().GetMessage();
                    }
                    yield return StartCoroutine(MoveTextHorizontal());
                }
                else if (type == BroadcastType.Vertical)
                {
                    lbMsg.text = TSingleton<BroadcastSystem>.GetInstance().GetMessage();
                    yield return StartCoroutine(_MoveText());
                }
            }
            // If the queue empties before move-in has finished, this waits for it so move-out does
            // not cut it short.
            while (mainAnimation.IsPlaying(MoveInAnimation))
                yield return 0;
            yield return StartCoroutine(_MoveOut());

            isShowing = false;
        }

        IEnumerator _MoveText()
        {
            lbMsg.cachedTransform.localPosition = new UnityEngine.Vector3(lbMsg.cachedTransform.localPosition.x,LabelDefaultPos_y, lbMsg.cachedTransform.localPosition.z);

            // The first line is visible right after the position reset, so counting starts at 1.
            int curShowLine = 1;
            yield return new UnityEngine.WaitForSeconds(TextStayTime);

            int totalLineNum = lbMsg.Label_TotalLineNum();
            // Example: a three-line message stays 5 s, scrolls up one line height in 0.5 s, stays
            // 5 s, scrolls again and stays 5 s, about 16 s in all; a one-line message just stays 5
            // s.
            while (curShowLine < totalLineNum)
            {
                TweenPosition twnPos = TweenPosition.Begin(lbMsg.gameObject, 0.5f, lbMsg.cachedTransform.localPosition + UnityEngine.Vector3.up * lbMsg.Label_HeightPerLine());
                while (twnPos != null && twnPos.enabled)
                {
                    yield return 0;
                }

                ++curShowLine;
                yield return new UnityEngine.WaitForSeconds(TextStayTime);
            }
        }

        IEnumerator MoveTextHorizontal()
        {
            if (mHorizontalLabel != null)
            {
                mHorizontalLabel.cachedTransform.localPosition = new UnityEngine.Vector3(LabelDefaultPos_x, mHorizontalLabel.cachedTransform.localPosition.y, mHorizontalLabel.cachedTransform.localPosition.z);
                yield return new UnityEngine.WaitForSeconds(1.5f);
                // The duration grows with width at 0.01 s per unit: a 600-wide label slides 608
                // units to the left over 6 s.
                TweenPosition twnPos = TweenPosition.Begin(mHorizontalLabel.gameObject, mHorizontalLabel.width * 0.01f, mHorizontalLabel.cachedTransform.localPosition + UnityEngine.Vector3.right * (mHorizontalLabel.width + 8) * (-1));
                while (twnPos != null && twnPos.enabled)
                    yield return 0;
            }
        }

        public void MoveIn()
        {
            mainAnimation.Play(this._moveInAnim);
        }

        IEnumerator _MoveIn()
        {
            mainAnimation.Play(this._moveInAnim);

            // Unlike MoveIn, this waits until no clip on mainAnimation is playing.
            while (mainAnimation.isPlaying)
                yield return 0;
        }

        public void MoveOut()
        {
            mainAnimation.Play(this._moveOutAnim);
        }

        IEnumerator _MoveOut()
        {
            mainAnimation.Play(this._moveOutAnim);

            while (mainAnimation.isPlaying)
                yield return 0;
        }

        /// <summary>
        /// Polls once per frame until the clip's time has fallen to 0.005 or less, or maxWaitTime
        /// seconds have passed, then calls OnFinishMoveOut, which must not be null; the time is
        /// first checked only after one frame has passed.
        /// </summary>
        IEnumerator WaitMoveOut(Animation moveOutAnim, Action OnFinishMoveOut, float maxWaitTime)
        {
            float startTime = UnityEngine.Time.time;
            float curWaitTime = 0;
            while (curWaitTime <= maxWaitTime)
            {
                UnityEngine.MonoBehaviour.print("t = " + moveOutAnim[moveOutAnim.clip.name].time);
                yield return 0;
                if (moveOutAnim[moveOutAnim.clip.name].time <= 0.005f)
                    break;
                curWaitTime = UnityEngine.Time.time - startTime;
            }

            OnFinishMoveOut();
        }

        private void PlayHideAnim()
        {
        }

        private void StartRollText()
        {
        }

    }
}
