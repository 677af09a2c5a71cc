/*
 * Controls playback of a battle recording held by OBRecordSystem. Awake copies widget references
 * from an XDataSchedulePanel component, sets the pause icon and button states, and wires click and
 * press handlers. Update refreshes the time labels and progress about once a second, and refreshes
 * seek-button availability about every five seconds. While a seek button is held, Update repeats
 * the seek every 0.2 seconds. Button handlers call the record system's pause, continue, seek and
 * speed methods. Its PlayPropChanged event keeps the speed label and pause icon in step.
 */
using System;
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.OB;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class SchedulePanel : MonoBehaviour
    {
        private UILabel lab_currentTime;

        private UILabel lab_allTime;

        private UILabel lab_speed;

        private GameObject obj_addSpeedButton;

        private GameObject obj_subSpeedButton;

        private GameObject obj_fastbackward;

        private GameObject obj_forgeAhead;

        private GameObject obj_pauseButton;

        private UISprite m_pasueIcon;

        public UISlider m_progress;

        private UISprite m_prevButtonIcon;

        private UISprite m_nextButtonIcon;

        /// <summary>
        /// Accumulates frame time. A value past 1 second triggers updateTime.
        /// </summary>
        private float m_updateTime;

        /// <summary>
        /// Hold timer shared by both seek buttons. Releasing either button resets it.
        /// </summary>
        private float time;

        /// <summary>
        /// Interval in seconds between repeated seeks while a seek button is held.
        /// </summary>
        private float pressTime = 0.2f;

        /// <summary>
        /// Accumulates frame time. A value past 5 seconds triggers updateButton.
        /// </summary>
        private float timeUpdateButton;

        private bool isPause;

        private bool isPressPre;

        private bool isPressNext;

        private bool isCanPre;

        private bool isCanNext;

        /// <summary>
        /// Total recording length as returned by TotalBattleTimeLength. Both uses divide it by 1000
        /// to get seconds.
        /// </summary>
        private int allTime;

        void Awake()
        {
            XDataSchedulePanel data = GetComponent<XDataSchedulePanel>();
            if (data != null)
            {
                lab_currentTime = data.CurrentTime;
                lab_allTime = data.AllTime;
                lab_speed = data.Speed;
                obj_addSpeedButton = data.AddSpeedButton;
                obj_subSpeedButton = data.SubSpeedButton;
                obj_fastbackward = data.Fastbackward;
                obj_forgeAhead = data.ForgeAhead;
                obj_pauseButton = data.PauseButton;
                m_pasueIcon = data.m_pasueIcon;
                m_progress = data.m_progress;

                // These sprites are dimmed or restored by updateButton to show whether a seek is
                // possible.
                m_prevButtonIcon = obj_fastbackward.GetComponent<UISprite>();
                m_nextButtonIcon = obj_forgeAhead.GetComponent<UISprite>();
            }

            // "Arrow5" is the icon of the playing state, matching the initial isPause of false.
            m_pasueIcon.spriteName = "Arrow5";
            updateButton();
            setAlltime();
            initListener();
        }

        void OnDestroy()
        {
            remoteListener();
        }

        void Update()
        {
            // The checks run before the increments, so a refresh fires on the frame after a
            // threshold is passed.
            if (m_updateTime > 1)
            {
                m_updateTime = 0f;
                updateTime();
            }

            if (timeUpdateButton > 5f)
            {
                updateButton();
                timeUpdateButton = 0;
            }

            // The parameterless overloads do the repeated seeking. The press callbacks only set
            // flags.
            pressFastbackward();
            pressForgeAhead();

            timeUpdateButton += Time.deltaTime;
            m_updateTime += Time.deltaTime;
        }

        private void updateTime()
        {
            // Elapsed time is 7200 minus the battle-time value, in seconds. The "/" separates it
            // from the total in lab_allTime.
            lab_currentTime.text = getTimeStringBySecond(7200 - TSingleton<LevelInfoManager>.GetInstance().m_BattleTime.ValueInt) + "/";

            if (allTime != 0)
            {
                // Progress is elapsed seconds divided by total seconds. 600 elapsed against an
                // allTime of 1,200,000 gives 0.5.
                m_progress.value = (7200 - TSingleton<LevelInfoManager>.GetInstance().m_BattleTime.ValueInt) / (allTime / 1000f);
            }
            else
            {
                // A zero total shows a full bar instead of dividing by zero.
                m_progress.value = 1;
            }

            // The total is re-read on every refresh, so the label and the next ratio follow the
            // record system.
            setAlltime();
        }

        private void setAlltime()
        {
            allTime = TSingleton<OBRecordSystem>.GetInstance().TotalBattleTimeLength();
            lab_allTime.text = getTimeString(allTime);
        }

        /// <summary>
        /// Fields are not zero-padded. 45 gives "45", 65 gives "1:5" and 3725 gives "1:2:5".
        /// </summary>
        private string getTimeStringBySecond(int time)
        {
            int hor = time / 3600;
            int min = (time % 3600) / 60;
            int sec = time % 60;

            string timeStr = string.Empty;

            if (hor == 0 && min == 0)
            {
                timeStr = sec.ToString();
            }
            else if (hor == 0 && min != 0)
            {
                timeStr = min + ":" + sec;
            }
            else
            {
                timeStr = hor + ":" + min + ":" + sec;
            }

            return timeStr;
        }

        private string getTimeString(int time)
        {
            // Converts the millisecond total to whole seconds, dropping any remainder.
            time = time / 1000;
            int hor = time / 3600;
            int min = (time % 3600) / 60;
            int sec = time % 60;

            string timeStr = string.Empty;

            if (hor == 0 && min == 0)
            {
                timeStr = sec.ToString();
            }
            else if (hor == 0 && min != 0)
            {
                timeStr = min + ":" + sec;
            }
            else
            {
                timeStr = hor + ":" + min + ":" + sec;
            }

            return timeStr;
        }

        //初始化事件
        private void initListener()
        {
            UIEventListener.Get(obj_addSpeedButton).onClick = addSpeed;
            UIEventListener.Get(obj_subSpeedButton).onClick = subSpeed;
            UIEventListener.Get(obj_fastbackward).onClick = fastbackward;
            UIEventListener.Get(obj_forgeAhead).onClick = forgeAhead;
            UIEventListener.Get(obj_pauseButton).onClick = pausePlay;

            // The same objects get both click and press handlers. A tap seeks once, and holding
            // repeats through Update.
            UIEventListener.Get(obj_fastbackward).onPress = pressFastbackward;
            UIEventListener.Get(obj_forgeAhead).onPress = pressForgeAhead;

            TSingleton<OBRecordSystem>.GetInstance().AddEventListener(eRecordEvent.PlayPropChanged, OnRecordPlayPropChanged);
        }

        //移除事件
        private void remoteListener()
        {
            TSingleton<OBRecordSystem>.GetInstance().RemoveEventListener(eRecordEvent.PlayPropChanged, OnRecordPlayPropChanged);
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        private void pausePlay(GameObject go)
        {
            Debug.Log("暂停");
            // Toggles the local flag first, then tells the record system and swaps the icon to
            // match.
            isPause = !isPause;
            if (isPause)
            {
                TSingleton<OBRecordSystem>.GetInstance().Pause();
                m_pasueIcon.spriteName = "Arrow1";
            }
            else
            {
                TSingleton<OBRecordSystem>.GetInstance().Continue();
                m_pasueIcon.spriteName = "Arrow5";
            }
        }

        /// <summary>
        /// 长按快进
        /// </summary>
        private void pressForgeAhead(GameObject go, bool state)
        {
            if (state)
            {
                isPressNext = true;
            }
            else
            {
                isPressNext = false;
                time = 0;
            }
        }

        /// <summary>
        /// While the button is held, frame time accumulates and a forward seek runs each time it
        /// exceeds pressTime. The timer then restarts.
        /// </summary>
        private void pressForgeAhead()
        {
            if (isPressNext)
            {
                time += Time.deltaTime;
                if (time > pressTime)
                {
                    // null is passed because forgeAhead does not use its argument.
                    forgeAhead(null);
                    time = 0;
                }
            }
        }

        /// <summary>
        /// 长按快退
        /// </summary>
        private void pressFastbackward(GameObject go, bool state)
        {
            if (state)
            {
                isPressPre = true;
            }
            else
            {
                isPressPre = false;
                time = 0;
            }
        }

        private void pressFastbackward()
        {
            if (isPressPre)
            {
                time += Time.deltaTime;
                if (time > pressTime)
                {
                    fastbackward(null);
                    time = 0;
                }
            }
        }

        /// <summary>
        /// 快进
        /// </summary>
        private void forgeAhead(GameObject go)
        {
            // isCanNext comes from the last updateButton, which runs after each seek and every
            // five seconds.
            if (isCanNext)
            {
                TSingleton<OBRecordSystem>.GetInstance().SeekNext();
                updateButton();
            }
        }

        /// <summary>
        /// 快退
        /// </summary>
        private void fastbackward(GameObject go)
        {
            if (isCanPre)
            {
                // Refreshes availability right after seeking, so the dimmed icons match the new
                // position.
                TSingleton<OBRecordSystem>.GetInstance().SeekPrev();
                updateButton();
            }
        }

        /// <summary>
        /// 刷新功能按钮
        /// </summary>
        private void updateButton()
        {
            isCanPre = TSingleton<OBRecordSystem>.GetInstance().CanSeekPrev();
            isCanNext = TSingleton<OBRecordSystem>.GetInstance().CanSeekNext();
            // Unavailable seek buttons are drawn at half opacity.
            m_prevButtonIcon.alpha = isCanPre ? 1f : 0.5f;
            m_nextButtonIcon.alpha = isCanNext ? 1f : 0.5f;
        }

        /// <summary>
        /// 减速
        /// </summary>
        private void subSpeed(GameObject go)
        {
            // Lowers the speed by one step, then shows the speed the record system reports,
            // followed by "x".
            TSingleton<OBRecordSystem>.GetInstance().SpeedDown(1);
            lab_speed.text = TSingleton<OBRecordSystem>.GetInstance().PlaySpeed().ToString() + "x";
        }

        /// <summary>
        /// 加速
        /// </summary>
        private void addSpeed(GameObject go)
        {
            TSingleton<OBRecordSystem>.GetInstance().SpeedUp(1);
            lab_speed.text = TSingleton<OBRecordSystem>.GetInstance().PlaySpeed().ToString() + "x";
        }

        private void OnRecordPlayPropChanged(object sender, System.EventArgs p)
        {
            lab_speed.text = TSingleton<OBRecordSystem>.GetInstance().PlaySpeed().ToString() + "x";
            // Reads the pause state from the system so the next pausePlay toggle starts from the
            // real state.
            this.isPause = TSingleton<OBRecordSystem>.GetInstance().Paused();
            if (isPause)
            {
                m_pasueIcon.spriteName = "Arrow1";
            }
            else
            {
                m_pasueIcon.spriteName = "Arrow5";
            }
        }
    }
}
