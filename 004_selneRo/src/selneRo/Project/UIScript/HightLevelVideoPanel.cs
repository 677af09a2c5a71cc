/*
 * Lists high-level match recordings in a scrolling list, lets the user filter them by map type and
 * jump to the first finished or unfinished one, and starts playback of a chosen item. Show runs
 * init, which subscribes upDateVideoList to the record system's update delegate the first time,
 * and then requests the HightLevel list. The reply replaces m_videoInfoListBase, rebuilds the
 * map-type popup from the map types actually present, and refills m_currentUseList, which the
 * DynamicScrollViewTool turns into items in LateUpdate. The map filter copies matching records
 * from m_videoInfoListBase into m_currentUseList, while the status popup only scrolls. Pulling the
 * list down past a threshold and letting it spring back sends another request.
 */
using System;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript.Observer;
using selneRo.GameLogic.UILogic;
using cybeZo;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class HightLevelVideoPanel : BaseVideoListPanel
    {
        /// <summary>
        /// Map-type filter; its entries are rebuilt on each record update, and its value is turned
        /// back into a MapType by string comparison in getMapTypeByString.
        /// </summary>
        private PopupMenuPanel m_popupMenu;
        /// <summary>
        /// Status popup with fixed entries (strings 4222, 4218, 4219) that only scroll the list and
        /// never filter it.
        /// </summary>
        private PopupMenuPanel m_popupGameStatuesMenu;

        private List<string> m_MapTypeName;
        private List<string> m_VideoStatuePopMenu;
        /// <summary>
        /// Guards init so listener subscription and popup setup happen once, even though Show calls
        /// init every time; a second subscription would make upDateVideoList run twice per update.
        /// </summary>
        private bool m_isInitScript = false;
        private UISprite m_refresh;

        /// <summary>
        /// Creates VideoItem instances for the records in m_currentUseList, spaced m_space apart;
        /// its UpdataItem is driven from LateUpdate.
        /// </summary>
        private DynamicScrollViewTool<CRecordInfo, VideoItem> m_videoListScrollView;

        /// <summary>
        /// Row spacing, passed to the scroll tool and, multiplied by m_scale, used to compute jump
        /// offsets.
        /// </summary>
        private int m_space = 120;
        /// <summary>
        /// Set to 1 once the pull-to-refresh gauge fills and cleared after the refresh request, so
        /// a request needs a full pull followed by a partial release.
        /// </summary>
        private int m_term;

        /// <summary>
        /// Table scale read in Start; jump offsets multiply by it so they match the scaled row
        /// height.
        /// </summary>
        private float m_scale = 0f;

        /// <summary>
        /// Gates the per-frame UpdataItem call in LateUpdate; the filter and status handlers clear
        /// it while rebuilding and set it again before returning.
        /// </summary>
        private bool mIsUpdate = true;


        protected override void Awake()
        {
            // References come from the XData component when present; the scroll tool below reads
            // table_VideoGridRoot.gameObject, so that field must be set by this point.
            var xdata = this.GetComponent<XDataHightLevelVideoPanel>();
            if (xdata != null)
            {
                table_VideoGridRoot = xdata.table_VideoTableRoot;
                m_scrollPanel = xdata.ScorViewPanel;
                obj_LoadingAnimation = xdata.obj_LoadingAnimation;
                m_UIScrollView = xdata.m_UIScrollView;
                m_refresh = xdata.m_Refresh;
            }

            obj_VideoItemPrefab = cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["VideoItem"]);
            // Receives m_currentUseList here; later code clears and refills that same list
            // instance rather than assigning a new one, and initVideoItem binds each record to its
            // item.
            m_videoListScrollView = new DynamicScrollViewTool<selneRo.Project.Assets.Scripts.OB.CRecordInfo, VideoItem>(m_currentUseList, m_space, obj_VideoItemPrefab, 3, table_VideoGridRoot.gameObject, initVideoItem);
        }
        private void Start()
        {
            // Needs an ItemList/Table child with a ScaleTarget whose target is set; only the x
            // scale is used, including for vertical offsets.
            m_scale = transform.Find("ItemList/Table").GetComponent<ScaleTarget>().target.localScale.x;
        }

        private void Update()
        {
            // Polled every frame so the refresh gauge follows the drag position.
            showRefresh();
        }

        private void LateUpdate()
        {
            if (mIsUpdate)
            {
                m_videoListScrollView.UpdataItem();
            }
        }

        /// <summary>
        /// resetUI runs on each Show; everything inside the guard runs only on the first call.
        /// </summary>
        private void init()
        {
            resetUI();
            if (!m_isInitScript)
            {
                initListener();
                m_popupMenu = transform.Find("PopupMenuPanel").GetComponent<PopupMenuPanel>();
                m_popupGameStatuesMenu = transform.Find("PopupMenuPanel_1").GetComponent<PopupMenuPanel>();
                // Initial filter entries; the first string, 4222, acts as the no-filter choice
                // because getMapTypeByString returns All for any string it does not match.
                m_MapTypeName = new List<string>()
                {
                    UIStringHelper.GetUIStringInfo(4222),
                    UIStringHelper.GetUIStringInfo(4223),
                    UIStringHelper.GetUIStringInfo(4224),
                    UIStringHelper.GetUIStringInfo(4225),
                    UIStringHelper.GetUIStringInfo(4226),
                    UIStringHelper.GetUIStringInfo(4227),
                    UIStringHelper.GetUIStringInfo(4228),
                    UIStringHelper.GetUIStringInfo(4229),
                    UIStringHelper.GetUIStringInfo(4230)
                };

                m_VideoStatuePopMenu = new List<string>()
                {
                    UIStringHelper.GetUIStringInfo(4222),
                    UIStringHelper.GetUIStringInfo(4218),
                    UIStringHelper.GetUIStringInfo(4219)
                };

                // These initial contents are replaced by modifyContentPopupMenu when a record
                // update is accepted.
                m_popupMenu.ModifyContents(m_MapTypeName.ToArray());
                m_popupGameStatuesMenu.ModifyContents(m_VideoStatuePopMenu.ToArray());

                // The status menu reacts on selection and the map menu on change; removeListener
                // clears both callbacks.
                m_popupGameStatuesMenu.OnSelected = OnClickPopupGameStatuesMenu;
                m_popupMenu.OnChanged = onPopupListChange;
                m_isInitScript = true;
            }
        }

        /// <summary>
        /// Adds upDateVideoList to the record system's update delegate; removeListener, called from
        /// OnDestroy, takes it off again so the singleton no longer calls into a destroyed panel.
        /// </summary>
        private void initListener()
        {
            if (TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate != null)
            {
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate += upDateVideoList;
            }
            else
            {
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate = upDateVideoList;
            }
        }

        private void removeListener()
        {
            if (TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate != null)
            {
                TSingleton<OBRecordSystem>.GetInstance().m_onRecordUpdate -= upDateVideoList;
            }

            // The null checks cover OnDestroy running before init has looked up the popups.
            if (m_popupGameStatuesMenu != null && m_popupGameStatuesMenu.OnSelected != null)
            {
                m_popupGameStatuesMenu.OnSelected = null;
            }

            if (m_popupMenu != null && m_popupMenu.OnChanged != null)
            {
                m_popupMenu.OnChanged = null;
            }
        }

        private void upDateVideoList(List<CRecordInfo> mrecords)
        {
            // Updates are ignored unless the record system's current record type is HightLevel.
            if (TSingleton<OBRecordSystem>.GetInstance().m_eRecordType == OBGameInfo.eOBGameType.HightLevel)
            {
                // Rebuilding the popup also sets its value to the first, no-filter entry, matching
                // the unfiltered list refilled below.
                modifyContentPopupMenu(mrecords);
                // Keeps the received list itself, not a copy; the map filter reads from it later.
                m_videoInfoListBase = mrecords;

                // Clearing and resetting before refilling makes the scroll tool and view start
                // again from the top with the new records.
                m_currentUseList.Clear();
                m_videoListScrollView.ResetScrollView();
                m_UIScrollView.ResetPosition();

                foreach (CRecordInfo obj in m_videoInfoListBase)
                {
                    m_currentUseList.Add(obj);
                }
            }
        }

        protected override void OnDestroy()
        {
            removeListener();
            base.OnDestroy();
        }

        public override void Show()
        {
            // init runs before the request so the update listener is already subscribed when the
            // request is made.
            gameObject.SetActive(true);
            init();
            TSingleton<OBRecordSystem>.GetInstance().RequestRecordList(OBGameInfo.eOBGameType.HightLevel);
        }

        public override bool Hide()
        {
            gameObject.SetActive(false);
            return true;
        }

        /// <summary>
        /// Called by the scroll tool to bind a record to a VideoItem; each item reports play state
        /// back through onPlayHightLevelVideo.
        /// </summary>
        private void initVideoItem(CRecordInfo data, VideoItem ui)
        {
            ui.Init(data, onPlayHightLevelVideo);
        }

        /// <summary>
        /// Only the item with the same Index as the sender acts: it starts loading when isPlay is
        /// true and calls ConsolePlayVideo when false. Every other item gets ChanageAph(isPlay),
        /// and scrolling is disabled while playing so the list cannot move under the loading
        /// animation.
        /// </summary>
        private void onPlayHightLevelVideo(VideoItem video, bool isPlay)
        {
            obj_LoadingAnimation.SetActive(isPlay);

            foreach (VideoItem ui in m_videoListScrollView.m_uiItem)
            {
                if (ui.Index == video.Index)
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
                    ui.ChanageAph(isPlay);
                }
            }

            m_UIScrollView.enabled = !isPlay;
        }

        /// <summary>
        /// Returns the panel to its top position and undoes the playing state set by
        /// onPlayHightLevelVideo, namely disabled scrolling and the visible loading animation.
        /// </summary>
        private void resetUI()
        {
            m_scrollPanel.clipOffset = Vector2.zero;
            m_scrollPanel.transform.localPosition = Vector3.zero;
            m_UIScrollView.enabled = true;

            obj_LoadingAnimation.SetActive(false);
        }

        /// <summary>
        /// Reads the panel's local y, which goes negative as the list is pulled down. Below -20 the
        /// gauge fills over 50 units starting at a distance of 10: y = -45 gives distance 35 and
        /// fill 0.7, while y = -80 clamps to 50 and fill 1, which arms m_term and rotates the icon.
        /// Once armed, springing back until the fill drops under 0.5 (y above -35 but still below
        /// -20) requests the list again and disarms.
        /// </summary>
        private void showRefresh()
        {
            float anchorDistance = m_scrollPanel.transform.localPosition.y;

            if (anchorDistance < -20f)
            {
                float distance = Mathf.Abs(anchorDistance) - 10f;

                if (distance > 50f)
                {
                    distance = 50f;
                }

                float amount = distance / 50f;

                m_refresh.fillAmount = amount;

                if (amount == 1f)
                {
                    m_term = 1;
                    m_refresh.transform.Rotate(0f, 0f, m_refresh.transform.localRotation.z - 10f);
                }

                if (m_term == 1 && amount < 0.5f)
                {
                    TSingleton<OBRecordSystem>.GetInstance().RequestRecordList(OBGameInfo.eOBGameType.HightLevel);
                    m_term = 0;
                }
            }
            else
            {
                // At -20 or above, the icon rotation and gauge are reset; m_term keeps its value.
                m_refresh.transform.localRotation = new Quaternion(0, 0, 0, 0);
                m_refresh.fillAmount = 0;
            }
        }

        private void onPopupListChange()
        {
            selectByMapType();
        }

        /// <summary>
        /// Filters from m_videoInfoListBase rather than the currently shown list, so switching map
        /// types always starts from the full set of received records.
        /// </summary>
        private void selectByMapType()
        {
            mIsUpdate = false;

            resetUI();
            MapType mapType = getMapTypeByString(m_popupMenu.Value);

            m_currentUseList.Clear();
            m_videoListScrollView.ResetScrollView();
            m_UIScrollView.ResetPosition();

            foreach (CRecordInfo record in m_videoInfoListBase)
            {
                // getMapTypeByCombatMode never returns All, so these two checks cannot both pass
                // and each record is added at most once.
                if (mapType == MapType.All)
                {
                    m_currentUseList.Add(record);
                }

                if (mapType == getMapTypeByCombatMode(record.m_cCombatMode))
                {
                    m_currentUseList.Add(record);
                }
            }

            mIsUpdate = true;
        }

        /// <summary>
        /// Collects the distinct map types of the records in first-seen order; for example, combat
        /// modes 15, 8, 16, 50 give FiveVsFive, ThreeVsThree, WCA, and that order becomes the popup
        /// order.
        /// </summary>
        private List<MapType> getMapListByMrecords(List<CRecordInfo> mrecords)
        {
            List<MapType> list = new List<MapType>();

            foreach (CRecordInfo record in mrecords)
            {
                // Every MapType that getMapTypeByCombatMode can return has a case here, so each
                // record's type is considered.
                switch (getMapTypeByCombatMode(record.m_cCombatMode))
                {
                    case MapType.ThreeVsThree:
                        if (!listIsContainItem(list, MapType.ThreeVsThree))
                        {
                            list.Add(MapType.ThreeVsThree);
                        }
                        break;
                    case MapType.ProThreeVsThree:
                        if (!listIsContainItem(list, MapType.ProThreeVsThree))
                        {
                            list.Add(MapType.ProThreeVsThree);
                        }
                        break;
                    case MapType.FiveVsFive:
                        if (!listIsContainItem(list, MapType.FiveVsFive))
                        {
                            list.Add(MapType.FiveVsFive);
                        }
                        break;
                    case MapType.ProFiveVsFive:
                        if (!listIsContainItem(list, MapType.ProFiveVsFive))
                        {
                            list.Add(MapType.ProFiveVsFive);
                        }
                        break;
                    case MapType.WCA:
                        if (!listIsContainItem(list, MapType.WCA))
                        {
                            list.Add(MapType.WCA);
                        }
                        break;
                    case MapType.FPL:
                        if (!listIsContainItem(list, MapType.FPL))
                        {
                            list.Add(MapType.FPL);
                        }
                        break;
                    case MapType.NEST:
                        if (!listIsContainItem(list, MapType.NEST))
                        {
                            list.Add(MapType.NEST);
                        }
                        break;
                    case MapType.GOLD:
                        if (!listIsContainItem(list, MapType.GOLD))
                        {
                            list.Add(MapType.GOLD);
                        }
                        break;
                    case MapType.EST:
                        if(!listIsContainItem(list, MapType.EST))
                        {
                            list.Add(MapType.EST);
                        }
                        break;
                }
            }
            return list;
        }

        /// <summary>
        /// Same distinct, first-seen collection, taken from each VideoItem's MapType instead of
        /// from a combat mode.
        /// </summary>
        private List<MapType> getMapListByVideoitems(List<VideoItem> mrecords)
        {
            List<MapType> list = new List<MapType>();

            foreach (VideoItem record in mrecords)
            {
                switch (record.MapType)
                {
                    case MapType.ThreeVsThree:
                        if (!listIsContainItem(list, MapType.ThreeVsThree))
                        {
                            list.Add(MapType.ThreeVsThree);
                        }
                        break;
                    case MapType.ProThreeVsThree:
                        if (!listIsContainItem(list, MapType.ProThreeVsThree))
                        {
                            list.Add(MapType.ProThreeVsThree);
                        }
                        break;
                    case MapType.FiveVsFive:
                        if (!listIsContainItem(list, MapType.FiveVsFive))
                        {
                            list.Add(MapType.FiveVsFive);
                        }
                        break;
                    case MapType.ProFiveVsFive:
                        if (!listIsContainItem(list, MapType.ProFiveVsFive))
                        {
                            list.Add(MapType.ProFiveVsFive);
                        }
                        break;
                    case MapType.WCA:
                        if (!listIsContainItem(list, MapType.WCA))
                        {
                            list.Add(MapType.WCA);
                        }
                        break;
                    case MapType.FPL:
                        if (!listIsContainItem(list, MapType.FPL))
                        {
                            list.Add(MapType.FPL);
                        }
                        break;
                    case MapType.NEST:
                        if (!listIsContainItem(list, MapType.NEST))
                        {
                            list.Add(MapType.NEST);
                        }
                        break;
                    case MapType.GOLD:
                        if (!listIsContainItem(list, MapType.GOLD))
                        {
                            list.Add(MapType.GOLD);
                        }
                        break;
                    case MapType.EST:
                        if (!listIsContainItem(list, MapType.EST))
                        {
                            list.Add(MapType.EST);
                        }
                        break;
                }
            }
            return list;
        }

        /// <summary>
        /// Always starts with string 4222, so the result has at least one entry even for an empty
        /// list, which modifyContentPopupMenu relies on when it reads index 0.
        /// </summary>
        private List<string> getModifyContentsByMapList(List<MapType> list)
        {
            List<string> strName = new List<string>();

            strName.Add(UIStringHelper.GetUIStringInfo(4222));

            foreach (MapType mapType in list)
            {
                switch (mapType)
                {
                    case MapType.ThreeVsThree:
                        strName.Add(UIStringHelper.GetUIStringInfo(4223));
                        break;
                    case MapType.ProThreeVsThree:
                        strName.Add(UIStringHelper.GetUIStringInfo(4224));
                        break;
                    case MapType.FiveVsFive:
                        strName.Add(UIStringHelper.GetUIStringInfo(4225));
                        break;
                    case MapType.ProFiveVsFive:
                        strName.Add(UIStringHelper.GetUIStringInfo(4226));
                        break;
                    case MapType.WCA:
                        strName.Add(UIStringHelper.GetUIStringInfo(4227));
                        break;
                    case MapType.FPL:
                        strName.Add(UIStringHelper.GetUIStringInfo(4228));
                        break;
                    case MapType.NEST:
                        strName.Add(UIStringHelper.GetUIStringInfo(4229));
                        break;
                    case MapType.GOLD:
                        strName.Add(UIStringHelper.GetUIStringInfo(4230));
                        break;
                    case MapType.EST:
                        // EST is labelled with string 3169, which getMapTypeByString maps back to
                        // EST.
                        strName.Add(UIStringHelper.GetUIStringInfo(3169));
                        break;

                }
            }

            return strName;
        }

        /// <summary>
        /// Reverse of getModifyContentsByMapList: it compares against the same localized strings,
        /// so any popup value outside them, including the 4222 entry, yields All.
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
            if (mapName == UIStringHelper.GetUIStringInfo(4229))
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
        /// Linear equality scan; returns false for an empty list.
        /// </summary>
        private bool listIsContainItem(List<MapType> list, MapType item)
        {
            foreach (MapType mapType in list)
            {
                if (mapType == item)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the content list twice, once for the menu contents and once to take its first
        /// entry as the selected value.
        /// </summary>
        private void modifyContentPopupMenu(List<CRecordInfo> mrecords)
        {
            m_popupMenu.ModifyContents(getModifyContentsByMapList(getMapListByMrecords(mrecords)).ToArray());
            m_popupMenu.Value = getModifyContentsByMapList(getMapListByMrecords(mrecords)).ToArray()[0];
        }

        /// <summary>
        /// Unlike the record overload, this one also calls SelectItem(0) after setting the value.
        /// </summary>
        private void modifyContentPopupMenu(List<VideoItem> item)
        {
            m_popupMenu.ModifyContents(getModifyContentsByMapList(getMapListByVideoitems(item)).ToArray());
            m_popupMenu.Value = getModifyContentsByMapList(getMapListByVideoitems(item)).ToArray()[0];
            m_popupMenu.SelectItem(0);
        }

        /// <summary>
        /// Any combat mode not listed falls back to ThreeVsThree, so All is never returned and
        /// every record gets a concrete map type for the filter and the popup.
        /// </summary>
        private MapType getMapTypeByCombatMode(int mode)
        {
            if (mode == 8 ||
                mode == 9 ||
                mode == 5 ||
                mode == 6 ||
                mode == 23)
            {
                return MapType.ThreeVsThree;
            }

            if (mode == 11 ||
                mode == 12 ||
                mode == 24)
            {
                return MapType.ProThreeVsThree;
            }

            if (mode == 15 ||
                mode == 16 ||
                mode == 19 ||
                mode == 25)
            {
                return MapType.FiveVsFive;
            }

            if (mode == 17 ||
                mode == 18 ||
                mode == 20 ||
                mode == 26)
            {
                return MapType.ProFiveVsFive;
            }

            if (mode == 28)
            {
                return MapType.EST;
            }
            if (mode == 50)// WCA
            {
                return MapType.WCA;
            }
            if (mode == 51) //FPL
            {
                return MapType.FPL;
            }
            if (mode == 52) //NEST
            {
                return MapType.NEST;
            }
            if (mode == 53) // 黄金
            {
                return MapType.GOLD;
            }

            return MapType.ThreeVsThree;
        }

        /// <summary>
        /// The scroll tool and view are reset first; then whichever of the three strings matches
        /// the value moves the panel, and a value matching none of them leaves it where the reset
        /// put it.
        /// </summary>
        private void OnClickPopupGameStatuesMenu()
        {
            mIsUpdate = false;
            m_videoListScrollView.ResetScrollView();
            m_UIScrollView.ResetPosition();
            if (m_popupGameStatuesMenu.Value == UIStringHelper.GetUIStringInfo(4219))
            {
                gotoAlreadyVideo();
            }
            if (m_popupGameStatuesMenu.Value == UIStringHelper.GetUIStringInfo(4218))
            {
                gotoCurrentVideo();
            }
            if (m_popupGameStatuesMenu.Value == UIStringHelper.GetUIStringInfo(4222))
            {
                gotoUp();
            }
            mIsUpdate = true;
        }

        /// <summary>
        /// Jumps to the first finished record. With index 3, m_space 120 and m_scale 0.8, the panel
        /// moves up 288 while clipOffset moves down 288, keeping the clip region in place as the
        /// content scrolls. An index of -1 (no finished record) leaves the position unchanged.
        /// </summary>
        private void gotoAlreadyVideo()
        {
            if (getFirstAlreadVideoIndex() == -1)
            {
                return;
            }

            Vector2 offset = new Vector2(0, -getFirstAlreadVideoIndex() * m_space * m_scale);
            Vector3 scrollViewPositon = new Vector3(0, getFirstAlreadVideoIndex() * m_space * m_scale, 0);

            m_videoListScrollView.Goto(getFirstAlreadVideoIndex());
            m_scrollPanel.clipOffset = offset;
            m_scrollPanel.transform.localPosition = scrollViewPositon;
        }

        /// <summary>
        /// Indexes into m_currentUseList, so the result reflects the current map filter.
        /// </summary>
        private int getFirstAlreadVideoIndex()
        {
            for(int i = 0; i < m_currentUseList.Count; i++)
            {
                if (m_currentUseList[i].IsFinish())
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same jump as gotoAlreadyVideo, aimed at the first record that is not finished.
        /// </summary>
        private void gotoCurrentVideo()
        {
            if (getFirstCurrentVideoIndex() == -1)
            {
                return;
            }

            Vector2 offset = new Vector2(0, -getFirstCurrentVideoIndex() * m_space * m_scale);
            Vector3 scrollViewPositon = new Vector3(0, getFirstCurrentVideoIndex() * m_space * m_scale, 0);

            m_videoListScrollView.Goto(getFirstCurrentVideoIndex());
            m_scrollPanel.clipOffset = offset;
            m_scrollPanel.transform.localPosition = scrollViewPositon;
        }

        private int getFirstCurrentVideoIndex()
        {
            for (int i = 0; i < m_currentUseList.Count; i++)
            {
                if (!m_currentUseList[i].IsFinish())
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Zeroes the clip offset and panel position, the same state resetUI restores, without
        /// calling Goto on the scroll tool.
        /// </summary>
        private void gotoUp()
        {
            Vector2 offset = Vector2.zero;
            Vector3 scrollViewPositon = Vector3.zero;

            m_scrollPanel.clipOffset = offset;
            m_scrollPanel.transform.localPosition = scrollViewPositon;
        }
    }
}
