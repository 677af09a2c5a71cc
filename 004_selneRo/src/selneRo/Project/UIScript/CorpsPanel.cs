/*
 * Hosts the corps screens as child panels and switches between them through a small state machine.
 * Show picks the first state from UIJumpStateManager when a jump into the corps screen is pending.
 * Otherwise it picks MyCorps if the player has joined a corps and ListPanel if not. ChangeState
 * hides the sub-panel of the current state and shows the one for the new state. GetCorpsPanel
 * loads each sub-panel prefab on first request, parents it under mPanelRoot and caches it by type
 * name. The search result event moves to MyCorps or CorpsInfo by comparing the found ID with the
 * player's own corps.
 */
using UnityEngine;
using System.Collections.Generic;
using cybeZo;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.RemoteScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager.Error;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Each value except None maps to one sub-panel in OnEnter and OnExit; None shows nothing and
    /// is the state Hide switches to.
    /// </summary>
    public enum CorpsPanelState
    {
        None,
        ListPanel,
        CreatePanel,
        MyCorps,
        CorpsInfo,
        Invite,
        CorpsRoom
    }

    public class CorpsPanel : NGUIBasePanel
    {
        /// <summary>
        /// Starts at None, the default enum value, so the first ChangeState to any other state
        /// always runs.
        /// </summary>
        public CorpsPanelState currentState { get; private set; }

        private GameObject mPanelRoot;
        private bool mJoinCorps;
        /// <summary>
        /// Static, so the ID is shared by every CorpsPanel and kept across hiding;
        /// OnNotifySearchResult sets it and OnEnter passes it to CorpsInfoPanel.
        /// </summary>
        public static int currentCorpsID {get; set;}
        /// <summary>
        /// Instantiated sub-panels keyed by the runtime type name of their NGUIBasePanel component;
        /// this class only adds entries, so each sub-panel is created once per CorpsPanel.
        /// </summary>
        private Dictionary<string, NGUIBasePanel> mCorpsPanelDic = new Dictionary<string, NGUIBasePanel>();
        /// <summary>
        /// This panel's own CorpsPanel component, handed to each new sub-panel through a
        /// SetCorpsPanel message.
        /// </summary>
        private CorpsPanel mPanel;

        protected override void Awake()
        {
            XDataCorpsPanel mData = GetComponent<XDataCorpsPanel>();
            if (mData != null)
            {
                this.enabled = mData.enabled;
                this.mPanelRoot = mData.panelRoot;
            }
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            InitShow();
        }

        public override bool Hide()
        {
            // Switching to None hides the active sub-panel before the panel itself hides, and
            // makes the next Show enter a state again.
            ChangeState(CorpsPanelState.None);
            ResetHide();
            return base.Hide();
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitData();
            InitListener();
        }

        protected override void OnDestroy()
        {
            RemoveListener();
            base.OnDestroy();
        }

        private void InitListener()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_SEARCH_RESULT, OnNotifySearchResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_ADD_FRIEND_OK, OnNotifyAddFriendResult);
        }

        private void RemoveListener()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_SEARCH_RESULT, OnNotifySearchResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_ADD_FRIEND_OK, OnNotifyAddFriendResult);
        }

        private void InitData()
        {
            this.mPanel = this.GetComponent<CorpsPanel>();
        }

        private void InitShow()
        {
            // A pending jump overrides the join check and opens the requested state directly.
            if (!TSingleton<UIJumpStateManager>.GetInstance().isJumpCorps)
            {
                this.mJoinCorps = TSingleton<CorpsSystem>.GetInstance().isJoinCorps;
                if (!this.mJoinCorps)
                {
                    ChangeState(CorpsPanelState.ListPanel);
                }
                else
                {
                    ChangeState(CorpsPanelState.MyCorps);
                }
            }
            else
            {
                ChangeState(TSingleton<UIJumpStateManager>.GetInstance().JumpCorpsPanelState);
            }
        }

        private void ResetHide()
        {
            // Marks the list panel to redo its first display next time. It does this only if the
            // list panel was already created, so Hide does not load it just for this.
            if(mCorpsPanelDic.ContainsKey(typeof(CorpsListPanel).ToString()))
            {
                this.GetCorpsPanel<CorpsListPanel>(UIPrefabManager.UIDefine["corpsListPanel"]).isInitShow = true;
            }
        }

        public void SearchCorps()
        {
            // With AfreecaMgr enabled, the input panel also gets a second field described by
            // strings 967 and 968, read back later as InputContent[1]; otherwise only the name
            // field is shown.
            if (TSingleton<AfreecaMgr>.GetInstance().enabled)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).Show(
                UIStringHelper.GetUIStringInfo(4110), UIStringHelper.GetUIStringInfo(4111), 7,
                UIStringHelper.GetUIStringInfo(967), UIStringHelper.GetUIStringInfo(968), 6, OnSubmitCorpsName, 1f);
            }
            else
            {
                PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).Show(
                UIStringHelper.GetUIStringInfo(4110), UIStringHelper.GetUIStringInfo(4111), 7,
                OnSubmitCorpsName, 1f);
            }
            
        }

        private void OnSubmitCorpsName()
        {
            PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"],true).Hide();
            // Input is read from the static InputPanel.InputContent, with index 0 holding the
            // corps name.
            string strName = InputPanel.InputContent[0];
            if (!string.IsNullOrEmpty(strName))
            {
                // Searching for the player's own corps name while MyCorpsInfoPanel is showing
                // skips the request. Reaching the last test loads MyCorpsInfoPanel if it was not
                // created yet.
                if (TSingleton<CorpsSystem>.GetInstance().myCorpsInfo != null
                    && TSingleton<CorpsSystem>.GetInstance().myCorpsInfo.name == strName
                    && this.GetCorpsPanel<MyCorpsInfoPanel>(UIPrefabManager.UIDefine["myCorpsInfoPanel"]).IsShow)
                {
                    return;
                }
                TSingleton<CorpsSystem>.GetInstance().RequestSearchCorps(strName);
            }
            else
            {
                // An empty name falls back to the second field; if that has text, the list view is
                // shown and CorpsSystem is asked to fill it by RequestBJLeagueCorpsList.
                if (TSingleton<AfreecaMgr>.GetInstance().enabled)
                {
                    string openID = InputPanel.InputContent[1];
                    if (!string.IsNullOrEmpty(openID))
                    {
                        ChangeState(CorpsPanelState.ListPanel);
                        TSingleton<CorpsSystem>.GetInstance().RequestBJLeagueCorpsList(openID);
                    }
                }
            }
        }

        private void OnNotifySearchResult(object param)
        {
            // The event parameter is a boxed int corps ID; values of 0 or less are ignored.
            int corpsID = (int)param;
            if (corpsID > 0)
            {
                // The member list is requested and currentCorpsID stored before the state change,
                // so CorpsInfoPanel.Show receives the new ID.
                TSingleton<CorpsSystem>.GetInstance().RequestCorpsMemberList(corpsID);
                currentCorpsID = corpsID;
                // ChangeState returns early on an unchanged state, so a second search for another
                // corps while already in CorpsInfo does not call Show again.
                if (corpsID == TSingleton<CorpsSystem>.GetInstance().myCorpsID)
                {
                    ChangeState(CorpsPanelState.MyCorps);
                }
                else
                {
                    ChangeState(CorpsPanelState.CorpsInfo);
                }
            }
        }

        private void OnNotifyAddFriendResult(object param)
        {
            // Ignored while this panel is inactive, so friend results raised elsewhere bring up no
            // popup from here.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            int resultID = (int)param;
            // Result 0 shows string 298; any other value is looked up in ErrorManager and its
            // description shown, or nothing when there is no entry.
            if (resultID == 0)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(
                    UIHelper.getString(298));
            }
            else
            {
                ErrorData ed = null;
                TSingleton<ErrorManager>.GetInstance().GetData(resultID, out ed);
                if (ed != null)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(ed.ErrorDesc);
                }
            }
        }

        /// <summary>
        /// A same-state call returns without hiding or showing anything. Otherwise the old
        /// sub-panel is hidden before the new one is shown and currentState is updated last, e.g.
        /// ListPanel to MyCorps hides CorpsListPanel, then shows MyCorpsInfoPanel.
        /// </summary>
        public void ChangeState(CorpsPanelState state)
        {
            if (currentState == state)
            {
                return;
            }
            CorpsPanelState oldState = state;
            OnExit(currentState);
            OnEnter(oldState);
            currentState = oldState;
        }

        private void OnEnter(CorpsPanelState state)
        {
            switch (state)
            {
                case CorpsPanelState.None:
                    break;
                case CorpsPanelState.ListPanel:
                    this.GetCorpsPanel<CorpsListPanel>(UIPrefabManager.UIDefine["corpsListPanel"]).Show();
                    break;
                case CorpsPanelState.CreatePanel:
                    this.GetCorpsPanel<CreateCorpsPanel>(UIPrefabManager.UIDefine["createCorpsPanel"]).Show();
                    break;
                case CorpsPanelState.MyCorps:
                    this.GetCorpsPanel<MyCorpsInfoPanel>(UIPrefabManager.UIDefine["myCorpsInfoPanel"]).Show();
                    break;
                case CorpsPanelState.CorpsInfo:
                    this.GetCorpsPanel<CorpsInfoPanel>(UIPrefabManager.UIDefine["corpsInfoPanel"]).Show(CorpsPanel.currentCorpsID);
                    break;
                case CorpsPanelState.Invite:
                    this.GetCorpsPanel<CorpsInvitePanel>(UIPrefabManager.UIDefine["corpsInvitePanel"]).Show();
                    break;
                case CorpsPanelState.CorpsRoom:
                    // CorpsRoomPanel.Show receives false when the invite response was agreed and
                    // true otherwise.
                    if (TSingleton<MsgInviteDataMgr>.GetInstance().InviteResponseAgree)
                    {
                        this.GetCorpsPanel<CorpsRoomPanel>(UIPrefabManager.UIDefine["TeamRankPlayerPanel"]).Show(false);
                    }
                    else
                    {
                        this.GetCorpsPanel<CorpsRoomPanel>(UIPrefabManager.UIDefine["TeamRankPlayerPanel"]).Show(true);
                    }
                    break;
            }
        }

        private void OnExit(CorpsPanelState state)
        {
            switch (state)
            {
                case CorpsPanelState.None:
                    break;
                case CorpsPanelState.ListPanel:
                    this.GetCorpsPanel<CorpsListPanel>(UIPrefabManager.UIDefine["corpsListPanel"]).Hide();
                    break;
                case CorpsPanelState.CreatePanel:
                    this.GetCorpsPanel<CreateCorpsPanel>(UIPrefabManager.UIDefine["createCorpsPanel"]).Hide();
                    break;
                case CorpsPanelState.MyCorps:
                    this.GetCorpsPanel<MyCorpsInfoPanel>(UIPrefabManager.UIDefine["myCorpsInfoPanel"]).Hide();
                    break;
                case CorpsPanelState.CorpsInfo:
                    this.GetCorpsPanel<CorpsInfoPanel>(UIPrefabManager.UIDefine["corpsInfoPanel"]).Hide();
                    break;
                case CorpsPanelState.Invite:
                    this.GetCorpsPanel<CorpsInvitePanel>(UIPrefabManager.UIDefine["corpsInvitePanel"]).Hide();
                    break;
                case CorpsPanelState.CorpsRoom:
                    this.GetCorpsPanel<CorpsRoomPanel>(UIPrefabManager.UIDefine["TeamRankPlayerPanel"]).Hide();
                    break;
            }
        }

        /// <summary>
        /// Returns the cached sub-panel for T, or loads the prefab at path panel and instantiates
        /// it under mPanelRoot. The new instance is named after its panel type and cached. Returns
        /// null when mPanelRoot is unset or the load returns null.
        /// </summary>
        public T GetCorpsPanel<T>(string panel) where T : NGUIBasePanel
        {
            if (mCorpsPanelDic.ContainsKey(typeof(T).ToString()))
            {
                return mCorpsPanelDic[typeof(T).ToString()] as T;
            }
            if (mPanelRoot)
            {
                GameObject pobj = (GameObject)cybeZo.FS.LoadUI(panel, typeof(GameObject));
                if (pobj != null)
                {
                    Transform trans = GameObject.Instantiate(pobj.transform) as Transform;
                    // Setting parent keeps the world position, so the prefab's local position and
                    // scale are saved first and written back after reparenting.
                    Vector3 localPosition = trans.localPosition;
                    Vector3 localScale = trans.localScale;
                    trans.parent = mPanelRoot.transform;
                    trans.localPosition = localPosition;
                    trans.localScale = localScale;
                    NGUIBasePanel t = trans.GetComponent<NGUIBasePanel>();
                    // The cache key is the runtime type of the prefab's panel component, which has
                    // to equal typeof(T) for later calls to hit the cache.
                    string typeName = t.GetType().ToString();
                    trans.name = typeName;
                    // DontRequireReceiver lets a prefab without a SetCorpsPanel method load
                    // without an error.
                    t.SendMessage("SetCorpsPanel", mPanel, SendMessageOptions.DontRequireReceiver);                  
                    mCorpsPanelDic.Add(typeName, t);
                    return t as T;
                }
            }
            return null;
        }
    }
}
