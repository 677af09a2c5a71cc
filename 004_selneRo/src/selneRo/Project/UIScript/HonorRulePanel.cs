/*
 * Shows the name and summoner icon of the player a PlayerHonorInfo refers to. Show(honorInfo)
 * stores the info and fills the widgets: when its PlayerID matches the local user's charId, the
 * values come from UserData, otherwise from the friend list. Each icon is first read from the
 * UIManager cache; on a miss a download is requested, and the completion callback reads the cache
 * again for the player id kept in iCharId. Awake takes Icon and Name from an XDataHonorRulePanel
 * component, when one is attached, before base setup runs.
 */
using PlayerUIManager;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.Others.HonorSystem;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.RemoteScript;

using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;

namespace selneRo.Project.UIScript
{
	public class HonorRulePanel : NGUIBasePanel
	{
		private PlayerHonorInfo mCurrentHonorInfo;
		/// <summary>
		/// Id of the player last filled in, read by the download callback; each new Show overwrites
		/// it, so a late download refreshes the icon for whoever is shown now.
		/// </summary>
		private int iCharId;


		public UITexture Icon;
	    public UILabel Name;

		public HonorRulePanel()
		{
			
		}

		public void Show(PlayerHonorInfo honorInfo)
		{
			Show();

			// Assigned after the base Show call, so the widgets are filled from the new info
			// rather than the previous one.
			mCurrentHonorInfo = honorInfo;
		    _InitWhenShow();
		}

		public override bool Hide()
		{
			return base.Hide();
		}

		private void _InitWhenShow()
		{
            _SetCharInfo();
		}

		private void _SetCharInfo()
		{
			if (mCurrentHonorInfo != null)
			{
				var userId = mCurrentHonorInfo.PlayerID;
				iCharId = userId;
				// The local player is matched by charId and never looked up in the friend list.
				if(userId == TSingleton<UserData>.GetInstance().charId)
				{
					if (Name != null)
					{
						var gs = Name.gameObject;
						if (!gs.activeSelf) gs.SetActive(true);
						Name.text = string.Format("{0}", TSingleton<UserData>.GetInstance().charName);
					}
					if (Icon != null)
					{
						var gs = Icon.gameObject;
						if (!gs.activeSelf) gs.SetActive(true);
				        var serverId = TSingleton<UserData>.GetInstance().serverId;
                        Texture2D playerSummoner = UIManager.Instance.GetSummonerIcon(serverId, TSingleton<UserData>.GetInstance().charHead.ToString());;
						if (null != playerSummoner) {
							Icon.mainTexture = playerSummoner;
						} else {
							// The requested file name is the head id plus ".jpg", while the cache
							// key is the bare id, as on the line above.
							TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverId, TSingleton<UserData>.GetInstance().charHead + ".jpg", new UnityAction<object>(_OnHttpDownloadComplete));
						}
					}
				}
				else
				{
					FriendData friendData = FriendSystem.Instance.GetFriendData(userId);
					// If the id is not a friend, nothing changes, so Name and Icon keep whatever
					// an earlier Show left in them.
					if (friendData != null)
					{
						if (Name != null)
						{
							var gs = Name.gameObject;
							if (!gs.activeSelf) gs.SetActive(true);
							Name.text = string.Format("{0}", friendData.FriendName);
						}
						if (Icon != null)
						{
							var gs = Icon.gameObject;
							if (!gs.activeSelf) gs.SetActive(true);
							var serverId = friendData.BelongServerID;
							Texture2D playerSummoner = UIManager.Instance.GetSummonerIcon(serverId, friendData.CharIcon.ToString());;
							if (null != playerSummoner) {
								Icon.mainTexture = playerSummoner;
							} else {
								TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverId, friendData.CharIcon + ".jpg", new UnityAction<object>(_OnHttpDownloadComplete));
							}
						}
					}
				}
			}
			else
			{
				// With no info both widgets are hidden; iCharId keeps its old value.
				if (Name != null)
				{
					var gs = Name.gameObject;
					if (gs.activeSelf) gs.SetActive(false);
				}

				if (Icon != null)
				{
					var gs = Icon.gameObject;
					if (gs.activeSelf) gs.SetActive(false);
				}
			}
		}

        /// <summary>
        /// The parameter is ignored; the icon is found again from iCharId, and a cache miss leaves
        /// the current texture unchanged.
        /// </summary>
        private void _OnHttpDownloadComplete(object param)
        {
            if ( iCharId == TSingleton<UserData>.GetInstance().charId) {
                // 自己的头像下载完成.需要刷新一下
                if (Icon != null) {
                    var serverId = TSingleton<UserData>.GetInstance().serverId;
                    Texture2D playerSummoner = UIManager.Instance.GetSummonerIcon(serverId, TSingleton<UserData>.GetInstance().charHead.ToString());
                    if (null != playerSummoner) {
                        Icon.mainTexture = playerSummoner;
                    }
                }
            } else {
                FriendData friendData = FriendSystem.Instance.GetFriendData(iCharId);
                if (friendData != null && Icon != null) {
                    var serverId = friendData.BelongServerID;
                    Texture2D playerSummoner = UIManager.Instance.GetSummonerIcon(serverId, friendData.CharIcon.ToString());
                    if (null != playerSummoner) {
                        Icon.mainTexture = playerSummoner;
                    }
                }
            }
        }

	    protected override void Awake()
	    {
	        // The data component's enabled flag is copied onto this panel too.
	        var dataScript = GetComponent<XDataHonorRulePanel>();
	        if (dataScript != null)
	        {
	            enabled = dataScript.enabled;
	            Icon = dataScript.Icon;
	            Name = dataScript.Name;
	        }
	        base.Awake();
	    }
	}
}
