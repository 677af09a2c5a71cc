/*
 * Shows the team surrender vote with one light group per team mode and an open and close
 * animation. A NOTIFY_CAPITULATE_VOTE event either opens the panel or adds one ballot to it when
 * it is already showing. Opening plays the animation forward, picks the group for the 2v2, 3v3 or
 * 5v5 mode, waits for its CapitulateVoteType if needed, and applies the first ballot. The Yes and
 * No buttons only send requests through CapitulateSystem. The vote ends when everyone has voted or
 * enough refusals arrive, or after 20 seconds. Hiding waits one second, plays the animation in
 * reverse, then resets the lights, the buttons and the proposer state.
 */
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript
{
    public class CapitulatePanel : NGUIBasePanel
    {
        /// <summary>
        /// One vote-light group per team mode; SetVoteType shows only the one that matches the
        /// current mode.
        /// </summary>
        private GameObject mTwoVote = null;
        private GameObject mThreeVote = null;
        private GameObject mFiveVote = null;

        /// <summary>
        /// 投票界面状态
        /// </summary>
        public enum CapitulateState
        {
            Launch,
            Vote,
            Waite,
        }



        private bool mIsInit = false;
        /// <summary>
        /// Refusals since the last Hide: one ends the vote outside 5v5, two in 5v5.
        /// </summary>
        private int mRefuseCount = 0;
        /// <summary>
        /// Team size for the current mode, 1 for modes other than 2v2, 3v3 and 5v5; compared with
        /// voteIndex to detect a full vote.
        /// </summary>
        private int mTeamerCount = 0;
        private UILabel mContent;
        private CapitulateVoteType mVoteType;
        private GameObject mChoiceBtns = null;
        private Animation mAnimation;
        /// <summary>
        /// Clip name used for both opening (played forward) and closing (played in reverse) through
        /// UIAnimationHelper.
        /// </summary>
        private string mAnimName = "BattleTeachAnimation";

        /// <summary>
        /// The XDataCapitulatePanel values must be copied before Init, because InitComponent and
        /// SetVoteType rely on them.
        /// </summary>
        protected override void Awake()
        {
            XDataCapitulatePanel uiData = GetComponent<XDataCapitulatePanel>();
            if (uiData != null)
            {
                enabled = uiData.enabled;
                mTwoVote = uiData.twoVote;
                mThreeVote = uiData.threeVote;
                mFiveVote = uiData.fiveVote;
            }
            base.Awake();
            Init();
        }

        /// <summary>
        /// Unsubscribes from the vote event and disposes the shared CapitulateSystem instance
        /// together with the panel.
        /// </summary>
        protected override void OnDestroy()
        {
            RemoveListener();
            TSingleton<CapitulateSystem>.GetInstance().Dispose();
            base.OnDestroy();
        }

        /// <summary>
        /// A running clip is stopped first so the opening animation starts from the beginning even
        /// if a close was still playing.
        /// </summary>
        public void Show(CapitulateVoteParam param)
        {
            base.Show();
            if (mAnimation != null)
            {
                if (mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mAnimName, true, 1.0f);
            }

            StartCoroutine(InitShow(param));
            ShowContents(TSingleton<CapitulateSystem>.GetInstance().isProposer);

            // close the window after 20s
            if (this.gameObject.activeSelf)
            {
                // Starting the coroutine by name lets StopCoroutine with the same string cancel
                // it, so each Show restarts the 20-second timer instead of stacking a second one.
                StopCoroutine("AutoHide");
                StartCoroutine("AutoHide");
            }
        }

        // if more than 20s
        private IEnumerator AutoHide()
        {
            // IsShow is read only once, before the wait; after 20 seconds Hide is called without
            // checking again.
            if (IsShow)
            {
                yield return new WaitForSeconds(20);
                Hide();
            }
        }

        /// <summary>
        /// Always returns true; the actual base.Hide happens later in PlayHideAnimation. The
        /// refusal count is cleared at once so a new vote starts from zero.
        /// </summary>
        public override bool Hide()
        {
            if (this.gameObject.activeSelf)
                StartCoroutine("PlayHideAnimation", 1.0f);
            mRefuseCount = 0;
            return true;
        }

        #region INITIALIZATION

        private void Init()
        {
            InitComponent();
            InitListener();
        }

        /// <summary>
        /// Init UI component
        /// </summary>
        private void InitComponent()
        {
            // Uses the legacy animation shortcut on the child named "Animation"; if that child is
            // missing, transform.Find returns null and this line throws.
            mAnimation = transform.Find("Animation").animation;
            Transform trans = transform.Find("Animation/Choice");
            if (trans != null)
            {
                mChoiceBtns = trans.gameObject;

                Transform btn = trans.Find("Yes_Button");
                if (btn != null)
                {
                    UIEventListener.Get(btn.gameObject).onClick = OnClickAgree;
                }
                btn = trans.Find("No_Button");
                if (btn != null)
                {
                    UIEventListener.Get(btn.gameObject).onClick = OnClickRefuse;
                }
            }
            trans = transform.Find("Animation/Label");
            if (trans != null)
            {
                mContent = trans.GetComponent<UILabel>();
            }
        }

        /// <summary>
        /// Init Event listenter
        /// </summary>
        private void InitListener()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_CAPITULATE_VOTE, OnNotifyCapitulateVote);
        }

        private void RemoveListener()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_CAPITULATE_VOTE, OnNotifyCapitulateVote);
        }
        #endregion
        /// <summary>
        /// Yielding on SetVoteType makes sure mVoteType is resolved, possibly one frame later,
        /// before the first ballot is applied.
        /// </summary>
        private IEnumerator InitShow(CapitulateVoteParam param)
        {
            yield return StartCoroutine(SetVoteType());
            UpdateShowPanel(param);
        }

        /// <summary>
        /// All three groups are deactivated first, so only the group for the current mode stays
        /// visible; with no matching mode none is shown and mVoteType keeps its previous value.
        /// </summary>
        private IEnumerator SetVoteType()
        {
            NGUITools.SetActive(mTwoVote, false);
            NGUITools.SetActive(mThreeVote, false);
            NGUITools.SetActive(mFiveVote, false);

            GameObject _vote = null;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_2v2)
            {
                NGUITools.SetActive(mTwoVote, true);
                _vote = mTwoVote;

                mTeamerCount = 2;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_3v3)
            {
                NGUITools.SetActive(mThreeVote, true);
                _vote = mThreeVote;

                mTeamerCount = 3;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_5v5)
            {
                NGUITools.SetActive(mFiveVote, true);
                _vote = mFiveVote;

                mTeamerCount = 5;
            }
            else
            {
                mTeamerCount = 1;
            }


            if (_vote != null)
            {
                mVoteType = _vote.GetComponent<CapitulateVoteType>();
                // The component may not be found right after the group is activated, so the
                // coroutine waits until the end of the frame and looks once more.
                if (mVoteType == null)
                {
                    yield return new WaitForEndOfFrame();
                    mVoteType = _vote.GetComponent<CapitulateVoteType>();
                }

            }

        }

        #region HANDLER METHOD


        /// <summary>
        /// Clears the shared tally and lights through the active CapitulateVoteType and brings the
        /// Yes/No buttons back for the next vote.
        /// </summary>
        private void ResetVoteTypeSate()
        {

            if (mVoteType != null)
            {
                mVoteType.Reset();
            }
            if (mChoiceBtns != null)
            {
                mChoiceBtns.SetActive(true);
            }
        }

        private void UpdateShowPanel(CapitulateVoteParam param)
        {
            // Ballots whose instance ID is zero or less are skipped.
            int uInstanceID = param.charInstanceID;
            if (uInstanceID > 0)
            {
                // Once the local main hero's ballot arrives, the choice buttons are hidden so the
                // player cannot vote twice from this panel.
                if (uInstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID() && mChoiceBtns != null)
                {
                    mChoiceBtns.SetActive(false);
                }


                if (mVoteType != null)
                {
                    CapitulateVoteResultDefine voteResult = CapitulateVoteResultDefine.DEFINE_AGREE;
                    if (!param.isAgree)
                    {
                        voteResult = CapitulateVoteResultDefine.DEFINE_DISAGREE;

                        mRefuseCount++;
                    }
                    mVoteType.ShowVoteResult(voteResult);

                    bool voteComplete = false;
                    // voteIndex is static and starts at -1. Example in 5v5: the fifth ballot makes
                    // it 4, and 4 >= 5 - 1 completes the vote.
                    if (CapitulateVoteType.voteIndex >= mTeamerCount - 1)
                    {
                        voteComplete = true;
                    }
                    else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_5v5)
                    {
                        // 5v5 tolerates one refusal; the second one ends the vote. Other modes end
                        // on the first refusal.
                        voteComplete = (mRefuseCount > 1);
                    }
                    else
                    {
                        voteComplete = (mRefuseCount > 0);
                    }

                    if (voteComplete)
                    {
                        Hide();
                    }
                }
            }
        }

        private void ShowContents(bool bProposer)
        {
            if (mContent != null)
            {
                // The player who proposed the surrender sees a different prompt from the players
                // asked to vote.
                mContent.text = bProposer ? UIStringHelper.GetUIStringInfo((int)EXStringDefine.ENTER_CAPITY1) : UIStringHelper.GetUIStringInfo((int)EXStringDefine.ENTER_CAPITY);
            }
        }

        /// <summary>
        /// Only sends the ballot request; the panel changes when the server's reply comes back as a
        /// vote event.
        /// </summary>
        private void OnClickAgree(GameObject go)
        {
            TSingleton<CapitulateSystem>.GetInstance().ReqSendCapitulateVote(CapitulateVoteResultDefine.DEFINE_AGREE);
        }

        private void OnClickRefuse(GameObject go)
        {
            TSingleton<CapitulateSystem>.GetInstance().ReqSendCapitulateVote(CapitulateVoteResultDefine.DEFINE_DISAGREE);
        }

        #endregion



        #region LOGIC EVENT HANDLERS
        /// <summary>
        /// The payload is cast directly, so anything other than a CapitulateVoteParam throws
        /// InvalidCastException.
        /// </summary>
        private void OnNotifyCapitulateVote(object param)
        {
            CapitulateVoteParam voteParam = (CapitulateVoteParam)param;
            if (IsShow)
            {
                UpdateShowPanel(voteParam);
            }
            else
            {
                Show(voteParam);
            }
        }

        #endregion

        #region ANIMATION EVENT HANDLERS

        /// <summary>
        /// Order: a one-second delay, then the reverse clip, waiting for its full length, and only
        /// then reset and base.Hide, so the lights are cleared after the panel has closed on
        /// screen.
        /// </summary>
        private IEnumerator PlayHideAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            if (mAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mAnimName, false, 1.0f);
                float length = mAnimation.animation[mAnimName].length;
                yield return new WaitForSeconds(length);
            }

            ResetVoteTypeSate();
            TSingleton<CapitulateSystem>.GetInstance().ResetProposer();
            base.Hide();
        }


        #endregion



    }
}
