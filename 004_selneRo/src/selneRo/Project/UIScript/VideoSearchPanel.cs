/*
 * Search screen for recorded videos, built on BaseVideoListPanel. Awake reads the XData
 * references, including fields of the base class, and builds one selectable hero icon per store
 * hero plus an extra icon with id 0. It then subscribes to OBRecordSystem's record update. A
 * search needs a player name or a hero. The results come back through upDateVideoList, which shows
 * the list half of the panel and passes the records to the base class's AddVideoToList. Show
 * always returns to the search-menu half.
 */
using UnityEngine;
using selneRo.Project.UIScript.Observer;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts;
using selneRo.GameLogic.UILogic;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class VideoSearchPanel : BaseVideoListPanel
    {
        private GameObject obj_backButton;
        private GameObject obj_searchButton;
        private GameObject obj_heroIconItem;
        private GameObject obj_backSearchPanelButton;

        public GameObject obj_searchmenuPanel;
        public GameObject obj_videoListpanel;

        private UIInput input_playerNameUIInput;
        private UILabel lab_heroNameUIlabel;
        private UIGrid grid_heroGridRoot;

        private List<VideoHeroIcon> m_heroIconList;
        /// <summary>
        /// 0 means no hero is chosen: onSearchClick treats it as empty, and onClickHeroIcon resets
        /// to it on deselect.
        /// </summary>
        public int m_currentSelectHeroId = 0;


        protected override void Awake()
        {
            // Every reference below is read from the XData component, including the list, scroll
            // and loading fields inherited from BaseVideoListPanel.
            XDataVideoSearchPanel dataCmpt = this.transform.GetComponent<XDataVideoSearchPanel>();
            obj_backButton = dataCmpt.obj_BackButton;
            obj_searchButton = dataCmpt.obj_SearchButton;
            obj_heroIconItem = dataCmpt.obj_HeroIconPrefab;
            grid_heroGridRoot = dataCmpt.obj_HeroIconGrid;

            table_VideoGridRoot = dataCmpt.obj_VideoTableRoot;
            obj_backSearchPanelButton = dataCmpt.obj_BackSearchPanelButton;
            obj_searchmenuPanel = dataCmpt.obj_SearchmenuPanel;
            obj_videoListpanel = dataCmpt.obj_VideoListpanel;

            input_playerNameUIInput = dataCmpt.input_PlayerNameUIInput;
            lab_heroNameUIlabel = dataCmpt.lab_HeroNameUIlabel;

            m_scrollPanel = dataCmpt.ScorViewPanel;

            obj_LoadingAnimation = dataCmpt.obj_LoadingAnimation;

            m_UIScrollView = dataCmpt.m_UIScrollView;


            obj_VideoItemPrefab = FS.LoadUI(UIPrefabManager.UIDefine["VideoItem"]);
            m_heroIconList = new List<VideoHeroIcon>();
            intiSelectHeroIcon();

            initListener();
        }

        private void initListener()
        {
            // Assignment replaces any click handler already on these buttons.
            UIEventListener.Get(obj_backButton).onClick = onClickBack;
            UIEventListener.Get(obj_searchButton).onClick = onSearchClick;
            UIEventListener.Get(obj_backSearchPanelButton).onClick = onClickBackSearchMenuButton;
            // The record update is shared through the singleton. When a handler is already set,
            // this one is added to the existing subscribers instead of replacing them.
            if (TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate == null)
            {
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate = upDateVideoList;
            }
            else
            {
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate += upDateVideoList;
            }
        }

        private void removeListener()
        {
            if (TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate != null)
            {
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate -= upDateVideoList;
            }
            if (UIEventListener.Get(obj_backButton).onClick != null)
            {
                UIEventListener.Get(obj_backButton).onClick -= onClickBack;
            }

            if (UIEventListener.Get(obj_backSearchPanelButton).onClick != null)
            {
                UIEventListener.Get(obj_backSearchPanelButton).onClick -= onClickBackSearchMenuButton;
            }
            if (UIEventListener.Get(obj_searchButton).onClick != null)
            {
                UIEventListener.Get(obj_searchButton).onClick -= onSearchClick;
            }
        }


        private void upDateVideoList(List<CRecordInfo> mrecords)
        {
            // The singleton's update fires for record requests of any type, but only results of a
            // Search request switch this panel to the list.
            if (TSingleton<OBRecordSystem>.GetInstance().m_eRecordType == OBGameInfo.eOBGameType.Search)
            {
                showVideoListPanel(mrecords);
            }
        }


        #region 监听事件
        private void onClickBackSearchMenuButton(GameObject go)
        {
            switchPanel(SearchPanelType.SearchMenuPane);
        }

        //点击搜索
        private void onSearchClick(GameObject go)
        {
            // A search needs a non-empty player name or a chosen hero. With neither, a message
            // panel shows UI string 4264 and no request is sent.
            if (string.IsNullOrEmpty(input_playerNameUIInput.value) && m_currentSelectHeroId == 0)
            {
                MessageOKPanel panle = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
                panle.ShowMessage(UIStringHelper.GetUIStringInfo(4264), MessageTipType.Default);
                return;
            }

            // Both criteria are sent together: the name may be empty when a hero is chosen, and
            // the hero id may be 0 when only a name is given.
            TSingleton<OBRecordSystem>.GetInstance().RequestSearchRecord(m_currentSelectHeroId, input_playerNameUIInput.value);
        }

        private void onClickHeroIcon(int heroId, bool isSelect)
        {
            // Deselecting resets the choice to 0. Either way, the name label and the icon
            // highlights are refreshed afterwards.
            if (isSelect)
            {
                m_currentSelectHeroId = heroId;
                setHeroSelectStatues();
            }
            else
            {
                m_currentSelectHeroId = 0;
            }

            setHeroSelectStatues();

        }

        //退出
        private void onClickBack(GameObject go)
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(Project.Assets.Scripts.GameStates.GameState.GAME_MAINUI);
        }
        #endregion


        #region 英雄头像
        public List<StoreItem> storeHeroList
        {
            get
            {
                // Each read runs the filter over the store data again, keeping entries whose
                // Beloning is HERO. intiSelectHeroIcon reads it twice.
                return TSingleton<GameStoreDataManager>.GetInstance().GetDataListByFunc(data => { return data.Beloning == StoreItem.BelongingType.HERO; });
            }
        }

        private void intiSelectHeroIcon()
        {

            if (storeHeroList == null)
                return;

            foreach (StoreItem heroStoreItem in storeHeroList)
            {
                VideoHeroIcon item = NGUITools.AddChild(grid_heroGridRoot.gameObject, obj_heroIconItem).GetComponent<VideoHeroIcon>();
                m_heroIconList.Add(item);
                item.gameObject.name = heroStoreItem.ItemID.ToString();
                item.Init(heroStoreItem.ItemID, false, onClickHeroIcon,false);
            }

            // The extra icon uses id 0, the same value m_currentSelectHeroId holds when no hero is
            // chosen. Its object is named "0", in the same way the hero icons are named by ItemID.
            VideoHeroIcon itemIcon = NGUITools.AddChild(grid_heroGridRoot.gameObject, obj_heroIconItem).GetComponent<VideoHeroIcon>();
            m_heroIconList.Add(itemIcon);
            itemIcon.gameObject.name = "0";
            itemIcon.Init(0, false, onClickHeroIcon, false);

        }

        private void setHeroSelectStatues()
        {
            // When GetData returns null for the current id, the hero name label is blanked.
            DynamicCharactorData data = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(m_currentSelectHeroId);
            if (data != null)
            {
                lab_heroNameUIlabel.text = data.Name;
            }
            else
            {
                lab_heroNameUIlabel.text = string.Empty;
            }

            foreach (VideoHeroIcon icon in m_heroIconList)
            { 
                // Only icons whose m_HeroId equals the current id are marked as selected, so
                // choosing a new hero unmarks the previous one.
                icon.setSelectItem(icon.m_HeroId == m_currentSelectHeroId);
            }
        }
        #endregion

        #region 切换面板
        private void showVideoListPanel(List<CRecordInfo> videoList)
        {
            
            // The list half is shown before the records are added, and the current search criteria
            // are passed on through setSearchValue.
            switchPanel(SearchPanelType.SerachVideoListPanel);
            setSearchValue(input_playerNameUIInput.value, m_currentSelectHeroId);
            AddVideoToList(videoList);
        }




        private void switchPanel(SearchPanelType type)
        {
            // For any given type, exactly one of the two halves is active.
            obj_searchmenuPanel.SetActive(type == SearchPanelType.SearchMenuPane);
            obj_videoListpanel.SetActive(type == SearchPanelType.SerachVideoListPanel);
        }





        #endregion 切换面板
        public override void Show()
        {
            gameObject.SetActive(true);
            // Each Show starts at the search menu, even if results were showing when the panel was
            // hidden.
            switchPanel(SearchPanelType.SearchMenuPane);
        }

        public override bool Hide()
        {
            gameObject.SetActive(false);
            return true;
        }

        protected override void OnDestroy()
        {
            // Detaches the record callback and button handlers before the base cleanup.
            removeListener();

            base.OnDestroy();
        }
    }
}
