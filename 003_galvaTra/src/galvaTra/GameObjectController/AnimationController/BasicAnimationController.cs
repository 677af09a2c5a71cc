/*
 * Wraps a Unity Animation component so that play, cross-fade, stop and reset requests are queued
 * and applied once per frame in Update. It then turns the tracked clip's normalized time into key
 * callbacks and end-of-clip callbacks. Key data per clip name comes from the KeyData list in Awake
 * or from ResetKeyData, and callbacks are registered per clip name as multicast delegates. A
 * controller can hold child controllers added through InitChildAnim; most commands are forwarded
 * to the children first, and a child uses "stand" when it lacks the requested clip. Only the last
 * request made before an Update takes effect, since each one overwrites the queued name and state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using evvaRa;
using evvaRa.Animation;
using cybeZo;

namespace galvaTra.GameObjectController.AnimationController {
    /// <summary>
    /// 动画控制器基本配置
    /// </summary>
    public class BasicAnimationController : MonoBehaviour {
        /// <summary>
        /// Serialized key data list; Awake copies it into mapKeyData, keeping the first entry for
        /// each AnimName and skipping nulls. GenericAnimationKeyEventController also walks this
        /// list to subscribe its key handler.
        /// </summary>
        public List<AnimationKeyData> KeyData = new List<AnimationKeyData>();
        /// <summary>
        /// Set to true by a parent's InitChildAnim; while true, Update restarts a looping current
        /// clip that has stopped playing. Awake and ResetKeyData clear it, so InitChildAnim has to
        /// run after the child's Awake for the flag to stick.
        /// </summary>
        public bool mHasParent = false;
        /// <summary>
        /// Lookup by clip name used by _FindData; _ResetAnimation loads a clip's key list from here
        /// when the clip starts.
        /// </summary>
        private Dictionary<string, AnimationKeyData> mapKeyData = new Dictionary<string, AnimationKeyData>();
        /// <summary>
        /// Child controllers driven by the *Child helpers; null entries are skipped by every
        /// helper.
        /// </summary>
        private List<BasicAnimationController> mChildanim = new List<BasicAnimationController>();
        /// <summary>
        /// Becomes true on the first InitChildAnim; each *Child helper returns at once while it is
        /// false.
        /// </summary>
        private bool mHasChild = false;
        /// <summary>
        /// Fallback clip name played or cross-faded on a child that has no clip with the requested
        /// name.
        /// </summary>
        private string CHILDANIMCOMMON = "stand";
        /// <summary>
        /// anim
        /// </summary>
        Animation m_anim = null;
        /// <summary>
        /// 当前state
        /// </summary>
        AnimationState m_curState = null;
        /// <summary>
        /// 当前数据
        /// </summary>
        AnimationKeyData m_curPlayData = null;
        /// <summary>
        /// 当前Key列表
        /// </summary>
        IList<AnimationKeyInfo> m_curKeyList = null;
        /// <summary>
        /// 动作回调
        /// </summary>
        Dictionary<string, System.Action<AnimationKeyInfo>> m_callBacks = new Dictionary<string, System.Action<AnimationKeyInfo>>();
        /// <summary>
        /// 动作结束回调
        /// </summary>
        Dictionary<string, System.Action<string>> m_endCallBacks = new Dictionary<string, System.Action<string>>();
        /// <summary>
        /// 上一次动作时间
        /// </summary>
        float m_fLastKeyPercent = 0.0f;
        /// <summary>
        /// 下一动作名称
        /// </summary>
        string m_NextAnim = string.Empty;
		/// <summary>
		/// 当前播放动作
		/// </summary>
		string m_CurAnim = string.Empty;
        /// <summary>
        /// 下一状态
        /// </summary>
        NextState m_nextState = NextState.ENX_NONE;
		/// <summary>
		/// 临时key数据
		/// </summary>
		List<AnimationKeyInfo> m_Tempfilter = new List<AnimationKeyInfo>();
        /// <summary>
        /// 剔除方式
        /// </summary>
        protected AnimationCullingType m_cullType = AnimationCullingType.AlwaysAnimate;
        /// <summary>
        /// 动作状态
        /// </summary>
        private enum NextState
        {
            /// <summary>
            ///  default
            /// </summary>
            ENX_NONE = 0,
            /// <summary>
            /// 播放动作
            /// </summary>
            ENX_PLAY,
            /// <summary>
            /// 插值播放动作
            /// </summary>
            ENX_CROSSFADE,
            /// <summary>
            /// 停止动作
            /// </summary>
            ENX_STOP,
            /// <summary>
            /// 重置状态
            /// </summary>
            ENX_RESET,
            /// <summary>
            /// max
            /// </summary>
            ENX_MAX,
        };

        /// <summary>
        /// Awake
        /// </summary>
        void Awake()
        {
            // Without an Animation component the controller disables itself; most public methods
            // then return early on !enabled, and Unity stops calling Update.
            m_anim = gameObject.GetComponent<Animation>();
            if (null == m_anim)
            {
                this.enabled = false;
                return;
            }
            foreach (var data in KeyData)
            {
                // Duplicate names keep the first entry; a later entry with the same AnimName is
                // dropped.
                if ( data != null && !mapKeyData.ContainsKey(data.AnimName) )
                {
                    mapKeyData.Add(data.AnimName, data);
                }
            }

            mHasChild = false;
            mHasParent = false;
        }

        /// <summary>
        /// Replaces the key-data map with maplist and drops every registered key and end callback,
        /// so subscribers must register again afterwards. The KeyData list is emptied rather than
        /// refilled, so only mapKeyData holds the new data. It also clears mHasChild and mHasParent
        /// without emptying mChildanim, so forwarding to children stops until InitChildAnim runs
        /// again.
        /// </summary>
        public void ResetKeyData(Dictionary<string, AnimationKeyData> maplist)
        {
            if (null == animation)
            {
                m_anim = gameObject.GetComponent<Animation>();
            }
            this.mapKeyData.Clear();
            this.KeyData.Clear();
            if (null != m_callBacks)
            {
                m_callBacks.Clear();
            }
            if (null != m_endCallBacks)
            {
                m_endCallBacks.Clear();
            }

            mHasChild = false;
            mHasParent = false;
            foreach (var data in maplist)
            {
                // Entries are keyed by the dictionary key, not by the data's AnimName; null values
                // are skipped and the first value for a key wins.
                if (data.Value != null && !mapKeyData.ContainsKey(data.Key))
                {
                    mapKeyData.Add(data.Key, data.Value);
                }
            }
        }

        /// <summary>
        /// Queues a plain play without the already-playing and has-clip checks that Play makes, so
        /// on the next Update the clip restarts from time 0 even if it is the current one.
        /// </summary>
        public void ForcePlay(string strAnimationName)
        {
            if (!this.enabled)
            {
                return;
            }
            PlayChild(strAnimationName);
            m_NextAnim = strAnimationName;
            m_nextState = NextState.ENX_PLAY;
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        void OnDestroy()
        {
            // Drops the Animation reference and empties the callback and child collections when
            // the component is destroyed.
            m_anim = null;
            if (null != m_callBacks)
            {
                m_callBacks.Clear();
            }
            if (null != m_endCallBacks)
            {
                m_endCallBacks.Clear();
            }
            if (null!=mChildanim)
            {
                mChildanim.Clear();
            }
        }
        private void DettachCallBack()
        {
            m_callBacks = null;
            m_endCallBacks = null;
            mChildanim = null;
        }

        /// <summary>
        /// Switches the Animation component itself, not this behaviour; while it is off, Update
        /// still applies queued commands but skips key and end-callback processing.
        /// </summary>
        public void Enable(bool b)
        {
           animation.enabled = b ;
        }
        /// <summary>
        /// update
        /// </summary>
        void Update()
        {
            // Apply the single queued command: play and cross-fade first reset the tracked state
            // and key list through _ResetAnimation, then start the clip and record it as
            // m_CurAnim.
            if (m_nextState == NextState.ENX_PLAY)
            {
                _ResetAnimation(m_NextAnim);

                m_anim.Play(m_NextAnim);
				m_CurAnim = m_NextAnim;
                m_NextAnim = string.Empty;
            }
            else if (m_nextState == NextState.ENX_CROSSFADE)
            {
                _ResetAnimation(m_NextAnim);

                m_anim.CrossFade(m_NextAnim);
				m_CurAnim = m_NextAnim;
                m_NextAnim = string.Empty;
            }
            else if (m_nextState == NextState.ENX_RESET)
            {
                m_NextAnim = string.Empty;
            }
            else if (m_nextState == NextState.ENX_STOP)
            {
                // Stopping forgets the tracked state so key processing ends. With an empty name
                // every clip is stopped and m_CurAnim is cleared; with a name only that clip
                // stops, and m_CurAnim is cleared only if it matches.
                m_curPlayData = null;
                m_curState = null;
                m_curKeyList = null;
                m_fLastKeyPercent = 0f;
                if (m_NextAnim != string.Empty)
                {
                    m_anim.Stop(m_NextAnim);
                    if (m_NextAnim == m_CurAnim)
                    {
                        m_CurAnim = string.Empty;
                    }
                }
                else
                {
                    m_anim.Stop();
					m_CurAnim = string.Empty;
                }
            }
            // The request is consumed here, so each queued command runs once.
            m_nextState = NextState.ENX_NONE;
            // On a child controller, a looping current clip that is no longer playing is
            // cross-faded back in on every frame this condition holds.
            if (mHasParent && m_CurAnim != string.Empty && m_anim[m_CurAnim] != null && m_anim[m_CurAnim].wrapMode == WrapMode.Loop && !m_anim.IsPlaying(m_CurAnim))
            {
                m_anim.CrossFade(m_CurAnim);
            }
            if ( !this.enabled )
            {
                Debug.LogError("disalbe");
                return;
            }
            if (!animation.enabled)
            {
                return;
            }
            // Key tracking runs only when the started clip has key data. The normalized time is
            // split into whole cycles nTimes and a fraction fCheckTime, and the fraction is
            // written back so each frame sees only the wraps since the last frame. Example: last
            // percent 0.8 and normalizedTime 1.3 give nTimes 1 and fraction 0.3; end callbacks
            // fire, then keys above 0.8 in order, then keys at or below 0.3.
            if ((null != m_curPlayData) && (null != m_curState))
            {
                float fCheckTime = m_curState.normalizedTime;
                int nTimes = Mathf.FloorToInt(fCheckTime);
                fCheckTime -= nTimes;
                // End callbacks fire once in a frame where at least one full cycle has passed,
                // however many cycles that was.
                if (m_curState.normalizedTime >= 1.0f)
                {
                    _OnEndAnim(m_curPlayData);
                }
                m_curState.normalizedTime = fCheckTime;

                // For nTimes of 2 or more, every key fires once for each cycle passed between the
                // two partial ranges; with nTimes 1 this loop does not run. These keys fire before
                // the tail of the earlier cycle handled below.
                for (int i = 1; i < nTimes; ++i)
                {
                    _CmplFullCycleKeyTime(m_curPlayData);
                }
				// m_Tempfilter is a reused buffer, cleared before each range, holding that range's
				// keys sorted by KeyPercent so callbacks run in timeline order whatever the list
				// order.
				m_Tempfilter.Clear();
                if (null != m_curKeyList)
                {
                    // 跨循环处理循环后的播放
                    if (nTimes > 0)
                    {
                        // m_fLastKeyPercent - 1.0
                        for (int i = 0; i < m_curKeyList.Count; ++i)
                        {
                            // Tail of the cycle that just ended: keys strictly after the last
                            // percent.
                            if (m_curKeyList[i].KeyPercent > m_fLastKeyPercent)
                            {
                                m_Tempfilter.Add(m_curKeyList[i]);
                            }
                        }
						m_Tempfilter.Sort((AnimationKeyInfo left, AnimationKeyInfo right) => left.KeyPercent.CompareTo(right.KeyPercent));
						for (int i = 0; i < m_Tempfilter.Count; ++i)
						{
							_OnKeyTime(m_curPlayData, m_Tempfilter[i]);
						}

						// 0 - fCheckTime
						m_Tempfilter.Clear();
                        for (int i = 0; i < m_curKeyList.Count; ++i)
                        {
                            // Head of the new cycle: keys from 0 up to and including the current
                            // fraction.
                            if (m_curKeyList[i].KeyPercent <= fCheckTime)
                            {
                                m_Tempfilter.Add(m_curKeyList[i]);
                            }
                        }
						m_Tempfilter.Sort((AnimationKeyInfo left, AnimationKeyInfo right) => left.KeyPercent.CompareTo(right.KeyPercent));
						for (int i = 0; i < m_Tempfilter.Count; ++i)
						{
							_OnKeyTime(m_curPlayData, m_Tempfilter[i]);
						}
                    }
                    else if (fCheckTime > m_fLastKeyPercent)
                    {
						m_Tempfilter.Clear();
                        for (int i = 0; i < m_curKeyList.Count; ++i)
                        {
                            // No wrap: keys in the half-open range (last percent, current
                            // fraction] fire. If the fraction has not advanced, this branch is
                            // skipped and nothing fires.
                            if (m_curKeyList[i].KeyPercent <= fCheckTime && m_curKeyList[i].KeyPercent > m_fLastKeyPercent)
                            {
                                m_Tempfilter.Add(m_curKeyList[i]);
                            }
                        }
						m_Tempfilter.Sort((AnimationKeyInfo left, AnimationKeyInfo right) => left.KeyPercent.CompareTo(right.KeyPercent));
						for (int i = 0; i < m_Tempfilter.Count; ++i)
						{
							_OnKeyTime(m_curPlayData, m_Tempfilter[i]);
						}
                    }
                }

                // Remember the fraction so the next frame's range starts just after it.
                m_fLastKeyPercent = fCheckTime;
            }
        }
        /// <summary>
        /// Forwards to each child's Play without forcing, using CHILDANIMCOMMON for a child that
        /// lacks the clip; each child then applies its own checks and queue.
        /// </summary>
        private void PlayChild(string strAnimationNam)
        {
            if (!mHasChild)
            {
                return;
            }
            for (int i = 0; i < mChildanim.Count; i++)
            {
                if (mChildanim[i] != null)
                {
                    if (mChildanim[i].HasAnimation(strAnimationNam))
                    {
                        mChildanim[i].Play(strAnimationNam, false);
                    }
                    else
                    {
                        mChildanim[i].Play(CHILDANIMCOMMON, false);
                    }
                }
            }
        }
        /// <summary>
        /// Same forwarding as PlayChild, but through each child's CrossFade.
        /// </summary>
        private void CrossFadeChild(string strAnimationNam)
        {
            if (!mHasChild)
            {
                return;
            }
            for (int i = 0; i < mChildanim.Count; i++)
            {
                if (mChildanim[i] != null)
                {
                    if (mChildanim[i].HasAnimation(strAnimationNam))
                    {
                        mChildanim[i].CrossFade(strAnimationNam);
                    }
                    else
                    {
                        mChildanim[i].CrossFade(CHILDANIMCOMMON);
                    }
                }
            }
        }
        /// <summary>
        /// Speed is passed on by name to every child; a child without that clip ignores it.
        /// </summary>
        private void SetAnimationSpeedChild(string strAnimName,float fSpeed)
        {
            if (!mHasChild)
            {
                return;
            }
            for (int i = 0; i < mChildanim.Count; i++)
            {
                if (mChildanim[i] != null)
                {
                    mChildanim[i].SetAnimationSpeed(strAnimName,fSpeed);
                }
            }
        }
        /// <summary>
        /// Each child's ResetNull cancels whatever that child has queued.
        /// </summary>
        private void ResetNullChild()
        {
            if (!mHasChild)
            {
                return;
            }
            for (int i = 0; i < mChildanim.Count; i++)
            {
                if (mChildanim[i] != null)
                {
                    mChildanim[i].ResetNull();
                }
            }
        }
        private void StopChild()
        {
            if (!mHasChild)
            {
                return;
            }
            for (int i = 0; i < mChildanim.Count; i++)
            {
                if (mChildanim[i] != null)
                {
                    mChildanim[i].Stop();
                }
            }
        }
        private void ClearAllCallbacksChild()
        {
            if (!mHasChild)
            {
                return;
            }
            for (int i = 0; i < mChildanim.Count; i++)
            {
                if (mChildanim[i] != null)
                {
                    mChildanim[i].ClearAllCallbacks();
                }
            }
        }
        private void SetCullingTypeChild(AnimationCullingType aType )
        {
            if (!mHasChild)
            {
                return;
            }
            for (int i = 0; i < mChildanim.Count; i++)
            {
                if (mChildanim[i] != null)
                {
                    mChildanim[i].SetCullingType(aType);
                }
            }
        }
        /// <summary>
        /// Links animc as a child: null and self are ignored, and a controller already linked is
        /// not added twice. The child is flagged with mHasParent so its Update keeps its looping
        /// clip running.
        /// </summary>
        public void InitChildAnim(BasicAnimationController animc)
        {
            if (animc == null)
            {
                return;
            }
            if (animc == this)
            {
                return;
            }
            animc.mHasParent = true;
            if (!mChildanim.Contains(animc))
            {
                mChildanim.Add(animc);
            }
            mHasChild = true;
        }
        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="strAnimationName"> 动作名称</param>
        /// <param name="forceplay"> 强制播放</param>
        public void Play(string strAnimationName, bool forceplay = false)
        {
            if (!this.enabled)
            {
                return;
            }
            PlayChild(strAnimationName);
            // Children get the request even when this controller then ignores it. The request is
            // dropped when the clip does not exist or, unless forceplay is set, when it is already
            // the tracked state, still playing in Unity and the current clip. A finished
            // non-looping clip can therefore be replayed without forceplay.
            if ((!forceplay && IsPlaying(strAnimationName) && m_anim.IsPlaying(strAnimationName) && m_CurAnim == strAnimationName) || !HasAnimation(strAnimationName))
            {
                return;
            }

            // Only queued here; the Animation component is touched in the next Update.
            m_NextAnim = strAnimationName;
            m_nextState = NextState.ENX_PLAY;
        }
        public AnimationState GetAnimationState(string strAnimationName)
        {
            if (!this.enabled)
            {
                return null;
            }
            // Returns Unity's state for the name, which is null for a missing clip; a disabled
            // controller also returns null.
            return m_anim[strAnimationName];
        }

        /// <summary>
        /// 混合插入一个动作
        /// </summary>
        /// <param name="strAnimationName"></param>
        public void CrossFade(string strAnimationName)
        {
            if (!this.enabled)
            {
                return;
            }
            CrossFadeChild(strAnimationName);
            // Same skip rule as Play without the force option: a cross-fade to the current clip
            // while it is still playing is ignored.
            if ((IsPlaying(strAnimationName) && m_anim.IsPlaying(strAnimationName) && m_CurAnim == strAnimationName) || !HasAnimation(strAnimationName))
            {
                return;
            }

            m_NextAnim = strAnimationName;
            m_nextState = NextState.ENX_CROSSFADE;
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void Stop()
        {
            if (!this.enabled)
            {
                return;
            }
            // Children are stopped too; the empty name makes Update stop every clip on this
            // controller.
            StopChild();
            m_NextAnim = string.Empty;
            m_nextState = NextState.ENX_STOP;
        }

        /// <summary>
        /// 重置对象自身动画
        /// </summary>
        public void ResetNull()
        {
            if (!this.enabled)
            {
                return;
            }
            // Queues ENX_RESET, which in Update only clears the pending name. This cancels a play
            // or cross-fade queued earlier in the same frame without touching the clip that is
            // already playing.
            ResetNullChild();
            m_NextAnim = string.Empty;
            m_nextState = NextState.ENX_RESET;
        }
        /// <summary>
        /// 设置播放速度
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <param name="fSpeed"></param>
        public void SetAnimationSpeed(string strAnimName, float fSpeed)
        {
            if (!this.enabled)
            {
                return;
            }
            // Speed applies to the named clip's state only; it is not forwarded to children here,
            // and missing names are ignored.
            if (m_anim[strAnimName] != null)
            {
                m_anim[strAnimName].speed = fSpeed;
            }
        }
        /// <summary>
        /// 获取动作播放速度
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <returns></returns>
        public float GetAnimationSpeed(string strAnimName)
        {
            // Returns 0 both when disabled and when the clip is missing, so a result of 0 does not
            // tell those cases apart from a clip at speed 0.
            if (!this.enabled)
            {
                return 0;
            }
            if (m_anim[strAnimName] != null)
            {
               return  m_anim[strAnimName].speed;
            }
            return 0f;
        }
        /// <summary>
        /// 注册key回调
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <param name="callBack"></param>
        public void RegisterKeyEvent(string strAnimName, System.Action<AnimationKeyInfo> callBack)
        {
            // Registration needs a non-null callback, a non-empty name and a clip of that name on
            // the Animation. It checks neither enabled nor whether key data exists. Repeated calls
            // combine delegates, so the same callback registered twice fires twice.
            if (null == callBack || strAnimName == string.Empty)
            {
                Debug.LogError("empty param");
                return;
            }
            if (null == m_anim)
            {
                return;
            }
            if (m_anim[strAnimName] == null)
            {
                return;
            }
            if (null == m_callBacks )
            {
                return;
            }
            if (!m_callBacks.ContainsKey(strAnimName))
            {
                m_callBacks.Add(strAnimName, callBack);
            }
            else
            {
                m_callBacks[strAnimName] = m_callBacks[strAnimName] + callBack;
            }
        }
        /// <summary>
        /// 反注册key回调
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <param name="callBack"></param>
        public void UnregisterKeyEvent(string strAnimName, System.Action<AnimationKeyInfo> callBack)
        {
            if (!this.enabled)
            {
                return;
            }
            if (null == callBack || strAnimName == string.Empty)
            {
                return;
            }
            if (null == m_anim)
            {
                return;
            }
            // Removal, unlike registration, also needs the component enabled and key data for the
            // name in mapKeyData; otherwise the delegate stays registered.
            if (!_HasKeyData(strAnimName))
            {
                return;
            }
            if (m_anim[strAnimName] == null)
            {
                return;
            }
            if (m_callBacks.ContainsKey(strAnimName))
            {
                // Delegate subtraction removes the last matching instance; removing the only one
                // leaves a null entry, which _OnKeyTime skips.
                m_callBacks[strAnimName] = m_callBacks[strAnimName] - callBack;
            }
        }
        
        /// <summary>
        /// 注册列表播放完毕回调
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <param name="callBack"></param>
        public void RegisterKeyEndEvent(string strAnimName, System.Action<string> callBack)
        {
            if (null == callBack || strAnimName == string.Empty)
            {
                Debug.LogError("empty param");
                return;
            }
            if (null == m_anim)
            {
                return;
            }
            if (m_anim[strAnimName] == null)
            {
                return;
            }
            // These fire from Update when a cycle of a clip with key data completes, with the clip
            // name as argument.
            if (!m_endCallBacks.ContainsKey(strAnimName))
            {
                m_endCallBacks.Add(strAnimName, callBack);
            }
            else
            {
                m_endCallBacks[strAnimName] = m_endCallBacks[strAnimName] + callBack;
            }
        }
        /// <summary>
        /// 反注册列表播放完毕回调
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <param name="callBack"></param>
        public void UnregisterKeyEndEvent(string strAnimName, System.Action<string> callBack)
        {
            if (!this.enabled)
            {
                return;
            }
            if (null == callBack || strAnimName == string.Empty)
            {
                return;
            }
            if (null == m_anim)
            {
                return;
            }
            // Same preconditions as UnregisterKeyEvent, including the key-data check.
            if (!_HasKeyData(strAnimName))
            {
                return;
            }
            if (m_anim[strAnimName] == null)
            {
                return;
            }
            if (m_endCallBacks.ContainsKey(strAnimName))
            {
                m_endCallBacks[strAnimName] = m_endCallBacks[strAnimName] - callBack;
            }
        }
        /// <summary>
        /// 是否含有指定动画
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <returns></returns>
        public bool HasAnimation(string strAnimName)
        {
            if (!this.enabled)
            {
                return false;
            }
            // Looks up the clip on the Animation component, not in mapKeyData, so a clip without
            // key data still counts.
            return null != m_anim[strAnimName];
        }
        /// <summary>
        /// 获取动画长度,不存在返回-1
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <returns></returns>
        public float GetAnimationLength(string strAnimName)
        {
            // Returns 0 when disabled and -1 when the clip is missing, so a caller that checks
            // only for -1 sees a disabled controller as a zero-length clip.
            if (!this.enabled)
            {
                return 0 ;
            }
            if (m_anim[strAnimName] != null)
            {
                return m_anim[strAnimName].length;
            }
            return -1f;
        }
        /// <summary>
        /// 是否是循环动画
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <returns></returns>
        public bool IsLoop(string strAnimName)
        {
            if (!this.enabled)
            {
                return false;
            }
            if (null == m_anim[strAnimName])
            {
                return false;
            }
            // Only WrapMode.Loop counts; every other wrap mode returns false.
            if (m_anim[strAnimName].wrapMode != WrapMode.Loop)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 是否正在播放指定动画
        /// </summary>
        /// <param name="strAnimName"></param>
        /// <returns></returns>
        public bool IsPlaying(string strAnimName)
        {
            if (!this.enabled)
            {
                return false;
            }
            // Compares against the state remembered by _ResetAnimation, not Unity's playing flag.
            // It therefore stays true after a non-looping clip ends, until another clip starts or
            // Stop runs.
            if (null == m_curState)
            {
                return false;
            }
            if (m_curState.name != strAnimName)
            {
                return false;
            }
            return true;
        }
        public bool IsWillPlaying(string strAnimName)
        {
            if (!this.enabled)
            {
                return false;
            }
            if (null == m_curState)
            {
                return false;
            }
            // Also true for a queued name, but only once some clip is tracked; with no current
            // state it returns false even if a play is queued.
            if (m_curState.name != strAnimName && m_NextAnim != strAnimName)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取当前标准化时间
        /// </summary>
        /// <returns></returns>
        public float CurNormlizedTime()
        {
            // For clips with key data, Update folds normalizedTime back to its fraction each
            // frame, so the value is normally below 1.
            if (null != m_curState)
            {
                return m_curState.normalizedTime;
            }
            return 0f;
        }
        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns></returns>
        public float CurTime()
        {
            if (null != m_curState)
            {
                return m_curState.time;
            }
            return 0f;
        }
        /// <summary>
        /// 清理所有回调
        /// </summary>
        public void ClearAllCallbacks()
        {
            // Children are cleared first, then this controller's key and end callbacks, including
            // those added by other subscribers.
            ClearAllCallbacksChild();

            m_callBacks.Clear();
            m_endCallBacks.Clear();
        }
        /// <summary>
        /// 设置动画剔除类型
        /// </summary>
        public void SetCullingType(AnimationCullingType aType)
        {
            // The type is stored and sent to children even when disabled; only the Animation
            // component update is skipped then.
            SetCullingTypeChild(aType);
            m_cullType = aType;
            if (!this.enabled)
            {
                return;
            }
            m_anim.cullingType = aType;
        }

        /// <summary>
        /// 重设动作状态相关变量内部接口
        /// </summary>
        /// <param name="strAnimationName"> 动作名称</param>
        private void _ResetAnimation(string strAnimationName)
        {
            // Called from Update right before Play or CrossFade. It rewinds the state to time 0
            // and loads the clip's key list, or null when the name has no key data, in which case
            // Update skips key tracking for this clip. A missing clip leaves the previous tracked
            // state as it was.
            if (m_anim[strAnimationName] != null)
            {
                // 开始播放动画时处理
                m_curPlayData = _FindData(strAnimationName);
                m_curState = m_anim[strAnimationName];
                m_curState.normalizedTime = 0.0f;
                if ( null != m_curPlayData )
                {
                    m_curKeyList = m_curPlayData.GetAllKeyInfo();
                    m_fLastKeyPercent = 0.0f; 
                }
                else
                {
                    m_curKeyList = null;
                    m_fLastKeyPercent = 0.0f;
                }
            }
        }

        /// <summary>
        /// 完整循环一次时触发所有key
        /// </summary>
        /// <param name="data"></param>
        void _CmplFullCycleKeyTime(AnimationKeyData data)
        {
            // Fires keys in list order, not sorted by KeyPercent.
            if (null == m_curKeyList)
            {
                return;
            }
            for (int i = 0; i < m_curKeyList.Count; ++i)
            {
                _OnKeyTime(data, m_curKeyList[i]);
            }
        }

        /// <summary>
        /// 动作完成回调
        /// </summary>
        /// <param name="data"></param>
        void _OnEndAnim(AnimationKeyData data)
        {
            // Each delegate in the invocation list is called in turn with the clip name; an
            // exception from one stops the rest.
            if ( m_endCallBacks.ContainsKey(data.AnimName) )
            {
                System.Action<string> action = m_endCallBacks[data.AnimName];
                if (action != null)
                {
                    var list = action.GetInvocationList();
                    for (int i = 0; i < list.Length; ++i)
                    {
                        (list[i] as System.Action<string>)(data.AnimName);
                    }
                }
            }
        }

        /// <summary>
        /// 动作时间回调
        /// </summary>
        /// <param name="data"></param>
        /// <param name="keyInfo"></param>
        void _OnKeyTime(AnimationKeyData data, AnimationKeyInfo keyInfo)
        {
            // Null keys are skipped. Handlers are looked up by the clip name of data, so every key
            // of a clip goes to the same multicast callback.
            if (null != keyInfo)
            {
                if ( m_callBacks.ContainsKey(data.AnimName) )
                {
                    System.Action<AnimationKeyInfo> action = m_callBacks[data.AnimName];
                    if (action != null)
                    {
                        var list = action.GetInvocationList();
                        if (null != list && list.Length > 0 )
                        {
                            for (int i = 0; i < list.Length; ++i)
                            {
                                (list[i] as System.Action<AnimationKeyInfo>)(keyInfo);
                            }
                        }
                    }
                } 
            }
        }

        private bool _HasKeyData(string strAnimName)
        {
            if (null != _FindData(strAnimName))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// TryGetValue leaves ret null for an unknown name, which _ResetAnimation and _HasKeyData
        /// treat as no key data.
        /// </summary>
        AnimationKeyData _FindData(string strAnimName)
        {
			AnimationKeyData ret;
			mapKeyData.TryGetValue(strAnimName,out ret);
            return ret;
        }
    }
}
