/*
 * Binds a FriendData to a list row and keeps it current through two subscriptions. The chat
 * system's targetID, added in Awake and removed in OnDestroy, drives the highlight. The friend's
 * property callback, moved to each new friend in UpdateItemInfo, redraws the online state. The
 * head icon arrives through a callback, so a reused row checks that it still shows the same friend
 * before applying it.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Friend row of the chat screen's friend list: name, head, frame, flag and online state.
    /// Clicking it makes the friend the chat target; the row stays highlighted while the friend
    /// is the target.
    /// </summary>
    public class ChatFriendItem_UI : MonoBehaviour
    {
        public UILabel lbFriendName;
        public UITexture texFriendHead;
        public UITexture texHeadFrame;
        public GameObject objOffLineState;
        public GameObject objSpareState;
        public GameObject objInGameState;
        public GameObject objSelectHighlight;
        public UISprite countryIcon;
        public FriendData friend;

        void Awake()
        {
            // When the object carries XDataChatFriendItem_UI, its references and enabled flag
            // replace the ones set on this component.
            XDataChatFriendItem_UI data = GetComponent<XDataChatFriendItem_UI>();
            if (data != null)
            {
                enabled = data.enabled;
                lbFriendName = data.lbFriendName;
                texFriendHead = data.texFriendHead;
                texHeadFrame = data.texHeadFrame;
                objOffLineState = data.objOffLineState;
                objSpareState = data.objSpareState;
                objInGameState = data.objInGameState;
                objSelectHighlight = data.objSelectHighlight;
                countryIcon = data.countryIcon;
            }
            TSingleton<ChatSystem>.GetInstance().targetID.AddListener(_OnTargetChanged);
        }

        void OnDestroy()
        {
            TSingleton<ChatSystem>.GetInstance().targetID.RemoveListener(_OnTargetChanged);
            if (friend != null)
            {
                friend.RemoveProperitesChangedCallback(_OnFriendPropertyChanged);
            }
        }

        /// <summary>
        /// Shows the friend; a row reused for another friend stops following the previous one.
        /// </summary>
        public void UpdateItemInfo(FriendData data)
        {
            // Unsubscribing from the previous friend first keeps its later changes from redrawing
            // this row.
            if (friend != null)
            {
                friend.RemoveProperitesChangedCallback(_OnFriendPropertyChanged);
            }
            friend = data;
            // A null friend returns before any drawing, so the row keeps whatever it last showed.
            if (friend == null)
            {
                return;
            }

            if (lbFriendName)
            {
                lbFriendName.text = friend.FriendName;
            }
            if (texFriendHead)
            {
                FriendData shown = friend;
                // shown pins the friend this request is for. The callback asks the icon manager
                // again for the texture and applies it only if the label still exists, the texture
                // is not null and the row still shows that friend.
                TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(shown.BelongServerID, shown.CharIcon, (object obj) =>
                {
                    Texture headTex = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(shown.BelongServerID, shown.CharIcon);
                    if (texFriendHead && headTex != null && friend == shown)
                    {
                        texFriendHead.mainTexture = headTex;
                    }
                });
            }
            if (texHeadFrame)
            {
                texHeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(friend.HeadFrame);
            }
            CountryFlag.SetCountryFlag(countryIcon, friend.CountryID);
            _ShowState();
            // Reads the current target, so a row filled after a friend was picked is highlighted
            // at once.
            _ShowSelect(TSingleton<ChatSystem>.GetInstance().targetID.Value);
            // Subscribed last, after the row is drawn, and removed again by the next
            // UpdateItemInfo or by OnDestroy.
            friend.AddProperitesChangedCallback(_OnFriendPropertyChanged);
        }

        void OnClick()
        {
            if (friend != null)
            {
                // A row with no friend ignores clicks.
                TSingleton<ChatSystem>.GetInstance().SetCurrentTarget(ChatChannel.CC_ONETOONE, friend.CharID);
            }
        }

        void _ShowState()
        {
            // Each known status shows exactly one of the three markers; any other status hides all
            // of them.
            if (objOffLineState)
            {
                objOffLineState.SetActive(friend.CurrentStatus == FriendStatus.FriendStatus_OffLine);
            }
            if (objSpareState)
            {
                objSpareState.SetActive(friend.CurrentStatus == FriendStatus.FriendStatus_OnLine);
            }
            if (objInGameState)
            {
                objInGameState.SetActive(friend.CurrentStatus == FriendStatus.FriendStatus_InGame);
            }
        }

        void _ShowSelect(int targetId)
        {
            if (objSelectHighlight)
            {
                // Only the row whose friend's CharID equals the target is highlighted; a row with
                // no friend never is.
                objSelectHighlight.SetActive(friend != null && friend.CharID == targetId);
            }
        }

        void _OnTargetChanged(int cur, int last)
        {
            // The previous target is not needed, because each row recomputes from the current one.
            _ShowSelect(cur);
        }

        void _OnFriendPropertyChanged(FriendData.DataChangeType type)
        {
            // Any kind of change redraws only the status markers; name, head and frame stay as
            // UpdateItemInfo set them.
            if (friend != null)
            {
                _ShowState();
            }
        }
    }
}
