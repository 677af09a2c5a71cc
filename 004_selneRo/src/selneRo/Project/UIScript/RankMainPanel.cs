/*
 * Hosts the ranking screen, where a left-hand menu picks a rank type. ChangeState hides the
 * sub-panel of the previous type and shows the one for the new type under the Center root.
 * GetRankPanel loads sub-panels on first use and caches them by type name, so a single HonorPanel
 * instance serves four rank types by switching pages. Initialize must run before any selection so
 * the buttons are wired and Center is found. Show then picks the starting tab from
 * UIJumpStateManager, and Hide resets the type to None and hides every cached sub-panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class RankMainPanel : NGUIBasePanel
    {
        /// <summary>
        /// The position of the clicked object in this list decides the rank type: 0 Fight, 1
        /// Friend_Honor, 2 LadderKing, 3 HonorKing, 4 Corps. Which field holds the button does not
        /// matter.
        /// </summary>
        private List<CommonHighLight> mMenuItemsList;

        private GameObject mFriendBtn;

        private GameObject mKingBtn;

        private GameObject mLadderKingBtn;

        private GameObject mCorpsBtn;

        private GameObject mFightBtn;

        private GameObject mPanelRoot;

        /// <summary>
        /// Set in InitData and handed to each new sub-panel through SetMainPanel in GetRankPanel.
        /// </summary>
        private RankMainPanel mMainPanel;

        /// <summary>
        /// Keyed by the instantiated panel's runtime type name. Only GetRankPanel adds to it, and
        /// HideAllSubPanel walks it.
        /// </summary>
        private Dictionary<string, NGUIBasePanel> mRankPanelDic = new Dictionary<string, NGUIBasePanel>();

        public RankDefine.RankType currentRankType
        {
            get;
            private set;
        }

        protected override void Awake()
        {
            base.Awake();
            // Menu entries come from the XDataRankMainPanel on this object. Entries without a
            // CommonHighLight get one added so SetMenuItemState can flag them. Without the XData
            // component the list stays null, and every click then resolves to index 0.
            XDataRankMainPanel xData = base.GetComponent<XDataRankMainPanel>();
            if (xData != null)
            {
                base.enabled = xData.enabled;
                this.mMenuItemsList = new List<CommonHighLight>();
                for (int i = 0; i < xData.MenuItemsList.Count; i++)
                {
                    CommonHighLight commonHighLight = xData.MenuItemsList[i].gameObject.GetComponent<CommonHighLight>();
                    if (commonHighLight == null)
                    {
                        commonHighLight = xData.MenuItemsList[i].gameObject.AddComponent<CommonHighLight>();
                    }
                    this.mMenuItemsList.Add(commonHighLight);
                }
            }
        }

        public override void Show()
        {
            base.Show();
            // Registering this instance id with the platform manager is what lets Update react to
            // Escape. Hide removes the registration again.
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), base.gameObject.name);
            this.InitShow();
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), base.gameObject.name);
            // Sub-panels are hidden and the type is cleared before the main panel itself hides.
            this.ResetHide();
            return base.Hide();
        }

        private void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                this.OnClickReturn(null);
            }
        }

        private void InitShow()
        {
            this.OnSelectDefaultItem();
        }

        /// <summary>
        /// Only the Corps, Friend_Honor and Fight jump states select a tab, and any other state
        /// selects nothing. The tab that opens depends on the chosen button's index in
        /// mMenuItemsList, because selection goes through OnSelectMenuItem.
        /// </summary>
        private void OnSelectDefaultItem()
        {
            if (TSingleton<UIJumpStateManager>.GetInstance().JumpRankPanelState == RankDefine.RankType.Corps)
            {
                this.OnSelectMenuItem(this.mCorpsBtn);
            }
            else if (TSingleton<UIJumpStateManager>.GetInstance().JumpRankPanelState == RankDefine.RankType.Friend_Honor)
            {
                this.OnSelectMenuItem(this.mFriendBtn);
            }
            else if (TSingleton<UIJumpStateManager>.GetInstance().JumpRankPanelState == RankDefine.RankType.Fight)
            {
                this.OnSelectMenuItem(this.mFightBtn);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            // InitComponent must come before any GetRankPanel call, because mPanelRoot stays unset
            // until then and no sub-panel can be created without it.
            this.InitComponent();
            this.InitData();
        }

        private void InitComponent()
        {
            // Every button is optional, and a missing child leaves its field null. Passing that
            // null to OnSelectMenuItem matches no menu item, so GetIndex falls back to index 0.
            Transform child = transform.Find("Left/Left/KingButton");
            if (child != null)
            {
                this.mKingBtn = child.gameObject;
                UIEventListener.Get(this.mKingBtn).onClick = new UIEventListener.VoidDelegate(this.OnSelectMenuItem);
            }
            child = transform.Find("Left/Left/GodButton");
            if (child != null)
            {
                this.mLadderKingBtn = child.gameObject;
                UIEventListener.Get(this.mLadderKingBtn).onClick = new UIEventListener.VoidDelegate(this.OnSelectMenuItem);
            }
            child = transform.Find("Left/Left/shenweiButton");
            if (child != null)
            {
                this.mFriendBtn = child.gameObject;
                UIEventListener.Get(this.mFriendBtn).onClick = new UIEventListener.VoidDelegate(this.OnSelectMenuItem);
            }
            child = transform.Find("Left/Left/TeamButton");
            if (child != null)
            {
                this.mCorpsBtn = child.gameObject;
                UIEventListener.Get(this.mCorpsBtn).onClick = new UIEventListener.VoidDelegate(this.OnSelectMenuItem);
            }
            child = transform.Find("Left/Left/RankButton");
            if (child != null)
            {
                this.mFightBtn = child.gameObject;
                UIEventListener.Get(this.mFightBtn).onClick = new UIEventListener.VoidDelegate(this.OnSelectMenuItem);
            }
            child = transform.Find("TopRight/Button_Return");
            if (child)
            {
                UIEventListener.Get(child.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickReturn);
            }
            child = transform.Find("Center");
            if (child)
            {
                this.mPanelRoot = child.gameObject;
            }
        }

        private void InitData()
        {
            this.mMainPanel = base.GetComponent<RankMainPanel>();
        }

        private void ResetHide()
        {
            // With None stored, the next ChangeState calls OnExit(None), which hits the default
            // branch. That is harmless because HideAllSubPanel has already hidden every cached
            // panel.
            this.currentRankType = RankDefine.RankType.None;
            this.HideAllSubPanel();
        }

        private void OnSelectMenuItem(GameObject go)
        {
            // An object not found in mMenuItemsList gives 0 and selects Fight. Indices above 4
            // leave the type as None, and ChangeState(None) then only hides the current sub-panel.
            int index = this.GetIndex(go);
            // Does nothing when the index falls outside the list.
            this.SetMenuItemState(index);
            RankDefine.RankType type = RankDefine.RankType.None;
            switch (index)
            {
                case 0:
                    type = RankDefine.RankType.Fight;
                    break;
                case 1:
                    type = RankDefine.RankType.Friend_Honor;
                    break;
                case 2:
                    type = RankDefine.RankType.LadderKing;
                    break;
                case 3:
                    type = RankDefine.RankType.HonorKing;
                    break;
                case 4:
                    type = RankDefine.RankType.Corps;
                    break;
            }
            this.ChangeState(type);
        }

        private int GetIndex(GameObject go)
        {
            if (this.mMenuItemsList != null)
            {
                for (int i = 0; i < this.mMenuItemsList.Count; i++)
                {
                    if (this.mMenuItemsList[i] != null && this.mMenuItemsList[i].gameObject == go)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        private void OnClickReturn(GameObject go)
        {
            if (TSingleton<UIJumpStateManager>.GetInstance().isJumpRank)
            {
                TSingleton<UIJumpStateManager>.GetInstance().isJumpRank = false;
            }
            // The next time this screen opens, it defaults to the Fight tab.
            TSingleton<UIJumpStateManager>.GetInstance().JumpRankPanelState = RankDefine.RankType.Fight;
            // GetRankPanel creates and caches the Corps panel here if it does not exist yet.
            this.GetRankPanel<CorpsRankPanel>(UIPrefabManager.UIDefine["TeamRankPanel"]).SetShowState(true);
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Lobby);
        }

        private void SetMenuItemState(int index)
        {
            if (this.mMenuItemsList != null && this.mMenuItemsList.Count > index && index >= 0)
            {
                this.mMenuItemsList[index].IsSelected = true;
            }
        }

        public void ChangeState(RankDefine.RankType type)
        {
            // Selecting the current tab again is ignored, so the open sub-panel is not hidden and
            // re-shown.
            if (this.currentRankType == type)
            {
                return;
            }
            // The old panel exits before the new one enters. Because the HonorPanel is shared,
            // switching from LadderKing to HonorKing hides it and then shows it again on the
            // HonorKings page.
            this.OnExit(this.currentRankType);
            this.OnEnter(type);
            this.currentRankType = type;
        }

        private void OnEnter(RankDefine.RankType state)
        {
            // The prefab key is read only on the first load; after that GetRankPanel returns the
            // cached instance.
            switch (state)
            {
                case RankDefine.RankType.Fight:
                    this.GetRankPanel<FightRankPanel>(UIPrefabManager.UIDefine["FightRankPanel"]).Show();
                    return;
                case RankDefine.RankType.Friend_Honor:
                    this.GetRankPanel<HonorPanel>(UIPrefabManager.UIDefine["HonorPanel"]).Show(HonorPanel.HonorPage.Honor);
                    return;
                // The menu mapping never produces Friend_Ladder, so only an outside call to the
                // public ChangeState reaches this case.
                case RankDefine.RankType.Friend_Ladder:
                    this.GetRankPanel<HonorPanel>(UIPrefabManager.UIDefine["HonorPanel"]).Show(HonorPanel.HonorPage.Ladder);
                    return;
                case RankDefine.RankType.LadderKing:
                    this.GetRankPanel<HonorPanel>(UIPrefabManager.UIDefine["HonorPanel"]).Show(HonorPanel.HonorPage.Ladder5v5King);
                    return;
                case RankDefine.RankType.HonorKing:
                    this.GetRankPanel<HonorPanel>(UIPrefabManager.UIDefine["HonorPanel"]).Show(HonorPanel.HonorPage.HonorKings);
                    return;
                case RankDefine.RankType.Corps:
                    this.GetRankPanel<CorpsRankPanel>(UIPrefabManager.UIDefine["TeamRankPanel"]).Show();
                    return;
                default:
                    return;
            }
        }

        private void OnExit(RankDefine.RankType state)
        {
            // All four Honor-based types share one cached HonorPanel, so leaving any of them hides
            // it.
            switch (state)
            {
                case RankDefine.RankType.Fight:
                    this.GetRankPanel<FightRankPanel>(UIPrefabManager.UIDefine["FightRankPanel"]).Hide();
                    return;
                case RankDefine.RankType.Friend_Honor:
                case RankDefine.RankType.Friend_Ladder:
                case RankDefine.RankType.HonorKing:
                case RankDefine.RankType.LadderKing:
                    this.GetRankPanel<HonorPanel>(UIPrefabManager.UIDefine["HonorPanel"]).Hide();
                    return;
                case RankDefine.RankType.Corps:
                    this.GetRankPanel<CorpsRankPanel>(UIPrefabManager.UIDefine["corpsRankPanel"]).Hide();
                    return;
                default:
                    return;
            }
        }

        private void HideAllSubPanel()
        {
            foreach (NGUIBasePanel subPanel in this.mRankPanelDic.Values)
            {
                subPanel.Hide();
            }
        }

        public T GetRankPanel<T>(string panel) where T : NGUIBasePanel
        {
            T result;
            // The lookup uses typeof(T), while storage uses the instance's runtime type name. A
            // later call therefore hits the cache only when T is the panel's concrete type, and on
            // a hit the panel argument is not read.
            if (this.mRankPanelDic.ContainsKey(typeof(T).ToString()))
            {
                result = (this.mRankPanelDic[typeof(T).ToString()] as T);
            }
            else
            {
                // With no Center root, or when loading fails, the method returns null.
                if (mPanelRoot)
                {
                    GameObject original = (GameObject)FS.LoadUI(panel, typeof(GameObject));
                    if (original != null)
                    {
                        Transform panelTransform = UnityEngine.Object.Instantiate(original.transform) as Transform;
                        // Assigning parent keeps the world position, so the prefab's local
                        // position and scale are saved and then restored to place the panel
                        // relative to Center.
                        Vector3 localPosition = panelTransform.localPosition;
                        Vector3 localScale = panelTransform.localScale;
                        panelTransform.parent = this.mPanelRoot.transform;
                        panelTransform.localPosition = localPosition;
                        panelTransform.localScale = localScale;
                        NGUIBasePanel subPanel = panelTransform.GetComponent<NGUIBasePanel>();
                        Type type = subPanel.GetType();
                        string typeName = type.ToString();
                        panelTransform.name = typeName;
                        // The message goes to the components on the sub-panel's GameObject.
                        // DontRequireReceiver stops an error from being raised when none of them
                        // has a SetMainPanel method.
                        subPanel.SendMessage("SetMainPanel", this.mMainPanel, SendMessageOptions.DontRequireReceiver);
                        this.mRankPanelDic.Add(typeName, subPanel);
                        return subPanel as T;
                    }
                }
                result = (T)((object)null);
            }
            return result;
        }
    }
}
