/*
 * Shows the player's question records inside a clipped scroll view. Each OnEnable marks notices as
 * read in UserSuggestSystem and keeps one DragPanelManager over itemRoot. It refreshes the anchors
 * of rightBg, and of clipPanel only the first time, then fills the list from GetQuestionRecords
 * and lines itemRoot up with rightBg's left side. One frame later it resets the scroll position.
 * The referenced widgets and leftEdgeSpace come from XDataQuestionRecordPage in Awake.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.Others.UserSuggestSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class QuestionRecordPage : NGUIBasePanel
    {
        public Transform itemRoot;
        public UISprite rightBg; // 布局调整锚点UI
        public UIPanel clipPanel; // 剪切面板
        public UIScrollView scrollView;
        public int leftEdgeSpace = 35; // rightBg左边到文本区域左边的间距
        private DragPanelManager _dragPanelMgr;
        private bool mFirstAdjustPanelClip = true; // 第一次调整面板剪切区域
        
        private void OnEnable()
        {
            TSingleton<UserSuggestSystem>.GetInstance().MarkNoticeAsRead();
            if(_dragPanelMgr == null)
            {
                // The manager is created once and reused on later enables, so each refresh updates
                // the same item root.
                _dragPanelMgr = new DragPanelManager(itemRoot);
            }
            // Anchors are refreshed before AdjustItemRootPosition reads rightBg's position.
            // Without that, itemRoot would be placed using a stale layout.
            AdjustRightBgSize();
            AdjustPanelClip();
            UpdateQuestionRecordList();
            AdjustItemRootPosition();
            ResetScrollViewPosition();
        }
        
        private void UpdateQuestionRecordList()
        {
            QuestionRecordParam[] questionRecords = TSingleton<UserSuggestSystem>.GetInstance().GetQuestionRecords();
            if(questionRecords == null)
            {
                // With no records, the list keeps whatever items it already shows.
                return;
            }
            if(_dragPanelMgr==null)
            {
                return;
            }
            _dragPanelMgr.UpdateItems<QuestionRecordParam>("QuestionRecordItem", questionRecords);
        }
        
        private void AdjustRightBgSize()
        {
            if(rightBg)
            {
                rightBg.UpdateAnchors();
            }
        }
        
        private void AdjustPanelClip() // 修正面板剪切区域为设计大小
        {
            if(!mFirstAdjustPanelClip)
            {
                return;
            }
            if(clipPanel)
            {
                clipPanel.UpdateAnchors();
                // The flag is cleared only after an actual update, so a missing clipPanel causes
                // the update to be retried on the next enable.
                mFirstAdjustPanelClip = false;
            }
        }
        
        private void AdjustItemRootPosition()
        {
            // rightBg's world position is converted into clipPanel space and leftEdgeSpace is
            // added, while y and z are kept. For example, a point at x -300 puts itemRoot at x
            // -265. itemRoot, clipPanel and rightBg must all be set.
            itemRoot.localPosition = new Vector3(clipPanel.cachedTransform.InverseTransformPoint(rightBg.cachedTransform.position).x + leftEdgeSpace,  itemRoot.localPosition.y,  itemRoot.localPosition.z);
        }
        
        private void ResetScrollViewPosition()
        {
            StartCoroutine("_ResetScrollViewPosition");
        }
        
        private IEnumerator _ResetScrollViewPosition()
        {
            // Waits one frame after the list was filled before checking shouldMoveVertically and
            // moving the view.
            yield return 0;
            if(scrollView && gameObject.activeInHierarchy)
            {
                if(scrollView.shouldMoveVertically)
                {
                    // When the content needs vertical scrolling, the view is moved to vertical
                    // drag amount 1. That is the opposite end from ResetPosition, which NGUI
                    // places at amount 0.
                    scrollView.SetDragAmount(0f, 1f, false);
                    scrollView.SetDragAmount(0f, 1f, true);
                    scrollView.SetDragAmount(0f, 1f, false);
                    scrollView.SetDragAmount(0f, 1f, true);
                }
                else
                {
                    scrollView.ResetPosition();
                }
            }
        }
        #region MonoBehaviour Event
        private void Awake()
        {
            XDataQuestionRecordPage config = GetComponent<XDataQuestionRecordPage>();
            if (config != null)
            {
                enabled = config.enabled;
                itemRoot = config.itemRoot;
                rightBg = config.rightBg;
                clipPanel = config.clipPanel;
                scrollView = config.scrollView;
                leftEdgeSpace = config.leftEdgeSpace;
            }
        }
        #endregion
    }
}
