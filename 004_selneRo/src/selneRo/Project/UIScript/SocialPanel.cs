/*
 * Drives the social screen. It finds the list roots, tab views and apply-count badge under its own
 * transform and loads the three row prefabs. In Awake it subscribes to social UI events raised
 * through UILogicManager. Friend-list and apply-list events rebuild the matching list from
 * FriendSystem's data: they size each root's children with UIHelper.PreparePrefab and push each
 * FriendData into its row by method name. Add, agree, refuse and delete results show a
 * MessageOKPanel with a localized string or the ErrorManager description for the code. The search
 * button raises a search request with the typed name. The return button, and Escape when back-key
 * handling is registered, switch the game state to the city.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.GameLogic.GameStates.SocialStates;
using PlayerUIManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class SocialPanel : NGUIBasePanel
    {
        /// <summary>
        /// Source of the name sent by OnClickSearch.
        /// </summary>
        private UIInput _nameInput;

        /// <summary>
        /// Each root/prefab pair feeds one Update*List method, which returns early if either member
        /// of its pair is null.
        /// </summary>
        private Transform    _friendItemRoot    = null;
        private GameObject   _friendItemPrefab  = null;
        private Transform    _searchItemRoot    = null;
        private GameObject   _searchItemPrefab  = null;
        private Transform    _applyItemRoot     = null;
        private GameObject   _applyItemPrefab   = null;

        private GameObject _friendListView   = null;
        private GameObject _searchFriendView = null;
		private GameObject _applyListView    = null;
        /// <summary>
        /// Unprocessed-apply badge and its number label, toggled by _OnApplyCountChanged.
        /// </summary>
        private GameObject _objApplyCount    = null;
        private UILabel    _lbApplyCount     = null;

        protected override void Awake()
        {
            base.Awake();

            // Components are looked up before subscribing, so any handler that runs afterwards
            // finds its roots and prefabs already assigned.
            this.InitComponent();

            // Each SocialEvent value is cast to the EUILogicEvent type the manager keys on. Every
            // subscription here has a RemoveEventListener in OnDestroy with the same event and
            // delegate.
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateSearchInfo, this._OnNotifySearchListUpdated);
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseAddFriend, this._OnNotifyAddFriendResult);
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eSocialState_Enter, this._OnSocialStateEnter);
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eSocialState_Exit, this._OnSocialStateExit);
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateFriendList, this._OnNotifyFriendListUpdated);
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateRequestList, this._OnNotifyApplyListUpdated);
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseAgree, this._OnNotifyAgreeApplyResult);
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseRefuse, this._OnNotifyRefuseApplyResult);
            UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseDeleteFriend, this._OnNotifyDeleteFriendResult);
            // Keeps the badge in step with FriendSystem's apply count through a (current,
            // previous) callback.
            FriendSystem.Instance.ApplyCount.AddListener(_OnApplyCountChanged);
        }

        private void InitComponent()
        {
            Transform rootTrans = transform;

            _nameInput = GetComponent<UIInput>("SearchFriendView/Other/NameInput");

            // Transform.Find returns null when the path is missing, which leaves the list
            // unrefreshable rather than throwing.
            _friendItemRoot    = rootTrans.Find("FriendListView/FriendList/ItemRoot");
            // The as cast yields null if the loaded asset is not a GameObject.
            _friendItemPrefab  = FS.LoadUI("UIPrefab/Social/FriendItem", typeof(GameObject)) as GameObject;

            _searchItemRoot    = rootTrans.Find("SearchFriendView/SearchList/ItemRoot");
            _searchItemPrefab  = FS.LoadUI("UIPrefab/Social/FriendSearchItem", typeof(GameObject)) as GameObject;

            _applyItemRoot    = rootTrans.Find("ApplyListView/ApplyList/ItemRoot");
            _applyItemPrefab  = FS.LoadUI("UIPrefab/Social/ApplyItem", typeof(GameObject)) as GameObject;
            
            this._friendListView   = GetObj("FriendListView");
            this._searchFriendView = GetObj("SearchFriendView");
            this._applyListView    = GetObj("ApplyListView");
            this._objApplyCount    = GetObj("ComPanel/Tabs/ApplyList/UnprocessCount");
            this._lbApplyCount     = GetComponent<UILabel>("ComPanel/Tabs/ApplyList/UnprocessCount/Number");

            // Each button is wired only if its node exists, so a missing node simply leaves that
            // control inert.
            Transform trans = rootTrans.Find("ComPanel/ReturnButton");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = this.OnClickReturn;
            }
			
			trans = rootTrans.Find("ComPanel/Tabs/FriendList");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = this.OnClickFriendListTab;
            }
			
			trans = rootTrans.Find("ComPanel/Tabs/SearchList");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = this.OnClickSearchFriendTab;
            }
			
			trans = rootTrans.Find("ComPanel/Tabs/ApplyList");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = this.OnClickApplyListTab;
            }

            trans = rootTrans.Find("SearchFriendView/Other/SearchButton");
            if ( trans != null )
            {
                UIEventListener.Get(trans.gameObject).onClick = this.OnClickSearch;
            }
        }

        private void OnClickReturn( GameObject go )
        {
            // Leaves the social screen by changing the game state. Update also calls this with a
            // null argument for the back key.
            GameStateManager.GetInstance().ChangeState(GameState.GameState_InCity);
        }
		
		private void OnClickFriendListTab( GameObject go )
		{
		}
		
		private void OnClickSearchFriendTab( GameObject go )
		{
		}
		
		private void OnClickApplyListTab( GameObject go )
		{
		}

        private void UpdateFriendList()
        {
			// Rebuilds the friend rows from FriendSystem.FriendList. PreparePrefab is asked to
			// make the root hold as many children as there are entries. The loop stops at the
			// first missing child; for example, 5 friends with only 4 children update rows 0 to 3.
			if( null == this._friendItemRoot || null == this._friendItemPrefab )
				return;
			
			List<FriendData> friendList = FriendSystem.Instance.FriendList;
			if( friendList == null )
				return;
			
			UIHelper.PreparePrefab(this._friendItemRoot, friendList.Count, this._friendItemPrefab);
			
			for( int i = 0; i < friendList.Count; ++i )
			{
				FriendData data = friendList[i];
				if( this._friendItemRoot.childCount <= i )
					break;
				Transform child = this._friendItemRoot.GetChild(i);
				// SendMessage reaches UpdateFriendItem on the row's components by name even if it
				// is private; DontRequireReceiver suppresses the error when no component has it.
				child.SendMessage("UpdateFriendItem", data,SendMessageOptions.DontRequireReceiver);
			}
            // Sent to the root's parent after the rows change so a list container there can
            // reposition. Nothing happens if no receiver exists.
            this._friendItemRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
        }

        private void UpdateSearchList()
        {
			// Same rebuild for FriendSystem.SearchList, feeding FriendSearchItem.UpdateSearchItem
			// on each row.
			if( null == this._searchItemRoot || null == this._searchItemPrefab )
				return;
			
			List<FriendData> searchList = FriendSystem.Instance.SearchList;
			if( searchList == null )
				return;
			
			UIHelper.PreparePrefab(this._searchItemRoot, searchList.Count, this._searchItemPrefab);
			
			for( int i = 0; i < searchList.Count; ++i )
			{
				FriendData data = searchList[i];
				if( this._searchItemRoot.childCount <= i )
					break;
				Transform child = this._searchItemRoot.GetChild(i);
				child.SendMessage("UpdateSearchItem", data, SendMessageOptions.DontRequireReceiver);
			}
            this._searchItemRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
        }
		
		private void UpdateApplyList()
		{
			// Same rebuild for FriendSystem.ApplyList, sending UpdateApplyItem to each row.
			if( null == this._applyItemRoot || null == this._applyItemPrefab )
				return;
			
			List<FriendData> applyList = FriendSystem.Instance.ApplyList;
			if( applyList == null )
				return;
			
			UIHelper.PreparePrefab(this._applyItemRoot, applyList.Count, this._applyItemPrefab);
			
			for( int i = 0; i < applyList.Count; ++i )
			{
				FriendData data = applyList[i];
				if( this._applyItemRoot.childCount <= i )
					break;
				Transform child = this._applyItemRoot.GetChild(i);
				child.SendMessage("UpdateApplyItem", data, SendMessageOptions.DontRequireReceiver);
			}
            this._applyItemRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
		}

        void _OnApplyCountChanged(int cur, int last)
        {
            // Only the current count matters. For example, cur = 3 shows the badge with the text
            // "3", while 0 or a negative value hides it. Nothing changes if either badge field is
            // missing.
            int apply = cur;
            if (_objApplyCount != null && _lbApplyCount != null)
            {
                if (apply > 0)
                {
                    _objApplyCount.SetActive(true);
                    _lbApplyCount.text = apply.ToString();
                }
                else
                {
                    _objApplyCount.SetActive(false);
                }
            }
        }

        public override void Show()
        {
            base.Show();
            // Registers this panel, keyed by instance id and name, for back-key handling; Hide
            // undoes this before the base hide runs.
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), gameObject.name);
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheckOnly(this.GetInstanceID(), gameObject.name);
            return base.Hide();
        }

        private void Update()
        {
            // Escape on key release counts as the return button only while the platform manager
            // reports back-key support for this instance.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                this.OnClickReturn(null);
            }
        }

        private void OnClickSearch(GameObject go)
        {
            // An empty input, or a missing input field, sends no request. The value is not
            // trimmed, so a name of only spaces is still sent.
            if ( null == this._nameInput || this._nameInput.value.Length <= 0)
                return;
            UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eRequestSearchFriend, _nameInput.value);
        }

        protected override void OnDestroy()
        {
            // Removes the subscriptions from Awake so the manager stops calling handlers on a
            // destroyed panel.
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateSearchInfo, this._OnNotifySearchListUpdated);
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseAddFriend, this._OnNotifyAddFriendResult);
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eSocialState_Enter, this._OnSocialStateEnter);
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eSocialState_Exit, this._OnSocialStateExit);
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateFriendList, this._OnNotifyFriendListUpdated);
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateRequestList, this._OnNotifyApplyListUpdated);
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseAgree, this._OnNotifyAgreeApplyResult);
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseRefuse, this._OnNotifyRefuseApplyResult);
            UILogicManager.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseDeleteFriend, this._OnNotifyDeleteFriendResult);

            base.OnDestroy();
        }

        // 进入社交界面
        private void _OnSocialStateEnter(object param)
        {
            // The parameter must be a boxed SocialStateType, otherwise this cast throws.
            SocialStateType curType = (SocialStateType)param;
        }

        // 退出社交界面
        private void _OnSocialStateExit(object param)
        {
        }

        // 搜索列表发生变化
        private void _OnNotifySearchListUpdated(object param)
        {
        }

        // 申请加好友的回复
        private void _OnNotifyAddFriendResult(object param)
        {
            // 如果当前界面无效，则界面不处理
            if (!this.gameObject.activeInHierarchy)
            {
                // A panel that is not active in the hierarchy ignores the result, so no popup
                // appears while it is hidden.
                return;
            }

            // The parameter must be a boxed int; 0 counts as success.
            int errorCode = (int)param;
            if (0 == errorCode)
            {
                // Success shows a fixed localized string. On failure the message is shown only if
                // ErrorManager finds data for the code; an unknown code shows nothing.
                UIManager.Instance.GetPanel<MessageOKPanel>( UIPrefabManager.UIDefine["MessageOKPanel"] ).ShowMessage(UIHelper.getString(298));
            }
            else
            {
                ErrorData errData = null;
                ErrorManager.GetInstance().GetData(errorCode, out errData);
                if (null != errData)
                {
                    UIManager.Instance.GetPanel<MessageOKPanel>( UIPrefabManager.UIDefine["MessageOKPanel"] ).ShowMessage( errData.ErrorDesc);
                }
            }
        }

        // 好友列表发生变化
        private void _OnNotifyFriendListUpdated(object param)
        {
            // 如果当前界面无效，则界面不处理
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }
            UpdateFriendList();
        }

        // 申请列表发生变化
        private void _OnNotifyApplyListUpdated(object param)
        {
            // 如果当前界面无效，则界面不处理
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }
            UpdateApplyList();
        }

        // 申请加好友后台处理结果
        private void _OnNotifyAgreeApplyResult(object param)
        {
            // 如果当前界面无效，则界面不处理
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            // Same success/error handling as the add-friend result, with a different success
            // string.
            int errorCode = (int)param;
            if (0 == errorCode)
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"] ).ShowMessage(UIHelper.getString(344));
            }
            else
            {
                ErrorData errData = null;
                ErrorManager.GetInstance().GetData(errorCode, out errData);
                if (null != errData)
                {
                    UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"] ).ShowMessage( errData.ErrorDesc);
                }
            }
        }

        // 拒绝申请加好友的处理结果
        private void _OnNotifyRefuseApplyResult(object param)
        {
            // 如果当前界面无效，则界面不处理
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            int errorCode = (int)param;
            // A successful refusal shows no message; only known error codes produce a popup.
            if (0 == errorCode)
            {
                return;
            }
            ErrorData errData = null;
            ErrorManager.GetInstance().GetData(errorCode, out errData);
            if (null != errData)
            {
                UIManager.Instance.GetPanel<MessageOKPanel>( UIPrefabManager.UIDefine["MessageOKPanel"]  ).ShowMessage( errData.ErrorDesc);
            }
        }

        // 删除好友的处理结果
        private void _OnNotifyDeleteFriendResult(object param)
        {
            // 如果当前界面无效，则界面不处理
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            int errorCode = (int)param;
            if (0 == errorCode)
            {
                // A successful delete redraws the friend list from FriendSystem's current data.
                this.UpdateFriendList();
            }
            else
            {
                string msgText = string.Empty;
                ErrorData errData = null;
                ErrorManager.GetInstance().GetData(errorCode, out errData);
                if (null != errData)
                {
                    msgText = errData.ErrorDesc;
                }
                else
                {
                    // Unlike the other result handlers, an unknown error code still shows a
                    // message, using this generic localized string.
                    msgText = UIHelper.getString(305);
                }
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"] ).ShowMessage( msgText);
            }
        }

    }
}
