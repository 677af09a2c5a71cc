/*
 * Shows one friend row in an invite list, taking its widget references from an
 * XDataInviteFriendItem component on the same object. UpdateItemInfo binds the row to a
 * RoomFriend, fills in the name, head icon and country flag, and subscribes to the friend's
 * CurrentState so the three state objects follow the invite's progress. Clicking the row sends a
 * room invitation only while that friend is in the normal state.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.RemoteScript;
using selneRo.Project.UIScript;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class InviteFriendItem : DragPanelItem
    {
        public UILabel lbFriendName;
        public UITexture texFriendHead;
        public UISprite countryIcon;

        //this state...
        public GameObject objNormalState;
        public GameObject objWaitState;
        public GameObject objEnterRoomState;

        /// <summary>
        /// The friend whose CurrentState this row listens to. It is swapped in UpdateItemInfo and
        /// unsubscribed in OnDestroy, so a destroyed or reused row stops reacting to that friend.
        /// </summary>
        private RoomFriend mCurFriend = null;

        private void Awake()
        {
            XDataInviteFriendItem owner = GetComponent<XDataInviteFriendItem>();

            if (owner != null)
            {
                enabled = owner.enabled;
                lbFriendName = owner.lbFriendName;
                texFriendHead = owner.texFriendHead;

                objNormalState = owner.objNormalState;
                objWaitState = owner.objWaitState;
                objEnterRoomState = owner.objEnterRoomState;

                countryIcon = owner.countryIcon;
            }
        }
   
        private void OnDestroy()
        {
            if (mCurFriend != null)
            {
                mCurFriend.CurrentState.RemoveListener(_OnFriendStateChanged);
            }
        }

        public override string GetItemType()
        {
            return "InviteFriendItem";
        }

        public override void UpdateItemInfo(object data)
        {
            RoomFriend friendItem = data as RoomFriend;

            if (friendItem == null)
            {
                print("UpdateItemInfo error ");
                return;
            }

            // Drop the listener on the previous friend first. Otherwise a reused row would keep
            // switching its state objects whenever the old friend's state changed.
            if (mCurFriend != null)
            {
                mCurFriend.CurrentState.RemoveListener(_OnFriendStateChanged);
            }

            friendItem.CurrentState.AddListener(_OnFriendStateChanged);
            mCurFriend = friendItem;
            // Applies the friend's present state right away rather than waiting for a change
            // notification.
            SetFriendState(friendItem.CurrentState.Value);

            //名字
            if (lbFriendName)
                lbFriendName.text = friendItem.FriendName;

            //头像
            TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(friendItem.ServerID, friendItem.FriendHead, delegate(object obj)
            {
                 // The icon may arrive after the row is destroyed or reused, so the texture and
                 // the row's current friend are checked again when the callback fires.
                 if(texFriendHead!= null && mCurFriend == friendItem)
                    texFriendHead.mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(friendItem.ServerID, friendItem.FriendHead);
            });
            

            //国家
            if (countryIcon)
            {
                int countryId = friendItem.CountryID;
                
                CountryFlag.SetCountryFlag(countryIcon, countryId);
            }
            
        }

        void _OnFriendStateChanged(FriendInviteState curState, FriendInviteState lastState)
        {
            SetFriendState(curState);
        }

        /// <summary>
        /// At most one of the three state objects is shown. A state other than Normal, Wait or
        /// AgreeEnter hides all three.
        /// </summary>
        void SetFriendState(FriendInviteState state)
        {
            if (objNormalState)
                objNormalState.SetActive(state == FriendInviteState.FriendState_Normal);

            if(objWaitState)
                objWaitState.SetActive(state == FriendInviteState.FriendState_Wait);

            if(objEnterRoomState)
                objEnterRoomState.SetActive(state == FriendInviteState.FriendState_AgreeEnter);

        }

        void OnClick()
        {
            // A click on a row in the wait or entered state sends nothing, so only friends in the
            // normal state receive an invite request.
            if (mCurFriend != null && mCurFriend.CurrentState.Value == FriendInviteState.FriendState_Normal)
            {
                TSingleton<RoomSystem>.GetInstance().CurrentRoom.RequestInviteFriend(mCurFriend.FriendID);
            }
        }
    }
}
