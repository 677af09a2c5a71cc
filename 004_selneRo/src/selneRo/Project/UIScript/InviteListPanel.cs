/*
 * Shows a list of friends to invite into a room, one item per friend. The first Show runs
 * Initialize once, which finds the item root, loads the item prefab, wires the return button and
 * subscribes to friend-list updates; every Show then attempts a rebuild. A rebuild with an empty
 * friend list only asks FriendSystem for fresh data, and the subscribed callback tries the rebuild
 * again when the list is updated. Each item receives its FriendData by message, and the listener
 * is removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using cybeZo;


namespace selneRo.Project.UIScript
{
    public class InviteListPanel : NGUIBasePanel
    {
        private Transform _inviteItemRoot = null;
        private GameObject _inviteItemPrefab = null;
        private bool _init = false;
        
        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();

            // _init keeps the friend-list listener from being added twice, since Show can run many
            // times.
            if (!_init)
            {
                Initialize();
            }

            UpdateInviteList();
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        protected override void Initialize()
        {
            _init = true;

            InitComponent();
            InitButtonMessage();
            InitListeners();
        }

        private void InitComponent()
        {
            Transform tran = transform;
			_inviteItemRoot = tran.Find("InviteList/ItemRoot");

            _inviteItemPrefab = FS.LoadUI("UIPrefab/Room/InviteItem", typeof(GameObject)) as GameObject;
        }

        private void InitButtonMessage()
        {
            UIEventListener.Get(GetObj("ComPanel/ReturnButton")).onClick = OnClickReturn;
        }

        private void InitListeners()
        {
            FriendSystem.Instance.AddFriendListUpdatedListener(_OnFriendListUpdated);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FriendSystem.Instance.RemoveFriendListUpdatedListener(_OnFriendListUpdated);
        }
		
		private void UpdateInviteList()
		{
            // The update callback can fire while the panel is hidden; returning here leaves the
            // rebuild to the next Show.
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (_inviteItemRoot == null || _inviteItemPrefab == null)
			{
                return;
			}

            List<FriendData> friendList = FriendSystem.Instance.FriendList;

            if (friendList == null)
            {
                return;
            }

            // An empty list triggers a data request instead of a rebuild, so existing items stay
            // as they are until _OnFriendListUpdated fires.
            if (friendList.Count <= 0)
            {
                FriendSystem.Instance.RequestNewFriendDataList();
                return;
            }

            UIHelper.PreparePrefab(_inviteItemRoot, friendList.Count, _inviteItemPrefab);

            for (int i = 0; i < friendList.Count; ++i)
            {
                FriendData data = friendList[i];

                // Stops if the root holds fewer children than friends: with 5 friends but 3
                // children, only the first 3 are updated.
                if (_inviteItemRoot.childCount <= i)
                {
                    break;
                }
                Transform tran = _inviteItemRoot.GetChild(i);
                tran.SendMessage("UpdateInviteItem", data, SendMessageOptions.DontRequireReceiver);
            }

            _inviteItemRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
        }

        private void OnClickReturn(GameObject go)
		{
			Hide();
        }

        private void _OnFriendListUpdated(bool isAdd)
        {
            UpdateInviteList();
        }

    }
}
