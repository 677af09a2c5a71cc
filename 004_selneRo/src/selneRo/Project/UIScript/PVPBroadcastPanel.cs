/*
 * Slides a PVP broadcast banner in, shows each queued message from BroadcastSystem and slides the
 * banner out once the queue is empty. Update polls the queue only while nothing is showing.
 * _ShowMessage holds isShowing for the whole run, so neither Update nor a second call starts
 * another, and waits on _MoveText for each message. _MoveText scrolls multi-line text up one line
 * at a time, holding each view for TextStayTime seconds.
 */
using System;
using System.Collections;
using selneRo.GameLogic.Others;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class PVPBroadcastPanel : MonoBehaviour
    {

        #region Inspector Field
        public Animation mainAnimation;
        public UILabel lbMsg;
        #endregion

        #region Constant and Property
        /// <summary>
        /// Label y each message starts from; _MoveText snaps back to it before scrolling.
        /// </summary>
        const float LabelDefaultPos_y = 0.0f;
        /// <summary>
        /// Seconds each visible line stays before the text scrolls or the next message comes.
        /// </summary>
        const int TextStayTime = 5;
        private bool isShowing = false;
        private string _moveInAnim = "MoveIn";
        private string _moveOutAnim = "MoveOut";
        public string MoveInAnimation
        {
            get
            {
                return _moveInAnim;
            }

        }

        public string MoveOutAnimation
        {
            get
            {
                return _moveOutAnim;
            }

        }
        #endregion



        #region Ordinary


        /// <summary>
        /// Fields from a sibling XDataPVPBroadcastPanel replace the inspector values before
        /// UIHelper.CheckComponent checks them.
        /// </summary>
        void Awake()
        {
            XDataPVPBroadcastPanel t_XData = this.GetComponent<XDataPVPBroadcastPanel>();
            if (t_XData != null)
            {
                this.enabled = t_XData.enabled;
                mainAnimation = t_XData.mainAnimation;
                lbMsg = t_XData.lbMsg;
            }

            UIHelper.CheckComponent(mainAnimation);
            UIHelper.CheckComponent(lbMsg);
        }



        void Update()
        {
            if (isShowing)
            {
                return;
            }
            if (cybeZo.TSingleton<BroadcastSystem>.GetInstance().HasPVPMessage())
            {
                ShowMessage();
            }
        }

        #endregion

        #region Show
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

            MoveIn();

            while (cybeZo.TSingleton<BroadcastSystem>.GetInstance().HasPVPMessage())
            {
                // Messages are taken one at a time, so ones queued while the banner is up are
                // shown in this loop without replaying MoveIn.
                lbMsg.text = cybeZo.TSingleton<BroadcastSystem>.GetInstance().GetPVPMessage();
                yield return StartCoroutine(_MoveText());
            }

            // If the last message ends before MoveIn has finished, the slide-out waits for it
            // rather than cutting it off.
            while (mainAnimation.IsPlaying(MoveInAnimation))
            {
                yield return 0;
            }
            yield return StartCoroutine(_MoveOut());
            isShowing = false;
        }

        IEnumerator _MoveText()
        {
            lbMsg.cachedTransform.localPosition = new Vector3(lbMsg.cachedTransform.localPosition.x, LabelDefaultPos_y, lbMsg.cachedTransform.localPosition.z);

            int curShowLine = 1;
            yield return new WaitForSeconds(PVPBroadcastPanel.TextStayTime);
            int totalLineNum = UIHelper.Label_TotalLineNum(lbMsg);
            while (curShowLine < totalLineNum)
            {
                TweenPosition twnPos = TweenPosition.Begin(lbMsg.gameObject, 0.5f, lbMsg.cachedTransform.localPosition + Vector3.up * UIHelper.Label_HeightPerLine(lbMsg));
                // Polls each frame until the tween is disabled or missing.
                while (twnPos != null && twnPos.enabled)
                {
                    yield return 0;
                }
                curShowLine++;
                yield return new WaitForSeconds(PVPBroadcastPanel.TextStayTime);
            }
        }
        #endregion

        #region Move In & Move Out
        public void MoveIn()
        {
            mainAnimation.Play(_moveInAnim);
        }

        IEnumerator _MoveIn()
        {
            mainAnimation.Play(_moveInAnim);
            while (mainAnimation.isPlaying)
            {
                yield return 0;
            }
        }

        public void MoveOut()
        {
            mainAnimation.Play(_moveOutAnim);
        }

        IEnumerator _MoveOut()
        {
            mainAnimation.Play(_moveOutAnim);
            while (mainAnimation.isPlaying)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// Calls OnFinishMoveOut once the default clip's time is 0.005 s or less, checked from the
        /// next frame on, or once maxWaitTime seconds have passed.
        /// </summary>
        IEnumerator WaitMoveOut(Animation moveOutAnim, System.Action OnFinishMoveOut, float maxWaitTime)
        {
            float startTime = Time.time;
            float curWaitTime = 0;
            while (curWaitTime <= maxWaitTime)
            {
                yield return 0;
                if (moveOutAnim[moveOutAnim.clip.name].time <= 0.005f) { break; }
                curWaitTime = Time.time - startTime;
            }
            OnFinishMoveOut();
        }
        #endregion

        void PlayHideAnim()
        {
        }

        void StartRollText()
        {
        }

    }
}
