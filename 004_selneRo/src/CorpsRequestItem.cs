/*
 * Shows one row of a corps request list: either a player's application to join or an invitation
 * from a corps, and forwards the row's agree and refuse clicks to the corps system. Awake copies
 * widget references from an XDataCorpsRequestItem component on the same object, then attaches the
 * click handlers to the two buttons. ShowApplyItemInfo or ShowInviteItemInfo then fills the row
 * and sets the type and IDs that the click handlers read. The type decides whether a click settles
 * an application by character and server ID or an invitation by corps ID.
 */
using UnityEngine;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.DataManager.HonorData;
using cybeZo;


public class CorpsRequestItem: MonoBehaviour {
	public UISprite countryIcon;
	UITexture mIconTex;
	UITexture mHeadFrameTex;
	UILabel mNameLabel;
	UILabel mDescLabel;
	GameObject mHonorObj;
	GameObject mCorpsObj;

	HonorInfoManager mHonorInfoMgr;


	public int charID { get; private set; }
	public int serverID { get; private set; }
	public int corpsID { get; private set; }

	public  CorpsDefine.RequestCorpsType type { get; private set; }


	void Awake() {
		XDataCorpsRequestItem xItem = GetComponent<XDataCorpsRequestItem> ();
		if (xItem != null) {
			// The component's enabled state follows the data holder's. Without a holder, every
			// widget reference stays null and the show methods skip the widgets.
			enabled = xItem.enabled;
			mIconTex = xItem.icon;
			mHeadFrameTex = xItem.headFrame;
			mNameLabel = xItem.name;
			mDescLabel = xItem.desc;
			mHonorObj = xItem.honor;
			mCorpsObj = xItem.corps;

			countryIcon = xItem.countryIcon;
		}
		Init ();
	}

	void Init() {
		InitComponent ();
	}

	void InitComponent() {
		Transform tran = transform;

		// A missing child leaves that button without a handler and raises no error.
		Transform trans = tran.Find ("Item/AgreenButton");
		if (trans) {
			// Assigning with = replaces any earlier click delegate on that listener.
			UIEventListener.Get (trans.gameObject).onClick 	= OnClickAgree;
		}
		trans = tran.Find ("Item/RefuseButton");
		if (trans) {
			UIEventListener.Get (trans.gameObject).onClick 	= OnClickRefuse;
		}
	}

	/// <summary>
	/// Apply mode shows the honor panel and hides the corps panel. It does not set corpsID, which
	/// keeps any earlier value.
	/// </summary>
	public void ShowApplyItemInfo(int charId,int serverId, string name, int icon, int headFrame, int honor, int countryID) {
		this.charID = charId;
		this.serverID = serverId;

		this.type = CorpsDefine.RequestCorpsType.Apply;

		if (mHonorObj) {
			mHonorObj.SetActive(true);
		}
		if (mCorpsObj) {
			mCorpsObj.SetActive(false);
		}
		CountryFlag.SetCountryFlag(countryIcon, countryID);

		if (mIconTex != null) {
            // The icon request takes a callback. The callback ignores its argument and fetches the
            // texture again from the manager with the same serverId and icon.
            cybeZo.TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(serverId, icon, (obj) =>
            {
                mIconTex.mainTexture = cybeZo.TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(serverId, icon);
			});
		}
		if(mHeadFrameTex){
			mHeadFrameTex.mainTexture = selneRo.Project.Assets.Scripts.UIDataManager.TextureResMgr.Instance.GetShapeFrameTex(headFrame);
		}
		if (mNameLabel != null) {
			mNameLabel.text = name;
		}
		// If no level data matches the honor value, the honor widgets keep their previous
		// contents.
		var dataHonor = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(honor);
		if (dataHonor != null) {
			SetHonorIcon(dataHonor);
		}
		if (mDescLabel) {
            mDescLabel.text = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(744);
		}
	}
	void SetHonorIcon(PlayerHonorData honorData){
		if (honorData == null) {
			Debug.LogError ("The honor data is null!");
			return;
		}
		// The HonorInfoManager is looked up once and cached. If none exists, the honor display is
		// left unchanged and no error is logged.
		if (mHonorInfoMgr == null) {
			mHonorInfoMgr = GetComponent<HonorInfoManager>();
		}
		if(mHonorInfoMgr != null){
			mHonorInfoMgr.UpdateHonorInfo(honorData,PlayerRankTypeDefine.JJC);
		}
	}
	public void ShowInviteItemInfo(int charId,int serverId, string name, int icon,int headFrame, CorpsInfo corps) {
		this.type = CorpsDefine.RequestCorpsType.Invite;
		this.charID = charId;
		this.serverID = serverId;

		// A null corps returns after type, charID and serverID are set, with no widgets updated.
		if (corps == null) {
			Debug.LogError ("The corps is null!");
			return;
		}
		this.corpsID = corps.corpsID;

		if (mHonorObj) {
			mHonorObj.SetActive(false);
		}
		if (mCorpsObj) {
			mCorpsObj.SetActive(true);
		}
		if (mIconTex != null) {
            cybeZo.TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(serverId, icon, (obj) =>
            {
                mIconTex.mainTexture = cybeZo.TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(serverId, icon);
			});
		}
		if(mHeadFrameTex){
			mHeadFrameTex.mainTexture = selneRo.Project.Assets.Scripts.UIDataManager.TextureResMgr.Instance.GetShapeFrameTex(headFrame);
		}
		if (mNameLabel != null) {
			mNameLabel.text = name;
		}
		if (mDescLabel) {
			// Only the corps name is inserted into the fixed description text.
			mDescLabel.text = string.Format("邀请加入{0}战队",corps.name);
		}
	}

	void OnClickAgree(GameObject go){
		// The enum type picks the request: applications need the applicant's character and server
		// IDs, while invitations need only the inviting corps ID.
		if (type == CorpsDefine.RequestCorpsType.Apply) {
			TSingleton<CorpsSystem>.GetInstance ().DealApply (charID, serverID, CorpsDefine.DealRequstType.Accept);
		} else if (type == CorpsDefine.RequestCorpsType.Invite) {
			TSingleton<CorpsSystem>.GetInstance ().inviteMgr.DealInvite (corpsID, CorpsDefine.DealRequstType.Accept);
		}
	}

	void OnClickRefuse(GameObject go) {
		if (type == CorpsDefine.RequestCorpsType.Apply) {
			TSingleton<CorpsSystem>.GetInstance ().DealApply (charID, serverID, CorpsDefine.DealRequstType.Refuse);
		} else if (type == CorpsDefine.RequestCorpsType.Invite) {
			TSingleton<CorpsSystem>.GetInstance ().inviteMgr.DealInvite (corpsID, CorpsDefine.DealRequstType.Refuse);
		}
	}





}
