/*
 * Lists locally recorded match videos in a recycling scroll view and filters them by map type
 * through a popup menu. Show activates the panel and runs setup: the record-update subscription
 * and popup contents are set up only once, while the view reset happens on every call. It then
 * requests the local record list. The reply reaches upDateVideoList, which rebuilds the popup from
 * the map types present, keeps the full list in m_videoInfoListBase and copies it into
 * m_currentUseList. The scroll tool is refreshed every LateUpdate and binds rows through
 * initVideoItem. Playback, delete mode and filtering all act on the visible rows or on
 * m_currentUseList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.UIScript.Observer;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class LocalVideoPanel : BaseVideoListPanel
    {
        GameObject obj_deleteButtton;
        private int m_space = 120;
        private UISprite m_refresh;
        private PopupMenuPanel m_popupMenu;
        private PopupMenuPanel m_popupGameStatuesMenu;
        private List<string> m_MapTypeName;
        private List<string> m_VideoStatuePopMenu;
        UILabel m_deleteUIlabel;
        /// <summary>
        /// Makes the listener and popup setup in init run only on the first Show, so repeated Shows
        /// do not subscribe upDateVideoList again.
        /// </summary>
        bool m_isInitScript = false;
        /// <summary>
        /// Delete-mode flag. It is flipped by the delete button and passed to each row when bound,
        /// so rows bound after a toggle start in the current mode.
        /// </summary>
        bool m_isDeleteStatues = false;
        bool m_isRefresh = false;

        /// <summary>
        /// Built in Awake over m_currentUseList. Code here only changes that list in place with
        /// Clear, Add and Remove and never reassigns it, so the tool keeps seeing the live
        /// contents.
        /// </summary>
        private DynamicScrollViewTool<CRecordInfo, VideoItem> m_videoListScrollView;


        /// <summary>
        /// Widget references come from XDataLocalVideoPanel when it is present. The VideoItem
        /// prefab is then loaded and the scroll tool is created with it.
        /// </summary>
        protected override void Awake()
        {
            XDataLocalVideoPanel mXData = GetComponent<XDataLocalVideoPanel>();
            if (mXData != null)
            {
                table_VideoGridRoot = mXData.table_VideoTableRoot;

                obj_deleteButtton = mXData.obj_DeleteButtton;
                m_scrollPanel = mXData.ScorViewPanel;
                m_deleteUIlabel = mXData.DeleteUIlabel;
                obj_LoadingAnimation = mXData.obj_LoadingAnimation;
                m_UIScrollView = mXData.m_UIScrollView;
                m_refresh = mXData.m_Refresh;
            }
            obj_VideoItemPrefab = cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["VideoItem"]);
           
            // table_VideoGridRoot is dereferenced here, so it must already be set by this point,
            // as the XData block above does.
            m_videoListScrollView = new DynamicScrollViewTool<CRecordInfo, VideoItem>(m_currentUseList, m_space, obj_VideoItemPrefab, 5, table_VideoGridRoot.gameObject, initVideoItem);
        }

        /// <summary>
        /// Cleared at the start of selectByMapType and set again at its end. LateUpdate refreshes
        /// rows only while this is true.
        /// </summary>
        bool mIsUpdate = true;
        void Update()
        {

        }
        void LateUpdate()
        {
            if (mIsUpdate)
            {
                m_videoListScrollView.UpdataItem();
            }
        }
        /// <summary>
        /// Every call clears the scroll offset and leaves delete mode. The first call also starts
        /// the popup with all nine map-name strings; upDateVideoList later narrows these to the
        /// types actually recorded.
        /// </summary>
        private void init()
        {
            resetUI();
            resetDeleteButton();
            if (!m_isInitScript)
            {
                initListener();
                // Requires a child named "PopupMenuPanel". Without it Find returns null and
                // GetComponent throws.
                m_popupMenu = this.transform.Find("PopupMenuPanel").GetComponent<PopupMenuPanel>();
                m_MapTypeName = new List<string>
                {
                     UIStringHelper.GetUIStringInfo(4222),
                     UIStringHelper.GetUIStringInfo(4223),
                     UIStringHelper.GetUIStringInfo(4224),
                     UIStringHelper.GetUIStringInfo(4225),
                     UIStringHelper.GetUIStringInfo(4226),
                     UIStringHelper.GetUIStringInfo(4227),
                     UIStringHelper.GetUIStringInfo(4228),
                     UIStringHelper.GetUIStringInfo(4229),
                     UIStringHelper.GetUIStringInfo(4230),
                };
                m_VideoStatuePopMenu = new List<string>
                {
                     UIStringHelper.GetUIStringInfo(4218),
                     UIStringHelper.GetUIStringInfo(4219),
                };
                m_popupMenu.ModifyContents(m_MapTypeName.ToArray());
                m_popupMenu.OnChanged = new UnityEngine.Events.UnityAction(onPopupListChange);
                m_isInitScript = true;
            }
        }
        /// <summary>
        /// Subscribes upDateVideoList to the record system's update delegate. removeListener,
        /// called from OnDestroy, takes it off again.
        /// </summary>
        private void initListener()
        {
            UIEventListener.Get(obj_deleteButtton).onClick = onClickDeleteButton;
           
            if (TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate != null)
            {
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate += upDateVideoList;
            }
            else
            { 
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate = upDateVideoList;
            }       
        }
        /// <summary>
        /// Row binder for the scroll tool. It hands each row its delete callback, its play callback
        /// and the current delete flag.
        /// </summary>
        private void initVideoItem(CRecordInfo data,VideoItem ui)
        {
            ui.Init(data, delrecord, onPlayLocalVideo,m_isDeleteStatues);
        }
        /// <summary>
        /// Rows are matched by Index. The chosen row starts loading (isPlay true) or stops playback
        /// (false), and every other row has ChanageAph called with the same flag. Dragging is
        /// disabled while playing and the loading animation follows isPlay.
        /// </summary>
        private void onPlayLocalVideo(VideoItem video, bool isPlay)
        {
            obj_LoadingAnimation.SetActive(isPlay);
            foreach (var item in m_videoListScrollView.m_uiItem)
            {
                if (item.Index == video.Index)
                {
                    if (isPlay)
                    {
                        video.LoadingVideo();
                    }
                    else
                    { 
                        video.ConsolePlayVideo();
                    }
                }
                else
                { 
                    item.ChanageAph(isPlay);   
                }
            }
            m_UIScrollView.enabled = !isPlay;
        }

        /// <summary>
        /// Unsubscribes from record updates and clears the popup callbacks, so the record system
        /// and the menus no longer call into this panel.
        /// </summary>
        private void removeListener()
        {
            if (TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate != null)
            {
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate -= upDateVideoList;
            }
            if (m_popupGameStatuesMenu != null && m_popupGameStatuesMenu.OnSelected != null)
            {
                m_popupGameStatuesMenu.OnSelected = null;
            }
            if (m_popupMenu != null && m_popupMenu.OnChanged != null)
            {
                m_popupMenu.OnChanged = null;
            }
            
        }

        /// <summary>
        /// Callbacks are ignored unless the record system's current type is OB_Local. The popup is
        /// rebuilt first, which resets its selection to entry 0. The full list is then kept and
        /// copied into the cleared m_currentUseList, after the scroll view and its position are
        /// reset.
        /// </summary>
        private void upDateVideoList(List<CRecordInfo> mrecords)
        {
            if (TSingleton<OBRecordSystem>.GetInstance().m_eRecordType == OBGameInfo.eOBGameType.OB_Local)
            {
                modifyContentPopupMenu(mrecords);
                // The unfiltered source that selectByMapType filters from.
                m_videoInfoListBase = mrecords;
                m_currentUseList.Clear();
                m_videoListScrollView.ResetScrollView();
                m_UIScrollView.ResetPosition();
                foreach (var item in m_videoInfoListBase)
                {
                    m_currentUseList.Add(item);
                }
            }
        }
        /// <summary>
        /// Toggles delete mode, swaps the button label and pushes the new mode to the rows the
        /// scroll tool currently holds. Rows bound later get the mode through initVideoItem.
        /// </summary>
        private void onClickDeleteButton(GameObject go)
        {
            m_isDeleteStatues = !m_isDeleteStatues;
            if (m_isDeleteStatues)
            {
                m_deleteUIlabel.text = UIStringHelper.GetUIStringInfo(4235);
            }
            else
            {
                resetDeleteButton();
            }
            foreach (var item in m_videoListScrollView.m_uiItem)
            { 
                if(m_isDeleteStatues)
                    item.enterDeleteStatues();
                else
                    item.consoleDeleteStatues();
            }
        }

        /// <summary>
        /// Asks the record system to delete by the row's Index, removes that row's record from the
        /// visible list, and then resets scroll and UI state so the recycled rows rebind.
        /// </summary>
        private void delrecord(VideoItem video)
        {
            TSingleton<OBRecordSystem>.GetInstance().DelRecord(video.Index, false);
            m_currentUseList.Remove(video.m_videoInfo);
            m_videoListScrollView.ResetScrollView();
            m_UIScrollView.ResetPosition();
            resetUI();
        }

        /// <summary>
        /// The listener is removed before base teardown, so the record system stops invoking
        /// upDateVideoList on this destroyed panel.
        /// </summary>
        protected override void OnDestroy()
        {
            removeListener();
            base.OnDestroy();
        }

        /// <summary>
        /// init runs before RequestRecordList, so upDateVideoList is already subscribed when the
        /// reply arrives.
        /// </summary>
        public override void Show()
        {
            this.gameObject.SetActive(true);
            init();
            TSingleton<OBRecordSystem>.GetInstance().RequestRecordList(OBGameInfo.eOBGameType.OB_Local);
        }

        /// <summary>
        /// Only deactivates the panel; the lists and the subscription stay in place.
        /// </summary>
        public override bool Hide()
        {
            this.gameObject.SetActive(false);
            return true;
        }

        private void resetDeleteButton()
        {
            m_isDeleteStatues = false;
            m_deleteUIlabel.text = UIStringHelper.GetUIStringInfo(4233);
        }
        /// <summary>
        /// Moves the clip offset and panel position back to the origin, hides the loading animation
        /// and re-enables dragging, which undoes the effects of onPlayLocalVideo(true).
        /// </summary>
        private void resetUI()
        {
            m_scrollPanel.clipOffset = Vector2.zero;
            m_scrollPanel.transform.localPosition = Vector3.zero;
            obj_LoadingAnimation.SetActive(false);
            m_UIScrollView.enabled = true;
        }
        private void onPopupListChange()
        {
            selectByMapType();
        }
        /// <summary>
        /// Worked example: if the popup value equals string 4225, the type is FiveVsFive, so
        /// records with combat modes 15, 16, 19 or 25 are kept. A value that matches no known
        /// string gives All, which keeps every record.
        /// </summary>
        private void selectByMapType()
        {
            mIsUpdate = false;
            resetUI();
            MapType currentMapType = getMapTypeByString(m_popupMenu.Value);
            m_currentUseList.Clear();
            m_videoListScrollView.ResetScrollView();
            m_UIScrollView.ResetPosition();
            
            foreach (var item in m_videoInfoListBase)
            {
                if (currentMapType == MapType.All)
                {
                    m_currentUseList.Add(item);
                }
                // getMapTypeByCombatMode never returns All, so in All mode this check cannot add a
                // record a second time.
                if (currentMapType == getMapTypeByCombatMode(item.m_cCombatMode))
                { 
                    m_currentUseList.Add(item);
                }
                
            }
            mIsUpdate = true;
        }
        /// <summary>
        /// Collects the distinct map types in order of first appearance. For example, combat modes
        /// 25, 8, 16 give FiveVsFive, then ThreeVsThree; the second FiveVsFive is skipped.
        /// </summary>
        private List<MapType> getMapListByMrecords(List<CRecordInfo> mrecords)
        {
            List<MapType> listTemp = new List<MapType>();
            foreach (var item in mrecords)
            {
                switch (getMapTypeByCombatMode(item.m_cCombatMode))
                { 
                    case MapType.ThreeVsThree:
                        if(!listIsContainItem(listTemp,MapType.ThreeVsThree))
                            listTemp.Add(MapType.ThreeVsThree);
                        break; 
                    case MapType.ProThreeVsThree:
                        if(!listIsContainItem(listTemp,MapType.ProThreeVsThree))
                            listTemp.Add(MapType.ProThreeVsThree);
                        break;
                    case MapType.FiveVsFive:
                        if (!listIsContainItem(listTemp, MapType.FiveVsFive))
                            listTemp.Add(MapType.FiveVsFive);
                        break;
                    case MapType.ProFiveVsFive:
                        if (!listIsContainItem(listTemp, MapType.ProFiveVsFive))
                            listTemp.Add(MapType.ProFiveVsFive);
                        break;
                    case MapType.WCA:
                        if (!listIsContainItem(listTemp, MapType.WCA))
                            listTemp.Add(MapType.WCA);
                        break;
                    case MapType.FPL:
                         if (!listIsContainItem(listTemp, MapType.FPL))
                             listTemp.Add(MapType.FPL);
                         break;
                    case MapType.NEST:
                        if (!listIsContainItem(listTemp, MapType.NEST))
                            listTemp.Add(MapType.NEST);
                        break;
                    case MapType.GOLD:
                         if (!listIsContainItem(listTemp, MapType.GOLD))
                             listTemp.Add(MapType.GOLD);
                         break;
                    case MapType.EST:
                         if (!listIsContainItem(listTemp, MapType.EST))
                             listTemp.Add(MapType.EST);
                         break;
                }
                
            }
            return listTemp;
        }
        /// <summary>
        /// Does the same as getMapListByMrecords but reads each row's MapType. Values outside the
        /// nine listed cases, such as All, are skipped.
        /// </summary>
        private List<MapType> getMapListByVideoitems(List<VideoItem> mrecords)
        {
            List<MapType> listTemp = new List<MapType>();
            foreach (var item in mrecords)
            {
                switch (item.MapType)
                {
                    case MapType.ThreeVsThree:
                        if (!listIsContainItem(listTemp, MapType.ThreeVsThree))
                            listTemp.Add(MapType.ThreeVsThree);
                        break;
                    case MapType.ProThreeVsThree:
                        if (!listIsContainItem(listTemp, MapType.ProThreeVsThree))
                            listTemp.Add(MapType.ProThreeVsThree);
                        break;
                    case MapType.FiveVsFive:
                        if (!listIsContainItem(listTemp, MapType.FiveVsFive))
                            listTemp.Add(MapType.FiveVsFive);
                        break;
                    case MapType.ProFiveVsFive:
                        if (!listIsContainItem(listTemp, MapType.ProFiveVsFive))
                            listTemp.Add(MapType.ProFiveVsFive);
                        break;
                    case MapType.WCA:
                        if (!listIsContainItem(listTemp, MapType.WCA))
                            listTemp.Add(MapType.WCA);
                        break;
                    case MapType.FPL:
                        if (!listIsContainItem(listTemp, MapType.FPL))
                            listTemp.Add(MapType.FPL);
                        break;
                    case MapType.NEST:
                        if (!listIsContainItem(listTemp, MapType.NEST))
                            listTemp.Add(MapType.NEST);
                        break;
                    case MapType.GOLD:
                        if (!listIsContainItem(listTemp, MapType.GOLD))
                            listTemp.Add(MapType.GOLD);
                        break;
                    case MapType.EST:
                        if (!listIsContainItem(listTemp, MapType.EST))
                            listTemp.Add(MapType.EST);
                        break;
                }

            }
            return listTemp;
        }

        /// <summary>
        /// Entry 0 is always the string 4222, followed by one label per map type in list order. So
        /// the result is never empty, and entry 0 maps back to All in getMapTypeByString because it
        /// is not among the strings tested there. EST is labelled with string 3169, which
        /// getMapTypeByString also matches.
        /// </summary>
        private List<string> getModifyContentsByMapList(List<MapType> list)
        {
            List<string> listTemp = new List<string>();
            listTemp.Add(UIStringHelper.GetUIStringInfo(4222));
            foreach (var item in list)
            {
                switch (item)
                {

                    case MapType.ThreeVsThree:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(4223));
                        break;
                    case MapType.ProThreeVsThree:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(4224));
                        break;
                    case MapType.FiveVsFive:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(4225));
                        break;
                    case MapType.ProFiveVsFive:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(4226));
                        break;
                    case MapType.WCA:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(4227));
                        break;
                    case MapType.FPL:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(4228));
                        break;
                    case MapType.NEST:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(4229));
                        break;
                    case MapType.GOLD:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(4230));
                        break;
                    case MapType.EST:
                        listTemp.Add(UIStringHelper.GetUIStringInfo(3169));
                        break;
                }
            }
            return listTemp;
        }

        /// <summary>
        /// Matches the displayed localized text, so the string IDs here must stay the same as those
        /// in getModifyContentsByMapList. Any other text gives All.
        /// </summary>
        private MapType getMapTypeByString(string mapName)
        {
            if (mapName == UIStringHelper.GetUIStringInfo(4223))
            {
                return MapType.ThreeVsThree;
            }
            if (mapName == UIStringHelper.GetUIStringInfo(4224))
            {
                return MapType.ProThreeVsThree;
            }
            if (mapName == UIStringHelper.GetUIStringInfo(4225))
            {
                return MapType.FiveVsFive;
            }
            if (mapName == UIStringHelper.GetUIStringInfo(4226))
            {
                return MapType.ProFiveVsFive;
            }
            if (mapName == UIStringHelper.GetUIStringInfo(4227))
            {
                return MapType.WCA;
            }
            if (mapName == UIStringHelper.GetUIStringInfo(4228))
            {
                return MapType.FPL;
            }
            if (mapName ==UIStringHelper.GetUIStringInfo(4229))
            {
                return MapType.NEST;
            }
            if (mapName == UIStringHelper.GetUIStringInfo(4230))
            {
                return MapType.GOLD;
            }
            if (mapName == UIStringHelper.GetUIStringInfo(3169))
            {
                return MapType.EST;
            }
            return MapType.All;
        }

        /// <summary>
        /// Linear scan that returns true on the first equal value; an empty list gives false.
        /// </summary>
        private bool listIsContainItem(List<MapType> list, MapType item)
        {
            foreach (var gameMode in list)
            {
                if (gameMode == item)
                { 
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Indexing [0] cannot fail, even for an empty record list, because the 4222 entry is
        /// always present. Setting Value and selecting index 0 moves the filter back to the
        /// unfiltered entry.
        /// </summary>
        private void modifyContentPopupMenu(List<CRecordInfo> mrecords)
        {
            m_popupMenu.ModifyContents(getModifyContentsByMapList(getMapListByMrecords(mrecords)).ToArray());
            m_popupMenu.Value = getModifyContentsByMapList(getMapListByMrecords(mrecords)).ToArray()[0];
            m_popupMenu.SelectItem(0);
        }
        private void modifyContentPopupMenu(List<VideoItem> item)
        {
            m_popupMenu.ModifyContents(getModifyContentsByMapList(getMapListByVideoitems(item)).ToArray());
            m_popupMenu.Value = getModifyContentsByMapList(getMapListByVideoitems(item)).ToArray()[0];
            m_popupMenu.SelectItem(0);
        }
        /// <summary>
        /// Maps combat-mode numbers to map types in fixed groups. For example, 24 gives
        /// ProThreeVsThree and 53 gives GOLD. Any unlisted mode, such as 7, falls through to
        /// ThreeVsThree, so All is never returned.
        /// </summary>
        private MapType getMapTypeByCombatMode(int mode)
        {
            if (mode == 8 || mode == 9 || mode == 5 || mode == 6 || mode == 23)
            {
                return MapType.ThreeVsThree;
            }
            else if (mode == 11 || mode == 12 || mode == 24)
            {
                return MapType.ProThreeVsThree;
            }
            else if (mode == 15 || mode == 16 || mode == 19 || mode == 25)
            {
                return MapType.FiveVsFive;
            }
            else if (mode == 17 || mode == 18 || mode == 20 || mode == 26)
            {
                return MapType.ProFiveVsFive;
            }
            else if (mode == 28)
            {
                return MapType.EST;
            }
            else if (mode == 50)
            {
                return MapType.WCA;
            }
            else if (mode == 51)
            {
                return MapType.FPL;
            }
            else if (mode == 52)
            {
                return MapType.NEST;
            }
            else if (mode == 53)
            {
                return MapType.GOLD;
            }
            else
            {
                return MapType.ThreeVsThree;
            }
        }
    }

}
