/*
 * One row of a player ranking list: avatar, country flag, head frame, rank, name, honour or ladder
 * value, medal, and a detail section that opens and closes with wins, matches and overall rank.
 * Awake finds child widgets by fixed path names and reads the extra open height from an
 * XDataHonorItem. ShowItemInfo fills the row from an HonorItemParam, picks the medal source by
 * rank type and hands the medal and stars to a sibling HonorInfoDisplay. A click toggles the
 * detail section and closes other open rows through a broadcast to the parent's children. It then
 * resizes the row through DynamicScrollItem and asks the enclosing HonorPanel to reposition.
 */
using selneRo;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.Others.HonorSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.UIScript;
using cybeZo;
using UnityEngine;

public class HonorItem : MonoBehaviour
{
	/// <summary>
	/// Set by ShowItemInfo; charID and serverID are set by ShowBaseInfo and later drive the friend
	/// info request on click.
	/// </summary>
	public PlayerHonorInfo honorInfo { get; private set; }
	public int charID { get; private set; }
	public int serverID { get; private set; }

	public const int TOP_RANK = 3;

	private Color mTopRankClr = Color.white;
	/// <summary>
	/// Grey used for sort ranks above TOP_RANK.
	/// </summary>
	private Color mOtherRankClr = new Color(123f / 255, 123f / 255, 123f / 255);
	/// <summary>
	/// Height the row gains while the detail section is open; it is passed negated to
	/// DynamicScrollItem.
	/// </summary>
	private float mExtraHeight;
	private bool mIsOpen;

	private GameObject mHonorObj;
	private GameObject mGodObj;
	private GameObject mDescObj;
	private GameObject mLineObj;
	private UILabel mGodLabel;
	private GameObject mBgObj;
	private UITexture mIconTex;
	private UITexture mHeadFrameTex;
	private UILabel mSortRankLabel;
	private UILabel mNameLabel;
	private UISprite mCountryIcon;
	private UILabel mHonorLabel;
	private UILabel mWinTimeLabel;
	private UILabel mTotalTimeLabel;
	private UILabel mTotalRankLabel;
	private HonorPanel mHonorPanel;
	private DynamicScrollItem mDynamicItem;

	private HonorInfoManager mHonorInfoMgr;
	private HonorInfoDisplay mInfoDisplay;
	/// <summary>
	/// Raised on each fill of the row; an avatar download callback applies its texture only if the
	/// count it captured is still current.
	/// </summary>
	private int mIconRequestSeq;

	private void Awake()
	{
		var data = GetComponent<XDataHonorItem>();
		if (data != null)
		{
			enabled = data.enabled;
			mExtraHeight = data.extraHeight;
		}

		Init();
	}

	private void Init()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		var trans = transform;
		var node = trans.Find("Bg");
		if (node)
			this.mBgObj = node.gameObject;
		node = trans.Find("Label_Name");
        if (node)
			this.mNameLabel = node.GetComponent<UILabel>();
		node = trans.Find("CountryIcon");
		if (node)
			this.mCountryIcon = node.GetComponent<UISprite>();
		node = trans.Find("Texture_Icon");
        if (node)
			this.mIconTex = node.GetComponent<UITexture>();
		node = trans.Find("Texture_Icon/HeadFrame");
        if (node)
			this.mHeadFrameTex = node.GetComponent<UITexture>();
		node = trans.Find("Label_HonorRank");
        if (node)
			this.mSortRankLabel = node.GetComponent<UILabel>();
		node = trans.Find("Honor");
        if (node)
        {
			mHonorObj = node.gameObject;
			mHonorLabel = node.Find("Label_Honor").GetComponent<UILabel>();
		}
		node = trans.Find("God");
        if (node)
        {
			mGodObj = node.gameObject;
			mGodLabel = node.Find("Label_Honor").GetComponent<UILabel>();
		}
		node = trans.Find("Desc/Win_Num");
        if (node)
			mWinTimeLabel = node.GetComponent<UILabel>();
		node = trans.Find("Desc/Match_Num");
        if (node)
			mTotalTimeLabel = node.GetComponent<UILabel>();
		node = trans.Find("Desc/Rank_Num");
        if (node)
			mTotalRankLabel = node.GetComponent<UILabel>();
		node = trans.Find("Desc");
        if (node)
			mDescObj = node.gameObject;
		node = trans.Find("Line");
        if (node)
			mLineObj = node.gameObject;
	}

	public void ShowItemInfo(HonorItemParam param)
	{
        if (mHonorPanel == null)
            mHonorPanel = NGUITools.FindInParents<HonorPanel>(gameObject);

		honorInfo = param.data;
		// The sort rank is padded to four digits, e.g. 7 becomes 0007, so string order matches
		// numeric order for ranks up to 9999.
		this.gameObject.name = honorInfo.SortRank.ToString("D4");

		ShowBaseInfo(honorInfo.PlayerID, honorInfo.ServerID, honorInfo.PlayerName, honorInfo.IconID,
			honorInfo.HeadFrameID, honorInfo.Honor, honorInfo.SortRank, honorInfo.CountryID, param.type);
		// Total matches are wins plus losses, e.g. 12 wins and 8 losses show 20.
		ShowDetailInfo(honorInfo.WinTimes, honorInfo.WinTimes + honorInfo.LoseTimes, honorInfo.HonorRank);
	}

	public void ShowBaseInfo(int charId, int serverId, string name, int iconId, int frameId,
		int honorValue, int sortRank, int countryID, PlayerRankTypeDefine rankType)
	{
		SetBaseInfo(charId, serverId, name, iconId, frameId, honorValue, sortRank, countryID, rankType);
		this.charID = charId;
		this.serverID = serverId;
	}

	public void ShowDetailInfo(int winTime, int totalTime, int rank)
	{
		SetDetailInfo(winTime, totalTime, rank);
	}

	private void SetBaseInfo(int charId, int serverId, string name, int iconId, int frameId,
		int honorValue, int sortRank, int countryID, PlayerRankTypeDefine rankType)
	{
		bool bSelf = false;
		// The own player's row is told apart by char id alone, and SetBackground shows the Bg
		// object only for that row.
		if (charId == TSingleton<UserData>.GetInstance().charId)
		{
			bSelf = true;
		}

		SetBackground(bSelf);
		// The count rises on every call, even when no download starts, so any later fill makes
		// earlier pending callbacks stale. For example, fill 1 takes 1 and starts a request, the
		// row is refilled as 2, and callback 1 sees 1 != 2 and drops its texture.
		int iconSeq = ++mIconRequestSeq;

		// Icon ids of 0 or less leave the icon texture unchanged, so a reused row keeps its
		// previous avatar.
		if ((mIconTex != null) && (iconId > 0))
        {
            string IconName = iconId.ToString();
			Texture2D texIcon = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, IconName);
            if (texIcon != null)
            {
                // The outgoing texture is passed to DestroyTexture2D before the new one is
                // assigned.
                PlayerUIManager.UIManager.Instance.DestroyTexture2D(mIconTex.mainTexture);
                mIconTex.mainTexture = texIcon; 
            }
            else
            {
                // When the icon is not cached it is requested as "<id>.jpg"; the callback checks
                // that the texture widget still exists and that the row has not been filled again
                // since, as the row may be gone or reused by then.
                TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverId, (IconName + ".jpg"),
                    (object arg) =>
                    {
                        if (mIconTex && iconSeq == mIconRequestSeq)
                        {
                            Texture2D texIconDown = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, IconName);
                            if (texIconDown)
                            {
                                PlayerUIManager.UIManager.Instance.DestroyTexture2D(mIconTex.mainTexture);
                                mIconTex.mainTexture = texIconDown;
                            }
                        }
                    }
                );
            }
        }

		if (mCountryIcon)
		{
			CountryFlag.SetCountryFlag(mCountryIcon, countryID);
		}

		if (mHeadFrameTex)
		{
			mHeadFrameTex.mainTexture = (TextureResMgr.Instance.GetShapeFrameTex(frameId));
		}

		if (mSortRankLabel)
		{
            mSortRankLabel.text = sortRank.ToString();
			SetRankColor(mSortRankLabel, sortRank);
		}

		if (mNameLabel)
		{
			mNameLabel.text = name;
		}

		// The Honor type shows the honour value and looks up its medal by that value. The two
		// ladder types show the value under the God node and draw a medal only when the panel is
		// known. Any other rank type leaves these nodes and the medal as they were.
		if (rankType == PlayerRankTypeDefine.PRTD_Honor)
		{
			mGodObj.SetActive(false);
			mHonorObj.SetActive(true);

			if (mHonorLabel)
				mHonorLabel.text = honorValue.ToString();
			SetHonorIcon(TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(honorValue), rankType);
		}
		else if (rankType == PlayerRankTypeDefine.PRTD_Ladder)
		{
			mGodObj.SetActive(true);
			mHonorObj.SetActive(false);

			if (mGodLabel)
				mGodLabel.text = honorValue.ToString();

			PlayerHonorData data = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(honorValue);
			if (data != null && mHonorPanel != null)
			{
				SetHonorIcon(data, rankType);
			}
		}
		else if (rankType == PlayerRankTypeDefine.PRTD_33ladder)
		{
			mGodObj.SetActive(true);
			mHonorObj.SetActive(false);

			if (mGodLabel)
				mGodLabel.text = honorValue.ToString();

			PlayerHonorData data = TSingleton<PlayerHonorDataManager>.GetInstance().Get33LadderDataByValue(honorValue);
			if (data != null && mHonorPanel != null)
			{
				// On the LadderKing and Ladder pages, a top-ranked entry gets the shared legend
				// medal with no star image; the top-rank test receives the level, the sort rank,
				// 100 and the type.
				if (mHonorPanel.currentHonorPage == HonorPanel.HonorPage.LadderKing || mHonorPanel.currentHonorPage == HonorPanel.HonorPage.Ladder)
                {
					if (HonorHelper.IsTopRank(data.HonorLevel, sortRank, 100, rankType))
                    {
						SetHonorIcon(HonorImageManager.Instance.ladderLegendMedal, string.Empty, data.HonorLevel);
                    }
					else
						SetHonorIcon(data, rankType);
				}
				else
					SetHonorIcon(data, rankType);
            }
		}
	}

	private void SetDetailInfo(int winTime, int totalTime, int rank)
	{
		if (mWinTimeLabel)
		{
			mWinTimeLabel.text = winTime.ToString();
		}
		if (mTotalTimeLabel)
		{
			mTotalTimeLabel.text = totalTime.ToString();
		}
		if (mTotalRankLabel)
		{
			string str = string.Empty;
			// Rank 0 or below shows a text entry from UIHelper instead of a number.
			if (rank <= 0)
				str = UIHelper.getString(115);
			else
				str = rank.ToString();
			mTotalRankLabel.text = str;
		}
	}

	private void SetBackground(bool bSelf)
	{
		if (mBgObj)
			NGUITools.SetActive(mBgObj, bSelf);
	}

	private void SetRankColor(UILabel lb, int sortRank)
	{
		if (lb)
		{
			// Ranks 1 to 3 are white and higher ranks are grey; 0 or a negative rank leaves the
			// label's colour as it was, which on a reused row is the previous colour.
			if (sortRank > 0 && sortRank <= TOP_RANK)
			{
				lb.color = mTopRankClr;
			}
			else if (sortRank > TOP_RANK)
			{
				lb.color = mOtherRankClr;
			}
		}
    }

	private void SetHonorIcon(PlayerHonorData data, PlayerRankTypeDefine rankType)
	{
		if (data == null)
			return;
        // The HonorInfoDisplay is fetched from the same object on first use; without one, no medal
        // is drawn.
        if (mInfoDisplay == null)
        {
            mInfoDisplay = GetComponent<HonorInfoDisplay>();
        }
        if (mInfoDisplay != null)
        {
            mInfoDisplay.ShowInfo(data, rankType);

			// Honour medals are sized 256 by 256 and ladder medals 128 by 256, after ShowInfo, so
			// the size set here is the one that stays.
			if (rankType == PlayerRankTypeDefine.PRTD_Honor)
				mInfoDisplay.MakeMedalSize(256, 256);
			else
				mInfoDisplay.MakeMedalSize(128, 256);
        }
    }

    private void SetHonorIcon(string medalName, string starName, int honorLevel)
    {
        if (mInfoDisplay == null)
        {
            mInfoDisplay = GetComponent<HonorInfoDisplay>();
        }
        if (mInfoDisplay != null)
        {
            mInfoDisplay.ShowInfo(medalName, starName, honorLevel);
            mInfoDisplay.MakeMedalSize(128, 256);
        }
    }

	private void OnClick()
	{
		// The new state is applied to this row before the broadcast, and UpdateItemState ignores
		// the sender, so only other open rows close.
		mIsOpen = !mIsOpen;
		if (mIsOpen)
		{
			RequestDetailInfo();
		}
		SetItemState(mIsOpen);
		// BroadcastMessage reaches the parent and all its descendants; DontRequireReceiver stops
		// children without UpdateItemState from raising an error.
		this.transform.parent.BroadcastMessage("UpdateItemState", this.gameObject, SendMessageOptions.DontRequireReceiver);

        if (mHonorPanel == null)
            mHonorPanel = NGUITools.FindInParents<HonorPanel>(gameObject);

        if (mHonorPanel)
            mHonorPanel.Reposition();
    }

    void RequestDetailInfo()
    {
        if(mHonorPanel != null)
        {
            if (mHonorPanel.currentHonorPage == HonorPanel.HonorPage.Honor ||
                mHonorPanel.currentHonorPage == HonorPanel.HonorPage.God ||
                mHonorPanel.currentHonorPage == HonorPanel.HonorPage.Ladder)
            {
                // Detail requests go out only on the Honor, God and Ladder pages and never for the
                // player's own row.
                if (charID != TSingleton<UserData>.GetInstance().charId)
                {
                    FriendSystem.Instance.RequestFriendSpecificInfo(charID, serverID);
                }
            }
        }
		
    }

	void UpdateItemState(GameObject go)
	{
		// Closes this row when another row was clicked; the clicked row repositions the panel
		// afterwards.
		if (go != this.gameObject && mIsOpen)
		{
			mIsOpen = !mIsOpen;
			SetItemState(mIsOpen);
		}
	}

	void SetItemState(bool bOpen)
	{
		NGUITools.SetActive(mDescObj, bOpen);
		NGUITools.SetActive(mLineObj, !bOpen);
		SetExtraHeight(bOpen);
    }

	void SetExtraHeight(bool bActive)
	{
        if (mDynamicItem == null)
            mDynamicItem = GetComponent<DynamicScrollItem>();
		if (mDynamicItem != null)
		{
			// Opening passes the negated extra height; closing calls Reset on the scroll item.
			if (bActive)
				mDynamicItem.SetExtraParam(mExtraHeight * -1);
			else
				mDynamicItem.Reset();
		}
	}

	public void Reset()
	{
		// Layout work runs only if the row was open, but the flag is cleared either way.
		if (mIsOpen)
		{
			SetItemState(false);
            if (mHonorPanel)
                mHonorPanel.Reposition();
		}
		mIsOpen = false;
	}
}
