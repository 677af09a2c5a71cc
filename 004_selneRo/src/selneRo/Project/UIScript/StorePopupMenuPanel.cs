/*
 * Wraps a PopupMenuPanel that lists gem subtypes and reports the chosen index to a store page.
 * Awake reads the labels from XDataStorePopupMenuPanel, swaps numeric entries for UI strings and
 * subscribes to the menu's change event. UpdatePanel shows the menu only for the gem page and
 * refills it only when the page type changes. OnChangedValue forwards each new index through
 * OnChangedStoreIndex.
 */
using selneRo.GameLogic.UILogic;
using System;
using selneRo.DataManager.UI;

using UnityEngine.Events;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class StorePopupMenuPanel : NGUIBasePanel
    {
        private PopupMenuPanel mPopupMenuPanel;
        public UnityAction<int> OnChangedStoreIndex;

        public UIMenuData.StoreItemType CurrentPageType { get; private set; }
        public int StoreIndex { get; private set; }

        private bool bInit;

        private string[] heroTypes;
        private string[] gemTypes;

        protected override void Awake()
        {
            base.Awake();

            //初始化组件
            XDataStorePopupMenuPanel dataScript = GetComponent<XDataStorePopupMenuPanel>();
            if (dataScript != null)
            {
                enabled = dataScript.enabled;

                heroTypes = dataScript.StoreHeroType;
                gemTypes = dataScript.StoreGemType;

                // Reuses an existing PopupMenuPanel on the menu object, or adds one.
                mPopupMenuPanel = dataScript.popupMenu.gameObject.GetComponent<PopupMenuPanel>();
                if (mPopupMenuPanel == null)
                {
                    mPopupMenuPanel = dataScript.popupMenu.gameObject.AddComponent<PopupMenuPanel>();
                }
            }

            _Init();
        }

        protected override void OnDestroy()
        {
            _RemoveListener();

            base.OnDestroy();
        }

        // Use this for initialization
        private void _Init()
        {
            _InitComponent();
            _InitListener();

            bInit = true;
        }

        private void _InitComponent()
        {
            // Entries that parse as positive integers are treated as string IDs and replaced by
            // their UI text. Other entries, such as "0" or "abc", stay as written.
            for (int i = 0, count = gemTypes.Length; i < count; ++i)
            {
                int type = 0;
                if (int.TryParse(gemTypes[i], out type) && type > 0)
                {
                    gemTypes[i] = UIStringHelper.GetUIStringInfo(type);
                }
            }

            for (int i = 0, count = heroTypes.Length; i < count; ++i)
            {
                int type = 0;
                if (int.TryParse(heroTypes[i], out type) && type > 0)
                {
                    heroTypes[i] = UIStringHelper.GetUIStringInfo(type);
                }
            }
        }

        private void _InitListener()
        {
            if (mPopupMenuPanel != null)
            {
                mPopupMenuPanel.OnChanged += OnChangedValue;
            }
        }

        private void _RemoveListener()
        {
            if (mPopupMenuPanel != null)
            {
                mPopupMenuPanel.OnChanged -= OnChangedValue;
            }
        }

        public void UpdatePanel(int nextIndex)
        {
            // The index is cast straight to StoreItemType, so callers must pass values that match
            // that enum.
            UIMenuData.StoreItemType type = (UIMenuData.StoreItemType)nextIndex;

            // 宝石简介界面需要下拉界面
            if (type == UIMenuData.StoreItemType.Gem)
            {
                NGUITools.SetActive(mPopupMenuPanel.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(mPopupMenuPanel.gameObject, false);
            }

            _SetPopupMenuContent(type);
        }

        //填充下拉界面
        private void _SetPopupMenuContent(UIMenuData.StoreItemType type)
        {
            // CurrentPageType starts at the enum's default value, so a first call with that same
            // type fills nothing.
            if (CurrentPageType == type)
            {
                return;
            }

            CurrentPageType = type;

            if (type== UIMenuData.StoreItemType.Gem
                &&gemTypes.Length>0)
            {
                // Selecting the first gem entry resets the shown value each time the gem page is
                // entered from another page.
                mPopupMenuPanel.ModifyContents(gemTypes);
                mPopupMenuPanel.Value = gemTypes[0];
            }

            //隐藏下拉框
            if (mPopupMenuPanel.IsOpen)
            {
                mPopupMenuPanel.ResetToBegin();
            }
        }

        private void OnChangedValue()
        {
            // StoreIndex starts at 0, so choosing index 0 before any other choice raises no
            // callback; only a changed index is forwarded.
            if (mPopupMenuPanel != null
                && (StoreIndex != mPopupMenuPanel.Index))
            {
                StoreIndex = mPopupMenuPanel.Index;
                if (OnChangedStoreIndex != null)
                {
                    OnChangedStoreIndex(StoreIndex);
                }
            }
        }
    }
}
