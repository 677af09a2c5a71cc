/*
 * Shows one friend as a selectable entry. Awake takes widget references from XDataShareFriendItem,
 * and UpdateItemInfo fills the name, head icon, frame, online-status markers and country flag for
 * a FriendData. UpdateItemInfo also registers a property callback so status changes redraw the
 * markers, and OnDestroy unregisters it for the friend last shown. Clicking toggles isSelect and
 * its highlight, which other code can read to know which friends were picked.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.RemoteScript;

namespace selneRo.Project.UIScript
{
	public class ShareFriendItem : MonoBehaviour
	{
		public UILabel lbFriendName;
		public UITexture texFriendHead;
		public UITexture texHeadFrame;
		public GameObject objOffLineState;
		public GameObject objSpareState;
		public GameObject objInGameState;
		public GameObject objSelectHighlight;
        private UISprite countryIcon;
		public FriendData friend;
		public bool isSelect = false;

        private void Awake()
        {
            XDataShareFriendItem bind = GetComponent<XDataShareFriendItem>();
            if (bind != null)
            {
                this.enabled = bind.enabled;
                lbFriendName = bind.lbFriendName;
                texFriendHead = bind.texFriendHead;
                texHeadFrame = bind.texHeadFrame;
                objOffLineState = bind.objOffLineState;
                objSpareState = bind.objSpareState;
                objInGameState = bind.objInGameState;
                objSelectHighlight = bind.objSelectHighlight;
                countryIcon = bind.countryIcon;
            }
        }

        private void OnDestroy()
        {
            RemoveFriendListener();
        }

        public void UpdateItemInfo(FriendData data)
		{
			friend = data;
			// Selection is cleared on every fill, so a reused item starts unselected with no highlight.
			isSelect = false;
			objSelectHighlight.SetActive(false);
            if (lbFriendName)
            {
                lbFriendName.text = friend.FriendName;
            }

            // The icon may arrive later. Inside the callback, friend reads the field at that
            // moment, so a refilled item loads the newest friend's icon.
            cybeZo.TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(friend.BelongServerID, friend.CharIcon, (object obj) =>
            {
                if (texFriendHead)
                {
                    Texture headTex = cybeZo.TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(friend.BelongServerID, friend.CharIcon);
                    if (headTex != null)
                    {
                        // The previous head texture is destroyed before the new one is assigned.
                        PlayerUIManager.UIManager.Instance.DestroyTexture2D(texFriendHead.mainTexture);
                        texFriendHead.mainTexture = headTex;
                    }
                }
            });

            if(texHeadFrame)
	        {
                texHeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(friend.HeadFrame);      
	        }
			ShowFriendState(friend);
			// The callback is attached to the friend just shown, so only its changes reach this
			// item.
			RegisterFriendListener(friend);
            CountryFlag.SetCountryFlag(countryIcon, friend.CountryID);
		}
		
		/// <summary>
		/// Register Friend Event Listen
		/// </summary>
		/// <param name="friend"></param>
		private void RegisterFriendListener(FriendData friend)
		{
			if(friend !=null)
			{
				friend.AddProperitesChangedCallback(_OnFriendPropertyChanged);
			}
		}
		
		/// <summary>
		/// RemoveListener
		/// </summary>
		private void RemoveFriendListener()
		{
			if(friend !=null)
			{
				// Must run before the item goes away, otherwise the friend keeps a callback into a
				// destroyed item.
				friend.RemoveProperitesChangedCallback(_OnFriendPropertyChanged);				
			}				
		}
		
		/// <summary>
		/// Show Friend State
		/// </summary>
		/// <param name="friend"></param>
		private void ShowFriendState(FriendData friend)
		{
			if(friend == null)
			{
				return;
			}
			
			if(objOffLineState)
			{
				// Each marker is active only for its own status, so at most one shows. Any other
				// status hides all three.
				objOffLineState.SetActive(friend.CurrentStatus == FriendStatus.FriendStatus_OffLine);
			}
			if(objSpareState)
			{
				objSpareState.SetActive(friend.CurrentStatus == FriendStatus.FriendStatus_OnLine);
			}
			
			if(objInGameState)
			{
				objInGameState.SetActive( friend.CurrentStatus == FriendStatus.FriendStatus_InGame);
			}
		}
		
	
		/// <summary>
		/// Handle Friend Data Changes
		/// </summary>
		/// <param name="propertyType"></param>
		private void _OnFriendPropertyChanged( FriendData.DataChangeType propertyType)
		{
			// Only status changes are handled; other property changes leave the item as it is.
			if(propertyType == FriendData.DataChangeType.Status)
			{
				ShowFriendState(friend);
			}
		}

	    /// <summary>
        /// select state change.
        /// </summary>
	    private void OnClick()
	    {
	        // Toggles on each click and is reset to false whenever UpdateItemInfo fills the item.
	        isSelect = !isSelect;
            objSelectHighlight.SetActive(isSelect);
	    }
	}
}
