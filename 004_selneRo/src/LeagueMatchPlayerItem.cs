/*
 * Drives one player slot in the team-selection list for a league match. The slot shows an empty
 * state or a filled state for a character id, and a kick button. ShowPlayerInfo is the entry
 * point. On its first call it waits one frame, then ShowMatchPlayerInfo sets up the kick button
 * and the ready label. How it does this depends on whether the combat team mode is Friend or
 * league. Icon, frame and name come from the player's own corps member list. KickMatchPlayer sends
 * the removal through the friend-group UI event or the league match manager, using the same mode
 * split.
 */
using UnityEngine;
using System.Collections;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript;

/// <summary>
/// 联赛玩家选择小队单个选手
/// </summary>
public class LeagueMatchPlayerItem : MonoBehaviour {

    /// <summary>
    /// Id of the character shown in this slot; 0 means the slot is empty, which Reset enforces.
    /// </summary>
    public int charID { get; private set; }
	/// <summary>
	/// Server id copied from the corps member record on the last successful lookup; KickMatchPlayer
	/// passes it along with charID.
	/// </summary>
	public int serverID{get;private set;}
    //子物体
    private GameObject mNoPlayerObj;
    private GameObject mHasPlayerObj;
    private UITexture mIconTex;
    private UITexture mFrameTex;
    private UILabel mNameLabel;
    private GameObject mCloseObj;
	/// <summary>
	/// Ready flag, recomputed on each filled display in Friend mode and cleared by Reset.
	/// </summary>
	private bool isReady =false;//是否准备
    /// <summary>
    /// Set by DelayInit; until then ShowPlayerInfo defers drawing by one frame.
    /// </summary>
    private bool mIsInit = false;

	/// <summary>
	/// References come from the XData component on the same object, and the enabled state mirrors
	/// it; without that component every child stays null and each use below is skipped by its null
	/// check.
	/// </summary>
	private void Awake()
    {
        XDataLeagueMatchPlayerItem dataSource = this.GetComponent<XDataLeagueMatchPlayerItem>();
		if(dataSource!=null)
        {
			base.enabled = dataSource.enabled;
			mNoPlayerObj = dataSource.noPlayer;
            mHasPlayerObj = dataSource.hasPlayer;
            mIconTex = dataSource.icon;
            mFrameTex = dataSource.frame;
            mNameLabel = dataSource.name;
            mCloseObj = dataSource.close;
        }
        Init();	
	}

    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        if (mCloseObj != null)
        {
            UIEventListener.Get(mCloseObj).onClick = OnClickKick;
        }
    }

    /// <summary>
    /// DelayInit reads charID when it runs, not when it was started, so it draws the most recent id
    /// passed to ShowPlayerInfo before the frame ended.
    /// </summary>
    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        mIsInit = true;
        ShowMatchPlayerInfo(charID);
    }

    /// <summary>
    /// Stores the id first so both the deferred and the immediate path draw the same slot.
    /// </summary>
    public void ShowPlayerInfo(int charId)
    {
        charID = charId;
        if (!mIsInit)
        {
            StartCoroutine("DelayInit");
        }
        else
        {
            ShowMatchPlayerInfo(charID);
        }
    }

    /// <summary>
    /// Looks up the label under "Have/State/Label" on each call rather than caching it; if that
    /// child or its UILabel is missing, nothing changes.
    /// </summary>
    public void ShowPlayReadyInfo(bool isReady)
    {
        Transform tResult = this.transform.FindChild("Have/State/Label");
        UILabel tRuslt = null;
        if (tResult)
        {
            tRuslt = tResult.GetComponent<UILabel>();
        }

        if (isReady)
        {
            if (tRuslt)
            {
                tRuslt.text = UIHelper.getString(143);
            }

        }
        else
        {
            if (tRuslt)
            {
                tRuslt.text = UIHelper.getString(457);
            }
        }
    }

    public void ShowMatchPlayerInfo(int charId)
    {
        // Any id of 0 or below goes to Reset, so a negative id empties the slot too.
        if (charId > 0)
        {
            if (mNoPlayerObj)
            {
                mNoPlayerObj.SetActive(false);
            }

            if (mHasPlayerObj)
            {
                mHasPlayerObj.SetActive(true);
            }

            // In Friend mode the kick button appears only for the group owner and never on the
            // owner's own slot.
            if (CombatDataRemoteManager.GetInstance().TeamMode== CombatTeamMode.Friend)
            {
                if (GroupInviteDataMgr.GetInstance().isOwner && charId != UserData.GetInstance().charId)
                {
                    if (mCloseObj)
                    {
                        mCloseObj.SetActive(true);
                    }
                }
                else
                {
                    if (mCloseObj)
                    {
                        mCloseObj.SetActive(false);
                    }
                }

                GroupInviteDataMgr.InTeamPlayerInfo info = null;
                if (GroupInviteDataMgr.GetInstance().DictInTeamPlayerInfo.ContainsKey(charId))
                {
                    info = GroupInviteDataMgr.GetInstance().DictInTeamPlayerInfo[charId];
                }

                // The current teammate id counts as ready even with no ready entry. The flag is
                // worked out again on each call.
                isReady = (info != null && info.isReady) || MsgInviteDataMgr.GetInstance().CurTeamnerId == charId;
                ShowPlayReadyInfo(isReady);
            }
            else
            {
                // In league mode the local player may kick others when they are the match leader
                // or when no leader is set (id 0). For example, with leader 0 every slot except
                // the local player's own shows the button.
                int tLeaderId = LeagueSystem.GetInstance().matchMgr.GetMatchLeaderID(LeagueSelectPlayersPanel.matchID);
                if (tLeaderId == UserData.GetInstance().charId || tLeaderId == 0)//队长
                {
                    if (charId != UserData.GetInstance().charId)//不是本人可以踢人
                    {
                        if (mCloseObj)
                        {
                            mCloseObj.SetActive(true);
                        }
                    }
                    else
                    {
                        if (mCloseObj)
                        {
                            mCloseObj.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (mCloseObj)
                    {
                        mCloseObj.SetActive(false);
                    }
                }

                // League mode always shows the ready text, whatever the player's state.
                ShowPlayReadyInfo(true);

            }
            // The lookup is limited to the local player's corps; if the id is not a member there,
            // the icon, frame, name and serverID keep whatever they showed before.
            CorpsMemberInfo member = CorpsSystem.GetInstance().GetCorpsMemberInfo(CorpsSystem.GetInstance().myCorpsID, charId);
            if (member != null)
            {
				serverID = member.serverID;
                // The icon may load later; the callback reads the texture again and skips the
                // assignment if the texture component has been destroyed or the slot shows
                // another member by then.
                SummonerIconMgr.GetInstance().GetCharIcon(member.serverID,member.icon, delegate(object obj)
                {
                    if (mIconTex && charID == charId)
                    {
                        mIconTex.mainTexture = SummonerIconMgr.GetInstance().GetCharIcon(member.serverID, member.icon);
                    }
                });
                if (mFrameTex)
                {
                    mFrameTex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(member.headFrameID);
                }
                if (mNameLabel)
                {
                    mNameLabel.text = member.name;
                }
            }
        }
        else
        {
            Reset();
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        if (mNoPlayerObj)
        {
            mNoPlayerObj.SetActive(true);
        }

        if (mHasPlayerObj)
        {
            mHasPlayerObj.SetActive(false);
        }

        if (mIconTex)
        {
            mIconTex.mainTexture = null;
        }

        if (mFrameTex)
        {
            mFrameTex.mainTexture = null;
        }

        if (mNameLabel)
        {
            mNameLabel.text = string.Empty;
        }

        isReady = false;
		
        ShowPlayReadyInfo(isReady);
        // Cleared last, so any icon callback still pending for the old id fails its charID check,
        // and KickMatchPlayer does nothing for this slot.
        charID = 0;
    }

    void OnClickKick(GameObject go)
    {
        KickMatchPlayer();
    }

    /// <summary>
    /// 移除参赛队员
    /// </summary>
    public void KickMatchPlayer()
    {
        // Does nothing for an empty slot.
        if (charID > 0)
        {
            // Group owners in Friend mode ask the friend kick logic through a UI event. Everyone
            // else goes through the league match manager with false, for the match currently held
            // by LeagueSelectPlayersPanel.
            if (CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.Friend && GroupInviteDataMgr.GetInstance().isOwner)
            {
                UILogicManager.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Event_ReqSingleFriendKick,charID);
            }
            else
            {
                LeagueSystem.GetInstance().matchMgr.SetMatchPlayer(LeagueSelectPlayersPanel.matchID, false, charID, serverID);
            }
        }
    }
}
