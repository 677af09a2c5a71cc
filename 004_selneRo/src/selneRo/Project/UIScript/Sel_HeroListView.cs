/*
 * Shows the heroes the local player has selected in a drag panel. The panel is rebuilt from the
 * select-hero system's list on Start and on every later enable. Once the player confirms,
 * objHideRoot is hidden. Outside copy mode this follows the confirm state of seat 0 on my team. In
 * copy mode it follows the NotifyConfirmSelectHero UI event, and a give-up button is also shown.
 * Observer mode never hides it. Listeners added in Start stay until OnDestroy.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using System.Collections.Generic;
    using Project.Assets.Scripts.DataManager.Combat;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
    using selneRo.GameLogic.UILogic;
    using evvaRa;
    using cybeZo;

    /// <summary>
    /// 玩家已经选择的英雄列表
    /// </summary>
    public class Sel_HeroListView : MonoBehaviour
    {
        public GameObject objHideRoot = null;
        public Transform heroItemRoot = null;

        /// <summary>
        /// Unity calls OnEnable before Start on first activation, when mDragPanelMgr is still null,
        /// so OnEnable returns until Start has run.
        /// </summary>
        private bool mStarted = false;
        private DragPanelManager mDragPanelMgr;

        void Awake()
        {
            XDataSel_HeroListView pXDataSel_HeroListView = GetComponent<XDataSel_HeroListView>();
            if (null != pXDataSel_HeroListView)
            {
                this.enabled = pXDataSel_HeroListView.enabled;
                this.objHideRoot = pXDataSel_HeroListView.objHideRoot;
                this.heroItemRoot = pXDataSel_HeroListView.heroItemRoot;

            }
        }


        // Use this for initialization
        void Start()
        {
            mStarted = true;
            // Must be created before UpdateOwnedHero, which uses it without a null check.
            mDragPanelMgr = new DragPanelManager(heroItemRoot);

            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EMM_Copy)
            {
                // Copy mode only: the GiveUpButton child of heroItemRoot is activated and wired to
                // OnClickGiveUp.
                heroItemRoot.FindChild("GiveUpButton").gameObject.SetActive(true);
                UIEventListener.Get(heroItemRoot.FindChild("GiveUpButton").gameObject).onClick = OnClickGiveUp;
            }

            UpdateOwnedHero();

            // Registered once here and removed in OnDestroy, so the listeners survive disable and
            // enable cycles.
            InitSelfConfirmStateListener();
        }

        void OnDestroy()
        {
            RemoveSelfConfirmStateListener();
        }

        void OnEnable()
        {
            if (false == mStarted)
            {
                return;
            }
            if (objHideRoot)
            {
                // Re-enabling undoes a hide from an earlier confirm before the list is refreshed.
                objHideRoot.SetActive(true);
            }

            UpdateOwnedHero();
        }

        private void UpdateOwnedHero()
        {
            List<int> heroList = TSingleton<SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList;
            // One item, built with the "SelectHeroItem" name, is made per hero ID, and the panel
            // scroll is then reset.
            mDragPanelMgr.UpdateItems<int>("SelectHeroItem", heroList);
            mDragPanelMgr.ResetPanelPosition();
        }

        private void InitSelfConfirmStateListener()
        {
            // Seat 0 of my team is the seat this view follows, and RemoveSelfConfirmStateListener
            // looks up the same seat.
            var seatInfo = TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetSeatInfo(TeamType.TT_Mine, 0);
            if (null != seatInfo)
            {                
                seatInfo.ConfirmState.AddListener(OnSelfConfirmStateChanged);
            }
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyConfirmSelectHero, _OnNotifyConfirmSelectHeroResult);
        }

        private void RemoveSelfConfirmStateListener()
        {
            var seatInfo = TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetSeatInfo(TeamType.TT_Mine, 0);
            if (null != seatInfo)
            {
                seatInfo.ConfirmState.RemoveListener(OnSelfConfirmStateChanged);
            }
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyConfirmSelectHero, _OnNotifyConfirmSelectHeroResult);
        }

        void OnSelfConfirmStateChanged(bool cur, bool last)
        {
            // Copy mode is skipped here because _OnNotifyConfirmSelectHeroResult handles it.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode != CombatMapMode.EMM_Copy)
            {
                bool isReady = cur;
                // Only a change to ready hides the root; a change back to not ready leaves it as
                // it is.
                if(isReady && !TSingleton<Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
                {
                    if (objHideRoot)
                    {
                        objHideRoot.SetActive(false);
                    }
                }
            }
        }

        void _OnNotifyConfirmSelectHeroResult(object param)
        {
            // The event parameter is ignored; copy mode alone decides whether to hide, and
            // observer mode never hides.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EMM_Copy
                && !TSingleton<Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                if (objHideRoot)
                {
                    objHideRoot.SetActive(false);
                }
            }
        }

        void OnClickGiveUp(GameObject go)
        {
            Debug.Log("OnClickGiveUp....");
            // Only sends the request; the panel does not change here.
            TSingleton<SelectHeroSystem>.GetInstance().HeroSelection.RequestGiveUpSelection();
        }
    }
}
