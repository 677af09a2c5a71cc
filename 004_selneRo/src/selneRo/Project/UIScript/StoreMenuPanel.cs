/*
 * Runs the store screen: a row of menu buttons, each switching to a store sub page such as
 * recommend, hero, weapon, gem, decoration, package, lucky package or cloud. Initialize wires the
 * buttons at once and starts two end-of-frame coroutines. InitMenu loads the store menu list and
 * drops the package, lucky package and cloud entries when they have nothing to offer, while
 * DelayInit hooks the popup menu and opens the page chosen by UIJumpStateManager. A button click
 * maps to a position in the menu list, and that entry's item type goes to the state change. OnExit
 * and OnEnter then hide and show the matching page, which is created on first use and cached by
 * prefab name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using cybeZo;
using selneRo.DataManager.UI;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CloudSystem;

namespace selneRo.Project.UIScript
{
    public class StoreMenuPanel : BaseMenuPanel
    {
        public enum PanelType
        {
            None = 0,
            Recommend = 1, //推荐
            Hero = 2, //英雄
            Weapon = 3,
            Gem = 4, //宝石
            Decoration = 5, //头像(装饰)
            Package = 6, //礼包
            LuckyPackage = 7, //幸运礼包
            Cloud = 8, //云游戏主界面
        }
        /// <summary>
        /// Menu entries after pruning. Position i here matches button i in mMenuObjs, which is what
        /// lets a click index be used directly as a list index.
        /// </summary>
        private List<UIMenuData> mMenuList;
        private GameObject mPopupObj;
        private GameObject[] mMenuObjs;
        private GameObject mPanelRoot;
        /// <summary>
        /// Sub pages already instantiated, keyed by prefab name. GetStoreSubPanel fills it so each
        /// page is loaded at most once.
        /// </summary>
        private Dictionary<string, StoreSubPage> mPanelDic = new Dictionary<string, StoreSubPage>();
        /// <summary>
        /// Set at the end of DelayInit. Until then, Show leaves opening the default page to
        /// DelayInit.
        /// </summary>
        private bool mIsInitFinished;
        private StorePopupMenuPanel mPopup;
        private UIItemHighLight[] mMenus;
        private GameObject mHeadFrameBlock;
        private UIPanel mUserMoneyPanel;

        protected override void Awake()
        {
            // Serialized references are copied before base.Awake runs. Without the XData
            // component, popup, buttons and panel root stay null.
            XDataStoreMenuPanel xdata = GetComponent<XDataStoreMenuPanel>();
            if (xdata != null)
            {
                enabled = xdata.enabled;
                mPopupObj = xdata.popupObj;
                mMenuObjs = xdata.menuItems;
                mPanelRoot = xdata.panelRoot;
            }
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            // Registers this instance for back-key handling. Hide undoes it with ResetKeyCheck
            // under the same id and name.
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);
            InitShow();
        }

        private void Update()
        {
            // Escape acts like the return button only while the platform manager reports back-key
            // support for this instance.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnClickReturn(null);
                }
            }
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            //换界面
            ChangeState(UIMenuData.StoreItemType.None);
            HideImmediateAllPanel();
            return base.Hide();
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitComponent();
            // Coroutines cannot start on an inactive object. The button wiring above still runs
            // either way.
            if (gameObject.activeSelf)
            {
                StartCoroutine("InitMenu");
                StartCoroutine("DelayInit");
            }
        }

        IEnumerator InitMenu()
        {
            yield return new WaitForEndOfFrame();
            // The menu is read after the end-of-frame wait. ShowDefaultPanel, reached from
            // DelayInit after the same kind of wait, also reads this list.
            mMenuList = TSingleton<UIMenuDataManager>.GetInstance().GetMenuList(UIMenuData.MenuType.StoreMenu);
            int menuCount = mMenuList.Count;
            // Each removal drops only the first entry of that type. Removing entries shifts later
            // entries down, so button positions follow the pruned list.
            if (HasStorePackage() == false)
            {
                RemoveInValidMenu(UIMenuData.StoreItemType.Package);
            }
            if (HasLuckyPackage() == false)
            {
                RemoveInValidMenu(UIMenuData.StoreItemType.LuckyPackage);
            }
            if (TSingleton<CloudSystem>.GetInstance().cloudItemList.Count <= 0)
            {
                RemoveInValidMenu(UIMenuData.StoreItemType.Cloud);
            }
            ShowMenuInfo();
        }

        void RemoveInValidMenu(UIMenuData.StoreItemType type)
        {
            // A type that is not in the list yields -1, and nothing is removed.
            int index = GetCanChangeMenuItemIndex(type);
            if (index >= 0)
            {
                mMenuList.RemoveAt(index);
            }
        }

        int GetCanChangeMenuItemIndex(UIMenuData.StoreItemType type)
        {
            int index = mMenuList.FindIndex(data => data.itemType == (int)type);
            return index;
        }

        /// <summary>
        /// Writes entry i's name into both the selected and unselected label of button i, so either
        /// visual state shows the same text.
        /// </summary>
        void ShowMenuInfo()
        {
            if (mMenuObjs != null && mMenuList != null)
            {
                int i = 0;
                for (; i < mMenuList.Count; i++)
                {
                    if (i < mMenuObjs.Length){
                        UILabel lb = UITools.GetUIComponent<UILabel>(mMenuObjs[i].transform, "Select/Label1");
                        if (lb) {
                            lb.text = mMenuList[i].name;
                        }
                        lb = UITools.GetUIComponent<UILabel>(mMenuObjs[i].transform, "Unselect/Label1");
                        if (lb)
                        {
                            lb.text = mMenuList[i].name;
                        }
                    }
                        
                }
                // Buttons left over after the last entry are hidden. With 8 buttons and 6 entries,
                // buttons 6 and 7 are deactivated. With more entries than buttons, the extra
                // entries get no button.
                if (i<mMenuObjs.Length)
                {
                    for (int j = i; j < mMenuObjs.Length; j++)
                    {
                        mMenuObjs[j].SetActive(false);
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            // Unsubscribes from the popup's event added in DelayInit before the base teardown.
            RemoveListener();
            InscriptionImageManager.Instance.Dispose();
            base.OnDestroy();
        }

        private IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();

            if (mPopupObj != null)
            {
                mPopup = mPopupObj.GetComponent<StorePopupMenuPanel>();
            }

            if (mPopup != null)
            {
                // Subscribed once here and removed in OnDestroy through RemoveListener.
                mPopup.OnChangedStoreIndex += OnChangedStoreIndex;
            }

            // Highlight components are collected in button order, so SetItemHightLight can use the
            // same index as the menu list.
            mMenus = UITools.GetComponentsOfGameObjects<UIItemHighLight>(mMenuObjs);

            mIsInitFinished = true;

            ShowDefaultPanel();
        }

        private void InitComponent()
        {
            Transform trans = transform;
            GameObject go;
            int i;
            int length;

            go = GetObj("UserMoney/ReturnButton/ReturnButton");
            if (go)
            {
                UIEventListener.Get(go).onClick = OnClickReturn;
            }

            go = GetObj("UserMoney/Diamond/AddButton");
            if (go)
            {
                UIEventListener.Get(go).onClick = OnClickCharge;
            }

            if (mMenuObjs != null)
            {
                for (i = 0, length = mMenuObjs.Length; i < length; i++)
                {
                    go = mMenuObjs[i];

                    if (go)
                    {
                        // Buttons are renamed by position, for example index 3 becomes 03.
                        // OnClickMenu finds the index with Array.IndexOf rather than by name.
                        go.name = i.ToString("D2");
                        UIEventListener.Get(go).onClick = OnClickMenu;
                    }
                }
            }

            mHeadFrameBlock = GetObj("UserMoney/BlackBg");
            // The dark backdrop starts hidden and is shown only while the decoration page is open.
            UITools.SetActive(mHeadFrameBlock, false);

            Transform trEx = trans.Find("UserMoney");
            if (trEx != null)
            {
                mUserMoneyPanel = trEx.GetComponent<UIPanel>();
            }
        }

        private void RemoveListener()
        {
            if (mPopup != null)
            {
                mPopup.OnChangedStoreIndex -= OnChangedStoreIndex;
            }
        }

        //cache error, init after storemenuIndex set
        private void InitShow()
        {
            // Before DelayInit has finished this does nothing, because DelayInit opens the default
            // page itself.
            if (mIsInitFinished)
            {
                ShowDefaultPanel();
            }
        }

        private void ShowDefaultPanel()
        {
            UIMenuData.StoreItemType initPanel = TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel;
            // If the requested type was pruned or is not in the list, FindIndex returns -1 and
            // ChangeMenu leaves the current page unchanged.
            int index = mMenuList.FindIndex(data => data.itemType == (int)initPanel);
            ChangeMenu(index);
        }

        private void HideImmediateAllPanel()
        {
            // Every page is hidden whatever is currently shown. A sub page not yet created is
            // loaded here through GetStoreSubPanel just to be hidden.
            GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["heroPanel"]).HideImmediately();
            GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["gemPanel"]).HideImmediately();
            GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["decorationPanel"]).HideImmediately();
            GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["cardPanel"]).HideImmediately();
            GetPanel<StorePackagePanel>(mPanelRoot, UIPrefabManager.UIDefine["packagePanel"]).Hide();
            GetPanel<StoreLuckyPackagePanel>(mPanelRoot, UIPrefabManager.UIDefine["LuckyPackagePanel"]).Hide();
            GetPanel<StoreCloudPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreCloudPanel"]).Hide();
            GetPanel<StoreRecommendPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreRecommendPanel"]).Hide();
            GetPanel<StoreWeaponPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreWeaponPanel"]).Hide();
            // Restores the decoration-only backdrop and sort layer, in case the screen closed
            // while that page was open.
            UITools.SetActive(mHeadFrameBlock, false);
            SetUserMoneySortLayer("Default");
        }

        //UI事件绑定
        #region ui event binding
        private void OnClickReturn(GameObject go)
        {
            //返回主界面
            TSingleton<GameStateManager>.GetInstance().ChangeState(
                TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState);

            // When returning to the lobby, the menu panel gets an extra OnEnterState call if it
            // already exists.
            if (TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState == GameState.Lobby && 
                PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>() != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnEnterState();
            }

            if (TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState == GameState.HeroPanel)
            {
                // When returning to the hero screen, it is switched to its rune page.
                TSingleton<HeroManagePageStateMgr>.GetInstance().ChangeState(HeroManagePageState.Rune);
            }
        }

        private void OnClickCharge(GameObject go)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<ChargePanel>(
                UIPrefabManager.UIDefine["ChargePanel"]).Show();
        }

        private void OnClickMenu(GameObject go)
        {
            // A GameObject not in mMenuObjs gives -1, which ChangeMenu ignores.
            int index = Array.IndexOf(mMenuObjs, go);
            ChangeMenu(index);
        }
        #endregion ui event binding

        /// <summary>
        /// The int here is a position in the menu list, not a store item type. The type-based
        /// overload is the one ChangeMenu calls.
        /// </summary>
        public void ChangeState(int index)
        {
            ChangeMenu(index);
        }

        private void ChangeMenu(int index)
        {
            // Rejects -1 from failed lookups and positions beyond the pruned list.
            if (index < 0 || index >= mMenuList.Count)
            {
                return;
            }
            // Example: with the list pruned to Recommend, Hero, Weapon, Gem, Decoration, position
            // 4 resolves to Decoration, and button 4 is highlighted.
            UIMenuData.StoreItemType type = (UIMenuData.StoreItemType)mMenuList[index].itemType;
            ChangeState(type);
            SetItemHightLight(index, mMenus);
        }

        private void OnChangedStoreIndex(int index)
        {
            // currentMenuIndex is compared against an item type value, so the popup filter reaches
            // the gem page only while that page is the current one.
            if (currentMenuIndex == (int)UIMenuData.StoreItemType.Gem)
            {
                GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["gemPanel"]).SiftGemList(index);
            }
        }

        #region read only attributes
        public static void CallBuyItemPanel(StoreItem.BelongingType itemType, int itemId, int storeItemId)
        {
            // OB模式下禁用点击
            if (TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.e_RecordMode))
            {
                return;
            }
            // Item ids of zero or below open no dialog.
            if (itemId > 0)
            {
                // Single items open the one-item confirm dialog. A suit list is looked up by
                // storeItemId and goes to the many-item dialog, and nothing opens if that lookup
                // returns null.
                if (itemType != StoreItem.BelongingType.SuitList){
                    PlayerUIManager.UIManager.Instance.GetPanel<StoreBuyConfirmPanel>(UIPrefabManager.UIDefine["StoreBuyConfirmPanel"]).Show(itemType, itemId, storeItemId);
                }
                else{
                    StoreItem storeItem = TSingleton<GameStoreDataManager>.GetInstance().GetData(storeItemId);
                    if (storeItem != null) {
                        PlayerUIManager.UIManager.Instance.GetPanel<StoreBuyManyConfirmPanel>(
                            UIPrefabManager.UIDefine["StoreBuyManyConfirmPanel"]).Show(storeItem);
                    }
                }
                    
            }
        }

        public static void StoreItemInfo(int heroRoleId)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<StoreAvatarPanel>(
                UIPrefabManager.UIDefine["StoreAvatarPanel"]).Show(heroRoleId);
        }


        #endregion
        /// <summary>
        /// True when either hero packages or equipment packages have purchasable items. Equipment
        /// packages are checked only when hero packages are null or empty.
        /// </summary>
        public static bool HasStorePackage()
        {
            IList<StoreItem> list = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.HeroPackage);
            if(list == null || list.Count == 0)
            {
            	list = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.EquipPackage);
				if(list == null || list.Count == 0)
	            {
	            	return false;
				}
				else
	            {
					return true;
				}
            }
            else
            {
            	return true;
            }
        }

        //幸运礼包
        public static bool HasLuckyPackage()
        {
            // A null list and an empty list both count as having no lucky package. InitMenu then
            // drops that menu entry.
            IList<StoreItem> list = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.SpecialPackage);
            if (list == null || list.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lets the decoration page raise the money bar to Role_Player and later put it back to
        /// Default.
        /// </summary>
        private void SetUserMoneySortLayer(string layerName)
        {
            if (mUserMoneyPanel != null)
            {
                mUserMoneyPanel.sortingLayerName = layerName;
            }
           
        }

        /// <summary>
        /// Shortcut that resolves pages under mPanelRoot.
        /// </summary>
        public T GetPanel<T>(string panel) where T : NGUIBasePanel
        {
            return GetPanel<T>(mPanelRoot, panel);
        }

        protected override void OnEnter(int nextIndex)
        {
            base.OnEnter(nextIndex);
            // nextIndex is treated as a store item type value, not a menu position. Types without
            // a case, such as None, open no page.
            UIMenuData.StoreItemType type = (UIMenuData.StoreItemType)nextIndex;
            if (mPopup != null)
            {
                // The popup is updated before any page is shown.
                mPopup.UpdatePanel(nextIndex);
            }
            switch (type)
            {
                case UIMenuData.StoreItemType.Recommend:
                    GetPanel<StoreRecommendPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreRecommendPanel"]).Show();
                    break;
                case UIMenuData.StoreItemType.Hero:
                    GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["heroPanel"]).Show();
                    // Opening the hero page clears the hero gain warning.
                    TSingleton<GainWarnManager>.GetInstance().CancelStoreHeroWarn();
                    SetUserMoneySortLayer("Default");
                    break;
                case UIMenuData.StoreItemType.Weapon:
                    GetPanel<StoreWeaponPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreWeaponPanel"]).Show();
                    break;
                case UIMenuData.StoreItemType.Gem:
                    GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["gemPanel"]).Show();
                    break;
                case UIMenuData.StoreItemType.Decoration:
                    GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["decorationPanel"]).Show();
                    // The decoration page shows the backdrop and puts the money bar on the
                    // Role_Player layer. OnExit and HideImmediateAllPanel put both back.
                    UITools.SetActive(mHeadFrameBlock, true);
                    SetUserMoneySortLayer("Role_Player");
                    break;
                case UIMenuData.StoreItemType.Package:
                    GetPanel<StorePackagePanel>(mPanelRoot, UIPrefabManager.UIDefine["packagePanel"]).Show();
                    break;
                case UIMenuData.StoreItemType.LuckyPackage:
                    GetPanel<StoreLuckyPackagePanel>(mPanelRoot, UIPrefabManager.UIDefine["LuckyPackagePanel"]).Show();
                    break;
                case UIMenuData.StoreItemType.Cloud:
                    GetPanel<StoreCloudPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreCloudPanel"]).Show();
                    break;
            }
        }

        protected override void OnExit(int curIndex, int nextIndex)
        {
            base.OnExit(curIndex, nextIndex);
            UIMenuData.StoreItemType curType = (UIMenuData.StoreItemType)curIndex;
            UIMenuData.StoreItemType nextType = (UIMenuData.StoreItemType)nextIndex;
            // When the next type is None (the Hide path), most pages are skipped here because
            // HideImmediateAllPanel hides them right after. Recommend and Weapon are hidden in
            // every case.
            switch (curType)
            {
                case UIMenuData.StoreItemType.Recommend:
                    GetPanel<StoreRecommendPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreRecommendPanel"]).Hide();
                    break;
                case UIMenuData.StoreItemType.Hero:
                    if(nextType!=UIMenuData.StoreItemType.None){
                        GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["heroPanel"]).HideWithAnimation();
                    }
                    break;
                case UIMenuData.StoreItemType.Weapon:
                    GetPanel<StoreWeaponPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreWeaponPanel"]).Hide();
                    break;
                case UIMenuData.StoreItemType.Gem:
                    if (nextType != UIMenuData.StoreItemType.None)
                    {
                        GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["gemPanel"]).HideWithAnimation();
                    }
                    break;
                case UIMenuData.StoreItemType.Decoration:
                    if(nextType!=UIMenuData.StoreItemType.None){
                        GetStoreSubPanel<StoreSubPage>(mPanelRoot.transform, UIPrefabManager.UIDefine["decorationPanel"]).HideWithAnimation();
                        // Undoes the backdrop and layer change made in OnEnter for decoration.
                        UITools.SetActive(mHeadFrameBlock, false);
                        SetUserMoneySortLayer("Default");
                    }
                    break;
                case UIMenuData.StoreItemType.Package:
                    if (nextType != UIMenuData.StoreItemType.None)
                    {
                        GetPanel<StorePackagePanel>(mPanelRoot, UIPrefabManager.UIDefine["packagePanel"]).Hide();
                    }
                    break;
                case UIMenuData.StoreItemType.LuckyPackage:
                    if (nextType != UIMenuData.StoreItemType.None)
                    {
                        GetPanel<StoreLuckyPackagePanel>(mPanelRoot, UIPrefabManager.UIDefine["LuckyPackagePanel"]).Hide();
                    }
                    break;
                case UIMenuData.StoreItemType.Cloud:
                    if (nextType != UIMenuData.StoreItemType.None)
                    {
                        GetPanel<StoreCloudPanel>(mPanelRoot, UIPrefabManager.UIDefine["StoreCloudPanel"]).Hide();
                    }
                    break;
            }
        }

        protected T GetStoreSubPanel<T>(Transform panelRoot, string panel) where T : StoreSubPage
        {
            // A page cached under this name is returned as T. If the cached page is not a T, the
            // result is null.
            if (mPanelDic.ContainsKey(panel))
            {
                return mPanelDic[panel] as T;
            }
            else
            {
                if (panelRoot)
                {
                    // Nothing is cached when the root is missing, the load fails or AddChild
                    // returns null, so the next call tries again.
                    GameObject res = (GameObject)FS.LoadUI(panel, typeof(GameObject));

                    if (res != null)
                    {
                        GameObject go = NGUITools.AddChild(panelRoot.gameObject, res);

                        if (go != null)
                        {
                            StoreSubPage sp = go.GetComponent<StoreSubPage>();
                            // The component is cached under the prefab name, so later calls for
                            // this page return it without loading again.
                            mPanelDic.Add(panel, sp);
                            return sp as T;
                        }
                    }
                }
            }
            return null;
        }
    }
}
