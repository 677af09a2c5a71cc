/*
 * Parent of the LAN panels, run as a small state machine over the list, create and room
 * sub-panels. Show enters ListPanel and Hide returns to None; ChangeState hides the current
 * sub-panel and then shows the new one, and does nothing if the state is unchanged. Sub-panels are
 * loaded on first use as children of mPanelRoot and cached by the type name of their panel
 * component, so each one is created only once.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.RoomSystem;

namespace selneRo.Project.UIScript
{
    public class LanMainPanel : NGUIBasePanel
    {
        /// <summary>
        /// None shows no sub-panel; entering or leaving it does nothing.
        /// </summary>
        public enum PanelType
        {
            None,
            ListPanel,
            Create,
            Room,
        }

        public static string roomListPanelPath = "UIPrefab/MainInterface/LAN/LanListPanel";
        public static string createPanelPath = "UIPrefab/MainInterface/LAN/CreateLANRoomPanel";
        public static string roomPanelPath = "UIPrefab/MainInterface/LAN/LocalRoomPanel";

        public PanelType currentType;

        private GameObject mPanelRoot;
        private Dictionary<string, NGUIBasePanel> mLanDic = new Dictionary<string, NGUIBasePanel>();

        protected override void Awake()
        {
            base.Awake();

            var xData = GetComponent<XDataLanMainPanel>();
            if (null != xData)
            {
                enabled = xData.enabled;

                mPanelRoot = xData.panelRoot;
            }
        }

        public override void Show()
        {
            base.Show();

            InitShow();
        }

        public override bool Hide()
        {
            ResetHide();

            return base.Hide();
        }

        private void InitShow()
        {
            ChangeState(PanelType.ListPanel);
        }
        private void ResetHide()
        {
            ChangeState(PanelType.None);
        }

        public void ChangeState(PanelType state)
        {
            // Asking for the current state again, for example ListPanel while the list is shown,
            // does not hide and show it again.
            if (currentType == state) return;
            //当前状态退出
            OnExit(currentType);
            //新状态进入
            OnEnter(state);
            // currentType is updated only after the new panel is shown, so OnExit always receives
            // the state that was actually entered.
            currentType = state;
        }

        void OnEnter(PanelType state)
        {
            switch (state)
            {
                case PanelType.ListPanel:
                    GetPanel<LanRoomPanel>(roomListPanelPath).Show();
                    break;
                case PanelType.Create:
                    GetPanel<LanCreateRoomPanel>(createPanelPath).Show();
                    break;
                case PanelType.Room:
                    GetPanel<LanCustomRoomPanel>(roomPanelPath).Show();
                    break;
            }
        }

        void OnExit(PanelType state)
        {
            switch (state)
            {
                case PanelType.ListPanel:
                    GetPanel<LanRoomPanel>(roomListPanelPath).Hide();
                    break;
                case PanelType.Create:
                    GetPanel<LanCreateRoomPanel>(createPanelPath).Hide();
                    break;
                case PanelType.Room:
                    GetPanel<LanCustomRoomPanel>(roomPanelPath).Hide();
                    break;
            }
        }

        /// <summary>
        /// 获取对应类型的父面板
        /// </summary>
        public T GetPanel<T>(string panel) where T : NGUIBasePanel
        {
            // The key is the full name of T, and the stored key is the runtime type name of the
            // prefab's panel component, so the cache is hit only when these two types are the
            // same.
            if (mLanDic.ContainsKey(typeof(T).ToString()))
            {
                return mLanDic[typeof(T).ToString()] as T;
            }

            // Returns null when mPanelRoot is unset or the prefab cannot be loaded.
            if (mPanelRoot)
            {
				GameObject obj = (GameObject)cybeZo.FS.LoadUI(panel, typeof(GameObject));
                if (obj != null)
                {
                    GameObject child = NGUITools.AddChild(mPanelRoot, obj);
                    NGUIBasePanel childPanel = child.GetComponent<NGUIBasePanel>();
                    var name = childPanel.GetType().ToString();
                    child.name = name;
                    mLanDic.Add(name, childPanel);
                    // The "as" cast gives null if the prefab's panel component is not a T.
                    return childPanel as T;
                }
            }

            return null;
        }
    }
}
