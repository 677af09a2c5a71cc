using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.Utility;
using System;
using galvaTra.Audio;
using cybeZo;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Ban/pick tips state for the final countdown. It measures wall-clock time from OnEnter
    /// against the model's FinalCountdownTime, and drives the time label, the circle fill and the
    /// model's FinalLastTime. It plays a sound once when the remaining time drops below the
    /// context's playSoundTime. OnEnter shows the tips and timer and colours the circle green;
    /// OnExit hides them and restores white.
    /// </summary>
    class BT_FinishState : BanTipsBaseState
    {
        private DateTime mStartTime;
        private TimeSpan mPastTime;

        public BT_FinishState()
            : base()
        {

        }

        public override BanTips_StateType StateType
        {
            get { return BanTips_StateType.Finish; }
        }

        public override void Update()
        {
            if (mContext == null)
                return;
            
            // Uses DateTime.Now rather than Unity time, so the countdown does not depend on time
            // scale or frame timing.
            mPastTime = System.DateTime.Now - mStartTime;
            float countdown = TSingleton<BanSelHeroModel>.GetInstance().FinalCountdownTime;
            // Example: a countdown of 10 with 3.4 s passed gives 6.6 remaining, FinalLastTime 6,
            // and a fill of 0.66. The value is clamped so it never goes below 0.
            float remainTime = countdown - (float)mPastTime.TotalSeconds;
            remainTime = Mathf.Max(remainTime,0);
            TSingleton<BanSelHeroModel>.GetInstance().FinalLastTime = (int)remainTime;
            if (mContext.lbLimitTime)
                mContext.lbLimitTime.text = TimerFun.getStopwatchString(remainTime * 1000);
            if (mContext.sprCircleTime)
                mContext.sprCircleTime.fillAmount = remainTime / countdown;

            if (remainTime < mContext.playSoundTime)
            {
                // Pushing the threshold to -100 makes the check false from then on, since
                // remainTime is never negative, so the sound plays only once.
                mContext.playSoundTime = -100;
                TSingleton<AudioController>.GetInstance().StopAudioSound();
                TSingleton<AudioController>.GetInstance().PlayAudio(1103);
            }
        }

        public override void OnEnter(BanTips_StateType lastState)
        {
            if (mContext != null)
            {
                if (mContext.objSelectTips)
                    mContext.objSelectTips.SetActive(true);
                if (mContext.objTopTime)
                    mContext.objTopTime.SetActive(true);

                if (mContext.lbSelectTips)
                    mContext.lbSelectTips.text = UIHelper.getString(731);
                if (mContext.sprCircleTime)
                    mContext.sprCircleTime.color = Color.green;
            }

            // Start of the countdown that Update measures against.
            mStartTime = System.DateTime.Now;
        }

        public override void OnExit(BanTips_StateType nextState)
        {
            if (mContext != null)
            {
                if (mContext.objSelectTips)
                    mContext.objSelectTips.SetActive(false);
                if (mContext.objTopTime)
                    mContext.objTopTime.SetActive(false);
                if (mContext.sprCircleTime)
                    mContext.sprCircleTime.color = Color.white;
            }
        }
    }
}
