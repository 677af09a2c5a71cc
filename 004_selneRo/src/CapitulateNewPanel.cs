/*
 * Shows the team surrender vote and records each ballot as it arrives. A logic event carrying a
 * CapitulateVoteParam either opens the panel or, if it is already shown, adds one more ballot to
 * it. Opening picks the vote-light group that matches the 2v2, 3v3 or 5v5 mode and looks up its
 * CapitulateVoteType, waiting one frame if it is not found yet. It then feeds the first ballot in.
 * The Yes and No buttons only send requests through the CapitulateSystem singleton, and the
 * replies come back as further events. The panel hides when every teammate has voted, when enough
 * refusals are in, or after 20 seconds. Hiding waits one second, then resets the lights and the
 * proposer state.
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

public class CapitulateNewPanel : NGUIBasePanel
{
    /// <summary>
    /// These four arrays are indexed together: SetVoteType(index) turns everything off, then turns
    /// on entry index of the give-up buttons and of the group for the current mode. Each array
    /// needs more than index entries, or the call does nothing.
    /// </summary>
    private GameObject[] mTwoVote = null;
    private GameObject[] mThreeVote = null;
    private GameObject[] mFiveVote = null;
    private GameObject[] objGiveUpButton = null;


    /// <summary>
    /// 投票界面状态
    /// </summary>
    public enum CapitulateState
    {
        Launch,
        Vote,
        Waite,
    }

    /// <summary>
    /// 投票选择状态
    /// </summary>
    private enum ChoiceState
    {
        voteingChoice = 0,
        votedChoice = 1,
    }

    private bool mIsInit = false;
    /// <summary>
    /// Counts DEFINE_DISAGREE ballots since the last Hide; it ends the vote early: 1 refusal
    /// outside 5v5, 2 in 5v5.
    /// </summary>
    private int mRefuseCount = 0;
    /// <summary>
    /// Team size for the current mode, set by SetVoteType: 2, 3 or 5, and 1 for any other mode.
    /// </summary>
    private int mTeamerCount = 0;
    private UILabel mContent;
    private UILabel mContent1;
    /// <summary>
    /// The CapitulateVoteType on the active vote group; UpdateShowPanel sends each ballot to it,
    /// and it stays null if SetVoteType found no group or component.
    /// </summary>
    private CapitulateVoteType mVoteType;
    private GameObject mChoiceBtns = null;

    /// <summary>
    /// Fields are copied from XDataCapitulateNewPanel before base.Awake and Init, so InitComponent
    /// and later calls see the configured arrays; without that component the arrays stay null.
    /// </summary>
    protected override void Awake()
    {
        XDataCapitulateNewPanel uiData = GetComponent<XDataCapitulateNewPanel>();
        if (uiData != null)
        {
            enabled = uiData.enabled;
            mTwoVote = uiData.twoVote;
            mThreeVote = uiData.threeVote;
            mFiveVote = uiData.fiveVote;
            objGiveUpButton = uiData.objGiveUpButton;
        }
        base.Awake();
        Init();
    }

    /// <summary>
    /// Removes the event subscription so a destroyed panel is not called back, and disposes the
    /// shared CapitulateSystem instance along with the panel.
    /// </summary>
    protected override void OnDestroy()
    {
        RemoveListener();
        TSingleton<CapitulateSystem>.GetInstance().Dispose();
        base.OnDestroy();
    }

    /// <summary>
    /// ShowContents runs at once, while InitShow may finish a frame later, so the label text can
    /// appear before the lights are set up.
    /// </summary>
    public void Show(CapitulateVoteParam param)
    {
        base.Show();

        StartCoroutine(InitShow(param));
        ShowContents(TSingleton<CapitulateSystem>.GetInstance().isProposer);

        // close the window after 20s
        if (this.gameObject.activeSelf)
        {
            // The coroutine is started by name so StopCoroutine with the same string can cancel
            // it; each Show restarts the 20-second countdown instead of adding a second one.
            StopCoroutine("AutoHide");
            StartCoroutine("AutoHide");
        }
    }

    // if more than 20s
    private IEnumerator AutoHide()
    {
        // The IsShow check comes after the wait, so a panel that was hidden in the meantime is not
        // hidden again.
        yield return new WaitForSeconds(20);
        if (IsShow)
        {
            Hide();
        }
    }

    /// <summary>
    /// Returns true at once; the real base.Hide runs inside PlayHideAnimation after a one-second
    /// delay. The refusal count is cleared right away so the next vote starts from zero.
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
        Transform trans = transform.Find("Main/Choice");
        if (trans != null)
        {
            mChoiceBtns = trans.gameObject;

            Transform btn = trans.Find("Yes");
            if(btn != null)
            {
                UIEventListener.Get(btn.gameObject).onClick = OnClickAgree;
            }
            btn = trans.Find("No");
            if(btn != null)
            {
                UIEventListener.Get(btn.gameObject).onClick = OnClickRefuse;
            }
        }
        trans = transform.Find("Main/Label_1");
        if(trans != null)
        {
            mContent = trans.GetComponent<UILabel>();
        }
        trans = transform.Find("Main/Label_2");
        if(trans != null)
        {
            mContent1 = trans.GetComponent<UILabel>();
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
    /// <summary>
    /// Waits for SetVoteType to finish, including its possible one-frame wait, so mVoteType is set
    /// before the first ballot is applied.
    /// </summary>
    private IEnumerator InitShow(CapitulateVoteParam param)
    {
        yield return StartCoroutine(SetVoteType(0));
        UpdateShowPanel(param);
    }

    private IEnumerator SetVoteType(int index)
    {
        // An index past the end of any of the four arrays leaves the panel unchanged.
        if (index >= mTwoVote.Length || index >= mThreeVote.Length || index >= mFiveVote.Length || index >= objGiveUpButton.Length)
        {
            yield break;
        }
        for (int i = 0; i < objGiveUpButton.Length;i++)
        {
            NGUITools.SetActive(objGiveUpButton[i], false);
        }
        for (int i = 0; i < mTwoVote.Length; i++) NGUITools.SetActive(mTwoVote[i], false);
        for (int i = 0; i < mThreeVote.Length; i++) NGUITools.SetActive(mThreeVote[i], false);
        for (int i = 0; i < mFiveVote.Length; i++) NGUITools.SetActive(mFiveVote[i], false);
        NGUITools.SetActive(objGiveUpButton[index], true);

        GameObject _vote = null;
        // Example: in MODE_3v3 the entry at index in mThreeVote becomes visible and mTeamerCount
        // becomes 3, so the vote is complete once voteIndex reaches 2.
        if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_2v2)
        {
            NGUITools.SetActive(mTwoVote[index], true);
            _vote = mTwoVote[index];
            mTeamerCount = 2;
        }
        else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_3v3)
        {
            NGUITools.SetActive(mThreeVote[index], true);
            _vote = mThreeVote[index];
            mTeamerCount = 3;
        }
        else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_5v5)
        {
            NGUITools.SetActive(mFiveVote[index], true);
            _vote = mFiveVote[index];
            mTeamerCount = 5;
        } else {
		    mTeamerCount = 1;
		}

        // If the component is missing on the first try, the coroutine waits until the end of the
        // frame and looks again; callers that do not yield on this coroutine carry on before that
        // second look.
        if (_vote != null)
        {
            mVoteType = _vote.GetComponent<CapitulateVoteType>();
            if (mVoteType == null)
            {
                yield return new WaitForEndOfFrame();
                mVoteType = _vote.GetComponent<CapitulateVoteType>();
            }

        }

    }

    #endregion

    #region HANDLER METHOD

    /// <summary>
    /// A coroutine runs synchronously up to its first yield, so each SetVoteType call usually
    /// updates mVoteType before the following Reset. That resets the index-1 group first and then
    /// the index-0 group, leaving index 0 active.
    /// </summary>
    private void ResetVoteTypeSate()
    {
        StartCoroutine(SetVoteType(1));
        if (mVoteType != null) mVoteType.Reset();

        StartCoroutine(SetVoteType(0));
        if (mVoteType != null) mVoteType.Reset();
    }

    private void UpdateShowPanel(CapitulateVoteParam param)
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // Ballots with an instance ID of zero or less are ignored entirely.
        int uInstanceID = param.charInstanceID;
        if (uInstanceID > 0)
        {
            if (uInstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
            {
                // A ballot cast by the local main hero switches the panel to the index-1 variant,
                // which may also replace mVoteType before the ballot is recorded.
                StartCoroutine(SetVoteType(1));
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

                // voteIndex is static and counts ballots from -1. Example in 2v2: the first ballot
                // makes it 0 and the second makes it 1, and 1 >= 2 - 1 ends the vote.
                bool voteComplete = false;
                if (CapitulateVoteType.voteIndex >= mTeamerCount - 1)
                {
                    voteComplete = true;
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_5v5)
                {
                    // In 5v5 a single refusal does not end the vote; a second one does.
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

    /// <summary>
    /// The proposer and the other players get different prompt strings; the second label always
    /// gets the same notice.
    /// </summary>
    private void ShowContents(bool bProposer)
    {
        if (mContent != null)
        {
            mContent.text = bProposer ? UIStringHelper.GetUIStringInfo((int)EXStringDefine.ENTER_CAPITY1) : UIStringHelper.GetUIStringInfo((int)EXStringDefine.ENTER_CAPITY);
        }
        if(mContent1 != null)
        {
            mContent1.text = UIStringHelper.GetUIStringInfo((int)EXStringDefine.CAPITY_NOTIFY);
        }
    }

    /// <summary>
    /// Only sends the request; the panel updates when the resulting NOTIFY_CAPITULATE_VOTE event
    /// arrives.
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
    /// The cast assumes the event payload is a CapitulateVoteParam; any other type throws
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
    /// Reached only through Hide. After the delay it clears the lights, resets the proposer flag,
    /// cancels the pending auto-hide and only then performs the real hide.
    /// </summary>
    private IEnumerator PlayHideAnimation(float time)
    {      
		yield return new WaitForSeconds(time);
        ResetVoteTypeSate();
        TSingleton<CapitulateSystem>.GetInstance().ResetProposer();
		StopCoroutine("AutoHide");
		base.Hide();
    }

    
    #endregion



}
