/*
 * Fills one row of a corps member list from a CorpsMemberInfo and turns a click on that row into
 * an invite. Awake copies widget references from the XDataLeagueCorpsPlayerItem component.
 * ShowItemInfo stores the member's charID, serverID and joined flag, and draws the icon, frame,
 * name, state and self highlight. OnClick then reads that stored state. In corps team mode, a room
 * owner's click on an unjoined row raises a group-action event. In other modes, a click adds the
 * player to the match in LeagueSelectPlayersPanel.matchID when the local user may invite.
 */
using UnityEngine;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using cybeZo;

public class LeagueCorpsPlayerItem : MonoBehaviour
{
	private UITexture mIconTex;

	private UITexture mFrameTex;

	private UILabel mNameLabel;

	private UILabel mStateLabel;

	private GameObject mJoinedObj;

	private GameObject mSelfBgObj;

	/// <summary>
	/// Set by every ShowItemInfo call, including a null member; OnClick does nothing for a row
	/// while this is true.
	/// </summary>
	private bool mIsJoined;

	public int charID
	{
		get;
		private set;
	}

	public int serverID
	{
		get;
		private set;
	}

	private void Awake()
	{
		// Widget references come only from this component; without it every widget field stays
		// null and ShowItemInfo's null checks skip each widget.
		XDataLeagueCorpsPlayerItem xData = base.GetComponent<XDataLeagueCorpsPlayerItem>();
		if (null != xData)
		{
			base.enabled = xData.enabled;
			this.mIconTex = xData.icon;
			this.mFrameTex = xData.frame;
			this.mNameLabel = xData.name;
			this.mJoinedObj = xData.joined;
			this.mStateLabel = xData.state;
			this.mSelfBgObj = xData.selfBg;
		}
	}

	public void ShowItemInfo(CorpsMemberInfo member, bool bJoined)
	{
		if (member != null)
		{
			this.charID = member.charID;
			this.serverID = member.serverID;
			// The first call takes a callback, which calls GetCharIcon again without one to read
			// the loaded texture; the mIconTex check covers a row destroyed before the callback
			// fires.
			TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(member.serverID, member.icon, delegate(object obj)
			{
				if (this.mIconTex)
				{
					this.mIconTex.mainTexture = TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(member.serverID, member.icon);
				}
			});
			if (this.mFrameTex)
			{
				this.mFrameTex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(member.headFrameID);
			}
			if (this.mNameLabel)
			{
				this.mNameLabel.text = member.name;
			}
			if (this.mStateLabel)
			{
				this.mStateLabel.text = EnumHelper.CorpsMemberStateToString(member.state);
				// In corps team mode a joined row shows a fixed string in place of the member's
				// state.
				if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.TeamModeCorps)
				{
					if (bJoined)
					{
						this.mStateLabel.text = UIHelper.getString(385);
					}
				}
			}
			if (this.mSelfBgObj)
			{
				// Only the row whose member is the local character gets the self background.
				this.mSelfBgObj.SetActive(member.charID == TSingleton<UserData>.GetInstance().charId);
			}
		}
		// Applied even when member is null; charID and serverID then keep the values from the
		// previous call.
		this.mIsJoined = bJoined;
		if (this.mJoinedObj)
		{
			this.mJoinedObj.SetActive(bJoined);
		}
	}

	private void OnClick()
	{
		if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.TeamModeCorps && TSingleton<GroupInviteDataMgr>.GetInstance().isOwner && !this.mIsJoined)
		{
			this.InviteCorpsRoom();
		}
		else if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode != CombatTeamMode.TeamModeCorps && this.CanInvite() && !this.mIsJoined)
		{
			TSingleton<selneRo.GameLogic.Others.LeagueSystem.LeagueSystem>.GetInstance().matchMgr.SetMatchPlayer(LeagueSelectPlayersPanel.matchID, true, this.charID, this.serverID);
		}
	}

	private bool CanInvite()
	{
		int matchLeaderID = TSingleton<selneRo.GameLogic.Others.LeagueSystem.LeagueSystem>.GetInstance().matchMgr.GetMatchLeaderID(LeagueSelectPlayersPanel.matchID);
		// A leader ID of 0 means no leader is set, so anyone may invite; otherwise only the leader
		// may. Example: leader 0 gives true, leader equal to our charId gives true, any other id
		// gives false.
		return matchLeaderID == 0 || matchLeaderID == TSingleton<UserData>.GetInstance().charId;
	}

	private void InviteCorpsRoom()
	{
		// Packs this row's ids with the current combat map and team modes, then hands the struct
		// to listeners of the group-action-change event.
		GroupModeInfo groupData = default(GroupModeInfo);
		groupData.CharID = this.charID;
		groupData.ServerID = this.serverID;
		groupData.MapMode = TSingleton<CombatDataRemoteManager>.GetInstance().MapMode;
		groupData.TeamMode = TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode;
		TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_GROUP_ACTION_CHANGE, groupData);
	}
}
